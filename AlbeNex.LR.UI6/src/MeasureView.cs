/*
 * Drives the tracker through every target listed in a drive file on a background thread and
 * reports progress through status events. Run subscribes to the controller's position and
 * measurement events and starts the worker; for each measurement the worker sends a move, then a
 * measure, and after each one blocks on an auto-reset event. That event is set by a handler once
 * the transaction whose ID is stored in _nIDWaiting completes, or directly when a step needs no
 * transaction. A timeout, a Stop call or a failed step ends the loop. For B89 views of 7 or 19
 * measurements the results are compared for repeatability and the whole view may be repeated. On
 * every exit the worker calls EndMeasureView, detaches the handlers and clears _thread.
 */
using System;
using System.Linq;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using System.Threading;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using System.Windows.Controls;
using AlbeNex.LR.UI6.Properties;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Subclasses must supply the tooling-ball result handler, DriftCheckReset and EndMeasureView;
    /// the move, measure and wait sequencing lives here.
    /// </summary>
    abstract class MeasureView
    {
        #region Variables
        #region Protected
        protected CalDriveFile _df = null;
        /// <summary>
        /// Index into _df.Measurements of the target being moved to or measured; the worker
        /// advances it and a B89 repeat rewinds it.
        /// </summary>
        protected int _nCurMeasurement = 0;
        protected CalMeasurementData _measData;
        protected IClrControllerInternal _controller = null;
        protected Thread _thread = null;
        protected State _state = State.Stopped;
        /// <summary>
        /// Handshake between the controller's event handlers and the worker: each Set releases
        /// exactly one WaitOne, then the event resets itself.
        /// </summary>
        protected AutoResetEvent _eventProceed = new AutoResetEvent(false);
        /// <summary>
        /// Transaction ID of the pending move or measure, which OnPosition matches against; a
        /// negative value returned by the controller is an error code and is cast to ClrError.
        /// </summary>
        protected int _nIDWaiting = -1;
        /// <summary>
        /// Skips only the first move of a run; MoveToMeasurement clears it once used.
        /// </summary>
        protected bool _bManuallyPositioned = false;
        protected bool _bTimedOut = false;
        /// <summary>
        /// Compensation set just for the duration of each SetPosition call; None leaves the session
        /// preference as it is.
        /// </summary>
        protected Compensation _initialCompensation = Compensation.Environmental;
        protected int _driftCheckFailures = 0;
        protected bool _driftCheckFailLimit = false;
        protected string _strViewName = "";
        #endregion

        #region Public
        public AutoResetEvent EventUserInteractionFinished = new AutoResetEvent(false);
        public DialogResult UserInteractionResult = DialogResult.OK;
        #endregion

        #region Protected State
        protected bool _bUserCancel = true;
        protected bool _bContinue = true;
        protected ClrError _err = ClrError.Generic_Result;
        protected string _strLastError = "";
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// Throws unless _state is Stopped, so the index cannot be moved under a running worker.
        /// </summary>
        public int CurMeasurement { get { return _nCurMeasurement; } set { if (_state != State.Stopped) { throw new Exception("Cannot change current measurement unless measurement is stopped"); } _nCurMeasurement = value; } }
        public int DriftCheckFailures { get { return _driftCheckFailures; } set { _driftCheckFailures = value; } }
        public CalType CalType { get { return _measData.ParentData.Settings.CalibrationType; } }
        #endregion

        #region Events
        public event EventHandler<MeasureViewStatusEventArgs> OnStatus;
        public event EventHandler<DriftCheckFailedEventArgs> OnDriftCheckFail;
        #endregion

        #region Public Interface
        /// <summary>
        /// Only stores its arguments; no events are attached and no thread is started until Run.
        /// </summary>
        public MeasureView(IClrControllerInternal controller, CalDriveFile df, string strViewName, CalMeasurementData measData, Compensation initComp)
        {
            _df = df;
            _controller = controller;
            _strViewName = strViewName;
            _measData = measData;
            _initialCompensation = initComp;
        }
        /// <summary>
        /// Run the Measurement
        /// </summary>
        public bool Run(bool bManuallyPositioned)
        {
            // Only one worker runs at a time, so a second Run while _thread is set returns false
            // and subscribes nothing.
            if (_thread == null)
            {
                // Handlers stay attached only while the worker runs; the worker removes the same
                // four at its end.
                _controller.OnPosition += OnPosition;
                _controller.OnMeasuredTrihedral += OnMeasuredTrihedral;
                _controller.OnMeasuredToolingBall += OnMeasuredToolingBall;
                ((IClrControllerMV300)_controller).OnMeasuredSphereFit += OnMeasuredSphereFit;
                _bManuallyPositioned = bManuallyPositioned;
                _thread = new Thread(new ThreadStart(this.MeasureViewWorker));
                // A background thread does not keep the process alive if the application exits
                // mid-measurement.
                _thread.IsBackground = true;
                _thread.Start();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Stop the measurement
        /// </summary>
        public bool Stop()
        {
            if (_thread != null)
            {
                // The worker sees the flag only after its current wait returns, so Running stays
                // true until the loop reaches its next check.
                _bUserCancel = true;
                _controller.StopAll();
                return true;
            }
            return false;
        }
        public bool Running
        {
            get
            {
                return _thread != null;
            }
        }
        #endregion

        #region Thread Worker
        /// <summary>
        /// This is the thread tied to this measurement view.
        /// 
        /// Basic process:
        /// 1. Move to the current target and wait for the move to complete.
        /// 2. Measure the current target and wait for the measurement to complete.
        /// 3. Advance to the next target.
        /// 
        /// ... repeat steps 1-3 until all targets have been measured...
        /// 
        /// 4. Exit
        /// </summary>
        protected delegate bool BoolFunc();
        private void MeasureViewWorker()
        {
            _state = State.MeasuringTarget;
            _bContinue = true;
            _bTimedOut = false;
            _bUserCancel = false;
            FireStatus(string.Format(Resources.MeasInnerViewStarting, _strViewName), MeasureViewStatusEventArgs.PriorityCode.Success, false);

            // Counts how many times a failing B89 view has been repeated; it is compared with
            // NumberOfFailuresUntilPromptUser.
            int late_compensations_measurement_numbers = 0;
            // Runs once for a normal view. A B89 view loops here until it is stopped, the repeat
            // check passes or the retry limit is reached.
            do
            {                
                // A B89 repeat rewinds to this index, so a view that did not start at zero is
                // repeated from its own start.
                int initialMeasIndex = _nCurMeasurement;
                while (_nCurMeasurement < _df.Measurements.Count)
                {
                    _bContinue = MoveToMeasurement();
                    if (_bContinue)
                        _bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
                    // This break leaves only the inner loop; the same test after it leaves the
                    // outer loop.
                    if (_bTimedOut || _bUserCancel || !_bContinue)
                        break;
                    _bContinue = DoCurMeasurement();
                    if (_bContinue)
                        _bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout * 3, true);
                    if (_bTimedOut || _bUserCancel || !_bContinue)
                        break;

                    // Drift Check
                    if (_driftCheckFailLimit && OnDriftCheckFail != null)
                    {
                        var e = new DriftCheckFailedEventArgs(_driftCheckFailures);
                        e.Event.Reset();
                        if (OnDriftCheckFail != null)
                        {
                            OnDriftCheckFail(this, e);
                            e.Event.WaitOne();
                        }
                        if (e.ResetView)
                        {
                            DriftCheckReset();
                        }
                    }
                    _nCurMeasurement++;
                }

                if (_bTimedOut || _bUserCancel || !_bContinue)
                    break;
                if (_measData.isB89)
                {
                    // Measurement 0 is skipped and the rest are split by (j - 1) % repeats; with 7
                    // measurements and 2 repeats, j = 1, 3, 5 form group 0 and j = 2, 4, 6 form
                    // group 1.
                    if (_df.Measurements.Count == 7 || _df.Measurements.Count == 19)            //B89.3.7 view or B89.4.19 view
                    {
                        int repeats = (_df.Measurements.Count == 7) ? 2 : 3;             
                        bool bErrorFound = false;
                        ICalDriveFileMeasurement[] measures = new ICalDriveFileMeasurement[repeats];       

                        for (int j = 1; j < _df.Measurements.Count; j++)                //first: find the best calculated err of the repeated measures
                        {
                            int index = (j - 1) % repeats;
                            if (measures[index] == null)
                            {
                                measures[index] = _df.Measurements[j];
                            }
                            else if (Math.Abs(100.0 * _df.Measurements[j].B89SignedError/_df.Measurements[j].B89MPE) < Math.Abs(100.0 * measures[index].B89SignedError / measures[index].B89MPE))
                            {
                                measures[index] = _df.Measurements[j];
                            }                
                        }

                        // for each measure, compare with the best measure
                        for (int j = 1; j < _df.Measurements.Count; j++)
                        {
                            int index = (j - 1) % repeats;
                            double bestMeasureError = 100.0 * measures[index].B89SignedError / measures[index].B89MPE;
                            double arcSecondPerRadian = 1.0 / (180.0 / Math.PI) / 3600;    //radians per arc second
                            // Preference thresholds are in arc seconds and are turned into radians
                            // to match Az and El; the range threshold is used unchanged.
                            double azThres = _controller.Session.Prefs.AzRepeatThreshold * arcSecondPerRadian;
                            double elThres = _controller.Session.Prefs.ElRepeatThreshold * arcSecondPerRadian;
                            double rangeThres = _controller.Session.Prefs.RangeRepeatThreshold;

                           
                            // When the best of a group already exceeds its MPE, the comparison
                            // stops without setting bErrorFound, so the view ends without a
                            // repeat.
                            if (Math.Abs(bestMeasureError) > 100.0)
                            {                                
                                if (_measData.ParentData.Settings.Verbose)
                                {                                                                                                             
                                    FireStatus(Resources.B89MPEFailure, MeasureViewStatusEventArgs.PriorityCode.Error, false);                                    
                                }     
                                break;                                
                            }
                            else if ((Math.Abs(measures[index].Az - _df.Measurements[j].Az) > azThres || Math.Abs(measures[index].El - _df.Measurements[j].El) > elThres || Math.Abs(measures[index].Range - _df.Measurements[j].Range) > rangeThres))
                            {    
                                double thisMeasureError = 100.0 * _df.Measurements[j].B89SignedError / _df.Measurements[j].B89MPE;

                                // Example: best at 30 and this one at 70 is a warning that forces
                                // a repeat; with best at 60 the same 70 is ignored.
                                if (Math.Abs(thisMeasureError) > 50.0 && Math.Abs(thisMeasureError) <= 100.0)              //If this measure exceeds the warning level
                                {
                                    if (Math.Abs(bestMeasureError) < 50.0)
                                    {
                                        if (_measData.ParentData.Settings.Verbose)
                                        {
                                            FireStatus(Resources.B89DriftWarning, MeasureViewStatusEventArgs.PriorityCode.Error, false);
                                            FireStatus(Resources.MPEWarning, MeasureViewStatusEventArgs.PriorityCode.Error, false);
                                        }                                        
                                        bErrorFound = true;
                                    }
                                }
                                else if (Math.Abs(thisMeasureError) > 100.0 && Math.Abs(bestMeasureError) < 100.0)
                                {                 
                                    if (_measData.ParentData.Settings.Verbose)
                                    {
                                        FireStatus(Resources.B89DriftWarning, MeasureViewStatusEventArgs.PriorityCode.Error, false);
                                        FireStatus(Resources.MPEFailure, MeasureViewStatusEventArgs.PriorityCode.Error, false);
                                    }                                    
                                    bErrorFound = true;
                                }                                
                                
                            }
                        }
                       
                        // With a limit of 2, failing passes one and two rewind and raise the count
                        // to 1 and then 2, and a third failing pass stops with an alert, so at
                        // most limit + 1 passes run.
                        if (bErrorFound && late_compensations_measurement_numbers >= _controller.Session.Prefs.NumberOfFailuresUntilPromptUser)
                        {                        
                            if (_measData.ParentData.Settings.Verbose)
                            {                                                                                                             
                                FireStatus(Resources.UnstableB89, MeasureViewStatusEventArgs.PriorityCode.Alert, false);                                
                            }
                            break;
                        }
                        else if (bErrorFound)
                        {
                            FireStatus(Resources.RepeatView, MeasureViewStatusEventArgs.PriorityCode.Success, false);
                            _nCurMeasurement = initialMeasIndex;
                            late_compensations_measurement_numbers++;
                        }
                        else
                        {                            
                            break;
                        }               
                    }
                    else
                    {
                        // A B89 view of any other length is never repeated.
                        break;
                    }
                }
            } while (_measData.isB89);

            // Runs on every exit path, including timeout, cancel and failure, so EndMeasureView
            // must handle an unfinished view.
            System.Media.SystemSounds.Exclamation.Play();
            EndMeasureView();

            _controller.OnPosition -= OnPosition;
            _controller.OnMeasuredTrihedral -= OnMeasuredTrihedral;
            _controller.OnMeasuredToolingBall -= OnMeasuredToolingBall;
            ((IClrControllerMV300)_controller).OnMeasuredSphereFit -= OnMeasuredSphereFit;
            // Cleared last, so Running stays true until every handler has been detached.
            _thread = null;
        }
        #endregion

        #region Protected Functions
        /// <summary>
        /// This function performs the current measurement.     It does not
        /// return until a transaction has been queued to the CLR, or an error
        /// occurrs.
        /// </summary>
        protected virtual bool DoCurMeasurement()
        {
            var meas = _df.Measurements[_nCurMeasurement];

            // An already complete measurement with zero confidence is not re-measured; setting the
            // event lets the worker's wait return at once.
            if (meas.MeasurementComplete && meas.Confidence == 0)
            {              
                _eventProceed.Set();
                return true;
            }

            FireStatus(string.Format(Resources.MeasuringTarget, meas.TargetName, meas.FrontSite ? Resources.FrontSight : Resources.BackSight), MeasureViewStatusEventArgs.PriorityCode.Normal, false);
            // Model points are measured as trihedrals and SMR edge targets as tooling balls, with
            // the tooling-ball method chosen by the calibration settings.
            switch (_df.Measurements[_nCurMeasurement].TargetType)
            {
                case TargetType.ModelPoint:
                    _nIDWaiting = _controller.MeasureTrihedral();
                    break;
                case TargetType.MTargetSMRInnerEdge:
                case TargetType.MTargetSMROuterEdge:
                    switch (_measData.ParentData.Settings.TBType)
                    {
                        case CalSettingsData.TBMeasurementType.ShinyToolingBall:
                            _nIDWaiting = _controller.MeasureToolingBall(meas.SearchRadius);
                            break;
                        case CalSettingsData.TBMeasurementType.MatteToolingBall:
                            // find the current position
                            AzElRange curPosition = _controller.SynchronousCallWrapper.GetPosition(null, null);
                            _nIDWaiting = ((IClrControllerMV300)_controller).MeasureSphereFit(curPosition, _controller.Session.Prefs.DefaultToolingBallRadius, 4, 40.0);                                                 
                            break;
                        default:
                            throw new Exception("Tooling Ball type not supported!");
                    }
                    break;
                default:
                    // An unknown target type stores a negative error code, so the check below
                    // fails the step like a rejected command.
                    _nIDWaiting = (int)ClrError.MeasureDataFormatInvalid;
                    break;
            }
            if (_nIDWaiting < 0)
            {
                _err = (ClrError)_nIDWaiting;
                return false;
            }
            return true;
        }
        protected abstract void OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e);
        protected virtual void OnMeasuredTrihedral(object sender, ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
        {

        }
        protected virtual void OnMeasuredSphereFit(object sender, ClrEventArgsTxn<ITxnClrMeasureSphereFit> e)
        {
            // Sphere-fit results are wrapped and passed to the tooling-ball handler, so subclasses
            // handle both through one method.
            OnMeasuredToolingBall(sender, new ClrEventArgsTxn<ITxnClrMeasure>(e.Txn));
        }
        protected abstract void DriftCheckReset();
        protected virtual void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Runs on whichever thread raises the controller event; replies for any other
            // transaction are ignored.
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    // When the index is already past the last target, the move marks the end of
                    // the view and the user is told how to set up the next one.
                    if (_nCurMeasurement < _df.Measurements.Count)
                    {
                        var meas = _df.Measurements[_nCurMeasurement];
                        FireStatus(string.Format(Resources.MovedToTarget, meas.TargetName, meas.FrontSite ? Resources.FrontSight : Resources.BackSight), MeasureViewStatusEventArgs.PriorityCode.Normal, false);
                    }                      
                    else if (_measData.isB89)
                    {
                        // Holds the position of the view after this one in InnerViews, or -1 when
                        // this view's name is not found.
                        int index = -1;
                        for(int i = 0; i < _measData.InnerViews.Count; i++)
                        {
                            CalMeasViewInner view = _measData.InnerViews[i];
                            if (_strViewName.Equals(view.Name))
                            {
                                index = i + 1;
                                break;
                            }
                        }
                        if(index == -1)
                        {
                            FireStatus(Resources.AlignedForNextView, MeasureViewStatusEventArgs.PriorityCode.ManualReposition, false);
                        }
                        else if(index >= _measData.InnerViews.Count)
                        {
                            FireStatus(Resources.B89Completed, MeasureViewStatusEventArgs.PriorityCode.ManualReposition, false);
                        }
                        else
                        {
                            string curView = _measData.InnerViews[index].Name;                           
                            // Names that differ only in their last character ask for a rotation,
                            // and any other difference asks for a move; "A1" then "A2" gives the
                            // rotate message, "A1" then "B1" the move message.
                            if(curView.Length == _strViewName.Length)
                            {
                                int j = 0;
                                for(; j < _strViewName.Length - 1; j++)
                                {
                                    if(!curView[j].Equals(_strViewName[j]))
                                    {
                                        FireStatus(Resources.MoveB89Msg, MeasureViewStatusEventArgs.PriorityCode.ManualReposition, false);
                                        break;
                                    }
                                }
                                if(j == _strViewName.Length - 1)
                                {
                                    FireStatus(Resources.RotateB89Msg, MeasureViewStatusEventArgs.PriorityCode.ManualReposition, false);
                                }
                            }
                            else
                            {
                                FireStatus(Resources.MoveB89Msg, MeasureViewStatusEventArgs.PriorityCode.ManualReposition, false);
                            }
                        }
                    }
                    else
                    {
                        FireStatus(Resources.AlignedForNextView, MeasureViewStatusEventArgs.PriorityCode.ManualReposition, false);
                    }
                }
                else
                {
                    // A failed move stores the controller's error and stops the worker once the
                    // wait below releases it.
                    _err = e.Error.ErrorCode;
                    _bContinue = false;
                }                 
                // Set for any reply to the pending transaction, success or not, so the worker
                // never waits out the timeout on a known failure.
                _eventProceed.Set();
            }
        }
        protected virtual bool MoveToMeasurement()
        {
            ICalDriveFileMeasurement meas = _df.Measurements[_nCurMeasurement];
            // The part is already in place, so no command is sent and the event is set ahead of
            // the worker's wait.
            if (_bManuallyPositioned)
            {
                _bManuallyPositioned = false;
                _eventProceed.Set();
                return true;
            }

            // Move to the stored position.
            AzElRange position;
            if (meas.TargetType == TargetType.ModelPoint)
            {
                // we've stored the AER
                position = meas.AER;
            }
            else
            {
                // transform xnom ynom znom into tracker space
                AsiPoint3D xyzNom = new AsiPoint3D(meas.Xnom, meas.Ynom, meas.Znom);
                // Nominal coordinates are in part space and are mapped into tracker space by the
                // drive file's transform before being turned into az, el and range.
                xyzNom = _df.Transform.Multiply(xyzNom);


                position = new AzElRange(xyzNom);
                // A back sight aims through the other face: Az moves by pi toward zero and El
                // becomes -pi - El, so Az 0.5, El 0.2 become about -2.64 and -3.34.
                if (!meas.FrontSite)
                {
                    // get complement coordinates
                    if (position.Az < 0)
                    {
                        position.Az += Math.PI;
                    }
                    else
                    {
                        position.Az -= Math.PI;
                    }
                    position.El = -Math.PI - position.El;
                }
                // Moving to range minus the search radius stops the beam short of the target by
                // that radius.
                position.Range -= meas.SearchRadius;

            }
            // The session preference is swapped only around SetPosition and restored right after,
            // so later commands use the user's own compensation setting.
            Compensation originalCompensations = _controller.Session.Prefs.Compensations;
            if(_initialCompensation != Compensation.None)
            {
                _controller.Session.Prefs.Compensations = _initialCompensation;
            }
            _nIDWaiting = _controller.SetPosition(position.Range, position.Az, position.El);
            _controller.Session.Prefs.Compensations = originalCompensations;
            if (_nIDWaiting < 0)
            {
                _err = (ClrError)_nIDWaiting;
                return false;
            }
            // Later status events report Moving until something else changes _state.
            _state = State.Moving;
            FireStatus(string.Format(Resources.MovingToTarget, meas.TargetName, meas.FrontSite), MeasureViewStatusEventArgs.PriorityCode.Normal, false);
            return true;
        }
        protected void FireStatus(string str, bool bNewData)
        {
            FireStatus(str, MeasureViewStatusEventArgs.PriorityCode.Normal, bNewData);
        }
        protected void FireStatus(string str, MeasureViewStatusEventArgs.PriorityCode priority, bool bNewData)
        {
            // Handlers run synchronously on the calling thread, the worker or the controller's
            // event thread, so UI subscribers must marshal to their own thread.
            if (OnStatus != null)
            {
                var args = new MeasureViewStatusEventArgs(str, _state, _nCurMeasurement, _bUserCancel, _bTimedOut, _err, priority, bNewData);
                OnStatus(this, args);
            }
        }
        protected void ApplyTransform()
        {
            // B89 views never update the transform; other views rebuild it from the drive file
            // using the current measurement index.
            if (!_measData.isB89)
            {
                _measData.ParentData.Calculations.UpdateTransform(_df, _nCurMeasurement);
            }
        }
        abstract protected void EndMeasureView();

        /// <summary>
        /// Reported with every status event; this class only sets MeasuringTarget and Moving, and
        /// CurMeasurement may only be set while the state is Stopped.
        /// </summary>
        public enum State
        {
            Stopped,
            Moving,
            MeasuringTarget,
            MeasuringTargetComplete,
            Finished,
        }

        #endregion
    }
}
