/*
 * Maps a scanner type to a new controller instance, giving null for scanner types that get no
 * controller.
 */
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;
using AlbeNex.LR.Controller6;

namespace AlbeNex.LR.Selector
{
    class ControllerFactory
    {
        public static IClrController Create(ScannerType scannerType)
        {
            switch (scannerType)
            {
                // These three types get no controller, so callers must handle a null result.
                case ScannerType.None:
                case ScannerType.eStd:
                case ScannerType.fStd:
                    return null;

                // Every listed iSight model gets the same Controller6 implementation.
                case ScannerType.iSight1StdX:
                case ScannerType.iSight2StdX:
                case ScannerType.iSight2DS185:
                case (ScannerType.iSight3StdX):
                case ScannerType.iSightDS185:
                case ScannerType.iSight3XS:
                case (ScannerType.iSight3DS100):
                case (ScannerType.iSight3SD145):
                case (ScannerType.iSight3SD):
                    return new AlbeNex.LR.Controller6.ClrController();

                // Any value not listed above falls back to the same controller as the iSight
                // models rather than null.
                default:
                    // unknown
                    return new AlbeNex.LR.Controller6.ClrController();
            }
        }
    }
}
