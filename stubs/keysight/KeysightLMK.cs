// Stand-in for Keysight's managed LMK wrapper (namespace Keysight: KeysightLMK and MeasureData),
// which the generation-6 toolkit's range-calibration lab tools (AlbeNex.LR.ToolkitUI6) use and which cannot be had
// here, together with the laser it drives. Plain C# for net48 (no native driver needed): like the
// aLsrCalx64 stand-in beside it, the laser reads the travel of the calibration-rail carriage, whose
// position (mm) the rail stand-in writes to $TMPDIR/albenex-calibration-rail.pos. Distances are in
// millimetres. Only the members AlbeNex.LR.ToolkitUI6 calls are here.
using System;
using System.Globalization;
using System.IO;

namespace Keysight
{
    public class MeasureData
    {
        public enum LaserStatus
        {
            LASER_STATUS_OK = 0,
            LASER_STATUS_NOT_READY = 1,
            LAS_ERROR = 2,
            LSTAT_PATH_ERROR = 3,
            PathError = LSTAT_PATH_ERROR,
        }

        private readonly double _distance;
        private readonly double _quality;
        private readonly LaserStatus _status;

        private readonly double _airTemp;
        private readonly double _airPressure;

        public MeasureData(double distance, double qualityPercent, LaserStatus status, double airTemp = 20.0, double airPressure = 760.0)
        {
            _distance = distance;
            _quality = qualityPercent;
            _status = status;
            _airTemp = airTemp;
            _airPressure = airPressure;
        }

        /// <summary>Air temperature at the laser's weather sensor, °C.</summary>
        public double getAirTemp() => _airTemp;

        /// <summary>Air pressure at the laser's weather sensor, mmHg.</summary>
        public double getAirPressure() => _airPressure;

        public double getDistance() => _distance;

        public double getQualityPercent() => _quality;

        public LaserStatus getStatus() => _status;
    }

    public class KeysightLMK
    {
        private bool _connected;
        private double _preset;
        private double _carriageAtReset;

        private static string CarriageFile => Path.Combine(Path.GetTempPath(), "albenex-calibration-rail.pos");

        /// <summary>
        /// Opens the laser with the given dead path (mm); a negative dead path is refused.
        /// </summary>
        public bool connect(float deadPath)
        {
            if (deadPath < 0)
                return false;
            _connected = true;
            resetPos(0);
            return true;
        }

        public void disconnect() => _connected = false;

        /// <summary>
        /// The present carriage position now reads as position.
        /// </summary>
        public void resetPos(double position)
        {
            _preset = position;
            _carriageAtReset = Carriage();
        }

        /// <summary>
        /// The distance travelled since the last reset plus its preset, or null when the laser is
        /// not connected.
        /// </summary>
        public MeasureData measure(bool pollEnvironment)
        {
            if (!_connected)
                return null;
            return new MeasureData(_preset + (Carriage() - _carriageAtReset), 100.0, MeasureData.LaserStatus.LASER_STATUS_OK,
                LabAir(0, 20.0), LabAir(1, 760.0));
        }

        /// <summary>
        /// The lab air the weather sensor reads: ALBENEX_LAB_AIR="°C,mmHg", else 20 °C and 760 mmHg.
        /// </summary>
        private static double LabAir(int index, double standard)
        {
            var parts = (Environment.GetEnvironmentVariable("ALBENEX_LAB_AIR") ?? string.Empty).Split(',');
            return parts.Length == 2 && double.TryParse(parts[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : standard;
        }

        /// <summary>
        /// The carriage position; a rail that has not moved yet sits at 0.
        /// </summary>
        private static double Carriage()
        {
            try
            {
                if (File.Exists(CarriageFile) &&
                    double.TryParse(File.ReadAllText(CarriageFile).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var mm))
                    return mm;
            }
            catch (IOException)
            {
            }

            return 0.0;
        }
    }
}
