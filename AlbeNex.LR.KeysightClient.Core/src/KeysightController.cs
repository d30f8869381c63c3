using System;
using System.Threading;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11.Utils;

namespace AlbeNex.LR.KeysightClient.Core
{
    /// <summary>
    /// The Keysight laser interferometer of the range-calibration station, driven through
    /// <see cref="KeysightLmk"/>.
    /// </summary>
    internal class KeysightController : ICalibrationInterferometerController
    {
        private readonly KeysightLmk _lmk = new KeysightLmk();
        private readonly LockableImpl _lockImpl = new LockableImpl();
        private readonly ILog _logger = LogManager.GetLogger();

        public bool Connected { get; private set; }

        public bool Connect(float deadPath, CancellationToken cancellationToken = default)
        {
            using (var l = new NestedLockHelper(this, null))
            {
                cancellationToken.ThrowIfCancellationRequested();
                Connected = _lmk.Connect(deadPath);
                if (!Connected)
                    _logger.Error($"Keysight connect failed: {_lmk.GetErrors()}");
                return Connected;
            }
        }

        public void Disconnect(ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using (var l = new NestedLockHelper(this, lck))
            {
                cancellationToken.ThrowIfCancellationRequested();
                _lmk.Disconnect();
                Connected = false;
            }
        }

        /// <summary>
        /// The distance the interferometer reads; nominal is not used by the device. A failed
        /// reading throws with the device's errors.
        /// </summary>
        public double Measure(double nominal = double.NaN, bool pollEnvironment = false, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using (var l = new NestedLockHelper(this, lck))
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (!Connected)
                    throw new InvalidOperationException("Keysight interferometer is not connected.");
                var distance = _lmk.Measure(pollEnvironment);
                if (distance < 0)
                    throw new InvalidOperationException($"Keysight measurement failed: {_lmk.GetErrors()}");
                return distance;
            }
        }

        public bool SetHome(double setPosition, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using (var l = new NestedLockHelper(this, lck))
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (!Connected)
                    return false;
                _lmk.SetHome(setPosition);
                return true;
            }
        }

        public ILrLock Lock() => _lockImpl.Lock();

        public ILrLock TryLock() => _lockImpl.TryLock();
    }
}
