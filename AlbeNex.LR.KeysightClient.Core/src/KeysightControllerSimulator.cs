using System;
using System.Threading;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11.Utils;

namespace AlbeNex.LR.KeysightClient.Core
{
    /// <summary>
    /// Simulated interferometer that needs no Keysight hardware. Its retroreflector follows the
    /// nominal position each measurement is asked at (where the rail was sent), and readings are
    /// taken relative to the home set by <see cref="SetHome"/>.
    /// </summary>
    internal class KeysightControllerSimulator : ICalibrationInterferometerController
    {
        private readonly LockableImpl _lockImpl = new LockableImpl();
        private readonly ILog _logger = LogManager.GetLogger();

        /// <summary>
        /// Where the simulated reflector is, and the reading offset that home set.
        /// </summary>
        private double _reflectorPosition;
        private double _homeOffset;

        public bool Connected { get; private set; }

        public bool Connect(float deadPath, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            _logger.Debug($"KeysightControllerSimulator.Connect(deadPath={deadPath})");
            Connected = true;
            return true;
        }

        public void Disconnect(ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using (var l = new NestedLockHelper(this, lck))
            {
                Connected = false;
            }
        }

        /// <summary>
        /// A finite nominal moves the reflector there first; a NaN nominal reads it where it is.
        /// </summary>
        public double Measure(double nominal = double.NaN, bool pollEnvironment = false, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using (var l = new NestedLockHelper(this, lck))
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (!Connected)
                    throw new InvalidOperationException("Keysight interferometer is not connected.");
                if (double.IsFinite(nominal))
                    _reflectorPosition = nominal;
                return _reflectorPosition + _homeOffset;
            }
        }

        /// <summary>
        /// Makes the current reflector position read as setPosition.
        /// </summary>
        public bool SetHome(double setPosition, ILrLock lck = null, CancellationToken cancellationToken = default)
        {
            using (var l = new NestedLockHelper(this, lck))
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (!Connected)
                    return false;
                _homeOffset = setPosition - _reflectorPosition;
                return true;
            }
        }

        public ILrLock Lock() => _lockImpl.Lock();

        public ILrLock TryLock() => _lockImpl.TryLock();
    }
}
