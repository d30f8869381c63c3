using System;
using MLib = AlbeNex.LR.MathLib;

namespace AlbeNex.LR.API
{
  /// <summary>   Structure for holding a Quality Point. </summary>
  public struct Point3DQuality
  {
    public double X { get; private set; }
    public double Y { get; private set; }
    public double Z { get; private set; }
    public double Q { get; private set; }

    /// <summary> Constructor. </summary>
    /// <param name="x"> x coordinate (m).</param>
    /// <param name="y"> y coordinate (m).</param>
    /// <param name="z"> z coordinate (m).</param>
    /// <param name="q"> Quality Value.</param>
    public Point3DQuality(double x, double y, double z, double q)
      : this()
    {
      this.X = x;
      this.Y = y;
      this.Z = z;
      this.Q = q;
    }

    /// <summary>   Constructor. </summary>
    /// <param name="xyzq">   An array of exactly 4 values in order: x,y,z,q. </param>
    public Point3DQuality(double[] xyzq)
      : this()
    {
      // A null array leaves all four values at zero; any length other than 4 throws.
      this.XYZQ = xyzq;
    }

    /// <summary>   Copy Constructor. </summary>
    /// <param name="other">   The Point3DQuality object to copy. </param>
    public Point3DQuality(Point3DQuality other)
      : this()
    {
      this.X = other.X;
      this.Y = other.Y;
      this.Z = other.Z;
      this.Q = other.Q;
    }

    /// <summary> Constructor. </summary>
    /// <param name="aerq"> AzElRangeQuality.</param>
    public Point3DQuality(AzElRangeQuality aerq)
      : this()
    {
      // The spherical point is converted to Cartesian by Point3D, and only the quality is taken
      // from aerq directly.
      Point3D p = new Point3D(aerq);
      this.X = p.X;
      this.Y = p.Y;
      this.Z = p.Z;
      this.Q = aerq.Quality;
    }

    /// <summary> Constructor. </summary>
    /// <param name="pt"> Point3D.</param>
    /// <param name="quality">   Quality.</param>
    public Point3DQuality(Point3D pt, double quality)
      : this()
    {
      this.X = pt.X;
      this.Y = pt.Y;
      this.Z = pt.Z;
      this.Q = quality;
    }

    /// <summary> Array index operator. </summary>
    /// <param name="idx"> Zero-based index of 0 is x, 1 is y, 2 is z and 3 is the quality value.</param>
    /// <returns> The zero indexed value.</returns>
    public double this[int idx]
    {
      get
      {
        switch (idx)
        {
          case 0: return X;
          case 1: return Y;
          case 2: return Z;
          case 3: return Q;
          // Only indexes 0 to 3 are valid; anything else throws ArgumentException rather than
          // IndexOutOfRangeException.
          default: throw new ArgumentException("Invalid index");
        }
      }
    }

    /// <summary> Get or sets an array of 4 values: x,y,z,q.</summary>
    public double[] XYZQ
    {
      get
      {
        // Returns a new array on every call, so writing into it does not change the point.
        return new double[] { this.X, this.Y, this.Z, this.Q };
      }
      private set
      {
        if (value == null)
        {
          this.X = this.Y = this.Z = this.Q = 0;
        }
        else
        {
          if (value.Length != 4)
          {
            throw new ArgumentException("Array must be of size 4", "value");
          }
          this.X = value[0];
          this.Y = value[1];
          this.Z = value[2];
          this.Q = value[3];
        }
      }
    }

    /// <summary> Converts a point to an azimuth elevation range.</summary>
    /// <returns> This point in AzimuthElevationRangeQuality coordinates.</returns>
    public AzElRangeQuality ToAzElRangeQuality()
    {
      // The azimuth is measured from +Z toward -X, hence the negated Atan2(X, Z); for example X=1,
      // Z=0 gives -pi/2.
      double az = -Math.Atan2(this.X, this.Z);
      // Abs guards the square root against a negative rounding result; the elevation is taken
      // against the horizontal XZ plane.
      double el = Math.Atan2(this.Y, Math.Sqrt((Math.Abs(this.X * this.X + this.Z * this.Z))));
      double r = Math.Sqrt(Math.Abs(this.X * this.X + this.Y * this.Y + this.Z * this.Z));
      return new AzElRangeQuality(az, el, r, this.Q);
    }

    /// <summary> implicit conversion, point3Dquality to point3d operator.</summary>
    /// <param name="p">    A point3Dquality to process.</param>
    /// <returns> The converted Point3d.</returns>
    public static implicit operator Point3D(Point3DQuality p)
    {
      return new Point3D(p.X, p.Y, p.Z);
    }

    /// <summary> explicit conversion, point3Dquality to azElRangeQuality operator.</summary>
    /// <param name="p">    A point3Dquality to process.</param>
    /// <returns> The converted AzElRangeQuality.</returns>
    public static explicit operator AzElRangeQuality(Point3DQuality p)
    {
      // This is explicit because the conversion does trigonometry and loses precision on a round
      // trip.
      return p.ToAzElRangeQuality();
    }
    internal MLib.AsiPoint3D ToInternalPoint()
    {
      // The quality value is dropped in the internal point.
      return new MLib.AsiPoint3D(this.X, this.Y, this.Z);
    }
  }
}
