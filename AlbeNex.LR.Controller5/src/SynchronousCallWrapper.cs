/*
 * Turns the controller's asynchronous, event-reported transactions into blocking calls that either
 * return a result or throw. Each public operation first subscribes one handler to the matching
 * controller event. It then issues the request, stores the returned transaction id in _idActive
 * and blocks on the shared AutoResetEvent _done for up to _timeoutMS milliseconds. The handler
 * copies success, the error code and any payload into fields and signals _done. The caller then
 * returns the payload or throws an error; on timeout it stops all controller activity and throws
 * TxnTimeout. The handler is removed in a finally block on every outcome.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.CabinetLib;

namespace AlbeNex.LR.Controller5
{
    /// <summary>
    /// One instance holds a single wait handle and one set of result fields, so it handles one
    /// outstanding call at a time. A second call started while another is waiting would overwrite
    /// _idActive and the shared results.
    /// </summary>
    internal class SynchronousCallWrapper : ISynchronousCallWrapperInternal
    {
        /// <summary>
        /// Wait limit in milliseconds for each call, 5000 by default. HomeScanner raises it to
        /// 180000 for one homing run and restores it afterwards.
        /// </summary>
        private int _timeoutMS = 5000;
        /// <summary>
        /// Set through the constructor's as-cast, so it is null when the controller passed in does
        /// not implement IClrControllerInternal. Only the Timeout setter checks for null.
        /// </summary>
        private IClrControllerInternal _controller;
        /// <summary>
        /// Starts unsignaled. A handler's Set releases one WaitOne and the event then resets
        /// itself, so a response that arrives before the caller starts waiting stays pending until
        /// the wait.
        /// </summary>
        private AutoResetEvent _done = new AutoResetEvent(false);
        /// <summary>
        /// Transaction id of the request in flight, -1 before the first call. Most handlers ignore
        /// events whose TransID differs from it, and SetCameraAutoFocusEnabled resets it to 0 when
        /// it finishes.
        /// </summary>
        private int _idActive = -1;
        /// <summary>
        /// Written by whichever handler fires and read by the waiting caller once WaitOne returns
        /// true. The signal on _done is what hands the value from the event thread to the caller.
        /// </summary>
        private bool _success;
        /// <summary>
        /// Starts as ClrNoErrorSent, the same value the handlers store when an event carries a null
        /// Error.
        /// </summary>
        private ClrError _error = ClrError.ClrNoErrorSent;
        private ICfgGeneric _cfg;
        /// <summary>
        /// Result slots, one per kind of response, each filled only when the matching event reports
        /// success. A failed response leaves an earlier value in place, but the caller then throws
        /// instead of returning it.
        /// </summary>
        private AzElRange _position;
        private AzElRangeQuality _measurementPosition;
        private AzElRangeVectorQuality _measurementVector;
        private FrameQuality _measurementFrame;
        private ITxnClrMeasure _measurement;
        private ITxnClrScannerInfo _scannerInfo;
        private ITxnClrEnvironment _environment;
        private ITxnClrSigProc _sigProc;
        private ITxnClrFocusLimits _focusLimits;
        /// <summary>
        /// Current, minimum and maximum focus stage from the last successful focus-stage or
        /// active-focus response; each is -1 until one arrives.
        /// </summary>
        private int _focusStageCurrent = -1;
        private int _focusStageMin = -1;
        private int _focusStageMax = -1;

        /// <summary>
        /// Reused list that GetConfigIDs clears, refills and returns as is, so a caller holding an
        /// earlier result sees it change on the next call.
        /// </summary>
        private List<ConfigType> _cfgIDs = new List<ConfigType>();

        /// <summary>
        /// Keeps the controller only as IClrControllerInternal, the type through which the session,
        /// the transaction events and StopAll are reached below.
        /// </summary>
        internal SynchronousCallWrapper(IClrController controller)
        {
            _controller = controller as IClrControllerInternal;
        }
        #region ISynchronousCallWrapper Members
        /// <summary>
        /// sets/gets the timeout value for the synch calls in milliseconds
        /// </summary>
        public int Timeout
        {
            get
            {
                return _timeoutMS;
            }
            set
            {
                // A change is refused with CannotChangeTimeoutWhileBusy while the session is busy.
                // With a null controller the check is skipped and the value is stored.
                if (_controller != null && _controller.Session.IsBusy)
                {
                    MError.Throw("CannotChangeTimeoutWhileBusy");
                }
                _timeoutMS = value;
            }
        }
        #region Configuration
        /// <summary>
        /// Reads one configuration block without a lock; the two-argument overload does the work.
        /// </summary>
        public ICfgGeneric GetConfig(ConfigType type)
        {
            return GetConfig(type, null);
        }
        /// <summary>
        /// Sends a read request for the given block, with the controller's flag argument set to
        /// false, and returns the ICfgGeneric delivered with the CFGReadResponse event.
        /// </summary>
        public ICfgGeneric GetConfig(ConfigType type, ILRLock lockLR)
        {
            // Subscribing before the request is issued means a response that comes back at once
            // still reaches the handler.
            _controller.OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(_controller_OnConfiguration);
            try
            {
                // A negative return means no request was sent. The value is an error code, cast to
                // ClrError for the exception data.
                _idActive = _controller.GetConfig(type, false, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("GetConfigCallFailed", new object[] { "ret", (ClrError)_idActive });
                }

                // Blocks the calling thread. True means the handler signaled; false means the
                // limit passed with no accepted response.
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    // _success and _cfg were both set by the handler before it signaled _done.
                    if (_success)
                    {
                        return _cfg;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
                    }
                }
                else
                {
                    // On timeout, all controller activity is stopped before throwing, so the
                    // unanswered request is not left running.
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                // Removing the handler in finally means a throw on any path leaves no stale
                // handler on the controller event.
                _controller.OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(_controller_OnConfiguration);
            }
            // Reached only if MError.Throw returns control; every successful path returns inside
            // the try.
            return null;
        }

        /// <summary>
        /// The overloads all lead to the four-argument form, with useCache false and no lock by
        /// default.
        /// </summary>
        public void SetConfig(ICfgGeneric cfg)
        {
            SetConfig(cfg, null);
        }
        public void SetConfig(ICfgGeneric cfg, ILRLock lockLR)
        {
            SetConfig(cfg, false, lockLR);
        }
        public void SetConfig(ICfgGeneric cfg, bool useCache)
        {
            SetConfig(cfg, useCache, null);
        }
        /// <summary>
        /// Writes a configuration block and waits for the controller's answer. It returns nothing
        /// on success and throws on a refused call, a failed response or a timeout. useCache is
        /// passed to the controller unchanged.
        /// </summary>
        public void SetConfig(ICfgGeneric cfg, bool useCache, ILRLock lockLR)
        {
            _controller.OnConfiguration += new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(_controller_OnConfiguration);
            try
            {
                _idActive = _controller.SetConfig(cfg, useCache, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("SetConfigCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
                    }
                }
                else
                {
                    // Before stopping on timeout, the write path and the config-ID path log the id
                    // they were waiting for.
                    LogManager.GetLogger().DebugFormat("Timeout waiting for id {0}", _idActive);
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _controller.OnConfiguration -= new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(_controller_OnConfiguration);
            }
        }

        /// <summary>
        /// Serves both GetConfig and SetConfig. Unlike the other handlers, it does not compare
        /// TransID with _idActive: any configuration event with a nonzero id completes the wait.
        /// </summary>
        private void _controller_OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            if (e.TransID != 0)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                // Only a read response carries data. A successful write sets _success but leaves
                // _cfg as it was.
                if (_success && e.Code == EventCode.CFGReadResponse)
                {
                    _cfg = e.Txn.ConfigData;
                }
                _done.Set();
            }
        }

        #endregion
        #region GetCfgIDs
        /// <summary>
        /// Lists the configuration block types the controller reports, without a lock.
        /// </summary>
        public List<ConfigType> GetConfigIDs()
        {
            return GetConfigIDs(null);
        }
        public List<ConfigType> GetConfigIDs(ILRLock lockLR)
        {
            // Emptied up front. The handler clears it again before filling it, so entries never
            // pile up across calls.
            _cfgIDs.Clear();

            _controller.OnConfigIds += new EventHandler<ClrEventArgsTxn<ITxnConfigIds>>(_controller_OnConfigIds);
            try
            {
                _idActive = _controller.GetConfigIds(lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("GetConfigIDsCallFailed", new object[] { "ret", (ClrError)_idActive });
                }

                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        // Returns the shared field itself, not a copy.
                        return _cfgIDs;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
                    }
                }
                else
                {
                    LogManager.GetLogger().DebugFormat("Timeout waiting for id {0}", _idActive);
                    _controller.StopAll();
                    MError.Throw("TxnTimeout");
                }
            }
            finally
            {
                _controller.OnConfigIds -= new EventHandler<ClrEventArgsTxn<ITxnConfigIds>>(_controller_OnConfigIds);
            }
            return _cfgIDs;
        }

        /// <summary>
        /// Also accepts any nonzero TransID. The list is rebuilt from scratch on every accepted
        /// event, whether it succeeded or failed.
        /// </summary>
        private void _controller_OnConfigIds(object sender, ClrEventArgsTxn<ITxnConfigIds> e)
        {
            if (e.TransID != 0)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;
                // Defaults to an empty list, so the loop below adds nothing when the response
                // failed or carried another event code.
                List<ConfigId> configIDs = new List<ConfigId>();

                if (_success && e.Code == EventCode.CFGIdsResponse)
                {
                    // Replaces the empty default with the controller's list, which is only read
                    // from here, not kept.
                    configIDs = e.Txn.ConfigIds;
                }

                _cfgIDs.Clear();
                foreach (ConfigId id in configIDs)
                {
                    // Each ConfigId is reduced to its Id, which is the ConfigType value returned
                    // to callers.
                    _cfgIDs.Add(id.Id);
                }

                _done.Set();
            }
        }

        #endregion

        #region position get/set/move
        /// <summary>
        /// Requests the current position without a lock.
        /// </summary>
        public AzElRange GetPosition()
        {
            return GetPosition(null);
        }
        /// <summary>
        /// Requests the current position and returns the AzElRange built by _controller_OnPosition
        /// from the response.
        /// </summary>
        public AzElRange GetPosition(ILRLock lockLR)
        {
            _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            try
            {
                _idActive = _controller.GetPosition();

                if (_idActive < 0)
                {
                    MError.Throw("GetPositionCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        // Returns the shared _position field itself; AutoFocus builds a new object
                        // instead.
                        return _position;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            }
            return null;
        }

        public AzElRange SetPosition(AzElRange aer)
        {
            return SetPosition(aer, null);
        }

        /// <summary>
        /// The controller takes Range, Az, El in that order, while AzElRange is built and read as
        /// Az, El, Range. The return value is the position carried by the response event, not aer.
        /// </summary>
        public AzElRange SetPosition(AzElRange aer, ILRLock lockLR)
        {
            _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            try
            {
                _idActive = _controller.SetPosition(aer.Range, aer.Az, aer.El, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("SetPositionCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _position;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            }
            return null;
        }

        public void MoveTo(double rAz, double rEl)
        {
            MoveTo(rAz, rEl, null);
        }
        /// <summary>
        /// Commands a move to the given azimuth and elevation and blocks until the position event
        /// for this id arrives. The reported position is stored in _position but not returned.
        /// </summary>
        public void MoveTo(double rAz, double rEl, ILRLock lockLR)
        {
            _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            try
            {
                _idActive = _controller.MoveTo(rAz, rEl, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("MoveToCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            }
        }

        /// <summary>
        /// Shared by GetPosition, SetPosition, MoveTo and AutoFocus. The TransID check drops
        /// position events whose id is not the current request's.
        /// </summary>
        private void _controller_OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    // AzElRange takes Az, El, Range in that order.
                    _position = new AzElRange(e.Txn.Az, e.Txn.El, e.Txn.Range);
                }
                _done.Set();
            }
        }

        #endregion

        #region Focus stage

        public int GetFocusStage()
        {
            return GetFocusStage(null);
        }

        /// <summary>
        /// Callers that do not need the bounds have them discarded through local out variables.
        /// </summary>
        public int GetFocusStage(ILRLock lockLR)
        {
            int min;
            int max;
            return GetFocusStage(out min, out max, lockLR);
        }

        public int GetFocusStage(out int min, out int max)
        {
            return GetFocusStage(out min, out max, null);
        }

        public int GetFocusStage(out int min, out int max, ILRLock lockLR)
        {
            // Out parameters must be assigned before any throw, so both start at 0. They receive
            // the reported bounds only on success.
            min = 0;
            max = 0;

            // Returned only if MError.Throw returns control; success returns inside the try.
            int ret = -1;

            _controller.OnFocusStage += new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(_controller_OnFocusStage);
            try
            {
                _idActive = _controller.GetFocusStage(lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("GetFocusStageCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        min = _focusStageMin;
                        max = _focusStageMax;
                        return _focusStageCurrent;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnFocusStage -= new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(_controller_OnFocusStage);
            }

            return ret;
        }

        public int SetFocusStage(int focusValue)
        {
            return SetFocusStage(focusValue, null);
        }

        /// <summary>
        /// Moves the focus stage to focusValue and returns the current stage from the response. The
        /// handler also refreshes the stored minimum and maximum.
        /// </summary>
        public int SetFocusStage(int focusValue, ILRLock lockLR)
        {
            _controller.OnFocusStage += new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(_controller_OnFocusStage);
            try
            {
                _idActive = _controller.SetFocusStage(focusValue, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("SetFocusStageCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _focusStageCurrent;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnFocusStage -= new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(_controller_OnFocusStage);
            }

            return -1;
        }

        public int SetActiveFocus(LaserType laserType)
        {
            return SetActiveFocus(laserType, null);
        }

        /// <summary>
        /// Selects the focus for the given laser type. The response arrives on OnActiveFocus but
        /// carries the same focus-stage payload, so the focus-stage handler is reused and the
        /// result is the reported current stage.
        /// </summary>
        public int SetActiveFocus(LaserType laserType, ILRLock lockLR)
        {
            _controller.OnActiveFocus += new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(_controller_OnFocusStage);
            try
            {
                _idActive = _controller.SetActiveFocus(laserType, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("SetActiveFocusCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _focusStageCurrent;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnActiveFocus -= new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(_controller_OnFocusStage);
            }

            return -1;
        }

        /// <summary>
        /// Serves GetFocusStage, SetFocusStage and SetActiveFocus. The three fields are updated
        /// together, so the bounds always come from the same response as the current value.
        /// </summary>
        private void _controller_OnFocusStage(object sender, ClrEventArgsTxn<ITxnClrFocusStage> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    _focusStageCurrent = e.Txn.CurrentFocus;
                    _focusStageMin = e.Txn.MinFocus;
                    _focusStageMax = e.Txn.MaxFocus;
                }
                _done.Set();
            }
        }

        #endregion

        #region measurements

        public AzElRangeQuality MeasureToolingBall(double radius)
        {
            return MeasureToolingBall(radius, null);
        }
        public AzElRangeQuality MeasureToolingBall(double radius, ILRLock lockLR)
        {
            return MeasureToolingBall(radius, false, lockLR);
        }

        /// <summary>
        /// The FindFocus variants differ only in which controller call the private
        /// MeasureToolingBall makes.
        /// </summary>
        public AzElRangeQuality MeasureToolingBallFindFocus(double radius)
        {
            return MeasureToolingBallFindFocus(radius, null);
        }

        public AzElRangeQuality MeasureToolingBallFindFocus(double radius, ILRLock lockLR)
        {
            return MeasureToolingBall(radius, true, lockLR);
        }

        /// <summary>
        /// Measures a tooling ball of the given radius and returns its position plus quality.
        /// Success needs a successful event and a quality above 50.0. Failures are reported as
        /// MeasureToolingBallError, with the error code and its text from ErrorLookup.
        /// </summary>
        private AzElRangeQuality MeasureToolingBall(double radius, bool findFocus, ILRLock lockLR)
        {
            _controller.OnMeasuredToolingBall += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredToolingBall);
            try
            {
                // findFocus picks one of the two controller calls; everything after that is
                // shared.
                _idActive = findFocus ? _controller.MeasureToolingBallFindFocus(radius, lockLR) : _controller.MeasureToolingBall(radius, lockLR);

                if (_idActive < 0)
                {
                    // The text comes from ErrorLookup for the negative return cast to ClrError.
                    MError.Throw("MeasureToolingBallError", new object[] { "error", (ClrError)_idActive , "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive)});
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _measurementPosition;
                    }
                    else
                    {
                        MError.Throw("MeasureToolingBallError", new object[] { "error", _error, "errorstr", ErrorLookup.ErrorToString(_error) });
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
                _controller.OnMeasuredToolingBall -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredToolingBall);
            }
            return null;
        }

        private void _controller_OnMeasuredToolingBall(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                if (e.Success)
                {
                    // The position is stored whenever the event succeeds, even if the quality test
                    // below then fails it.
                    _measurementPosition = new AzElRangeQuality(e.Txn.Range1, e.Txn.Az1, e.Txn.El1, e.Txn.Quality);
                }
                // Quality must exceed 50.0, so a value of exactly 50.0 fails.
                _success = e.Success && (e.Txn.Quality> 50.0);
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                // A successful event with quality below 50.0 puts the integer part of the quality
                // into _error; for example, a quality of 42.7 gives (ClrError)42. At exactly 50.0
                // neither branch applies, so _success is false while _error keeps the event's own
                // code, which is ClrNoErrorSent when no error was sent.
                if (e.Success && (e.Txn.Quality< 50.0))
                {
                    _error=(ClrError)(int)(e.Txn.Quality + 0.0);
                }
                _done.Set();
            }
        }

        public AzElRangeQuality MeasureSurface()
        {
            return MeasureSurface(null);
        }

        /// <summary>
        /// Reduces the full surface transaction to range, azimuth, elevation and quality.
        /// </summary>
        public AzElRangeQuality MeasureSurface(ILRLock lockLR)
        {
            ITxnClrMeasure txn = MeasureSurface(TargetType.Surface, lockLR);

            // AzElRangeQuality takes Range first, unlike AzElRange.
            return new AzElRangeQuality(txn.Range1, txn.Az1, txn.El1, txn.Quality);

        }
        public ITxnClrMeasure MeasureSurfaceFullData()
        {
            return MeasureSurfaceFullData(null);
        }

        /// <summary>
        /// Returns the whole transaction object from the response.
        /// </summary>
        public ITxnClrMeasure MeasureSurfaceFullData(ILRLock lockLR)
        {
            return MeasureSurface(TargetType.Surface, lockLR);
        }

        public ITxnClrMeasure MeasureSurfaceOtherLOFullData()
        {
            return MeasureSurfaceOtherLOFullData(null);
        }

        /// <summary>
        /// Same path as the surface measurement, but with TargetType.OtherLO.
        /// </summary>
        public ITxnClrMeasure MeasureSurfaceOtherLOFullData(ILRLock lockLR)
        {
            return MeasureSurface(TargetType.OtherLO, lockLR);
        }

        public AzElRangeQuality MeasureSurfaceFindFocus()
        {
            return MeasureSurfaceFindFocus(null);
        }

        /// <summary>
        /// Same path as the surface measurement, but with TargetType.SurfaceFindFocus, reduced to
        /// position and quality.
        /// </summary>
        public AzElRangeQuality MeasureSurfaceFindFocus(ILRLock lockLR)
        {
            ITxnClrMeasure txn = MeasureSurface(TargetType.SurfaceFindFocus, lockLR);

            return new AzElRangeQuality(txn.Range1, txn.Az1, txn.El1, txn.Quality);
        }

        /// <summary>
        /// Common path for every surface variant, with the variant chosen by targType through
        /// MeasureSurfaceEx. Unlike the tooling-ball path, success here does not depend on quality.
        /// </summary>
        private ITxnClrMeasure MeasureSurface(TargetType targType, ILRLock lockLR)
        {
            _controller.OnMeasuredSurface += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
            try
            {
                _idActive = _controller.MeasureSurfaceEx(targType, lockLR);

                if (_idActive < 0)
                {

                    // The raw negative int goes into the exception data, while its text is looked
                    // up through the ClrError cast.
                    MError.Throw("MeasureSurfaceError", new object[] { "error", _idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive) });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _measurement;
                    }
                    else
                    {
                        MError.Throw("MeasureSurfaceError", new object[] { "error", _error, "errorstr", ErrorLookup.ErrorToString(_error) });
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
                _controller.OnMeasuredSurface -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredSurface);
            }
            return null;
        }

        /// <summary>
        /// Stores the event's transaction object in _measurement, the slot that MeasureMirror also
        /// uses.
        /// </summary>
        private void _controller_OnMeasuredSurface(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    _measurement = e.Txn;
                }
                _done.Set();
            }
        }

        public ITxnClrMeasure MeasureMirror()
        {
            return MeasureMirror(null);
        }
        /// <summary>
        /// Returns the full mirror transaction. A failed response throws the generic TxnError
        /// rather than a measurement-specific error.
        /// </summary>
        public ITxnClrMeasure MeasureMirror(ILRLock lockLR)
        {
            _controller.OnMeasuredMirror += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredMirror);
            try
            {
                _idActive = _controller.MeasureMirror(lockLR);

                if (_idActive < 0)
                {

                    MError.Throw("MeasureMirrorCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _measurement;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnMeasuredMirror -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredMirror);
            }
            return null;
        }

        private void _controller_OnMeasuredMirror(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    _measurement = e.Txn;
                }
                _done.Set();
            }
        }

        public AzElRangeVectorQuality MeasurePVI(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts)
        {
            return MeasurePVI(vec, rBoxDimension, nStacking, nNumScanPts, null);
        }

        /// <summary>
        /// Sends both points of vec, each as range, az and el, along with the box size, stacking
        /// count and scan-point count. It returns the two points reported back together with a
        /// quality, and applies no quality threshold.
        /// </summary>
        public AzElRangeVectorQuality MeasurePVI(AzElRangeVector vec, double rBoxDimension, int nStacking, int nNumScanPts, ILRLock lockLR)
        {
            _controller.OnMeasuredPVI += new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredPVI);
            try
            {
                _idActive = _controller.MeasurePVI(vec.Point.Range, vec.Point.Az, vec.Point.El, vec.Point2.Range, vec.Point2.Az, vec.Point2.El, rBoxDimension, nStacking, nNumScanPts, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("MeasurePVICallFailed", new object[] { "error", (ClrError)_idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive) });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _measurementVector;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnMeasuredPVI -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasure>>(_controller_OnMeasuredPVI);
            }
            return null;
        }

        private void _controller_OnMeasuredPVI(object sender, ClrEventArgsTxn<ITxnClrMeasure> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    // Each reported point is rebuilt as an AzElRange in Az, El, Range order.
                    _measurementVector = new AzElRangeVectorQuality(new AzElRange(e.Txn.Az1, e.Txn.El1, e.Txn.Range1), new AzElRange(e.Txn.Az2, e.Txn.El2, e.Txn.Range2), e.Txn.Quality);
                }
                _done.Set();
            }
        }

        public FrameQuality MeasureTrihedral()
        {
            return MeasureTrihedral(null);
        }
        /// <summary>
        /// Returns a frame holding position, three angles and quality. As with the tooling ball,
        /// success needs quality above 50.0, and failure is reported as MeasureTrihedralError with
        /// the looked-up text.
        /// </summary>
        public FrameQuality MeasureTrihedral(ILRLock lockLR)
        {
            _controller.OnMeasuredTrihedral += new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>>(_controller_OnMeasuredTrihedral);
            try
            {
                _idActive = _controller.MeasureTrihedral(lockLR);

                if (_idActive < 0)
                {
                   
                    MError.Throw("MeasureTrihedralError", new object[] { "error", (ClrError)_idActive, "errorstr", ErrorLookup.ErrorToString((ClrError)_idActive) });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _measurementFrame;
                    }
                    else
                    {
                        MError.Throw("MeasureTrihedralError", new object[] { "error", _error, "errorstr", ErrorLookup.ErrorToString(_error) });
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
                _controller.OnMeasuredTrihedral -= new EventHandler<ClrEventArgsTxn<ITxnClrMeasureTrihedral>>(_controller_OnMeasuredTrihedral);
            }
            return null;
        }

        private void _controller_OnMeasuredTrihedral(object sender, ClrEventArgsTxn<ITxnClrMeasureTrihedral> e)
        {
            if (e.TransID == _idActive)
            {
                if (e.Success)
                {
                    // Stored whenever the event succeeds, before the quality test.
                    _measurementFrame = new FrameQuality(e.Txn.Range, e.Txn.Az, e.Txn.El, e.Txn.Alpha, e.Txn.Beta, e.Txn.Gamma, e.Txn.Quality);
                }
                // Unlike the tooling-ball handler, a low quality is not written into _error. A
                // successful event with quality 50.0 or less fails with the event's own code,
                // which is ClrNoErrorSent when none was sent.
                _success = e.Success && (e.Txn.Quality > 50.0);
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;
                _done.Set();
            }
        }

        #region Scanner info
        public ITxnClrScannerInfo GetScannerInfo()
        {
            return GetScannerInfo(null);
        }

        /// <summary>
        /// Returns the scanner-info transaction from the response as it arrived.
        /// </summary>
        public ITxnClrScannerInfo GetScannerInfo(ILRLock lockLR)
        {
            _controller.OnScannerInfo += new EventHandler<ClrEventArgsTxn<ITxnClrScannerInfo>>(_controller_OnScannerInfo);
            try
            {
                _idActive = _controller.GetScannerInfo(lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("GetScannerInfoCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _scannerInfo;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnScannerInfo -= new EventHandler<ClrEventArgsTxn<ITxnClrScannerInfo>>(_controller_OnScannerInfo);
            }
            return null;
        }

        private void _controller_OnScannerInfo(object sender, ClrEventArgsTxn<ITxnClrScannerInfo> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    _scannerInfo = e.Txn;
                }
                _done.Set();
            }
        }

        #endregion
        #endregion

        #region SetAmplifier
        public void SetAmplifier(AxisType axis, bool on)
        {
            SetAmplifier(axis, on, null);
        }
        /// <summary>
        /// Switches the amplifier for one axis on or off. The response carries nothing beyond
        /// success and error.
        /// </summary>
        public void SetAmplifier(AxisType axis, bool on, ILRLock lockLR)
        {
            _controller.OnSetAmplifier += new EventHandler<ClrEventArgsTxn<ITxnClrSetAmp>>(_controller_OnSetAmplifier);
            try
            {
                _idActive = _controller.SetAmplifier(axis, on, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("SetAmplifierCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnSetAmplifier -= new EventHandler<ClrEventArgsTxn<ITxnClrSetAmp>>(_controller_OnSetAmplifier);
            }
        }

        private void _controller_OnSetAmplifier(object sender, ClrEventArgsTxn<ITxnClrSetAmp> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                _done.Set();
            }
        }
        #endregion


        #region Environment
        public ITxnClrEnvironment GetEnvironment()
        {
            return GetEnvironment(null);
        }
        /// <summary>
        /// Returns the environment transaction delivered with the response.
        /// </summary>
        public ITxnClrEnvironment GetEnvironment(ILRLock lockLR)
        {
            _controller.OnEnvironment += new EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>>(_controller_OnEnvironment);
            try
            {
                _idActive = _controller.GetEnvironment(lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("GetEnvironmentCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _environment;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnEnvironment -= new EventHandler<ClrEventArgsTxn<ITxnClrEnvironment>>(_controller_OnEnvironment);
            }
            return null;
        }

        private void _controller_OnEnvironment(object sender, ClrEventArgsTxn<ITxnClrEnvironment> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    _environment = e.Txn;
                }
                _done.Set();
            }
        }
        #endregion

        #region SigProc
        public ITxnClrSigProc GetSigProc()
        {
            return GetSigProc(null);
        }
        /// <summary>
        /// Reads the signal-processing settings. SetSigProc shares this handler and the _sigProc
        /// slot.
        /// </summary>
        public ITxnClrSigProc GetSigProc(ILRLock lockLR)
        {
            _controller.OnSigProc += new EventHandler<ClrEventArgsTxn<ITxnClrSigProc>>(_controller_OnSigProc);
            try
            {
                _idActive = _controller.GetSigProc(lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("GetSigProcCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _sigProc;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnSigProc -= new EventHandler<ClrEventArgsTxn<ITxnClrSigProc>>(_controller_OnSigProc);
            }
            return null;
        }

        public ITxnClrSigProc SetSigProc(ITxnClrSigProc sigProc)
        {
            return SetSigProc(sigProc, null);
        }

        /// <summary>
        /// Sends sigProc and returns the object carried by the response event rather than the
        /// argument.
        /// </summary>
        public ITxnClrSigProc SetSigProc(ITxnClrSigProc sigProc, ILRLock lockLR)
        {
            _controller.OnSigProc += new EventHandler<ClrEventArgsTxn<ITxnClrSigProc>>(_controller_OnSigProc);
            try
            {
                _idActive = _controller.SetSigProc(sigProc, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("SetSigProcCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        return _sigProc;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnSigProc -= new EventHandler<ClrEventArgsTxn<ITxnClrSigProc>>(_controller_OnSigProc);
            }
            return null;
        }

        private void _controller_OnSigProc(object sender, ClrEventArgsTxn<ITxnClrSigProc> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    _sigProc = e.Txn;
                }
                _done.Set();
            }
        }
        #endregion

        #region Focus limits

        public double[] GetFocusLimits()
        {
            return GetFocusLimits(null);
        }

        /// <summary>
        /// Returns the controller's focus limits as a two-element array, with the minimum at index
        /// 0 and the maximum at index 1.
        /// </summary>
        public double[] GetFocusLimits(ILRLock lockLR)
        {
            _controller.OnFocusLimits += new EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>>(_controller_OnFocusLimits);
            try
            {
                _idActive = _controller.GetFocusLimits(lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("GetFocusLimitsCallFailed", new object[] { "ret", (ClrError)_idActive });
                }

                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        // A fresh array is built on each call, so callers can change it without
                        // touching _focusLimits.
                        double[] limits = new double[2] { _focusLimits.MinLimit, _focusLimits.MaxLimit };
                        return limits;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnFocusLimits -= new EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>>(_controller_OnFocusLimits);
            }

            return null;
        }

        public double[] SetFocusLimits(double min, double max)
        {
            return SetFocusLimits(min, max, null);
        }

        /// <summary>
        /// Sends new limits and returns them as the controller reports them back, in the same min,
        /// max layout.
        /// </summary>
        public double[] SetFocusLimits(double min, double max, ILRLock lockLR)
        {
            _controller.OnFocusLimits += new EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>>(_controller_OnFocusLimits);
            try
            {
                _idActive = _controller.SetFocusLimits(min, max, lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("SetFocusLimitsCallFailed", new object[] { "ret", (ClrError)_idActive });
                }

                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        double[] limits = new double[2] { _focusLimits.MinLimit, _focusLimits.MaxLimit };
                        return limits;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnFocusLimits -= new EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>>(_controller_OnFocusLimits);
            }

            return null;
        }

        private void _controller_OnFocusLimits(object sender, ClrEventArgsTxn<ITxnClrFocusLimits> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;

                if (_success)
                {
                    _focusLimits = e.Txn;
                }
                _done.Set();
            }
        }

        #endregion

        #region focus post-set
        public AzElRange AutoFocus()
        {
            return AutoFocus(null);
        }
        /// <summary>
        /// Starts an autofocus run and returns the position reported through the position event,
        /// reusing _controller_OnPosition.
        /// </summary>
        public AzElRange AutoFocus(ILRLock lockLR)
        {
            _controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            try
            {
                _idActive = _controller.AutoFocus(lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("AutoFocusCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    if (_success)
                    {
                        // Built with new AzElRange from _position, rather than returning the
                        // shared field as GetPosition does.
                        return new AzElRange(_position);
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                _controller.OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(_controller_OnPosition);
            }
            return null;
        }

        #endregion

        #region Camera
        /// <summary>
        /// Differs from the other calls: it refuses to start while the session is busy, and it
        /// resets the id to 0 in the finally block.
        /// </summary>
        public void SetCameraAutoFocusEnabled(bool enabled, ILRLock lockLR)
        {
            // The busy check runs before subscribing. It throws with no message key and
            // CNTRLR_ERR_ID_BUSY as the error data.
            if (_controller.Session.IsBusy)
            {
                MError.Throw((string)null, new object[] { "error", (ClrError)unchecked((int)AlbeNex.LR.Core.ControllerError.CNTRLR_ERR_ID_BUSY) });
            }

            _controller.OnCameraAutoFocusEnable += new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrCameraAutoFocus>>(_controller_OnCameraAutoFocus);
            try
            {
                _idActive = _controller.SetCameraAutoFocusEnable(enabled, lockLR);
                if (_idActive < 0)
                {
                    MError.Throw("SetCameraAutoFocusEnable", new object[] { "error", (ClrError)_idActive });
                }
                // Reads the limit through the Timeout property, which returns the same _timeoutMS.
                bool ret = _done.WaitOne(Timeout, false);
                if (ret)
                {
                    if (_success)
                    {
                        return;
                    }
                    else
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
                    }
                }
                else
                {
                    _controller.StopAll();
                    // This timeout exception also carries CNTRLR_ERR_ID_EXPIRED as error data.
                    MError.Throw("TxnTimeout", new object[] { "error", ClrError.CNTRLR_ERR_ID_EXPIRED });
                }
            }
            finally
            {
                _controller.OnCameraAutoFocusEnable -= new EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrCameraAutoFocus>>(_controller_OnCameraAutoFocus);
                // Cleared after every outcome so no id is left active.
                _idActive = 0;
            }
        }

        /// <summary>
        /// Accepts only the current id; once the call ends, the finally block above zeroes that id
        /// after removing this handler.
        /// </summary>
        void _controller_OnCameraAutoFocus(object sender, AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrCameraAutoFocus> e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;
                _done.Set();
            }
        }
        #endregion

        #region Linearization
        public void GetLinearizationSettings(out string goalDeviation, out string inToleranceIterations, out string maxIterations)
        {
            GetLinearizationSettings(out goalDeviation, out inToleranceIterations, out maxIterations, null);
        }

        /// <summary>
        /// Reads the tracker-control configuration through GetConfig and returns the three
        /// Linearization entries as the raw strings stored there.
        /// </summary>
        public void GetLinearizationSettings(out string goalDeviation, out string inToleranceIterations, out string maxIterations, ILRLock lockLR)
        {
            ICfgGeneric cfg = GetConfig(ConfigType.ctTrackerControl, lockLR);
            goalDeviation = cfg["Linearization", "ErrorCriterion"];
            inToleranceIterations = cfg["Linearization", "InTolIterations"];
            maxIterations = cfg["Linearization", "MaxIterations"];
        }

        public void SetLinearizationSettings(string goalDeviation, string inToleranceIterations, string maxIterations)
        {
            SetLinearizationSettings(goalDeviation, inToleranceIterations, maxIterations, null);
        }

        /// <summary>
        /// Writes the three values only if at least one differs from the stored configuration, so
        /// an unchanged set costs one read and no write.
        /// </summary>
        public void SetLinearizationSettings(string goalDeviation, string inToleranceIterations, string maxIterations, ILRLock lockLR)
        {
            ICfgGeneric cfg = GetConfig(ConfigType.ctTrackerControl, lockLR);

            // The stored goal deviation is parsed with the invariant culture and compared as a
            // float with the new value, which is parsed the same way.
            float curGoalDeviation = float.Parse(cfg["Linearization", "ErrorCriterion"], CultureInfo.InvariantCulture);
            // The stored iteration counts are parsed as int with the current culture.
            int curInToleranceIterations = int.Parse(cfg["Linearization", "InTolIterations"]);
            int curMaxIterations = int.Parse(cfg["Linearization", "MaxIterations"]);
            bool changed = false;

            if (curGoalDeviation != float.Parse(goalDeviation, CultureInfo.InvariantCulture))
            {
                changed = true;
            }

            // The new iteration strings are parsed as float with the current culture and compared
            // with the stored int, so "10" against a stored 10 counts as unchanged.
            if (curInToleranceIterations != float.Parse(inToleranceIterations))
            {
                changed = true;
            }

            if (curMaxIterations != float.Parse(maxIterations))
            {
                changed = true;
            }

            // All three entries are written together, then the whole block is sent through the
            // SetConfig overload that takes no lock and no cache. lockLR is passed only to the
            // read above.
            if (changed)
            {
                // The caller's strings are stored as given, not reformatted from the parsed
                // numbers.
                cfg["Linearization", "ErrorCriterion"] = goalDeviation;
                cfg["Linearization", "InTolIterations"] = inToleranceIterations;
                cfg["Linearization", "MaxIterations"] = maxIterations;
                SetConfig(cfg);
            }
        }
        #endregion

        #region Scanner
        public void HomeScanner()
        {
            HomeScanner(null);
        }

        public void HomeScanner(ILRLock lockLR)
        {
            // The limit is raised to 180000 ms directly on the field, bypassing the Timeout
            // setter's busy check, and restored in finally.
            int oldTimeout = _timeoutMS;
            _timeoutMS = 180000;

            // Homing completion arrives on OnHomed as plain ClrEventArgs, with no transaction
            // payload.
            _controller.OnHomed += new EventHandler<ClrEventArgs>(_controller_OnHomed);
            try
            {
                _idActive = _controller.HomeScanner(lockLR);

                if (_idActive < 0)
                {
                    MError.Throw("HomeScannerCallFailed", new object[] { "ret", (ClrError)_idActive });
                }
                bool waitResult = _done.WaitOne(_timeoutMS, false);

                if (waitResult)
                {
                    // Nothing is returned, so only failure is checked.
                    if (!_success)
                    {
                        MError.Throw("TxnError", new object[] { "error", _error });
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
                // Restored in finally so the caller's limit comes back on every path, including a
                // throw.
                _timeoutMS = oldTimeout;
                _controller.OnHomed -= new EventHandler<ClrEventArgs>(_controller_OnHomed);
            }
        }

        /// <summary>
        /// Accepts only the current id and records just success and error before signaling.
        /// </summary>
        private void _controller_OnHomed(object sender, AlbeNex.LR.Controller.ClrEventArgs e)
        {
            if (e.TransID == _idActive)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.ClrNoErrorSent : e.Error.ErrorCode;
                _done.Set();
            }
        }
        #endregion
        #endregion
    }
}
