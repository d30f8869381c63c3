/*
 * Declares a lockable interferometer controller contract: connect with a dead-path value, measure,
 * set home and disconnect; every method except Connect accepts an optional ILrLock and
 * cancellation token.
 */
using AlbeNex.LR.Comm11.Utils;
using System.Threading;

namespace AlbeNex.LR.KeysightClient.Core
{
    internal interface ICalibrationInterferometerController : ILockable
    {
        bool Connected { get; }
        bool Connect(float deadPath, CancellationToken cancellationToken = default);
        void Disconnect(ILrLock lck = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// Nominal defaults to NaN and pollEnvironment to false, so callers may omit both.
        /// </summary>
        double Measure(double nominal = double.NaN, bool pollEnvironment = false, ILrLock lck = null, CancellationToken cancellationToken = default);
        bool SetHome(double setPosition, ILrLock lck = null, CancellationToken cancellationToken = default);
    }
}
