/* ==================================================================
*
*  FILENAME: Vector3D.cs
*
*  DESCRIPTION:
*      3D Vector support
*
*  ================================================================== */

using Newtonsoft.Json;
using System;
using System.Collections.Generic;

using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Geom11
{
    // Class to represent an abstract 3D vector
    [JsonObject(MemberSerialization.OptIn)]
    [AlbeNex.LR.Common11.RequiredPublicType("Required by the public ScanPoint conversion operator used by public UI11 controls from Toolkit XAML.")]
    public readonly struct Vector3D : IAsArray<double>, IEquatable<Vector3D>
    {
        // The 3 fields that make up the 3D vector class
        //      Nominal components, X, Y, Z
        [JsonProperty]
        public double I { get; init; }

        [JsonProperty]
        public double J { get; init; }

        [JsonProperty]
        public double K { get; init; }

        /// <summary>
        /// Xyz, Ijk and Values each allocate a fresh array on every call, so writes to the array
        /// never reach the vector.
        /// </summary>
        public double[] Xyz => new double[3] { this.I, this.J, this.K };  // Vector3D as simple double[]
        public double[] Ijk => new double[3] { this.I, this.J, this.K };  // Vector3D as simple double[]
        public double[] Values => this.Xyz;

        /// Give vector special, convenience, names for each 
        /// of the fields, which are indexed 0..2 of course.
        public double X => I;
        public double Y => J;
        public double Z => K;

        // Static methods and variables to provide the primitive vector types
        public static readonly Vector3D Origin = new Vector3D(0.0, 0.0, 0.0);
        /// <summary>
        /// All three components are NaN; IsValid is false for it and Equals treats it as equal to
        /// itself, since double.Equals(NaN) is true.
        /// </summary>
        public static readonly Vector3D Invalid = new Vector3D(double.NaN, double.NaN, double.NaN);

        #region COORDINATE CONSTRUCTORS
        /// Initial the contents of this vector,
        /// with the doubles provided
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="k"></param>
        [JsonConstructor]
        public Vector3D(double i, double j, double k)
            : this()
        {
            // Each component is stored as given; NaN is accepted and later flagged by IsValid.
            this.I = i; this.J = j; this.K = k;
        }
        #endregion

        /// Initial the contents of this vector,
        /// with the first three doubles provided in 'ijk',
        /// similar to the constructor above; but avoids that awkward
        /// unpacking by just copying the first 3rd elements of the array
        /// <param name="ijk"> the original vector data
        public Vector3D(double[] ijk)
            : this()
        {
            // Only indices 0..2 are read; extra elements are ignored, a shorter array throws
            // IndexOutOfRangeException and a null array throws.
            this.I = ijk[0];
            this.J = ijk[1];
            this.K = ijk[2];
        }

        /// Copy constructor
        /// <param name="other">Vector3D instance to clone</param>
        public Vector3D( Vector3D other )
            : this()
        {
            this.I = other.I;
            this.J = other.J;
            this.K = other.K;
        }

        /// Allows for easy and explicit conversion of a an AzElRange into a Vector3D
        /// <param name="aer">AzElRange structure</param>
        /// <returns>3D vector</returns>
        public Vector3D( AzElRange aer )
            : this()
        {
            // Delegates to AzElRange.ToPoint3D; whole-struct assignment is allowed here because
            // the struct is readonly and only constructors may write 'this'.
            this = aer.ToPoint3D();
        }

        /// Converts a 3D vector into an AzElRange structure
        /// <returns>AzElRange structure</returns>
        public AzElRange ToAzElRange()
        {
            // Azimuth is measured from +Z and increases toward -X, hence the negation; e.g.
            // (1,0,1) gives az = -pi/4.
            var az = -Math.Atan2(X, Z);
            // Elevation is taken from the horizontal XZ plane, so Y is "up"; Abs keeps Sqrt away
            // from a negative rounding artefact. For (0,1,0) el = pi/2 and az = -Atan2(0,0) = 0.
            var el = Math.Atan2(Y, Math.Sqrt(Math.Abs(X * X + Z * Z)));
            // Range is the plain Euclidean norm; a NaN component yields NaN az, el and range.
            var range = Math.Sqrt(Math.Abs(X * X + Y * Y + Z * Z));
            return new AzElRange((double)az, (double)el, (double)range);
        }

        /// Indexer property. Allows different fields of this structure
        /// to be accessed in a consistent, uniform manner.
        /// ONLY valid if index is in range [0..2].
        /// <param name="idx"> in range [0..2]
        public double this[int idx]
        {
            get
            {
                switch (idx)
                {
                    case 0: return this.I;
                    case 1: return this.J;
                    case 2: return this.K;
                }

                // Any index outside 0..2 throws, including negative ones.
                throw new System.ArgumentOutOfRangeException(nameof(idx));
            }
        }

        #region BASIC VECTOR OPERATIONS AS MEMBER FUNCTIONS
        /// Functions to consistently manage Vector3D math
        /// - Summation, difference, dot and cross products
        /// - Square norms, and normalized vectors
        /// - Scaling of the vector
        /// - A method to check validity of a vector
        /// Putting this all together we can do some powerful math
        ///     myPoint.Unit()                           // The unit vector along the direction of this point
        ///     a.Add(b).Subtract(c)                     // Relatively ordinary vector math
        ///     a.Scale(2)                               // A vector twice as big as a
        ///     myVector.IsValid()                       // Is myvector truly valid - that is, all elements are valid
        public double NormSquared()
        {
            // Equals I*I + J*J + K*K; e.g. (1,2,2) gives 9 and Norm gives 3.
            return Dot(this); // Extremely literal meaning of norm-squared
        }

        public double Norm()
        {
            return Math.Sqrt(NormSquared());
        }

        /// Get the Unit vector associated with this vector
        /// <returns> A unit vector in the same direction
        ///          as this one or an invalid vector
        public Vector3D Unit()
        {
            double norm = Norm();
            // Only an exact zero norm is caught; a tiny nonzero norm still divides and can give
            // very large or infinite components.
            if (norm != 0.0)
            {
                return new Vector3D(this.I / norm, this.J / norm, this.K / norm);
            }

            // Callers must check IsValid on the result, since the zero vector has no direction.
            return Invalid;
        }

        /// Cross product between this vector and another
        /// <param name="v">the other vector
        /// <returns> The cross product of the two vectors
        public Vector3D Cross(Vector3D v)
        {
            // Right-handed order: UnitI.Cross(UnitJ) is UnitK, and swapping operands negates the
            // result.
            return new Vector3D(J * v.K - K * v.J, K * v.I - I * v.K, I * v.J - J * v.I);
        }

        /// Determine the separation angle, in radians, between 
        /// this vector and the one provided in the argument
        /// <param name="v"> vector to get the angular measurement to
        /// <returns> angular measure in radians
        public double AngleTo(Vector3D v)
        {
            // Taking one square root of the product of squared norms costs a single Sqrt instead
            // of two.
            double denom = Math.Sqrt(NormSquared() * v.NormSquared());
            // Written as !(denom < 1E-18) so a NaN denominator falls through to Acos and yields
            // NaN instead of 0; a zero-length vector yields an angle of 0.
            if (!(denom < 1E-18))
                return Math.Acos(Math.Max(-1.0, Math.Min(1.0, Dot(v) / denom)));

            return 0.0;
        }

        /// Distance between a pair of points in 3D space
        /// <param name="other">the other point of those in question
        /// <returns>the distance between the points
        public double DistanceTo(Vector3D other)
        {
            var dX = other.X - X;
            var dY = other.Y - Y;
            var dZ = other.Z - Z;

            return Math.Sqrt(dX * dX + dY * dY + dZ * dZ);
        }

        public static double Distance(Vector3D pt1, Vector3D pt2)
        {
            return pt1.DistanceTo(pt2);
        }

        /// Scale this vector by the provided scale parameter.
        /// Element-wise multiplication.
        /// <param name="s"> value to use as a scaling factor; could be negative
        public Vector3D Scale(double s)
        {
            return new Vector3D(I * s, J * s, K * s);
        }

        /// Dot product between this vector and the one provided
        public double Dot(Vector3D v)
        {
            return I * v.I + J * v.J + K * v.K;
        }

        /// Element-wise sum of two vectors.
        /// <param name="v"> vector to sum with the one in this object
        /// <returns> The result of the sum
        public Vector3D Add(Vector3D v)
        {
            return new Vector3D(I + v.I, J + v.J, K + v.K);
        }

        /// Element-wise difference between two vectors.
        /// <param name="v">vector to take the difference with the one in this object
        /// <returns>the result of the difference
        public Vector3D Subtract(Vector3D v)
        {
            return new Vector3D(I - v.I, J - v.J, K - v.K);
        }
        #endregion

        #region OPERATOR OVERLOADS
        /// Hardware-style operator overloading allows us to reduce
        /// how many functions are required to do simple vector math
        public static Vector3D operator +(Vector3D v1, Vector3D v2)
        {
            return v1.Add(v2);
        }

        /// Hardware-style operator overloading allows us to reduce
        /// how many functions are required to do simple vector math
        public static Vector3D operator -(Vector3D v1, Vector3D v2)
        {
            return v1.Subtract(v2);
        }

        /// Hardware-style operator overloading allows us to reduce
        /// how many functions are required to do simple vector math
        public static Vector3D operator *(Vector3D v, double s)
        {
            return new Vector3D(v.I * s, v.J * s, v.K * s);
        }

        /// Hardware-style operator overloading allows us to reduce
        /// how many functions are required to do simple vector math
        public static Vector3D operator /(Vector3D v, double s)
        {
            // Only an exact zero divisor throws; the * operator does no such check and NaN or
            // infinity pass through.
            if (s == 0.0)
            {
                throw (new DivideByZeroException());
            }

            return v.Scale(1.0 / s);
        }

        /// Hardware-style operator overloading allows us to reduce
        /// how many functions are required to do simple vector math
        public static double operator *(Vector3D v1, Vector3D v2)
        {
            return v1.Dot(v2);
        }

        /// Hardware-style operator overloading allows us to reduce
        /// how many functions are required to do simple vector math
        public static Vector3D operator ^(Vector3D v1, Vector3D v2)
        {
            return v1.Cross(v2);
        }

        // Hardware-style operator overload allows the negation of a vector
        public static Vector3D operator -(Vector3D v)
        {
            return new Vector3D(-v.I, -v.J, -v.K);
        }
        #endregion

        #region HELPERS
        /// Get a vector that is perpendicular to this one. Because we like Normal vectors, this operation will
        /// make use of both the cross product and the normalize functions. The rules of this process are as follows
        ///     1) IF |J ^ this| >= threshold, then return (J ^ this).Unit()
        ///     2) ELSE return (I ^ this).Unit()
        /// <returns> A normalized vector that is perpendicular to this vector
        public Vector3D PerpendicularVector()
        {
            // UnitJ is tried first, and UnitI is the fallback when 'this' is nearly parallel to J,
            // so the cross product never collapses to zero for a nonzero vector.
            var vTest = UnitJ ^ this;
            // The 1E-6 threshold is absolute, so for long vectors it only rejects near-parallel
            // cases; the result is normalised anyway.
            if (vTest.Norm() >= 1E-6)   // Note: threshold here. The nominal use of this operator is near-perpendicular
                return vTest.Unit();     // unit vectors relative to 'this', so 'small' is relative measure

            vTest = UnitI ^ this;
            // Returns Invalid for the zero vector, because both cross products are zero.
            return vTest.Unit();
        }

        /// Check that no component of this vector is invalid
        public bool IsValid()
        {
            // Infinite components count as valid; only NaN is rejected.
            return !double.IsNaN(X) && !double.IsNaN(Y) && !double.IsNaN(Z);
        }

        // Static methods and variables to provide the primitive vector types
        public static Vector3D UnitI => new Vector3D(1.0, 0.0, 0.0);
        public static Vector3D UnitJ => new Vector3D(0.0, 1.0, 0.0);
        public static Vector3D UnitK => new Vector3D(0.0, 0.0, 1.0);
        public static Vector3D Zero => new Vector3D(0,0,0);
        public static Vector3D Ones => new Vector3D(1,1,1);
        #endregion

        #region TO STRING
        public override string ToString()
        {
            // "R" round-trip format writes the doubles so they parse back to the same values,
            // using the current thread culture. That culture may use ',' as decimal separator,
            // which clashes with the ',' delimiter.
            return this.ToString("R", ",");
        }

        public string ToString(string format, string delimiter = ",", IFormatProvider provider = null)
        {
            var cultureInfo = provider ?? System.Threading.Thread.CurrentThread.CurrentCulture;
            return $"{I.ToString(format, cultureInfo)}{delimiter}" +
                   $"{J.ToString(format, cultureInfo)}{delimiter}" +
                   $"{K.ToString(format, cultureInfo)}";
        }
        #endregion

        /// <summary>
        /// Record-style member printer; appending the array properties writes the array type name,
        /// not its contents.
        /// </summary>
        private bool PrintMembers(System.Text.StringBuilder builder)
        {
            builder.Append("Xyz = ");
            builder.Append(Xyz);
            builder.Append(", Ijk = ");
            builder.Append(Ijk);
            builder.Append(", Values = ");
            builder.Append(Values);
            builder.Append(", I = ");
            builder.Append(I.ToString());
            builder.Append(", J = ");
            builder.Append(J.ToString());
            builder.Append(", K = ");
            builder.Append(K.ToString());
            builder.Append(", X = ");
            builder.Append(X.ToString());
            builder.Append(", Y = ");
            builder.Append(Y.ToString());
            builder.Append(", Z = ");
            builder.Append(Z.ToString());
            return true;
        }

        #region IEQUATABLE<VECTOR3D>
        public static bool operator !=(Vector3D left, Vector3D right) => !(left == right);
        public static bool operator ==(Vector3D left, Vector3D right) => left.Equals(right);

        public override int GetHashCode()
        {
            // The hash combines the components with the same equality semantics Equals uses, so
            // equal vectors hash alike, NaN included. Note that 0.0 and -0.0 compare equal.
            var hashCode = EqualityComparer<double>.Default.GetHashCode(I);
            hashCode = (hashCode * -1521134295) + EqualityComparer<double>.Default.GetHashCode(J);
            hashCode = (hashCode * -1521134295) + EqualityComparer<double>.Default.GetHashCode(K);
            return hashCode;
        }

        public override bool Equals(object obj)
        {
            return (obj is Vector3D) && Equals((Vector3D)obj);
        }

        /// <summary>
        /// Exact component comparison with no tolerance; use DistanceTo for approximate checks.
        /// </summary>
        public bool Equals(Vector3D other) => EqualityComparer<double>.Default.Equals(this.I, other.I)
                                              && EqualityComparer<double>.Default.Equals(this.J, other.J)
                                              && EqualityComparer<double>.Default.Equals(this.K, other.K);
        #endregion
    }
}
