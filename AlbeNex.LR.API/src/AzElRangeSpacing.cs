using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.API
{
  /// <summary> Structure for holding single spherical point (aer) and a point spacing. </summary>
  public struct AzElRangeSpacing
  {
    public double Az { get; private set; }
    public double El { get; private set; }
    public double Range { get; private set; }
    public double PointSpacing { get; private set; }
    /// <summary> Constructor. </summary>
    /// <param name="az">  Azimuth in radians.</param>
    /// <param name="el">  Elevation in radians.</param>
    /// <param name="range">  Range in meters.</param>
    /// <param name="spacing"> Point spacing in % of a range measurement.</param>
    public AzElRangeSpacing(double az, double el, double range, double spacing)
      : this()
    {
      // Az and El are taken as radians and Range as meters; no conversion or range check is done
      // here.
      this.Az = az;
      this.El = el;
      this.Range = range;
      // Spacing is a percentage of the range measurement, so its distance in meters grows with
      // Range.
      this.PointSpacing = spacing;
    }

    /// <summary> Copy Constructor. </summary>
    /// <param name="aers">  AzElRangeSpacing object to be copied.</param>
    public AzElRangeSpacing(AzElRangeSpacing aers)
      : this(aers.Az, aers.El, aers.Range, aers.PointSpacing)
    {
    }
    /// <summary>
    /// This conversion drops PointSpacing; a round trip back from AzElRange cannot recover it.
    /// </summary>
    public static implicit operator AzElRange(AzElRangeSpacing aers)
    {
      return new AzElRange(aers.Az, aers.El, aers.Range);
    }
  }
}
