namespace AlbeNex.LR.Controller
{
    /// <summary>
    /// Angle constants in radians used by the triage checks.
    /// </summary>
    internal static class MathExt
    {
        public const double PI = System.Math.PI;
        public const double TWO_PI = 2.0 * System.Math.PI;
        public const double HalfPI = System.Math.PI / 2.0;
        public const double DEG_TO_RAD = System.Math.PI / 180.0;
    }
}
