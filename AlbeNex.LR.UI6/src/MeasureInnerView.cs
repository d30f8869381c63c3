/*
 * Handles one inner view of a measurement sequence. It moves the instrument to each target in the
 * drive file's measurement list, then receives the completion events for trihedral and
 * tooling-ball measurements and stores each reading and its environment snapshot into the current
 * measurement entry. The trihedral result sets the drive file's transform. Tooling-ball results
 * can also produce paired scale-bar errors, a three-point transform or a drift-repeat check. The
 * handlers and the move methods share _nIDWaiting, _nCurMeasurement, _err and _bContinue, and they
 * hand control back by signalling _eventProceed once a transaction whose ID matches _nIDWaiting
 * completes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Inner-view specialisation of MeasureView that adds view-index lookup, B89 scale-bar
    /// handling, drift re-checks and the rotation to the next view.
    /// </summary>
    internal class MeasureInnerView : MeasureView
    {
        /// <summary>
        /// Constructor for MeasureView class
        /// </summary>
        public MeasureInnerView(IClrControllerInternal controller, CalDriveFile df,
            string strViewName, CalMeasurementData measData, Compensation initComp) :
            base(controller, df, strViewName, measData, initComp)
        {
        }

        /// <summary>
        /// The view number that this view is currently configured to
        /// </summary>
        public int ViewNum
        {
            get
            {
                // The index is the position of the first inner view whose Name equals
                // _strViewName, so with duplicate names the earliest one wins.
                int i = 0;
                foreach (CalMeasViewInner view in _measData.InnerViews)
                {
                    if (view.Name == _strViewName)
                        return i;
                    ++i;
                }
                // No matching view gives -1, which is why callers test for v >= 0 before indexing
                // InnerViews.
                return -1;
            }
        }

        /// <summary>
        /// Eventhandler for completion of trihedral measurement
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnMeasuredTrihedral(object sender,
            ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
        {
            // Completion events for other transactions are ignored, so only the command issued
            // from this view advances it.
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    // A reading with quality below 50 is rejected as a failed measurement rather
                    // than stored.
                    if (e.Txn.Quality >= 50.0)
                    {// trihedral measured acceptably, fill info into CalDriveFile
                        // A scratch measurement is built from the raw angles and range so the
                        // calibration mapper can correct the position without touching the stored
                        // entry.
                        AzElRange aer = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
                        AsiPoint3D p = aer.ToAsiPoint3D();
                        CalDriveFileMeasurement m = new CalDriveFileMeasurement();
                        m.Point = p;
                        m.AER = AzElRange.FromPoint(p);
                        
                        // With no environment reading the head temperature falls back to 24.0
                        // Celsius, which is stored as 75.2 Fahrenheit.
                        m.Temperature = DisplayFormat.CelsiusToFahrenheit(
                            _controller.Session.MostRecentEnvironment != null ?
                            _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                        // Calibrate applies the mapper to m in place; the corrected m.Point read
                        // next is the origin used for the transform.
                        m.Calibrate(true, _measData.ParentData.Calculations.Mapper);
                        AsiPoint3D bm = m.Point;
                        ITxnClrEnvironment me = _controller.Session.MostRecentEnvironment;
                        // The drive file transform is taken from the calibrated trihedral position
                        // plus the three orientation angles the instrument reported.
                        _df.Transform.SetTransform(bm.X, bm.Y, bm.Z, e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma);
                        // The stored entry keeps the uncalibrated Az, El and Range; only the
                        // transform above uses the calibrated point.
                        _df.Measurements[_nCurMeasurement].Az = e.Txn.Az;
                        _df.Measurements[_nCurMeasurement].El = e.Txn.El;
                        _df.Measurements[_nCurMeasurement].Range = e.Txn.Range;
                        // Point is rebuilt from AER only after all three spherical values are
                        // written, so it matches this reading.
                        _df.Measurements[_nCurMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
                        _df.Measurements[_nCurMeasurement].Temperature = DisplayFormat.CelsiusToFahrenheit(
                            _controller.Session.MostRecentEnvironment != null ?
                            _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                        _df.Measurements[_nCurMeasurement].Confidence = e.Txn.Quality;
                        _df.Measurements[_nCurMeasurement].MeasurementTime = DateTime.Now;
                        _df.Measurements[_nCurMeasurement].MeasurementComplete = true;
                        // Without an environment snapshot the sensor fields keep whatever values
                        // the entry already held.
                        if (me != null)
                        {
                            _df.Measurements[_nCurMeasurement].AirPressure = me.AirPressure;
                            _df.Measurements[_nCurMeasurement].TemperatureAir = me.TemperatureAir;
                            _df.Measurements[_nCurMeasurement].TemperatureHead = me.TemperatureHead;
                            _df.Measurements[_nCurMeasurement].TemperatureLOOven = me.TemperatureLOOven;
                            _df.Measurements[_nCurMeasurement].Humidity = me.Humidity;
                            _df.Measurements[_nCurMeasurement].InclinationPitch = me.InclinationPitch;
                            _df.Measurements[_nCurMeasurement].InclinationRoll = me.InclinationRoll;
                            _df.Measurements[_nCurMeasurement].TemperatureOuterOven = me.TemperatureOuterOven;
                            _df.Measurements[_nCurMeasurement].IRLaserPD = me.IRLaserPD;
                            _df.Measurements[_nCurMeasurement].FiberLaserCurrent = me.FiberLaserCurrent;
                            _df.Measurements[_nCurMeasurement].IRLaserTEC = me.IRLaserTEC;
                            _df.Measurements[_nCurMeasurement].InnerOvenTEC = me.InnerOvenTEC;
                            _df.Measurements[_nCurMeasurement].OuterOvenTEC = me.OuterOvenTEC;
                            _df.Measurements[_nCurMeasurement].FiberLaserPD = me.FiberLaserPD;
                        }

                        // The Ax/Ay quick evaluation runs only for the first inner view, and only
                        // for the two calibration types below.
                        if (this.ViewNum == 0)
                        {
                            if (this.CalType == CalType.VariationDrift ||
                                this.CalType == CalType.DataCollection)
                            {
                                int quickCalEval = _measData.ParentData.Calculations.QuickCalEvaluateAxAy(_df, true);
                                // Any nonzero return from the evaluation is a failure code; it is
                                // shown in the message and stops the sequence.
                                if (quickCalEval != 0)
                                {
                                    _err = (ClrError)(-10002);
                                    FireStatus(String.Format(Properties.Resources.EvalAxAyFailed,
                                        quickCalEval), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                                    _bContinue = false;
                                }
                            }
                        }

                        // The state is set to complete before the status is fired, so listeners
                        // see the finished state.
                        _state = State.MeasuringTargetComplete;
                        FireStatus(String.Format(Properties.Resources.MeasuredTrihedral,
                            _df.Measurements[_nCurMeasurement].TargetName), true);

                    }
                    else
                    {// trihedral measurement was garbage
                        // The quality failure gets its own error code, separate from a failed
                        // command.
                        _err = ClrError.TriNotGood;
                        FireStatus(String.Format(Properties.Resources.FailedToMeasureTriBecause,
                            _err), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                        _bContinue = false;
                    }
                }
                else
                {// measure trihedral command not successful
                    // The command itself failed, so the controller's error code is kept as the
                    // view's error.
                    _err = e.Error.ErrorCode;
                    FireStatus(String.Format(Properties.Resources.FailedToMeasureTriBecause,
                        _err), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                    _bContinue = false;
                }
                // Signalled on every path of a matching transaction so the waiting thread is
                // always released, and it then reads _bContinue to decide whether to go on.
                _eventProceed.Set();
            }
        }

        /// <summary>
        /// Eventhandler for completion of the tooling ball measurement
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Events from other transactions are ignored, the same as in the trihedral handler.
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    // The same 50-quality threshold as for trihedrals decides whether the
                    // tooling-ball reading is stored.
                    if (e.Txn.Quality >= 50.0)
                    {// toolingball measured acceptably, fill info into measurement
                        // change the targettype before writing position information, because 
                        // AER.set_Az() will cause the value to update based on the TargetType
                        // we need to override this update by setting the values of Az, El, and Range again
                        ITxnClrEnvironment me = _controller.Session.MostRecentEnvironment;
                        _df.Measurements[_nCurMeasurement].TargetType =
                            _measData.ParentData.Settings.TBType.ToTargetType();
                        // The first-face angles and range are written after TargetType, so the
                        // update triggered by the type change is overwritten with the measured
                        // values.
                        _df.Measurements[_nCurMeasurement].AER =
                            new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);
                        _df.Measurements[_nCurMeasurement].Confidence = e.Txn.Quality;
                        // Point is derived from the AER just stored, so it reflects the measured
                        // position rather than the nominal one.
                        _df.Measurements[_nCurMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
                        // Uses the same 24.0 Celsius fallback as the trihedral path when no
                        // environment reading exists.
                        _df.Measurements[_nCurMeasurement].Temperature = DisplayFormat.CelsiusToFahrenheit(
                            _controller.Session.MostRecentEnvironment != null ?
                            _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0);
                        _df.Measurements[_nCurMeasurement].MeasurementTime = DateTime.Now;
                        _df.Measurements[_nCurMeasurement].MeasurementComplete = true;
                        if (me != null)
                        {
                            _df.Measurements[_nCurMeasurement].AirPressure = me.AirPressure;
                            _df.Measurements[_nCurMeasurement].TemperatureAir = me.TemperatureAir;
                            _df.Measurements[_nCurMeasurement].TemperatureHead = me.TemperatureHead;
                            _df.Measurements[_nCurMeasurement].TemperatureLOOven = me.TemperatureLOOven;
                            _df.Measurements[_nCurMeasurement].Humidity = me.Humidity;
                            _df.Measurements[_nCurMeasurement].InclinationPitch = me.InclinationPitch;
                            _df.Measurements[_nCurMeasurement].InclinationRoll = me.InclinationRoll;
                            _df.Measurements[_nCurMeasurement].TemperatureOuterOven = me.TemperatureOuterOven;
                            _df.Measurements[_nCurMeasurement].IRLaserPD = me.IRLaserPD;
                            _df.Measurements[_nCurMeasurement].FiberLaserCurrent = me.FiberLaserCurrent;
                            _df.Measurements[_nCurMeasurement].IRLaserTEC = me.IRLaserTEC;
                            _df.Measurements[_nCurMeasurement].InnerOvenTEC = me.InnerOvenTEC;
                            _df.Measurements[_nCurMeasurement].OuterOvenTEC = me.OuterOvenTEC;
                            _df.Measurements[_nCurMeasurement].FiberLaserPD = me.FiberLaserPD;
                        }
                        
                        // The measured state and status are set before the B89, transform and
                        // drift steps, which may fire further status messages.
                        _state = State.MeasuringTargetComplete;
                        FireStatus(String.Format(Properties.Resources.MeasuredToolingBall,
                            _df.Measurements[_nCurMeasurement].TargetName,
                            _df.Measurements[_nCurMeasurement].FrontSite ?
                                Properties.Resources.FrontSight :
                                Properties.Resources.BackSight), true);

                        // if this is a B89 test, do the appropriate measurement
                        int v = ViewNum;
                        // Scale-bar scoring needs a valid view index, because the test type is
                        // read from that inner view.
                        if (v >= 0)
                        {
                            CalMeasView.B89TestType testType = _measData.InnerViews[v].B89Test;
                            if (testType == CalMeasView.B89TestType.B89Distance)
                            {
                                // Scale-bar targets are measured in pairs; the partner index is
                                // chosen by parity, e.g. measurement 4 pairs with 3 and
                                // measurement 3 pairs with 4.
                                int v2 = _nCurMeasurement;
                                int v1;
                                if ((v2 % 2) == 0)
                                    v1 = v2 - 1;
                                else
                                    v1 = v2 + 1;
                                // The error is scored only once both ends of the bar are complete,
                                // so it is written on the second measurement of the pair.
                                if (_df.Measurements[v2].MeasurementComplete &&
                                    _df.Measurements[v1].MeasurementComplete)
                                {
                                    // compute the distance between points
                                    CalDriveFileMeasurement m1 = new CalDriveFileMeasurement(_df.Measurements[v1]);
                                    ICalDriveFileMeasurement m2 = new CalDriveFileMeasurement(_df.Measurements[v2]);
                                    // The signed error is the measured end-to-end distance minus
                                    // the configured reference length; positive means the bar
                                    // measured long.
                                    double dDist = m1.Point.Distance(m2.Point) - _measData.ParentData.Settings.B89ReferenceLength;
                                    double avgRange = (m1.Range + m2.Range) / 2.0;
                                    // The MPE uses the mean range R of the two ends:
                                    // sqrt(2*((20e-6+5e-6*R)^2+(13.6e-6*R)^2)). For R = 10 this is
                                    // sqrt(2*(4.9e-9+1.8496e-8)), about 2.163e-4.
                                    double range1 = (20e-6 + 5e-6 * avgRange) * (20e-6 + 5e-6 * avgRange);
                                    double range2 = (13.6e-6 * avgRange) * (13.6e-6 * avgRange);
                                    double rangeMPE = Math.Sqrt(2 * (range1 + range2));
                                    // Both entries of the pair get the same MPE and signed error,
                                    // so either one can be reported alone.
                                    _df.Measurements[v1].B89MPE = rangeMPE;
                                    _df.Measurements[v1].B89SignedError = dDist;
                                    _df.Measurements[v2].B89MPE = rangeMPE;
                                    _df.Measurements[v2].B89SignedError = dDist;
                                    // The result is shown as a percentage of MPE with no decimals,
                                    // e.g. an error of 1.0e-4 against an MPE of 2.163e-4 shows
                                    // 46%.
                                    FireStatus($"Scale Bar Measurement Result: {100.0 * dDist / rangeMPE:F0}%MPE",
                                        true);
                                }
                            }
                            else if (testType == CalMeasView.B89TestType.B89TwoFace)
                            {
                                int v2 = _nCurMeasurement;
                                int v1 = v2;
                                // Two-face pairs sit three apart within each block of six:
                                // positions 1,2,3 pair with 4,5,6, e.g. measurement 2 pairs with
                                // 5, 5 with 2 and 6 with 3.
                                int j = v2 % 6;
                                if ((j == 1) || (j == 2) || (j == 3))
                                    v1 = v2 + 3;
                                else if ((j == 4) || (j == 5) || (j == 0))
                                    v1 = v2 - 3;

                                if (_df.Measurements[v2].MeasurementComplete &&
                                    _df.Measurements[v1].MeasurementComplete)
                                {
                                    // compute the distance between points
                                    CalDriveFileMeasurement m1 = new CalDriveFileMeasurement(_df.Measurements[v1]);
                                    ICalDriveFileMeasurement m2 = new CalDriveFileMeasurement(_df.Measurements[v2]);
                                    // Here the signed error is the raw distance between the two
                                    // faces, with no reference length subtracted, because both
                                    // faces target the same point.
                                    double dDist = m1.Point.Distance(m2.Point);
                                    double avgRange = (m1.Range + m2.Range) / 2.0;
                                    double range1 = (20e-6 + 5e-6 * avgRange) * (20e-6 + 5e-6 * avgRange);
                                    double range2 = (13.6e-6 * avgRange) * (13.6e-6 * avgRange);
                                    double rangeMPE = Math.Sqrt(2 * (range1 + range2));
                                    _df.Measurements[v1].B89MPE = rangeMPE;
                                    _df.Measurements[v1].B89SignedError = dDist;
                                    _df.Measurements[v2].B89MPE = rangeMPE;
                                    _df.Measurements[v2].B89SignedError = dDist;
                                    FireStatus($"Scale Bar Measurement Result: {100.0 * dDist / rangeMPE:F0}%MPE",
                                        true);
                                }
                            }
                        }

                        // transform computation
                        if ((_nCurMeasurement == 2) && _measData.ParentData.Settings.DataCollectionSkipTrihedral)
                        {
                            // this is the third measurement of the view
                            int ret = CalCalc.TB_Transform(_df.Measurements.ToArray(), new double[]{ 1.0, 1.0, 1.0}, 3, 
                                _df.Transform, _measData.ParentData.Calculations.Mapper);
                            // TB_Transform fits _df.Transform from the first three measurements
                            // with equal weights, and a nonzero return is treated as failure.
                            if (ret != 0)
                            {
                                _err = (ClrError)(-10002);
                                FireStatus(String.Format(Properties.Resources.TransformCalculationFailed, ret),
                                    MeasureViewStatusEventArgs.PriorityCode.Error, false);
                                _bContinue = false;
                            }
                            else
                            {
                                FireStatus(Properties.Resources.TransformCalculationSucceeded, false);
                            }
                        }
                        else if (!_measData.ParentData.Settings.DataCollectionSkipTrihedral ||
                            _nCurMeasurement >= 2 || !_measData.ParentData.Settings.DataCollectionSkipTrihedral)
                        {
                            // Outside the three-point fit, the transform is applied only after a
                            // front-sight reading.
                            if (_df.Measurements[_nCurMeasurement].FrontSite)
                                ApplyTransform();
                        }

                        // special case if this is a drift verify
                        if (_df.Measurements[_nCurMeasurement].DriftVerification &&
                            (_df.Measurements.Count == _nCurMeasurement + 1))
                        {
                            // find the sphere target for comparison
                            int iTarget = 0;
                            while (!_df.Measurements[iTarget].TargetType.IsSphereTarget()) ++iTarget;
                            // The repeat thresholds come from the session preferences; the loop
                            // above relies on the list holding at least one sphere target.
                            IPreferences prefs = _controller.Session.Prefs;
                            // compare the spherical coords of each target
                            const double ARCS_TO_RAD = 4.84813681109536e-06;
                            // The angle thresholds are given in arcseconds, so they are converted
                            // to radians with these factors, e.g. 2 arcsec is about 9.7e-6 rad.
                            const double RAD_TO_ARCS = 206264.80624709636;
                            // IEEERemainder folds the azimuth difference into [-pi, pi] before
                            // Abs, so a raw difference of 6.2 rad counts as about 0.083 rad.
                            double dAzDiff = Math.Abs(Math.IEEERemainder(_df.Measurements[iTarget].Az - e.Txn.Az1, 2 * Math.PI));
                            double dElDiff = Math.Abs(_df.Measurements[iTarget].El - e.Txn.El1);
                            double dRangeDiff = Math.Abs(_df.Measurements[iTarget].Range - e.Txn.Range1);
                            // Any single axis at or above its threshold fails the check, and the
                            // range is compared directly in linear units.
                            if ((dAzDiff >= prefs.AzRepeatThreshold * ARCS_TO_RAD) ||
                                (dElDiff >= prefs.ElRepeatThreshold * ARCS_TO_RAD) ||
                                (dRangeDiff >= prefs.RangeRepeatThreshold))
                            {
                                // something didn't check out
                                FireStatus(String.Format(Properties.Resources.DriftTestCheckFailedResults,
                                    ((dAzDiff * RAD_TO_ARCS).ToString("F6")),
                                    ((dElDiff * RAD_TO_ARCS).ToString("F6")),
                                    prefs.DisplayFormat.FormatLinearToString(prefs.DisplayFormat.LinearUnitsToUserUnits(dRangeDiff)), "asec",
                                    prefs.DisplayFormat.LinearUnitsSuffix), true);
                                // Failures accumulate across re-checks; reaching the preference
                                // limit sets _driftCheckFailLimit instead of re-measuring again.
                                ++_driftCheckFailures;
                                if (_driftCheckFailures >= prefs.NumberOfFailuresUntilPromptUser)
                                {
                                    _driftCheckFailLimit = true;
                                }
                                else
                                {
                                    // run the driftcheck again
                                    DriftCheckReset();
                                }
                            }
                            else
                            {
                                // success
                                FireStatus(String.Format(Properties.Resources.DriftTestCheckPassedResults,
                                    ((dAzDiff * RAD_TO_ARCS).ToString("F6")),
                                    ((dElDiff * RAD_TO_ARCS).ToString("F6")),
                                    prefs.DisplayFormat.FormatLinearToString(prefs.DisplayFormat.LinearUnitsToUserUnits(dRangeDiff)), "asec",
                                    prefs.DisplayFormat.LinearUnitsSuffix), true);
                            }
                        }
                    }
                    else
                    {// toolingball measurement was garbage
                        // A low-quality reading uses the truncated quality value as the error code
                        // in both the message and _err.
                        string strError = String.Format(Properties.Resources.FailedToMeasureTbBecause,
                                e.Success ? ErrorLookup.ErrorToString((ClrError)(int)e.Txn.Quality) : e.Error.ErrorString);
                        _err = (ClrError)(int)(e.Txn.Quality);
                        FireStatus(strError, MeasureViewStatusEventArgs.PriorityCode.Error, false);
                        _bContinue = false;
                    }
                }
                else
                {// measure toolingball command not successful
                    string strError = String.Format(Properties.Resources.FailedToMeasureTbBecause,
                            e.Success ? ErrorLookup.ErrorToString((ClrError)(int)e.Txn.Quality) : e.Error.ErrorString);
                    // The command failed, so the controller's error code and text are reported.
                    _err = e.Error.ErrorCode;
                    FireStatus(strError, MeasureViewStatusEventArgs.PriorityCode.Error, false);
                    _bContinue = false;
                }
                // Released on every matching outcome, as in the trihedral handler.
                _eventProceed.Set();
            }
        }
        
        /// <summary>
        /// Do a particular measurement, which may be trihedral or toolingball
        /// an inner view may change the compensation to none before starting this measurement
        /// this is necessary in the case where the view is for a certified length
        /// and we need to know the true distance between the points, not an effective distance
        /// </summary>
        protected override bool DoCurMeasurement()
        {
            // The view index decides whether B89 compensation handling applies; an index out of
            // range falls through to the plain base measurement.
            int v = ViewNum;
            bool bSuccess;
            if ((v >= 0) && (v < _measData.InnerViews.Count))
            {
                CalMeasView.B89TestType testType = _measData.InnerViews[v].B89Test;
                // The current compensation is captured first so it can be restored after the base
                // measurement.
                Compensation cOrig = _controller.Session.Prefs.Compensations;
                if ((testType == CalMeasView.B89TestType.B89Distance) || (testType == CalMeasView.B89TestType.B89TwoFace))
                {
                    // set compensation as necessary to preserve true distance measurements
                    if ((_df.Measurements[_nCurMeasurement].TargetType != TargetType.TLRCR1p5) &&
                        (_initialCompensation != Compensation.None))
                    {
                        // For B89 views and any target other than the trihedral, the initial
                        // compensation replaces the session setting while the measurement runs,
                        // unless that initial value is None.
                        _controller.Session.Prefs.Compensations = _initialCompensation;
                    }
                }

                // The base class performs the actual move and measurement with whichever
                // compensation is now set.
                bSuccess = base.DoCurMeasurement();

                // The compensation is restored under the same B89 and non-trihedral conditions, so
                // the trihedral measurement never changes the setting.
                if (testType == CalMeasView.B89TestType.B89Distance ||
                    testType == CalMeasView.B89TestType.B89TwoFace)
                {
                    // reset compensation
                    if (_df.Measurements[_nCurMeasurement].TargetType !=
                        TargetType.TLRCR1p5)
                        _controller.Session.Prefs.Compensations = cOrig;
                }
            }
            else
            {
                bSuccess = base.DoCurMeasurement();
            }
            return bSuccess;
        }

        /// <summary>
        /// Remove the change for this failed drift check.  This current measurement is done and
        /// the tooling ball is reset to be re-measured at the top of the list of measurements remaining
        /// </summary>
        protected override void DriftCheckReset()
        {
            // find the sphere target for comparison
            int iTarget = 0;
            while (!_df.Measurements[iTarget].TargetType.IsSphereTarget()) ++iTarget;
            // copy the current measurements over the sphere measurement and make sure
            // we measure the sphere first next time by setting _nCurMeasurment
            _df.Measurements[iTarget].AER = new AzElRange(_df.Measurements[_nCurMeasurement].AER);
            // The latest drift reading replaces the stored sphere values, so the next comparison
            // runs against a fresh baseline.
            _df.Measurements[iTarget].Confidence = _df.Measurements[_nCurMeasurement].Confidence;
            _df.Measurements[iTarget].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
            _df.Measurements[iTarget].Temperature = _df.Measurements[_nCurMeasurement].Temperature;
            _df.Measurements[iTarget].MeasurementTime = _df.Measurements[_nCurMeasurement].MeasurementTime;
            _df.Measurements[iTarget].MeasurementComplete = true;
            // Moving _nCurMeasurement back to the sphere target makes the sequence resume from
            // there.
            _nCurMeasurement = iTarget;
            // reset measurements for this list of targets that have been measured later in this run
            if ((_measData.DriftCheckView != null) && (_strViewName == _measData.DriftCheckView.Name))
            {
                // The drift-check view and any inner view with this view's name record the pass as
                // failed.
                _measData.DriftCheckView.PushMeasurementAsFailed();
            }
            foreach (CalMeasView view in _measData.InnerViews)
            {
                if (view.Name == _strViewName)
                {
                    view.PushMeasurementAsFailed();
                }
            }
            // Every entry after the sphere target is cleared, so all of them are measured again in
            // this run.
            for (int i = iTarget + 1; i < _df.Measurements.Count; ++i)
            {
                _df.Measurements[i].Reset();
            }
            // The limit flag is cleared, and only the next failure count decides whether it is set
            // again.
            _driftCheckFailLimit = false;
        }

        /// <summary>
        /// Performs the clean-up activities that are independent of the calibration scheme
        /// </summary>
        protected override void EndMeasureView()
        {
            // The move to the next view happens only on a clean finish; PrepNextView can itself
            // set _err or _bTimedOut.
            if (!_bUserCancel && !_bTimedOut && _err == ClrError.Success)
                PrepNextView();

            _state = State.Finished;
            // update status depending on how the measurement call finished
            if (!_bUserCancel && !_bTimedOut && (_err == ClrError.Success))
            {
                FireStatus(string.Format(Properties.Resources.MeasInnerViewFinishedSuccess, _strViewName),
                    MeasureViewStatusEventArgs.PriorityCode.Success, true);
            }
            else
            {
                FireStatus(string.Format(Properties.Resources.MeasInnerViewFinishedFailed, _strViewName),
                    MeasureViewStatusEventArgs.PriorityCode.Error, false);
            }
        }

        /// <summary>
        /// after either successful completion or a user cancellation, force the instrument
        /// to point to the first sphere target in the next view for faster shell operations
        /// </summary>
        protected void PrepNextView()
        {
            // Nothing moves after the last inner view, and a view index of -1 moves only in the
            // B89 branch.
            int nViews = _measData.InnerViews.Count;
            int nViewNum = ViewNum;
            if (nViewNum == (nViews - 1))
            {
                return; // at the end of the calibration, don't bother moving yet again
            }
            // B89 views rotate to fixed quarter-turn azimuths, while other views rotate by an even
            // share of the views used in the calculation.
            if ((nViewNum >= 0) && (_measData.InnerViews[nViewNum].B89Test != CalMeasView.B89TestType.NotB89Test))
            {
                // For the lite verification type the index is advanced by one, which shifts the
                // quarter-turn sequence by one step.
                if (_measData.ParentData.Settings.CalibrationType == CalType.B89LiteVerification)
                    nViewNum++;
                // Despite its name this value becomes the azimuth: (n mod 4) quarter turns, e.g. n
                // = 1 gives pi/2 and n = 3 gives 3*pi/2.
                double el_rotation = (nViewNum % 4) * Math.PI / 2.0;

                AzElRange aer = null;
                foreach (ICalDriveFileMeasurement m in _df.Measurements)
                {
                    if (m.TargetType == TargetType.TLRCR1p5)
                    {
                        // The range and elevation come from a clone of the first trihedral target,
                        // so setting the azimuth does not change the stored measurement.
                        aer = m.AER.Clone() as AzElRange;
                        break;
                    }
                }
                if (aer != null)
                {
                    aer.Az = el_rotation;
                    // The azimuth is wrapped into (-pi, pi], e.g. 3*pi/2 becomes -pi/2, while pi
                    // itself is kept.
                    if (aer.Az > Math.PI)
                        aer.Az -= 2 * Math.PI;
                    if (aer.Az <= -Math.PI)
                        aer.Az += 2 * Math.PI;
                    // A negative return from SetPosition is an error code rather than a
                    // transaction ID.
                    _nIDWaiting = _controller.SetPosition(aer.Range, aer.Az, aer.El);
                    if (_nIDWaiting < 0)
                    {
                        _err = (ClrError)_nIDWaiting;
                        _bContinue = false;
                    }
                    else
                    {
                        // wait until the rotate is completed and then the event
                        // handler will alert us to set _eventProceed
                        _state = State.Moving;
                        // ViewNum + 2 is the one-based number of the next view, e.g. view index 0
                        // reports view 2.
                        FireStatus(String.Format(Properties.Resources.MovingToNextView, ViewNum + 2), false);
                        _bContinue = true;
                        // This blocks until the position-complete handler signals _eventProceed or
                        // the general timeout expires.
                        _bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
                        if (_bTimedOut)
                        {
                            _err = ClrError.MeasurementShellDoneSetTimeout;
                        }
                    }
                }
                // Any error from the move, including a timeout, is reported but does not change
                // the return.
                if (_err != ClrError.Success)
                {
                    FireStatus(String.Format(Properties.Resources.ErrorMovingToNextView,
                        ErrorLookup.ErrorToString(_err)), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                }
            }
            else
            {
                // Only views used in the calibration calculation count toward the rotation step.
                int nViewsUsedInCalibration = 0;
                foreach (CalMeasViewInner view in _measData.InnerViews)
                {
                    if (!view.UnusedViewInCalibrationCalculation)
                    {
                        ++nViewsUsedInCalibration;
                    }
                }
                // The starting pose is a clone of the first trihedral target in this view.
                AzElRange aer = null;
                foreach (ICalDriveFileMeasurement m in _df.Measurements)
                {
                    if (m.TargetType == TargetType.TLRCR1p5)
                    {
                        aer = m.AER.Clone() as AzElRange;
                        break;
                    }
                }
                if (aer != null)
                {
                    // Rotate either -2*PI/num_views, or if the current view is the last view rotate to the
                    // first view
                    aer.Az -= (2.0 * Math.PI / nViewsUsedInCalibration);
                    // From the last counted view the target is the first view's trihedral instead,
                    // which replaces the stepped azimuth; e.g. with 4 used views an azimuth of 1.0
                    // would otherwise step to 1.0 - pi/2, about -0.571.
                    if (ViewNum == (nViewsUsedInCalibration - 1))
                    {
                        // rotate around to the first sphere target in the first view
                        foreach (ICalDriveFileMeasurement m in _measData.InnerViews[0].Targets.Measurements)
                        {
                            if (m.TargetType == TargetType.TLRCR1p5)
                            {
                                aer = m.AER.Clone() as AzElRange;
                                break;
                            }
                        }                        
                    }
                    // The same wrap into (-pi, pi] is applied before commanding the move.
                    if (aer.Az > Math.PI)
                        aer.Az -= 2 * Math.PI;
                    if (aer.Az <= -Math.PI)
                        aer.Az += 2 * Math.PI;
                    _nIDWaiting = _controller.SetPosition(aer.Range, aer.Az, aer.El);
                    if (_nIDWaiting < 0)
                    {
                        _err = (ClrError)_nIDWaiting;
                        _bContinue = false;
                    }
                    else
                    {
                        // wait until the rotate is completed and then the event
                        // handler will alert us to set _eventProceed
                        _state = State.Moving;
                        FireStatus(String.Format(Properties.Resources.MovingToNextView, ViewNum + 2), false);
                        _bContinue = true;
                        // The wait and timeout handling are the same as in the B89 branch.
                        _bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
                        if (_bTimedOut)
                        {
                            _err = ClrError.MeasurementShellDoneSetTimeout;
                        }
                    }
                }
                if (_err != ClrError.Success)
                {
                    FireStatus(String.Format(Properties.Resources.ErrorMovingToNextView,
                        ErrorLookup.ErrorToString(_err)), MeasureViewStatusEventArgs.PriorityCode.Error, false);
                }
            }
        }

        /// <summary>
        /// Move the instrument to point toward the next measurement
        /// </summary>
        /// <returns></returns>
        protected override bool MoveToMeasurement()
        {
            ICalDriveFileMeasurement meas = _df.Measurements[_nCurMeasurement];
            // When the user has already aimed the instrument there is no move; the flag is
            // consumed and the measurement proceeds at once.
            if (_bManuallyPositioned)
            {
                _bManuallyPositioned = false; // Clear the manually positioned flag
                _eventProceed.Set(); // Proceed now the user has positioned manually
                return true; // Tell the base class we were successful
            }
            else if ((_nCurMeasurement < 3) && _measData.ParentData.Settings.DataCollectionSkipTrihedral)
            {// special case: when we're in trihedral-skip mode for Data Collection, we don't have the spring-loaded
                // nest any more in this mode, we need to ask the user for perfect pointing the first time we hit
                // the target in the sequence.
                FireStatus(String.Format(Properties.Resources.ManuallyPositionOnTb, meas.TargetName),
                    MeasureViewStatusEventArgs.PriorityCode.UserInteractionRequired, false);
                // In skip-trihedral mode the first three targets need manual aiming; the thread
                // blocks until the user interaction ends.
                EventUserInteractionFinished.WaitOne();
                // Any result other than OK is treated as a user cancel and stops the sequence.
                if (UserInteractionResult != System.Windows.Forms.DialogResult.OK)
                {
                    _bContinue = false;
                    _bUserCancel = true;
                    return false;
                }
                else
                {
                    _eventProceed.Set();
                    return true;
                }
            }
            else
            {
                AzElRange aer;
                if (meas.TargetType == TargetType.TLRCR1p5)
                {// trihedral
                    // A trihedral is driven to its stored spherical position.
                    aer = meas.AER;
                }
                else
                {// toolingball
                    // A tooling ball is driven to its nominal position mapped through the current
                    // drive file transform.
                    AsiPoint3D p = new AsiPoint3D(meas.Xnom, meas.Ynom, meas.Znom);
                    p = _df.Transform.Multiply(p);
                    aer = new AzElRange(p);
                    // An elevation beyond plus or minus pi/2 is taken as already on target; the
                    // nominal point is recorded with zero confidence and no move is issued.
                    if (Math.Abs(aer.El) > Math.PI / 2.0)
                    {
                        // if this target is pointing straight down, assume we're already on it
                        // helps with case of using skipping options
                        meas.X = p.X;
                        meas.Y = p.Y;
                        meas.Z = p.Z;
                        meas.Confidence = 0.0;
                        meas.MeasurementComplete = true;
                        _eventProceed.Set();
                        return true;
                    }
                    // For a back-sight reading the azimuth is turned by pi and the elevation
                    // becomes -pi - El, e.g. Az 0.5 and El 0.2 become about -2.64 and -3.34.
                    if (!meas.FrontSite)
                    {// have to point 180 away from toolingball
                        if (aer.Az < 0.0)
                            aer.Az += Math.PI;
                        else
                            aer.Az -= Math.PI;
                        aer.El = -Math.PI - aer.El;
                    }
                    // The commanded range is shortened by the search radius.
                    aer.Range -= meas.SearchRadius;
                }
                // The initial compensation is applied only around the SetPosition call, and the
                // session value is restored right after.
                Compensation cOrig = _controller.Session.Prefs.Compensations;
                if (_initialCompensation != Compensation.None)
                    _controller.Session.Prefs.Compensations = _initialCompensation;
                _nIDWaiting = _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.Session.Prefs.Compensations = cOrig;
                // A negative ID is an error code and returns false without waiting.
                if (_nIDWaiting < 0)
                {
                    _err = (ClrError)_nIDWaiting;
                    return false;
                }
                else
                {
                    // wait until the reposition is completed and then the event
                    // handler will alert us to set _eventProceed
                    _state = State.Moving;
                    FireStatus(String.Format(Properties.Resources.MovingToTarget,
                        meas.TargetName, meas.FrontSite), false);
                    // True here only means the move was started; the event handler signals
                    // _eventProceed when the move completes.
                    return true;
                }
            }
        }
    }
}
