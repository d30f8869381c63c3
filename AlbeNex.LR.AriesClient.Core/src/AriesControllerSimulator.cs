/*
 * Stands in for the rail without hardware: Connect and Disconnect only toggle Connected, and every
 * speed, move, reset and stop call returns true at once. Locking uses its own LockableImpl as the
 * real controller does, and Move(double) still takes the lock before its no-op float overload.
 * OnStatusUpdate is never raised.
 */
using AlbeNex.LR.AriesClient.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11.Utils;
using System;
using System.Net;
using System.Threading;

namespace AlbeNex.LR.AriesClient.Core {
    /// <summary>
    /// Simulated range calibration linear rail that needs no Aries motion controller.
    /// </summary>
    class AriesControllerSimulator : ICalibrationRailController {
        private readonly ILog _logger = LogManager.GetLogger();
        private readonly LockableImpl _lockImpl = new LockableImpl();

        public event EventHandler<DataEventArgs<string>> OnStatusUpdate;

        /// <summary>
        /// Reflects only the last Connect or Disconnect call; no link is tested.
        /// </summary>
        public bool Connected { get; private set; }

        public bool Connect(IPAddress address, ILrLock lck = null) {
            Connected = true;
            return true;
        }

        public bool Connect(string address, ILrLock lck = null) {
            Connected = true;
            return true;
        }

        public bool Disconnect(ILrLock lck = null) {
            Connected = false;
            return true;
        }

        /// <summary>
        /// Accepts any value, with no range check.
        /// </summary>
        public bool SetMoveVelocity(double velocity, ILrLock lck = null) {
            return true;
        }

        /// <param name="millimeters">target distance in mm to travel (relative move)</param>
        public bool Move(double millimeters, ILrLock lck = null) {
            using(NestedLockHelper l = new NestedLockHelper(this, lck)) {
                return Move((float)millimeters, l);
            }
        }

        public bool Move(float millimeters, ILrLock lck = null) {
            return true;
        }

        public bool Reset(double resetVelocity = 175, double homeOffsetVelocity = 50, ILrLock lck = null) {
            return true;
        }

        public bool StopMotion() {
            return true;
        }

        #region ILockable members
        /// <summary>
        /// Logs under the AriesController name, so simulator lock use looks the same in logs.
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
