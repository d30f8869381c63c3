using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
    /// <summary>
    /// Mutable 3D point; arithmetic operators always return new instances.
    /// </summary>
    [Guid("38A33173-2D67-48ac-A58C-1411F350C953")]
   [Serializable]
    internal class AsiPoint3D : GeomBase, ICloneable
    {
        internal double _x;
        internal double _y;
        internal double _z;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AsiPoint3D()
        {
            _x = 0.0;
            _y = 0.0;
            _z = 0.0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public AsiPoint3D(double x, double y, double z)
        {
            _x = x;
            _y = y;
            _z = z;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="pt">Point to copy from.</param>
        public AsiPoint3D(AsiPoint3D pt)
        {
            _x = pt.X;
            _y = pt.Y;
            _z = pt.Z;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aer">Source data in Az/El/Range.</param>
        public AsiPoint3D(AzElRange aer)
        {
            Set(aer);
        }
        #endregion //Constructors

        #region Public Methods

        #region AzElRange
        /// <summary>
        /// Convert Az/El/Range to X/Y/Z.
        /// </summary>
        /// <param name="aer">Source in Azimuth/Elevation/Range.</param>
        public void Set(AzElRange aer)
        {
            // Azimuth is measured about Y from +Z toward -X, elevation up toward +Y, e.g. Az 0, El
            // 0, Range 5 gives (0,0,5).
            double rad = aer.Range * Math.Cos(aer.El);
            _x = -rad*Math.Sin(aer.Az);
            _y = aer.Range*Math.Sin(aer.El);
            _z = rad*Math.Cos(aer.Az);
        }

        public void XYZ(double x, double y, double z)
        {
            _x = x; _y = y; _z = z;
        }
        /// <summary>
        /// Converts a X/Y/Z point to Az/El/Range
        /// </summary>
        /// <returns>Azimuth/Elevation/Range.</returns>
        public AzElRange ToAzElRange()
        {
            return new AzElRange(this);
        }

        /// <summary>
        /// Copy method copies the points from the current class to a destination class.
        /// </summary>
        /// <param name="ptTo">Destination point.</param>
        public void CopyTo(AsiPoint3D ptTo)
        {
            ptTo.X = this.X;
            ptTo.Y = this.Y;
            ptTo.Z = this.Z;
        }

        /// <summary>
        /// Copy the current class 3D point to an Azimuth/Elevation/Range class.
        /// </summary>
        /// <param name="aerTo">Destination Az/El/Range class.</param>
        public void CopyTo(AzElRange aerTo)
        {
            aerTo.Set(this);
        }

        /// <summary>
        /// Copies one point to this class.
        /// </summary>
        /// <param name="ptFrom">Source point.</param>
        public void AssignFrom(AsiPoint3D ptFrom)
        {
            X = ptFrom.X;
            Y = ptFrom.Y;
            Z = ptFrom.Z;
        }
        public void CopyFrom(AzElRange aerFrom)
        {
            Set(aerFrom);
        }

        #endregion //AzElRange

        #endregion //Public Methods

        #region Access Methods
        /// <summary>
        /// Read/Write the x value.
        /// </summary>
        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Read/Write the y value.
        /// </summary>
        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Read/Write the z value.
        /// </summary>
        public double Z
        {
            get { return _z; }
            set { _z = value; }
        }
        #endregion // Access Methods

        /// <summary>
        /// Perform a least squares fit from a collection of points.
        /// </summary>
        /// <param name="pts">Points that are least squares fitted.</param>
        /// <returns>AsiPoint3D that is fit from the least squares.</returns>
        /// <remarks>Should be used on collection of points that lie on the same plane.</remarks>
        public static AsiPoint3D LSQ(AsiPoint3DCollection pts)
        {
            var resPt = new AsiPoint3D();
            return resPt.LeastSquares(pts)
                 ? resPt
                 : new AsiPoint3D(double.NaN, double.NaN, double.NaN);
        }

        /// <summary>
        /// Computes the Least Squares of the given 3d points.
        /// Result saved in current class.
        /// </summary>
        /// <param name="pts">3d point data.</param>
        /// <param name="stats">Stats for the points.</param>
        /// <param name="errs">Error point from fitted plane.</param>
        /// <returns></returns>
        public override bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN errs)
        {
            // Plain centroid of the points; an empty collection leaves the coordinates untouched
            // and returns false.
            if (pts.Count > 0)
            {
                X = Y = Z = 0;
                foreach (AsiPoint3D t in pts)
                {
                    X += t.X;
                    Y += t.Y;
                    Z += t.Z;
                }
                X /= pts.Count;
                Z /= pts.Count;
                Y /= pts.Count;
            }
            
            FillLeastSquaresStats(pts, stats, errs);
            return (pts.Count > 0);
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2}", _x, _y, _z);
        }

        public override bool IsValid()
        {
            return (!Double.IsNaN(X) && !Double.IsNaN(Y) && !Double.IsNaN(Z));
        }

        /// <summary>
        /// Static method to add two points together.
        /// </summary>
        /// <param name="x">First point.</param>
        /// <param name="y">Second point.</param>
        /// <returns>Added points.</returns>
        public static AsiPoint3D Add(AsiPoint3D x, AsiPoint3D y)
        {
            return x + y;
        }
        /// <summary>
        /// Override to add two points together.
        /// </summary>
        /// <param name="x">First point.</param>
        /// <param name="y">Second point.</param>
        /// <returns>Added points.</returns>
        public static AsiPoint3D operator +(AsiPoint3D x, AsiPoint3D y)
        {
            AsiPoint3D c = new AsiPoint3D();
            c._x = x._x + y._x;
            c._y = x._y + y._y;
            c._z = x._z + y._z;
            return c;
        }

        /// <summary>
        /// Static method to subtract two points.
        /// </summary>
        /// <param name="x">First point.</param>
        /// <param name="y">Second point.</param>
        /// <returns>Subtracted point.</returns>
        public static AsiPoint3D Subtract(AsiPoint3D x, AsiPoint3D y)
        {
            return x - y;
        }
        /// <summary>
        /// Override to subtract two points.
        /// </summary>
        /// <param name="x">First point.</param>
        /// <param name="y">Second point.</param>
        /// <returns>Subtracted point.</returns>
        public static AsiPoint3D operator -(AsiPoint3D x, AsiPoint3D y)
        {
            AsiPoint3D c = new AsiPoint3D();
            c._x = x._x - y._x;
            c._y = x._y - y._y;
            c._z = x._z - y._z;
            return c;
        }

        /// <summary>
        /// Static method to add a vector to a point.
        /// </summary>
        /// <param name="x">Point.</param>
        /// <param name="y">Vector.</param>
        /// <returns>New point as sum of the input parameters.</returns>
        public static AsiPoint3D Add(AsiPoint3D x, AsiVector3D y)
        {
            return x + y;
        }
        /// <summary>
        /// Override to add a vector to a point.
        /// </summary>
        /// <param name="x">Point.</param>
        /// <param name="y">Vector.</param>
        /// <returns>New point as sum of the input parameters.</returns>
        public static AsiPoint3D operator +(AsiPoint3D x, AsiVector3D y)
        {
            var c = new AsiPoint3D
                    {
                        _x = x._x + y.I, 
                        _y = x._y + y.J, 
                        _z = x._z + y.K
                    };
            return c;
        }

        /// <summary>
        /// Static method to subtract a vector from a point.
        /// </summary>
        /// <param name="x">Point.</param>
        /// <param name="y">Vector.</param>
        /// <returns>New point as subtraction of the input parameters.</returns>
        public static AsiPoint3D Subtract(AsiPoint3D x, AsiVector3D y)
        {
            return x - y;
        }
        /// <summary>
        /// Override to subtract a vector from a point.
        /// </summary>
        /// <param name="x">Point.</param>
        /// <param name="y">Vector.</param>
        /// <returns>New point as subtraction of the input parameters.</returns>
        public static AsiPoint3D operator -(AsiPoint3D x, AsiVector3D y)
        {
            var c = new AsiPoint3D
                    {
                        _x = x._x - y.I, 
                        _y = x._y - y.J, 
                        _z = x._z - y.K
                    };
            return c;
        }

        /// <summary>
        /// Static method to divide a point by a given scalar.
        /// </summary>
        /// <param name="x">Point.</param>
        /// <param name="y">Scalar.</param>
        /// <returns>New point as result of the division.</returns>
        /// If y == 0 return 0,0,0.
        public static AsiPoint3D Divide(AsiPoint3D x, double y)
        {
            return x / y;
        }
        /// <summary>
        /// Override to divide a point by a given scalar.
        /// </summary>
        /// <param name="x">Point.</param>
        /// <param name="y">Scalar.</param>
        /// <returns>New point as result of the division.</returns>
        /// <remarks>In the event of a zero divide, division is not make and a point
        /// containing 0,0,0 is returned.</remarks>
        public static AsiPoint3D operator /(AsiPoint3D x, double y)
        {
            var pt = new AsiPoint3D();
            if (y != 0)
            {
                pt._x = x._x/y;
                pt._y = x._y/y;
                pt._z = x._z/y;
            }
            return pt;
        }

        public static AsiPoint3D Negate(AsiPoint3D pt)
        {
            return -pt;
        }
        public static AsiPoint3D operator -(AsiPoint3D pt)
        {
            return new AsiPoint3D(-pt.X, -pt.Y, -pt.Z);
        }

        /// <summary>
        /// A new point at the origin.
        /// </summary>
        public static AsiPoint3D Origin
        {
            get { return new AsiPoint3D(0.0, 0.0, 0.0); }
        }

        /// <summary>
        /// Distance from the current point to a given point.
        /// </summary>
        /// <param name="pt">A second point.</param>
        /// <returns>The distance between the current point and the given point.</returns>
        public override double Distance(AsiPoint3D pt)
        {
            var dx = _x - pt._x;
            var dy = _y - pt._y;
            var dz = _z - pt._z;
            return System.Math.Sqrt(dx * dx + dy * dy + dz * dz) ;
        }

        /// <summary>
        /// Gets the closest point to another point.
        /// </summary>
        /// <param name="pt">A second point</param>
        /// <returns>Clonse point to the given point.</returns>
        public override AsiPoint3D ClosestPoint(AsiPoint3D pt)
        {
            // A point's closest point to anything is itself, returned as a copy.
            return new AsiPoint3D(this);
        }

        /// <summary>
        /// Distance from the current point to a given point excluding Z parameter.
        /// </summary>
        /// <param name="pt">A second point.</param>
        /// <returns>The distance between the current point and the given point.</returns>
        public double Distance2D(AsiPoint3D pt)
        {
            var dx = _x - pt._x;
            var dy = _y - pt._y;
            return System.Math.Sqrt(dx * dx + dy * dy);
        }

		/// <summary>
		/// Exact check to ensure that both X, Y, Z values are equal between points.
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		public bool ExactlyEquals(AsiPoint3D pt)
		{
			// Bitwise equality of doubles, so NaN coordinates never compare equal.
			return (_x == pt._x) && (_y == pt._y) && (_z == pt._z);
		}

        #region ICloneable Members

        public object Clone()
        {
            var ret = new AsiPoint3D();
            ret._x = _x;
            ret._y = _y;
            ret._z = _z;
            return ret;
        }

        #endregion
    }

    /// <summary>
    /// Collection of 3d points.
    /// </summary>
    [Serializable]
    internal class AsiPoint3DCollection : System.Collections.CollectionBase
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AsiPoint3DCollection()
        {
        }


        /// <summary>
        /// Adds a 3d point to the collection.
        /// </summary>
        /// <param name="pt">3d point to be included in the collection.</param>
        public void Add(AsiPoint3D pt)
        {
            List.Add(pt);
        }

        /// <summary>
        /// Removes a 3d point at the indexed location.
        /// </summary>
        /// <param name="index">Index of the location to be removed.</param>
        public void Remove(int index)
        {
            List.RemoveAt(index);
        }

        /// <summary>
        /// Standard C# index.
        /// </summary>
        /// <param name="index">Location of an element within the collection.</param>
        public AsiPoint3D this[int index]
        {
            get { return (AsiPoint3D)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// General insert within the collection class.
        /// </summary>
        /// <param name="index">Index where the value is inserted
        /// in the collection.</param>
        /// <param name="value">Value to insert in the collection.</param>
        public void Insert(int index, AsiPoint3D  value)
        {
            List.Insert(index, value);
        }

        /// <summary>
        /// General Index of implementation for C#, returns the index of
        /// the point in the collection that matches.
        /// </summary>
        /// <param name="value">Value to locate within the collection.</param>
        /// <returns>Index of the element if found, -1 if not found.</returns>
        public int IndexOf(AsiPoint3D value)
        {
            return List.IndexOf(value);
        }

        /// <summary>
        /// Contains method determines if an AsiPoint3D exists with the
        /// collection.
        /// </summary>
        /// <param name="value">3D element.</param>
        /// <returns>Flag to indicate the element exists within the collection.</returns>
        public bool Contains(AsiPoint3D value)
        {
            return List.Contains(value);
        }

        /// <summary>
        /// Remove method removes the element if it exists within the
        /// collection.
        /// </summary>
        /// <param name="value">Point to remove.</param>
        public void Remove(AsiPoint3D value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Dumps the points within the collection to a file.
        /// </summary>
        /// <param name="strFile">Filename to store the collection.</param>
        /// <returns>Flag if the collection was properly saved.</returns>
        /// <remarks>3d Points are saved in the format X, Y, Z of each point
        /// on a single line.  Individual points are separated by carriage
        /// returns (newlines).</remarks>
        public bool Dump(string strFile)
        {
            var ret = true;
            try
            {
                var sw = new System.IO.StreamWriter(strFile);
                foreach (AsiPoint3D pt in this)
                {
                    // "R" round-trip format so the dumped values read back to the same doubles.
                    sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:R},{1:R},{2:R}", pt.X, pt.Y, pt.Z));
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(string.Format(CultureInfo.InvariantCulture,
                    "Exception thrown when saving point cloud data.[{0}]", ex.Message));
                ret = false;
            }
            return ret;
        }

        #endregion //Constructors

    }

}
