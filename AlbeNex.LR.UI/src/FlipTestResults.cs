/*
 * Carries a flip test's outcome. The three measurement fields start as new instances, while
 * ErrorMessage starts null.
 */
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI
{
    internal class FlipTestResults
    {
        public string ErrorMessage;
        public AzElRangeQuality FrontMeasurement = new AzElRangeQuality();
        public AzElRangeQuality BackMeasurement = new AzElRangeQuality();
        public AzElRange FrontBackDifference = new AzElRange();
    }
}
