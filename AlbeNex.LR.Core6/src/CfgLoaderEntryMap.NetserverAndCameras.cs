/*
 * Declares the expected entries of four configuration kinds on a CfgGeneric, one LoadEntity call
 * per entry: netserver, red laser, camera calibration and USB camera. Each call gives a section, a
 * key, a third argument, a description and a value type. The third argument is empty except for
 * CfgName, where it is the quoted name of the kind. The static methods only add entries to the cfg
 * passed in. Which entries are added depends on cfg.FirmwareVersion, so it must already hold the
 * target version when a method is called.
 */
using System;

using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    internal partial class CfgLoaderEntryMap
    {
        /// <summary>
        /// Builds the netserver entry set in three parts: entries every version gets, a block that
        /// needs firmware major 8 or later, and one entry tied to IdcVersion. Both Type keys are
        /// plain ints whose meaning lives only in their description strings. The host type uses
        /// single-bit values (4, 8, 16, 32, 64), so each host is one bit. The scanner type counts
        /// up from 0 to 8 instead.
        /// </summary>
        private static void LoadNetserver(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"netserver\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("Host Information", "Type", "", "CLR100b = 4, MV200 = 8, MV250 = 16, MV300 = 32, MV400=64", typeof(int));
            cfg.LoadEntity("Scanner Information", "Type", "", "MV200=0,MV200_60M=1,MV250=2,MV330=3,MV350=4,MV331=5,MV351=6,MV430=7,MV450=8", typeof(int));
            cfg.LoadEntity("Scanner Information", "MceRev", "", "Revision of the MCE code", typeof(int));

            // Only the major number is compared. Firmware 7.x gets none of this block. Firmware
            // 9.x gets all of it, including the two Camera entries. Firmware 10.x or later gets
            // Oven, Environment and Hardware but not the Camera entries.
            if (cfg.FirmwareVersion.Major >= 8)
            {
                cfg.LoadEntity("Oven", "Model", "", "Oven Model", typeof(int));
                cfg.LoadEntity("Environment", "Version", "", "Environment Version", typeof(int));
                if (cfg.FirmwareVersion.Major < 10)
                {
                    cfg.LoadEntity("Camera", "CameraModel", "", "0 - EVI401, 1 - FCBIX45A", typeof(int));
                    cfg.LoadEntity("Camera", "CameraLocation", "", "Camera Location 0 = Vertical, 1 = Horizontal", typeof(int));
                }
                // This call and the next two pass the longer overload ending in true. All three
                // descriptions mark these entries read only.
                cfg.LoadEntity("Hardware", "HardwareFeatures", "", "Hardware Features (read only)", typeof(uint), CfgGeneric.CfgEntry.doubleType.Unknown, true);
                cfg.LoadEntity("Hardware", "RgCpldVersion", "", "Range Board CPLD Version (read only)", typeof(uint), CfgGeneric.CfgEntry.doubleType.Unknown, true);
                cfg.LoadEntity("Hardware", "McCpldVersion", "", "Motion Controller CPLD Versionn (read only)", typeof(uint), CfgGeneric.CfgEntry.doubleType.Unknown, true);
            }
            // This compares the whole version object, not just Major, and is strict. A version
            // equal to IdcVersion does not get OverrideEnhanced; only a later one does.
            if (cfg.FirmwareVersion > IdcVersion)
            {
                cfg.LoadEntity("Hardware", "OverrideEnhanced", "", "Override Enhanced Hardware Features, Simulating Non-Enhanced Hardware", typeof(bool));
            }

            // The same LoggerLevel entry, with identical text, is also registered by LoadRedLaser
            // and LoadCameraUsb but not by LoadCameraCal.
            cfg.LoadEntity("Logger", "LoggerLevel", "", "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)", typeof(int));
            // The six Advise Status entries come in time/temperature pairs. Times are typed as
            // string and temperatures as double, and every one of them passes the trailing true.
            cfg.LoadEntity("Advise Status", "LastSelfTestTime", "", "Time of last self test", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, true);
            cfg.LoadEntity("Advise Status", "LastSelfTestTemp", "", "Temperature of last self test", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, true);
            cfg.LoadEntity("Advise Status", "LastFlipTestTime", "", "Time of last flip test", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, true);
            cfg.LoadEntity("Advise Status", "LastFlipTestTemp", "", "Temperature of last flip test", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, true);
            cfg.LoadEntity("Advise Status", "LastCalibrationTime", "", "Time of last calibration", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, true);
            cfg.LoadEntity("Advise Status", "LastCalibrationTemp", "", "Temperature of last calibration", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, true);
        }

        /// <summary>
        /// Has no firmware check, so every version gets the same eleven entries. Entries described
        /// as Obsolete are still registered and stay part of the red laser entry set.
        /// </summary>
        private static void LoadRedLaser(CfgGeneric cfg)
        {
            cfg.LoadEntity("", "CfgName", "\"redlaser\"", "Configuration Type", typeof(string));
            cfg.LoadEntity("Hardware", "ControlPort", "", "Obsolete", typeof(string));
            cfg.LoadEntity("Hardware", "InfiberLaserPort", "", "Obsolete", typeof(string));
            cfg.LoadEntity("Hardware", "Enabled", "", "Enable Red Laser", typeof(bool));
            cfg.LoadEntity("Infiber Laser", "Intensity", "", "Current laser intensity", typeof(int));
            cfg.LoadEntity("Infiber Laser", "MinIntensity", "", "Minimum laser intensity", typeof(int));
            cfg.LoadEntity("Infiber Laser", "MaxIntensity", "", "Maximum laser intensity", typeof(int));
            cfg.LoadEntity("Collimated Laser", "Mode", "", "Obsolete", typeof(int));
            cfg.LoadEntity("Collimated Laser", "Installed", "", "Obsolete", typeof(bool));
            cfg.LoadEntity("Diagnostics", "Status", "", "Obsolete", typeof(uint));
            cfg.LoadEntity("Logger", "LoggerLevel", "", "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)", typeof(int));
        }

        /// <summary>
        /// Builds the camera calibration entry set in two groups: a Settings block of double
        /// coefficients and a CirclePointingModel block.
        /// </summary>
        private static void LoadCameraCal(CfgGeneric cfg)
        {
            // The whole body sits inside this check. For firmware the checker does not accept, not
            // even CfgName is registered, and the cfg gets no entries from this method.
            if (FirmwareSupportChecker.IsPreG4(cfg.FirmwareVersion))
            {
                cfg.LoadEntity("", "CfgName", "\"cameracal\"", "Configuration Type", typeof(string));
                cfg.LoadEntity("", "Valid", "", "Valid calibration settings.", typeof(bool));
                cfg.LoadEntity("Settings", "InitialOffsetX", "", "InitialOffsetX", typeof(double));
                cfg.LoadEntity("Settings", "InitialOffsetY", "", "InitialOffsetY", typeof(double));
                cfg.LoadEntity("Settings", "C0", "", "C0", typeof(double));
                cfg.LoadEntity("Settings", "C1", "", "C1", typeof(double));
                cfg.LoadEntity("Settings", "C2", "", "C2", typeof(double));
                cfg.LoadEntity("Settings", "C3", "", "C3", typeof(double));
                cfg.LoadEntity("Settings", "Z0", "", "Z0", typeof(double));
                cfg.LoadEntity("Settings", "Z1", "", "Z1", typeof(double));
                cfg.LoadEntity("Settings", "Z2", "", "Z2", typeof(double));
                cfg.LoadEntity("Settings", "Z3", "", "Z3", typeof(double));
                cfg.LoadEntity("Settings", "F0", "", "F0", typeof(double));
                cfg.LoadEntity("Settings", "F1", "", "F1", typeof(double));
                cfg.LoadEntity("Settings", "F2", "", "F2", typeof(double));
                cfg.LoadEntity("Settings", "F3", "", "F3", typeof(double));
                cfg.LoadEntity("Settings", "FinalSpin", "", "FinalSpin", typeof(double));
                cfg.LoadEntity("Settings", "FinalOffsetX", "", "FinalOffsetX", typeof(double));
                cfg.LoadEntity("Settings", "FinalOffsetY", "", "FinalOffsetY", typeof(double));
                cfg.LoadEntity("Settings", "EllipseAxisX", "", "EllipseAxisX", typeof(double));
                cfg.LoadEntity("Settings", "EllipseAxisY", "", "EllipseAxisY", typeof(double));
                cfg.LoadEntity("Settings", "AzShift", "", "AzShift", typeof(double));
                cfg.LoadEntity("Settings", "E0", "", "E0", typeof(double));
                // This key is used verbatim as both key and description, like the other Settings
                // entries above it.
                cfg.LoadEntity("Settings", "m_dSacDTR", "", "m_dSacDTR", typeof(double));
                // The circle pointing model holds one bool switch, then the same seven parameters
                // for X and for Y (D, Zd, Theta, Phi and quadratic A, B, C), then one shared
                // dRotation.
                cfg.LoadEntity("CirclePointingModel", "Enable", "", "Enable the circular pointing model.", typeof(bool));
                cfg.LoadEntity("CirclePointingModel", "dDX", "", "Distance from mirror to zoom intersection", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dZdX", "", "Distance from camera to laser intersection", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dThetaX", "", "Angle between zoom center and red laser", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dPhiX", "", "Field of view for 18x zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dAX", "", "Quadratic coefficient for offsets due to zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dBX", "", "Quadratic coefficient for offsets due to zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dCX", "", "Quadratic coefficient for offsets due to zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dDY", "", "Distance from mirror to zoom intersection", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dZdY", "", "Distance from camera to laser intersection", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dThetaY", "", "Angle between zoom center and red laser", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dPhiY", "", "Field of view for 18x zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dAY", "", "Quadratic coefficient for offsets due to zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dBY", "", "Quadratic coefficient for offsets due to zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dCY", "", "Quadratic coefficient for offsets due to zoom", typeof(double));
                cfg.LoadEntity("CirclePointingModel", "dRotation", "", "Angular offset (from azimuth)", typeof(double));

                // This check nests inside the pre-G4 check, so the three coefficient entries need
                // both conditions. For example, a pre-G4 firmware at major 7 gets the model above
                // but none of these scaling entries.
                if (cfg.FirmwareVersion.Major >= 8)
                {
                    cfg.LoadEntity("CirclePointingModelCoeff", "dBaseZoom", "", "Base Zoom for Scaling", typeof(double));
                    cfg.LoadEntity("CirclePointingModelCoeff", "dPhiXSlope", "", "Field of View Slope", typeof(double));
                    cfg.LoadEntity("CirclePointingModelCoeff", "dPhiYSlope", "", "Field of View Slope", typeof(double));
                }
            }
        }

        /// <summary>
        /// The body is gated by IsG4 where LoadCameraCal uses IsPreG4. Firmware the checker does
        /// not accept gets no camera_usb entries, CfgName included.
        /// </summary>
        private static void LoadCameraUsb(CfgGeneric cfg)
        {
            if (FirmwareSupportChecker.IsG4(cfg.FirmwareVersion))
            {
                cfg.LoadEntity("", "CfgName", "\"camera_usb\"", "Configuration Type", typeof(string));
                // Width, Height, FrameRate, ColorMode and ServerProtocol pass the trailing true.
                // ShutterSpeed, ExposureMode, AzNALFrameDelay and ColorTemperature use the short
                // form.
                cfg.LoadEntity("Camera", "Width", "", "video resolution width (pixels,default=2048)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, true);
                cfg.LoadEntity("Camera", "Height", "", "video resolution height (pixels,default=2048)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, true);
                cfg.LoadEntity("Camera", "FrameRate", "", "video frame rate (frames/sec, default=30.0)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, true);
                // The longest overload adds a second bool, ConfigValueType.Unknown and a format
                // string. If that string is applied as a standard .NET numeric format, F6 shows
                // the 5.0 default as 5.000000.
                cfg.LoadEntity("Camera", "MinFrameRate", "", "minimum video frame rate (frames/sec, default=5.0)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, true, true, ConfigValueType.Unknown, "F6");
                cfg.LoadEntity("Camera", "ColorMode", "", "video color mode ([CBYCRY|YCBYCR],default=CBYCRY)", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, true);
                cfg.LoadEntity("Camera", "ShutterSpeed", "", "shutter speed in 1/seconds (default=30 (=>1/30))", typeof(double));
                cfg.LoadEntity("Camera", "ExposureMode", "", "exposure Mode ([Auto|ShutterPriority],default=ShutterPriority)", typeof(string));
                cfg.LoadEntity("Camera", "ServerProtocol", "", "server protocol ([tcp],default=tcp)", typeof(string), CfgGeneric.CfgEntry.doubleType.Unknown, true);
                cfg.LoadEntity("Camera", "AzNALFrameDelay", "", "number of frames to delay sending updated system azimuth (default=2)", typeof(int));
                cfg.LoadEntity("Camera", "ColorTemperature", "", "color temperature of light source in degrees Kelvin ([3200|5000|6500],default=5000)", typeof(int));
                // Unlike the Camera entries above, this one passes false as the first bool while
                // keeping the extended overload. Its F1 format matches the stated 0.1 step; 1.0
                // would show as 1.0.
                cfg.LoadEntity("Camera", "GammaCorrection", "", "pixel color intensity in 0.1 increments ([0.1 - 4.0],default=1.0)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Unknown, "F1");
                cfg.LoadEntity("Calibration", "LaserPositionX", "", "the x pixel position of the laser (pixels,default=1024)", typeof(double));
                cfg.LoadEntity("Calibration", "LaserPositionY", "", "the y pixel position of the laser (pixels,default=1024)", typeof(double));
                // This is the only entry in the file typed doubleType.Angular rather than Unknown.
                // It uses F6 like MinFrameRate.
                cfg.LoadEntity("Calibration", "ImageSensorAngleOffset", "", "// the azimuth angle offset in the camera calibration (default=0)", typeof(double), CfgGeneric.CfgEntry.doubleType.Angular, false, true, ConfigValueType.Unknown, "F6");
                // The two RangeMag entries use lowercase e6, the standard exponential format with
                // six fraction digits. Under that format the stated 6.240318E-5 default would show
                // as 6.240318e-005.
                cfg.LoadEntity("Calibration", "RangeMagSlope", "", "the slope of the linear rate of magnification range dependence (radians/(pixel*meter),default=0", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Unknown, "e6");
                cfg.LoadEntity("Calibration", "RangeMagOffset", "", "the offset of the linear rate of magnification range dependence (radians/pixel, default=6.240318E-5)", typeof(double), CfgGeneric.CfgEntry.doubleType.Unknown, false, true, ConfigValueType.Unknown, "e6");
                // LoggerLevel is registered last and inside the G4 check, so it is absent whenever
                // the camera_usb entries are.
                cfg.LoadEntity("Logger", "LoggerLevel", "", "Task logger verbosity level (trace(0), debug(1), info(2),  warning(3), error(4), critical(5), off(6), default=2)", typeof(int));
            }
        }
    }
}
