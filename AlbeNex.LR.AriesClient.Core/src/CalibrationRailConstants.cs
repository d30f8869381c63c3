/*
 * Defaults for homing and the speed limit: rail length and home offset in millimeters, and maximum
 * speed.
 */
namespace AlbeNex.LR.AriesClient.Core {
    class CalibrationRailConstants {
        public const float DEFAULT_RAIL_LENGTH = 5000f;
        public const float DEFAULT_HOME_OFFSET = 100f;
        public const float MAX_VELOCITY = 200f;
    }
}
