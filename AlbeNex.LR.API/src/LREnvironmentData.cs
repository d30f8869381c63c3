using AlbeNex.LR.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// Environmental data from a laser tracker.
    /// </summary>
    public class LREnvironmentData
    {
        /// <summary>
        /// Date and time environmentals were updated.
        /// </summary>
        private DateTime DateTimeEnv { get; set; }
        /// <summary>
        /// Date and time linearity data was updated.
        /// </summary>
        private DateTime DateTimeLinearity { get; set; }
        /// <summary>
        /// Date and time probe data was updated.
        /// </summary>
        private DateTime DateTimeProbes { get; set; }

        /// <summary>
        /// Lookup table of sensors and their values.
        /// </summary>
        private Dictionary<EnvironmentSensor, double> Values = new Dictionary<EnvironmentSensor, double>();

        /// <summary>
        /// LREnvironmentData constructor.
        /// </summary>
        /// <param name="env">Environment data from the tracker.</param>
        internal LREnvironmentData(Comm.ITxnClrEnvironment env)
        {
            // Null input leaves no sensors, and all timestamps stay at DateTime.MinValue.
            if (null == env)
            {
                return;
            }

            // Generic data lists its sensors by name. Legacy data is a plain array read by index.
            if (env is Comm.ITxnClrEnvironmentGeneric)
            {
                InitFromEnvGeneric(env as Comm.ITxnClrEnvironmentGeneric);
            }
            else
            {
                InitFromLegacyEnv(env);
            }
        }

        /// <summary>
        /// Initialize the LREnvironmentData from generic environment data.
        /// </summary>
        /// <param name="env">Generic environment data.</param>
        private void InitFromEnvGeneric(Comm.ITxnClrEnvironmentGeneric env)
        {
            // The three timestamp entries are taken out as times and are not listed as sensors.
            // Other sensors are kept only if they appear in the API sensor set, and a repeated
            // sensor overwrites the earlier value.
            foreach (var sensor in env.Sensors)
            {
                if (ClrEnvironment.dtEnv == sensor)
                {
                    DateTimeEnv = EnvironmentEnumHelper.DoubleToDateTime(env.GetEnvironmentValue(sensor));
                }
                else if (ClrEnvironment.dtLinearity == sensor)
                {
                    DateTimeLinearity = EnvironmentEnumHelper.DoubleToDateTime(env.GetEnvironmentValue(sensor));
                }
                else if (ClrEnvironment.dtProbes == sensor)
                {
                    DateTimeProbes = EnvironmentEnumHelper.DoubleToDateTime(env.GetEnvironmentValue(sensor));
                }
                else if (EnvironmentSensorExtension.SensorSet.Contains(sensor.ToAPI()))
                {
                    Values[sensor.ToAPI()] = env.GetEnvironmentValue(sensor);
                }
            }
        }

        /// <summary>
        /// Initialize the LR environment data from legacy environment data.
        /// </summary>
        /// <param name="env">Legacy environment data.</param>
        private void InitFromLegacyEnv(Comm.ITxnClrEnvironment env)
        {
            // Each array index is cast directly to EnvironmentSensor, so the legacy array order
            // must match the enum order.
            double[] envData = env.GetEnvironmentDataArray();
            for (int ix = 0; ix < envData.Length; ++ix)
            {
                Values[(EnvironmentSensor)ix] = envData[ix];
            }
            // Legacy data has no timestamps, so the environment time is the time of this call and
            // the other two are MinValue.
            DateTimeEnv = DateTime.Now;
            DateTimeLinearity = DateTime.MinValue;
            DateTimeProbes = DateTime.MinValue;
        }

        /// <summary>
        /// An array of sensors that are associated with this environment data.
        /// </summary>
        public EnvironmentSensor[] Sensors
        {
            get
            {
                // Returns a new array of the current keys. The order is not guaranteed.
                return Values.Keys.ToArray();
            }
        }

        /// <summary>
        /// Checks for existence of the sensor in the environment.
        /// </summary>
        /// <param name="sensor">Type of sensor.</param>
        /// <returns>True if the sensor is sampled; otherwise false.</returns>
        public bool HasSensorValue(EnvironmentSensor sensor)
        {
            return Values.ContainsKey(sensor);
        }

        /// <summary>
        /// Get the value of the specified sensor.
        /// </summary>
        /// <param name="sensor">The sensor of which to get the value.</param>
        /// <returns>The value from the sensor.</returns>
        public double GetSensorValue(EnvironmentSensor sensor)
        {
            // NaN marks a sensor with no sample, so callers can tell it apart from a real 0.
            if (HasSensorValue(sensor))
            {
                return Values[sensor];
            }

            return double.NaN;
        }

        /// <summary>
        /// Get the time of last update for sensor.
        /// </summary>
        /// <param name="sensor">The sensor.</param>
        /// <returns>The time of last update for the indicated sensor.</returns>
        public DateTime GetSensorTime(EnvironmentSensor sensor)
        {
            // Sensors without a sample return MinValue. Sensors with a sample take the timestamp
            // of the group they belong to.
            if (!HasSensorValue(sensor))
            {
                return DateTime.MinValue;
            }
            switch (sensor)
            {
                case EnvironmentSensor.AirTemperature:
                case EnvironmentSensor.AirPressure:
                case EnvironmentSensor.RelativeHumidity:
                case EnvironmentSensor.ReflectorTemperature:
                    return DateTimeEnv;
                case EnvironmentSensor.ProbeAirTemperature:
                case EnvironmentSensor.AirTurbulence:
                case EnvironmentSensor.ProbeAirPressure:
                case EnvironmentSensor.ProbeRelativeHumdity:
                case EnvironmentSensor.VibrationMagnitude:
                case EnvironmentSensor.VibrationMaximum:
                case EnvironmentSensor.VibrationFrequency:
                case EnvironmentSensor.VibrationStandardDeviation:
                case EnvironmentSensor.VibrationTracking:
                case EnvironmentSensor.VibrationMaxypr:
                case EnvironmentSensor.VibrationMaxx:
                case EnvironmentSensor.VibrationMaxy:
                    return DateTimeProbes;
                case EnvironmentSensor.RangeOffset:
                case EnvironmentSensor.RangeSlope:
                    return DateTimeLinearity;
            }
            // Sensors outside the listed groups fall back to the environment timestamp.
            return DateTimeEnv;
        }

        #region ========= Utility methods ==========

        /// <summary>
        /// Get the string description of the Sensor.
        /// </summary>
        /// <param name="sensor">Sensor to get a user readable description for.</param>
        /// <returns>User readable description of the sensor.</returns>
        public static string GetEnvironmentSensorDescription(EnvironmentSensor sensor)
        {
            // The cast assumes EnvironmentSensor and ClrEnvironment share numeric values.
            return EnvironmentEnumHelper.GetDescription((ClrEnvironment)sensor);
        }

        /// <summary>
        /// Get the unit type of sensor.
        /// </summary>
        /// <param name="sensor">Sensor to get unit type for.</param>
        /// <returns>Unit type for the sensor.</returns>
        public static UnitType GetEnvironmentSensorUnit(EnvironmentSensor sensor)
        {
            // Percent and meter values are reported as Unitless, so FormatToUserUnits will not
            // convert or add a suffix to them.
            switch (EnvironmentEnumHelper.GetUnits((ClrEnvironment)sensor))
            {
                case ClrEnvironmentUnit.Display:
                    return UnitType.Unitless;
                case ClrEnvironmentUnit.Pressure:
                    return UnitType.Pressure;
                case ClrEnvironmentUnit.Temperature:
                    return UnitType.Temperature;
                case ClrEnvironmentUnit.Percent:
                    return UnitType.Unitless;
                case ClrEnvironmentUnit.Angle:
                    return UnitType.Angular;
                case ClrEnvironmentUnit.Voltage:
                    return UnitType.Voltage;
                case ClrEnvironmentUnit.Meter:
                    return UnitType.Unitless;
                case ClrEnvironmentUnit.DateTime:
                    return UnitType.Unknown; // Format as date
                case ClrEnvironmentUnit.Frequency:
                    return UnitType.Frequency;
                case ClrEnvironmentUnit.Acceleration:
                    return UnitType.Acceleration;
            }
            return UnitType.Unknown;
        }

        #endregion
    }
}
