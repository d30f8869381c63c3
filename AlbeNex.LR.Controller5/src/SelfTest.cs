/*
 * Runs the scanner self test on a background thread as a state machine. Each step either sends a
 * controller request or acts at once, and the worker then waits on one AutoResetEvent that is set
 * by the step itself or by a controller callback. Callbacks accept only responses whose
 * transaction ID matches the last request, record the results, and move the shared _state forward
 * through SelfTestResultsStateHelper according to the scanner type. The test reads the
 * compensation config and the current position, and turns compensations off. It then measures the
 * reference arm and takes a mirror reading ten times. If every check passes it writes an updated
 * mirror offset, and at the end it restores compensations and position. OnStatus reports progress
 * and partial results throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Controller;
using System.Threading;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using System.Resources;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller5
{
    /// <summary>
    /// SelfTest class, acts as the main class for running self test and generating results for SelfTest diagnostic.
    /// </summary>
    internal class SelfTest : ISelfTest
    {
        #region Delegates Static variables

        /// <summary>
        /// Signature of each step. A true return tells the worker to wait for the event before
        /// running the next step; false ends the run.
        /// </summary>
        private delegate bool BoolFunc();
        /// <summary>
        /// Number of mirror readings collected before the range and quality statistics are judged.
        /// The progress text, the per-check flags and PassedOverall all use this count.
        /// </summary>
        public const Int32 NUM_MIRROR_MEASUREMENTS = 10;

        #endregion
        #region Members
        /// <summary>
        /// The event status for the OnStatus event.
        /// </summary>
        private EventHandler<SelfTestStatusEventArgs> _onStatus;
        /// <summary>
        /// Add and remove replace the delegate list with a compare-exchange loop rather than a
        /// lock. If another thread changed _onStatus between the read and the exchange, the loop
        /// retries with the new value, so concurrent subscriptions are not lost.
        /// </summary>
        public event EventHandler<SelfTestStatusEventArgs> OnStatus
        {
            add
            {
                EventHandler<SelfTestStatusEventArgs> Source,
                    Destination;
                Source = _onStatus;
                do
                {
                    Destination = Source;
                    EventHandler<SelfTestStatusEventArgs> Value = (EventHandler<SelfTestStatusEventArgs>)System.Delegate.Combine(Destination, value);
                    Source = Interlocked.CompareExchange(ref this._onStatus, Value, Destination);
                } while (Source != Destination);
            }
            remove
            {
                EventHandler<SelfTestStatusEventArgs> Source,
                    Destination;
                Source = this._onStatus;
                do
                {
                    Destination = Source;
                    EventHandler<SelfTestStatusEventArgs> Value = (EventHandler<SelfTestStatusEventArgs>)System.Delegate.Remove(Destination, value);
                    Source = System.Threading.Interlocked.CompareExchange(ref this._onStatus, Value, Destination);
                } while (Source != Destination);
            }
        }

        /// <summary>
        /// In the event that a callback occurs at an unexpected time, test it against this variable to
        /// ensure that the response to the commands sent to the CLR are received as expected.
        /// </summary>
        private Int32 _nIDWaiting = -1;
        /// <summary>
        /// Set by a step that finished synchronously or by a callback. Because it is auto-reset, a
        /// Set that happens before WaitOne stays signalled, so a fast response is not missed.
        /// </summary>
        private AutoResetEvent _eventProceed = new AutoResetEvent(false);
        private IClrController _controller;
        private Thread _thread;
        /// <summary>
        /// Current step. The worker reads it to choose the next call, and both the steps and the
        /// callbacks running on controller threads change it.
        /// </summary>
        private SelfTestResultsState _state;
        private CfgCompensation _cfgComp;
        private SelfTestConstants _constants;
        /// <summary>
        /// Becomes true once SetCompensations has switched compensations off. This ensures they are
        /// written back even when the loop ends early.
        /// </summary>
        private bool _bRestoreCompensations;
        private bool _bTimedOut;
        /// <summary>
        /// Compensations in force before the test. GetCompensations saves them here, and they are
        /// written back afterwards.
        /// </summary>
        private Compensation _compensations = Compensation.Scale | Compensation.Temperature | Compensation.Atmosphere;
        private string _errorMessage;
        private AzElRange _aer;
        /// <summary>
        /// Stays NaN until the reference arm has been measured. PassedOverall treats a NaN quality
        /// as "no result yet".
        /// </summary>
        private Double _rRefArmLength = Double.NaN;
        private Double _rRefArmQuality = Double.NaN;
        /// <summary>
        /// Running statistics over the mirror range and quality readings. When the test passes, the
        /// mean range is added to MirrorOffset.
        /// </summary>
        private AsiMedianStat _statMirrorRange = new AsiMedianStat();
        private AsiMedianStat _statMirrorQuality = new AsiMedianStat();
        /// <summary>
        /// Set by Stop and checked between steps. The worker clears it when a run starts.
        /// </summary>
        private bool _bUserCancel = true;
        /// <summary>
        /// Holds the result of the current step. Callbacks that receive a failed response also
        /// clear it, which ends the loop.
        /// </summary>
        private bool _bContinue = true;
        private ResourceManager _resources;
        private ILRLock _lck;
        /// <summary>
        /// Last error seen. Any value other than Success makes PassedOverall false.
        /// </summary>
        private ClrError _err = ClrError.Success;
        #endregion
        #region Constructors
        /// <summary>
        /// Subscribes the configuration, position and measurement handlers, which this class does
        /// not remove. Each handler filters responses by transaction ID.
        /// </summary>
        public SelfTest(IClrController controller)
        {
            this._resources = new ResourceManager("AlbeNex.LR.Controller5.Properties.Resources", typeof(SelfTest).Assembly);
            this._controller = controller;
            ((IClrControllerInternal)this._controller).OnConfiguration += OnCompensationConfig;
            this._controller.OnPosition += OnPosition;
            this._controller.OnMeasuredReferenceArm += OnMeasuredReferenceArm;
            this._controller.OnMeasuredMirror += OnMeasuredMirror;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Run Self Test on the CLR
        /// </summary>
        /// <returns>a Boolean to indicate whether or not the test could be performed</returns>
        public bool Run()
        {
            Boolean bRunSelfTest = false;
            // Only one run can be active. While a worker thread exists, the call starts nothing
            // and returns false.
            if (_thread == null)
            {
                _thread = new Thread(SelfTestWorker);
                // Marked as background so that a running test does not keep the process alive at
                // exit.
                _thread.IsBackground = true;
                _thread.Start();
                bRunSelfTest = true;
            }
            return bRunSelfTest;
        }

        /// <summary>
        /// Requests that Self Test on the CLR stops
        /// </summary>
        /// <returns>a Boolean to indicate whether or not the test could be aborted</returns>
        public bool Stop()
        {
            bool bCanCancel = false;
            // Cancellation is cooperative. The flag is checked in the loop condition, so the test
            // stops only after the current step's wait ends, which can take up to the session's
            // general timeout.
            if (_thread != null)
            {
                _bUserCancel = true;
                bCanCancel = true;
            }
            return bCanCancel;
        }

        /// <summary>
        /// Gets whether or not the class is currently running.
        /// </summary>
        /// <value><c>true</c> if self test is running; otherwise, <c>false</c>.</value>
        public bool Running
        {
            get { return _thread != null; }
        }


        /// <summary>
        /// Thread class entry point to conduct the self test
        /// </summary>
        private void SelfTestWorker()
        {
            // Maps each state to the step that handles it. The loop looks up the step for whatever
            // state the previous step or callback left behind.
            Dictionary<SelfTestResultsState, BoolFunc> procedureCalls = new Dictionary<SelfTestResultsState, BoolFunc>();
            procedureCalls.Add(SelfTestResultsState.Stopped, null);
            procedureCalls.Add(SelfTestResultsState.GettingSelfTestConstants, GetSelfTestConstants);
            procedureCalls.Add(SelfTestResultsState.GetPosition, GetPosition);
            procedureCalls.Add(SelfTestResultsState.GetCompensations, GetCompensations);
            procedureCalls.Add(SelfTestResultsState.SetCompensations, SetCompensations);
            procedureCalls.Add(SelfTestResultsState.MeasuringRefArm, MeasureReferenceArm);
            procedureCalls.Add(SelfTestResultsState.MeasuringMirror, MeasureMirror);
            procedureCalls.Add(SelfTestResultsState.ResettingConstants, SetConstants);
            procedureCalls.Add(SelfTestResultsState.ResettingCompensations, ResetCompensations);
            procedureCalls.Add(SelfTestResultsState.SetPosition, SetPosition);
            // Resets all per-run values so that a second run does not see the results of the
            // first.
            _state = SelfTestResultsState.GettingSelfTestConstants;
            _bContinue = true;
            _bTimedOut = false;
            _bUserCancel = false;
            _aer = null;
            _rRefArmLength = Double.NaN;
            _rRefArmQuality = Double.NaN;
            _statMirrorRange = new AsiMedianStat();
            _statMirrorQuality = new AsiMedianStat();
            _bRestoreCompensations = false;
            _err = ClrError.Success;
            try
            {
                // Takes the controller lock for up to five seconds and passes it to every request.
                // If the lock cannot be obtained, no steps run.
                this._lck = this._controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5));
                if (this._lck != null)
                {
                    do
                    {
                        _errorMessage = null;
                        // Runs the step for the current state. The step or its callback may change
                        // _state before the next pass.
                        _bContinue = procedureCalls[_state]();
                        if (_bContinue)
                        {
                            // Waits for the step or its callback to set the event. A timeout sets
                            // _bTimedOut and ends the loop.
                            _bTimedOut = !_eventProceed.WaitOne(_controller.Session.Prefs.GeneralTimeout, true);
                        }
                    } while (_bContinue && !_bTimedOut && !_bUserCancel && _state!=SelfTestResultsState.Finished);

                    // Restores compensations when the loop stopped before ResetCompensations, for
                    // example after a failed request, a timeout or a cancel. After a full run this
                    // writes the same value again.
                    if (_bRestoreCompensations)
                    {
                        _controller.Session.Prefs.Compensations = _compensations;
                    }
                }
                else
                {
                    // A missing lock is recorded as a timeout. The reference arm quality is still
                    // NaN, so EndSelfTest reports the run as aborted.
                    _bTimedOut = true;
                }
                // Reports the outcome and then clears _thread so that Run can start a new test.
                // The finally block releases the lock.
                EndSelfTest();
                _thread = null;
            }
            finally
            {
                if (this._lck != null)
                {
                    this._lck.Release();
                }
                this._lck = null;
            }
        }


        private bool GetSelfTestConstants()
        {
            FireStatus(Properties.Resources.GettingSelfTestConstants);
            // Requests the compensation configuration, which carries the self-test constants. A
            // negative return is an error code rather than a transaction ID; a successful result
            // arrives in OnCompensationConfig.
            _nIDWaiting = ((IClrControllerInternal)_controller).GetConfig(ConfigType.Compensation, true, _lck);
            if (_nIDWaiting < 0)
            {
                _err = (ClrError)_nIDWaiting;
                _errorMessage = string.Format(Properties.Resources.SelfTestErrorRetrievingSelfTestConstants, ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            return true;
        }



        /// <summary>
        /// This is the callback handler for Configuration requests
        /// </summary>
        /// <param name="sender">a required parameter of a callback handler which in this case is the base object for this callback</param>
        /// <param name="e">the event arguments that are passed in from the callback</param>
        private void OnCompensationConfig(Object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            // Ignores responses to other requests and to other configuration types.
            if (_nIDWaiting == e.TransID && e.Txn.Type == ConfigType.Compensation)
            {
                if (e.Success)
                {
                    // The same handler serves both the initial read and the later write of the
                    // constants; the current state tells them apart.
                    if (_state == SelfTestResultsState.GettingSelfTestConstants && e.Txn.ConfigData is CfgCompensation)
                    {
                        // Keeps the whole compensation config so that SetConstants can write it
                        // back with only the self-test constants changed.
                        _cfgComp = (CfgCompensation)e.Txn.ConfigData;
                        _constants = _cfgComp.SelfTestConstants;
                        SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
                        FireStatus(Properties.Resources.ReceivedSelfTestConstants);
                    }
                    else if (_state == SelfTestResultsState.ResettingConstants)
                    {
                        SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
                        FireStatus(Properties.Resources.SetUpdatedConstants);
                    }
                }
                else
                {
                    // The error message depends on whether the read or the write failed.
                    if (_state == SelfTestResultsState.GettingSelfTestConstants)
                    {
                        _errorMessage = string.Format(Properties.Resources.SelfTestErrorRetrievingSelfTestConstants, ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    }

                    if (_state == SelfTestResultsState.ResettingConstants)
                    {
                        _errorMessage = string.Format(Properties.Resources.SelfTestErrorSettingSelfTestConstants, ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    }
                    FireStatus(_errorMessage);
                    // Ends the loop once the wait returns.
                    _bContinue = false;
                }
                // Wakes the worker whether the response succeeded or failed.
                _eventProceed.Set();
            }
        }


        private bool GetPosition()
        {
            FireStatus(Properties.Resources.GettingCurrentPosition);
            // Captures the position so that SetPosition can move the scanner back there at the
            // end.
            _nIDWaiting = _controller.GetPosition(_lck);
            if (_nIDWaiting < 0)
            {
                _err = (ClrError)_nIDWaiting;
                _errorMessage = string.Format(Properties.Resources.SelfTestErrorGettingPosition, ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            return true;
        }


        /// <summary>
        /// This is the callback handler for GetPosition callbacks.
        /// </summary>
        /// <param name="sender">a required parameter of a callback handler which in this case is the base object for this callback</param>
        /// <param name="e">the event arguments that are passed in from the callback</param>
        private void OnPosition(Object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Handles both the position read and the acknowledgement of the final move; the state
            // decides which one this is.
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    if (_state == SelfTestResultsState.GetPosition)
                    {
                        _aer = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
                        SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
                        FireStatus(Properties.Resources.ReceivedCurrentPosition);
                    }
                    else if (_state == SelfTestResultsState.SetPosition)
                    {
                        FireStatus(Properties.Resources.RestoredCLRPosition);
                        SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
                    }
                }
                else
                {
                    // Recording the error here also makes PassedOverall false if every other
                    // result is already present.
                    _err = e.Error.ErrorCode;

                    if (_state == SelfTestResultsState.GetPosition)
                    {
                        _errorMessage = string.Format(Properties.Resources.SelfTestErrorGettingPosition, ErrorLookup.ErrorToString(_err));
                    }
                    else if (_state == SelfTestResultsState.SetPosition)
                    {
                        _errorMessage = string.Format(Properties.Resources.SelfTestErrorResettingPosition, ErrorLookup.ErrorToString(_err));
                    }
                    FireStatus(_errorMessage);
                    _bContinue = false;
                }
                _eventProceed.Set();
            }

        }


        private bool GetCompensations()
        {
            // Saves the compensations without a controller round trip, so the step sets the event
            // itself and the wait returns at once.
            _compensations = _controller.Session.Prefs.Compensations;
            SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
            _eventProceed.Set();
            return true;
        }


        private bool SetCompensations()
        {
            FireStatus(Properties.Resources.SettingSelfTestCompensations);
            // Turns every compensation off for the measurements that follow.
            _controller.Session.Prefs.Compensations = Compensation.None;
            _bRestoreCompensations = true;
            FireStatus(Properties.Resources.SetSelfTestCompensations);
            SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
            _eventProceed.Set();
            return true;
        }


        private bool MeasureReferenceArm()
        {
            FireStatus(Properties.Resources.MeasuringReferenceArm);
            // The result arrives in OnMeasuredReferenceArm, which decides whether the mirror is
            // measured.
            _nIDWaiting = _controller.MeasureReferenceArm(_lck);
            if (_nIDWaiting < 0)
            {
                _err = (ClrError)_nIDWaiting;
                _errorMessage = string.Format(Properties.Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            return true;
        }


        /// <summary>
        /// This is the callback handler for ReferenceArm Measurement requests
        /// </summary>
        /// <param name="sender">a required parameter of a callback handler which in this case is the base object for this callback</param>
        /// <param name="e">the event arguments that are passed in from the callback</param>
        private void OnMeasuredReferenceArm(Object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    // Kept for the status results; only the quality value takes part in the pass
                    // checks.
                    _rRefArmLength = e.Txn.Range1;
                    _rRefArmQuality = e.Txn.Quality;
                    FireStatus(Properties.Resources.ReceivedReferenceArmLength);
                    // Quality below the threshold jumps straight to ResettingCompensations,
                    // skipping the mirror readings. With no mirror values PassedOverall is null,
                    // so the run ends reported as aborted, and UserCancel is recorded as the
                    // error.
                    if (_rRefArmQuality < _constants.RefArmQualityThreshold)
                    {
                        _state = SelfTestResultsState.ResettingCompensations;
                        _err = ClrError.UserCancel;
                        _errorMessage = Properties.Resources.SelfTestErrorLowRefArmQuality;
                        FireStatus(_errorMessage);
                    }
                    else
                    {
                        SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
                    }
                }
                else
                {
                    _err = e.Error.ErrorCode;
                    _errorMessage = string.Format(Properties.Resources.SelfTestErrorMeasuringRefArm, ErrorLookup.ErrorToString(_err));
                    FireStatus(_errorMessage);
                    _bContinue = false;
                }
                _eventProceed.Set();
            }
        }


        private bool MeasureMirror()
        {
            // Shows the number of the reading about to be taken; after two results, for example,
            // it reads 3 of 10.
            FireStatus(string.Format(Properties.Resources.MeasuringMirror,
                                    _statMirrorRange.Count+1,
                                    SelfTest.NUM_MIRROR_MEASUREMENTS));
            // This step runs again for each reading because _state stays at MeasuringMirror until
            // ten results are in. Each call sends one request.
            _nIDWaiting = _controller.MeasureMirror(_lck);
            if (_nIDWaiting < 0)
            {
                _err = (ClrError)_nIDWaiting;
                _errorMessage = string.Format(Properties.Resources.SelfTestErrorMirrorMeasurement, ErrorLookup.ErrorToString(_err));
                FireStatus(_errorMessage);
                return false;
            }
            return true;
        }


        /// <summary>
        /// This is the callback handler for Mirror Measurement requests
        /// </summary>
        /// <param name="sender">a required parameter of a callback handler which in this case is the base object for this callback</param>
        /// <param name="e">the event arguments that are passed in from the callback</param>
        private void OnMeasuredMirror(Object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (_nIDWaiting == e.TransID)
            {
                if (e.Success)
                {
                    // Range1 and Quality from each successful reading feed the running statistics.
                    _statMirrorRange.AddValue(e.Txn.Range1);
                    _statMirrorQuality.AddValue(e.Txn.Quality);
                    FireStatus(string.Format(Properties.Resources.ReceivedMirrorMeasurement,
                        _statMirrorRange.Count,
                        SelfTest.NUM_MIRROR_MEASUREMENTS));
                    //If we've gathered enough data points, proceed to the next state
                    if (_statMirrorRange.Count >= SelfTest.NUM_MIRROR_MEASUREMENTS)
                    {
                        SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
                    }
                }
                else
                {
                    _err = e.Error.ErrorCode;
                    _errorMessage = string.Format(Properties.Resources.SelfTestErrorMirrorMeasurement, ErrorLookup.ErrorToString(_err));
                    FireStatus(_errorMessage);
                    _bContinue = false;
                }
                _eventProceed.Set();
            }
        }


        private bool SetConstants()
        {
            // Writes the constants only when every check passed. A null or false result skips the
            // write and moves on at once.
            if (PassedOverall ?? false)
            {
                FireStatus(Properties.Resources.SettingsConstants);
                // Folds the measured mean offset into the stored one; for example, a stored 0.010
                // with a mean of -0.002 becomes 0.008.
                _constants.MirrorOffset += _statMirrorRange.Mean;
                _cfgComp.SelfTestConstants = _constants;
                // Confirmation arrives in OnCompensationConfig while the state is
                // ResettingConstants.
                _nIDWaiting = ((IClrControllerInternal)_controller).SetConfig(_cfgComp, _lck);
                if (_nIDWaiting < 0)
                {
                    _err = (ClrError)_nIDWaiting;
                    _errorMessage = string.Format(Properties.Resources.SelfTestErrorSettingSelfTestConstants, ErrorLookup.ErrorToString(_err));
                    FireStatus(_errorMessage);
                    return false;
                }
            }
            else
            {
                // No request is sent, so the step advances the state and sets the event itself.
                SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
                _eventProceed.Set();
            }
            return true;
        }


        private bool ResetCompensations()
        {
            FireStatus(Properties.Resources.RestoringCompensations);
            // Restores only when SetCompensations changed them, so a run that failed earlier
            // leaves the preferences untouched.
            if (_bRestoreCompensations)
            {
                _controller.Session.Prefs.Compensations = _compensations;
            }
            FireStatus(Properties.Resources.RestoredCompensations);
            SelfTestResultsStateHelper.IncrementSelfTestResultState(ref _state, _controller.Session.ScannerType);
            _eventProceed.Set();
            return true;
        }


        private bool SetPosition()
        {
            // Moves back only when a position was read at the start. Completion arrives in
            // OnPosition as a SetPosition-state response.
            if (_aer != null)
            {
                FireStatus(Properties.Resources.RestoringPosition);
                // The controller takes the arguments in range, azimuth, elevation order.
                _nIDWaiting = _controller.SetPosition(_aer.Range, _aer.Az, _aer.El, _lck);
                if (_nIDWaiting < 0)
                {
                    _err = (ClrError)_nIDWaiting;
                    _errorMessage = string.Format(Properties.Resources.SelfTestErrorResettingPosition, ErrorLookup.ErrorToString(_err));
                    FireStatus(_errorMessage);
                    return false;
                }
            }
            return true;
        }


        private void EndSelfTest()
        {
            // Set before reporting so that the final status carries the Finished state.
            _state = SelfTestResultsState.Finished;
            // all done... cleanup
            switch (PassedOverall)
            {
                // Null means a required result is missing, for example after an early error, a
                // timeout, a cancel or low reference arm quality.
                case null:
                    FireStatus(Properties.Resources.FinishedAborted);
                    break;
                // False means every result is present, but a threshold failed or an error was
                // recorded.
                case false:
                    FireStatus(Properties.Resources.FinishedFailed);
                    break;
                default:
                    FireStatus(Properties.Resources.FinishedSuccess);
                    break;
            }
        }


        /// <summary>
        /// Three-valued result. It is null until the reference arm quality, the constants and ten
        /// mirror quality values all exist. After that it is true only if every threshold holds and
        /// _err is still Success.
        /// </summary>
        private Boolean? PassedOverall
        {
            get
            {
                Int32 q;
                if (Double.IsNaN(_rRefArmQuality) || _constants == null || _statMirrorQuality.Count < SelfTest.NUM_MIRROR_MEASUREMENTS)
                {
                    return null;
                }
                else
                {
                    // Math.Abs makes negative and positive offsets count alike. With an offset
                    // threshold of 0.005, a mean of -0.003 passes and -0.006 fails. The standard
                    // deviation must also stay below its own threshold.
                    q = (
                      ((_rRefArmQuality >= _constants.RefArmQualityThreshold) &&
                      (Math.Abs(_statMirrorRange.Mean) < _constants.OffsetDeltaThreshold) &&
                      (_statMirrorRange.StandardDeviation < _constants.OffsetStdDevThreshold) &&
                       (_statMirrorQuality.Mean >= _constants.MeanQualityThreshold)) &&
                       (_err == ClrError.Success)) ? 1 : 0;

                    return q != 0;
                }
            }
        }

        private void FireStatus(String str)
        {
            if (_onStatus != null)
            {
                // Each status carries the current state, the cancel and timeout flags and the last
                // error message along with its text.
                SelfTestStatusEventArgs eventArgs = new SelfTestStatusEventArgs(new SelfTestResults(str, _state, _bUserCancel, _bTimedOut, _errorMessage));
                SelfTestResults res = eventArgs.Results as SelfTestResults;
                res.Constants = _constants;
                res.RefArmLength = _rRefArmLength;
                res.RefArmQuality = _rRefArmQuality;
                res.MirrorRangeStat = _statMirrorRange;
                res.MirrorQualityStat = _statMirrorQuality;

                // Per-check flags are set only once their inputs exist, so statuses sent earlier
                // in the run leave them unset.
                if (!Double.IsNaN(_rRefArmQuality) && _constants != null)
                    res.PassedRefArmQuality = _rRefArmQuality >= _constants.RefArmQualityThreshold;
                if (_statMirrorRange.Count >= SelfTest.NUM_MIRROR_MEASUREMENTS)
                {
                    res.PassedMirrorOffsetDelta = Math.Abs(_statMirrorRange.Mean) < _constants.OffsetDeltaThreshold;
                    res.PassedMirrorOffsetStdDev = _statMirrorRange.StandardDeviation < _constants.OffsetStdDevThreshold;
                    res.PassedMirrorMeanQuality = _statMirrorQuality.Mean >= _constants.MeanQualityThreshold;
                }

                // Raised on whichever thread called FireStatus, which is either the worker or a
                // controller callback.
                _onStatus(this, eventArgs);
            }
        }
        #endregion
    }
}
