using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Hardware information such as <see cref="ScannerType"/> and capabilities.
    /// </summary>
    /// <remarks>
    /// If the LR hardware is not currently connected, <see cref="IsCapabilitySupported"/> returns false
    /// </remarks>
    public class LRHardwareInfo
    {
        private IClrController IController { get; set; }

        internal LRHardwareInfo(IClrController controller) => IController = controller;

        /// <summary>
        /// Determines if the specified <paramref name="capability"/> is supported.
        /// </summary>
        public bool IsCapabilitySupported(HardwareCapabilities capability) => 
            (int)capability == ((int)HardwareCapabilities & (int)capability);

        /// <summary>
        /// Retrieves the <see cref="HardwareCapabilities"/> of the LR hardware.
        /// </summary>
        public HardwareCapabilities HardwareCapabilities
        {
            get
            {
                var capabilities = default(HardwareCapabilities);
                // Any missing link in the chain, or a closed connection, yields the empty set, so
                // callers never see stale flags from a disconnected scanner.
                if (IController?.Session?.Connection?.Connected != true)
                    return capabilities;

                // SVI grouping is granted to every MV300 controller; the remaining flags also need
                // an MV300 session to read the feature word from.
                if (IController is IClrControllerMV300)
                {
                    capabilities |= HardwareCapabilities.SVIGrouping;
                    // A scanner without a features block (firmware before 8) reports none of them.
                    if (IController.Session is ISessionMV300 session && session.ScannerFeatures != null)
                    {
                        // Each feature bit is mapped to its own capability flag, so the returned
                        // value is the union of what the scanner reports.
                        var features = new ScannerInfo(session.ScannerFeatures);
                        capabilities |= features.IsHighSpeedInstalled ?
                            HardwareCapabilities.HighSpeedScanning : 0;
                        capabilities |= features.IsScanningEngineAvailable ?
                            HardwareCapabilities.ScanningSVI : 0;
                        capabilities |= features.IsGaugingEngineAvailable ?
                            HardwareCapabilities.GaugingSVI : 0;
                        capabilities |= features.IsNetworkVideo ?
                            HardwareCapabilities.NetworkVideo : 0;
                        capabilities |= features.IsMCMDatabaseAvailable ?
                            HardwareCapabilities.MCMDatabase : 0;
                        capabilities |= features.IsAccelerometerPresent ?
                            HardwareCapabilities.Accelerometer : 0;
                        capabilities |= features.IsG4PlusEnhanced ?
                            HardwareCapabilities.G4PlusEnhanced : 0;
                        capabilities |= features.IsGEPartialScanProgressAvailable ?
                            HardwareCapabilities.GEPartialScanProgress : 0;
                    }
                }

                return capabilities;
            }
        }

        /// <summary>
        /// Retrieves the <see cref="FirmwareVersion"/> of the LR hardware.
        /// </summary>
        public FirmwareVersion FirmwareVersion => new FirmwareVersion(IController.Session.FirmwareVersion);


        /// <summary>
        /// Determines the type of scanner.
        /// </summary>
        public ScannerType ScannerType => FirmwareVersion.ScannerType;
    }
}
