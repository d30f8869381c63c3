namespace AlbeNex.LR.Controller5.Actions
{
    /// <summary>Unit constants the scan actions use for their defaults.</summary>
    internal static class Conversions
    {
        public const double ONE_DEGREE_IN_RADIANS = System.Math.PI / 180.0;
    }
}
