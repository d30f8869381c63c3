/*
 * Plain holder for six self-test threshold and reference doubles, each 0 until a caller assigns
 * it.
 */
namespace AlbeNex.LR.Core
{
  internal class SelfTestConstants
  {
    public double OffsetStdDevThreshold;
    public double MeanQualityThreshold;
    public double RefArmQualityThreshold;
    public double OffsetDeltaThreshold;
    public double RefArmNominal;
    public double MirrorOffset;

    public SelfTestConstants()
    {
    }
  }
}
