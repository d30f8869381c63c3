/*
 * Holds six threshold and nominal values as public fields, which stay zero until a caller sets
 * them.
 */
namespace AlbeNex.LR.Core
{
    public class SelfTestConstants
    {
        public double OffsetStdDevThreshold;
        public double MeanQualityThreshold;
        public double RefArmQualityThreshold;
        public double OffsetDeltaThreshold;
        public double RefArmNominal;
        public double MirrorOffset;
    }
}
