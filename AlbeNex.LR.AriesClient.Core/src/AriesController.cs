/*
 * Drives a linear rail through an Aries motion controller over an ACR channel, offering connect,
 * speed, relative move, homing reset and stop. Public methods take or join the controller lock
 * through NestedLockHelper and pass it down, and most private helpers throw unless that lock is
 * held. Connect must succeed before motion: it stores the address, reboots a faulted drive, clears
 * kill-all-motion flags, enables the drive and sets relative-move defaults on the shared channel.
 * Motion and status calls re-check the live link and fall back to RetryConnect, which reuses the
 * cached address.
 */
namespace AlbeNex.LR.AriesClient.Core {
    using System;
    using System.Net;
    using System.Threading;
    using ComACRServer;
    using AlbeNex.LR.AriesClient.Core;
    using AlbeNex.LR.Common11;
    using AlbeNex.LR.Common11.Utils;
    using AlbeNex.LR.Comm11.Utils;

    /// <summary>
    /// Commands to interface with the range calibration linear rail through the Aries motion controller.
    /// </summary>
    class AriesController : ICalibrationRailController {
        /// <summary>
        /// One channel object serves all calls, and its move settings persist between moves, so a
        /// SetMoveVelocity change applies to every later Move.
        /// </summary>
        private readonly ChannelClass _channel = new ChannelClass();
        private readonly ILog _logger = LogManager.GetLogger();
        private readonly LockableImpl _lockImpl = new LockableImpl();
        /// <summary>
        /// Address of the last successful Connect. It is cleared when Connect starts on a dead
        /// link, and RetryConnect and ForceRailReboot read it to reconnect.
        /// </summary>
        private string _address = string.Empty;

        internal enum Sensor {
            Unknown = -1,
            None = 0,
            Positive,
            Negative,
            Both
        }

        /// <summary>
        /// Raised with readable text before and after a fault reboot, so callers can show that a
        /// long wait is under way.
        /// </summary>
        public event EventHandler<DataEventArgs<string>> OnStatusUpdate;

        /// <summary>
        /// Rethrows after logging, so a failing test makes the Connected property throw rather than
        /// return false.
        /// </summary>
        private bool ChannelTestConnect() {
            using(new ScopedTimer(_logger, LogLevel.Trace, "ChannelTestConnect")) {
                try {
                    return _channel.TestConnect();
                } catch(Exception ex) {
                    ExceptionHelper.Log(ex, "Exception in _channel.TestConnect", LogLevel.Error);
                    throw;
                }
            }
        }

        public void ChannelConnect() {
            using(new ScopedTimer(_logger, LogLevel.Trace, "ChannelConnect")) {
                try {
                    _channel.Connect(3, 0);
                } catch(Exception ex) {
                    ExceptionHelper.Log(ex, "Exception in _channel.Connect", LogLevel.Error);
                    throw;
                }
            }
        }

        /// <summary>
        /// Queries the controller on every read instead of caching, so each check costs a round
        /// trip and may throw.
        /// </summary>
        public bool Connected {
            get { return ChannelTestConnect(); }
        }

        /// <summary>
        /// When a link already exists, returns true without calling the string overload or taking
        /// its lock.
        /// </summary>
        public bool Connect(IPAddress address, ILrLock lck = null) {
            return Connected || Connect(address.ToString(), lck);
        }

        public bool Connect(string address, ILrLock lck = null) {
            using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                // A live link is kept as it is. Otherwise the cached address is dropped, so a
                // failed attempt leaves no old address behind.
                if(Connected) {
                    return true;
                } else {
                    _address = string.Empty;
                }
                using(ScopedTimer s = new ScopedTimer(_logger, LogLevel.Trace, "AriesController.Connect(" + address + ")")) {
                    try {
                        if(string.IsNullOrWhiteSpace(address)) {
                            throw new Exception("Invalid IP Address for rail.");
                        }
                        _channel.bstrIP = address;
                        ChannelConnect();
                        if(!Connected) {
                            throw new Exception("Failed test connection to Aries controller at " + address);
                        }
                        // Stored before the fault check because ForceRailReboot reconnects using
                        // _address.
                        _address = address;
                        IfFaultedRebootController(l);
                        ClearKillAllMotionRequest(l);
                        if (!SetDriveState(true, l)) {
                            throw new Exception("Failed to set enable motor drive");
                        }
                    } catch(Exception e) {
                        // Any failure in the sequence disconnects and reports false instead of
                        // throwing. Disconnect also tries to disable the drive.
                        ExceptionHelper.Dismiss(e, "AriesController::Connect(" + address + ") failed", LogLevel.Error);
                        Disconnect();
                        return false;
                    }

                    // Defaults for later moves: relative positioning, full MAX_VELOCITY (200)
                    // speed and acceleration 100. The speed holds until SetMoveVelocity changes
                    // it.
                    _channel.nMoveProfile = 0;
                    _channel.nMoveMode = 0;
                    _channel.fMoveVEL = CalibrationRailConstants.MAX_VELOCITY;
                    _channel.fMoveFVEL = CalibrationRailConstants.MAX_VELOCITY;
                    _channel.fMoveACC = 100;
                    _channel.bMoveAbsolute = false;
                    _channel.nMoveCounter = 0;

                    return true;
                }
            }
        }

        /// <summary>
        /// Makes up to three reconnect attempts to the cached address, waiting 0.5 s, 1 s and then
        /// 2 s before each. It returns true as soon as the link tests live, logs and absorbs
        /// exceptions from Connect, and returns false at once for an empty cached address.
        /// </summary>
        private bool RetryConnect(ILrLock lck) {
            using(var s = new ScopedTimer(_logger, LogLevel.Trace, "RetryConnect")) {
                string address = _address;
                if(string.IsNullOrWhiteSpace(address)) {
                    s.Checkpoint("Cannot retry connect because current rail address is empty.");
                    return false;
                }
                var waitTime = TimeSpan.FromMilliseconds(500);
                const int NUM_RETRIES = 3;
                int currRetry = 0;
                // Inside the loop currRetry runs 1, 2, 3, matching the trial number that is
                // logged.
                while(currRetry++ < NUM_RETRIES) {
                    if(Connected) { return true; }
                    s.Checkpoint($"Going to retry connecting to {address} after a {waitTime.TotalSeconds:F3}s wait (trial {currRetry}/{NUM_RETRIES})");
                    Thread.Sleep(waitTime);
                    try {
                        if(Connect(address, lck)) {
                            s.Checkpoint("Successfully re-established connection.");
                            return true;
                        } else {
                            s.Checkpoint("Connect() returned false.");
                        }
                    }
                    catch(Exception ex) {
                        s.Checkpoint("Connect() threw exception: " + ex.Message);
                        ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.Error);
                    }
                    waitTime *= 2;  // increase wait time exponentially before each round of attempts
                }
                _address = address; // restore cached address after failure
                s.Checkpoint($"Unable to re-connect after {NUM_RETRIES} attempts.");
                return false;
            }
        }

        /// <summary>
        /// Errors while disabling the drive are logged and ignored so the channel is still closed.
        /// Returns false only when the channel disconnect itself throws.
        /// </summary>
        public bool Disconnect(ILrLock lck = null) {
            try {
                using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                    SetDriveState(false, l);
                }
            } catch(Exception e) {
                ExceptionHelper.Dismiss(e, "AriesController::Disconnect() was unable to disable the drive before disconnecting", LogLevel.Error);
            }
            try {
                _channel.Disconnect();
            } catch(Exception e) {
                ExceptionHelper.Dismiss(e, "AriesController::Disconnect() failed", LogLevel.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes flag 8465 with the desired state, then waits four status periods so the
        /// controller can report the change before callers read status. Returns false without
        /// retrying when the link is down.
        /// </summary>
        private bool SetDriveState(bool desiredState, ILrLock lck) {
            if(!lck.IsLocked) { throw new Exception("Cannot call SetDriveState with invalid lock"); }
            if(!Connected) {
                return false;
            }
            _channel.SetFlag(8465, desiredState, false);
            Thread.Sleep(4 * _channel.nStatusWaitRate);
            return true;
        }

        public bool SetMoveVelocity(double velocity, ILrLock lck = null) {
            using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                return SetMoveVelocity((float)velocity, l);
            }
        }

        /// <summary>
        /// Only updates the channel's stored speed, which takes effect on the next Move. The valid
        /// range is 1 to MAX_VELOCITY inclusive: 0.5 or 250 throws ArgumentException, while 200 is
        /// accepted. A dead link that cannot be re-established returns false before the range
        /// check.
        /// </summary>
        private bool SetMoveVelocity(float velocity, ILrLock lck) {
            if(!lck.IsLocked) { throw new Exception("Cannot call SetMoveVelocity with invalid lock"); }
            if(!Connected) {
                if(!RetryConnect(lck)) { return false; }
            }

            _logger.Info($"Setting range cal rail velocity to {velocity}.");
            float VALIDVELOCMIN = 1f;
            float VALIDVELOCMAX = CalibrationRailConstants.MAX_VELOCITY;
            if(velocity < VALIDVELOCMIN || velocity > VALIDVELOCMAX) {
                throw (ExceptionHelper.Log(new ArgumentException("Desired move velocity is outside allowable range. Expected between 1 and 200 mm/s."), null,
                    LogLevel.Error));
            }
            _channel.fMoveVEL = velocity;
            _channel.fMoveFVEL = velocity;

            return true;
        }

        /// <param name="millimeters">target distance in mm to travel (relative move)</param>
        public bool Move(double millimeters, ILrLock lck = null) {
            // Narrows to float and runs the float overload under the same lock.
            using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                return Move((float)millimeters, l);
            }
        }

        /// <summary>
        /// Performs one relative move and blocks until it ends. It ensures a link, reboots a
        /// faulted drive, enables the drive, clears a leftover kill-all-motion request, issues the
        /// move, then polls the in-motion bit every status period. Returns false when the move
        /// ended with the kill-all-motion request set and true after a normal stop; connection or
        /// drive failures throw.
        /// </summary>
        public bool Move(float millimeters, ILrLock lck = null) {
            using(new ScopedTimer(_logger, LogLevel.Trace, "AriesController.Move(" + millimeters + ")")) {
                using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                    if(!Connected) {
                        if(!RetryConnect(l)) {
                            throw new Exception("Rail: Cannot move because there is no connection to rail.");
                        }
                    }
                    IfFaultedRebootController(l);
                    if(!SetDriveState(true, l)) {
                        Disconnect();
                        throw new Exception("Rail: Could not enable drive for move operation");
                    }
                    if(CheckKillMotionRequest(l)) {
                        ClearKillAllMotionRequest(l);
                        Thread.Sleep(4 * _channel.nStatusWaitRate);
                    }
                    _channel.Move(1, new object[] { millimeters });
                    Thread.Sleep(1000);     // max stat wait time is 1000 ms, match this timing
                    do {
                        Thread.Sleep(_channel.nStatusWaitRate);
                    } while(IsMasterInMotion(l));
                    if(CheckKillMotionRequest(l)) {     // check that the stop was not triggered by a fault
                        return false;
                    } else {
                        ClearKillAllMotionRequest(l);
                    }
                    Thread.Sleep(10 * _channel.nStatusWaitRate);     // wait a bit longer after the move to make sure that position based status update is complete
                    return true;
                }
            }
        }

        /// <summary>
        /// Uses the default rail length and home offset with the given speeds.
        /// </summary>
        public bool Reset(double resetVelocity = 175, double homeOffsetVelocity = 50, ILrLock lck = null) {
            using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                return Reset(CalibrationRailConstants.DEFAULT_RAIL_LENGTH,
                    CalibrationRailConstants.DEFAULT_HOME_OFFSET,
                    (float)resetVelocity,
                    (float)homeOffsetVelocity,
                    l);
            }
        }

        /// <summary>
        /// Homes the rail. At resetVelocity it repeats positive moves of the rail length until one
        /// ends with the kill-all-motion request set, then moves back by the home offset at
        /// homeOffsetVelocity. With the defaults that means repeated +5000 mm moves at 175 mm/s,
        /// then one -100 mm move at 50 mm/s. Math.Abs fixes both directions whatever the sign of
        /// the arguments, and the result is that of the final move.
        /// </summary>
        public bool Reset(float railLengthMillimeters = CalibrationRailConstants.DEFAULT_RAIL_LENGTH,
            float homeOffsetMillimeters = CalibrationRailConstants.DEFAULT_HOME_OFFSET,
            float resetVelocity = 175,
            float homeOffsetVelocity = 50,
            ILrLock lck = null) {
            using(new ScopedTimer(_logger, LogLevel.Trace, "Reset")) {
                using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                    if(!Connected) {
                        if(!RetryConnect(l)) {
                            return false;
                        }
                    }
                    IfFaultedRebootController(l);
                    if(!SetDriveState(true, l)) {
                        Disconnect();
                        throw new Exception("Rail: Unable to enable drive before homing operation");
                    }
                    ClearKillAllMotionRequest(l);
                    SetMoveVelocity(resetVelocity, l);
                    while(Move(Math.Abs(railLengthMillimeters), l)) {
                        Thread.Sleep(500);
                    }
                    SetMoveVelocity(homeOffsetVelocity, l);
                    return Move(-Math.Abs(homeOffsetMillimeters), l);
                }
            }
        }

        const int MASTER_0 = 0;

        /// <summary>
        /// Reads a controller parameter and returns its first value as an int, reading a null value
        /// as 0. It tries up to five reads, and between failures it waits 500 ms and re-enables the
        /// drive, rebooting a faulted drive if that fails. After the fifth failure it throws, but a
        /// dead link that cannot be re-established returns 0 instead.
        /// </summary>
        private int GetAcrCustomBits(string prm, ILrLock lck) {
            using(new ScopedTimer(_logger, LogLevel.Trace, "GetAcrCustomBits(" + prm + ")")) {
                if(!Connected) {
                    if(!RetryConnect(lck)) {
                        return 0;
                    }
                }
                int consecutiveFailures = 0;
                int bits;
                while(++consecutiveFailures <= 5) {
                    try {
                        var ret = _channel.GetACRCustom(prm) as System.Collections.IList;
                        if(ret == null || ret.Count == 0) {
                            throw new Exception("Rail: Unable to query parameter " + prm + ".");
                        }
                        bits = (int)(ret[0] ?? 0);
                        return bits;
                    } catch(Exception ex) {
                        ExceptionHelper.Dismiss(ex, $"Error retrieving bits {prm}, attempt number {consecutiveFailures}. Error was: {ex.Message}", LogLevel.Error);
                    } 
                    // Leaves the loop after the fifth failed read so no recovery step runs before
                    // the throw.
                    if(consecutiveFailures == 5) {
                        break;
                    }
                    _logger.Info("Sleeping for 500ms before next attempt...");
                    Thread.Sleep(500);
                    try {
                        if(!SetDriveState(true, lck)) {
                            throw new Exception("SetDriveState returned false.");
                        }
                    }
                    catch(Exception ex) {
                        ExceptionHelper.Dismiss(ex, "Unable to set drive state to enabled...rail controller in unknown state. Error was: " + ex.Message, LogLevel.Error);
                        _logger.Info("Attempting to reboot the rail controller...");
                        IfFaultedRebootController(lck);
                    }
                }
                throw new Exception($"After {consecutiveFailures} attempts the status bit {prm} could not be queried.");
            }
        }

        private int GetMaster0Flags(ILrLock lck) {
            return GetAcrCustomBits("P4112", lck);
        }

        private int GetAxisQuaternaryFlags(ILrLock lck) {
            return GetAcrCustomBits("P4360", lck);
        }

        /// <summary>
        /// Tests bit 4 of the P4112 flags; Move polls this until it clears.
        /// </summary>
        private bool IsMasterInMotion(ILrLock lck) {
            return _channel.IsFlagSet(GetMaster0Flags(lck), 4);
        }

        private bool CheckKillMotionRequest(ILrLock lck) {
            return CheckMasterKillAllMotionRequest(lck);
        }

        /// <summary>
        /// Tests bit 10 of the P4112 flags. Move uses it to tell a kill-all-motion stop from a
        /// normal one.
        /// </summary>
        private bool CheckMasterKillAllMotionRequest(ILrLock lck) {
            int nFlags = GetMaster0Flags(lck);
            return _channel.IsFlagSet(nFlags, 10);
        }

        /// <summary>
        /// Tests bit 19 of the P4360 flags.
        /// </summary>
        private bool CheckAxisKillAllMotionRequest(ILrLock lck) {
            int nFlags = GetAxisQuaternaryFlags(lck);
            return _channel.IsFlagSet(nFlags, 19);
        }

        /// <summary>
        /// Clears flags 8467 and 522 without checking the lock. Returns false only when no link can
        /// be re-established.
        /// </summary>
        public bool ClearKillAllMotionRequest(ILrLock lck) {
            if(!Connected) {
                if(!RetryConnect(lck)) { return false; }
            }
            _channel.SetFlag(8467, false, false);
            _channel.SetFlag(522, false, false);
            return true;
        }

        /// <summary>
        /// Tests bit 26 of P4392 and logs a warning when it is set.
        /// </summary>
        private bool IsDriveFaulted(ILrLock lck) {
            if(!lck.IsLocked) { throw new Exception("Attempted to call IsDriveFaulted() with invalid lock"); }
            int nFlags = GetAcrCustomBits("P4392",lck);
            bool bFault = _channel.IsFlagSet(nFlags, 26);
            if(bFault) {
                _logger.Warn("Rail: Detected drive fault state");
            }
            return bFault;
        }

        /// <summary>
        /// Reboots only when the fault bit is set. The status event fires first because the reboot
        /// blocks for tens of seconds.
        /// </summary>
        private void IfFaultedRebootController(ILrLock lck) {
            if(!lck.IsLocked) { throw new Exception("Attempted to call IfFaultedRebootController() with invalid lock"); }
            using(new ScopedTimer(_logger, LogLevel.Trace, "IfFaultedRebootController")) {
                if(IsDriveFaulted(lck)) {
                    _logger.Warn("Rail: Rebooting to reset drive fault");
                    OnStatusUpdate?.Invoke(this, new DataEventArgs<string>("Rail is in a fault state. Rebooting rail (may take 30-45 seconds)"));
                    ForceRailReboot(lck);
                }
            }
        }

        /// <summary>
        /// Reboots, waits 10 s, then tries Connect up to 20 times 1 s apart, using the address read
        /// before Connect can clear it. Throws if no attempt succeeds, if the fault remains or if
        /// the drive cannot be enabled, so the worst case is roughly 30 s plus connect time.
        /// </summary>
        private void ForceRailReboot(ILrLock lck) {
            _channel.Reboot();
            // Don't call Disconnect because it uses nested lock; this lock is already held
            Thread.Sleep(10000);
            const int NUM_REBOOT_RETRIES = 20;
            string address = _address;
            int i = 0;
            for(; i < NUM_REBOOT_RETRIES; i++) {
                try {
                    _logger.Info($"After rail reboot, attempt {i}/{NUM_REBOOT_RETRIES} to Connect...");
                    if(Connect(address, lck)) {
                        break;
                    }
                } catch(Exception ex) {
                    _logger.Info($"After rail reboot, Connect threw exception during attempt {i}. Error was: {ex.Message}");
                }
                Thread.Sleep(1000);
            }
            // i reaches 20 only when no attempt broke out of the loop.
            if(i == NUM_REBOOT_RETRIES) {
                throw new Exception("Rail: Did not respond after reboot command.");
            }
            if(IsDriveFaulted(lck)) {
                throw new Exception("Rail: Drive is still in fault state after reboot.");
            }
            if(!SetDriveState(true, lck)) {
                throw new Exception("Rail: Unable to enable drive after rebooting.");
            }
            OnStatusUpdate?.Invoke(this, new DataEventArgs<string>("Rail reboot is complete"));
            _logger.Info("Rail: Rebooting complete");
        }

        /// <summary>
        /// Takes no lock, unlike the other motion commands, and returns false only when the link is
        /// down.
        /// </summary>
        public bool StopMotion() {
            if(!Connected) {
                return false;
            }
            _channel.Stop(true);
            return true;
        }

        #region ILockable members
        /// <summary>
        /// Delegates to the shared LockableImpl; the returned lock is what NestedLockHelper and the
        /// helpers check.
        /// </summary>
        public ILrLock Lock() {
            _logger.Debug("AriesController.Lock()");
            return _lockImpl.Lock();
        }

        public ILrLock TryLock() {
            _logger.Debug("AriesController.TryLock()");
            return _lockImpl.TryLock();
        }
        #endregion ILockable members
    }
}
