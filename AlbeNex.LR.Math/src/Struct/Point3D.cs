using System;
using AlbeNex.LR.MathLib;

#if LRAPI
namespace AlbeNex.LR.API
#else
namespace AlbeNex.LR.MathLib.Struct
#endif
{
    /// <summary>
    /// Properties have private setters and every operation returns a new point, so a value never
    /// changes after construction.
    /// </summary>
    public struct Point3D
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public Point3D(double x, double y, double z) : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Point3D(Point3D other) : this()
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
        }

        /// <summary>
        /// Uses only the first three elements; longer arrays are accepted and the rest are ignored.
        /// </summary>
        public Point3D(double[] other) : this()
        {
            if (other == null)
            {
                throw new ArgumentNullException();
            }

            if (other.Length < 3)
            {
                throw new ArgumentException("double array must have length 3 or greater to initialize a Point3D");
            }
            X = other[0];
            Y = other[1];
            Z = other[2];
        }

        public Point3D(AzElRange aer) : this()
        {
            this = aer.ToPoint3D();
        }

        public AzElRange ToAzElRange()
        {
            // Azimuth is measured from +Z and negated; elevation is measured from the XZ plane.
            // Example: (0, 3, 4) gives az 0, el Atan2(3, 4) ≈ 0.6435 rad, range 5; (1, 0, 0) gives
            // az −π/2. The origin yields all zeros, since Atan2(0, 0) is 0.
            double az = -Math.Atan2(X, Z);
            double el = Math.Atan2(Y, Math.Sqrt(Math.Abs(X * X + Z * Z)));
            double range = Math.Sqrt(Math.Abs(X * X + Y * Y + Z * Z));

            return new AzElRange(az, el, range);
        }
        public double[] ToArray()
        {
            return new double[] { X, Y, Z };
        }

        public double DistanceTo(Point3D other)
        {
            double dx = other.X - X;
            double dy = other.Y - Y;
            double dz = other.Z - Z;

            return Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        public static double Distance(Point3D pt1, Point3D pt2)
        {
            return pt1.DistanceTo(pt2);
        }

        // add two 3D coordinates together and create a third
        public Point3D Add(Point3D p)
        {
            return new Point3D(X + p.X, Y + p.Y, Z + p.Z);
        }
        public Point3D Add(Vector3D v)
        {
            return new Point3D(X + v.I, Y + v.J, Z + v.K);
        }

        public static Point3D operator +(Point3D p1, Point3D p2)
        {
            return p1.Add(p2);
        }
        public static Point3D operator +(Point3D p, Vector3D v)
        {
            return p.Add(v);
        }

        // subtract two triples
        public Point3D Subtract(Point3D p)
        {
            return new Point3D(X - p.X, Y - p.Y, Z - p.Z);
        }
        public Point3D Subtract(Vector3D v)
        {
            return new Point3D(X - v.I, Y - v.J, Z - v.K);
        }

        public static Point3D operator -(Point3D p1, Point3D p2)
        {
            return p1.Subtract(p2);
        }
        public static Point3D operator -(Point3D p, Vector3D v)
        {
            return p.Subtract(v);
        }

        // multiply by a scalar
        public Point3D Multiply(double r)
        {
            return new Point3D(X * r, Y * r, Z * r);
        }

        /// <summary>
        /// A zero divisor throws. Other divisors multiply by the reciprocal, so results can differ
        /// in the last bit from dividing each component.
        /// </summary>
        public Point3D Divide(double r)
        {
            if (r == 0)
            {
                throw new ArgumentException();
            }

            return Multiply(1 / r);
        }

        public static Point3D operator *(Point3D p, double r)
        {
            return p.Multiply(r);
        }

        public static Point3D operator /(Point3D p, double r)
        {
            return p.Divide(r);
        }

        public static explicit operator Vector3D(Point3D pIn)
        {
            return new Vector3D(pIn.X, pIn.Y, pIn.Z);
        }

        public override string ToString()
        {
            return ToString("F6", " ");
        }

        /// <summary>
        /// With no provider, the current thread culture decides the decimal separator, so output
        /// varies by culture unless a provider is passed.
        /// </summary>
        public string ToString(string format = "F6", string delim = " ", IFormatProvider provider = null)
        {
            if (provider == null)
                provider = System.Threading.Thread.CurrentThread.CurrentCulture;

            return String.Format("{0}{1}{2}{3}{4}",
                X.ToString(format, provider), delim,
                Y.ToString(format, provider), delim,
                Z.ToString(format, provider));
        }

        internal Point3D(AsiPoint3D pt)
            : this(pt.X, pt.Y, pt.Z)
        { }

        /// <summary>
        /// Takes the MathLib AzElRange rather than the unqualified one and wraps it before
        /// converting.
        /// </summary>
        internal Point3D(AlbeNex.LR.MathLib.AzElRange aer)
            : this(new AzElRange(aer))
        { }

        internal AsiPoint3D ToInternalPoint()
        {
            return new AsiPoint3D(X, Y, Z);
        }

        public static Point3D Origin = new Point3D(0, 0, 0);
    }
}
