/*
 * Picks the motion worker for a controller from the controller type that VersionChecker reports:
 * MEI controllers get MeiMotionWorker and NM controllers get NmMotionWorker.
 */
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    static class MotionWorkerFactory
    {
        internal static IMotionWorker CreateMotionWorker(IClrControllerInternal controller, string logFolder)
        {
            switch (VersionChecker.MotionControlType(controller))
            {
                case MotionControllerType.Mei:
                    return new MeiMotionWorker(controller, logFolder);
                case MotionControllerType.NM:
                    return new NmMotionWorker(controller, logFolder);
                case MotionControllerType.Unknown:
                // Unknown and any other type yield null, so callers must check the result before
                // use.
                default:
                    return null;
            }
        }
    }
}
