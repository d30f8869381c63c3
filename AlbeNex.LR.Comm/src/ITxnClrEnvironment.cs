namespace AlbeNex.LR.Comm
{
    using System;

    using Core = AlbeNex.LR.Core;
    /// <summary>
    /// Interface for Environment state of the CLR
    /// </summary>
    internal interface ITxnClrEnvironment : ITxn
    {
        #region Environment Parameters

        /// <summary>
        /// Gets the AirPressure reading from barometer
        /// </summary>
        double AirPressure { get; }

        /// <summary>
        /// Gets the air temperature reading from air temperature sensor inside CLR
        /// </summary>
        double TemperatureAir { get; }

        /// <summary>
        /// Gets the head housing temperature sensor inside <see cref="Core.ClrOptionType.OPT_TYPE_STD_30_FC"/>
        /// </summary>
        double TemperatureHead { get; }

        /// <summary>
        /// Gets the <see cref="Core.ClrOptionType.OPT_TYPE_STD_30_FC"/> heating element's oven temperature reading
        /// </summary>
        double TemperatureLOOven { get; }
        
        /// <summary>
        /// Gets the humidity reading from CLR humidity sensor
        /// </summary>
        double Humidity { get; }

        /// <summary>
        /// Gets the pitch inclination projected against the acceleration vector of gravity.
        /// </summary>
        double InclinationPitch { get; }

        /// <summary>
        /// Gets the roll inclination projected against the acceleration vector of gravity.
        /// </summary>
        double InclinationRoll { get; }

        #endregion

        #region Laser

        /// <summary>
        /// Gets the temperature of the outer oven
        /// </summary>
        double TemperatureOuterOven { get; }

        /// <summary>
        /// Gets the Infrared laser photodiode current
        /// </summary>
        double IRLaserPD { get; }

        /// <summary>
        /// Gets the fiber laser output current
        /// </summary>
        double FiberLaserCurrent { get; }

        /// <summary>
        /// Gets the IR laser diode current
        /// </summary>
        double IRLaserCurrent { get; }

        /// <summary>
        /// Gets the TEC dissipation power of Infrared laser TEC cooling element
        /// </summary>
        double IRLaserTEC { get; }

        /// <summary>
        /// Gets the inner oven TEC dissipation power
        /// </summary>
        double InnerOvenTEC { get; }

        /// <summary>
        /// Gets the outer oven TEC dissipation power
        /// </summary>
        double OuterOvenTEC { get; }

        /// <summary>
        /// Fiber laser photodiode reading, in the laser group next to FiberLaserCurrent.
        /// </summary>
        double FiberLaserPD { get; }
        #endregion

        /// <summary>
        /// Array of environmental sensor data.
        /// </summary>
        /// <returns>Requested environmental data</returns>
        double[] GetEnvironmentDataArray();
    }

    /// <summary>
    /// Environment transaction keyed by sensor instead of fixed properties. Only the sensors listed
    /// in Sensors should be queried.
    /// </summary>
    internal interface ITxnClrEnvironmentGeneric : ITxn
    {
        /// <summary>
        /// Value for one sensor. Sensors lists which sensors are present.
        /// </summary>
        double GetEnvironmentValue(Core.ClrEnvironment sensor);

        Core.ClrEnvironment[] Sensors { get; }
    }

    /// <summary>
    /// Environment transaction for MV300 scanners.
    /// </summary>
    internal interface ITxnClrEnvironmentMV300 : ITxnClrEnvironment
    {
        /// <summary>
        /// Null means no validity was reported. It is distinct from a reading that was reported as
        /// invalid.
        /// </summary>
        bool? HygroClipValid { get; }
    }
}
