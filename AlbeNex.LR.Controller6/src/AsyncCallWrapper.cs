/*
 * Turns the controller's send-then-callback commands into awaitable tasks. Most methods follow one
 * pattern. They refuse to start unless _idActive is -1, subscribe a reply handler and
 * OnDisconnect, and send the command under ReplyGate while storing its transaction id. They then
 * await _done with a timeout and either return a result field the handler filled or throw an
 * MError, calling StopAll first on timeout. The finally block detaches both handlers and puts
 * _idActive back to -1. A few operations instead drive helper objects (actions, self test, flip
 * test) or stream progress through _progress and queues. All calls share one signal and one set of
 * result fields, so only one call can be in flight at a time.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller.Actions;
using AlbeNex.LR.Controller6.Actions;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AlbeNex.LR.Controller6
{
    // This is really thread local data and a few other miscellaneous stuff that came from the C++ ClrController
    //
    // NOTE: We do not use actual thread-local storage because async code may easily switch threads whenever the
    // await keyword suspends the method at an await point. (See TestCallWrapper.AsyncTaskBusy)
    // The Visual Studio warning: CS1998: Async method lacks await operators and will run synchronously
    // can apply even if we await something that could have used the task status.  The compiler isn't smart enough
    // to know that so ignore that warning.
    internal class AsyncCallWrapper : IAsyncCallWrapper
    {
        /// <summary>
        /// Precondition for every command method: the controller must implement
        /// IClrControllerMV400Internal. The as cast yields null otherwise, and the methods
        /// dereference _controller directly; only the Timeout setter checks for null. ReplyGate
        /// also casts the same object to ClrController, which throws InvalidCastException for any
        /// other implementation.
        /// </summary>
        internal AsyncCallWrapper(IClrController controller)
        {
            _controller = controller as IClrControllerMV400Internal;
        }

        /// <summary>
        /// Held while a command is sent and its id stored, so its reply is raised only once the id is known.
        /// </summary>
        private object ReplyGate { get { return ((ClrController)_controller).ReplyGate; } }

        /// <summary>
        /// Instance default used by calls whose own timeout argument is null. GetTimeoutForCall
        /// reads it when a call starts waiting, so a change affects only later waits, not one
        /// already in progress.
        /// </summary>
        public TimeSpan Timeout
        {
            get => _timeout;
            set
            {
                // Changing the default while the session reports IsBusy throws
                // CannotChangeTimeoutWhileBusy. With a null _controller the check is skipped and
                // the value is always accepted.
                if (_controller != null && _controller.Session.IsBusy)
                {
                    MError.Throw("CannotChangeTimeoutWhileBusy");
                }
                _timeout = value;
            }
        }

        // The read timeout in Stream is a maximum of Int32.MaxValue milliseconds.  Assume they might want to wait forever.
        private TimeSpan GetTimeoutForCall(TimeSpan? timeout)
        {
            // A per-call argument takes precedence over the instance default. For example, a null
            // argument with the initial _timeout of TimeSpan.MaxValue falls through to the cap
            // below.
            TimeSpan ret = timeout == null ? _timeout : (TimeSpan)timeout;
            // Int32.MaxValue milliseconds is 2,147,483,647 ms, about 24.8 days, the largest span
            // the wait is given.
            TimeSpan maxTimeout = TimeSpan.FromMilliseconds(Int32.MaxValue);

            // Example: TimeSpan.MaxValue, the field's starting value, is clamped to the 24.8-day
            // maximum here. A span of one hour passes both checks unchanged.
            if (ret > maxTimeout)
            {
                return maxTimeout;
            }

            // Any negative span, such as -5 s, becomes -1 ms. That is the value .NET defines as
            // Timeout.InfiniteTimeSpan, so a negative input is not passed on as an arbitrary
            // negative wait.
            if (ret.TotalMilliseconds < 0.0)
            {
                return TimeSpan.FromMilliseconds(-1);
            }

            return ret;
        }

        /// <summary>
        /// Controller that every command is sent through and whose events deliver the replies. It
        /// is set once in the constructor.
        /// </summary>
        private IClrControllerMV400Internal _controller;

        /// <summary>
        /// Starts at TimeSpan.MaxValue, so an untouched wrapper waits the clamped maximum.
        /// HomeScannerAsync, HomeAxisAsync and ReadHeadSeparationAsync overwrite it for their own
        /// call and restore it in finally.
        /// </summary>
        private TimeSpan _timeout = TimeSpan.MaxValue;


        /// <summary>
        /// Transaction id of the command in flight, or -1 when idle. Most reply handlers compare
        /// the incoming TransID against it, so it must hold the id before the reply is raised,
        /// which ReplyGate ensures. A negative value returned by a send call is an error code, not
        /// an id, and is cast to ClrError for the thrown error.
        /// </summary>
        private int _idActive = -1;
        /// <summary>
        /// Auto-reset signal shared by every call. A reply, completion or disconnect handler sets
        /// it, and one WaitAsync consumes it. A Set with no waiter stays pending until consumed,
        /// which is why several methods call Reset before sending.
        /// </summary>
        private AsyncAutoResetEvent _done = new AsyncAutoResetEvent(false);
        /// <summary>
        /// Signalled by the progress handlers for vision scans and JSON updates to wake the drain
        /// loop. The data itself travels in _progressActionData or _responseJson.
        /// </summary>
        private AsyncAutoResetEvent _progress = new AsyncAutoResetEvent(false);

        /// <summary>
        /// Outcome written by the handlers and read by the awaiting method after _done fires. AOK
        /// and false are only starting values; each handler that matches a reply overwrites them.
        /// </summary>
        private ClrError _error = ClrError.AOK;
        private bool _success = false;
        /// <summary>
        /// Error text from the calibration-file action. LoadAngleCalibrationParameterFileAsync uses
        /// it as the message of the thrown error.
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// Result fields: each handler writes the one that matches its reply, and the awaiting
        /// method returns it. They persist between calls, so a value is meaningful only right after
        /// the reply that set it.
        /// </summary>
        private ICfgGeneric _cfg;
        /// <summary>
        /// Filled by _controller_OnConfigIds. GetConfigIDsAsync returns this same list instance, so
        /// a later call clears and refills a list an earlier caller may still hold.
        /// </summary>
        private List<ConfigType> _cfgIDs = new List<ConfigType>();
        private AzElRange _position;
        private LaserType _focusStageLaserType;
        /// <summary>
        /// Current, minimum and maximum focus-stage positions from the last successful focus-stage
        /// reply. Each is -1 until such a reply arrives.
        /// </summary>
        private int _focusStageCurrent = -1;
        private int _focusStageMin = -1;
        private int _focusStageMax = -1;
        /// <summary>
        /// Selects which of the two points in a tooling-ball or sphere-fit reply becomes
        /// _measurementPosition. True takes the first (Az1, El1, Range1); false takes the second
        /// (Az2, El2, Range2).
        /// </summary>
        private bool _compensatedResult = true;
        private AzElRangeQuality _measurementPosition;
        /// <summary>
        /// Holds both points of the last successful tooling-ball or sphere-fit reply, in
        /// first-then-second order, or the sample list of a defocus reply. Tooling-ball and
        /// sphere-fit handlers set it to null on failure.
        /// </summary>
        private List<AzElRangeQuality> _measurementData;
        private double _radius;
        private AzElRangeVectorQuality _measurementVector;
        private FrameQuality _measurementFrame;
        private Comm.ITxnClrMeasure _measurement;
        /// <summary>
        /// Collects successful reference-arm replies during MeasureReferenceArmGroupAsync, in the
        /// order they arrive.
        /// </summary>
        private List<Comm.ITxnClrMeasure> _measurementList = new List<Comm.ITxnClrMeasure>();
        private Comm.ITxnClrScannerInfo _scannerInfo;
        private Comm.ITxnClrEnvironment _environment;
        private Comm.ITxnClrExtProbes _extProbes;
        private Comm.ITxnClrSigProc _sigProc;
        private Comm.ITxnClrFocusLimits _focusLimits;
        private uint _readHeadSeparation;
        private SelfTestResults _selfTestResults;
        private FlipTestResults _flipTestResults;
        private int _redLaserIntensity;
        private double _cameraFocus;
        /// <summary>
        /// Progress items queued by Action_OnActionProgress and drained by MeasureVisionScanAsync.
        /// It is replaced with a new queue for each scan, and both sides lock on the queue object
        /// itself.
        /// </summary>
        private Queue<ActionData> _progressActionData;
        /// <summary>
        /// Intermediate JSON updates for SendJsonAsync. The update handler and the drain loop both
        /// lock on this queue.
        /// </summary>
        private Queue<string> _responseJson;
        /// <summary>
        /// Final JSON reply returned by SendJsonAsync and SendCameraJsonAsync. Both reset it to
        /// null before sending.
        /// </summary>
        private string _finalJson;
        /// <summary>
        /// Created empty by SendMCMDBCommandAsync before sending, and replaced by the parsed reply
        /// when parsing succeeds.
        /// </summary>
        private Comm.JsonCommand _responseMCMDBCommand;
        private Comm.ITxnClrFanStatus _fanStatus;

        /// <summary>
        /// Fetches one configuration block of the given type. The false argument and lockLR go to
        /// the controller unchanged, and the result is the ICfgGeneric stored by
        /// _controller_OnConfiguration.
        /// </summary>
        public async Task<ICfgGeneric> GetConfigAsync(ConfigType type, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            // Busy guard: _idActive is -1 only between calls. A call that overlaps another throws
            // CONTROLLER_BUSY before touching any shared field or subscribing any handler.
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            // The handler is subscribed before sending. A reply raised right after GetConfig
            // returns would otherwise find no handler, and the wait would run to its timeout.
            _controller.OnConfiguration += _controller_OnConfiguration;
            // OnDisconnect lets a dropped connection end the wait at once with NO_CONNECTION
            // instead of waiting out the full timeout.
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // ReplyGate is held while the command is sent and its id stored. The reply
                // therefore cannot be raised until _idActive holds the value the handler will
                // compare against.
                lock (ReplyGate) _idActive = _controller.GetConfig(type, false, lockLR);
                // Send calls return a transaction id on success. A negative result is itself the
                // error code, cast to ClrError and carried in the thrown error.
                if (_idActive < 0)
                {
                    MError.Throw("GetConfigCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                // WaitAsync yields true when a handler or OnDisconnect set _done, and false when
                // the computed timeout elapsed first.
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _cfg;
                    }
                    // Reached when a reply arrived but reported failure, or when a disconnect
                    // fired. The thrown error carries the code the handler stored.
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    // On timeout, StopAll is sent to the controller before ERR_TIMEOUT is thrown.
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                // Runs on success, failure and timeout alike. Handlers never stay attached past
                // the call, and the next call finds _idActive at -1.
                _controller.OnConfiguration -= _controller_OnConfiguration;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Writes a configuration block and completes when the controller acknowledges it. A
        /// successful reply brings no data back, because the shared handler stores ConfigData only
        /// for GET_CONFIGURATION.
        /// </summary>
        public async Task SetConfigAsync(ICfgGeneric cfg, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnConfiguration += _controller_OnConfiguration;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                if (_idActive != -1)
                {
                    MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
                }
                lock (ReplyGate) _idActive = _controller.SetConfig(cfg, false, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetConfigCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    // The id is logged here because finally resets _idActive to -1 right after.
                    LogManager.GetLogger().DebugFormat("Timeout waiting for id {0}", _idActive);
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnConfiguration -= _controller_OnConfiguration;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }


        /// <summary>
        /// Serves both get and set replies. It filters on a nonzero TransID rather than on
        /// _idActive, so any configuration reply with a nonzero id completes the current call.
        /// </summary>
        private void _controller_OnConfiguration(object sender, ClrEventArgsTxn<Comm.ITxnClrConfiguration> e)
        {
            if (e.TransID != 0)
            {
                _success = e.Success;
                // A reply without an Error object counts as AOK. The same mapping appears in
                // almost every reply handler below.
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                // ConfigData is taken only from a successful GET_CONFIGURATION reply. A successful
                // set reply leaves _cfg as it was.
                if (_success && e.Txn.ClrCode == ClrCode.GET_CONFIGURATION)
                {
                    _cfg = e.Txn.ConfigData;
                }
                // _done is set last, after the result fields are written, so the awaiting method
                // finds them filled when it resumes.
                _done.Set();
            }
        }

        /// <summary>
        /// Lists the configuration ids the controller offers, converted to ConfigType values.
        /// </summary>
        public async Task<List<ConfigType>> GetConfigIDsAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            // Cleared before sending, so the returned list holds only what this call's reply
            // supplies.
            _cfgIDs.Clear();

            _controller.OnConfigIds += _controller_OnConfigIds;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetConfigIds(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetConfigIDsCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _cfgIDs;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    LogManager.GetLogger().DebugFormat("Timeout waiting for id {0}", _idActive);
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnConfigIds -= _controller_OnConfigIds;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return _cfgIDs;
        }


        /// <summary>
        /// Like the configuration handler, this one accepts any nonzero TransID. On failure, or on
        /// a reply with another ClrCode, l stays empty and _cfgIDs ends up cleared.
        /// </summary>
        private void _controller_OnConfigIds(object sender, ClrEventArgsTxn<Comm.ITxnConfigIds> e)
        {
            if (e.TransID != 0)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                List<Comm.ConfigId> l = new List<Comm.ConfigId>();
                if (_success && e.Txn.ClrCode == ClrCode.GET_CONFIG_IDS)
                {
                    l = e.Txn.ConfigIds;
                }
                _cfgIDs.Clear();
                // Each ConfigId is reduced to its Id. For example, a reply with three entries
                // yields three ConfigType values in reply order.
                foreach (Comm.ConfigId c in l)
                {
                    _cfgIDs.Add(c.Id);
                }
                _done.Set();
            }
        }


        /// <summary>
        /// Reads the current azimuth, elevation and range. _controller_OnPosition is shared with
        /// SetPositionAsync, MoveToAsync and AutoFocusAsync, all of which read the same _position
        /// field.
        /// </summary>
        public async Task<AzElRange> GetPositionAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnPosition += _controller_OnPosition;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetPosition(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetPositionCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _position;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnPosition -= _controller_OnPosition;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Commands a move to a full az/el/range point and returns the position reported in the
        /// reply, not aer itself. Errors here are logged through ExceptionHelper.Log at Error level
        /// and then thrown.
        /// </summary>
        public async Task<AzElRange> SetPositionAsync(AzElRange aer, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                throw ExceptionHelper.Log(new MException(null, MError.Token.error, ClrError.CONTROLLER_BUSY), null, LogLevel.Error);
            }

            _controller.OnPosition += _controller_OnPosition;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // SetPosition takes range first, then az and el, while AzElRange is built as (az,
                // el, range). Each argument list follows its own signature.
                lock (ReplyGate) _idActive = _controller.SetPosition(aer.Range, aer.Az, aer.El, lockLR);
                if (_idActive < 0)
                {
                    throw ExceptionHelper.Log(new MException("SetPositionCallFailed", MError.Token.error, (ClrError)_idActive), null, LogLevel.Error);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _position;
                    }
                    throw ExceptionHelper.Log(new MException("TxnError", MError.Token.error, _error), null, LogLevel.Error);
                }
                else
                {
                    _controller.StopAll();
                    throw ExceptionHelper.Log(new MException("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT), null, LogLevel.Error);
                }
            }
            finally
            {
                _controller.OnPosition -= _controller_OnPosition;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Moves to an azimuth and elevation only. The handler still records the reported position
        /// in _position, but nothing is returned to the caller.
        /// </summary>
        public async Task MoveToAsync(double rAz, double rEl, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnPosition += _controller_OnPosition;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MoveTo(rAz, rEl, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MoveToCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnPosition -= _controller_OnPosition;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

        }

        /// <summary>
        /// Unlike the configuration handlers, this one requires TransID to equal _idActive. Replies
        /// to other commands, or to an earlier command that timed out, are ignored.
        /// </summary>
        private void _controller_OnPosition(object sender, ClrEventArgsTxn<Comm.ITxnClrPosition> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    // Reply fields are passed in (Az, El, Range) order to match the AzElRange
                    // constructor.
                    _position = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Returns Item1 of GetFocusStageLimitsAsync, the current position, and discards the two
        /// limits.
        /// </summary>
        public async Task<int> GetFocusStageAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return (await GetFocusStageLimitsAsync(timeout, lockLR)).Item1;
        }
        /// <summary>
        /// Returns (current, min, max) taken from a single focus-stage reply.
        /// </summary>
        public async Task<Tuple<int, int, int>> GetFocusStageLimitsAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnFocusStage += _controller_OnFocusStage;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetFocusStage(lockLR);
                if (_idActive < 0)
                {
                    throw ExceptionHelper.Log(new MException("GetFocusStageCallFailed", MError.Token.error, (ClrError)_idActive), null, LogLevel.Error);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return Tuple.Create(_focusStageCurrent, _focusStageMin, _focusStageMax);
                    }
                    throw ExceptionHelper.Log(new MException("TxnError", MError.Token.error, _error), null, LogLevel.Error);
                }
                else
                {
                    _controller.StopAll();
                    throw ExceptionHelper.Log(new MException("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT), null, LogLevel.Error);
                }
            }
            finally
            {
                _controller.OnFocusStage -= _controller_OnFocusStage;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Moves the focus stage and returns the current position reported in the reply, which may
        /// differ from focusValue.
        /// </summary>
        public async Task<int> SetFocusStageAsync(int focusValue, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnFocusStage += _controller_OnFocusStage;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetFocusStage(focusValue, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetFocusStageCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _focusStageCurrent;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnFocusStage -= _controller_OnFocusStage;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return -1;
        }


        /// <summary>
        /// Selects which laser's focus is active and returns the resulting current focus position.
        /// OnActiveFocus carries the same ITxnClrFocusStage payload, so _controller_OnFocusStage
        /// serves both events.
        /// </summary>
        public async Task<int> SetActiveFocusAsync(LaserType laserType, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnActiveFocus += _controller_OnFocusStage;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Clearing any pending signal first means only this call's reply or a disconnect
                // can end the wait.
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.SetActiveFocus(laserType, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetActiveFocusCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _focusStageCurrent;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnActiveFocus -= _controller_OnFocusStage;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return -1;
        }


        /// <summary>
        /// Returns the laser type reported in the reply. The 0 returned after finally is the enum's
        /// zero value.
        /// </summary>
        public async Task<LaserType> GetActiveFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnActiveFocus += _controller_OnFocusStage;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetActiveFocus(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetActiveFocusCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _focusStageLaserType;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnActiveFocus -= _controller_OnFocusStage;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return 0;
        }

        /// <summary>
        /// All four focus fields are copied from one successful reply, so the tuple built by
        /// GetFocusStageLimitsAsync is consistent. On failure every field keeps its earlier value.
        /// </summary>
        private void _controller_OnFocusStage(object sender, ClrEventArgsTxn<Comm.ITxnClrFocusStage> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _focusStageLaserType = e.Txn.LaserType;
                    _focusStageCurrent = e.Txn.CurrentFocus;
                    _focusStageMin = e.Txn.MinFocus;
                    _focusStageMax = e.Txn.MaxFocus;
                }

                _done.Set();
            }
        }

        /// <summary>
        /// The public tooling-ball entry points all go through the private overload, with findFocus
        /// false or true. compensated selects which of the two reply points is returned.
        /// </summary>
        public async Task<AzElRangeQuality> MeasureToolingBallAsync(double radius, TimeSpan? timeout = null, ILRLock lockLR = null, bool compensated = true)
        {
            return await MeasureToolingBallAsync(radius, false, timeout, lockLR, compensated);
        }
        /// <summary>
        /// Measures with compensated true, then returns both points from _measurementData as
        /// (first, second). The result is null only if no successful reply filled the field.
        /// </summary>
        public async Task<Tuple<AzElRangeQuality, AzElRangeQuality>> MeasureToolingBallExAsync(double radius, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            await MeasureToolingBallAsync(radius, false, timeout, lockLR, true);
            return _measurementData == null ? null :
                        new Tuple<AzElRangeQuality, AzElRangeQuality>(_measurementData[0], _measurementData[1]);
        }
        /// <summary>
        /// Same as the plain measurement but sends the find-focus variant of the command, and
        /// always returns the first point.
        /// </summary>
        public async Task<AzElRangeQuality> MeasureToolingBallFindFocusAsync(double radius, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return await MeasureToolingBallAsync(radius, true, timeout, lockLR, true);
        }
        /// <summary>
        /// compensated is stored in a field before sending because the reply handler, not this
        /// method, chooses the returned point.
        /// </summary>
        private async Task<AzElRangeQuality> MeasureToolingBallAsync(double radius, bool findFocus, TimeSpan? timeout = null, ILRLock lockLR = null, bool compensated = true)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }
            _compensatedResult = compensated;
            _controller.OnMeasuredToolingBall += _controller_OnMeasuredToolingBall;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // findFocus selects between the two controller commands. Both reply through
                // OnMeasuredToolingBall.
                lock (ReplyGate) _idActive = findFocus ? _controller.MeasureToolingBallFindFocus(radius, lockLR) : _controller.MeasureToolingBall(radius, lockLR);
                if (_idActive < 0)
                {
                    // The text from ErrorLookup is attached alongside the code, so the thrown
                    // error carries a readable description of the failed send.
                    MError.Throw("MeasureToolingBallError", MError.Token.error, (ClrError)_idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurementPosition;
                    }
                    MError.Throw("MeasureToolingBallError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredToolingBall -= _controller_OnMeasuredToolingBall;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// A successful reply counts as a good measurement only when its Quality exceeds 50.0.
        /// </summary>
        private void _controller_OnMeasuredToolingBall(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                // Cleared first, so a failed reply leaves null rather than the previous
                // measurement's points.
                _measurementData = null;
                if (e.Success)
                {
                    _measurementData = new List<AzElRangeQuality>();
                    _measurementData.Add(new AzElRangeQuality(new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1), e.Txn.Quality));
                    _measurementData.Add(new AzElRangeQuality(new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2), e.Txn.Quality));
                    // Example: compensated true returns the (Az1, El1, Range1) point and false
                    // returns the (Az2, El2, Range2) point. Both entries carry the same Quality.
                    _measurementPosition = _compensatedResult ? _measurementData[0] : _measurementData[1];
                }
                // A successful reply with Quality exactly 50.0 still counts as a failure.
                _success = e.Success && e.Txn.Quality > 50.0;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                // Below 50, the integer part of Quality replaces the error code, so quality 42.7
                // becomes (ClrError)42. At exactly 50.0 neither branch applies: _success is false
                // while _error keeps the reply's own code, which is AOK when Error is null.
                if (e.Success && e.Txn.Quality < 50.0)
                {
                    _error = (ClrError)((int)e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Uses only the first point of the full reply. AzElRangeQuality is given range first here,
        /// while AzElRange takes az, el, range.
        /// </summary>
        public async Task<AzElRangeQuality> MeasureSurfaceAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            Comm.ITxnClrMeasure m = await MeasureSurfaceAsync(TargetType.Tooling, timeout, lockLR);
            return new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality);
        }
        public async Task<Comm.ITxnClrMeasure> MeasureSurfaceFullDataAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return await MeasureSurfaceAsync(TargetType.Tooling, timeout, lockLR);
        }
        /// <summary>
        /// Same as the full-data variant but requests TargetType.Other instead of
        /// TargetType.Tooling.
        /// </summary>
        public async Task<Comm.ITxnClrMeasure> MeasureSurfaceOtherLOFullDataAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return await MeasureSurfaceAsync(TargetType.Other, timeout, lockLR);
        }
        /// <summary>
        /// Requests TargetType.BallFindFocus and reduces the reply to its first point and quality.
        /// </summary>
        public async Task<AzElRangeQuality> MeasureSurfaceFindFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            Comm.ITxnClrMeasure m = await MeasureSurfaceAsync(TargetType.BallFindFocus, timeout, lockLR);
            return new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality);
        }
        /// <summary>
        /// Common path for the surface variants. targType selects the target kind sent through
        /// MeasureSurfaceEx, and the raw reply object is returned.
        /// </summary>
        private async Task<Comm.ITxnClrMeasure> MeasureSurfaceAsync(TargetType targType, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }
            _controller.OnMeasuredSurface += _controller_OnMeasuredSurface;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureSurfaceEx(targType, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureSurfaceError", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurement;
                    }
                    MError.Throw("MeasureSurfaceError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredSurface -= _controller_OnMeasuredSurface;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Keeps the whole reply object only if it succeeded and is non-null. Otherwise
        /// _measurement keeps whatever an earlier call stored.
        /// </summary>
        private void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success && (e.Txn != null))
                {
                    _measurement = e.Txn;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Measures one surface point near nominalLocation. The box size, stacking, point count and
        /// qualityThreshold (default 0) go to the controller as given. The reply's two points
        /// become an AzElRangeVectorQuality.
        /// </summary>
        public async Task<AzElRangeVectorQuality> MeasureSurfacePointEnhancedAsync(AzElRange nominalLocation, double boxDimension, int stacking, int numPoints,
            double qualityThreshold = 0, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }
            _controller.OnMeasuredSurface += _controller_OnMeasuredSurfacePointEnhanced;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Clears a pending signal so only this call's reply or a disconnect ends the wait.
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.MeasureSurfacePointEnhanced(nominalLocation.Range, nominalLocation.Az, nominalLocation.El,
                    boxDimension, stacking, numPoints, qualityThreshold, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureSurfacePointEnhanced", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurementVector;
                    }
                    MError.Throw("MeasureSurfacePointEnhancedError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredSurface -= _controller_OnMeasuredSurfacePointEnhanced;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Builds the vector from the first and second reply points, each passed in (Az, El, Range)
        /// order, with the reply's single Quality.
        /// </summary>
        private void _controller_OnMeasuredSurfacePointEnhanced(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _measurementVector = new AzElRangeVectorQuality(new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1),
                        new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2), e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Takes one reference-arm measurement with a fixed one-minute wait. No timeout argument
        /// exists here, and _timeout is not consulted.
        /// </summary>
        public async Task<AzElRangeQuality> MeasureReferenceArmAsync(ILRLock lockLR = null)
        {
            _controller.OnMeasuredReferenceArm += OnMeasuredReferenceArm;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureReferenceArm(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureSurfaceError", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(TimeSpan.FromMinutes(1)))
                {
                    if (_success)
                    {
                        // Uses only the first point and the quality of the stored reply.
                        return new AzElRangeQuality(_measurement.Range1, _measurement.Az1, _measurement.El1, _measurement.Quality);
                    }
                    MError.Throw("MeasureSurfaceError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _controller.OnMeasuredReferenceArm -= OnMeasuredReferenceArm;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Measures count reference-arm points as one controller group and returns them in arrival
        /// order. The 60-minute wait is fixed, and only the EndGroup id is tracked.
        /// </summary>
        public async Task<List<AzElRangeQuality>> MeasureReferenceArmGroupAsync(int count, ILRLock lockLR = null)
        {
            _controller.OnMeasuredReferenceArm += OnMeasuredReferenceArmGroup;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            _controller.OnGroupDone += OnGroupDone;
            try
            {
                // Emptied before the group starts, so results from an earlier group cannot mix in.
                _measurementList.Clear();
                _controller.StartGroup(lockLR);
                for (int c = 0; c < count; ++c)
                {
                    // The individual send results are not checked or stored.
                    // OnMeasuredReferenceArmGroup collects each successful reply whatever its id.
                    _controller.MeasureReferenceArm(lockLR);
                }
                // Only the EndGroup id goes into _idActive, so OnGroupDone, not the
                // per-measurement handler, ends the wait.
                lock (ReplyGate) _idActive = _controller.EndGroup(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureSurfaceError", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(TimeSpan.FromMinutes(60)))
                {
                    if (_success)
                    {
                        // Example: count 3 with one failed measurement gives a two-element list if
                        // the group itself reports success. Count 0 gives an empty list.
                        List<AzElRangeQuality> res = new List<AzElRangeQuality>();
                        foreach (Comm.ITxnClrMeasure m in _measurementList)
                        {
                            res.Add(new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality));
                        }
                        // Cleared after copying so the field does not keep this group's replies.
                        _measurementList.Clear();
                        return res;
                    }
                    MError.Throw("MeasureSurfaceError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _controller.OnMeasuredReferenceArm -= OnMeasuredReferenceArmGroup;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _controller.OnGroupDone -= OnGroupDone;
                _idActive = -1;
            }
            return null;
        }


        private void OnMeasuredReferenceArm(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success && (e.Txn != null))
                {
                    _measurement = e.Txn;
                }
                _done.Set();
            }
        }
        /// <summary>
        /// No TransID filter: every reference-arm reply during the group is accepted. It updates
        /// _success and _error but never sets _done, so the caller sees the values OnGroupDone
        /// writes last.
        /// </summary>
        private void OnMeasuredReferenceArmGroup(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            _success = e.Success;
            _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
            if (_success && (e.Txn != null))
            {
                _measurementList.Add(e.Txn);
            }
        }
        /// <summary>
        /// Ends the group wait when the reply matching the EndGroup id arrives. It overwrites any
        /// outcome left by the individual measurements.
        /// </summary>
        private void OnGroupDone(object sender, ClrEventArgs e)
        {
            if(e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _done.Set();
            }
        }


        /// <summary>
        /// Searches between start and end and returns the point found. tolerance, clearanceZone,
        /// stacking and maxIterations go to the controller unchanged.
        /// </summary>
        public async Task<AzElRangeQuality> MeasureEdgeSearchAsync(AzElRange start, AzElRange end, double tolerance, double clearanceZone,
            int stacking, int maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }
            _controller.OnMeasuredEdgeSearch += _controller_OnMeasuredEdgeSearch;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                // Both endpoints are unpacked range first, then az and el, to match
                // MeasureEdgeSearch's parameter order.
                lock (ReplyGate) _idActive = _controller.MeasureEdgeSearch(start.Range, start.Az, start.El, end.Range, end.Az, end.El,
                    tolerance, clearanceZone, stacking, maxIterations, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureEdgeSearch", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurementPosition;
                    }
                    MError.Throw("MeasureSurfacePointEnhancedError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredEdgeSearch -= _controller_OnMeasuredEdgeSearch;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Stores the first point of a successful reply and its quality, range first, in
        /// _measurementPosition.
        /// </summary>
        private void _controller_OnMeasuredEdgeSearch(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// radius and isSpherical describe the target. The result is the first point of the reply
        /// together with its quality.
        /// </summary>
        public async Task<AzElRangeQuality> MeasureRetroReflectorAsync(double radius, bool isSpherical, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }
            _controller.OnMeasuredRetroreflector += _controller_OnMeasuredRetroReflector;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.MeasureRetroReflector(radius, isSpherical, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureRetroReflectorError", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurementPosition;
                    }
                    MError.Throw("MeasureSurfaceError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredRetroreflector -= _controller_OnMeasuredRetroReflector;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Requires both success and a non-null payload before building _measurementPosition.
        /// </summary>
        private void _controller_OnMeasuredRetroReflector(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasureRetroReflector> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success && (e.Txn != null))
                {
                    _measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Returns the raw mirror measurement reply without reducing it to a point.
        /// </summary>
        public async Task<Comm.ITxnClrMeasure> MeasureMirrorAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnMeasuredMirror += _controller_OnMeasuredMirror;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureMirror(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureMirrorCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurement;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredMirror -= _controller_OnMeasuredMirror;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        /// <summary>
        /// Stores the reply object on success without a null check, so a successful reply with no
        /// payload returns null to the caller.
        /// </summary>
        private void _controller_OnMeasuredMirror(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _measurement = e.Txn;
                }
                _done.Set();
            }
        }


        /// <summary>
        /// Overload that passes a quality threshold of 0 to the full version.
        /// </summary>
        public async Task<AzElRangeVectorQuality> MeasurePVIAsync(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts,
            TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return await MeasurePVIAsync(vec, rBoxDimension, nStacking, nNumScanPts, 0, timeout, lockLR);
        }
        /// <summary>
        /// Measures using the two points of vec and returns both reported points with the reply's
        /// quality.
        /// </summary>
        public async Task<AzElRangeVectorQuality> MeasurePVIAsync(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts,
            double rQualityThreshold, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnMeasuredPVI += _controller_OnMeasuredPVI;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // vec.Point and vec.Point2 are each unpacked range first, then az and el.
                lock (ReplyGate) _idActive = _controller.MeasurePVI(vec.Point.Range, vec.Point.Az, vec.Point.El,
                            vec.Point2.Range, vec.Point2.Az, vec.Point2.El,
                            rBoxDimension, nStacking, nNumScanPts, rQualityThreshold, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasurePVICallFailed", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurementVector;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredPVI -= _controller_OnMeasuredPVI;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Same construction as the enhanced surface point handler: first and second reply points
        /// with one shared Quality.
        /// </summary>
        private void _controller_OnMeasuredPVI(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _measurementVector = new AzElRangeVectorQuality(new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1), new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2), e.Txn.Quality);
                }
                _done.Set();
            }
        }



        /// <summary>
        /// Fits a sphere near nomCenterPoint and returns the chosen point with the fitted radius.
        /// compensated picks the first or second reply point, as for tooling balls.
        /// </summary>
        public async Task<Tuple<AzElRangeQuality, double>> MeasureSphereFitAsync(AzElRange nomCenterPoint, double radius,
            int stacking = 0, double qualityThreshold = 0, TimeSpan? timeout = null, ILRLock lockLR = null, bool compensated = true)
        {
            if (_idActive != -1)
            {
                throw ExceptionHelper.Log(new MException(null, MError.Token.error, ClrError.CONTROLLER_BUSY), null, LogLevel.Error);
            }
            // Stored before sending because OnMeasuredSphereFit reads it to choose the point.
            _compensatedResult = compensated;
            _controller.OnMeasuredSphereFit += OnMeasuredSphereFit;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureSphereFit(nomCenterPoint, radius, stacking, qualityThreshold, lockLR);
                if (_idActive < 0)
                {
                    throw ExceptionHelper.Log(new MException("MeasureSphereFitCallFailed", MError.Token.error, _idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive)), null, LogLevel.Error);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return new Tuple<AzElRangeQuality, double>(_measurementPosition, _radius);
                    }
                    throw ExceptionHelper.Log(new MException("TxnError", MError.Token.error, _error), null, LogLevel.Error);
                }
                else
                {
                    _controller.StopAll();
                    throw ExceptionHelper.Log(new MException("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT), null, LogLevel.Error);
                }
            }
            finally
            {
                _controller.OnMeasuredSphereFit -= OnMeasuredSphereFit;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }
        /// <summary>
        /// Measures with compensated true, then returns both points and the radius from the shared
        /// fields. The first MeasureSphereFitAsync result is discarded.
        /// </summary>
        public async Task<Tuple<AzElRangeQuality, AzElRangeQuality, double>> MeasureSphereFitExAsync(AzElRange nomCenterPoint, double radius,
            int stacking = 0, double qualityThreshold = 0, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            await MeasureSphereFitAsync(nomCenterPoint, radius, stacking, qualityThreshold, timeout, lockLR, true);
            return _measurementData == null ? null :
                        new Tuple<AzElRangeQuality, AzElRangeQuality, double>(_measurementData[0], _measurementData[1], _radius);
        }

        /// <summary>
        /// Unlike the tooling-ball handler, no quality threshold applies here: success is the
        /// reply's own flag.
        /// </summary>
        private void OnMeasuredSphereFit(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasureSphereFit> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _measurementData = null;
                if (_success)
                {
                    _measurementData = new List<AzElRangeQuality>();
                    _measurementData.Add(new AzElRangeQuality(new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1), e.Txn.Quality));
                    _measurementData.Add(new AzElRangeQuality(new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2), e.Txn.Quality));
                    _measurementPosition = _compensatedResult ? _measurementData[0] : _measurementData[1];
                    // The fitted radius is stored only on success. A failure leaves the value from
                    // an earlier fit.
                    _radius = e.Txn.Radius;
                }
                _done.Set();
            }
        }
        /// <summary>
        /// Returns a frame of position plus Alpha, Beta and Gamma angles with its quality.
        /// </summary>
        public async Task<FrameQuality> MeasureTrihedralAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnMeasuredTrihedral += _controller_OnMeasuredTrihedral;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureTrihedral(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("MeasureTrihedralError", MError.Token.error, (ClrError)_idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _measurementFrame;
                    }
                    MError.Throw("MeasureTrihedralError", MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredTrihedral -= _controller_OnMeasuredTrihedral;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Applies the same 50.0 quality rule as tooling balls. A low quality does not replace
        /// _error, so the thrown error carries the reply's own code.
        /// </summary>
        private void _controller_OnMeasuredTrihedral(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasureTrihedral> e)
        {
            if (e.TransID == _idActive)
            {
                if (e.Success)
                {
                    _measurementFrame = new FrameQuality(e.Txn.Az, e.Txn.El, e.Txn.Range, e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma, e.Txn.Quality);
                }
                // Example: a successful reply with Quality 50.0 stores the frame, yet the call
                // fails.
                _success = e.Success && e.Txn.Quality > 50.0;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Returns the scanner information reply object as received.
        /// </summary>
        public async Task<Comm.ITxnClrScannerInfo> GetScannerInfoAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnScannerInfo += _controller_OnScannerInfo;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetScannerInfo(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetScannerInfoCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _scannerInfo;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnScannerInfo -= _controller_OnScannerInfo;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        private void _controller_OnScannerInfo(object sender, ClrEventArgsTxn<Comm.ITxnClrScannerInfo> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _scannerInfo = e.Txn;
                }
                _done.Set();
            }
        }


        /// <summary>
        /// Switches the amplifier of one axis on or off. The reply carries no data, only an
        /// outcome.
        /// </summary>
        public async Task SetAmplifierAsync(AxisType axis, bool on, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnSetAmplifier += _controller_OnSetAmplifier;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetAmplifier(axis, on, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetAmplifierCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnSetAmplifier -= _controller_OnSetAmplifier;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        private void _controller_OnSetAmplifier(object sender, ClrEventArgsTxn<Comm.ITxnClrSetAmp> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _done.Set();
            }
        }


        /// <summary>
        /// Returns the environment reply object as received.
        /// </summary>
        public async Task<Comm.ITxnClrEnvironment> GetEnvironmentAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            // GetExtProbesAsync runs as a complete transaction of its own. _idActive is back at -1
            // and its handlers are detached before this call subscribes.
            if (_controller.Session.FirmwareVersion.Major < 8)
            {
                // ClrController GetEnvironment() will request external probe data if firmware is less than 8.0  
                // This results in a thread deadlock (because the request for the external probe data isn't filtering the reply, the next GetEnvironment() reply is considered a reply)
                // Request external probes data so that it's filtered before a GetEnvironment() is processed.
                await GetExtProbesAsync(timeout, lockLR);
            }

            _controller.OnEnvironment += _controller_OnEnvironment;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetEnvironment(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetEnvironmentCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _environment;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnEnvironment -= _controller_OnEnvironment;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        /// <summary>
        /// Reads external probe data. GetExtProbes takes no lock argument, so lockLR is accepted
        /// but not passed on.
        /// </summary>
        public async Task<Comm.ITxnClrExtProbes> GetExtProbesAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnExtProbes += _controller_OnExtProbes;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetExtProbes();
                if (_idActive < 0)
                {
                    MError.Throw("GetExtProbesCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _extProbes;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnExtProbes -= _controller_OnExtProbes;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        private void _controller_OnExtProbes(object sender, ClrEventArgsTxn<Comm.ITxnClrExtProbes> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _extProbes = e.Txn;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Overrides temperature and humidity. The acknowledgement arrives as an environment reply,
        /// so _controller_OnEnvironment is reused and _environment is updated as a side effect.
        /// </summary>
        public async Task SetHygroClipOverrideAsync(double temperature, double humidity, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnEnvironment += _controller_OnEnvironment;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetHygroClipOverride(temperature, humidity, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetHygroClipOverrideCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnEnvironment -= _controller_OnEnvironment;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Shared by GetEnvironmentAsync and SetHygroClipOverrideAsync. Either caller's reply
        /// refreshes _environment on success.
        /// </summary>
        private void _controller_OnEnvironment(object sender, ClrEventArgsTxn<Comm.ITxnClrEnvironment> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _environment = e.Txn;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Returns the signal-processing settings reply object as received.
        /// </summary>
        public async Task<Comm.ITxnClrSigProc> GetSigProcAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnSigProc += _controller_OnSigProc;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetSigProc(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetSigProcCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _sigProc;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnSigProc -= _controller_OnSigProc;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        /// <summary>
        /// Applies sigProc and returns the settings reported back in the reply, not the object
        /// passed in.
        /// </summary>
        public async Task<Comm.ITxnClrSigProc> SetSigProcAsync(Comm.ITxnClrSigProc sigProc, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnSigProc += _controller_OnSigProc;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetSigProc(sigProc, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetSigProcCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _sigProc;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnSigProc -= _controller_OnSigProc;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        /// <summary>
        /// Serves both get and set calls and stores the reply object on success.
        /// </summary>
        private void _controller_OnSigProc(object sender, ClrEventArgsTxn<Comm.ITxnClrSigProc> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _sigProc = e.Txn;
                }
                _done.Set();
            }
        }


        /// <summary>
        /// Returns the focus limits as a two-element array, {min, max}.
        /// </summary>
        public async Task<double[]> GetFocusLimitsAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnFocusLimits += _controller_OnFocusLimits;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetFocusLimits(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetFocusLimitsCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return new double[] { _focusLimits.MinLimit, _focusLimits.MaxLimit };
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnFocusLimits -= _controller_OnFocusLimits;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        /// <summary>
        /// Applies min and max and returns the limits reported back, again as {min, max}.
        /// </summary>
        public async Task<double[]> SetFocusLimitsAsync(double min, double max, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }


            _controller.OnFocusLimits += _controller_OnFocusLimits;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetFocusLimits(min, max, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetFocusLimitsCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return new double[] { _focusLimits.MinLimit, _focusLimits.MaxLimit };
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnFocusLimits -= _controller_OnFocusLimits;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }


        /// <summary>
        /// Stores the whole limits reply. The callers read MinLimit and MaxLimit from it.
        /// </summary>
        private void _controller_OnFocusLimits(object sender, ClrEventArgsTxn<Comm.ITxnClrFocusLimits> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _focusLimits = e.Txn;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Reads the red laser intensity as reported by the controller.
        /// </summary>
        public async Task<Int32> GetRedLaserIntensityAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnRedLaserIntensity += _controller_OnRedLaserIntensity;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // A pending signal from an earlier reply or disconnect is cleared before sending.
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.GetRedLaserIntensity(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetRedLaserIntensity", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _redLaserIntensity;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }

            finally
            {
                _controller.OnRedLaserIntensity -= _controller_OnRedLaserIntensity;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return 0;
        }

        /// <summary>
        /// Sets the red laser intensity. The reply's value also refreshes _redLaserIntensity,
        /// though nothing is returned.
        /// </summary>
        public async Task SetRedLaserIntensityAsync(int intensity, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnRedLaserIntensity += _controller_OnRedLaserIntensity;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.SetRedLaserIntensity(intensity, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetRedLaserIntensity", MError.Token.error, (ClrError)_idActive);
                }

                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }

            finally
            {
                _controller.OnRedLaserIntensity -= _controller_OnRedLaserIntensity;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Shared by get and set, and updates _redLaserIntensity only on success.
        /// </summary>
        private void _controller_OnRedLaserIntensity(object sender, ClrEventArgsTxn<Comm.ITxnLaserIntensity> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _redLaserIntensity = e.Txn.Intensity;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Turns red laser focus on or off. The reply only reports an outcome.
        /// </summary>
        public async Task EnableRedLaserFocusAsync(bool enable, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnEnableRedLaserFocus += _controller_OnEnableRedLaserFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.EnableRedLaserFocus(enable, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("EnableRedLaserFocus", MError.Token.error, (ClrError)_idActive);
                }

                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }

            finally
            {
                _controller.OnEnableRedLaserFocus -= _controller_OnEnableRedLaserFocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        private void _controller_OnEnableRedLaserFocus(object sender, ClrEventArgsTxn<Comm.ITxnClrEnableRedLaserFocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;

                _done.Set();
            }
        }

        /// <summary>
        /// Runs auto focus and returns a new AzElRange built from the position in the reply. The
        /// reply arrives through OnPosition.
        /// </summary>
        public async Task<AzElRange> AutoFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnPosition += _controller_OnPosition;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.AutoFocus(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("AutoFocusCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return new AzElRange(_position);
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnPosition -= _controller_OnPosition;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Reads the camera focus value. The 0 after finally is returned only if MError.Throw
        /// returns without throwing.
        /// </summary>
        public async Task<double> GetCameraFocusAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnCameraFocus += _controller_OnCameraFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.GetCameraFocus(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetCameraFocus", MError.Token.error, (ClrError)_idActive);
                }

                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _cameraFocus;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }

            finally
            {
                _controller.OnCameraFocus -= _controller_OnCameraFocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return 0;
        }

        /// <summary>
        /// Sets the camera focus. The reply's CameraFocus also updates _cameraFocus.
        /// </summary>
        public async Task SetCameraFocusAsync(double cameraFocus, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnCameraFocus += _controller_OnCameraFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.SetCameraFocus(cameraFocus, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetCameraFocus", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnCameraFocus -= _controller_OnCameraFocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Shared by get and set camera focus, and stores CameraFocus only on success.
        /// </summary>
        private void _controller_OnCameraFocus(object sender, ClrEventArgsTxn<Comm.ITxnClrCameraFocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _cameraFocus = e.Txn.CameraFocus;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Enables or disables camera auto focus. The reply carries no data, only an outcome.
        /// </summary>
        public async Task SetCameraAutoFocusEnabledAsync(bool enabled, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnCameraAutoFocusEnable += _controller_OnCameraAutoFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetCameraAutoFocusEnable(enabled, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetCameraAutoFocusEnable", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnCameraAutoFocusEnable -= _controller_OnCameraAutoFocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        private void _controller_OnCameraAutoFocus(object sender, ClrEventArgsTxn<Comm.ITxnClrCameraAutoFocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _done.Set();
            }
        }


        #region Edit Linearization Config XML File
        /// <summary>
        /// Reads the three linearization values from the machine configuration as raw strings, in
        /// (ErrorCriterion, InTolIterations, MaxIterations) order.
        /// </summary>
        public async Task<Tuple<string, string, string>> GetLinearizationSettingsAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            ICfgGeneric config = await GetConfigAsync(ConfigType.Machine, timeout, lockLR);
            string error = config["Linearization", "ErrorCriterion"];
            string inTol = config["Linearization", "InTolIterations"];
            string max = config["Linearization", "MaxIterations"];
            return new Tuple<string, string, string>(error, inTol, max);
        }

        /// <summary>
        /// Writes the three linearization settings only when at least one differs from the stored
        /// value. An unchanged request costs one configuration read and no write.
        /// </summary>
        public async Task SetLinearizationSettingsAsync(string goalDeviation, string inToleranceIterations, string maxIterations,
            TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            ICfgGeneric machCfg = await GetConfigAsync(ConfigType.Machine, timeout, lockLR);
            // ErrorCriterion is parsed with the invariant culture, so a stored "0.005" reads the
            // same under any locale.
            float goal = float.Parse(machCfg["Linearization", "ErrorCriterion"], System.Globalization.CultureInfo.InvariantCulture);
            int inTolIterations = int.Parse(machCfg["Linearization", "InTolIterations"]);
            int maxIterations2 = int.Parse(machCfg["Linearization", "MaxIterations"]);
            bool changeSettings = false;
            // Example: stored "0.005" and requested "0.0050" parse to equal floats, so this field
            // alone does not force a write.
            if (goal != float.Parse(goalDeviation, System.Globalization.CultureInfo.InvariantCulture))
            {
                changeSettings = true;
            }
            // The integer settings are compared against float.Parse results. For example, a
            // requested "10" parses to 10f and compares equal to a stored 10.
            if (inTolIterations != float.Parse(inToleranceIterations))
            {
                changeSettings = true;
            }
            if (maxIterations2 != float.Parse(maxIterations))
            {
                changeSettings = true;
            }
            if (changeSettings)
            {
                // The requested strings are written verbatim, not the parsed numbers, and then the
                // whole machine block is sent back with SetConfigAsync.
                machCfg["Linearization", "ErrorCriterion"] = goalDeviation;
                machCfg["Linearization", "InTolIterations"] = inToleranceIterations;
                machCfg["Linearization", "MaxIterations"] = maxIterations;

                await SetConfigAsync(machCfg, timeout, lockLR);
            }
        }
        #endregion


        /// <summary>
        /// Homes the scanner. When timeout is null the wait uses a three-minute default instead of
        /// _timeout; an explicit timeout still takes precedence.
        /// </summary>
        public async Task HomeScannerAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }
            // The instance default is saved and replaced with 180000 ms because GetTimeoutForCall
            // reads _timeout. finally restores it whether the call succeeds, fails or times out.
            TimeSpan timeoutMS = _timeout;
            _timeout = TimeSpan.FromMilliseconds(180000);  //3 minutes
            _controller.OnHomed += _controller_OnHomed;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.HomeScanner(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("HomeScannerCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (!_success)
                    {
                        MError.Throw("TxnError", MError.Token.error, _error);
                    }
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _timeout = timeoutMS;
                _controller.OnHomed -= _controller_OnHomed;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// A homing reply carries only an outcome, so the handler copies success and error and
        /// signals.
        /// </summary>
        private void _controller_OnHomed(object sender, ClrEventArgs e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Homes a single axis with the same three-minute default as HomeScannerAsync, restored in
        /// finally.
        /// </summary>
        public async Task HomeAxisAsync(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }
            TimeSpan timeoutMS = _timeout;
            _timeout = TimeSpan.FromMilliseconds(180000);  //3 minutes
            _controller.OnHomedAxis += OnHomedAxis;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.HomeAxis(axis, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("HomeAxisCallFailed", MError.Token.ret, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (!_success)
                    {
                        MError.Throw("TxnError", MError.Token.error, _error);
                    }
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _timeout = timeoutMS;
                _controller.OnHomedAxis -= OnHomedAxis;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        private void OnHomedAxis(object sender, ClrEventArgs e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _done.Set();
            }
        }


        /// <summary>
        /// Reads the head separation for one axis, with a one-minute default wait when timeout is
        /// null.
        /// </summary>
        public async Task<uint> ReadHeadSeparationAsync(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }
            TimeSpan timeoutMS = _timeout;
            // 60000 ms replaces _timeout only for this call, the same way the home methods swap
            // it.
            _timeout = TimeSpan.FromMilliseconds(60000);  //1 minute
            _controller.OnReadHeadSeparation += OnReadHeadSeparation;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.ReadHeadSeparation(axis, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("ReadHeadSeparationCallFailed", MError.Token.ret, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _readHeadSeparation;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _idActive = -1;
                _timeout = timeoutMS;
                _controller.OnReadHeadSeparation -= OnReadHeadSeparation;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return 0;
        }

        /// <summary>
        /// Separation is stored even from a failed reply, but the caller returns it only when
        /// _success is true.
        /// </summary>
        private void OnReadHeadSeparation(object sender, ClrEventArgsTxn<Comm.ITxnClrReadHeadSeparation> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                _readHeadSeparation = e.Txn.Separation;
                _done.Set();
            }
        }

        /// <summary>
        /// Not filtered by id: any disconnect while subscribed fails the current wait with
        /// NO_CONNECTION. Methods subscribe it only for the duration of their own wait.
        /// </summary>
        private void OnDisconnect(object sender, EventArgs e)
        {
            _error = ClrError.NO_CONNECTION;
            _success = false;
            _done.Set();
        }


        /// <summary>
        /// Loads the calibration file through an action object rather than a direct command. There
        /// is no busy check or _idActive, and completion arrives through
        /// Action_OnLoadCalibFileActionComplete.
        /// </summary>
        public async Task LoadAngleCalibrationParameterFileAsync(string parameterFile, TimeSpan? timeout = null, ILRLock lockLR = null)
        {

            LoadAngleCalibrationParameterFileAction action = null;
            try
            {
                action = new LoadAngleCalibrationParameterFileAction();
                action.OnActionComplete += Action_OnLoadCalibFileActionComplete;
                _controller.Session.Connection.OnDisconnect += OnDisconnect;
                action.ParameterFile = parameterFile;
                action.Execute(_controller, lockLR);
                // The wait is checked first and _success after, so a timeout throws TxnTimeout
                // before the action's own error is considered.
                if (!await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
                if (!_success)
                {
                    // The action's error string becomes the thrown message, paired with its code.
                    MError.Throw(_errorMessage, MError.Token.error, _error);
                }
            }
            finally
            {
                // action is null only if its constructor threw, in which case no handler was
                // attached.
                if (action != null)
                {
                    action.OnActionComplete -= Action_OnLoadCalibFileActionComplete;
                }
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
            }
        }

        /// <summary>
        /// Success means the action's code equals AOK. Any other code fails the call, with the
        /// action's error string as its message.
        /// </summary>
        private void Action_OnLoadCalibFileActionComplete(object sender, ActionDataEventArgs e)
        {
            _error = e.Data.ErrorCode;
            _errorMessage = e.Data.ErrorString;
            _success = (int)_error == (int)ClrError.AOK;
            _done.Set();
        }


        /// <summary>
        /// Wraps one point list and its spacing as a single segment and delegates to the
        /// multi-segment overload, using its default quality threshold of 50.
        /// </summary>
        public async Task MeasureVisionScanAsync(IEnumerable<AzElRange> points, double pointSpacing, IProgress<ActionData> progress,
            TimeSpan? timeout = null, int stacking = 4)
        {
            Tuple<IEnumerable<AzElRange>, double> seg = new Tuple<IEnumerable<AzElRange>, double>(points, pointSpacing);
            await MeasureVisionScanAsync(new Tuple<IEnumerable<AzElRange>, double>[] { seg }, progress, timeout, stacking);
        }
        /// <summary>
        /// Runs a vision scan over one or more segments. Progress items are forwarded to the caller
        /// while the method waits for completion or the timeout.
        /// </summary>
        public async Task MeasureVisionScanAsync(IEnumerable<Tuple<IEnumerable<AzElRange>, double>> segments, IProgress<ActionData> progress,
            TimeSpan? timeout = null, int stacking = 4, double qualityThreshold = 50)
        {
            VisionScanAction action = new VisionScanAction();
            try
            {
                foreach (var series in segments)
                {
                    // Materialized once, so the count check and the action see the same points
                    // even if the enumerable is lazy.
                    var pts = series.Item1.ToArray();
                    // Validation happens before any handler is attached or anything is sent. A
                    // segment of one point throws ArgumentException and nothing reaches the
                    // controller.
                    if (pts.Length < 2)
                    {
                        throw new ArgumentException("There must be at least 2 points in each segment", "points");
                    }
                    // Spacing must lie in the range (0, 1.0]. By this test 1.0 itself passes,
                    // while 0 and 1.5 throw.
                    if (series.Item2 <= 0.0 || series.Item2 > 1.0)      // Max spacing is 1.0m
                    {
                        throw new ArgumentException("pointSpacing must be greater than zero and less than 1.0m", "pointSpacing");
                    }
                    // There is one spacing value per gap between consecutive points. For example,
                    // five points at 0.01 give four copies of 0.01.
                    action.AddSegment(pts, Enumerable.Repeat(series.Item2, pts.Length - 1).ToArray());
                }

                action.OnActionProgress += Action_OnActionProgress;
                action.OnActionComplete += Action_OnActionComplete;
                _controller.Session.Connection.OnDisconnect += OnDisconnect;
                action.Stacking = stacking;
                action.RequiredQuality = qualityThreshold;
                // Both signals and the queue are reset and the outcome set to success before
                // Execute. Completion only sets _done and does not itself supply an error.
                _done.Reset();
                _progress.Reset();
                _progressActionData = new Queue<ActionData>();
                _error = ClrError.AOK;
                _success = true;
                action.Execute(_controller);
                // The completion wait is started once and reused on every pass, so the overall
                // timeout counts from here, not from each progress event.
                var taskFinished = _done.WaitAsync(GetTimeoutForCall(timeout));
                while (true)
                {
                    // A fresh progress wait is created on each pass. Whichever of progress or
                    // completion finishes first wakes the loop.
                    Task<bool> completed = _progress.WaitAsync();
                    Task<bool> task = await Task.WhenAny(completed, taskFinished);
                    // Queued items are drained and reported even when completion woke the loop.
                    // Progress queued just before completion still reaches the caller.
                    lock (_progressActionData)
                    {
                        while (_progressActionData.Count > 0)
                        {
                            progress.Report(_progressActionData.Dequeue());
                        }
                    }
                    if (task == taskFinished)
                    {
                        break;
                    }
                }
                // Result is read only after WhenAny returned taskFinished, so the task is already
                // complete and the read does not block.
                if (taskFinished.Result)
                {
                    if (_success)
                    {
                        return;
                    }
                    throw ExceptionHelper.Log(new MException("TxnError", MError.Token.error, _error), null, LogLevel.Error);
                }
                else
                {
                    _controller.StopAll();
                    throw ExceptionHelper.Log(new MException("TxnTimeout"), null, LogLevel.Error);
                }
            }
            finally
            {
                if (action != null)
                {
                    action.OnActionProgress -= Action_OnActionProgress;
                    action.OnActionComplete -= Action_OnActionComplete;
                }
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
            }
        }
        /// <summary>
        /// Only signals completion. The outcome keeps the values set before Execute unless
        /// OnDisconnect changes them.
        /// </summary>
        private void Action_OnActionComplete(object sender, ActionDataEventArgs e)
        {
            _done.Set();
        }
        /// <summary>
        /// Enqueues under the queue's own lock, then wakes the drain loop through _progress.
        /// </summary>
        private void Action_OnActionProgress(object sender, ActionDataEventArgs e)
        {
            lock (_progressActionData)
            {
                _progressActionData.Enqueue(e.Data);
            }
            _progress.Set();
        }


        /// <summary>
        /// Sends a JSON request and returns the final JSON reply. Intermediate update messages are
        /// passed to progress as they arrive.
        /// </summary>
        public async Task<string> SendJsonAsync(string json, IProgress<string> progress, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnClrJson += _controller_OnClrJson;
            _controller.OnClrUpdateJson += _controller_OnClrUpdateJson;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Signals, the update queue and the outcome are all reset before sending, so
                // nothing left from an earlier call is reported or returned.
                _done.Reset();
                _progress.Reset();
                _responseJson = new Queue<string>();
                _finalJson = null;
                _error = ClrError.AOK;
                _success = true;
                lock (ReplyGate) _idActive = _controller.SendJson(json, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SendJson Call Failed", MError.Token.ret, (ClrError)_idActive);
                }
                // Started once, like the vision scan's completion wait, so the timeout covers the
                // whole exchange, including every update.
                var taskFinished = _done.WaitAsync(GetTimeoutForCall(timeout));
                while (true)
                {
                    Task<bool> completed = _progress.WaitAsync();
                    Task<bool> task = await Task.WhenAny(completed, taskFinished);
                    lock (_responseJson)
                    {
                        // With a null progress the queue is not drained. Updates stay in
                        // _responseJson until the next call replaces the queue.
                        while (_responseJson.Count > 0 && progress != null)
                        {
                            progress.Report(_responseJson.Dequeue());
                        }
                    }
                    if (task == taskFinished)
                    {
                        break;
                    }
                }
                if (taskFinished.Result)
                {
                    if (_success)
                    {
                        return _finalJson;
                    }
                    throw ExceptionHelper.Log(new MException("TxnError", MError.Token.error, _error), null, LogLevel.Error);
                }
                else
                {
                    _controller.StopAll();
                    throw ExceptionHelper.Log(new MException("TxnTimeout"), null, LogLevel.Error);
                }
            }
            finally
            {
                _controller.OnClrJson -= _controller_OnClrJson;
                _controller.OnClrUpdateJson -= _controller_OnClrUpdateJson;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Only the reply matching _idActive ends the call and supplies the returned JSON.
        /// </summary>
        private void _controller_OnClrJson(object sender, ClrEventArgsTxn<Comm.ITxnClrJson> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _finalJson = e.Txn.Json;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Updates are not filtered by TransID. Each one overwrites _success and _error, which the
        /// final reply sets again before completion. A failed update is not queued but still wakes
        /// the loop.
        /// </summary>
        private void _controller_OnClrUpdateJson(object sender, ClrEventArgsTxn<Comm.ITxnClrJson> e)
        {
            _success = e.Success;
            _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
            if (_success)
            {
                lock (_responseJson)
                {
                    _responseJson.Enqueue(e.Txn.Json);
                }
            }
            _progress.Set();
        }

        // 
        // Task to send a MCMDB Command
        // 
        public async Task<Comm.JsonCommand> SendMCMDBCommandAsync(Comm.JsonCommand command, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            TimeSpan timeoutMS = _timeout;
            _controller.OnMCMDBCommand += _controller_OnMCMDBCommand;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // A new JsonCommand is created before sending so that the catch in the handler
                // always has an object of this call to write Error and Success into.
                _responseMCMDBCommand = new Comm.JsonCommand();
                // The reply handler parses the JSON into _responseMCMDBCommand, replacing the
                // empty object created above.
                lock (ReplyGate) _idActive = _controller.SendMCMDBCommand(command, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("HomeScannerCallFailed", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (!_success)
                    {
                        MError.Throw("TxnError", MError.Token.error, _error);
                    }
                    // On success the reply object is returned even when its own Success flag was
                    // set false by a parse failure in the handler. Callers therefore check the
                    // returned command's Success and Error.
                    return _responseMCMDBCommand;
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _timeout = timeoutMS;
                _controller.OnMCMDBCommand -= _controller_OnMCMDBCommand;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        /// <summary>
        /// A parse exception is logged and dismissed, and the pre-created object receives the error
        /// text and Success false. _success stays true, so the call itself completes normally.
        /// </summary>
        private void _controller_OnMCMDBCommand(object sender, ClrEventArgsTxn<Comm.ITxnClrJson> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    try
                    {
                        _responseMCMDBCommand = Comm.JsonCommand.FromJson(e.Txn.Json);
                    }
                    catch (Exception ex)
                    {
                        _responseMCMDBCommand.Error = String.Format("Error deserializing MCMDBCommand from json: {0}", ex.Message);
                        _responseMCMDBCommand.Success = false;

                        LogManager.GetLogger().ErrorFormat("Error deserializing MCMDBCommand from json: {0}", ex.Message);
                        ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Error);
                    }
                }
                _done.Set();
            }
        }


        //
        // SelfTest Task 
        //
        public async Task<ISelfTestResults> SelfTestAsync(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            // Clears the previous result and any pending signal, so only this run's completion
            // ends the wait.
            _selfTestResults = null;
            _done.Reset();

            // SelfTest drives the test and reports through OnStatus. _idActive is not used, and no
            // disconnect handler is attached.
            SelfTest selfTest = new SelfTest(_controller);
            selfTest.OnStatus += SelfTest_OnStatus;
            try
            {
                // Run returning false means the test did not start, and the call throws at once.
                if (!selfTest.Run())
                {
                    MError.Throw("SelfTest Call Failed");
                }

                // The default wait is two minutes when no timeout is given. _timeout is not
                // consulted.
                if (await _done.WaitAsync(timeout ?? TimeSpan.FromMinutes(2.0)))
                {
                    if (_selfTestResults != null)
                    {
                        // A new SelfTestResults is built from the object the handler captured and
                        // returned to the caller.
                        return new SelfTestResults(_selfTestResults);
                    }
                    MError.Throw("SelfTestError", MError.Token.error, _error);
                }
                else
                {
                    // After a timeout the test is told to stop and given up to ten seconds to
                    // report completion. The call throws SelfTestTimeout either way.
                    selfTest.Stop();
                    await _done.WaitAsync(TimeSpan.FromSeconds(10.0));
                    MError.Throw("SelfTestTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                selfTest.OnStatus -= SelfTest_OnStatus;
            }
            return null;
        }

        private void SelfTest_OnStatus(object sender, SelfTestStatusEventArgs e)
        {
            // Only the Completed state counts; other status events are ignored. The as cast yields
            // null for any other results type, which the caller reports as SelfTestError.
            if (e.Results.CurrentState == SelfTestResultsState.Completed)
            {
                _selfTestResults = e.Results as SelfTestResults;
                _done.Set();
            }
        }


        //
        // FlipTest Task
        //
        public async Task<IFlipTestResults> FlipTestAsync(AzElRange target, double radius, bool isMatte, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            // Same scheme as SelfTestAsync, with the flip test built from the target, radius and
            // isMatte.
            _flipTestResults = null;
            _done.Reset();

            FlipTest flipTest = new FlipTest(_controller, target, radius, isMatte);
            flipTest.OnStatus += FlipTest_OnStatus;
            try
            {
                if (!flipTest.Run())
                {
                    MError.Throw("FlipTest Call Failed");
                }

                if (await _done.WaitAsync(timeout ?? TimeSpan.FromMinutes(2.0)))
                {
                    if (_flipTestResults != null)
                    {
                        return new FlipTestResults(_flipTestResults);
                    }

                    MError.Throw("FlipTestError", MError.Token.error, _error);
                }
                else
                {
                    // As with the self test, the stop gets up to ten seconds to report completion
                    // before FlipTestTimeout is thrown.
                    flipTest.Stop();
                    await _done.WaitAsync(TimeSpan.FromSeconds(10.0));
                    MError.Throw("FlipTestTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                flipTest.OnStatus -= FlipTest_OnStatus;
            }
            return null;
        }

        private void FlipTest_OnStatus(object sender, FlipTestStatusEventArgs e)
        {
            // Captures results only in the Completed state. A results object of another type
            // becomes null and leads to FlipTestError.
            if (e.Results.CurrentState == FlipTestResultsState.Completed)
            {
                _flipTestResults = e.Results as FlipTestResults;
                _done.Set();
            }
        }





        //
        // Task to send json to be sent to the camera
        //
        public async Task<string> SendCameraJsonAsync(string json, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            // No busy check here. The state is reset explicitly before sending.
            _controller.OnClrCameraJson += _controller_OnClrCameraJson;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                _finalJson = null;
                _error = ClrError.AOK;
                _success = true;
                lock (ReplyGate) _idActive = _controller.SendCameraJson(json, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SendCameraJson Call Failed", MError.Token.ret, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _finalJson;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnClrCameraJson -= _controller_OnClrCameraJson;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            return null;
        }

        /// <summary>
        /// Stores the camera reply's JSON in _finalJson, the same field SendJsonAsync uses.
        /// </summary>
        private void _controller_OnClrCameraJson(object sender, ClrEventArgsTxn<Comm.ITxnClrJson> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _finalJson = e.Txn.Json;
                }
                _done.Set();
            }
        }

        // Get Fan Status (all fans by default)
        public async Task<Comm.ITxnClrFanStatus> GetFanStatusAsync(SystemFan which = SystemFan.All, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            // which defaults to SystemFan.All, so a call without arguments asks for every fan.
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);       // Should never happen because ClrControllerLocal does not allow it
            }

            _controller.OnClrFanStatus += _controller_OnFanStatus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                // _fanStatus is cleared so that a successful reply without a payload returns null
                // rather than an earlier status.
                _fanStatus = null;
                lock (ReplyGate) _idActive = _controller.GetFanStatus(which, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetFanStatus", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _fanStatus;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnClrFanStatus -= _controller_OnFanStatus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        // Set a Fan Status
        public async Task<Comm.ITxnClrFanStatus> SetFanStatusAsync(SystemFan which, SystemFan desiredStatus,
            TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            // Requests desiredStatus for the fans selected by which and returns the status
            // reported in the reply.
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnClrFanStatus += _controller_OnFanStatus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                _fanStatus = null;
                lock (ReplyGate) _idActive = _controller.SetFanStatus(which, desiredStatus, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetFanStatus", MError.Token.error, (ClrError)_idActive);
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        return _fanStatus;
                    }
                    MError.Throw("TxnError", MError.Token.error, _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnClrFanStatus -= _controller_OnFanStatus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Shared by get and set fan status, and stores the reply object on success.
        /// </summary>
        private void _controller_OnFanStatus(object sender, ClrEventArgsTxn<Comm.ITxnClrFanStatus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.AOK : e.Error.ErrorCode;
                if (_success)
                {
                    _fanStatus = e.Txn;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Measures a tooling ball at loc, with rangeOffset and sampleSize passed through. Returns
        /// the reply's main point together with its sample list.
        /// </summary>
        public async Task<Tuple<AzElRangeQuality, List<AzElRangeQuality>>> MeasureToolingBallDefocusAsync(AzElRange loc,
            double rangeOffset, uint sampleSize = 0, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1)
            {
                MError.Throw(null, MError.Token.error, ClrError.CONTROLLER_BUSY);
            }

            _controller.OnMeasuredToolingBallDefocus += _controller_OnMeasuredToolingBallDefocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureToolingBallDefocus(loc, rangeOffset, sampleSize, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw(Properties.Resources.MeasureToolingBallDefocusError, MError.Token.error, (ClrError)_idActive, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString((ClrError)_idActive));
                }
                if (await _done.WaitAsync(GetTimeoutForCall(timeout)))
                {
                    if (_success)
                    {
                        List<AzElRangeQuality> arQualityList = new List<AzElRangeQuality>();
                        // Copied into a new list, so the returned list is separate from the
                        // _measurementData field that later replies replace.
                        arQualityList.AddRange(_measurementData);
                        return new Tuple<AzElRangeQuality, List<AzElRangeQuality>>(_measurementPosition, arQualityList);
                    }
                    MError.Throw(Properties.Resources.MeasureToolingBallDefocusError, MError.Token.error, _error, MError.Token.errorstr,
                        AlbeNex.LR.Controller.ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw(Properties.Resources.TxnTimeout, MError.Token.error, ClrError.ERR_TIMEOUT);
                }
            }
            finally
            {
                _controller.OnMeasuredToolingBallDefocus -= _controller_OnMeasuredToolingBallDefocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// On success, stores the main point range first and replaces _measurementData with the
        /// reply's Data entries.
        /// </summary>
        private void _controller_OnMeasuredToolingBallDefocus(object sender, ClrEventArgsTxn<Comm.ITxnClrMeasureToolingBallDefocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                if (e.Success)
                {
                    _measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                    _measurementData = new List<AzElRangeQuality>();
                    _measurementData.AddRange(e.Txn.Data);
                }
                _done.Set();
            }
        }


    }
}
