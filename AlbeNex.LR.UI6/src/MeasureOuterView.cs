/*
 * Handles the replies to measurement transactions during the outer view of a CMM calibration. When
 * a trihedral or tooling-ball result matches the awaited transaction ID, it writes angles, range,
 * point, temperature, confidence and time into the current entry of the shared drive-file
 * measurement list, then wakes the waiting measurement loop through _eventProceed. A trihedral
 * result sets the drive-file transform and evaluates the outer geometry against the inner-view
 * targets, picking two target pairs that initialize the view's targets. Tooling-ball results may
 * apply the transform or run a drift check against the lock-down measurement. Failures set _err
 * and clear _bContinue.
 */
using System;
using System.Drawing;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI6;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI6.Properties;


namespace AlbeNex.LR.UI6
{
    // During the the outer view of a CMM measurement, measures targets and computes transforms based 
    // on the outer view targets and the local leveling and to the factory definition of a CMM

    class MeasureOuterView : MeasureView
    {
        /// <summary>
        /// Outer-view definition: supplies the inner-view targets and lock-down count, and receives
        /// the targets initialized from the chosen pairs.
        /// </summary>
        CalMeasViewOuter _cmv;

        /// <summary>
        /// The base class measures cmv.Targets, and cmv itself is kept for the geometry evaluation
        /// and the lock-down checks.
        /// </summary>
        public MeasureOuterView(IClrControllerInternal controller, CalMeasViewOuter cmv, string strViewName, CalMeasurementData measData, Compensation initComp)
            : base(controller, cmv.Targets, strViewName, measData, initComp)
        {
            _cmv = cmv;
        }


        #region special events

        protected override void OnMeasuredTrihedral(object sender, ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
        {
            // Replies to other transactions are ignored entirely, so they neither change data nor
            // release the waiting loop.
            if (this._nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    // A quality below 50 counts as a failed measurement and is reported as
                    // ERR_ASI_STANDARD.
                    if (e.Txn.Quality >= 50)
                    {
                        // measured trihedral
                        AzElRange aer = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
                        AsiPoint3D xyz = aer.ToAsiPoint3D();

                        // A temporary measurement is calibrated through the mapper to get a
                        // corrected position for the transform, while the stored measurement below
                        // keeps the uncalibrated point.
                        CalDriveFileMeasurement cdfmTemp = new CalDriveFileMeasurement();
                        cdfmTemp.Point = xyz;
                        cdfmTemp.AER = AzElRange.FromPoint(xyz);
                        // With no environment reading, 24.0 °C is assumed, which is stored as 75.2
                        // °F.
                        cdfmTemp.Temperature = DisplayFormat.CelsiusToFahrenheit((_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0));
                        cdfmTemp.Calibrate(true, _measData.ParentData.Calculations.Mapper);
                        AsiPoint3D asiTemp = cdfmTemp.Point;

                        // Position comes from the calibrated point, and orientation comes from the
                        // trihedral's alpha, beta and gamma angles.
                        _df.Transform.SetTransform(asiTemp.X, asiTemp.Y, asiTemp.Z, e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma);
                        _df.Measurements[_nCurMeasurement].Az = e.Txn.Az;
                        _df.Measurements[_nCurMeasurement].El = e.Txn.El;
                        _df.Measurements[_nCurMeasurement].Range = e.Txn.Range;
                        _df.Measurements[_nCurMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
                        _df.Measurements[_nCurMeasurement].Temperature = DisplayFormat.CelsiusToFahrenheit((_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0));
                        _df.Measurements[_nCurMeasurement].Confidence = e.Txn.Quality;
                        _df.Measurements[_nCurMeasurement].MeasurementTime = DateTime.Now;
                        _df.Measurements[_nCurMeasurement].MeasurementComplete = true;

                        _state = State.MeasuringTargetComplete;
                        FireStatus(string.Format(Properties.Resources.MeasuredTrihedral, _df.Measurements[_nCurMeasurement].TargetName), MeasureViewStatusEventArgs.PriorityCode.Normal, true);

                        string strMsg = "";
                        // Must run after SetTransform, because the evaluation reads _df.Transform.
                        if (!this.EvaluateOutSideGeometry(out strMsg))
                        {
                            _err = (ClrError)CthulhuErrors.ERR_INVALID_GEOMETRY;
                            FireStatus(strMsg, MeasureViewStatusEventArgs.PriorityCode.Error, false);
                            _bContinue = false;
                        }
                        else
                        {
                            // On success the pair summary is shown as a normal status without the
                            // new-data flag.
                            FireStatus(strMsg, false);
                        }
                    }
                    else
                    {
                        _err = ClrError.ERR_ASI_STANDARD;
                        FireStatus(string.Format(Properties.Resources.FailedToMeasureTriBecause, _err), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                        _bContinue = false;
                    }
                }
                else
                {
                    _err = e.Error.ErrorCode;
                    FireStatus(string.Format(Properties.Resources.FailedToMeasureTriBecause, _err), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                    _bContinue = false;
                }
                // Set for every outcome of the awaited transaction, so the loop always resumes and
                // then checks _bContinue.
                _eventProceed.Set();
            }
        }

        /// <summary>
        /// Runs two evaluations in order, both filling compOut from the inner-view targets and the
        /// current transform. It returns false at the first nonzero code, with strMsg explaining
        /// why. On success the two messages are joined by a newline, and the outer-view targets are
        /// initialized from both pairs in the FactoryOuter frame.
        /// </summary>
        private bool EvaluateOutSideGeometry(out string strMsg)
        {
            strMsg = "";
            CompOut compOut = this._measData.ParentData.Calculations.CompOut;
            ICalDriveFileMeasurement[] pts = this._cmv.InnerViewTargets;
            int errorCode = CalCalc.EvaluateOutside(pts, this._df.Transform, compOut);
            // Code 0 means a pair was found, codes 1 and 2 have their own messages, and every
            // other code shares a generic one.
            switch (errorCode)
            {
                case 0:
                    // compOut's pair fields are used as indices into _df.Measurements to name the
                    // targets.
                    strMsg = string.Format(Properties.Resources.OutsideViewPairsFound, 1, _df.Measurements[compOut.m_n1_d2].TargetName, _df.Measurements[compOut.m_n2_d2].TargetName);
                    break;

                case 1:
                    strMsg = Properties.Resources.OutsideViewPairsErr1;
                    break;

                case 2:
                    strMsg = Properties.Resources.OutsideViewPairsErr2;
                    break;

                default:
                    strMsg = Properties.Resources.OutsideViewPairsErr3;
                    break;
            }
            if (errorCode != 0)
                return false;

            // The last argument is 0 for FactoryAngle calibration and 1 for every other
            // calibration type.
            errorCode = CalCalc.EvaluateExtraOutside(pts, this._df.Transform, compOut, (this._measData.ParentData.Settings.CalibrationType == CalType.FactoryAngle ) ? 0 : 1  );
            switch (errorCode)
            {
                case 0:
                    strMsg += "\n" + string.Format(Properties.Resources.OutsideViewPairsFound, 2, _df.Measurements[compOut.m_n1_cm].TargetName, _df.Measurements[compOut.m_n2_cm].TargetName);
                    break;

                // Only code 202 has its own message; other nonzero codes share the generic one.
                case 202:
                    strMsg += "\n" + Properties.Resources.OutsideExtraViewPairsErr1;
                    break;

                default:
                    strMsg += "\n" + Properties.Resources.OutsideExtraViewPairsErr2;
                    break;
            }
            if (errorCode != 0)
                return false;

            this._cmv.InitializeTargetsFromPairs(new int[] { compOut.m_n1_d2, compOut.m_n2_d2 }, new int[] { compOut.m_n1_cm, compOut.m_n2_cm }, (int)CalReferenceFramework.CoordinateSystemID.FactoryOuter);
            return true;
        }

        protected override void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    if (e.Txn.Quality >= 50)
                    {
                        // The target type comes from the tooling-ball type in the settings, not
                        // from the existing entry.
                        _df.Measurements[_nCurMeasurement].TargetType = _measData.ParentData.Settings.TBType.ToTargetType();
                        _df.Measurements[_nCurMeasurement].AER = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);
                        _df.Measurements[_nCurMeasurement].Confidence = e.Txn.Quality;
                        _df.Measurements[_nCurMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
                        _df.Measurements[_nCurMeasurement].Temperature = Core.DisplayFormat.CelsiusToFahrenheit((_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0));
                        _df.Measurements[_nCurMeasurement].MeasurementTime = DateTime.Now;
                        _df.Measurements[_nCurMeasurement].MeasurementComplete = true;

                        _state = State.MeasuringTargetComplete;
                        FireStatus(string.Format(Properties.Resources.MeasuredToolingBall, _df.Measurements[_nCurMeasurement].TargetName, (_df.Measurements[_nCurMeasurement].FrontSite ? Properties.Resources.FrontSight : Properties.Resources.BackSight)), true);
                        if (_df.Measurements[_nCurMeasurement].FrontSite)
                        {
                            // Only front-sight measurements with an index below the lock-down
                            // count apply the transform.
                            if (_nCurMeasurement < this._cmv.LockDownCount)  // apply transform from outer view pairs
                                ApplyTransform();
                        }

                        /* DRIFT-CHECK */
                        if (_df.Measurements[_nCurMeasurement].DriftVerification && (_df.Measurements.Count == _nCurMeasurement+1))
                        {
                            // Runs only when the current measurement is a drift verification and
                            // is the last in the list; it is compared with the entry at index
                            // LockDownCount.
                            int lockdownNumber = _measData.OuterView.LockDownCount;

                            IPreferences prefs = _controller.Session.Prefs;

                            // 206264.806… is the number of arcseconds in a radian, so the
                            // thresholds in arcseconds become radians; radTOArcSec is the inverse.
                            double arcSecToRad = 1.0 / 206264.80624709636;
                            double radTOArcSec = (180 / Math.PI) * 3600.0;

                            // IEEERemainder wraps the azimuth difference into ±π. For example,
                            // 6.28 − 0.01 = 6.27 becomes about −0.0132, so the result is 0.0132
                            // rather than 6.27.
                            double azDiff = Math.Abs(Math.IEEERemainder(_df.Measurements[lockdownNumber].Az - e.Txn.Az1, 2 * Math.PI));
                            double elDiff = Math.Abs(_df.Measurements[lockdownNumber].El - e.Txn.El1);
                            double rgDiff = Math.Abs(_df.Measurements[lockdownNumber].Range - e.Txn.Range1);

                            // All three differences must be strictly below their thresholds; the
                            // range is compared in linear units without conversion.
                            if ((azDiff < (prefs.AzRepeatThreshold * arcSecToRad))
                                && (elDiff < (prefs.ElRepeatThreshold * arcSecToRad))
                                && (rgDiff < prefs.RangeRepeatThreshold))
                            {
                                // Angles are reported in arcseconds to six decimals, and range in
                                // the user's linear units.
                                FireStatus(string.Format(Properties.Resources.DriftTestCheckPassedResults, (azDiff * radTOArcSec).ToString("F6"), (elDiff * radTOArcSec).ToString("F6"), prefs.DisplayFormat.FormatLinearToString(prefs.DisplayFormat.LinearUnitsToUserUnits(rgDiff)), "asec", prefs.DisplayFormat.LinearUnitsSuffix), true);
                            }
                            else
                            {
                                FireStatus(string.Format(Properties.Resources.DriftTestCheckFailedResults, (azDiff * radTOArcSec).ToString("F6"), (elDiff * radTOArcSec).ToString("F6"), prefs.DisplayFormat.FormatLinearToString(prefs.DisplayFormat.LinearUnitsToUserUnits(rgDiff)), "asec", prefs.DisplayFormat.LinearUnitsSuffix), true);
                                // The counter is not cleared by DriftCheckReset, so failures
                                // accumulate. Once the count reaches
                                // NumberOfFailuresUntilPromptUser, only the limit flag is set;
                                // below that, the view is rolled back.
                                _driftCheckFailures++;
                                if (_driftCheckFailures >= prefs.NumberOfFailuresUntilPromptUser)
                                {
                                    _driftCheckFailLimit = true;
                                }
                                else
                                {
                                    DriftCheckReset();
                                }
                            }
                        }
                    }
                    else
                    {
                        // The quality value itself is cast to ClrError and reported as the failure
                        // reason.
                        _err = (ClrError)(int)e.Txn.Quality;
                        FireStatus(string.Format(Properties.Resources.FailedToMeasureTbBecause, _err), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                        _bContinue = false;
                    }
                }
                else
                {
                    _err = e.Error.ErrorCode;
                    FireStatus(string.Format(Properties.Resources.FailedToMeasureTbBecause, _err), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                    _bContinue = false;
                }

                _eventProceed.Set();
            }
        }

        /// <summary>
        /// Rolls the view back to the lock-down entry. The current drift measurement is copied into
        /// entry LockDownCount, _nCurMeasurement moves there, a failed measurement is recorded, and
        /// every later entry is reset. For example, with LockDownCount 3 and 8 entries at current
        /// index 7, entry 7 is copied into 3, entries 4–7 are reset, and measuring resumes from 3.
        /// </summary>
        protected override void DriftCheckReset()
        {
            int lockdownNumber = _measData.OuterView.LockDownCount;

            // The copy must come before the reset loop, since the source entry lies beyond the
            // lock-down index and is cleared by it.
            _df.Measurements[lockdownNumber].AER = new AzElRange(_df.Measurements[_nCurMeasurement].AER);
            _df.Measurements[lockdownNumber].Confidence = _df.Measurements[_nCurMeasurement].Confidence;
            _df.Measurements[lockdownNumber].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
            _df.Measurements[lockdownNumber].Temperature = _df.Measurements[_nCurMeasurement].Temperature;
            _df.Measurements[lockdownNumber].MeasurementTime = _df.Measurements[_nCurMeasurement].MeasurementTime;
            _df.Measurements[lockdownNumber].MeasurementComplete = true;

            _nCurMeasurement = lockdownNumber;

            _measData.OuterView.PushMeasurementAsFailed();

            for (int l = lockdownNumber + 1; l < _df.Measurements.Count; l++)
            {
                _df.Measurements[l].Reset();
            }

            _driftCheckFailLimit = false;
        }

        #endregion

        /// <summary>
        /// State becomes Finished on every path; success is reported only when there was no cancel,
        /// no timeout and no error.
        /// </summary>
        protected override void EndMeasureView()
        {
            _state = State.Finished;
            if (!_bUserCancel && !_bTimedOut && (_err == ClrError.ERR_ASI_NOERROR))
                FireStatus(Properties.Resources.MeasOuterViewFinishedSuccess, MeasureViewStatusEventArgs.PriorityCode.Success, true);
            else
                FireStatus(Properties.Resources.MeasOuterViewFinishedFailed, MeasureViewStatusEventArgs.PriorityCode.Error, false);
        }

    }
}
