/*
 * Extends an azimuth/elevation/range point with a quality value and moves the four numbers between
 * objects, text and a binary stream. Pack and Unpack use the fixed order Range, Az, El, Quality,
 * so a change to one must be mirrored in the other and in c_nBinarySize.
 */
namespace AlbeNex.LR.Core
{
  using System;
  using AlbeNex.LR.MathLib;
  using AlbeNex.LR.Common;

  /// <summary>
  /// An Az/El/Range/Quality tuple
  /// </summary>
  internal class AzElRangeQuality : AzElRange, ICloneable
  {
    private double _quality = 0;

    /// <summary>
    /// Eight bytes per double, for the four values that Pack writes.
    /// </summary>
    internal const int c_nBinarySize = 32; // 4 * sizeof(double)

    public AzElRangeQuality()
    {
    }

    public AzElRangeQuality(AzElRangeQuality from)
    {
      this.Range = from.Range;
      this.Az = from.Az;
      this.El = from.El;
      this.Quality = from.Quality;
    }

    public AzElRangeQuality(AzElRange aer, double qual)
    {
        Range = aer.Range;
        Az = aer.Az;
        El = aer.El;
        Quality = qual;
    }
    public AzElRangeQuality(double range, double az, double el, double qual)
    {
      this.Az = az;
      this.El = el;
      this.Range = range;
      this.Quality = qual;
    }

    /// <summary>
    /// A null array yields all zeros. Otherwise the array must hold exactly four values in the
    /// order Az, El, Range, Quality, which is not the Range-first order of Pack and ToString. Any
    /// other length is logged and then thrown.
    /// </summary>
    public AzElRangeQuality(double[] vals)
    {
      if (vals == null)
      {
          this.Az = this.El = this.Range = this.Quality = 0.0;
          return;
      }
      if (vals.Length == 4)
      {
          this.Az = vals[0];
          this.El = vals[1];
          this.Range = vals[2];
          this.Quality = vals[3];
      }
      else
      {
        throw ExceptionHelper.Log(new ArgumentException("double[] length must be 4", "vals"));
      }
    }

    public double Quality
    {
      get { return this._quality; }
      set { this._quality = value; }
    }

    public override object Clone()
    {
      return new AzElRangeQuality(this.Range, this.Az, this.El, this.Quality);
    }

    public override string ToString()
    {
      // The "R" format keeps each double's full value, so the text can be parsed back exactly.
      return string.Format("{0:R},{1:R},{2:R},{3:R}", this.Range, this.Az, this.El, this.Quality);
    }

    internal void Pack(IBytePacker bp)
    {
      bp.PackDouble(this.Range);
      bp.PackDouble(this.Az);
      bp.PackDouble(this.El);
      bp.PackDouble(this.Quality);
    }

    internal void Unpack(IByteUnpacker bu)
    {
      this.Range = bu.UnpackDouble();
      this.Az = bu.UnpackDouble();
      this.El = bu.UnpackDouble();
      this.Quality = bu.UnpackDouble();
    }

  } // class AzElRangeQuality
}
