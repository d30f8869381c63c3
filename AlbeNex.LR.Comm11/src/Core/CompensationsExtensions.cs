namespace AlbeNex.LR.Comm11.Core
{
    /// <summary>
    /// Compensation extensions used to check if compensation is requested
    /// </summary>
    internal static class CompensationsExtensions
    {
        public static bool IsSet(this Compensations c, Compensations chk)
        {
            // This is true only when every bit in chk is set. An empty chk always gives true.
            return (c & chk) == chk;
        }
    }
}
