namespace AlbeNex.LR.Core
{
    using AlbeNex.LR.Common;
    using System;

    /// <summary>
    /// scanner type helper
    /// </summary>
    internal static class ScannerTypeHelper
    {
        /// <summary>
        /// Gets max range for scanner
        /// </summary>
        /// <param name="scannerType">scanner Type</param>
        /// <returns>max range</returns>
        /// <exception cref="System.ArgumentException">Invalid scanner type</exception>
        public static double GetScannerMaxRange(this ScannerType scannerType)
        {
            // Values outside the enum are passed through ExceptionHelper.Log and thrown as
            // ArgumentException.
            switch (scannerType)
            {
                // Unknown gives -1 rather than throwing.
                case ScannerType.Unknown: return -1;
                case ScannerType.MV200: return 24;
                case ScannerType.MV200_60M: return 60;
                case ScannerType.MV250: return 30;
                case ScannerType.MV330: return 30;
                case ScannerType.MV350: return 50;
                case ScannerType.MV331: return 30;
                case ScannerType.MV351: return 50;
                case ScannerType.MV430: return 30;
                case ScannerType.MV450: return 50;
            }
            throw ExceptionHelper.Log(new ArgumentException("invalid scanner type", "scannerType"));
        }

        /// <summary>
        /// Gets whether the scanner is a G3 Plus
        /// </summary>
        /// <remarks>These robot types are G3.1, and uses the 'Next Generation Gimbals'</remarks>
        /// <param name="scannerType">scanner Type</param>        
        /// <returns>whether the scanner is a G3 Plus</returns>
        /// <exception cref="System.ArgumentException">Invalid scanner type</exception>
        public static bool IsG3Plus(this ScannerType scannerType)
        {
            // Only MV331 and MV351 are G3 Plus.
            switch (scannerType)
            {
                case ScannerType.Unknown:
                case ScannerType.MV200:
                case ScannerType.MV200_60M:
                case ScannerType.MV250:
                case ScannerType.MV330:
                case ScannerType.MV350:
                    return false;
                case ScannerType.MV331:
                case ScannerType.MV351:
                    return true;
                case ScannerType.MV430:
                case ScannerType.MV450:
                    return false;
            }
            throw ExceptionHelper.Log(new ArgumentException("invalid scanner type", "scannerType"));
        }

        /// <summary>
        /// Gets whether the scanner is a G3 NOT Plus
        /// </summary>
        /// <remarks>These robot types are not G3.1, and use older / 'Legacy Gimbals'</remarks>
        /// <param name="scannerType">scanner Type</param>       
        /// <returns>whether the scanner is a G3 NOT Plus</returns>
        /// <exception cref="System.ArgumentException">Invalid scanner type</exception>
        public static bool IsG3NonPlus(this ScannerType scannerType)
        {
            // Only MV330 and MV350 give true. Unknown and the MV2xx types are false in all three
            // generation checks.
            switch (scannerType)
            {
                case ScannerType.Unknown:
                case ScannerType.MV200:
                case ScannerType.MV200_60M:
                case ScannerType.MV250:
                    return false;
                case ScannerType.MV330:
                case ScannerType.MV350:
                    return true;
                case ScannerType.MV331:
                case ScannerType.MV351:
                    return false;
                case ScannerType.MV430:
                case ScannerType.MV450:
                    return false;
            }
            throw ExceptionHelper.Log(new ArgumentException("invalid scanner type", "scannerType"));
        }

        /// <summary>
        /// Gets whether the scanner is a G4+
        /// </summary>
        /// <remarks>These robot types are G4.0 and future types</remarks>
        /// <param name="scannerType">scanner Type</param>        
        /// <returns>whether the scanner is a G4+</returns>
        /// <exception cref="System.ArgumentException">Invalid scanner type</exception>
        public static bool IsG4Plus(this ScannerType scannerType)
        {
            // Only MV430 and MV450 give true. This judges by scanner type, whereas
            // FirmwareSupportChecker.IsG4 judges by a firmware major version of 10 or above.
            switch (scannerType)
            {
                case ScannerType.Unknown:
                case ScannerType.MV200:
                case ScannerType.MV200_60M:
                case ScannerType.MV250:
                case ScannerType.MV330:
                case ScannerType.MV350:
                case ScannerType.MV331:
                case ScannerType.MV351:
                    return false;
                case ScannerType.MV430:
                case ScannerType.MV450:
                    return true;
            }
            throw ExceptionHelper.Log(new ArgumentException("invalid scanner type", "scannerType"));
        }
    }
}
