namespace AlbeNex.LR.UI10.Video.View
{
    /// <summary>
    /// Intent for describing which property is being managed.
    /// </summary>
    internal enum EnvironmentValueType : int
    {
        /// <summary>
        /// Explicit values keep each kind's number fixed even if members are reordered.
        /// </summary>
        Linearization = 0,

        Temperature = 1,

        Humidity = 2
    }
}
