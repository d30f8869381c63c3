using System;

namespace AlbeNex.LR.UI10.Video
{
    /// <summary>
    /// Converts between the shutter-speed choices and exposure times in seconds (Manual_1_60 is
    /// 1/60 s).
    /// </summary>
    internal static class G4VideoShutterSpeedExtension
    {
        private static readonly G4VideoShutterSpeed[] s_fixed =
        {
            G4VideoShutterSpeed.Manual_1_8, G4VideoShutterSpeed.Manual_1_15, G4VideoShutterSpeed.Manual_1_20,
            G4VideoShutterSpeed.Manual_1_30, G4VideoShutterSpeed.Manual_1_40, G4VideoShutterSpeed.Manual_1_60,
            G4VideoShutterSpeed.Manual_1_125, G4VideoShutterSpeed.Manual_1_200, G4VideoShutterSpeed.Manual_1_250,
            G4VideoShutterSpeed.Manual_1_500, G4VideoShutterSpeed.Manual_1_1000
        };

        /// <summary>
        /// Exposure time of a fixed choice; Auto and Manual_Custom have none.
        /// </summary>
        public static double ToSpeed(this G4VideoShutterSpeed speed)
        {
            switch (speed)
            {
                case G4VideoShutterSpeed.Manual_1_8: return 1.0 / 8;
                case G4VideoShutterSpeed.Manual_1_15: return 1.0 / 15;
                case G4VideoShutterSpeed.Manual_1_20: return 1.0 / 20;
                case G4VideoShutterSpeed.Manual_1_30: return 1.0 / 30;
                case G4VideoShutterSpeed.Manual_1_40: return 1.0 / 40;
                case G4VideoShutterSpeed.Manual_1_60: return 1.0 / 60;
                case G4VideoShutterSpeed.Manual_1_125: return 1.0 / 125;
                case G4VideoShutterSpeed.Manual_1_200: return 1.0 / 200;
                case G4VideoShutterSpeed.Manual_1_250: return 1.0 / 250;
                case G4VideoShutterSpeed.Manual_1_500: return 1.0 / 500;
                case G4VideoShutterSpeed.Manual_1_1000: return 1.0 / 1000;
                default: throw new ArgumentException("Shutter speed " + speed + " has no fixed exposure time");
            }
        }

        /// <summary>
        /// The choice that matches what the camera reports: Auto in auto exposure, otherwise the
        /// fixed speed equal to the time (within 1%), else Manual_Custom.
        /// </summary>
        public static G4VideoShutterSpeed FromSpeed(G4CameraExposureMode mode, double speed)
        {
            if (mode == G4CameraExposureMode.Auto)
            {
                return G4VideoShutterSpeed.Auto;
            }
            foreach (G4VideoShutterSpeed s in s_fixed)
            {
                double t = s.ToSpeed();
                if (Math.Abs(speed - t) <= t * 0.01)
                {
                    return s;
                }
            }
            return G4VideoShutterSpeed.Manual_Custom;
        }
    }
}
