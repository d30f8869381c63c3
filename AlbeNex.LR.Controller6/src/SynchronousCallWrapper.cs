/*
 * Turns the controller's asynchronous, event-reported commands into blocking calls that return the
 * reply's data or throw through MError. Each command method throws ControllerBusy while _idActive
 * holds an id. Otherwise it subscribes a reply handler and the disconnect handler, then sends the
 * command under ReplyGate so the returned id is stored before any reply is examined. It then
 * blocks on _done for the time GetTimeoutForCall works out. The handlers copy success, error code
 * and payload into shared fields and set _done, and the caller then returns the stored payload or
 * throws the reply's error. On timeout it asks the controller to stop all commands and throws
 * TxnTimeout. Every finally block unsubscribes and puts _idActive back to -1, while StopAll skips
 * the busy check and keeps its own id, flags and event.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using System.Globalization;
using AlbeNex.LR.Controller6.Properties;

namespace AlbeNex.LR.Controller6
{
    /// <summary>
    /// Implements the general and the MV300/MV400 synchronous interfaces over one controller
    /// instance. All methods share the same reply fields and the single _done event, so the busy
    /// check on _idActive is what keeps a second call from overwriting the fields a waiting call is
    /// about to read.
    /// </summary>
    internal class SynchronousCallWrapper : Controller.ISynchronousCallWrapper, Controller.ISynchronousCallWrapperMV300, Controller.ISynchronousCallWrapperMV300Internal, Controller.ISynchronousCallWrapperInternal, Controller.ISynchronousCallWrapperMV400Internal
    {
        /// <summary>
        /// Transaction id of the call now waiting, or -1 when none is. Each command-sending method
        /// except StopAll throws ControllerBusy when it is not -1, and each finally block puts it
        /// back to -1. Most reply handlers compare the incoming TransID with it, so replies to
        /// other commands are passed over.
        /// </summary>
        private int _idActive = -1;
        /// <summary>
        /// Id returned by the controller's StopAll while the wrapper's StopAll waits; it is kept
        /// apart from _idActive so stopping neither disturbs nor is blocked by a call that is
        /// already waiting.
        /// </summary>
        private int _idStop = -1;
        /// <summary>
        /// Default wait used when a caller passes no timeout. TimeSpan.MaxValue is far above the
        /// int.MaxValue millisecond cap in GetTimeoutForCall, so by default a call waits 2147483647
        /// ms, about 24.8 days.
        /// </summary>
        private TimeSpan _timeout = TimeSpan.MaxValue;
        /// <summary>
        /// Held as the MV400 internal interface, which exposes every command and reply event used
        /// below; set once in the constructor.
        /// </summary>
        private Controller.IClrControllerMV400Internal _controller;
        /// <summary>
        /// Error code of the latest reply or disconnect; it starts at TxnError, and each handler
        /// falls back to TxnError when the reply carries no Error object.
        /// </summary>
        private ClrError _error = ClrError.TxnError;
        /// <summary>
        /// Outcome of the latest reply or disconnect, read by the waiting method after _done fires.
        /// It is not reset before a call, so its value only means something once _done has been
        /// signalled for that call.
        /// </summary>
        private bool _success = false;
        /// <summary>
        /// Outcome and error of the last stop reply or disconnect during StopAll, written by
        /// _controller_OnStop or OnDisconnectStop and read only by StopAll.
        /// </summary>
        private bool _stopSuccess = false;
        private ClrError _stopError = ClrError.TxnError;
        /// <summary>
        /// Configuration from the last successful GET_CONFIGURATION reply; GetConfig returns it and
        /// the linearization methods edit it before sending it back.
        /// </summary>
        private Core.ICfgGeneric _cfg = null;
        /// <summary>
        /// Position from the last successful position reply, shared by GetPosition, SetPosition,
        /// MoveTo and AutoFocus because all four use _controller_OnPosition.
        /// </summary>
        private MathLib.AzElRange _position;
        /// <summary>
        /// Current, minimum and maximum stage and the laser type below are filled together by
        /// _controller_OnFocusStage, which serves both the focus-stage and the active-focus
        /// replies.
        /// </summary>
        private int _focusStageCurrent = -1;
        private int _focusStageMin = -1;
        private int _focusStageMax = -1;
        private LaserType _focusStageLaserType;
        /// <summary>
        /// Single-point result shared by the tooling-ball, edge-search, retro-reflector, sphere-fit
        /// and defocus measurements; each method reads it only after its own reply has set _done.
        /// </summary>
        private AzElRangeQuality _measurementPosition;
        /// <summary>
        /// Config type ids from the last GET_CONFIG_IDS reply; GetConfigIDs hands this same list
        /// object to its caller.
        /// </summary>
        private List<ConfigType> _cfgIDs = new List<ConfigType>();
        /// <summary>
        /// Collects each reference-arm measurement raised during a group; cleared before the group
        /// is built and again after a successful conversion.
        /// </summary>
        private List<ITxnClrMeasure> _measurementList = new List<ITxnClrMeasure>();
        /// <summary>
        /// Fitted radius from the last sphere-fit reply, copied into the caller's ref argument on
        /// success.
        /// </summary>
        private double _radius;
        private AzElRangeVectorQuality _measurementVector;
        private FrameQuality _measurementFrame;
        /// <summary>
        /// Per-sample points of the last defocus measurement; each successful reply replaces it
        /// with a new list, which is then appended to the caller's list.
        /// </summary>
        private List<AzElRangeQuality> _measurementData = null;
        /// <summary>
        /// Raw measurement transaction kept by the surface, reference-arm and mirror handlers, then
        /// returned as is or unpacked into an AzElRangeQuality.
        /// </summary>
        private ITxnClrMeasure _measurement;
        private ITxnClrScannerInfo _scannerInfo;
        private ITxnClrEnvironment _environment;
        private ITxnClrExtProbes _extProbes;
        private ITxnClrSigProc _sigProc;
        private ITxnClrFocusLimits _focusLimits;
        private uint _readHeadSeparation;
        private int _redLaserIntensity;
        private double _cameraFocus;
        private ILog _log = LogManager.GetLogger();
        /// <summary>
        /// Every JSON text received for the current SendJson call, in arrival order; SendJson and
        /// SendCameraJson replace it with a new list before sending.
        /// </summary>
        private List<string> _responseJson;
        /// <summary>
        /// Reply of the current SendMCMDBCommand; pre-set to an empty command so the handler's
        /// catch block has an object to record a parse error on.
        /// </summary>
        private JsonCommand _responseMCMDBCommand;
        private string _cameraJsonResponse;
        private ITxnClrFanStatus _fanStatus;

        /// <summary>
        /// Signalled by a matching reply handler or OnDisconnect to release the WaitOne in the
        /// calling method. As an AutoResetEvent it clears itself when a wait succeeds, so one
        /// signal releases one wait.
        /// </summary>
        private AutoResetEvent _done = new AutoResetEvent(false);
        /// <summary>
        /// Same role as _done but only for StopAll, so a stop reply cannot wake a different waiting
        /// call and a command reply cannot wake StopAll.
        /// </summary>
        private AutoResetEvent _doneStop = new AutoResetEvent(false);

        /// <summary>
        /// Takes any IClrController; the wrapper needs the MV400 internal members, so it keeps the
        /// controller cast to that interface.
        /// </summary>
        internal SynchronousCallWrapper(Controller.IClrController controller)
        {
            // The as cast yields null when the controller lacks the MV400 internal interface. Only
            // the Timeout setter checks for null, and every command method dereferences
            // _controller directly.
            _controller = controller as Controller.IClrControllerMV400Internal;
        }

        /// <summary>
        /// Held while a command is sent and its id stored, so its reply is raised only once the id is known.
        /// </summary>
        private object ReplyGate { get { return ((ClrController)_controller).ReplyGate; } }


        /// <summary>
        /// Default wait applied when a method's timeout argument is null. Values are capped and
        /// normalized by GetTimeoutForCall only at call time, so any TimeSpan can be stored here.
        /// </summary>
        public TimeSpan Timeout
        {
            get { return _timeout; }
            set
            {
                // Changing the default is refused while the session reports busy. HomeScanner,
                // HomeAxis and ReadHeadSeparation assign the field directly and so do not pass
                // through this check.
                if (_controller != null && _controller.Session.IsBusy)                
                    MError.Throw("CannotChangeTimeoutWhileBusy");
                
                _timeout = value;
            }
        }

        /// <summary>
        /// Picks the wait for one call: the caller's value if given, otherwise _timeout, then fits
        /// it to what WaitOne accepts. For example, null with the default TimeSpan.MaxValue becomes
        /// 2147483647 ms; 30 seconds stays 30 seconds; and -5 seconds becomes -1 ms, which WaitOne
        /// treats as an infinite wait.
        /// </summary>
        private TimeSpan GetTimeoutForCall(TimeSpan? timeout)
        {
            //If no timeout specified then use the default
            TimeSpan time = (timeout == null) ? _timeout : (TimeSpan)timeout;
            // WaitOne throws ArgumentOutOfRangeException for a TimeSpan above int.MaxValue
            // milliseconds, so this is the largest finite wait it will take.
            TimeSpan MaxWait = TimeSpan.FromMilliseconds(int.MaxValue);

            //Cap the timeout to the general Microsoft'ism of Int.MaxValue milliseconds or "Wait Forever" - whichever is LESS
            if (time > MaxWait) return MaxWait;

            //If timeout is less than 0 then override with Wait Forever
            if (time.TotalMilliseconds < 0) return TimeSpan.FromMilliseconds(-1);

            // Zero passes through unchanged and makes WaitOne test the event once without
            // blocking, so a zero timeout succeeds only if the reply has already been signalled.
            return time;
        }

        /// <summary>
        /// Fetches one configuration block by type and returns the parsed config. Its reply is
        /// handled by _controller_OnConfiguration, which accepts any configuration reply with a
        /// nonzero TransID rather than comparing it with _idActive.
        /// </summary>
        public Core.ICfgGeneric GetConfig(ConfigType type, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            // Busy guard shared by the command methods: a call already waiting keeps its id in
            // _idActive, and a second call would overwrite the shared reply fields it is about to
            // read.
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            // Subscribing before the command is sent means a reply raised as soon as the id is
            // stored cannot be missed.
            _controller.OnConfiguration += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrConfiguration>>(_controller_OnConfiguration);
            // A dropped connection sets _success false with CommError and signals _done, so the
            // wait ends at once instead of running to the timeout.
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetConfig(type, false, lockLR);
                // A negative return is a send failure rather than an id; the value itself is cast
                // to ClrError and thrown, with no wait.
                if (_idActive < 0) MError.Throw("GetConfigCallFailed", "error", (ClrError)_idActive);
                // Blocks until a reply or disconnect sets _done or the time from GetTimeoutForCall
                // runs out; the false argument tells WaitOne not to exit a synchronization context
                // first.
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _cfg;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    // On timeout the controller is told to stop all commands, so the one still
                    // running is ended before TxnTimeout is thrown. This is the controller's own
                    // StopAll, which is fired and not waited for, unlike this class's StopAll
                    // method.
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnConfiguration -= _controller_OnConfiguration;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                // Runs on success, error and timeout alike, so the next call passes the busy check
                // even after an exception.
                _idActive = -1;
            }
            // Needed because the compiler does not treat MError.Throw as ending the method.
            return null;
        }

        /// <summary>
        /// Sends a complete config block and waits for its acknowledgement. Nothing is returned,
        /// and the cached _cfg is left as it was, because the shared handler stores config data
        /// only from GET_CONFIGURATION replies.
        /// </summary>
        public void SetConfig(Core.ICfgGeneric cfg, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnConfiguration += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrConfiguration>>(_controller_OnConfiguration);
             _controller.Session.Connection.OnDisconnect += OnDisconnect;                
            try
            {
                lock (ReplyGate) _idActive = _controller.SetConfig(cfg, false, lockLR);
                if (_idActive < 0) MError.Throw("SetConfigCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    // Logs the id while it is still stored, since the finally block clears
                    // _idActive before the exception reaches the caller.
                    LogManager.GetLogger().DebugFormat("Timeout waiting for id {0}", _idActive);
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Shared by GetConfig and SetConfig. Any configuration reply with a nonzero TransID
        /// completes the wait, so the first such reply raised while subscribed decides the outcome;
        /// a TransID of 0 is passed over.
        /// </summary>
        private void _controller_OnConfiguration(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrConfiguration> e)
        {
            if (e.TransID != 0)
            {
                _success = e.Success;
                // A failed reply without an Error object still reports TxnError, so the thrown
                // exception carries a code either way.
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                // Only a successful GET_CONFIGURATION reply carries config data; after a SET reply
                // _cfg keeps its earlier value.
                if (_success && e.Txn.ClrCode == ClrCode.GET_CONFIGURATION)
                {
                    _cfg = e.Txn.ConfigData;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Lists the configuration types the controller knows. The result is the _cfgIDs field
        /// itself, so a later GetConfigIDs on this wrapper clears and refills the list a caller
        /// already holds.
        /// </summary>
        public List<Core.ConfigType> GetConfigIDs(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            // Cleared up front so a failed send or a timeout leaves no ids from an earlier call in
            // the shared list.
            _cfgIDs.Clear();
            _controller.OnConfigIds += new EventHandler<Controller.ClrEventArgsTxn<ITxnConfigIds>>(_controller_OnConfigIds);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetConfigIds(lockLR);
                if (_idActive < 0) MError.Throw("GetConfigIDsCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _cfgIDs;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    LogManager.GetLogger().DebugFormat("Timeout waiting for id {0}", _idActive);
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnConfigIds -= _controller_OnConfigIds;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
            _idActive = -1;
        }
            // Reached only if MError.Throw returns; it then hands back whatever the list holds.
            return _cfgIDs;
        }

        /// <summary>
        /// Like the configuration handler, it accepts any nonzero TransID. It rebuilds _cfgIDs from
        /// the reply's ConfigId entries, keeping only the Id of each entry.
        /// </summary>
        private void _controller_OnConfigIds(object sender, Controller.ClrEventArgsTxn<ITxnConfigIds> e)
        {
            if (e.TransID != 0)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                // Starts empty so a failed reply still empties the list: with Success false the
                // loop below adds nothing, and GetConfigIDs throws.
                List<ConfigId> l = new List<ConfigId>();
                if (_success && e.Txn.ClrCode == ClrCode.GET_CONFIG_IDS)
                {
                    l = e.Txn.ConfigIds;
                }
                // Cleared again here because the caller's Clear ran before the send; a reply
                // listing three entries leaves exactly three ids, not three added to older ones.
                _cfgIDs.Clear();
                foreach (var id in l)
                {
                    _cfgIDs.Add(id.Id);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Sends a stop-all and waits for its acknowledgement. It skips the busy check and uses
        /// _idStop, _doneStop and OnDisconnectStop, so it can run while another call on this
        /// wrapper is blocked without touching that call's id, flags or event.
        /// </summary>
        public void StopAll(TimeSpan? timeout = null)
        {
            _controller.OnStop += _controller_OnStop;
            _controller.Session.Connection.OnDisconnect += OnDisconnectStop;
            try
            {
                // The stop id goes into _idStop under the same gate as other commands, though
                // _controller_OnStop does not compare against it.
                lock (ReplyGate) _idStop = _controller.StopAll();
                if (_idStop < 0) MError.Throw("StopAllFailed", "error", (ClrError)_idStop);
                if (_doneStop.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_stopSuccess) return;
                    MError.Throw("TxnError", "error", _stopError);
                }
                else
                {
                    // No controller StopAll is issued on this timeout, since the command that
                    // timed out was itself the stop.
                    LogManager.GetLogger().DebugFormat("Timeout waiting for StopAll {0}", _idStop); 
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnStop -= _controller_OnStop;
                _controller.Session.Connection.OnDisconnect -= OnDisconnectStop;
                _idStop = -1;
            }
        }

        /// <summary>
        /// Completes StopAll on any stop event with a nonzero TransID, whichever command raised it.
        /// </summary>
        private void _controller_OnStop(object sender, Controller.ClrEventArgs e)
        {
            if (e.TransID != 0)
            {
                // Any stop reply with a nonzero TransID sets _stopSuccess to true. _stopError is
                // still written, but StopAll does not read it on that path.
                _stopSuccess = true; 
                _stopError = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _doneStop.Set();
            }
        }

        /// <summary>
        /// Disconnect counterpart for StopAll: it reports CommError and releases _doneStop, leaving
        /// _done and the main call's flags alone.
        /// </summary>
        private void OnDisconnectStop(object sender, EventArgs e)
        {
            _stopError = ClrError.CommError;
            _stopSuccess = false;
            _doneStop.Set();
        }

        /// <summary>
        /// Reads the current azimuth, elevation and range. The position handler stores the reply in
        /// _position, and that stored object is what is returned.
        /// </summary>
        public MathLib.AzElRange GetPosition(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnPosition += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Holding the gate matters here because _controller_OnPosition matches e.TransID
                // against _idActive. A reply handled before the assignment would see -1, be
                // ignored, and the call would end in TxnTimeout.
                lock (ReplyGate) _idActive = _controller.GetPosition(lockLR);
                if (_idActive < 0) MError.Throw("GetPositionCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _position;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Commands a move to aer and returns the position carried by the reply, not aer itself.
        /// </summary>
        public MathLib.AzElRange SetPosition(MathLib.AzElRange aer, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnPosition += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // The controller takes range, azimuth, elevation in that order, while the handler
                // builds AzElRange from azimuth, elevation, range; each order has to stay as
                // written or the axes are mixed up.
                lock (ReplyGate) _idActive = _controller.SetPosition(aer.Range, aer.Az, aer.El, lockLR);
                if (_idActive < 0) MError.Throw("SetPositionCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _position;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Moves to the given azimuth and elevation and only reports success; the reply's position
        /// still overwrites _position through the shared handler.
        /// </summary>
        public void MoveTo(double rAz, double rEl, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnPosition += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MoveTo(rAz, rEl, lockLR);
                if (_idActive < 0) MError.Throw("MoveToCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Shared by GetPosition, SetPosition, MoveTo and AutoFocus. All four subscribe it to
        /// OnPosition, so the id check is what ties a reply to the call waiting now.
        /// </summary>
        private void _controller_OnPosition(object sender, Controller.ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    // A failed reply leaves _position at its last good value, but the waiting
                    // method throws in that case instead of returning it.
                    _position = new MathLib.AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Returns only the current stage; the discards drop the limits carried by the same reply.
        /// </summary>
        public int GetFocusStage(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return GetFocusStage(out _, out _, timeout, lockLR);
        }

        /// <summary>
        /// Reads the focus stage position together with its limits from one reply. For example, a
        /// reply with current 500, min 0 and max 1000 returns 500 and sets min to 0 and max to
        /// 1000.
        /// </summary>
        public int GetFocusStage(out int min, out int max, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            // Out parameters must be assigned on every path, including the throwing ones, so both
            // start at 0 and are overwritten only on success.
            max = min = 0;
            _controller.OnFocusStage += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrFocusStage>>(_controller_OnFocusStage);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetFocusStage(lockLR);
                if (_idActive < 0) MError.Throw("GetFocusStageCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success)
                    {
                        min = _focusStageMin;
                        max = _focusStageMax;
                        return _focusStageCurrent;
                    }
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Moves the focus stage to focusValue and returns the current position reported in the
        /// reply, read from the same field GetFocusStage uses.
        /// </summary>
        public int SetFocusStage(int focusValue, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnFocusStage += _controller_OnFocusStage;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetFocusStage(focusValue, lockLR);
                if (_idActive < 0) MError.Throw("SetFocusStageCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _focusStageCurrent;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Selects which laser drives focus and returns the current focus stage from the reply. The
        /// OnActiveFocus event carries the same focus-stage transaction type, so
        /// _controller_OnFocusStage handles it as well.
        /// </summary>
        public int SetActiveFocus(LaserType laserType, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            //Build the callback listener
            _controller.OnActiveFocus += _controller_OnFocusStage;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Reset clears any signal left on _done by an earlier reply or disconnect, so the
                // wait below ends only for this command's reply or a disconnect during it.
                _done.Reset();
                //Fire off the command
                lock (ReplyGate) _idActive = _controller.SetActiveFocus(laserType, lockLR);

                //Check the result of the funciton
                if (_idActive < 0) MError.Throw("SetActiveFocusCallFailed", "error", (ClrError)_idActive);

                //Wait for result for X time
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    //Check if the result was positive
                    if (_success) return _focusStageCurrent;
                    else MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    //Timeout, so STOP
                    _controller.StopAll();

                    //Throw Timeout
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                //Cleanup
                _controller.OnActiveFocus -= _controller_OnFocusStage;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }

            //Should never get here
            return -1;
        }

        /// <summary>
        /// Reads the laser type used for focus, taken from the LaserType of the focus-stage reply;
        /// the stage numbers in that reply are stored as well.
        /// </summary>
        public Core.LaserType GetActiveFocus(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnActiveFocus += _controller_OnFocusStage;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetActiveFocus(lockLR);
                if (_idActive < 0) MError.Throw("GetActiveFocusCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _focusStageLaserType;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnActiveFocus -= _controller_OnFocusStage;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return default;
        }

        /// <summary>
        /// Serves GetFocusStage, SetFocusStage, SetActiveFocus and GetActiveFocus. On success it
        /// copies all four values from the reply, whichever call asked, and each caller then reads
        /// only the field it needs.
        /// </summary>
        private void _controller_OnFocusStage(object sender, Controller.ClrEventArgsTxn<ITxnClrFocusStage> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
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
        /// Plain tooling-ball measurement; the private overload does the work with findFocus false.
        /// </summary>
        public AzElRangeQuality MeasureToolingBall(double radius, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return MeasureToolingBall(radius, false, timeout, lockLR);
        }

        /// <summary>
        /// Same measurement sent as the controller's find-focus tooling-ball command.
        /// </summary>
        public AzElRangeQuality MeasureToolingBallFindFocus(double radius, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return MeasureToolingBall(radius, true, timeout, lockLR);
        }

        /// <summary>
        /// Sends one of the two tooling-ball commands and returns the point from
        /// _measurementPosition. Success also depends on the reply's quality, which the handler
        /// checks against 50.
        /// </summary>
        private AzElRangeQuality MeasureToolingBall(double radius, bool findFocus, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredToolingBall += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredToolingBall);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // findFocus only decides which controller command is sent; both kinds of reply
                // arrive through OnMeasuredToolingBall.
                lock (ReplyGate) _idActive = findFocus ? _controller.MeasureToolingBallFindFocus(radius, lockLR) : _controller.MeasureToolingBall(radius, lockLR);
                // The thrown error also carries a readable text that ErrorLookup derives from the
                // code.
                if (_idActive < 0) MError.Throw("MeasureToolingBallError", "error", (ClrError)_idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _measurementPosition;
                    MError.Throw("MeasureToolingBallError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Stores the point whenever the controller reports success, even when the quality test
        /// below then turns the call into a failure.
        /// </summary>
        private void _controller_OnMeasuredToolingBall(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                if (e.Success)
                {
                    _measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                }
                // Traced: quality 80 gives success, quality 30 gives failure, and quality exactly
                // 50 also fails because the test is strictly greater.
                _success = e.Success && e.Txn.Quality > 50; //Anything less than 50 is considered a failure...
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;

                // When the controller succeeded but quality is under 50, the quality value becomes
                // the error code, so quality 30 is thrown as (ClrError)30. At exactly 50 the error
                // stays the reply's own code or TxnError.
                if (e.Success && e.Txn.Quality < 50)
                {
                    _error = (ClrError)(int)e.Txn.Quality;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Full-surface measurement reduced to the first point and its quality, converted from the
        /// transaction the private MeasureSurface returns.
        /// </summary>
        public AzElRangeQuality MeasureSurface(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            var txn = MeasureSurface(TargetType.TargetSurfacefull, timeout, lockLR);
            return new AzElRangeQuality(txn.Range1, txn.Az1, txn.El1, txn.Quality);
        }

        /// <summary>
        /// Same full-surface target but returns the whole measurement transaction.
        /// </summary>
        public ITxnClrMeasure MeasureSurfaceFullData(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return MeasureSurface(TargetType.TargetSurfacefull, timeout, lockLR);            
        }

        /// <summary>
        /// Whole-transaction result for the TargetSurfaceOtherLOfull target type.
        /// </summary>
        public ITxnClrMeasure MeasureSurfaceOtherLOFullData(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return MeasureSurface(TargetType.TargetSurfaceOtherLOfull, timeout, lockLR);
        }

        /// <summary>
        /// Find-focus surface target, reduced to the first point like MeasureSurface.
        /// </summary>
        public AzElRangeQuality MeasureSurfaceFindFocus(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            var txn = MeasureSurface(TargetType.TargetSurfaceFindFocus, timeout, lockLR);
            return new AzElRangeQuality(txn.Range1, txn.Az1, txn.El1, txn.Quality);
        }

        /// <summary>
        /// Common path for every surface variant: sends MeasureSurfaceEx with the target type and
        /// returns the raw transaction stored by _controller_OnMeasuredSurface.
        /// </summary>
        private ITxnClrMeasure MeasureSurface(TargetType targType, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredSurface += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureSurfaceEx(targType, lockLR);
                if (_idActive < 0) MError.Throw("MeasureSurfaceError", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _measurement;
                    MError.Throw("MeasureSurfaceError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Stores the transaction only when the reply succeeded and carries one; _measurement is
        /// shared with the reference-arm and mirror handlers.
        /// </summary>
        private void _controller_OnMeasuredSurface(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success && e.Txn != null)
                {
                    _measurement = e.Txn;
                }                
                _done.Set();
            }
        }

        /// <summary>
        /// Searches around nominalLocation within the given box, stacking and point count and
        /// returns a two-point vector with quality. qualityThreshold defaults to 0 and is passed to
        /// the controller unchanged.
        /// </summary>
        public AzElRangeVectorQuality MeasureSurfacePointEnhanced(MathLib.AzElRange nominalLocation, double boxDimension, int stacking, int numPoints, double qualityThreshold = 0, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            // Surface-point replies arrive on the same OnMeasuredSurface event as plain surface
            // measurements, but this handler turns them into a vector instead of keeping the raw
            // transaction.
            _controller.OnMeasuredSurface += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurfacePointEnhanced);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Clears any signal left on _done so the wait below belongs to this command.
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.MeasureSurfacePointEnhanced(nominalLocation.Range, nominalLocation.Az, nominalLocation.El, boxDimension, stacking, numPoints, qualityThreshold, lockLR);
                if (_idActive < 0) MError.Throw("MeasureSurfacePointEnhanced", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _measurementVector;
                    MError.Throw("MeasureSurfacePointEnhancedError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Matched by id like the other handlers, so a plain surface reply for a different id does
        /// not complete this call.
        /// </summary>
        private void _controller_OnMeasuredSurfacePointEnhanced(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    // Both points are built as AzElRange in azimuth, elevation, range order,
                    // followed by the overall quality.
                    _measurementVector = new AzElRangeVectorQuality(new MathLib.AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1), new MathLib.AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2), e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Single reference-arm measurement without a lock.
        /// </summary>
        public AzElRangeQuality MeasureReferenceArm()
        {
            return MeasureReferenceArm(null);
        }

        /// <summary>
        /// Single reference-arm measurement. It has no timeout parameter and waits for the _timeout
        /// default, capped by GetTimeoutForCall.
        /// </summary>
        public AzElRangeQuality MeasureReferenceArm(ILRLock lockLR)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredReferenceArm += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredReferenceArm);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureReferenceArm(lockLR);
                if (_idActive < 0) MError.Throw("MeasureSurfaceError", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(_timeout), false))
                {
                    // The raw transaction saved by OnMeasuredReferenceArm is unpacked into range,
                    // azimuth, elevation and quality.
                    if (_success) return new AzElRangeQuality(_measurement.Range1, _measurement.Az1, _measurement.El1, _measurement.Quality);
                    MError.Throw("MeasureSurfaceError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    // This timeout is thrown with the message key only, without an error code.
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
        /// Group of count reference-arm measurements without a lock.
        /// </summary>
        public List<AzElRangeQuality> MeasureReferenceArmGroup(int count)
        {
            return MeasureReferenceArmGroup(count, null);
        }

        /// <summary>
        /// Queues count reference-arm measurements as one controller group and returns their points
        /// in the order the replies arrived. Only the EndGroup id is kept: OnGroupDone ends the
        /// wait for that id, while OnMeasuredReferenceArmGroup collects each measurement along the
        /// way.
        /// </summary>
        public List<AzElRangeQuality> MeasureReferenceArmGroup(int count, ILRLock lockLR)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            _controller.OnMeasuredReferenceArm += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrMeasure>>(OnMeasuredReferenceArmGroup);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            _controller.OnGroupDone += new EventHandler<Controller.ClrEventArgs>(OnGroupDone);
            try
            {
                // Emptied first so points from an earlier group cannot leak into this result.
                _measurementList.Clear();

                //Create Group...
                _controller.StartGroup(lockLR);

                // Each MeasureReferenceArm return value is dropped; individual replies are
                // collected, not matched by id. With count 0 the group holds no measurements, and
                // a successful finish returns an empty list.
                for (int i = 0; i < count; i++)
                {
                    _controller.MeasureReferenceArm(lockLR);
                }

                // The group's overall id is the one stored and waited on, under the gate so
                // OnGroupDone can match it.
                lock (ReplyGate) _idActive = _controller.EndGroup(lockLR);

                if (_idActive < 0) MError.Throw("MeasureSurfaceError", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                // The wait covers the whole group, so the _timeout default has to allow for all
                // count measurements together.
                if (_done.WaitOne(GetTimeoutForCall(_timeout), false))
                {
                    List<AzElRangeQuality> retVal = new List<AzElRangeQuality>();

                    // _success is whatever OnGroupDone wrote last, since each arm reply also
                    // overwrites it before the group finishes.
                    if (_success)
                    {
                        //Convert from the internal DTO object to the external object.  
                        foreach (ITxnClrMeasure mes in _measurementList)
                        {
                            retVal.Add(new AzElRangeQuality(mes.Range1, mes.Az1, mes.El1, mes.Quality));
                        }

                        //Clear the list of measurements...
                        _measurementList.Clear();

                        //Return the new list...
                        return retVal;
                    }
                    MError.Throw("MeasureSurfaceError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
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
                _controller.OnGroupDone -= OnGroupDone;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Single-measurement handler; keeps the raw transaction for MeasureReferenceArm to unpack.
        /// </summary>
        private void OnMeasuredReferenceArm(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success && e.Txn != null)
                {
                    _measurement = e.Txn;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// No TransID test and no _done.Set: every reference-arm reply raised while subscribed is
        /// added, and only OnGroupDone ends the wait. A failed reply adds nothing and sets _success
        /// false until OnGroupDone overwrites it.
        /// </summary>
        private void OnMeasuredReferenceArmGroup(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            _success = e.Success;
            _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
            if (_success && e.Txn != null)
            {
                _measurementList.Add(e.Txn);
            }
        }

        /// <summary>
        /// Ends the group wait when the done event carries the EndGroup id; its Success and Error
        /// decide whether MeasureReferenceArmGroup returns the list or throws.
        /// </summary>
        private void OnGroupDone(object sender, Controller.ClrEventArgs e)
        {
            //Our group was aborted, or certain we had a failure
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _done.Set();
            }
        }



        /// <summary>
        /// Searches between start and end for an edge and returns the point found with its quality;
        /// tolerance, clearance zone, stacking and iteration limit go to the controller as given.
        /// </summary>
        public AzElRangeQuality MeasureEdgeSearch(MathLib.AzElRange start, MathLib.AzElRange end, double tolerance, double clearanceZone, int stacking, int maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            _controller.OnMeasuredEdgeSearch += new EventHandler<Controller.ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredEdgeSearch);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                // Both points are sent flattened to range, azimuth, elevation, start first.
                lock (ReplyGate) _idActive = _controller.MeasureEdgeSearch(start.Range, start.Az, start.El, end.Range, end.Az, end.El, tolerance, clearanceZone, stacking, maxIterations, lockLR);
                if (_idActive < 0) MError.Throw("MeasureEdgeSearch", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    // The result comes through _measurementPosition, the field shared with the
                    // tooling-ball and retro-reflector handlers.
                    if (_success) return _measurementPosition;
                    MError.Throw("MeasureSurfacePointEnhancedError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Unpacks the first point of the reply into range, azimuth, elevation and quality, in the
        /// AzElRangeQuality order that puts range first.
        /// </summary>
        private void _controller_OnMeasuredEdgeSearch(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    _measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Measures a retro-reflector of the given radius, telling the controller whether it is
        /// spherical, and returns the point found.
        /// </summary>
        public AzElRangeQuality MeasureRetroReflector(double radius, bool isSpherical, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            // The handler takes the retro-reflector transaction type rather than the general
            // measure type, matching what this event raises.
            _controller.OnMeasuredRetroreflector += _controller_OnMeasuredRetroReflector;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.MeasureRetroReflector(radius, isSpherical, lockLR);
                if (_idActive < 0) MError.Throw("MeasureRetroReflectorError", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _measurementPosition;
                    MError.Throw("MeasureSurfaceError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Stores the point only when the reply succeeded and carries a transaction.
        /// </summary>
        private void _controller_OnMeasuredRetroReflector(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrMeasureRetroReflector> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success && e.Txn != null)
                {
                    _measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Passing both nulls explicitly selects the two-parameter overload below; a bare call here
        /// would bind back to this method.
        /// </summary>
        public ITxnClrMeasure MeasureMirror()
        {
            return MeasureMirror(null, null);
        }

        /// <summary>
        /// Measures a mirror and returns the raw measurement transaction saved by the handler.
        /// </summary>
        public ITxnClrMeasure MeasureMirror(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredMirror += _controller_OnMeasuredMirror;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureMirror(lockLR);
                if (_idActive < 0) MError.Throw("MeasureMirrorCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _measurement;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Keeps the raw transaction in the shared _measurement field on success.
        /// </summary>
        private void _controller_OnMeasuredMirror(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    _measurement = e.Txn;
                }
                _done.Set();
            }
        }


        /// <summary>
        /// Overload without a quality threshold; it forwards 0.
        /// </summary>
        public AzElRangeVectorQuality MeasurePVI(Core.AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            return MeasurePVI(vec, rBoxDimension, nStacking, nNumScanPts, 0, timeout, lockLR);
        }

        /// <summary>
        /// Measures a vector between the two points of vec within a search box and returns both
        /// measured points with their quality.
        /// </summary>
        public AzElRangeVectorQuality MeasurePVI(Core.AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts, double rQualityThreshold, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredPVI += _controller_OnMeasuredPVI;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // vec.Point and vec.Point2 are each sent as range, azimuth, elevation.
                lock (ReplyGate) _idActive = _controller.MeasurePVI(vec.Point.Range, vec.Point.Az, vec.Point.El, vec.Point2.Range, vec.Point2.Az, vec.Point2.El, rBoxDimension, nStacking, nNumScanPts, rQualityThreshold, lockLR);
                if (_idActive < 0) MError.Throw("MeasurePVICallFailed", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _measurementVector;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Builds the same vector shape as the surface-point handler: first point, second point,
        /// quality.
        /// </summary>
        private void _controller_OnMeasuredPVI(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    _measurementVector = new AzElRangeVectorQuality(new MathLib.AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1),
                                                                    new MathLib.AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2),
                                                                    e.Txn.Quality);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Fits a sphere around nomCenterPoint. radius goes in as the nominal value and comes back
        /// as the fitted radius only on success; on any failure the caller's variable keeps its
        /// input.
        /// </summary>
        public AzElRangeQuality MeasureSphereFit(MathLib.AzElRange nomCenterPoint, ref double radius, int stacking = 0, double qualityThreshold = 0.0000, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredSphereFit += OnMeasuredSphereFit;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // The center point is passed as an AzElRange object here, unlike the flattened
                // points of other measurements.
                lock (ReplyGate) _idActive = _controller.MeasureSphereFit(nomCenterPoint, radius, stacking, qualityThreshold, lockLR);
                if (_idActive < 0) MError.Throw("MeasureSphereFitCallFailed", "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success)
                    {
                        radius = _radius;
                        return _measurementPosition;
                    }
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnMeasuredSphereFit -= OnMeasuredSphereFit;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Stores the center as an AzElRange with quality plus the fitted radius; MeasureSphereFit
        /// reads both only on success.
        /// </summary>
        private void OnMeasuredSphereFit(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasureSphereFit> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    _measurementPosition = new AzElRangeQuality(new MathLib.AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1), e.Txn.Quality);
                    _radius = e.Txn.Radius;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Measures a trihedral target and returns a frame: position, three angles and a quality.
        /// </summary>
        public FrameQuality MeasureTrihedral(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredTrihedral += _controller_OnMeasuredTrihedral;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.MeasureTrihedral(lockLR);
                if (_idActive < 0) MError.Throw("MeasureTrihedralError", "error", (ClrError)_idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _measurementFrame;
                    MError.Throw("MeasureTrihedralError", "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Stores the frame when the controller reports success, then applies the same strict
        /// quality threshold as the tooling ball.
        /// </summary>
        private void _controller_OnMeasuredTrihedral(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrMeasureTrihedral> e)
        {
            if (e.TransID == _idActive)
            {
                if (e.Success)
                {
                    _measurementFrame = new FrameQuality(e.Txn.Az, e.Txn.El, e.Txn.Range, e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma, e.Txn.Quality);
                }
                // Quality of 50 or less fails with the reply's own error code or TxnError; unlike
                // the tooling-ball handler, the quality is not turned into an error code.
                _success = e.Success && e.Txn.Quality > 50; //Anything less than 50 is considered a failure...
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Measures a tooling ball at loc with the given range offset and sample size and returns
        /// the combined point. When data is given, the reply's sample points are appended to it
        /// without clearing, so earlier entries stay.
        /// </summary>
        public AzElRangeQuality MeasureToolingBallDefocus(MathLib.AzElRange loc, double rangeOffset, uint sampleSize = 0, List<AzElRangeQuality> data = null, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnMeasuredToolingBallDefocus += OnMeasuredToolingBallDefocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // sampleSize defaults to 0 and is passed to the controller unchanged.
                lock (ReplyGate) _idActive = _controller.MeasureToolingBallDefocus(loc, rangeOffset, sampleSize, lockLR);
                // Messages in this method come from the Resources class rather than string keys.
                if (_idActive < 0) MError.Throw(Resources.MeasureToolingBallDefocusError, "error", (ClrError)_idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive));
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success)
                    {
                        if (data != null) data.AddRange(_measurementData);
                        return _measurementPosition;
                    }
                    MError.Throw(Resources.MeasureToolingBallDefocusError, "error", _error, "errorstr", ErrorLookup.ErrorToString(_error));
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw(Resources.TxnTimeout, "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnMeasuredToolingBallDefocus -= OnMeasuredToolingBallDefocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Copies the combined point and builds a fresh _measurementData from the reply's Data, so
        /// the caller's AddRange receives only this call's samples.
        /// </summary>
        private void OnMeasuredToolingBallDefocus(object sender, Controller.ClrEventArgsTxn<ITxnClrMeasureToolingBallDefocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success && e.Txn != null)
                {
                    this._measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                    this._measurementData = new List<AzElRangeQuality>();
                    _measurementData.AddRange(e.Txn.Data);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Returns the scanner information transaction as received.
        /// </summary>
        public ITxnClrScannerInfo GetScannerInfo(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnScannerInfo += _controller_OnScannerInfo;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetScannerInfo(lockLR);
                if (_idActive < 0) MError.Throw("GetScannerInfoCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _scannerInfo;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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

        /// <summary>
        /// Keeps the transaction only on success; a failure leaves the last stored info, which the
        /// caller does not return.
        /// </summary>
        private void _controller_OnScannerInfo(object sender, Controller.ClrEventArgsTxn<ITxnClrScannerInfo> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _scannerInfo = e.Txn;
                _done.Set();
            }
        }

        /// <summary>
        /// Switches the amplifier of one axis on or off; only success or failure comes back.
        /// </summary>
        public void SetAmplifier(AxisType axis, bool on, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnSetAmplifier += new EventHandler<Controller.ClrEventArgsTxn<Comm.ITxnClrSetAmp>>(_controller_OnSetAmplifier);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetAmplifier(axis, on, lockLR);
                if (_idActive < 0) MError.Throw("SetAmplifierCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnSetAmplifier -= _controller_OnSetAmplifier;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Only success and error are read; the transaction itself is not kept.
        /// </summary>
        private void _controller_OnSetAmplifier(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrSetAmp> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Reads environment values. On firmware with a major version below 8 it first runs
        /// GetExtProbes as a complete call of its own, so the whole call can wait up to twice the
        /// timeout.
        /// </summary>
        public Comm.ITxnClrEnvironment GetEnvironment(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            // If firmware is older than RevB, get scanner id to set up sigProc class.
            if (_controller.Session.FirmwareVersion.Major < 8)
            {
                // The probe result is not used here, though the call refreshes _extProbes. It has
                // finished and reset _idActive to -1 before the environment command is sent, so
                // the two calls do not collide on the busy check.
                GetExtProbes(timeout, lockLR);
            }

            _controller.OnEnvironment += new EventHandler<Controller.ClrEventArgsTxn<Comm.ITxnClrEnvironment>>(_controller_OnEnvironment);
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetEnvironment(lockLR);
                if (_idActive < 0) MError.Throw("GetEnvironmentCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _environment;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Reads the external probe data; GetEnvironment also calls it on older firmware.
        /// </summary>
        public Comm.ITxnClrExtProbes GetExtProbes(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnExtProbes += _controller_OnExtProbes;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetExtProbes(lockLR);
                if (_idActive < 0) MError.Throw("GetExtProbesCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _extProbes;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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

        /// <summary>
        /// Stores the probe transaction on success for GetExtProbes to return.
        /// </summary>
        private void _controller_OnExtProbes(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrExtProbes> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _extProbes = e.Txn;
                _done.Set();
            }
        }

        /// <summary>
        /// Overrides the temperature and humidity values. The reply is an environment transaction,
        /// stored in _environment on success though this method returns nothing.
        /// </summary>
        public void SetHygroClipOverride(double temperature, double humidity, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnSetHygroClipOverride += _controller_OnHygroclipOverride;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetHygroClipOverride(temperature, humidity, lockLR);
                if (_idActive < 0) MError.Throw("SetHygroClipOverrideCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnSetHygroClipOverride -= _controller_OnHygroclipOverride;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Same body as _controller_OnEnvironment but subscribed to the override event; both write
        /// _environment.
        /// </summary>
        private void _controller_OnHygroclipOverride(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrEnvironment> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _environment = e.Txn;
                _done.Set();
            }
        }

        /// <summary>
        /// Keeps the environment transaction on success for GetEnvironment to return.
        /// </summary>
        private void _controller_OnEnvironment(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrEnvironment> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _environment = e.Txn;
                _done.Set();
            }
        }

        /// <summary>
        /// Reads the signal-processing settings as a transaction.
        /// </summary>
        public Comm.ITxnClrSigProc GetSigProc(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnSigProc += _controller_OnSigProc;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetSigProc(lockLR);
                if (_idActive < 0) MError.Throw("GetSigProcCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _sigProc;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Writes sigProc and returns the settings carried by the reply, through the handler shared
        /// with GetSigProc.
        /// </summary>
        public Comm.ITxnClrSigProc SetSigProc(Comm.ITxnClrSigProc sigProc, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnSigProc += _controller_OnSigProc;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetSigProc(sigProc, lockLR);
                if (_idActive < 0) MError.Throw("SetSigProcCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _sigProc;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Shared by GetSigProc and SetSigProc; each stores the reply's settings on success.
        /// </summary>
        private void _controller_OnSigProc(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrSigProc> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _sigProc = e.Txn;
                _done.Set();
            }
        }

        /// <summary>
        /// Returns the focus limits as a two-element array, minimum first.
        /// </summary>
        public double[] GetFocusLimits(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnFocusLimits += _controller_OnFocusLimits;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.GetFocusLimits(lockLR);
                if (_idActive < 0) MError.Throw("GetFocusLimitsCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    // Index 0 is MinLimit and index 1 is MaxLimit, the same order SetFocusLimits
                    // returns.
                    if (_success) return new double[2] { _focusLimits.MinLimit, _focusLimits.MaxLimit };
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Sends new limits and returns the limits from the reply in the same [min, max] form.
        /// </summary>
        public double[] SetFocusLimits(double min, double max, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnFocusLimits += _controller_OnFocusLimits;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetFocusLimits(min, max, lockLR);
                if (_idActive < 0) MError.Throw("SetFocusLimitsCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return new double[2] { _focusLimits.MinLimit, _focusLimits.MaxLimit };
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Shared by GetFocusLimits and SetFocusLimits; the stored transaction is only read on
        /// success.
        /// </summary>
        private void _controller_OnFocusLimits(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrFocusLimits> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _focusLimits = e.Txn;
                _done.Set();
            }
        }

        /// <summary>
        /// Reads the red laser intensity as an int.
        /// </summary>
        public int GetRedLaserIntensity(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnRedLaserIntensity += _controller_OnRedLaserIntensity;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Clears any leftover signal so only this command's reply or a disconnect ends the
                // wait.
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.GetRedLaserIntensity(lockLR);
                if (_idActive < 0) MError.Throw("SetRedLaserIntensity", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _redLaserIntensity;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Sets the red laser intensity; the handler still stores the intensity echoed in the
        /// reply.
        /// </summary>
        public void SetRedLaserIntensity(int intensity, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnRedLaserIntensity += _controller_OnRedLaserIntensity;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.SetRedLaserIntensity(intensity, lockLR);
                if (_idActive < 0) MError.Throw("SetRedLaserIntensity", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Shared by the get and set intensity calls; the set call ignores the stored value.
        /// </summary>
        private void _controller_OnRedLaserIntensity(object sender, Controller.ClrEventArgsTxn<Comm.ITxnLaserIntensity> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _redLaserIntensity = e.Txn.Intensity;
                _done.Set();
            }
        }

        /// <summary>
        /// Turns red-laser focus on or off; only success or failure comes back.
        /// </summary>
        public void EnableRedLaserFocus(bool enable, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnEnableRedLaserFocus += _controller_OnEnableRedLaserFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.EnableRedLaserFocus(enable, lockLR);                
                if (_idActive < 0) MError.Throw("EnableRedLaserFocus", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnEnableRedLaserFocus -= _controller_OnEnableRedLaserFocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Only success and error are read from this reply.
        /// </summary>
        private void _controller_OnEnableRedLaserFocus(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrEnableRedLaserFocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Runs autofocus and returns the position reported in the reply, handled by the shared
        /// position handler.
        /// </summary>
        public MathLib.AzElRange AutoFocus(TimeSpan? timeout = null, Comm.ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnPosition += _controller_OnPosition;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.AutoFocus(lockLR);
                if (_idActive < 0) MError.Throw("AutoFocusCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    // The result is wrapped in a new AzElRange built from _position rather than
                    // returned as the field itself.
                    if (_success) return new MathLib.AzElRange(_position);
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Reads the camera focus value.
        /// </summary>
        public double GetCameraFocus(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnCameraFocus += _controller_OnCameraFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.GetCameraFocus(lockLR);
                if (_idActive < 0) MError.Throw("GetCameraFocus", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _cameraFocus;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Sets the camera focus; the value in the reply lands in _cameraFocus through the shared
        /// handler.
        /// </summary>
        public void SetCameraFocus(double cameraFocus, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnCameraFocus += _controller_OnCameraFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                lock (ReplyGate) _idActive = _controller.SetCameraFocus(cameraFocus, lockLR);
                if (_idActive < 0) MError.Throw("GetCameraFocus", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Shared by GetCameraFocus and SetCameraFocus; only the get call returns the stored value.
        /// </summary>
        private void _controller_OnCameraFocus(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrCameraFocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success) _cameraFocus = e.Txn.CameraFocus;
                _done.Set();
            }
        }

        /// <summary>
        /// Overload without a timeout; it forwards null so the _timeout default applies.
        /// </summary>
        public void SetCameraAutoFocusEnabled(bool enabled, ILRLock lockLR = null)
        {
            SetCameraAutoFocusEnabled(enabled, null, lockLR);
        }

        /// <summary>
        /// Enables or disables camera autofocus; no value comes back.
        /// </summary>
        public void SetCameraAutoFocusEnabled(bool enabled, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            _controller.OnCameraAutoFocusEnable += _controller_OnCameraAutoFocus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.SetCameraAutoFocusEnable(enabled, lockLR);
                if (_idActive < 0) MError.Throw("SetCameraAutoFocusEnable", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _controller.OnCameraAutoFocusEnable -= _controller_OnCameraAutoFocus;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Only success and error are read from this reply.
        /// </summary>
        private void _controller_OnCameraAutoFocus(object sender, Controller.ClrEventArgsTxn<Comm.ITxnClrCameraAutoFocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Overload without timeout or lock; both become null.
        /// </summary>
        public void GetLinearizationSettings(out string goalDeviation, out string inToleranceIterations, out string maxIterations)
        {
            GetLinearizationSettings(out goalDeviation, out inToleranceIterations, out maxIterations, null);
        }

        /// <summary>
        /// Reads three linearization values as strings from the ScannerMotionControl config block,
        /// at the cost of one GetConfig transaction.
        /// </summary>
        public void GetLinearizationSettings(out string goalDeviation, out string inToleranceIterations, out string maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            ICfgGeneric cfg = GetConfig(ConfigType.ScannerMotionControl, timeout, lockLR); //01010
            goalDeviation = cfg["Linearization", "ErrorCriterion"];
            inToleranceIterations = cfg["Linearization", "InTolIterations"];
            maxIterations = cfg["Linearization", "MaxIterations"];
        }

        /// <summary>
        /// Reads the current linearization values and sends the whole block back with all three new
        /// strings only when at least one differs numerically. For example, with MaxIterations
        /// currently 20 and the other two unchanged, requesting 20 sends nothing, while 25 sends
        /// the full block.
        /// </summary>
        public void SetLinearizationSettings(string goalDeviation, string inToleranceIterations, string maxIterations, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            ICfgGeneric cfg = GetConfig(ConfigType.ScannerMotionControl, timeout, lockLR); //01010

            // Parse failures throw from float.Parse or Int32.Parse before any config is sent back.
            float currentGoalDeviation = float.Parse(cfg["Linearization", "ErrorCriterion"], CultureInfo.InvariantCulture);
            int currentInToleranceIterations = Int32.Parse(cfg["Linearization", "InTolIterations"]);
            int currentMaxIterations = Int32.Parse(cfg["Linearization", "MaxIterations"]);

            bool configChange = false;

            // Only the goal deviation is parsed with the invariant culture; the two counts use the
            // current culture and are compared as float against the stored ints.
            if (currentGoalDeviation != float.Parse(goalDeviation, CultureInfo.InvariantCulture)) configChange = true;
            if (currentInToleranceIterations != float.Parse(inToleranceIterations)) configChange = true;
            if (currentMaxIterations != float.Parse(maxIterations)) configChange = true;

            // Comparing numbers rather than strings means "0.5" and "0.50" count as equal, so
            // formatting alone does not trigger a write.
            if (configChange)
            {
                // The caller's strings are stored as given, so their formatting is what the
                // controller receives.
                cfg["Linearization", "ErrorCriterion"] = goalDeviation;
                cfg["Linearization", "InTolIterations"] = inToleranceIterations;
                cfg["Linearization", "MaxIterations"] = maxIterations;
                SetConfig(cfg, timeout, lockLR);
            }
        }

        /// <summary>
        /// Homes the whole scanner. While it runs, _timeout is raised to 180000 ms, which
        /// GetTimeoutForCall uses only when timeout is null: HomeScanner() waits up to 3 minutes,
        /// while HomeScanner(TimeSpan.FromSeconds(10)) waits 10 seconds.
        /// </summary>
        public void HomeScanner(TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            // Saved before the change and put back in finally, so the caller's default survives
            // success, error and timeout.
            TimeSpan prevTimeout = _timeout;
            _timeout = TimeSpan.FromMilliseconds(180000);   //3 minute timeout
            _controller.OnHomed += _controller_OnHomed;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.HomeScanner(lockLR);
                if (_idActive < 0) MError.Throw("HomeScannerCallFailed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    // Success returns nothing; only a failed reply throws.
                    if (!_success)
                        MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
                }
            }
            finally
            {
                _timeout = prevTimeout;
                _controller.OnHomed -= _controller_OnHomed;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Only success and error are read from the homed event.
        /// </summary>
        private void _controller_OnHomed(object sender, Controller.ClrEventArgs e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Homes one axis with the same temporary 180000 ms default and restore as HomeScanner.
        /// </summary>
        public void HomeAxis(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            TimeSpan prevTimeout = _timeout;
            _timeout = TimeSpan.FromMilliseconds(180000);   //3 minute timeout
            _controller.OnHomedAxis += OnHomedAxis;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.HomeAxis(axis, lockLR);
                if (_idActive < 0) MError.Throw("HomeAxisCallFailed", "ret", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (!_success)
                        MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _timeout = prevTimeout;
                _controller.OnHomedAxis -= OnHomedAxis;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
        }

        /// <summary>
        /// Matched by id like the other handlers; only success and error are read.
        /// </summary>
        private void OnHomedAxis(object sender, Controller.ClrEventArgs e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                _done.Set();
            }
        }

        /// <summary>
        /// Reads the read-head separation of one axis as an unsigned value, using a temporary 60000
        /// ms default when timeout is null and restoring the old default afterwards.
        /// </summary>
        public uint ReadHeadSeparation(AxisType axis, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);
            TimeSpan prevTimeout = _timeout;
            _timeout = TimeSpan.FromMilliseconds(60000);   //60.0 seconds timeout            
            _controller.OnReadHeadSeparation += OnReadHeadSeparation;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                lock (ReplyGate) _idActive = _controller.ReadHeadSeparation(axis, lockLR);
                if (_idActive < 0) MError.Throw("ReadHeadSeparationCallFailed", "ret", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _readHeadSeparation;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _timeout = prevTimeout;
                _controller.OnReadHeadSeparation -= OnReadHeadSeparation;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return 0;
        }

        private void OnReadHeadSeparation(object sender, Controller.ClrEventArgsTxn<ITxnClrReadHeadSeparation> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                // Separation is copied even from a failed reply, but ReadHeadSeparation returns it
                // only on success.
                _readHeadSeparation = e.Txn.Separation;
                _done.Set();
            }
        }

        /// <summary>
        /// Disconnect handler for every call except StopAll. It does not check _idActive, so any
        /// disconnect while subscribed ends the current wait, and the method then throws TxnError
        /// carrying CommError.
        /// </summary>
        private void OnDisconnect(object sender, EventArgs e)
        {
            _error = ClrError.CommError;
            _success = false;
            _done.Set();
        }

        /// <summary>
        /// Sends a JSON text and collects every JSON reply to it. Update messages are appended by
        /// _controller_OnClrUpdateJson, and the final reply, matched by id, adds its text and ends
        /// the wait; the returned array keeps arrival order.
        /// </summary>
        public string[] SendJson(string json, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            _controller.OnClrJson += _controller_OnClrJson;
            // Updates are subscribed together with the final reply so that none raised before the
            // final one are missed.
            _controller.OnClrUpdateJson += _controller_OnClrUpdateJson;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                // A new list for each call, so text from an earlier SendJson cannot appear in this
                // result.
                _responseJson = new List<string>();
                lock (ReplyGate) _idActive = _controller.SendJson(json, lockLR);
                if (_idActive < 0) MError.Throw("SendJson Call Failed", "ret", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    // For example, two updates followed by a final reply give a three-element
                    // array with the updates first.
                    if (_success) return _responseJson.ToArray();
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _controller.OnClrJson -= _controller_OnClrJson;
                _controller.OnClrUpdateJson -= _controller_OnClrUpdateJson;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// The final reply: its text is appended last and it alone sets _done, so its Success
        /// decides the outcome.
        /// </summary>
        private void _controller_OnClrJson(object sender, Controller.ClrEventArgsTxn<ITxnClrJson> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    _responseJson.Add(e.Txn.Json);
                }
                _done.Set();
            }
        }

        /// <summary>
        /// No TransID test and no _done.Set: every update raised while subscribed is appended, and
        /// a failed update sets _success false until the final reply overwrites it.
        /// </summary>
        private void _controller_OnClrUpdateJson(object sender, Controller.ClrEventArgsTxn<ITxnClrJson> e)
        {
            _success = e.Success;
            _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
            if (_success)
            {
                _responseJson.Add(e.Txn.Json);
            }
        }

        /// <summary>
        /// Sends a JsonCommand and returns the reply parsed back into a JsonCommand.
        /// </summary>
        public JsonCommand SendMCMDBCommand(JsonCommand command, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            _controller.OnMCMDBCommand += _controller_OnMCMDBCommand;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                // Pre-created so the handler's catch block has a command to record a parse error
                // on.
                _responseMCMDBCommand = new JsonCommand();
                lock (ReplyGate) _idActive = _controller.SendMCMDBCommand(command, lockLR);
                if (_idActive < 0) MError.Throw("SendMCMDBCommand Call Failed", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _responseMCMDBCommand;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _controller.OnMCMDBCommand -= _controller_OnMCMDBCommand;
                _controller.Session.Connection.OnDisconnect -= OnDisconnect;
                _idActive = -1;
            }
            return null;
        }

        /// <summary>
        /// Parses the reply's JSON into _responseMCMDBCommand. A parse exception is caught and
        /// logged, and its message is put on the command with Success false while _success stays
        /// true, so the caller receives that command instead of an exception.
        /// </summary>
        private void _controller_OnMCMDBCommand(object sender, Controller.ClrEventArgsTxn<ITxnClrJson> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    try
                    {
                        _responseMCMDBCommand = JsonCommand.FromJson(e.Txn.Json);
                    }
                    catch (Exception ex)
                    {
                        // The pre-created empty command is the one that receives this error text,
                        // since FromJson did not complete.
                        _responseMCMDBCommand.Error = string.Format("Error deserializing MCMDBCommand from json: {0}", ex.Message);
                        _responseMCMDBCommand.Success = false;
                        _log.ErrorFormat("Error deserializing MCMDBCommand from json: {0}", ex.Message);
                        ExceptionHelper.Dismiss(ex);
                    }
                }
                _done.Set();
            }
        }


        /// <summary>
        /// Sends a JSON text to the camera and returns the single JSON reply text.
        /// </summary>
        public string SendCameraJson(string json, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            _controller.OnClrCameraJson += _controller_OnClrCameraJson;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                // Cleared to null first; the handler replaces it only on a successful reply.
                _cameraJsonResponse = null;
                _done.Reset();
                _responseJson = new List<string>();
                lock (ReplyGate) _idActive = _controller.SendCameraJson(json, lockLR);
                if (_idActive < 0) MError.Throw("SendJson Call Failed", "ret", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _cameraJsonResponse;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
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
        /// Stores the reply's JSON text on success and ends the wait.
        /// </summary>
        private void _controller_OnClrCameraJson(object sender, Controller.ClrEventArgsTxn<ITxnClrJson> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = e.Error == null ? ClrError.TxnError : e.Error.ErrorCode;
                if (_success)
                {
                    _cameraJsonResponse = e.Txn.Json;
                }
                _done.Set();
            }
        }

        /// <summary>
        /// Reads the status of the fans selected by which and returns the transaction as received.
        /// </summary>
        public ITxnClrFanStatus GetFanStatus(SystemFan which = (SystemFan)0xffff, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            _controller.OnClrFanStatus += _controller_OnFanStatus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                // Cleared before sending so no status from an earlier call remains in the field.
                _fanStatus = null;
                lock (ReplyGate) _idActive = _controller.GetFanStatus(which, lockLR);
                if (_idActive < 0) MError.Throw("GetFanStatus", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _fanStatus;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Requests desiredStatus for the fans in which and returns the status transaction from the
        /// reply.
        /// </summary>
        public ITxnClrFanStatus SetFanStatus(SystemFan which, SystemFan desiredStatus, TimeSpan? timeout = null, ILRLock lockLR = null)
        {
            if (_idActive != -1) MError.Throw(null, "error", ClrError.ControllerBusy);

            _controller.OnClrFanStatus += _controller_OnFanStatus;
            _controller.Session.Connection.OnDisconnect += OnDisconnect;
            try
            {
                _done.Reset();
                _fanStatus = null;
                lock (ReplyGate) _idActive = _controller.SetFanStatus(which, desiredStatus, lockLR);
                if (_idActive < 0) MError.Throw("GetFanStatus", "error", (ClrError)_idActive);
                if (_done.WaitOne(GetTimeoutForCall(timeout), false))
                {
                    if (_success) return _fanStatus;
                    MError.Throw("TxnError", "error", _error);
                }
                else
                {
                    _controller.StopAll();
                    MError.Throw("TxnTimeout", "error", ClrError.TxnTimeout);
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
        /// Shared by GetFanStatus and SetFanStatus.
        /// </summary>
        private void _controller_OnFanStatus(object sender, Controller.ClrEventArgsTxn<ITxnClrFanStatus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                // Same fallback as the other handlers, written with the null-conditional operator:
                // a missing Error yields TxnError.
                _error = e.Error?.ErrorCode ?? ClrError.TxnError;
                if (_success) _fanStatus = e.Txn;
                _done.Set();
            }
        }

    }
}
