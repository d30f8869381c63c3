using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI6.Properties;

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// View for measuring the tooling sphere on each side of the tooling bar.
    /// </summary>
    class MeasureFBBView : MeasureView
    {
        private CalMeasViewFBB _cmv;
        private AsiPoint3D _mirrorFirstLocation = null;

        private bool _failedDrift = false;

        /// <summary>
        /// Construct a measure view.
        /// </summary>
        /// <param name="controller">CLModel to control the measurement.</param>
        /// <param name="cmv">Referene to the CalMeasView.</param>
        /// <param name="strViewName">Name of the CalMeasView.</param>
        /// <param name="measData">Reference to the CalMeasurementData.</param>
        /// <param name="initComp">Compensation to apply while moving.</param>
        public MeasureFBBView(IClrControllerInternal controller, CalMeasViewFBB cmv, string strViewName, CalMeasurementData measData, Compensation initComp)
            : base(controller, cmv.Targets, strViewName, measData, initComp)
        {
            _cmv = cmv;
        }

        /// <summary>
        /// Move instrument to next measure location on tooling ball.
        /// </summary>
        protected override bool MoveToMeasurement()
        {
            ICalDriveFileMeasurement measurement = _df.Measurements[_nCurMeasurement];

            // A target already positioned by hand skips driving and lets the measurement proceed
            // straight away.
            if (_bManuallyPositioned == true)
            {
                _bManuallyPositioned = false;
                _eventProceed.Set();
                return true;
            }
            else if (_nCurMeasurement < 3 && !_failedDrift)
            {
                string ManualNormalMsg;
                ManualNormalMsg = Resources.ManuallyPositionOnTb;
                // Only the very first target on a mirrored bar, before any hint point exists, gets
                // the message about finding the mirror plane.
                if (_nCurMeasurement < 1   //Skipping this message for second target and all
                    &&  _cmv.Mirror == true  //Mirrored tooling bar
                    && _mirrorFirstLocation == null) //Overriding message with hints about how to get tooling bar mirror plane.
                    ManualNormalMsg = Resources.ManuallyPositionOnTbWithoutMirror;
                FireStatus(string.Format(ManualNormalMsg,
                            measurement.TargetName), MeasureViewStatusEventArgs.PriorityCode.UserInteractionRequired, false);
                //  This blocks the calling UI thread until the user dialog has finished.  
                EventUserInteractionFinished.WaitOne();
                // Any dialog result other than OK cancels the whole view and still releases the
                // waiting measurement loop.
                if (UserInteractionResult != DialogResult.OK)
                {
                    _bContinue = false;
                    _bUserCancel = true;
                    _eventProceed.Set();
                    return false;
                }
                _eventProceed.Set();
                return true;
            }
            else
            {
                AzElRange aer;
                AsiPoint3D p1 = new AsiPoint3D(measurement.Xnom, measurement.Ynom, measurement.Znom);
                p1 = _df.Transform.Multiply(p1);

                if (_cmv.Mirror == true && _cmv.MirrorPlane != null)  //If reverse measuring and having the tooling bar mirror plane, mirror this target for the move.
                {
                    // Reflects the target through the mirror plane: p1 + 2*(proj - p1). For
                    // p1=(0,0,5) and a plane z=2 the move goes to (0,0,-1).
                    AsiPoint3D proj = _cmv.MirrorPlane.Project(p1);
                    AsiVector3D s = new AsiVector3D(p1, proj);
                    p1 = proj + s;
                }

                aer = new AzElRange(p1);
                // Back-sight pointing of the same direction: azimuth is shifted by pi, staying
                // inside (-pi, pi], and elevation becomes -pi - El; an El of 0.1 gives -3.2416.
                if (measurement.FrontSite == false)
                {
                    if (aer.Az < 0)
                    {
                        aer.Az = aer.Az + Math.PI;
                    }
                    else
                    {
                        aer.Az = aer.Az - Math.PI;
                    }
                    aer.El = -Math.PI - aer.El;
                }

                // Stops short of the target by the search radius so the search starts in front of
                // the tooling ball.
                aer.Range -= measurement.SearchRadius;

                //  Save current compensation setting, and set it in the controller to 
                //  its required value.
                Compensation c = _controller.Session.Prefs.Compensations;

                if (_initialCompensation != Compensation.None)
                {
                    _controller.Session.Prefs.Compensations = _initialCompensation;
                }

                _nIDWaiting = _controller.SetPosition(aer.Range, aer.Az, aer.El);
                _controller.Session.Prefs.Compensations = c;

                // A negative transaction ID carries the controller error code instead of an ID.
                if (_nIDWaiting < 0)
                {
                    _err = (ClrError)_nIDWaiting;
                    return false;
                }

                _state = State.Moving;
                FireStatus(string.Format(Resources.MovingToTarget,
                            measurement.TargetName,
                            measurement.FrontSite), false);
                return true;
            }
        }

        /// <summary>
        /// Event handler for notification of a measured tooling ball target. 
        /// </summary>
        /// <param name="sender">Provided by the controller to identify the calling client, a reference to the controller in this implementation.</param>
        /// <param name="e">Measurement transaction result for the tooling ball target.</param>
        protected override void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            // Events for other transactions are ignored without releasing the proceed event.
            if (_nIDWaiting != e.TransID)
            {
                return;
            }

            if (e.Success)
            {
                // Qualities below 50 are not measurements; the quality value itself is reported as
                // the error code.
                if (e.Txn.Quality >= 50.0)
                {
                    if (_nCurMeasurement < 1  //Skipping this message for second target and all
                        && _cmv.Mirror == true  //Mirrored tooling bar
                         && _mirrorFirstLocation == null) //For the first target, snagging some points to later fit a mirror plane
                    {
                        // Set only once, so later passes of the first target fall through to the
                        // normal recording branch below.
                        _mirrorFirstLocation = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1).ToAsiPoint3D();
                        FireStatus(string.Format(Resources.MeasuredToolingBall,
                          _df.Measurements[_nCurMeasurement].TargetName,
                          _df.Measurements[_nCurMeasurement].FrontSite ? Resources.FrontSight : Resources.BackSight),
                          true);
                        // The first mirrored measurement only collects a hint point; stepping the
                        // index back makes the same target get measured again as a real
                        // measurement.
                        _nCurMeasurement--; //  Measurement not complete after all. Need to move it to it's original position "for real"
                    }
                    else //Did all targets
                    {
                        //Note that the target type is sometimes redetermined during measurement and may be different than was initially indicated in the Option -> Device dialog 
                        _df.Measurements[_nCurMeasurement].TargetType = _measData.ParentData.Settings.TBType.ToTargetType();

                        _df.Measurements[_nCurMeasurement].AER = new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1);
                        _df.Measurements[_nCurMeasurement].Confidence = e.Txn.Quality;
                        _df.Measurements[_nCurMeasurement].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
                        // Falls back to 24 degrees C when no environment reading exists; values
                        // are stored in Fahrenheit.
                        _df.Measurements[_nCurMeasurement].Temperature = ((_controller.Session.MostRecentEnvironment != null) ? _controller.Session.MostRecentEnvironment.TemperatureHead : 24.0).CelsiusToFahrenheit();
                        _df.Measurements[_nCurMeasurement].MeasurementTime = System.DateTime.Now;
                        _df.Measurements[_nCurMeasurement].MeasurementComplete = true;
                        _state = State.MeasuringTargetComplete;
                        FireStatus(string.Format(Resources.MeasuredToolingBall,
                            _df.Measurements[_nCurMeasurement].TargetName,
                            _df.Measurements[_nCurMeasurement].FrontSite ? Resources.FrontSight : Resources.BackSight),
                            true);

                        if (_nCurMeasurement == 0 //For first target
                            && _cmv.Mirror == true  //Mirrored tooling bar
                            && _mirrorFirstLocation != null)    //Have measured to create hints about the tooling bar mirror location
                        {
                            AsiPoint3D pA = _df.Measurements[_nCurMeasurement].Point;
                            // The midpoint of the first-target hint point and its real measurement
                            // lies on the mirror plane; with A=(0,0,0) and hint=(2,0,0) the plane
                            // passes through (1,0,0).
                            AsiPoint3D pAmid = (_mirrorFirstLocation + pA) / 2.0;   //Approximate mouint on mirror by positoins of 2 targets
                            // The plane normal runs from the real first measurement toward the
                            // hint point, so it is only meaningful when the two differ in
                            // position.
                            AsiUnitVector3D mirror = new AsiUnitVector3D(pA, _mirrorFirstLocation); //Derive mirror plane from collected estimate points
                            _cmv.MirrorPlane = new AsiPlane(pAmid, mirror);
                        }

                        if (_nCurMeasurement == 2)
                        {
                            // With a mirror plane, each measurement is cloned and reflected so the
                            // transform is fitted in the unmirrored bar frame, leaving the
                            // recorded measurements unchanged.
                            ICalDriveFileMeasurement[] p1 = _df.Measurements.ToArray();
                            if (_cmv.MirrorPlane != null) // derived from taking 2 measurements to walk over tooling bar
                            {
                                for (int i = 0; i < _df.Measurements.Count; i++)
                                {
                                    p1[i] = _df.Measurements[i].Clone() as ICalDriveFileMeasurement;
                                    AsiPoint3D p1proj = _cmv.MirrorPlane.Project(p1[i].Point);
                                    var s = new AsiVector3D(p1[i].Point, p1proj);
                                    p1[i].AER = new AzElRange(p1proj + s);
                                    p1[i].Point = p1[i].AER.ToAsiPoint3D();
                                }
                            }

                            // We have measured all target points, so perform transformation calculation
                            double[] tbscales = new double[] { 1.0, 1.0, 1.0 };
                            // Runs exactly once, when the third target (index 2) is recorded.
                            CalCalc.TB_Transform(p1, tbscales, 3, _df.Transform, _measData.ParentData.Calculations.Mapper);
                            FireStatus(Resources.TransformCalculationSucceeded, false);
                        }

                        // The drift check runs only on the last measurement, and only when that
                        // measurement is flagged for drift verification.
                        if (_df.Measurements[_nCurMeasurement].DriftVerification
                            && _df.Measurements.Count == _nCurMeasurement + 1)
                        {
                            // The loop has no bound; a sphere target must exist among the
                            // measurements or indexing runs off the list.
                            int iTarIdx = 0;
                            while (!_df.Measurements[iTarIdx].TargetType.IsSphereTarget())
                            {
                                ++iTarIdx;
                            }

                            bool azOk = false;
                            bool elOk = false;
                            bool rgOk = false;
                            IPreferences pref = _controller.Session.Prefs;
                            // Radians per arcsecond, so the thresholds are in arcseconds; 1 asec
                            // is about 4.85e-6 rad.
                            const double d2r = 4.848136811095360e-6;
                            const double r2d = 1.0 / d2r;
                            double azErr = Math.Abs(Math.IEEERemainder(_df.Measurements[iTarIdx].Az - e.Txn.Az1, 2 * Math.PI));
                            double elErr = Math.Abs(_df.Measurements[iTarIdx].El - e.Txn.El1);
                            double rgErr = Math.Abs(_df.Measurements[iTarIdx].Range - e.Txn.Range1);

                            if (azErr < (pref.AzRepeatThreshold * d2r))
                                azOk = true;
                            if (elErr < (pref.ElRepeatThreshold * d2r))
                                elOk = true;
                            if (rgErr < pref.RangeRepeatThreshold)
                                rgOk = true;

                            // if all are ok
                            // pass
                            if (azOk && elOk && rgOk)
                            {
                                FireStatus(string.Format(Resources.DriftTestCheckPassedResults,
                                    (azErr * r2d).ToString("F6"),
                                    (elErr * r2d).ToString("F6"),
                                    pref.DisplayFormat.FormatLinearToString(pref.DisplayFormat.LinearUnitsToUserUnits(rgErr)),
                                    "asec",
                                    pref.DisplayFormat.LinearUnitsSuffix), true);
                            }

                            // if there are dimensional issues
                            // fail and reset
                            else
                            {
                                FireStatus(string.Format(Resources.DriftTestCheckFailedResults,
                                    (azErr * r2d).ToString("F6"),
                                    (elErr * r2d).ToString("F6"),
                                    pref.DisplayFormat.FormatLinearToString(pref.DisplayFormat.LinearUnitsToUserUnits(rgErr)),
                                    "asec",
                                    pref.DisplayFormat.LinearUnitsSuffix), true);

                                ++_driftCheckFailures;

                                // Once the failure count reaches the preference limit, no further
                                // reset is made and the limit flag is set instead.
                                if (_driftCheckFailures >= pref.NumberOfFailuresUntilPromptUser)
                                    _driftCheckFailLimit = true;
                                else
                                    DriftCheckReset();
                            }
                        }

                    }
                }
                else
                {
                    _err = (ClrError)(int)(e.Txn.Quality);
                    _bContinue = false;
                }
            }
            else
            {
                _err = e.Error.ErrorCode;
                _bContinue = false;
            }
            // Always released at the end, so the loop waiting on it moves on after success or
            // error.
            _eventProceed.Set();
        }

        /// <summary>
        /// Called when the first measurement has been made and its needed for a drift check.
        /// Additional measurement is not required.
        /// </summary>
        protected override void DriftCheckReset()
        {
            // Get index of spherical target - should be first measurement
            // but can't assume that
            int iTarIdx = 0;
            while (!_df.Measurements[iTarIdx].TargetType.IsSphereTarget())
            {
                ++iTarIdx;
            }

            // Transfer first measurement to the TbType measurement for drift check comparison
            _df.Measurements[iTarIdx].AER = new AzElRange(_df.Measurements[_nCurMeasurement].AER);
            _df.Measurements[iTarIdx].Confidence = _df.Measurements[_nCurMeasurement].Confidence;
            _df.Measurements[iTarIdx].Point = _df.Measurements[_nCurMeasurement].AER.ToAsiPoint3D();
            _df.Measurements[iTarIdx].Temperature = _df.Measurements[_nCurMeasurement].Temperature;
            _df.Measurements[iTarIdx].MeasurementTime = _df.Measurements[_nCurMeasurement].MeasurementTime;
            _df.Measurements[iTarIdx].MeasurementComplete = true;

            // _failedDrift makes the remaining targets get driven by the instrument instead of
            // positioned by hand.
            _nCurMeasurement = iTarIdx;
            _failedDrift = true;

            // All the other points need to reset and have
            // their measurement complete set to false;
            // The get number of targets for the tooling bar and reset 
            // all of the measurements after the drift check measurement
            foreach (CalMeasView cmvx in _measData.InnerViews)
            {
                if (cmvx.Name == _strViewName)
                {
                    cmvx.PushMeasurementAsFailed();
                }
            }

            // Targets after the reference are cleared so they are measured again.
            for (int i = iTarIdx + 1; i < _df.Measurements.Count; ++i)
            {
                _df.Measurements[i].Reset();
            }
        }

        /// <summary>
        /// Measurement setup is complete.
        /// Perform any required cleanup
        /// and status reporting.
        /// </summary>
        protected override void EndMeasureView()
        {
            _state = State.Finished;

            // Success requires no cancel, no timeout, and an error value still equal to -10000.
            if (!_bUserCancel && !_bTimedOut && ((int)_err == -10000))
            {
                FireStatus(Resources.MeasFBBViewFinishedSuccess,
                    MeasureViewStatusEventArgs.PriorityCode.Success, true);
            }
            else
            {
                FireStatus(Resources.MeasFBBViewFinishedFailed,
                    MeasureViewStatusEventArgs.PriorityCode.Error, false);
            }
        }
    }
}
