using System;

namespace AlbeNex.LR.MathLib
{
    /// <summary>
    /// Plane stored as a point on it and a unit normal.
    /// </summary>
    [Serializable]
    internal class AsiPlane : GeomBase, ICloneable
    {
        private AsiPoint3D _pt;
        private AsiUnitVector3D _vec;

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public AsiPlane(AsiPoint3D pt, AsiUnitVector3D vec)
        {
            _pt = pt;
            _vec = vec;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public AsiPlane()
        {
            _pt = new AsiPoint3D();
            _vec = new AsiUnitVector3D();
        }
        /// <summary>
        /// Constructor - for AsiLine & AsiPoint that are not coplanar (not collinear)
        /// Plane is defined by AsiLine and AsiPoint
        /// </summary>
        /// <param name="ln"></param>
        /// <param name="pt"></param>
        public AsiPlane(AsiLine ln, AsiPoint3D pt)
        {
            // The cross product of line vector x (line point to pt)
            // gives the plane normal.
            var x = new AsiVector3D(ln.Point, pt);
            // Normal is the line direction crossed with the vector to pt. If pt lies on the line
            // the cross product vanishes, so a normal perpendicular to the line is chosen from a
            // fixed axis; UnitK is used when the line is parallel to UnitI.
            var y = ln.Vector.Cross(x);
            if (y.Length() < 1.0e-8)
            {
                if (ln.Vector.Cross(AsiUnitVector3D.UnitI).Length() < 1.0e-8)
                    y = ln.Vector.Cross(AsiUnitVector3D.UnitK);
                else
                    y = ln.Vector.Cross(AsiUnitVector3D.UnitI);
            }

            // caclulate Unit vector (Normalize)
            Vector = y.ToUnitVector();
            Point = ln.Point;
        }

        #endregion //Constructors

        #region Access Methods
        public AsiPoint3D Point
        {
            get { return _pt; }
            set
            {
                _pt = value;
            }
        }


        public AsiUnitVector3D Vector
        {
            get { return _vec; }
            set
            {
                _vec = value;
            }
        }

        #endregion // Access Methods


        public override double Distance(AsiPoint3D pt)
        {
            return Math.Abs(SignedDistanceTo(pt));
        }

        /// <summary>
        /// Retrieves the distance from a plane to a 3d point.
        /// </summary>
        /// <param name="pt">3d Point</param>
        /// <returns>Distance from the plane to the point.</returns>
        public double DistanceTo(AsiPoint3D pt)
        {
            return Math.Abs(SignedDistanceTo(pt));
        }


        /// <summary>
        /// Retrieves the (inverted) distance from a plane to a 3d point.
        /// </summary>
        /// <param name="pt">3d Point</param>
        /// <returns>Distance from the plane to the point.</returns>
        public double SignedDistanceTo(AsiPoint3D pt)
        {
            double dDist = 0;
            // Without a valid normal the signed distance is reported as 0.
            if (IsValid())
            {
                AsiVector3D vec = new AsiVector3D(_pt, pt);
                dDist = vec.Dot(_vec);
            }
            return dDist;
        }

		/// <summary>
		/// Calculate the planes to planelike distance from the origin.  The Plane will probably have its 
		/// coordinate system aligned to the Arena CS with the center of rotation at the center of the
		/// heliumview.
        /// http://mathworld.wolfram.com/Point-PlaneDistance.html
        /// Formula for the distance between the point (x0,y0,z0) and the plane Ax+By+Cz+D=0 is:
        /// d=|Ax0+By0+Cz0+D|/sqrt(A^2+B^2+C^2)
        /// if A,B, and C are the unit components of the normal and the plane pierces the point
        /// (x_p, y_p, z_p) then, D=-A*x_o-B*y_o-C*z_p and the denominator is 1 since the normal is
        /// all ready unitized.
		/// </summary>
		/// <returns>Distance from the plane to the origin.</returns>
		public double DistanceFromOrigin()
		{
			// Signed distance of the origin from the plane measured against the normal, i.e. -D in
			// Ax+By+Cz+D=0 because the normal is unit length.
			return _vec.I*_pt.X + _vec.J*_pt.Y + _vec.K*_pt.Z;
		}


        /// <summary>
        /// Checks to see whether the plane is valid.
        /// </summary>
        /// <returns>Flag indicating whether the plane is valid.</returns>
        public override bool IsValid()
        {
            bool m_ret = false;
            if (_vec != null)
            {
                m_ret = _vec.IsValid();
            }
            return m_ret;
        }

        /// <summary>
        /// Projects a 3D point onto a plane. 
        /// </summary>
        /// <param name="pt">3d Point</param>
        /// <returns>Projected 3D point.</returns>
        public override AsiPoint3D ClosestPoint(AsiPoint3D pt)
        {
            return Project(pt);
        }

        /// <summary>
        /// Projects a 3D point onto a plane.
        /// </summary>
        /// <param name="point">3D point object.</param>
        /// <returns></returns>
        public AsiPoint3D Project(AsiPoint3D point)
        {
            AsiPoint3D pt = null;
            if (IsValid())
            {
                AsiVector3D x = new AsiVector3D(this.Point, point);
                // Crossing with the normal twice leaves the in-plane part of x, unitized; adding
                // that part back to the plane point gives the foot of the perpendicular.
                AsiVector3D pl = x.Cross(this.Vector).Cross(this.Vector).Unitize();
                // A zero in-plane part means the point lies on the normal through the plane point,
                // so that plane point is the projection.
                if (pl.Length() != 0)
                {
                    pt = this.Point + (pl * x.Dot(pl));
                }
                else
                {
                    pt = new AsiPoint3D(this.Point.X, this.Point.Y, this.Point.Z);
                }
            }
            return pt;
        }

        /// <summary>
        /// Projects an line onto the plane.
        /// </summary>
        /// <param name="line">1-D line.</param>
        /// <returns>Projected 1-D line.</returns>
        public AsiLine Project(AsiLine line)
        {
            AsiLine ret = null;
            if (IsValid())
            {
                AsiPoint3D pt = Project(line.Point);
                AsiUnitVector3D vec = this.Vector.Cross(line.Vector).Cross(this.Vector);
                ret = new AsiLine(pt, vec);
            }
            return ret;
        }

        /// <summary>
        /// Computes the intersection point between any 1-D Line and the 2-D Plane.
        /// 
        /// http://en.wikipedia.org/wiki/Line%E2%80%93plane_intersection
        /// Line:
        /// d = ((p_0-l_0).n)/(l.n)
        ///    where p_0 = point on plane
        ///          l_0 = point in line
        ///          n   = normal to plane
        ///          l   = vector in line
        ///          . represents dot product
        /// Using d, standard parametric form of a 3D line maybe used to calculate intersection
        ///    X = l_0 + lambda(l)
        /// </summary>
        /// <param name="ln"></param>
        /// <returns></returns>
        public AsiPoint3D Intersect(AsiLine ln)
        {
            AsiPoint3D pt = null;
            // Check validity of line and plane
            if (IsValid() && ln.Vector.IsValid())
            {
                // Project a point on line to the plane
                AsiPoint3D ptLine = Project(ln.Point);
                if(ptLine != null)
                {
                    // Calculate distance between the lines point and the plane
                    double distance = ln.Point.Distance(ptLine);
                    // If that distance is not zero there is a unique intersection
                    if(distance != 0)
                    {
                        // Calculate the Cosine of the angle between the plane and line
                        double numer = Vector.Dot(ln.Vector);
                        // If the angle is 90 degrees (i.e., dot product is 0) No unique solution
                        if (numer != 0)
                        {
                            // Calculate lambda
                            // Where dFraction <> 1.  lambda is the fraction of the length of the line vector
                            //    to the distance from the line's origin to projected point
                            // https://en.wikipedia.org/wiki/Line-plane_intersection
                            double dFraction = distance/numer;
                            AsiVector3D asiVec2 = new AsiVector3D(ln.Point, ptLine);
                            // The sign of the step follows which side of the plane the line point
                            // lies on relative to the normal.
                            if (asiVec2.Dot(Vector) < 0)
                            {
                                dFraction = -dFraction;
                            }
                            // Calculate the ponit of Intersection
                            pt = ln.Point + (new AsiVector3D(ln.Vector.I, ln.Vector.J, ln.Vector.K) * dFraction);
                        }
                    }
                    // Point is on the line.  This is the intersection
                    else
                    {
                        pt = ptLine;
                    }
                }
            }
            return pt;
        }

        /// <summary>
        /// Perform a least squares fit from a collection of points.
        /// </summary>
        /// <param name="pts">Points that are least squares fitted.</param>
        /// <returns>The least square plane.</returns>
        public static AsiPlane LSQ(AsiPoint3DCollection pts)
        {
            AsiPlane pl = new AsiPlane();
            return pl.LeastSquares(pts) ? pl : null;
        }

        /// <summary>
        /// Computes the Least Squares of the given 3d points.
        /// Result saved in current class.
        /// </summary>
        /// <param name="pts">3d point data.</param>
        /// <param name="stats">Stats for the plane.</param>
        /// <param name="vecErrs">Errors for each point.</param>
        /// <returns>Flag indicating success.</returns>
        public override bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs)
        {
            var firstMoment = new AsiUnitVector3D();
            var ret = LeastSquares(pts, firstMoment);
            FillLeastSquaresStats(pts, stats, vecErrs);
            return ret;
        }

        /// <summary>
        /// Calculate the least squares plane for the given points.
        /// Final parameter are the result.
        /// </summary>
        /// <param name="pts">3D points to perform LSQ.</param>
        /// <param name="firstMoment">First moment plane.</param>
        /// <returns>Flag indicating success.</returns>
        public bool LeastSquares(AsiPoint3DCollection pts, AsiUnitVector3D firstMoment)
        {
            var weights = new System.Collections.Generic.List<double>();
            for (var i = 0; i < pts.Count; ++i)
            {
                weights.Add(1.0);
            }
            return LeastSquares(pts, firstMoment, weights);
        }

        /// <summary>
        /// Calculate the least squares plane for the given points.
        /// Final parameter are the result.
        /// </summary>
        /// <param name="pts">3D points.</param>
        /// <param name="firstMoment">First moment unit vector.</param>
        /// <param name="weights">Weights, each point should have a weight.</param>
        /// <param name="stats">Stats for the plane.</param>
        /// <param name="vecErrs">Errors for each point.</param>
        /// <returns>Flag indicating success.</returns>
        public bool LeastSquares(AsiPoint3DCollection pts, AsiUnitVector3D firstMoment, 
            System.Collections.Generic.List<double> weights, AsiStat stats, AsiVectorN vecErrs = null)
        {
            var ret = LeastSquares(pts, firstMoment, weights);
            FillLeastSquaresStats(pts, stats, vecErrs);
            return ret;
        }

        /// <summary>
        /// Calculate the least squares plane for the given points.
        /// Final parameter are the result.
        /// </summary>
        /// <param name="pts">3D points.</param>
        /// <param name="firstMoment">First moment unit vector.</param>
        /// <param name="weights">Weights, each point should have a weight.</param>
        /// <returns>Flag indicating success.</returns>
        public bool LeastSquares(AsiPoint3DCollection pts, AsiUnitVector3D firstMoment, System.Collections.Generic.List<double> weights)
        {
            var bRet = false;
            // Every point needs one weight; a count mismatch returns false before the plane is
            // reset.
            if (pts.Count != weights.Count)
                return bRet;

            _pt = new AsiPoint3D();
            _vec = new AsiUnitVector3D();

            // At least 3 points are needed; otherwise the plane stays reset with an unset normal
            // and false is returned.
            if (pts != null && pts.Count >= 3)
            {
                var pt = new AsiPoint3D();
                var dSumWeights = 0.0;
                for (var i = 0; i < pts.Count; ++i)
                {
                    pt += new AsiPoint3D(pts[i].X * weights[i], pts[i].Y * weights[i], pts[i].Z * weights[i]);
                    dSumWeights += weights[i];
                }
                // Weighted centroid; a zero weight sum leaves the centroid at the origin because
                // point division by 0 yields 0,0,0.
                pt /= dSumWeights;

                // Form design Matrix
                var A = new AsiMatrix(pts.Count, 3);
                var V = new AsiMatrix(3, 3);
                var S = new AsiVectorN();

                for (var i = 0; i < pts.Count; ++i)
                {
                    var v = new AsiVector3D(pt, pts[i]);
                    A[i, 0] = v.I*weights[i];
                    A[i, 1] = v.J*weights[i];
                    A[i, 2] = v.K*weights[i];
                }

                // The right singular vector for the smallest singular value is the direction of
                // least spread, used as the normal; the largest gives the dominant in-plane
                // direction returned as firstMoment.
                if (A.Svd(A, S, V))
                {
                    // Now Create plane object
                    var nSmIndex = 0;
                    var nLgIndex = 0;
                    for (var i = 1; i < 3; ++i)
                    {
                        if (S[i] < S[nSmIndex])
                            nSmIndex = i;
                        if (S[i] > S[nLgIndex])
                            nLgIndex = i;
                    }
                    _pt.XYZ(pt.X, pt.Y, pt.Z);
                    _vec.IJK(V[0, nSmIndex], V[1, nSmIndex], V[2, nSmIndex]);

                    if (firstMoment != null)
                        firstMoment.IJK(V[0, nLgIndex], V[1, nLgIndex], V[2, nLgIndex]);

                    // set validity to be true
                    bRet = true;
                }
            }
            return bRet;
        }

        public override string ToString()
        {
            return String.Format("Plane: pt {0}, vec {1}", _pt.ToString(), _vec.ToString());
        }

        #region ICloneable Members

        /// <summary>
        /// Deep copy of point and normal, so changes to the clone leave this plane untouched.
        /// </summary>
        public object Clone()
        {
            var pl = new AsiPlane();
            var p = Point as ICloneable;
            if (p != null)
            {
                pl.Point = p.Clone() as AsiPoint3D;
            }
            var v = Vector as ICloneable;
            if(v != null)
            {
                pl.Vector = v.Clone() as AsiUnitVector3D;
            }
            return pl;
        }

        #endregion
    }
}
