/*
 * Adds a quality value to the two-point vector.
 */
namespace AlbeNex.LR.Core
{
  using AlbeNex.LR.MathLib;

  internal class AzElRangeVectorQuality : AzElRangeVector
  {
    /// <summary>
    /// NaN marks a quality that was never supplied, as after the parameterless constructor; the
    /// 0-100 range is not checked.
    /// </summary>
    public double Quality = double.NaN;   // 0 - 100

    public AzElRangeVectorQuality()
    {
      this.Point  = new AzElRange();
      this.Point2 = new AzElRange();
    }

    public AzElRangeVectorQuality(AzElRange pt1, AzElRange pt2, double qual)
    {
      this.Point  = pt1;
      this.Point2 = pt2;
      this.Quality = qual;
    }

    public AzElRangeVectorQuality(AsiPoint3D pt, AsiVector3D vec, double qual)
    {
      this.Point  = new AzElRange(pt);
      this.Point2 = new AzElRange(pt + vec);
      this.Quality = qual;
    }
  }
}
