/*
 * Stores a Cartesian point with a quality value Q and converts it to and from azimuth, elevation
 * and range. Every constructor chains to this(), so all four properties start at zero before
 * assignment. The array constructor goes through the XYZQ setter and its checks. The conversion to
 * Point3D keeps only the coordinates, while the conversion to AzElRangeQuality carries Q
 * unchanged.
 */
using System;

namespace AlbeNex.LR.MathLib.Struct
{
    public struct Point3DQuality
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        public double Q { get; private set; }

        public Point3DQuality(double x, double y, double z, double q) : this()
        {
            X = x;
            Y = y;
            Z = z;
            Q = q;
        }

        public Point3DQuality(double[] xyzq) : this()
        {
            // A null array leaves the point at all zeros instead of throwing.
            XYZQ = xyzq;
        }

        public Point3DQuality(Point3DQuality other) : this()
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
            Q = other.Q;
        }

        public Point3DQuality(AzElRangeQuality aerq) : this()
        {
            // Position comes from the az/el/range part through Point3D; the quality is copied
            // separately.
            Point3D pt = new Point3D((AzElRange)aerq);
            X = pt.X;
            Y = pt.Y;
            Z = pt.Z;
            Q = aerq.Quality;
        }

        public Point3DQuality(Point3D pt, double quality) : this()
        {
            X = pt.X;
            Y = pt.Y;
            Z = pt.Z;
            Q = quality;
        }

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
                    // Indices outside 0 to 3 throw ArgumentException, not
                    // IndexOutOfRangeException.
                    default: throw new ArgumentException("Invalid index");
                }
            }
        }

        public double[] XYZQ
        {
            get
            {
                return new double[] { X, Y, Z, Q };
            }
            private set
            {
                if (value == null)
                {
                    Q = Z = Y = X = 0;
                }
                else
                {
                    // Exactly four elements are required, unlike the Point3D array constructor,
                    // which accepts three or more.
                    if (value.Length != 4)
                    {
                        throw new ArgumentException("Array must be of size 4", "value");
                    }
                    else
                    {
                        X = value[0];
                        Y = value[1];
                        Z = value[2];
                        Q = value[3];
                    }
                }
            }
        }

        public AzElRangeQuality ToAzElRangeQuality()
        {
            // Uses the same formulas as Point3D.ToAzElRange: (0, 3, 4) with Q 0.9 gives az 0, el
            // Atan2(3, 4) ≈ 0.6435 rad, range 5 and quality 0.9.
            double az = -Math.Atan2(X, Z);
            double el = Math.Atan2(Y, Math.Sqrt(Math.Abs(X * X + Z * Z)));
            double range = Math.Sqrt(Math.Abs(X * X + Y * Y + Z * Z));

            return new AzElRangeQuality(az, el, range, Q);
        }
        /// <summary>
        /// Implicit, so Q is dropped without a cast; the conversion to AzElRangeQuality below must
        /// be written as an explicit cast.
        /// </summary>
        public static implicit operator Point3D(Point3DQuality p)
        {
            return new Point3D(p.X, p.Y, p.Z);
        }
        public static explicit operator AzElRangeQuality(Point3DQuality p)
        {
            return p.ToAzElRangeQuality();
        }

        internal AsiPoint3D ToInternalPoint()
        {
            return new AsiPoint3D(X, Y, Z);
        }
    }
}
