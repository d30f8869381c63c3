using AlbeNex.LR.UI11.Geom;

namespace AlbeNex.LR.Geom11
{
    /// <summary>
    /// A 3D point together with a quality measure of each point.
    /// </summary>
    internal struct Point3DQuality
    {
        /// <summary>
        /// Creates instance using individual X, Y, Z and quality (Q) values
        /// </summary>
        /// <param name="x">X value</param>
        /// <param name="y">Y value</param>
        /// <param name="z">Z value</param>
        /// <param name="q">Quality value</param>
        public Point3DQuality(double x, double y, double z, double q)
            : this()
        {
            X = x;
            Y = y;
            Z = z;
            Q = q;
        }

        /// <summary>
        /// Initializes instance with array containing value, such as [x, y, z, q].
        /// </summary>
        /// <param name="xyzq">Array</param>
        public Point3DQuality(double[] xyzq)
            : this()
        {
            // A null array sets all four values to zero, and any length other than 4 throws.
            XYZQ = xyzq;
        }

        /// <summary>
        /// Create new instance from existing instance.
        /// </summary>
        /// <param name="other"></param>
        public Point3DQuality(Point3DQuality other)
            : this()
        {
            X = other.X;
            Y = other.Y;
            Z = other.Z;
            Q = other.Q;
        }

        /// <summary>
        /// Create new instance from <see cref="AzElRangeQuality"/> instance.
        /// </summary>
        /// <param name="aerq"></param>
        public Point3DQuality(AzElRangeQuality aerq)
            : this()
        {
            var r = new Vector3D((AzElRange)aerq);
            X = r.X;
            Y = r.Y;
            Z = r.Z;
            Q = aerq.Quality;
        }

        /// <summary>
        /// Create new instance from 3D point and quality value.
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="quality"></param>
        public Point3DQuality(Vector3D pt, double quality)
            : this()
        {
            X = pt.X;
            Y = pt.Y;
            Z = pt.Z;
            Q = quality;
        }

        /// <summary>
        /// Returns element at index (0 -> X, 1 -> Y, 2 -> Z, 3 -> Q).
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public double this[int idx]
        {
            get
            {
                switch (idx)
                {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    case 3:
                        return Q;
                    default:
                        // Indices outside 0 to 3 throw ArgumentException, not
                        // IndexOutOfRangeException.
                        throw new System.ArgumentException("Invalid index");
                }
            }
        }

        /// <summary>
        /// Gets or sets X, Y, Z and Q values as one array [X, Y, Z, Q].
        /// </summary>
        public double[] XYZQ
        {
            // Returns a new array on every get, so changing it does not change the point.
            get { return new[] {X, Y, Z, Q}; }
            private set
            {
                if (value == null)
                {
                    X = Y = Z = Q = 0;
                    return;
                }

                if (value.Length != 4)
                    throw new System.ArgumentException("Array must be of size 4", "value");

                X = value[0];
                Y = value[1];
                Z = value[2];
                Q = value[3];
            }
        }

        /// <summary>
        /// X coordinate
        /// </summary>
        public double X { get; private set; }

        /// <summary>
        /// Y coordinate
        /// </summary>
        public double Y { get; private set; }

        /// <summary>
        /// Z coordinate
        /// </summary>
        public double Z { get; private set; }

        /// <summary>
        /// Quality value
        /// </summary>
        public double Q { get; private set; }

        /// <summary>
        /// Converts into <see cref="AzElRangeQuality"/> instance.
        /// </summary>
        public AzElRangeQuality ToAzElRangeQuality()
        {
            // The azimuth is measured from +Z with the sign reversed, and the elevation is taken
            // from the Y axis. This convention must match the conversion from AzElRange to
            // Vector3D used by the other constructors.
            var az = -System.Math.Atan2(X, Z);
            // Abs guards against a tiny negative value from rounding before the square root.
            var el = System.Math.Atan2(Y, System.Math.Sqrt(System.Math.Abs(X * X + Z * Z)));
            var r = System.Math.Sqrt(System.Math.Abs(X * X + Y * Y + Z * Z));

            return new AzElRangeQuality(az, el, r, Q);
        }

        /// <summary>
        /// Implicit conversion from <see cref="Point3DQuality"/> to <see cref="Vector3D"/>.
        /// </summary>
        /// <param name="p"></param>
        public static implicit operator Vector3D(Point3DQuality p)
        {
            // The quality value is dropped in this conversion.
            return new Vector3D(p.X, p.Y, p.Z);
        }

        /// <summary>
        /// Explicit conversion from <see cref="Point3DQuality"/> to <see cref="AzElRangeQuality"/>.
        /// </summary>
        /// <param name="p"></param>
        public static explicit operator AzElRangeQuality(Point3DQuality p)
        {
            return p.ToAzElRangeQuality();
        }
    }
}
