using AlbeNex.LR.Core;

namespace HostSimSelector
{
    /// <summary>
    /// Single branch point that picks the matching simulator implementation for a
    /// given <see cref="ScannerType"/>.
    /// </summary>
    internal class SimulatorFactory
    {
        /// <summary>
        /// Create the matching simulator instance. Returns null for unsupported types.
        /// </summary>
        /// <param name="fwMajor">Firmware major version the simulator advertises (default 6).</param>
        /// <param name="hardwareFeatures">Bitmask of hardware feature flags passed on to the simulator.</param>
        public static Simulator.ISimulator Create(ScannerType scannerType, Simulator.Server server, int fwMajor = 6, int hardwareFeatures = 0)
        {
            switch (scannerType)
            {
                // All six supported types share one implementation; the scanner type is forwarded
                // so it can still tell them apart. A new model needs a case label here, otherwise
                // it falls through to null.
                case ScannerType.AbsoluteEncoder:
                case ScannerType.V11:
                case ScannerType.V12:
                case ScannerType.V12C:
                case ScannerType.V12L:
                case ScannerType.V13:
                    return new Simulator6.Simulator(server, scannerType, fwMajor, hardwareFeatures);
                default:
                    // Callers must check for null; unsupported types get no simulator rather than
                    // an exception.
                    return null;
            }
        }
    }
}
