/*
 * Represents a direction as two azimuth/elevation/range points, a start and an end, rather than as
 * a stored vector; IJK rebuilds the vector as the difference from the first point to the second.
 */
namespace AlbeNex.LR.Core
{
  using AlbeNex.LR.MathLib;

  internal class AzElRangeVector
  {
    public AzElRange Point = null;
    public AzElRange Point2 = null;

    public AzElRangeVector()
    {
      this.Point  = new AzElRange();
      this.Point2  = new AzElRange();
    }

    public AzElRangeVector(AzElRange pt1, AzElRange pt2)
    {
      this.Point  = pt1;
      this.Point2 = pt2;
    }

    public AzElRangeVector(AsiPoint3D pt, AsiVector3D vec)
    {
      this.Point  = new AzElRange(pt);
      this.Point2 = new AzElRange(pt + vec);
    }

    public AsiPoint3D XYZ
    {
      get { return this.Point.ToAsiPoint3D(); }
    }

    public AsiVector3D IJK
    {
      get { return new AsiVector3D(XYZ, Point2.ToAsiPoint3D()); }
    }

    /// <summary>
    /// Updates the held points through Set instead of replacing them, so objects passed to the
    /// two-point constructor change as well.
    /// </summary>
    public void Set(AsiPoint3D pt, AsiVector3D vec)
    {
      this.Point.Set(pt);
      this.Point2.Set(pt + vec);
    }
  } // class AzElRangeVector
}
