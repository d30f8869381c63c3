namespace AlbeNex.LR.UI6
{
    internal static class TemperatureExtensions
    {
        /// <summary>
        /// Degrees Celsius to degrees Fahrenheit (20 gives 68).
        /// </summary>
        public static double CelsiusToFahrenheit(this double celsius)
        {
            return celsius * 9.0 / 5.0 + 32.0;
        }
    }
}
