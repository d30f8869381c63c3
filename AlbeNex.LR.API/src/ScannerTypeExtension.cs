/*
 * Unknown and any type numbered at or above MV300 count as supported; unsupported is the exact
 * opposite.
 */
namespace AlbeNex.LR.API
{
    public static class ScannerTypeExtension
    {
        public static bool IsSupportedScannerType(this ScannerType st)
        {
            // Relies on enum order, so any value at or past MV300 passes, even one the enum does
            // not name.
            return st >= ScannerType.MV300 || st == ScannerType.Unknown;
        }

        public static bool IsUnsupportedScannerType(this ScannerType st) => !st.IsSupportedScannerType();
    }
}
