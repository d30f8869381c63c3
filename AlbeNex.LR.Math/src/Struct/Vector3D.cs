/*
 * Represents an immutable 3D vector with components I, J and K, with norm, unit, dot, cross, angle
 * and scaling operations. Each operation returns a new value. The array getter returns a fresh
 * copy, so changing that array leaves the vector as it was. Internal constructors convert from
 * AsiVector3D and from a MathLib AzElRange, the latter through its AsiPoint3D form.
 */
using System;

namespace AlbeNex.LR.MathLib.Struct
{
    public struct Vector3D
    {
        public double I { get; private set; }
        public double J { get; private set; }
        public double K { get; private set; }

        public static Vector3D UnitI
        {
            get { return new Vector3D(1, 0, 0); }
        }
        public static Vector3D UnitJ
        {
            get { return new Vector3D(0, 1, 0); }
        }
        public static Vector3D UnitK
        {
            get { return new Vector3D(0, 0, 1); }
        }

        public Vector3D(double i, double j, double k) : this()
        {
            I = i;
            J = j;
            K = k;
        }
        public Vector3D(double[] ijk) : this()
        {
            // A null array gives the zero vector; any length other than 3 throws.
            IJK = ijk;
        }
        public Vector3D(Vector3D other) : this()
        {
            I = other.I;
            J = other.J;
            K = other.K;
        }

        public double[] IJK
        {
            get
            {
                return new double[] { I, J, K };
            }
            private set
            {
                if (value == null)
                {
                    K = J = I = 0;
                }
                else
                {
                    if (value.Length != 3)
                        throw new ArgumentException("Array must be of size 3", "value");
                    else
                    {
                        I = value[0];
                        J = value[1];
                        K = value[2];
                    }
                }
            }
        }

        public double this[int idx]
        {
            get
            {
                switch (idx)
                {
                    case 0: return I;
                    case 1: return J;
                    case 2: return K;
                    // Out-of-range indices throw ArgumentException rather than
                    // IndexOutOfRangeException.
                    default: throw new ArgumentException("Invalid index");
                }
            }
        }

        public double Norm()
        {
            return Math.Sqrt(I * I + J * J + K * K);
        }
        public Vector3D Unit()
        {
            double len = Norm();
            // A zero-length vector is returned unchanged instead of being divided, so the division
            // operator's zero check is never reached from here.
            if (len == 0) return new Vector3D(this);
            return this / len;
        }

        public Vector3D Cross(Vector3D v)
        {
            return new Vector3D(J * v.K - K * v.J, K * v.I - I * v.K, I * v.J - J * v.I);
        }

        public double AngleTo(Vector3D v)
        {
            // Atan2 of the cross-product length and the dot product gives an angle from 0 to π.
            // For UnitI to UnitJ, the cross product is (0, 0, 1) with norm 1 and the dot product
            // is 0, so the result is π/2.
            return Math.Atan2(Cross(v).Norm(), Dot(v));
        }

        public Vector3D Scale(double s)
        {
            return new Vector3D(I * s, J * s, K * s);
        }

        public double Dot(Vector3D v)
        {
            return I * v.I + J * v.J + K * v.K;
        }

        public static Vector3D operator *(Vector3D v, double s)
        {
            return v.Scale(s);
        }
        public static Vector3D operator /(Vector3D v, double s)
        {
            // Only an exact zero throws, here as ArgumentOutOfRangeException; other divisors scale
            // by the reciprocal.
            if (s == 0)
            {
                throw new ArgumentOutOfRangeException("s", 0.0, "divide by 0 error");
            }
            return v.Scale(1 / s);
        }
        /// <summary>
        /// Vector times vector is the cross product, not the dot product: UnitI * UnitJ yields (0·0
        /// − 0·1, 0·0 − 1·0, 1·1 − 0·0) = UnitK.
        /// </summary>
        public static Vector3D operator *(Vector3D v1, Vector3D v2)
        {
            return v1.Cross(v2);
        }

        internal AsiVector3D ToInternalVector()
        {
            return new AsiVector3D(I, J, K);
        }

        internal Vector3D(AsiVector3D from) : this()
        {
            // A null source leaves the zero vector that this() set up.
            if (from != null)
            {
                I = from.I;
                J = from.J;
                K = from.K;
            }
        }

        internal Vector3D(AlbeNex.LR.MathLib.AzElRange from) : this()
        {
            if (from != null)
            {
                AsiPoint3D pt = from.ToAsiPoint3D();
                I = pt.X;
                J = pt.Y;
                K = pt.Z;
            }
        }
    }
}
