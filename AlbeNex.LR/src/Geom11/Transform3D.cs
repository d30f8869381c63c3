/*
 * Represents a placement in 3D as a 3x3 matrix held in nine fields plus a translation vector, and
 * maps a point v to R·v + T. Values are immutable and can be built from axis vectors (which are
 * re-orthonormalized), from 4x4 or 3x3 arrays, from a flat list of twelve values, from three
 * rotation angles, or from a text file holding a matrix. Composition, point mapping and inversion
 * all work directly on the nine fields, and inversion uses the transpose of R. JSON serialization
 * writes Translation and the three axis columns, and the attributed constructor reads the
 * translation and the x and y axes back, rebuilding z from their cross product.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace AlbeNex.LR.Geom11;

/// <summary>
/// Field _mRC is row R, column C of the 3x3 part. Column C is where unit axis C is sent, so XAxis,
/// YAxis and ZAxis read the columns.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal readonly struct Transform3D : IEquatable<Transform3D>
{
    /// <summary>
    /// Builds an identity rotation with translation t, so Multiply(v) returns v shifted by t.
    /// </summary>
    public Transform3D(Vector3D t)
    {
        _m11 = 1;
        _m12 = 0;
        _m13 = 0;
        _m21 = 0;
        _m22 = 1;
        _m23 = 0;
        _m31 = 0;
        _m32 = 0;
        _m33 = 1;
        this.Translation = t;
    }

    /// <summary>
    /// Normalizes x, builds z from x×y, then recomputes y as z×x, so the result is orthonormal even
    /// when y is not perpendicular to x. For example, xAxis (2,0,0) and yAxis (1,1,0) give the
    /// columns (1,0,0), (0,1,0) and (0,0,1).
    /// </summary>
    [JsonConstructor]
    public Transform3D(Vector3D translation, Vector3D xAxis, Vector3D yAxis)
    {
        var n = xAxis.Unit();
        var v = yAxis.Unit();
        var u = n.Cross(v).Unit();
        v = u.Cross(n).Unit();
        _m11 = n.I;
        _m12 = v.I;
        _m13 = u.I;
        _m21 = n.J;
        _m22 = v.J;
        _m23 = u.J;
        _m31 = n.K;
        _m32 = v.K;
        _m33 = u.K;
        this.Translation = translation;
    }

    /// <summary>
    /// Constructor from rotation and translation elements
    /// </summary>
    /// <param name="m">4x4 rotation and translation matrix</param>
    public Transform3D(double[,] m)
    {
        // The top-left 3x3 block becomes the rotation and the first three rows of the last column
        // become the translation. The bottom row is never read, so new Transform3D(t.Matrix)
        // reproduces t.
        if (m == null
            || m.GetLength(0) != 4
            || m.GetLength(1) != 4)
        {
            throw ExceptionHelper.Log(new ArgumentException("m must be a 4x4 array"));
        }
        _m11 = m[0, 0];
        _m12 = m[0, 1];
        _m13 = m[0, 2];
        _m21 = m[1, 0];
        _m22 = m[1, 1];
        _m23 = m[1, 2];
        _m31 = m[2, 0];
        _m32 = m[2, 1];
        _m33 = m[2, 2];
        Translation = new Vector3D(m[0, 3], m[1, 3], m[2, 3]);
    }

    /// <summary>
    /// Constructor from translation and rotation matrix
    /// </summary>
    /// <param name="translation"></param>
    /// <param name="r"></param>
    public Transform3D(Vector3D translation,
        double[,] r)
    {
        // The rows of r are copied as they are; orthonormality is not checked.
        if (r == null
            || r.GetLength(0) != 3
            || r.GetLength(1) != 3)
        {
            throw ExceptionHelper.Log(new ArgumentException("r must be a 3x3 array"));
        }
        _m11 = r[0, 0];
        _m12 = r[0, 1];
        _m13 = r[0, 2];
        _m21 = r[1, 0];
        _m22 = r[1, 1];
        _m23 = r[1, 2];
        _m31 = r[2, 0];
        _m32 = r[2, 1];
        _m33 = r[2, 2];
        Translation = translation;
    }

    public Transform3D(IReadOnlyList<double> d)
    {
        // Reads the first 12 values as three row-major rows of four, with indices 3, 7 and 11 as
        // the translation; any further values are ignored. For example, {1,0,0,5, 0,1,0,6,
        // 0,0,1,7} gives an identity rotation with translation (5,6,7).
        if (d == null || d.Count < 12)
        {
            throw ExceptionHelper.Log(new ArgumentException("d.Length must be >= 12"));
        }

        _m11 = d[0];
        _m12 = d[1];
        _m13 = d[2];
        _m21 = d[4];
        _m22 = d[5];
        _m23 = d[6];
        _m31 = d[8];
        _m32 = d[9];
        _m33 = d[10];
        Translation = new Vector3D(d[3], d[7], d[11]);
    }

    /// <summary>
    /// Builds R = Rz·Ry·Rx from radians, so a point is turned about the fixed x axis first, then
    /// about y, then about z. For example, rz = π/2 with the other angles 0 gives m11 = 0, m12 = -1
    /// and m21 = 1, which maps (1,0,0) to (0,1,0).
    /// </summary>
    public static Transform3D FromRxRyRz(Vector3D translation,
        double rx, double ry, double rz)
    {
        var sx = Math.Sin(rx);
        var cx = Math.Cos(rx);
        var sy = Math.Sin(ry);
        var cy = Math.Cos(ry);
        var sz = Math.Sin(rz);
        var cz = Math.Cos(rz);

        var m11 = cy * cz;
        var m12 = cz * sx * sy - cx * sz;
        var m13 = sx * sz + cx * cz * sy;

        var m21 = cy * sz;
        var m22 = cx * cz + sx * sy * sz;
        var m23 = cx * sy * sz - cz * sx;

        var m31 = -sy;
        var m32 = cy * sx;
        var m33 = cx * cy;

        return new Transform3D(translation, m11, m12, m13, m21, m22, m23,
            m31, m32, m33);
    }

    /// <summary>
    /// Negates all three angles and then delegates to FromRxRyRz.
    /// </summary>
    public static Transform3D FromAbg(Vector3D translation,
        double alpha, double beta, double gamma)
        => FromRxRyRz(translation, -alpha, -beta, -gamma);

    /// <summary>
    /// Stores the entries as given, with no normalization or checks.
    /// </summary>
    internal Transform3D(Vector3D translation,
        double m11, double m12, double m13,
        double m21, double m22, double m23,
        double m31, double m32, double m33)
    {
        Translation = translation;
        _m11 = m11;
        _m12 = m12;
        _m13 = m13;
        _m21 = m21;
        _m22 = m22;
        _m23 = m23;
        _m31 = m31;
        _m32 = m32;
        _m33 = m33;
    }

    /// <summary>
    /// Allocates a new 4x4 array on every access, in the same layout the 4x4 constructor reads.
    /// </summary>
    public double[,] Matrix => new[,]
    {
                {_m11, _m12, _m13, Translation.X},
                {_m21, _m22, _m23, Translation.Y},
                {_m31, _m32, _m33, Translation.Z},
                {0, 0, 0, 1.0}
    };

    public static Vector3D operator *(Transform3D t, Vector3D p)
        => t.Multiply(p);

    public static AzElRange operator *(Transform3D t, AzElRange aer)
        => t.Multiply(aer);

    private readonly double _m11;
    private readonly double _m12;
    private readonly double _m13;
    private readonly double _m21;
    private readonly double _m22;
    private readonly double _m23;
    private readonly double _m31;
    private readonly double _m32;
    private readonly double _m33;

    /// <summary>
    /// Composes the two transforms so that the result applies m first and then this: the rotation
    /// is R·m.R and the translation is R·m.T + T. For example, with identity rotations,
    /// translations (1,0,0) and (0,2,0) combine to (1,2,0).
    /// </summary>
    public Transform3D Multiply(Transform3D m)
        => new Transform3D(
            new Vector3D(
                _m11 * m.Translation.X + _m12 * m.Translation.Y + _m13 * m.Translation.Z + this.Translation.X,
                _m21 * m.Translation.X + _m22 * m.Translation.Y + _m23 * m.Translation.Z + this.Translation.Y,
                _m31 * m.Translation.X + _m32 * m.Translation.Y + _m33 * m.Translation.Z + this.Translation.Z),
             _m11 * m._m11 + _m12 * m._m21 + _m13 * m._m31,
             _m11 * m._m12 + _m12 * m._m22 + _m13 * m._m32,
             _m11 * m._m13 + _m12 * m._m23 + _m13 * m._m33,
             _m21 * m._m11 + _m22 * m._m21 + _m23 * m._m31,
             _m21 * m._m12 + _m22 * m._m22 + _m23 * m._m32,
             _m21 * m._m13 + _m22 * m._m23 + _m23 * m._m33,
             _m31 * m._m11 + _m32 * m._m21 + _m33 * m._m31,
             _m31 * m._m12 + _m32 * m._m22 + _m33 * m._m32,
             _m31 * m._m13 + _m32 * m._m23 + _m33 * m._m33);

    public static Transform3D operator *(Transform3D a, Transform3D b)
        => a.Multiply(b);

    /// <summary>
    /// Applies the rotation and then adds the translation.
    /// </summary>
    public Vector3D Multiply(Vector3D v)
        => new Vector3D(
            _m11 * v.I + _m12 * v.J + _m13 * v.K + Translation.I,
            _m21 * v.I + _m22 * v.J + _m23 * v.K + Translation.J,
            _m31 * v.I + _m32 * v.J + _m33 * v.K + Translation.K);

    /// <summary>
    /// Converts to a Cartesian point, maps it, and converts the result back.
    /// </summary>
    public AzElRange Multiply(AzElRange aer)
        => Multiply(aer.ToPoint3D()).ToAzElRange();

    /// <summary>
    /// Computes Rᵀ·(v − T), which undoes Multiply only when the 3x3 part is orthonormal, as it is
    /// when built from axes or angles.
    /// </summary>
    public Vector3D InverseMultiply(Vector3D v)
    {
        var p = v - Translation;
        return new Vector3D(
            _m11 * p.I + _m21 * p.J + _m31 * p.K,
            _m12 * p.I + _m22 * p.J + _m32 * p.K,
            _m13 * p.I + _m23 * p.J + _m33 * p.K);
    }

    public AzElRange InverseMultiply(AzElRange aer)
        => InverseMultiply(aer.ToPoint3D()).ToAzElRange();

    /// <summary>
    /// Uses the same transpose rule as InverseMultiply, so Inverse.Multiply(v) gives the same
    /// result as InverseMultiply(v).
    /// </summary>
    public Transform3D Inverse => new Transform3D(
        new Vector3D(
            -(_m11 * Translation.X + _m21 * Translation.Y + _m31 * Translation.Z),
            -(_m12 * Translation.X + _m22 * Translation.Y + _m32 * Translation.Z),
            -(_m13 * Translation.X + _m23 * Translation.Y + _m33 * Translation.Z)),
        _m11, _m21, _m31,
        _m12, _m22, _m32,
        _m13, _m23, _m33);

    /// <summary>
    /// Keeps R with a zero translation, for mapping directions rather than positions.
    /// </summary>
    public Transform3D RotationOnly => new Transform3D(Vector3D.Origin,
        _m11, _m12, _m13,
        _m21, _m22, _m23,
        _m31, _m32, _m33);

    public double Tx => Translation.X;
    public double Ty => Translation.Y;
    public double Tz => Translation.Z;

    /// <summary>
    /// Each angle comes from atan2 of two matrix entries and lies in the range -π to π.
    /// </summary>
    public double Rx => Math.Atan2(-_m23, _m33);

    public double Ry
    {
        get
        {
            var rz = Rz;
            var szsx = Math.Sin(rz);
            var czsx = Math.Cos(rz);
            // Divides by whichever of sin(Rz) and cos(Rz) is larger in magnitude. That magnitude
            // is at least about 0.707, so the division never comes near zero.
            return Math.Abs(szsx) > Math.Abs(czsx) ?
                Math.Atan2(_m13, -_m12 / szsx) :
                Math.Atan2(_m13, _m11 / czsx);
        }
    }

    public double Rz => Math.Atan2(-_m12, _m11);

    /// <summary>
    /// These three values are the negated angles, which mirrors the negation done in FromAbg.
    /// </summary>
    public double Alpha => -Rx;
    public double Beta => -Ry;
    public double Gamma => -Rz;

    [JsonProperty]
    public Vector3D Translation { get; }

    [JsonProperty]
    public Vector3D XAxis => new Vector3D(_m11, _m21, _m31);

    [JsonProperty]
    public Vector3D YAxis => new Vector3D(_m12, _m22, _m32);

    /// <summary>
    /// ZAxis is written to JSON, but the JSON constructor takes no z parameter, so on reading it is
    /// rebuilt from x and y.
    /// </summary>
    [JsonProperty]
    public Vector3D ZAxis => new Vector3D(_m13, _m23, _m33);

    /// <summary>
    /// Returns a new array in the order x, y, z, Rx, Ry, Rz.
    /// </summary>
    public double[] XyzRxRyRz => new[] { Translation.X, Translation.Y, Translation.Z, Rx, Ry, Rz };

    public override string ToString()
        => ToString("F6", " ");

    /// <summary>
    /// When no provider is given, the current thread's culture is used, so the decimal separator
    /// can change from machine to machine. Pass CultureInfo.InvariantCulture when the text must be
    /// parsed elsewhere.
    /// </summary>
    public string ToString(string format,
        string delimiter, IFormatProvider? provider = null)
    {
        var p = provider ?? Thread.CurrentThread.CurrentCulture;
        return string.Join(delimiter, XyzRxRyRz.Select(v => v.ToString(format, p) ?? ""));
    }

    /// <summary>
    /// Returns false when any translation component is NaN or infinite; the axes are checked by
    /// Vector3D.IsValid.
    /// </summary>
    public bool IsValid()
        => double.IsFinite(Tx) && double.IsFinite(Ty) && double.IsFinite(Tz) &&
            XAxis.IsValid() && YAxis.IsValid() && ZAxis.IsValid();

    /// <summary>
    /// Compares against the identity with the ApproxEq tolerance, unlike Equals, which compares
    /// exactly.
    /// </summary>
    public bool IsIdentity()
        => Tx.ApproxEq(0) && Ty.ApproxEq(0) && Tz.ApproxEq(0)
        && _m11.ApproxEq(1) && _m12.ApproxEq(0) && _m13.ApproxEq(0)
        && _m21.ApproxEq(0) && _m22.ApproxEq(1) && _m23.ApproxEq(0)
        && _m31.ApproxEq(0) && _m32.ApproxEq(0) && _m33.ApproxEq(1);

    /// <summary>
    /// Goes through the axis constructor, which normalizes the unit vectors into identity columns.
    /// </summary>
    public static Transform3D Identity => new Transform3D(
        Vector3D.Origin, Vector3D.UnitI, Vector3D.UnitJ);

    /// <summary>
    /// All nine entries are NaN, and NaN times zero is still NaN, so every component of a point
    /// mapped through this rotation is NaN.
    /// </summary>
    public static Transform3D Invalid => new Transform3D(Vector3D.Invalid,
        double.NaN, double.NaN, double.NaN,
        double.NaN, double.NaN, double.NaN,
        double.NaN, double.NaN, double.NaN);

    /// <summary>
    /// Gives a uniform scale about the origin with no translation; for example, s = 2 maps (1,2,3)
    /// to (2,4,6).
    /// </summary>
    public static Transform3D Scale(double s)
        => new Transform3D(Vector3D.Zero, s, 0, 0,
            0, s, 0,
            0, 0, s);

    /// <summary>
    /// A fixed rotation with no translation between two frame conventions, rebuilt from its angles
    /// on every access.
    /// </summary>
    internal static Transform3D PolyWorksToLr => FromRxRyRz(Vector3D.Origin,
        -Math.PI / 2, 0, -Math.PI / 2);

    internal static Transform3D LrToPolyWorks => FromRxRyRz(Vector3D.Origin,
        0, Math.PI / 2, Math.PI / 2);

    /// <summary>
    /// After trimming each line and dropping blank ones, the file must have exactly six lines: a
    /// version line, a matrix header line, then four rows of four numbers. Any other shape throws.
    /// </summary>
    internal static Transform3D LoadPolyWorksMatrixFile(string fileName)
    {
        var lines = File.ReadAllLines(fileName).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        if (lines == null || lines.Length != 6 || lines[0] != @"VERSION	=	1" || lines[1] != @"MATRIX	=")
        {
            throw new Exception($@"File '{fileName}' was not in the expected PolyWorks Matrix Format");
        }
        var m = new double[4, 4];
        for (var i = 0; i < 4; ++i)
        {
            // Splits on spaces and tabs and parses with the invariant culture, so '.' is the
            // decimal separator; a token that is not a number makes double.Parse throw.
            var nums = lines[2 + i].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            if (nums.Length != 4)
            {
                throw new Exception($@"File '{fileName}' was not in the expected PolyWorks Matrix Format");
            }
            for (var j = 0; j < 4; ++j)
            {
                m[i, j] = nums[j];
            }
        }
        // The fourth parsed row is read into the array but ignored by the 4x4 constructor.
        return new Transform3D(m);
    }

    private bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Translation = ");
        builder.Append(Translation.ToString());
        builder.Append(", Matrix = ");
        builder.Append(Matrix);
        builder.Append(", Inverse = ");
        builder.Append(Inverse.ToString());
        builder.Append(", RotationOnly = ");
        builder.Append(RotationOnly.ToString());
        builder.Append(", Tx = ");
        builder.Append(Tx.ToString());
        builder.Append(", Ty = ");
        builder.Append(Ty.ToString());
        builder.Append(", Tz = ");
        builder.Append(Tz.ToString());
        builder.Append(", Rx = ");
        builder.Append(Rx.ToString());
        builder.Append(", Ry = ");
        builder.Append(Ry.ToString());
        builder.Append(", Rz = ");
        builder.Append(Rz.ToString());
        builder.Append(", Alpha = ");
        builder.Append(Alpha.ToString());
        builder.Append(", Beta = ");
        builder.Append(Beta.ToString());
        builder.Append(", Gamma = ");
        builder.Append(Gamma.ToString());
        builder.Append(", XAxis = ");
        builder.Append(XAxis.ToString());
        builder.Append(", YAxis = ");
        builder.Append(YAxis.ToString());
        builder.Append(", ZAxis = ");
        builder.Append(ZAxis.ToString());
        builder.Append(", XyzRxRyRz = ");
        builder.Append((object?)XyzRxRyRz);
        return true;
    }

    public static bool operator !=(Transform3D left, Transform3D right)
        => !(left == right);
    public static bool operator ==(Transform3D left, Transform3D right)
        => left.Equals(right);
    /// <summary>
    /// Combines the hashes of the nine entries and then the translation, in the same order and from
    /// the same fields that Equals compares, so equal values hash alike.
    /// </summary>
    public override int GetHashCode()
        => ((((((((EqualityComparer<double>.Default.GetHashCode(_m11) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m12)) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m13)) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m21)) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m22)) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m23)) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m31)) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m32)) * -1521134295 + EqualityComparer<double>.Default.GetHashCode(_m33)) * -1521134295 + EqualityComparer<Vector3D>.Default.GetHashCode(Translation);
    public override bool Equals(object? obj)
        => obj is Transform3D && Equals((Transform3D)obj);
    /// <summary>
    /// Compares entries exactly, with no tolerance, so transforms that differ only by rounding are
    /// unequal. Under double.Equals, NaN equals NaN, so the NaN entries of Invalid match each
    /// other.
    /// </summary>
    public bool Equals(Transform3D other)
        => EqualityComparer<double>.Default.Equals(_m11, other._m11) && EqualityComparer<double>.Default.Equals(_m12, other._m12) && EqualityComparer<double>.Default.Equals(_m13, other._m13) && EqualityComparer<double>.Default.Equals(_m21, other._m21) && EqualityComparer<double>.Default.Equals(_m22, other._m22) && EqualityComparer<double>.Default.Equals(_m23, other._m23) && EqualityComparer<double>.Default.Equals(_m31, other._m31) && EqualityComparer<double>.Default.Equals(_m32, other._m32) && EqualityComparer<double>.Default.Equals(_m33, other._m33) && EqualityComparer<Vector3D>.Default.Equals(Translation, other.Translation);
}
