/*
 * Declares a target result with no members beyond those TargetResult provides.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    internal class ScanPathTargetResult : TargetResult
    {
        public ScanPathTargetResult()
        {
        }
    }
}
