using System;
using AlbeNex.LR.Common;
using MLib = AlbeNex.LR.MathLib;

namespace AlbeNex.LR.API
{
  /// <summary>   Structure for holding a 3D coordinate transformation matrix. </summary>
  public struct Transform3D
  {
    /// <summary>
    /// Stored as a 3x3 rotation plus Origin; the bottom row of the 4x4 form is always 0 0 0 1 and
    /// is never stored.
    /// </summary>
    private readonly double _m11, _m12, _m13;
    private readonly double _m21, _m22, _m23;
    private readonly double _m31, _m32, _m33;
    /// <summary>   Get or sets the origin of the transform. </summary>
    public Point3D Origin { get; private set; }

    /// <summary>  Creates a Transform3D object from a defined transform.</summary>
    /// <param name="origin"> 3D origin of the transform in meters.</param>
    /// <param name="xAxis">   Vector defining the xAxis for the transform in meters.</param>
    /// <param name="yAxis">   Vector defining the yAxis for the transform in meters.</param>
    public Transform3D(Point3D origin, Vector3D xAxis, Vector3D yAxis)
      : this()
    {
      // Both axes are normalized, but y is not made perpendicular to x, so a non-perpendicular y
      // gives a matrix that is not orthonormal and Inverse will not be exact.
      Vector3D x = xAxis.Unit();
      Vector3D y = yAxis.Unit();
      // Z is x cross y, giving a right-handed frame; parallel axes give a zero Z column.
      Vector3D z = x.Cross(y);

      // The unit axes go into the columns of the matrix, so the transform maps local coordinates
      // into the frame holding origin.
      this._m11 = x.I;
      this._m12 = y.I;
      this._m13 = z.I;
      this._m21 = x.J;
      this._m22 = y.J;
      this._m23 = z.J;
      this._m31 = x.K;
      this._m32 = y.K;
      this._m33 = z.K;

      this.Origin = origin;
    }

    /// <summary>  Creates a Transform3D object from an array.</summary>
    /// <param name="m">   A 4x4 array representing a transformation matrix.</param>
    public Transform3D(double[,] m)
      : this()
    {
      // Only the top 3x4 block is read; the bottom row of m is ignored.
      if (m == null || m.GetLength(0) != 4 || m.GetLength(1) != 4)
      {
        throw ExceptionHelper.Log(new ArgumentException("m must be a 4x4 array"), null, LogLevel.Error);
      }
      this._m11 = m[0, 0];
      this._m12 = m[0, 1];
      this._m13 = m[0, 2];
      this._m21 = m[1, 0];
      this._m22 = m[1, 1];
      this._m23 = m[1, 2];
      this._m31 = m[2, 0];
      this._m32 = m[2, 1];
      this._m33 = m[2, 2];

      this.Origin = new Point3D(m[0, 3], m[1, 3], m[2, 3]);
    }

    /// <summary> Constructor. </summary>
    /// <param name="d">  An array containing the matrix values in the following order:
    /// [0]:m11, [1]:m12, [2]:m13, [3]:origin.x, [4]:m21, [5]:m22, [6];m23, [7]:origin.y, [8]:m31, [9]:m32, [10]:m33, [11]:origin.z .</param>
    public Transform3D(double[] d)
      : this()
    {
      // Only the first 12 values are read, so a 16-element row-major array such as MatrixValues is
      // accepted and its last row is ignored.
      if (d == null || d.Length < 12)
      {
        throw ExceptionHelper.Log(new ArgumentException("d.Length must be >= 12"), null, LogLevel.Error);
      }
      this._m11 = d[0];
      this._m12 = d[1];
      this._m13 = d[2];
      this._m21 = d[4];
      this._m22 = d[5];
      this._m23 = d[6];
      this._m31 = d[8];
      this._m32 = d[9];
      this._m33 = d[10];

      this.Origin = new Point3D(d[3], d[7], d[11]);
    }

    /// <summary>     Constructor. </summary>
    /// <param name="m11"> m1 1 value.</param>
    /// <param name="m12"> m1 2 value.</param>
    /// <param name="m13"> m1 3 value.</param>
    /// <param name="m21"> m2 1 value.</param>
    /// <param name="m22"> m2 2 value.</param>
    /// <param name="m23"> m2 3 value.</param>
    /// <param name="m31"> m3 1 value.</param>
    /// <param name="m32"> m3 2 value.</param>
    /// <param name="m33"> m3 3 value.</param>
    /// <param name="origin">  The transformation matrix's origin.</param>
    internal Transform3D(
      double m11, double m12, double m13,
      double m21, double m22, double m23,
      double m31, double m32, double m33,
      Point3D origin)
      : this()
    {
      this._m11 = m11;
      this._m12 = m12;
      this._m13 = m13;
      this._m21 = m21;
      this._m22 = m22;
      this._m23 = m23;
      this._m31 = m31;
      this._m32 = m32;
      this._m33 = m33;
      this.Origin = origin;
    }

    /// <summary> Get or sets a 4x4 (rows x columns) array of the transformation matrix.</summary>
    public double[,] Matrix
    {
      get
      {
        double[,] xform = new double[4, 4];
        xform[0, 0] = this._m11;
        xform[0, 1] = this._m12;
        xform[0, 2] = this._m13;
        xform[0, 3] = this.Origin.X;
        xform[1, 0] = this._m21;
        xform[1, 1] = this._m22;
        xform[1, 2] = this._m23;
        xform[1, 3] = this.Origin.Y;
        xform[2, 0] = this._m31;
        xform[2, 1] = this._m32;
        xform[2, 2] = this._m33;
        xform[2, 3] = this.Origin.Z;
        // Only [3,3] is set; the rest of the bottom row keeps the array's default of zero.
        xform[3, 3] = 1;
        return xform;
      }
    }

    /// <summary> Get or sets a 16 element array of the transformation matrix.</summary>
    public double[] MatrixValues
    {
      get
      {
        return new double[]
        {
          this._m11, this._m12, this._m13, this.Origin.X,
          this._m21, this._m22, this._m23, this.Origin.Y,
          this._m31, this._m32, this._m33, this.Origin.Z,
          0,         0,         0,         1
        };
      }
    }

    /// <summary>  Overloaded multiplication operator. Multiplies a point by the Transform3D and returns the result. </summary>
    /// <param name="pt"> The Point to be transformed.</param>
    /// <returns> Multiplied result.</returns>
    public Point3D Multiply(Point3D pt)
    {
      // A point is rotated and then the origin is added, unlike vector multiplication, which only
      // rotates.
      return new Point3D(
      this._m11 * pt.X + this._m12 * pt.Y + this._m13 * pt.Z + this.Origin.X,
      this._m21 * pt.X + this._m22 * pt.Y + this._m23 * pt.Z + this.Origin.Y,
      this._m31 * pt.X + this._m32 * pt.Y + this._m33 * pt.Z + this.Origin.Z);
    }

    /// <summary> Overloaded multiplication operator. Multiplies a point by the Transform3D and returns the result. </summary>
    /// <param name="t"> The transform.</param>
    /// <param name="p"> The point to be transformed.</param>
    /// <returns> Multiplied result.</returns>
    public static Point3D operator *(Transform3D t, Point3D p)
    {
      return t.Multiply(p);
    }

    /// <summary> Overloaded multiplication operator.  Multiplies the Transform3D by the input matrix and returns the result.</summary>
    /// <param name="m"> Transform3D for the second argument in the multiplication calculation.</param>
    /// <returns> Multiplied result.</returns>
    public Transform3D Multiply(Transform3D m)
    {
      // This is the composition this * m: applying the result equals applying m first, then this.
      return new Transform3D(
     this._m11 * m._m11 + this._m12 * m._m21 + this._m13 * m._m31,
     this._m11 * m._m12 + this._m12 * m._m22 + this._m13 * m._m32,
     this._m11 * m._m13 + this._m12 * m._m23 + this._m13 * m._m33,
     this._m21 * m._m11 + this._m22 * m._m21 + this._m23 * m._m31,
     this._m21 * m._m12 + this._m22 * m._m22 + this._m23 * m._m32,
     this._m21 * m._m13 + this._m22 * m._m23 + this._m23 * m._m33,
     this._m31 * m._m11 + this._m32 * m._m21 + this._m33 * m._m31,
     this._m31 * m._m12 + this._m32 * m._m22 + this._m33 * m._m32,
     this._m31 * m._m13 + this._m32 * m._m23 + this._m33 * m._m33,
     new Point3D(
       this._m11 * m.Origin.X + this._m12 * m.Origin.Y + this._m13 * m.Origin.Z + this.Origin.X,
       this._m21 * m.Origin.X + this._m22 * m.Origin.Y + this._m23 * m.Origin.Z + this.Origin.Y,
       this._m31 * m.Origin.X + this._m32 * m.Origin.Y + this._m33 * m.Origin.Z + this.Origin.Z));
    }

    /// <summary> Overloaded multiplication operator.  Multiplies the Transform3D A by the Transform3D B and returns the result.</summary>
    /// <param name="A"> Left Hand side Transform3D operator.</param>
    /// <param name="B"> Right Hand Side Transform3D operator.</param>
    /// <returns> Multiplied result.</returns>
    public static Transform3D operator *(Transform3D A, Transform3D B)
    {
      return A.Multiply(B);
    }

    /// <summary> Overloaded multiplication operator.  Multiplies the Vector by the Transform, does not translate the vector.</summary>
    /// <param name="v"> The vector to be transformed.</param>
    /// <returns>   Transformed vector.</returns>
    public Vector3D Multiply(Vector3D v)
    {
      // Only the rotation is applied, so directions stay independent of Origin.
      return new Vector3D(
     this._m11 * v.I + this._m12 * v.J + this._m13 * v.K,
     this._m21 * v.I + this._m22 * v.J + this._m23 * v.K,
     this._m31 * v.I + this._m32 * v.J + this._m33 * v.K);
    }

    /// <summary> Overloaded multiplication operator.  Multiplies the Vector by the input Transform, does not translate the vector.</summary>
    /// <param name="t"> The transform.</param>
    /// <param name="v"> The vector to be transformed.</param>
    /// <returns>   Transformed vector.</returns>
    public static Vector3D operator *(Transform3D t, Vector3D v)
    {
      return t.Multiply(v);
    }

    /// <summary> Computes the rigid transformation of the transpose of the rotation matrix, with the negative of the translation
    ///           vector transformed by the rotation matrix, to get the inverse of the transform.</summary>
    public Transform3D Inverse()
    {
      // The transpose serves as the inverse, which is exact only when the rotation is orthonormal;
      // a scaled or skewed matrix gives a wrong result here.
      return new Transform3D(
     _m11, _m21, _m31,
     _m12, _m22, _m32,
     _m13, _m23, _m33,
     new Point3D(
          -(this._m11 * Origin.X + this._m21 * Origin.Y + this._m31 * Origin.Z),
          -(this._m12 * Origin.X + this._m22 * Origin.Y + this._m32 * Origin.Z),
          -(this._m13 * Origin.X + this._m23 * Origin.Y + this._m33 * Origin.Z)));
    }

    /// <summary>    Returns the Identity Transform3D (no transformation). </summary>
    public static Transform3D Identity { get { return new Transform3D(Point3D.Origin, Vector3D.UnitI, Vector3D.UnitJ); } }

    /// <summary>    Returns a Transform3D that transforms from PolyWorks space to LR space.</summary>
    internal static Transform3D PolyWorksToLR { get { return new Transform3D(MLib.AsiTransformationMatrix.PolyWorksToLR); } }

    /// <summary>    Returns a Transform3D that transforms from LR to PolyWorks space.</summary>
    internal static Transform3D LRToPolyWorks { get { return new Transform3D(MLib.AsiTransformationMatrix.LRToPolyWorks); } }

    // Internal convenience functions.
    internal MLib.AsiTransformationMatrix ToInternalTransform()
    {
      MLib.AsiTransformationMatrix m = new MLib.AsiTransformationMatrix();
      // Each matrix column is written as a vector, matching the column layout used in the axes
      // constructor.
      m.Matrix.SetColumn(0, new MLib.AsiVector3D(_m11, _m21, _m31));
      m.Matrix.SetColumn(1, new MLib.AsiVector3D(_m12, _m22, _m32));
      m.Matrix.SetColumn(2, new MLib.AsiVector3D(_m13, _m23, _m33));
      m.Origin = this.Origin.ToInternalPoint();
      return m;
    }

    internal Transform3D(MLib.AsiTransformationMatrix from)
      : this()
    {
      this.Origin = new Point3D(from.Origin);
      // The rotation is read back by row and column index, so it matches the column write in
      // ToInternalTransform.
      this._m11 = from.Matrix._dubs[0, 0];
      this._m12 = from.Matrix._dubs[0, 1];
      this._m13 = from.Matrix._dubs[0, 2];
      this._m21 = from.Matrix._dubs[1, 0];
      this._m22 = from.Matrix._dubs[1, 1];
      this._m23 = from.Matrix._dubs[1, 2];
      this._m31 = from.Matrix._dubs[2, 0];
      this._m32 = from.Matrix._dubs[2, 1];
      this._m33 = from.Matrix._dubs[2, 2];
    }
  }
}
