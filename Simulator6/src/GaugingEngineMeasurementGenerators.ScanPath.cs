using AlbeNex.LR.GaugingEngine;

namespace Simulator6
{
    static partial class GaugingEngineMeasurementGenerators
    {
        /// <summary>
        /// A scan-path target is measured along its own path; with no feature location, the
        /// azimuth direction follows the path.
        /// </summary>
        public static void ScanPathTargetResultGenerator(TargetResult result, ITarget target, LaserRadar lr)
        {
            ScanPathTargetResult scanPathResult = (ScanPathTargetResult)result;
            ScanPathTarget scanPathTarget = target as ScanPathTarget;

            scanPathResult.ScanData = GenerateScanPathResults(scanPathTarget, lr);

            scanPathResult.SetSuccess();
        }
    }
}
