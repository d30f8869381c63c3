/*
 * Represents an infinite 3D line as a base point plus a unit direction. It provides distance to a
 * point, projection, intersection with planes, lines and spheres, and a least-squares fit to
 * points. The distance, projection and sphere formulas rely on the direction being unit length.
 * The fit replaces both fields and then fills statistics through the GeomBase helper.
 */
using System;
using System.Collections.Generic;

namespace AlbeNex.LR.MathLib
{
    [Serializable]
    internal class AsiLine : GeomBase, ICloneable
    {
        #region Properties

        public AsiPoint3D Point
        {
            get { return _pt; }
            set { _pt = value; }
        }

        public AsiUnitVector3D Vector
        {
            get { return _vec; }
            set { _vec = value; }
        }

        #endregion

        #region Constructors

        // constructor
        public AsiLine(AsiPoint3D pt, AsiUnitVector3D vec)
        {
            _pt = pt;
            _vec = vec;
        }

        public AsiLine()
        {
            _pt = new AsiPoint3D();
            _vec = new AsiUnitVector3D();
        }
        #endregion

        #region Methods
        
        #region public

        /// <summary>
        /// Example: with direction (1,0,0) through the origin, the point (3,4,0) gives |(1,0,0) ×
        /// (3,4,0)| = 4.
        /// </summary>
        public override double Distance(AsiPoint3D pt)
        {
            // The direction must be unit length for the cross-product length to equal the
            // perpendicular distance.
            // The base cross product is taken: AsiUnitVector3D.Cross would unitize the result.
            return ((AsiVector3D)Vector).Cross(new AsiVector3D(Point, pt)).Length();
        }

        /// <summary>
        /// A line is invalid when either field is null or reports itself invalid; Project returns
        /// null for such a line.
        /// </summary>
        public override bool IsValid()
        {
            bool valid = false;
            if (_vec != null && _pt != null)
            {
                valid = _vec.IsValid() && _pt.IsValid();
            }
            return valid;
        }

        public override AsiPoint3D ClosestPoint(AsiPoint3D pt)
        {
            return Project(pt);
        }

        // project to project the given point to this line (returns a new point. no change to origin object)
        public AsiPoint3D Project(AsiPoint3D point)
        {
            // Moves along the direction by the dot product of the offset with it. Example: base
            // point at the origin, direction (0,0,1) and point (2,3,5) give dot 5 and projection
            // (0,0,5). A point equal to the base point returns a fresh copy of it.
            AsiPoint3D ret = null;
            if (IsValid())
            {
                AsiVector3D vecToPoint = new AsiVector3D(Point, point);
                if (vecToPoint.Length() == 0)
                {
                    return new AsiPoint3D(Point.X, Point.Y, Point.Z);
                }
                double dot = vecToPoint.Dot(Vector);
                return Point + Vector * dot;
            }
            return ret;
        }

        // intersect plane or line
        public AsiPoint3D Intersect(AsiPlane pln)
        {
            return pln.Intersect(this);
        }
        public AsiPoint3D Intersect(AsiLine ln)
        {
            return Intersect(ln, null, null);
        }
        public AsiPoint3D Intersect(AsiLine ln, AsiPoint3D ptClosestOnThis, AsiPoint3D ptClosestOnLn)
        {
            AsiUnitVector3D normalToAB = Vector.Cross(ln.Vector);
            if (normalToAB.Length() < 1e-08)
            {
                return null;
            }

            // Plane a holds this line and the common normal, so where ln crosses it is ln's point
            // nearest this line; plane b does the same for this line.
            AsiPlane aPlane = new AsiPlane(Point, Vector.Cross(normalToAB));
            AsiPlane bPlane = new AsiPlane(ln.Point, ln.Vector.Cross(normalToAB));
            AsiPoint3D aPlaneToBLinePt = Intersect(bPlane);
            AsiPoint3D bPlaneToALinePt = ln.Intersect(aPlane);
            if (ptClosestOnThis != null)
            {
                ptClosestOnThis.XYZ(aPlaneToBLinePt.X, aPlaneToBLinePt.Y, aPlaneToBLinePt.Z);
            }
            if (ptClosestOnLn != null)
            {
                ptClosestOnLn.XYZ(bPlaneToALinePt.X, bPlaneToALinePt.Y, bPlaneToALinePt.Z);
            }
            // Returns the midpoint of the two nearest points, which are also written in place into
            // the optional arguments. Example: the X axis and a line through (0,0,2) along Y give
            // (0,0,0) and (0,0,2), returning (0,0,1).
            return (aPlaneToBLinePt + bPlaneToALinePt) / 2.0;
        }

        // intersect sphere (0, 1, or 2 points)
        public AsiPoint3D [] Intersect(AsiSphere sph)
        {
            // Solves |pt + s·vec − center|² = r² for s with a unit vec: s = −a ± sqrt(a² − b² +
            // r²), where a is the direction's dot product with the center-to-point vector and b is
            // that vector's length.
            AsiVector3D pc = new AsiVector3D(sph.Center, _pt);
            double a = _vec.Dot(pc);
            double b = pc.Length();
            double insideSquareRoot = a * a - b * b + sph.Radius * sph.Radius;
            List<AsiPoint3D> ret = new List<AsiPoint3D>();
            // A discriminant within 1e-8 of zero is treated as tangent and gives one point; a
            // negative one gives an empty array.
            if (Math.Abs(insideSquareRoot) < 1e-08)
            {
                double mult = -a;
                ret.Add(_pt + (_vec * mult));
            }
            else if (insideSquareRoot > 0)
            {
                double sqrtpart = Math.Sqrt(insideSquareRoot);
                // Example: point (0,0,-5), direction (0,0,1) and a unit sphere at the origin give
                // a = -5, b = 5 and discriminant 1, so s = 4 and 6; the points are (0,0,-1) then
                // (0,0,1), smaller parameter first.
                double mult0 = -a - sqrtpart;
                double mult1 = -a + sqrtpart;
                ret.Add(_pt + (_vec * mult0));
                ret.Add(_pt + (_vec * mult1));
            }
            return ret.ToArray();
        }

        // linear least squares fit
        public override bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs)
        {
            // Fewer than two points cannot set a direction, and the line is left unchanged.
            if(pts.Count < 2)
            {
                return false;
            }
          
            if(pts.Count == 2)
            {       // easy, cant do real least squares on 2 points
                // Two points give the direction from the first to the second and use the midpoint
                // as the base point; a direction that fails IsValid aborts without changing the
                // line.
                AsiUnitVector3D uv = new AsiUnitVector3D(pts[0], pts[1]);
                if (!uv.IsValid())
                {
                    return false;
                }
                Point = (pts[0] + pts[1]) / 2.0;
                Vector = uv;
            }
            else
            {
                // say you could have line in plane, like a line on a paper. This could lead to a 
                // difficult singular matrix for this inversion solver, so plane least squares will 
                // be called, which is wise anyway
                AsiPlane pln = new AsiPlane();
                AsiUnitVector3D vec = new AsiUnitVector3D();
                // The plane fit also fills vec, which becomes the line's direction, and the
                // plane's point becomes the base point.
                if (!pln.LeastSquares(pts, vec))
                {
                    return false;
                }
                Point = pln.Point;
                Vector = vec;
            }

            // Statistics and per-point errors are filled only after both fields have been set.
            FillLeastSquaresStats(pts, stats, vecErrs);
            return true;
        }

        public override string ToString()
        {
            return String.Format("Line: pt {0}, vec {1}", _pt.ToString(), _vec.ToString());
        }

        #endregion

        #region ICloneable members

        // clone
        public object Clone()
        {
            // Deep-copies each field through its Clone; if a source field is null, the clone keeps
            // the default from the parameterless constructor instead of null.
            AsiLine ret = new AsiLine();
            ICloneable cloneable = Point;
            if (cloneable != null)
            {
                ret.Point = cloneable.Clone() as AsiPoint3D;
            }
            cloneable = Vector;
            if (cloneable != null)
            {
                ret.Vector = cloneable.Clone() as AsiUnitVector3D;
            }
            return ret;
        }
        #endregion
        #endregion

        #region Data Members

        private AsiPoint3D _pt;
        private AsiUnitVector3D _vec;

        #endregion
    }
}
