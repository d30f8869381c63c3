/*
 * Picks the parameter worker for the motion controller type that VersionChecker reports: Mei or
 * NM. Any other type, including Unknown, yields null, so callers must check the result before
 * using it.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    static class ControlParameterWorkerFactory
    {
        internal static IControlParameterWorker CreateControlParameterWorker(IClrControllerInternal controller, string logFolder)
        {
            switch (VersionChecker.MotionControlType(controller))
            {
                case MotionControllerType.Mei:
                    return new MeiControlParameterWorker(controller, logFolder);
                case MotionControllerType.NM:
                    return new NmControlParameterWorker(controller, logFolder);
                case MotionControllerType.Unknown:
                default:
                    return null;
            }
        }
    }
}
