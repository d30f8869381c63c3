/*
 * Converts between the public and internal scanner type enums by plain casts, so each scanner must
 * have the same number in both.
 */
using AlbeNex.LR.Core;

namespace AlbeNex.LR.API
{
    static class ScannerTypeConverterExtension
    {
        public static ScannerType ToAPI(this AlbeNex.LR.Core.ScannerType val)
        {
            return (ScannerType)val;
        }

        public static AlbeNex.LR.Core.ScannerType ToInternal(this ScannerType val)
        {
            return (AlbeNex.LR.Core.ScannerType)val;
        }
    }
}
