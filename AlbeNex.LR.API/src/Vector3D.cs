using System;
using System.Threading;
using MLib = AlbeNex.LR.MathLib;

namespace AlbeNex.LR.API
{
  /// <summary> Structure for holding a 3D Vector.</summary>
  public struct Vector3D
  {
    public double I { get; private set; }
    public double J { get; private set; }
    public double K { get; private set; }

    /// <summary> Constructor. </summary>
    /// <param name="i"> i value (m).</param>
    /// <param name="j"> j value (m).</param>
    /// <param name="k"> k value (m).</param>
    public Vector3D(double i, double j, double k)
      : this()
    {
      this.I = i;
      this.J = j;
      this.K = k;
    }

    /// <summary> Constructor. </summary>
    /// <param name="ijk"> An array of exactly 3 values in order: i,j,k.</param>
    public Vector3D(double[] ijk)
      : this()
    {
      this.IJK = ijk;
    }

    /// <summary> Copy Constructor. </summary>
    /// <param name="other"> The Vector3D object to copy.</param>
    public Vector3D(Vector3D other)
      : this()
    {
      this.I = other.I;
      this.J = other.J;
      this.K = other.K;
    }

    /// <summary>   Get or sets an array of exactly 3 values: i,j,k.</summary>
    public double[] IJK
    {
      get
      {
        return new double[] { this.I, this.J, this.K };
      }
      private set
      {
        if (value == null)
        {
          // A null array gives the zero vector; any length other than 3 throws.
          this.I = this.J = this.K = 0;
        }
        else
        {
          if (value.Length != 3)
          {
            throw new ArgumentException("Array must be of size 3", "value");
          }
          this.I = value[0];
          this.J = value[1];
          this.K = value[2];
        }
      }
    }

    /// <summary> Array index operator. </summary>
    /// <param name="idx"> Zero-based index of 0 is i, 1 is j, 2 is k.</param>
    /// <returns> The zero indexed value. </returns>
    public double this[int idx]
    {
      get
      {
        switch (idx)
        {
          case 0: return I;
          case 1: return J;
          case 2: return K;
          // Only indexes 0 to 2 are valid; anything else throws ArgumentException.
          default: throw new ArgumentException("Invalid index");
        }
      }
    }

    /// <summary> Returns this vector squared (Dot product with itself).</summary>
    /// <returns> This Vector3D squared.</returns>
    public double NormSquared()
    {
      return this.I * this.I
           + this.J * this.J
           + this.K * this.K;
    }

    /// <summary> Returns the length of this vector.</summary>
    /// <returns> The norm of this Vector3D.</returns>
    public double Norm()
    {
      return Math.Sqrt(this.NormSquared());
    }

    /// <summary> Returns a vector with the length this vector scaled to be 1 meter in length. </summary>
    /// <returns> This Vector3D made unit length. If the norm equates to 0, this function returns a copy of itself.</returns>
    public Vector3D Unit()
    {
      double sz = this.Norm();
      // A zero vector is returned unchanged instead of dividing by zero, so callers can get a
      // non-unit result.
      if (sz == 0)
      {
        return new Vector3D(this);
      }
      return this / sz;
    }

    /// <summary> Returns the cross product of this vector with another vector. </summary>
    /// <param name="v"> The vector to cross this vector with.</param>
    /// <returns> The result of this vector crossed with v.</returns>
    public Vector3D Cross(Vector3D v)
    {
      return new Vector3D(this.J * v.K - this.K * v.J,
                  this.K * v.I - this.I * v.K,
                  this.I * v.J - this.J * v.I);
    }

    /// <summary> Returns the angle between this vector and another vector.</summary>
    /// <param name="v"> The vector to measure the angle to.</param>
    /// <returns> Angle in radians.</returns>
    public double AngleTo(Vector3D v)
    {
      double denom = Math.Sqrt(this.NormSquared() * v.NormSquared());
      // If either vector is near zero length, the angle is reported as 0 rather than NaN.
      if (denom < 1e-18)
      {
        return 0;
      }
      // Rounding can push the cosine a little past ±1, so it is held to that range before
      // Acos for nearly parallel vectors.
      return Math.Acos(Math.Max(-1.0, Math.Min(1.0, this.Dot(v) / denom)));
    }

    /// <summary> Returns s * this vector.</summary>
    /// <param name="s"> Scale factor to make this vector longer or shorter.</param>
    /// <returns> Scaled Vector3D.</returns>
    public Vector3D Scale(double s)
    {
      return new Vector3D(this.I * s, this.J * s, this.K * s);
    }

    /// <summary> Returns the dot product of this vector and another vector.</summary>
    /// <param name="v"> The vector to dot this vector with.</param>
    /// <returns> Dot product.</returns>
    public double Dot(Vector3D v)
    {
      return this.I * v.I + this.J * v.J + this.K * v.K;
    }

    /// <summary> Returns the sum of this vector and another vector.</summary>
    /// <param name="v"> The vector to add to this vector.</param>
    /// <returns> Vector sum.</returns>
    public Vector3D Add(Vector3D v)
    {
      return new Vector3D(this.I + v.I, this.J + v.J, this.K + v.K);
    }

    /// <summary> Returns the difference of this vector and another vector.</summary>
    /// <param name="v"> The vector to subtract from this vector.</param>
    /// <returns> Vector difference.</returns>
    public Vector3D Subtract(Vector3D v)
    {
      return new Vector3D(this.I - v.I, this.J - v.J, this.K - v.K);
    }

    /// <summary> Overloaded Binary Addition Operator, Returns the sum of this vector and another vector.</summary>
    /// <param name="v1"> The vector to add to this vector.</param>
    /// <param name="v2"> The vector to add to this vector.</param>
    /// <returns> Resulting vector from addition operator.</returns>
    public static Vector3D operator +(Vector3D v1, Vector3D v2)
    {
      return v1.Add(v2);
    }

    /// <summary> Overloaded Binary Subtraction Operator, Returns the difference of this vector and another vector.</summary>
    /// <param name="v1"> The vector to subtract from this vector.</param>
    /// <param name="v2"> The vector to subtract from this vector.</param>
    /// <returns> Resulting vector from subtraction operator.</returns>
    public static Vector3D operator -(Vector3D v1, Vector3D v2)
    {
      return v1.Subtract(v2);
    }

    /// <summary> Overloaded Binary Scale Operator, Returns v * s.</summary>
    /// <param name="v"> Vector3D to be scaled (scalar).</param>
    /// <param name="s"> Scale factor to make the vector longer or shorter.</param>
    /// <returns> Resulting Vector3D from multiply operator.</returns>
    public static Vector3D operator *(Vector3D v, double s)
    {
      return v.Scale(s);
    }

    /// <summary> Overloaded Binary Divide Operator, Returns 1/s * v = v/s.</summary>
    /// <param name="v"> Vector3D to be scaled (scalar).</param>
    /// <param name="s"> Scale factor to make the vector longer or shorter.</param>
    /// <returns> Resulting Vector3D from divide operator.</returns>
    public static Vector3D operator /(Vector3D v, double s)
    {
      // Only an exact zero throws; very small divisors still give huge or infinite components.
      if (s == 0)
      {
        throw new ArgumentOutOfRangeException("s", s, "divide by 0 error");
      }
      return v.Scale(1 / s);
    }

    /// <summary> Overloaded Multiplication operator to return the Dot Product, Returns v1 "." v2. </summary>
    /// <param name="v1"> First Vector3D.</param>
    /// <param name="v2"> Second Vector3D.</param>
    /// <returns> Dot product of v1 and v2.</returns>
    public static double operator *(Vector3D v1, Vector3D v2)
    {
      // The * operator between two vectors gives a scalar dot product, while ^ gives the cross
      // product.
      return v1.Dot(v2);
    }

    /// <summary> Overloaded Multiplication operator to cross two vectors, Returns v1 x v2.</summary>
    /// <param name="v1"> First Vector3D.</param>
    /// <param name="v2"> Second Vector3D.</param>
    /// <returns> Cross product of v1 and v2.</returns>
    public static Vector3D operator ^(Vector3D v1, Vector3D v2)
    {
      return v1.Cross(v2);
    }

    /// <summary>    Performs unitary negation on v, negative v.</summary>
    /// <param name="v"> Vector3D To negate.</param>
    /// <returns> Negated Vector3D.</returns>
    public static Vector3D operator -(Vector3D v)
    {
      return new Vector3D(-v.I, -v.J, -v.K);
    }

    /// <summary> Converts a Vector3D to a Point3D.</summary>
    /// <param name="vIn"> Vector3D to be converted.</param>
    /// <returns> Converted Point3D.</returns>
    public static explicit operator Point3D(Vector3D vIn)
    {
      return new Point3D(vIn.I, vIn.J, vIn.K);
    }

    /// <summary> Returns the vector I<1, 0, 0>.</summary>
    public static Vector3D UnitI { get { return new Vector3D(1, 0, 0); } }

    /// <summary> Returns the vector J<0, 1, 0>.</summary>
    public static Vector3D UnitJ { get { return new Vector3D(0, 1, 0); } }

    /// <summary> Returns the vector K<0, 0, 1>.</summary>
    public static Vector3D UnitK { get { return new Vector3D(0, 0, 1); } }

    /// <summary> Returns the vector Zero<0, 0, 0>.</summary>
    public static Vector3D Zero { get { return new Vector3D(0, 0, 0); } }

    /// <summary> Converts this Vector3D to a description.</summary>
    /// <returns> A string that represents the current Vector3D.</returns>
    public override string ToString()
    {
      return this.ToString("F6", " ", null);
    }
    /// <summary> Converts this Vector3D to a description, <c>x y z</c> .</summary>
    /// <param name="format">   (Optional) for formatting the output values as the string.</param>
    /// <param name="delim">    (Optional) to separate values.</param>
    /// <param name="provider"> (Optional) for culture info, defaults to current thread's culture.</param>
    /// <returns> A string that represents the current Vector3D.</returns>
    public string ToString(String format = "F6", String delim = " ", IFormatProvider provider = null)
    {
      // The culture found here is never passed on; a null provider goes straight to
      // double.ToString, which uses the current culture by its own rule.
      if (provider == null)
      {
        IFormatProvider culture = System.Threading.Thread.CurrentThread.CurrentCulture;
      }
      return String.Format("{0}{1}{2}{3}{4}",
                           this.I.ToString(format, provider), delim,
                           this.J.ToString(format, provider), delim,
                           this.K.ToString(format, provider));
    }

    internal MLib.AsiVector3D ToInternalVector()
    {
      return new MLib.AsiVector3D(I, J, K);
    }

    internal Vector3D(MLib.AsiVector3D from)
      : this()
    {
      // A null source leaves the zero vector.
      if (from != null)
      {
        this.I = from.I;
        this.J = from.J;
        this.K = from.K;
      }
    }
    internal Vector3D(MLib.AzElRange from)
      : this()
    {
      if (from != null)
      {
        // The spherical value is converted to Cartesian, so the vector points from the instrument
        // to the measured point.
        MLib.AsiPoint3D p = from.ToAsiPoint3D();
        this.I = p.X;
        this.J = p.Y;
        this.K = p.Z;
      }
    }
  }
}
