namespace AlbeNex.LR.Core
{
    #region Sensor enums

    /// <summary>
    /// Units for display of pressure values
    /// </summary>
    public enum PressureUnits
    {
        /// <summary>
        /// mmHg
        /// </summary>
        MmHg,

        /// <summary>
        /// inHG
        /// </summary>
        InHg,

        /// <summary>
        /// mbar
        /// </summary>
        Mbar,

        /// <summary>
        /// Pa
        /// </summary>
        Pa,

        /// <summary>
        /// Custom formatted
        /// </summary>
        Custom = 100
    }

    /// <summary>
    /// Units for display of temperature values
    /// </summary>
    public enum TemperatureUnits
    {
        /// <summary>
        /// Fahrenheit
        /// </summary>
        Fahrenheit,

        /// <summary>
        /// Celsius
        /// </summary>
        Celsius,

        /// <summary>
        /// Kelvin
        /// </summary>
        Kelvin
    }

    /// <summary>
    /// Units for display of linear values
    /// </summary>
    public enum LinearUnits
    {
        /// <summary>
        /// Meters
        /// </summary>
        Meters,

        /// <summary>
        /// Centimeters
        /// </summary>
        Centimeters,

        /// <summary>
        /// Millimeters
        /// </summary>
        Millimeters,

        /// <summary>
        /// Feet
        /// </summary>
        Feet,

        /// <summary>
        /// Inches
        /// </summary>
        Inches,

        /// <summary>
        /// Yards
        /// </summary>
        Yards,

        /// <summary>
        /// Microns
        /// </summary>
        Microns,

        /// <summary>
        /// Custom
        /// </summary>
        //LR Customization
        Custom = 100
    }

    #endregion

}
