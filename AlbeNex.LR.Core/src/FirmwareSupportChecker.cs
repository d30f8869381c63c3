namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Thresholds are built with MV430 or MV331 scanner types and various release types, but
    /// comparison ignores both. Only major, minor, revision, build and local modifications matter.
    /// </summary>
    internal static class FirmwareSupportChecker
    {
        public static bool IsMCMDatabaseAvailable(FirmwareVersion fw)
        {
            return (fw.Major == 9 && fw > new FirmwareVersion(ScannerType.MV331, 9, 0, 4, FirmwareReleaseType.Alpha)) || (fw > new FirmwareVersion(ScannerType.MV430, 10, 3, 0, FirmwareReleaseType.Alpha));
        }

        public static bool IsAccelerometerPresent(FirmwareVersion fw)
        {
            // The test is strictly greater than 10.4.0.0. 10.4.0 build 0 without local
            // modifications is excluded, and 10.4.0 build 1 is included. A null fw throws
            // InvalidOperationException.
            return fw > new FirmwareVersion(ScannerType.MV430, 10, 4, 0, FirmwareReleaseType.Alpha);
        }

        public static bool IsPreG4(FirmwareVersion fw)
        {
            // Null counts as pre-G4 here and as not G4 below, so exactly one of the two always
            // holds.
            return fw == null || fw.Major < 10;
        }

        public static bool IsG4(FirmwareVersion fw)
        {
            return fw != null && fw.Major >= 10;
        }

        public static bool IsFanControlSupported(FirmwareVersion fw)
        {
            return fw > new FirmwareVersion(ScannerType.MV430, 10, 4, 0, FirmwareReleaseType.Alpha);
        }

        public static bool IsGERequestPartialScanProgressAvailable(FirmwareVersion fw, out bool initialVal)
        {
            bool available = false;
            initialVal = false;

            if (fw == null)
            {
                return available;
            }

            // 10.5.2 Alpha compares equal to 10.5.2 Beta and Release, so this threshold is the
            // same as in the two checks below. initialVal becomes true only from 10.6.0.
            if (fw >= new FirmwareVersion(ScannerType.MV430, 10, 5, 2, FirmwareReleaseType.Alpha))
            {
                available = true;

                if (fw >= new FirmwareVersion(ScannerType.MV430, 10, 6, 0, FirmwareReleaseType.Alpha))
                {
                    // as of now (10.6.0 Alpha):
                    // target Partial messages are sent once per 'control-loop cycle'
                    // by default, these messages are enabled (turned ON)
                    // they can be turned OFF via the GE command
                    // these target messages then become available in the LaserRadar data stream
                    // this is the default behavior, no matter what firmware the scanner is running
                    initialVal = true;
                }
            }

            return available;
        }

        /// <summary>
        /// Returns true for firmware verisons which recognize negative scan travel velocities (D / p35176, D / p33031,
        /// DEPRECATED D / p32667 versions), false for previous versions which interpret negative travel velocity as a request
        /// for "fast scan"
        /// </summary>
        /// <param name="fw">FirmwareVersion object representing the scanner firmware</param>
        /// <returns>True if the supplied firmware recognizes negative target velocity</returns>
        public static bool RecognizesNegativeScanTravelVelocities(FirmwareVersion fw)
        {
            // A null fw throws InvalidOperationException here rather than returning false.
            return fw >= new FirmwareVersion(ScannerType.MV430, 10, 5, 2, FirmwareReleaseType.Beta);
        }

        /// <summary>
        /// Returns true for firmware verisons which report status and config either when requested by the application or when status and config
        /// events occur at robot,  false for previous versions which report status and config on a fixed schedule regardless of application status.
        /// 
        /// This feature has both robot and playback implications. Robot status and config messages are typically issued at 10Hz regardless of how the 
        /// application advises the robot to send status messages. This ignorance of advise status message wastes robot CPU and bandwidth.
        /// Playback status and config messages can only be fetched from captured TPI files using API. These advise status messages can now be cached to
        /// remove the dependency on capture file order and time between status and config messages.
        /// 
        /// DEPRECATED D / p36076 versions were verified using ASI_ConfigScanner_36076.xsc (see NOTE 2 at D / p36076) only, logs denote status advisory
        /// at exactly the right time (AlmaStatus display navigation set to STATUS_ADVISE x then press UPDATE)
        /// </summary>
        /// <param name="fw">FirmwareVersion object representing the scanner firmware</param>
        /// <returns>True if the supplied firmware supports status / config advisory</returns>
        public static bool SupportsAdviseStatusConfigCaching(FirmwareVersion fw)
        {
            return fw >= new FirmwareVersion(ScannerType.MV430, 10, 5, 2, FirmwareReleaseType.Release);
        }

        /// <summary>
        /// Indicates if a particular reticule defocus robot target is available.  If the target is available, the defocus target ID
        /// will be set to ToolingBallDefocusTargetId.  If the target is not available, ToolingBallDefocusTargetId = 0.  In that case
        /// only focus targets are available.
        /// </summary>
        /// <param name="fw">A FirmwareVersion object representing the scanner firmware</param>
        /// <returns>True if the supplied firmware supports ToolingBallDefocusTargetId</returns>
        public static bool IsToolingBallDefocusTargetSupported(FirmwareVersion fw)
        {
            bool bSupported = false;

            if (fw == null)
            {
                return bSupported;
            }

            // Null returns false before this comparison, because the >= operator would throw.
            if (fw >= new FirmwareVersion(ScannerType.MV430, 10, 5, 3, FirmwareReleaseType.Alpha))
            {
                // as of now (10.5.3 Alpha) ToolingBallDefocusTargetId = 7 (status.config field) when ToolingBallDefocus target is available, 0 otherwise
                bSupported = true;
            }

            return bSupported;
        }
    }
}
