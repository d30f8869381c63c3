/*
 * Runs one inner calibration view on top of MeasureView: it moves the tracker to each target of
 * the drive file `_df`, takes the replies to trihedral and tooling-ball measurements, and moves
 * the tracker on to the next view once this one ends. SetPosition returns a request ID, negative
 * on failure, which is kept in `_nIDWaiting`. The reply handlers ignore events carrying any other
 * TransID, write results into `_df.Measurements[_nCurMeasurement]`, and signal `_eventProceed` in
 * every branch. Shared fields `_err`, `_bContinue`, `_state`, `_bUserCancel` and `_bTimedOut`
 * record the outcome. Trihedral replies set the drive file's transform. Tooling-ball replies add
 * B89 scale-bar errors, compute or apply the transform, and run drift checks that can rewind
 * measuring to the original drift-check target.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI5.Properties;

using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    #region MeasureInnerView
    /// <summary>
    /// View whose position is found by name in `_measData.InnerViews`; `ViewNum` ties it to that
    /// list for B89 settings, first-view checks and next-view moves.
    /// </summary>
    internal class MeasureInnerView : MeasureView
    {
        #region Constructors
        /// <summary>
        /// Adds no state of its own; all setup is passed to the MeasureView constructor.
        /// </summary>
        public MeasureInnerView(IClrControllerInternal controller, CalDriveFile df, string strViewName, CalMeasurementData measData, Compensation initComp) : base(controller, df, strViewName, measData, initComp)
        {
        }
        #endregion Constructor


        #region Properties

        /// <summary>
        /// Linear search on every access, returning the index of the first inner view whose Name
        /// equals `_strViewName`, or -1 when none matches. Callers such as PrepNextView read it
        /// several times, and each read repeats the scan.
        /// </summary>
        public int ViewNum
        {
            get
            {
                int index = 0;
                foreach (CalMeasView cm in _measData.InnerViews)
                {
                    if (cm.Name == _strViewName)
                    {
                        return index;
                    }
                    index++;
                }
                return -1;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Handles a trihedral measurement reply. On success with enough quality it sets the drive
        /// file transform from the calibrated point and the reply's Alpha/Beta/Gamma angles, and
        /// stores the raw reading in the current measurement.
        /// </summary>
        protected override void OnMeasuredTrihedral(object sender, ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
        {
            // Replies to requests other than the one awaited are dropped here, and `_eventProceed`
            // is left unsignalled for them.
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    // Quality below 50.0 counts as a failed test even when the transaction itself
                    // succeeded.
                    if (e.Txn.Quality >= 50.0) // Confidence
                    {
                        MathLib.AzElRange aer = new MathLib.AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
                        MathLib.AsiPoint3D pt = aer.ToAsiPoint3D();

                        // Calibrate the measured point in the transform
                        ICalDriveFileMeasurement dfm = new CalDriveFileMeasurement();
                        // A scratch measurement is built only so that Calibrate can correct the
                        // point; its corrected Point is read back below.
                        dfm.Point = pt;
                        dfm.AER = MathLib.AzElRange.FromPoint(pt);

                        // Head temperature is converted from Celsius to Fahrenheit, and 24.0
                        // Celsius is used when no environment reading exists yet.
                        dfm.Temperature = Core.DisplayFormat.CelsiusToFahrenheit(_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                        // The point that comes out of the Mapper calibration becomes the
                        // translation of `_df.Transform`, while the stored measurement below keeps
                        // the uncorrected az/el/range.
                        dfm.Calibrate(true, _measData.ParentData.Calculations.Mapper);
                        MathLib.AsiPoint3D trihedral = dfm.Point;

                        // Get environment information at the time of measurement.
                        ITxnClrEnvironment env = _controller.Session.MostRecentEnvironment;

                        // Update the stored measurements
                        _df.Transform.SetTransform(trihedral.X, trihedral.Y, trihedral.Z,
                                        e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma);
                        // The uncorrected Az/El/Range are written first, so that Point can then be
                        // rebuilt from the measurement's AER.
                        _df.Measurements[_nCurMeasurement].Az = e.Txn.Az;
                        _df.Measurements[_nCurMeasurement].El = e.Txn.El;
                        _df.Measurements[_nCurMeasurement].Range = e.Txn.Range;
                        _df.Measurements[_nCurMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
                        _df.Measurements[_nCurMeasurement].Temperature = Core.DisplayFormat.CelsiusToFahrenheit(_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                        _df.Measurements[_nCurMeasurement].Confidence = e.Txn.Quality;
                        _df.Measurements[_nCurMeasurement].MeasurementTime = DateTime.Now;
                        _df.Measurements[_nCurMeasurement].MeasurementComplete = true;

                        // With no environment reading, these fields keep whatever values the
                        // measurement already held.
                        if (env != null)
                        {
                            _df.Measurements[_nCurMeasurement].AirPressure = env.AirPressure;
                            _df.Measurements[_nCurMeasurement].TemperatureAir = env.TemperatureAir;
                            _df.Measurements[_nCurMeasurement].TemperatureHead = env.TemperatureHead;
                            _df.Measurements[_nCurMeasurement].TemperatureLOOven = env.TemperatureLOOven;
                            _df.Measurements[_nCurMeasurement].Humidity = env.Humidity;
                            _df.Measurements[_nCurMeasurement].InclinationPitch = env.InclinationPitch;
                            _df.Measurements[_nCurMeasurement].InclinationRoll = env.InclinationRoll;
                            _df.Measurements[_nCurMeasurement].TemperatureOuterOven = env.TemperatureOuterOven;
                            _df.Measurements[_nCurMeasurement].IRLaserPD = env.IRLaserPD;
                            _df.Measurements[_nCurMeasurement].FiberLaserCurrent = env.FiberLaserCurrent;
                            _df.Measurements[_nCurMeasurement].IRLaserTEC = env.IRLaserTEC;
                            _df.Measurements[_nCurMeasurement].InnerOvenTEC = env.InnerOvenTEC;
                            _df.Measurements[_nCurMeasurement].OuterOvenTEC = env.OuterOvenTEC;
                            _df.Measurements[_nCurMeasurement].FiberLaserPD = env.FiberLaserPD;
                        }

                        // The Ax/Ay evaluation runs only for the first inner view, and only for
                        // the VariationDrift and DataCollection calibration types.
                        if (ViewNum == 0)
                        {
                            if (CalType == CalType.VariationDrift || CalType == CalType.DataCollection)
                            {
                                int ret = _measData.ParentData.Calculations.QuickCalEvaluateAxAy(_df, true);
                                // A nonzero return stops further measuring, but the state below is
                                // still set to MeasuringTargetComplete and the success status is
                                // still sent.
                                if (ret != 0)
                                {
                                    _err = ClrError.ClrMeasurementFailure;
                                    FireStatus(String.Format(Resources.EvalAxAyFailed, ret), MeasureViewStatusEventArgs.PriorityCode.Error);
                                    _bContinue = false;
                                }
                            }
                        }

                        _state = State.MeasuringTargetComplete; // Begin transition to Finished
                        FireStatus(String.Format(Resources.MeasuredTrihedral, _df.Measurements[_nCurMeasurement].TargetName), true);
                    }
                    else
                    {
                        // Low quality is reported as ClrFailedTest, not as the quality value.
                        _err = ClrError.ClrFailedTest;
                        FireStatus(String.Format(Resources.FailedToMeasureTriBecause, _err), MeasureViewStatusEventArgs.PriorityCode.Error);
                        _bContinue = false;
                    }
                }
                else
                {
                    // A failed transaction takes its error code from the event.
                    _err = e.Error.ErrorCode;
                    FireStatus(String.Format(Resources.FailedToMeasureTriBecause, _err), MeasureViewStatusEventArgs.PriorityCode.Error);
                    _bContinue = false;
                }
                // Signalled on every path for a matching reply, so that whatever waits on
                // `_eventProceed` is released whether the measurement passed or failed.
                _eventProceed.Set();
            }
        }

        /// <summary>
        /// Handles a tooling-ball reply. It stores the reading and environment, computes B89
        /// scale-bar errors for the current view, then computes or applies the transform, and
        /// finally runs the drift-verification comparison when the last measurement is a drift
        /// verification.
        /// </summary>
        protected override void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    if (e.Txn.Quality >= 50.0) // Confidence
                    {
                        // Get environment information at the time of measurement.
                        ITxnClrEnvironment env = _controller.Session.MostRecentEnvironment;

                        // Only the first reading (Az1/El1/Range1) of the reply is stored.
                        _df.Measurements[_nCurMeasurement].AER = new MathLib.AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);
                        _df.Measurements[_nCurMeasurement].Confidence = e.Txn.Quality;
                        _df.Measurements[_nCurMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
                        _df.Measurements[_nCurMeasurement].Temperature = Core.DisplayFormat.CelsiusToFahrenheit(_controller.Session.MostRecentEnvironment != null ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                        _df.Measurements[_nCurMeasurement].MeasurementTime = DateTime.Now;
                        _df.Measurements[_nCurMeasurement].MeasurementComplete = true;

                        if (env != null)
                        {
                            _df.Measurements[_nCurMeasurement].AirPressure = env.AirPressure;
                            _df.Measurements[_nCurMeasurement].TemperatureAir = env.TemperatureAir;
                            _df.Measurements[_nCurMeasurement].TemperatureHead = env.TemperatureHead;
                            _df.Measurements[_nCurMeasurement].TemperatureLOOven = env.TemperatureLOOven;
                            _df.Measurements[_nCurMeasurement].Humidity = env.Humidity;
                            _df.Measurements[_nCurMeasurement].InclinationPitch = env.InclinationPitch;
                            _df.Measurements[_nCurMeasurement].InclinationRoll = env.InclinationRoll;
                            _df.Measurements[_nCurMeasurement].TemperatureOuterOven = env.TemperatureOuterOven;
                            _df.Measurements[_nCurMeasurement].IRLaserPD = env.IRLaserPD;
                            _df.Measurements[_nCurMeasurement].FiberLaserCurrent = env.FiberLaserCurrent;
                            _df.Measurements[_nCurMeasurement].IRLaserTEC = env.IRLaserTEC;
                            _df.Measurements[_nCurMeasurement].InnerOvenTEC = env.InnerOvenTEC;
                            _df.Measurements[_nCurMeasurement].OuterOvenTEC = env.OuterOvenTEC;
                            _df.Measurements[_nCurMeasurement].FiberLaserPD = env.FiberLaserPD;
                        }

                        _state = State.MeasuringTargetComplete; // Begin transition to Finished
                        FireStatus(String.Format(Resources.MeasuredToolingBall, _df.Measurements[_nCurMeasurement].TargetName, (_df.Measurements[_nCurMeasurement].FrontSite) ? Resources.FrontSight : Resources.BackSight), true);

                        // Read once here, since each read of ViewNum repeats the name search.
                        int viewNum = ViewNum;

                        if (viewNum >= 0)
                        {
                            CalMeasView.B89TestType b89Test = _measData.InnerViews[viewNum].B89Test;

                            // B89Distance pairs measurements (1,2), (3,4), (5,6)…: an odd index
                            // pairs with the next one, an even index with the previous one. For
                            // example, 3 pairs with 4 and 4 pairs with 3.
                            if (b89Test == CalMeasView.B89TestType.B89Distance)
                            {
                                int ourIndex = _nCurMeasurement;
                                int otherIndex = _nCurMeasurement;

                                if (_nCurMeasurement % 2 == 0)
                                {
                                    otherIndex--;
                                }
                                else
                                {
                                    otherIndex++;
                                }

                                // Errors are computed only once both ends of the bar are complete,
                                // so whichever end is measured second produces the result.
                                if (_df.Measurements[ourIndex].MeasurementComplete && _df.Measurements[otherIndex].MeasurementComplete)
                                {
                                    ICalDriveFileMeasurement ourDF = new CalDriveFileMeasurement(_df.Measurements[ourIndex]);
                                    ICalDriveFileMeasurement otherDF = new CalDriveFileMeasurement(_df.Measurements[otherIndex]);

                                    // Signed error is the measured distance between the two points
                                    // minus the configured B89 reference length.
                                    double signedError = ourDF.Point.Distance(otherDF.Point) - _measData.ParentData.Settings.B89ReferenceLength;
                                    // The MPE grows with the mean range of the two points. For a
                                    // mean range of 2.0, mpe = 2e-5 + 1e-5 = 3e-5 and mpePerp =
                                    // 2.72e-5, giving totalError = sqrt(2·(9e-10 + 7.398e-10)) ≈
                                    // 5.727e-5.
                                    double mpe = 2.0e-5 + 0.5e-05 * ((ourDF.Range + otherDF.Range) / 2.0);
                                    double mpePerp = 1.36e-5 * ((ourDF.Range + otherDF.Range) / 2.0);
                                    double totalMpe = 2 * (mpe * mpe + mpePerp * mpePerp);
                                    double totalError = Math.Sqrt(totalMpe);

                                    // Both measurements of the pair get the same MPE and signed
                                    // error.
                                    _df.Measurements[ourIndex].B89MPE = totalError;
                                    _df.Measurements[ourIndex].B89SignedError = signedError;
                                    _df.Measurements[otherIndex].B89MPE = totalError;
                                    _df.Measurements[otherIndex].B89SignedError = signedError;

                                    // Reports the signed error as a whole-number percentage of the
                                    // MPE. For example, 2.0e-5 against 5.727e-5 gives "35%MPE",
                                    // and a short bar gives a negative value.
                                    FireStatus(String.Format("Scale Bar Measurement Result: {0:F0}%MPE", 100.0 * signedError / totalError), true);
                                }
                            }
                            else if (b89Test == CalMeasView.B89TestType.B89TwoFace)
                            {
                                int ourIndex = _nCurMeasurement;
                                int otherIndex = _nCurMeasurement;
                                // B89TwoFace works in groups of six. Remainders 1–3 pair with the
                                // measurement three later, and remainders 4, 5 and 0 with the one
                                // three earlier. For example, 2 pairs with 5, and 6 (remainder 0)
                                // pairs with 3.
                                int index = _nCurMeasurement % 6;

                                if ((index == 1) || (index == 2) || (index == 3))
                                {
                                    otherIndex = ourIndex + 3;
                                }
                                else if ((index == 4) || (index == 5) || (index == 0))
                                {
                                    otherIndex = ourIndex - 3;
                                }

                                if (_df.Measurements[ourIndex].MeasurementComplete && _df.Measurements[otherIndex].MeasurementComplete)
                                {
                                    ICalDriveFileMeasurement ourDF = new CalDriveFileMeasurement(_df.Measurements[ourIndex]);
                                    ICalDriveFileMeasurement otherDF = new CalDriveFileMeasurement(_df.Measurements[otherIndex]);

                                    // Here the error is the raw distance between the two points,
                                    // with no reference length subtracted, so it is never
                                    // negative.
                                    double signedError = ourDF.Point.Distance(otherDF.Point);
                                    double mpe = 2.0e-5 + 0.5e-05 * ((ourDF.Range + otherDF.Range) / 2.0);
                                    double mpePerp = 1.36e-5 * ((ourDF.Range + otherDF.Range) / 2.0);
                                    double totalMpe = 2 * (mpe * mpe + mpePerp * mpePerp);
                                    double totalError = Math.Sqrt(totalMpe);

                                    _df.Measurements[ourIndex].B89MPE = totalError;
                                    _df.Measurements[ourIndex].B89SignedError = signedError;
                                    _df.Measurements[otherIndex].B89MPE = totalError;
                                    _df.Measurements[otherIndex].B89SignedError = signedError;

                                    FireStatus(String.Format("Scale Bar Measurement Result: {0:F0}%MPE", 100.0 * signedError / totalError), true);
                                }
                            }
                        }


                        // When the trihedral is skipped, the third tooling ball (index 2) is the
                        // point at which the transform is computed from the first three
                        // measurements, each weighted 1.0.
                        if ((_nCurMeasurement == 2) && _measData.ParentData.Settings.DataCollectionSkipTrihedral)
                        {
                            double[] stability = new double[3];
                            for (int ii = 0; ii < 3; ii++)
                            {
                                stability[ii] = 1.0;
                            }

                            // The whole measurement array is passed, but the count argument of 3
                            // limits it to the first three entries.
                            int ret = CalCalc.TB_Transform(_df.Measurements.ToArray(), stability, 3, _df.Transform, _measData.ParentData.Calculations.Mapper);
                            if (ret != 0)
                            {
                                _err = ClrError.ClrMeasurementFailure;
                                FireStatus(String.Format(Resources.TransformCalculationFailed, ret), MeasureViewStatusEventArgs.PriorityCode.Error);
                                _bContinue = false;
                            }
                            else
                            {
                                FireStatus(Resources.TransformCalculationSucceeded);
                            }
                        }
                        else
                        {
                            // Calibrate the measured target in the transform but only if it is
                            // in front.
                            if (!_measData.ParentData.Settings.DataCollectionSkipTrihedral || _nCurMeasurement >= 2)
                            {
                                // With DataCollectionSkipTrihedral set, this is reached only for
                                // indices above 2. Index 2 takes the TB_Transform branch, and
                                // indices 0–1 come before any transform exists.
                                if (_df.Measurements[_nCurMeasurement].FrontSite)
                                {
                                    ApplyTransform();
                                }
                            }
                        }

                        // The drift comparison runs only when the drift-verification target is the
                        // last measurement in the drive file.
                        if (_df.Measurements[_nCurMeasurement].DriftVerification && (_df.Measurements.Count == _nCurMeasurement + 1))
                        {
                            int idOfOriginalDVMeasurement = 0;

                            // Finds the first DriftCheck target, which is the reference reading.
                            // The scan relies on such a target existing in the list.
                            while (_df.Measurements[idOfOriginalDVMeasurement].TargetType != TargetType.DriftCheck)
                            {
                                idOfOriginalDVMeasurement++;
                            }


                            IPreferences prefs = _controller.Session.Prefs;
                            // Preference thresholds for azimuth and elevation are in arcseconds,
                            // so they are scaled to radians for the comparison, and the deltas are
                            // scaled back to arcseconds for display.
                            double radToAsecFactor = 1 / MathLib.MathConstants.RADIANS_PER_ARCSEC;
                            double asecToRadFactor = MathLib.MathConstants.RADIANS_PER_ARCSEC;

                            // IEEERemainder brings the azimuth difference into [-π, π] before the
                            // absolute value is taken. For example, 3.1 − (−3.1) = 6.2 becomes 6.2
                            // − 2π ≈ −0.083, and so 0.083 rad.
                            double deltaAz = Math.Abs(Math.IEEERemainder(_df.Measurements[idOfOriginalDVMeasurement].Az - e.Txn.Az1, 2 * Math.PI));
                            double deltaEl = Math.Abs(_df.Measurements[idOfOriginalDVMeasurement].El - e.Txn.El1);
                            double deltaRange = Math.Abs(_df.Measurements[idOfOriginalDVMeasurement].Range - e.Txn.Range1);

                            // Any single delta that reaches its threshold fails the check; the
                            // thresholds are inclusive.
                            if (deltaAz >= prefs.AzRepeatThreshold * asecToRadFactor || deltaEl >= prefs.ElRepeatThreshold * asecToRadFactor || deltaRange >= prefs.RangeRepeatThreshold)
                            {
                                FireStatus(String.Format(Properties.Resources.DriftTestCheckFailedResults, (deltaAz * radToAsecFactor).ToString("F6"), (deltaEl * radToAsecFactor).ToString("F6"), prefs.DisplayFormat.FormatLinearToString(prefs.DisplayFormat.LinearUnitsToUserUnits(deltaRange)), "asec", prefs.DisplayFormat.LinearUnitsSuffix), true);
                                // Failures build up across resets. Once the count reaches
                                // NumberOfFailuresUntilPromptUser, only the limit flag is set and
                                // no automatic reset happens.
                                _driftCheckFailures++;
                                if (_driftCheckFailures >= prefs.NumberOfFailuresUntilPromptUser)
                                {
                                    _driftCheckFailLimit = true;
                                }
                                else
                                {
                                    // Below the limit, measuring rewinds to the original
                                    // drift-check target with the current reading as its new
                                    // reference.
                                    DriftCheckReset();
                                }
                            }
                            else
                            {
                                FireStatus(String.Format(Properties.Resources.DriftTestCheckPassedResults, (deltaAz * radToAsecFactor).ToString("F6"), (deltaEl * radToAsecFactor).ToString("F6"), prefs.DisplayFormat.FormatLinearToString(prefs.DisplayFormat.LinearUnitsToUserUnits(deltaRange)), "asec", prefs.DisplayFormat.LinearUnitsSuffix), true);
                            }
                        }
                    }
                    else
                    {
                        // Here e.Success is true, so the message text and `_err` both come from
                        // the quality value cast to ClrError.
                        string strErr = String.Format(Resources.FailedToMeasureTbBecause, (e.Success) ? ErrorLookup.ErrorToString((ClrError)e.Txn.Quality) : e.Error.ErrorString);
                        _err = (ClrError)e.Txn.Quality;
                        FireStatus(strErr, MeasureViewStatusEventArgs.PriorityCode.Error);
                        _bContinue = false;
                    }
                }
                else
                {
                    // Here e.Success is false, so the message uses the error string from the
                    // event.
                    string strErr = String.Format(Resources.FailedToMeasureTbBecause, (e.Success) ? ErrorLookup.ErrorToString((ClrError)e.Txn.Quality) : e.Error.ErrorString);
                    _err = e.Error.ErrorCode;
                    FireStatus(strErr, MeasureViewStatusEventArgs.PriorityCode.Error);
                    _bContinue = false;
                }
                // Released for every matching reply, in the same way as in the trihedral handler.
                _eventProceed.Set();
            }
        }



        /// <summary>
        /// Runs the base measurement. For B89 views aiming at a target other than a tooling ball,
        /// it first swaps in `_initialCompensation` (unless that is None) and restores the user's
        /// compensation afterward.
        /// </summary>
        protected override bool DoCurMeasurement()
        {
            int viewNum = ViewNum;
            bool ret = false;

            // A view that is not found (-1) or is out of range skips the compensation handling
            // entirely.
            if (viewNum >= 0 && viewNum < _measData.InnerViews.Count)
            {
                // Since we go to fiber for the scale bars, we need to set compensations to match
                // sensing at all times.
                CalMeasView.B89TestType b89Test = _measData.InnerViews[viewNum].B89Test;

                Compensation prefsCompensation = _controller.Session.Prefs.Compensations;

                if (b89Test == CalMeasView.B89TestType.B89Distance || b89Test == CalMeasView.B89TestType.B89TwoFace)
                {
                    if ((_df.Measurements[_nCurMeasurement].TargetType != TargetType.ToolingBall) && _initialCompensation != Compensation.None)
                    {
                        _controller.Session.Prefs.Compensations = _initialCompensation;
                    }
                }

                // The base measurement runs between the swap and the restore, so the swapped
                // compensation is in effect only for this call.
                ret = base.DoCurMeasurement();

                // The restore runs for any B89 non-tooling-ball target, even when no swap
                // happened; in that case it writes back the same value.
                if ((b89Test == CalMeasView.B89TestType.B89Distance || b89Test == CalMeasView.B89TestType.B89TwoFace) && (_df.Measurements[_nCurMeasurement].TargetType != TargetType.ToolingBall))
                {
                    _controller.Session.Prefs.Compensations = prefsCompensation;
                }
            }
            else
            {
                ret = base.DoCurMeasurement();
            }
            return ret;
        }


        /// <summary>
        /// Makes the current drift-verification reading the new reference for the original
        /// DriftCheck target and rewinds `_nCurMeasurement` to that target. It marks the view's
        /// latest measurement as failed and clears every measurement after the reference.
        /// </summary>
        protected override void DriftCheckReset()
        {
            int idOfOriginalDVMeasurement = 0;

            // Same first-DriftCheck scan as in the tooling-ball handler; it assumes the target
            // exists.
            while (_df.Measurements[idOfOriginalDVMeasurement].TargetType != TargetType.DriftCheck)
            {
                idOfOriginalDVMeasurement++;
            }

            // A new AzElRange is built so that the reference does not share the current
            // measurement's AER object, which is reset below.
            _df.Measurements[idOfOriginalDVMeasurement].AER = new AzElRange(_df.Measurements[_nCurMeasurement].AER);
            _df.Measurements[idOfOriginalDVMeasurement].Confidence = _df.Measurements[_nCurMeasurement].Confidence;
            _df.Measurements[idOfOriginalDVMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
            _df.Measurements[idOfOriginalDVMeasurement].Temperature = _df.Measurements[_nCurMeasurement].Temperature;
            _df.Measurements[idOfOriginalDVMeasurement].MeasurementTime = _df.Measurements[_nCurMeasurement].MeasurementTime;
            _df.Measurements[idOfOriginalDVMeasurement].MeasurementComplete = true;

            // Measuring resumes at the reference target, so every later target is measured again.
            _nCurMeasurement = idOfOriginalDVMeasurement;


            //unchecks the measurement from the inner view list and outer view
            //then sets the first drift check in the checked list to be the new original drift check value
            //ready for measurement again

            if ((_measData.DriftCheckView != null) && (_strViewName == _measData.DriftCheckView.Name))
            {
                _measData.DriftCheckView.PushMeasurementAsFailed();
            }

            // Every inner view with this view's name gets the failure pushed, not only the first
            // match.
            foreach (CalMeasView viewInner in _measData.InnerViews)
            {
                if (viewInner.Name == _strViewName)
                {
                    viewInner.PushMeasurementAsFailed();
                }
            }

            // Clears every measurement after the reference, including the verification reading
            // just copied.
            for (int i = idOfOriginalDVMeasurement + 1; i < _df.Measurements.Count; i++)
            {
                _df.Measurements[i].Reset();
            }

            // Only the limit flag is cleared; `_driftCheckFailures` keeps its count.
            _driftCheckFailLimit = false;
        }




        /// <summary>
        /// Closes the view. After a clean run it first moves toward the next view, then sets
        /// Finished and reports success or failure.
        /// </summary>
        protected override void EndMeasureView()
        {
            // The move is attempted only when the user did not cancel, the view did not time out
            // and no error was recorded.
            if (!_bUserCancel && !_bTimedOut && _err == ClrError.ClrOk)
            {
                PrepNextView();
            }

            _state = State.Finished; // End of transition to Finished
            // Checked again after PrepNextView, so a move error or timeout there turns the final
            // status into failure.
            if (!_bUserCancel && !_bTimedOut && _err == ClrError.ClrOk)
            {
                FireStatus(String.Format(Resources.MeasInnerViewFinishedSuccess, _strViewName), MeasureViewStatusEventArgs.PriorityCode.Success, true);
            }
            else
            {
                FireStatus(String.Format(Resources.MeasInnerViewFinishedFailed, _strViewName), MeasureViewStatusEventArgs.PriorityCode.Error);
            }
        }

        // This method computes the target pointvector to
        // position the tracker for the next view.
        protected void PrepNextView()
        {
            // Computes an azimuth for the next view from the first tooling ball's AER and moves
            // the tracker there, blocking until `_eventProceed` is signalled or GeneralTimeout
            // elapses.
            int numViewsTotal = _measData.InnerViews.Count;
            int numViewsTransform = ViewNum;

            // Check for completion.
            if (numViewsTransform == numViewsTotal - 1)
            {
                // The last inner view has no next view, so no move is made.
                return;
            }

            // B89 views use a fixed azimuth of 90° times the view index modulo 4, not a step
            // relative to the current azimuth.
            if (numViewsTransform >= 0 && _measData.InnerViews[numViewsTransform].B89Test != CalMeasView.B89TestType.NotB89)
            {
                int viewIndex = numViewsTransform % 4;
                // For example, view 2 gives π, view 3 gives 3π/2 (wrapped below to −π/2), and view
                // 5 gives π/2.
                double azCor = viewIndex * (Math.PI / 2.0);

                MathLib.AzElRange finalAER = null;
                // Range and elevation come from the first tooling ball in this view's drive file,
                // and the clone keeps the stored AER unchanged.
                foreach (ICalDriveFileMeasurement m in _df.Measurements)
                {
                    if (m.TargetType == TargetType.ToolingBall)
                    {
                        finalAER = (AzElRange)m.AER.Clone(); // Use the same radius as this nominal vector
                        break;
                    }
                }

                if (finalAER != null)
                {
                    // Rotate 90.0 degrees to stay in the same radius but move to the next leg in the scale bar transform.
                    finalAER.Az = azCor;

                    // Wrap Azimuth to (-pi, pi)
                    if (finalAER.Az > Math.PI)
                    {
                        // Wraps into (−π, π]; a single correction is enough because the input lies
                        // within one turn of that range.
                        finalAER.Az -= (2 * Math.PI);
                    }
                    if (finalAER.Az <= -Math.PI)
                    {
                        finalAER.Az += (2 * Math.PI);
                    }

                    // A negative result is an error code, not a request ID.
                    _nIDWaiting = _controller.SetPosition(finalAER.Range, finalAER.Az, finalAER.El);

                    if (_nIDWaiting < 0)
                    {
                        _err = (ClrError)_nIDWaiting;
                        _bContinue = false;
                    }
                    else
                    {
                        _state = State.Moving;
                        // ViewNum is 0-based, so +2 gives the 1-based number of the next view. For
                        // example, view index 0 reports moving to view 2.
                        FireStatus(String.Format(Resources.MovingToNextView, ViewNum + 2));
                        _bContinue = true;
                        // Blocks this thread; a false return from WaitOne is recorded as a
                        // timeout.
                        _bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
                        if (_bTimedOut)
                            _err = ClrError.ClrTimedOut;
                    }
                }

                // Covers both a failed SetPosition and a timeout.
                if (_err != ClrError.ClrOk)
                {
                    FireStatus(String.Format(Resources.ErrorMovingToNextView, ErrorLookup.ErrorToString(_err)), MeasureViewStatusEventArgs.PriorityCode.Error);
                }
            }
            else
            {
                // The azimuth step is based only on views used in the calibration calculation, not
                // on the full list.
                int numActiveViewsTotal = 0;

                foreach (CalMeasViewInner cm in _measData.InnerViews)
                {
                    if (!cm.UnusedViewInCalibrationCalculation)
                    {
                        numActiveViewsTotal++;
                    }
                }

                // Compute AER corresponding to next view.
                MathLib.AzElRange finalAER = null;
                foreach (ICalDriveFileMeasurement m in _df.Measurements)
                {
                    if (m.TargetType == TargetType.ToolingBall)
                    {
                        finalAER = (AzElRange)m.AER.Clone(); // Use the same radius as this nominal vector
                        break;
                    }
                }

                // Just a safety.
                if (finalAER != null)
                {
                    // Steps the azimuth down by one share of the full circle. For example, with 6
                    // active views, az 3.0 becomes 3.0 − 1.047 ≈ 1.953.
                    finalAER.Az -= (2 * Math.PI / numActiveViewsTotal);

                    // Wrap at the end
                    if (ViewNum == numActiveViewsTotal - 1)
                    {
                        // After the last active view, the target becomes the first inner view's
                        // first tooling ball, which overrides the stepped value.
                        foreach (ICalDriveFileMeasurement m in _measData.InnerViews[0].Targets.Measurements)
                        {
                            if (m.TargetType == TargetType.ToolingBall)
                            {
                                finalAER = (AzElRange)m.AER.Clone(); // Use the same radius as this nominal vector
                                break;
                            }
                        }
                    }

                    // Wrap Azimuth to (-pi, pi)
                    if (finalAER.Az > Math.PI)
                    {
                        // For example, −2.8 − 1.047 = −3.847 is ≤ −π and becomes −3.847 + 2π ≈
                        // 2.436.
                        finalAER.Az -= (2 * Math.PI);
                    }
                    if (finalAER.Az <= -Math.PI)
                    {
                        finalAER.Az += (2 * Math.PI);
                    }

                    // Unlike MoveToMeasurement, no compensation swap surrounds this move.
                    _nIDWaiting = _controller.SetPosition(finalAER.Range, finalAER.Az, finalAER.El);

                    if (_nIDWaiting < 0)
                    {
                        _err = (ClrError)_nIDWaiting;
                        _bContinue = false;
                    }
                    else
                    {
                        _state = State.Moving;
                        FireStatus(String.Format(Resources.MovingToNextView, ViewNum + 2));
                        _bContinue = true;
                        _bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
                        if (_bTimedOut)
                            _err = ClrError.ClrTimedOut;
                    }
                }

                if (_err != ClrError.ClrOk)
                {
                    FireStatus(String.Format(Resources.ErrorMovingToNextView, ErrorLookup.ErrorToString(_err)), MeasureViewStatusEventArgs.PriorityCode.Error);
                }
            }
        }

        /// <summary>
        /// Starts the move to the current target and returns false on cancel or error. Manual
        /// positioning and targets with out-of-range elevation complete immediately by signalling
        /// `_eventProceed` without a move.
        /// </summary>
        protected override bool MoveToMeasurement()
        {
            ICalDriveFileMeasurement df = _df.Measurements[_nCurMeasurement];

            // Manual orientation
            if (_bManuallyPositioned)
            {
                // A manual position counts for one measurement only, so the flag is cleared as it
                // is used.
                _bManuallyPositioned = false;
                _eventProceed.Set();
                return true;
            }

            // With the trihedral skipped, the first three targets must be positioned by hand,
            // because no transform exists yet to compute their location.
            if (_nCurMeasurement < 3 && _measData.ParentData.Settings.DataCollectionSkipTrihedral)
            {
                FireStatus(String.Format(Resources.ManuallyPositionOnTb, df.TargetName), MeasureViewStatusEventArgs.PriorityCode.UserInteractionRequired);

                // Blocks until the user finishes the interaction; any result other than OK cancels
                // the view.
                EventUserInteractionFinished.WaitOne();

                if (UserInteractionResult != DialogResult.OK)
                {
                    _bContinue = false;
                    _bUserCancel = true;
                    return false;
                }

                _eventProceed.Set();
                return true;
            }


            // Compute the AER corresponding to the target location.
            MathLib.AzElRange aer;
            // Tooling balls are driven to their stored AER directly. Other targets have their
            // nominal point mapped through the drive file transform.
            if (df.TargetType == TargetType.ToolingBall)
            {
                aer = df.AER;
            }
            else
            {
                MathLib.AsiPoint3D pt = new AsiPoint3D(df.Xnom, df.Ynom, df.Znom);
                pt = _df.Transform.Multiply(pt);
                aer = new MathLib.AzElRange(pt);
                // A target whose computed elevation exceeds ±π/2 is recorded at its transformed
                // nominal position with zero confidence and marked complete, so no move is made
                // for it.
                if (Math.Abs(aer.El) > Math.PI / 2)
                {
                    df.X = pt.X;
                    df.Y = pt.Y;
                    df.Z = pt.Z;
                    df.Confidence = 0.0;
                    df.MeasurementComplete = true;
                    _eventProceed.Set();
                    return true;
                }

                if (df.FrontSite == false) // measuring from the outside, for tzs
                {
                    if (aer.Az < 0.0)
                    {
                        // For a back-site target, the azimuth is turned by π while staying in
                        // range, and the elevation becomes −π − El. For example, az 0.5 and el
                        // −0.3 become about −2.642 and −2.842.
                        aer.Az += Math.PI;
                    }
                    else
                    {
                        aer.Az -= Math.PI;
                    }

                    aer.El = -Math.PI - aer.El;
                }

                // The tracker is aimed SearchRadius short of the target along the line of sight.
                aer.Range -= df.SearchRadius;
            }


            // Since we go to fiber for the scale bars, we need to set compensations to match
            // sensing at all times.
            Compensation prefsCompensation = _controller.Session.Prefs.Compensations;
            // `_initialCompensation` applies only to this SetPosition call; the user's setting is
            // restored right after it.
            if (_initialCompensation != Compensation.None)
            {
                _controller.Session.Prefs.Compensations = _initialCompensation;
            }
            _nIDWaiting = _controller.SetPosition(aer.Range, aer.Az, aer.El);
            _controller.Session.Prefs.Compensations = prefsCompensation;
            if (_nIDWaiting < 0)
            {
                _err = (ClrError)_nIDWaiting;
                // Returns false without clearing `_bContinue`, unlike the error paths in the reply
                // handlers.
                return false;
            }
            else
            {
                // On success only the state and status change; `_eventProceed` is not signalled
                // here.
                _state = State.Moving;
                FireStatus(String.Format(Resources.MovingToTarget, df.TargetName, df.FrontSite));
            }

            return true;
        }
        // The gen-5 status forms without the new-data flag (UI6's MeasureView declares only the
        // forms with it): a plain status message carries no new measurement data.
        private void FireStatus(string str)
        {
            FireStatus(str, false);
        }

        /// <summary>
        /// Prioritized form with the new-data flag false, used here by each Error-priority report
        /// and by the manual-positioning prompt.
        /// </summary>
        private void FireStatus(string str, MeasureViewStatusEventArgs.PriorityCode priority)
        {
            FireStatus(str, priority, false);
        }
        #endregion Private Methods
    }
    #endregion MeasureInnerView
}
