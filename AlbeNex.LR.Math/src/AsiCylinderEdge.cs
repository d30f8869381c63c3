using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// The edge of a round hole in a surface: the circle (center, normal, radius) where the hole
	/// meets the surface, a chamfer of size ChamferEdge at 45 degrees around it and the hole
	/// wall going down to AllowedDepth. The points of a hole scan lie on the surface around the
	/// hole, on the chamfer or on the wall; the least squares fit finds the circle that best
	/// explains all of them.
	/// </summary>
	/// <remarks>
	/// "Down" is along the normal turned away from the scanner at the origin, as the hole scan
	/// actions orient it. In the half plane of radial distance r from the axis and depth h below
	/// the surface the profile is the polyline (infinity, 0) - (R + c, 0) - (R, c) - (R, max(D, c)).
	/// </remarks>
	internal class AsiCylinderEdge : AsiCircle
	{
		private const double STOP_CONDITION = 1.0e-7;
		private const int MAX_NEWTON_LOOPS = 200;

		private double _allowedDepth;
		private double _chamferEdge;

		/// <summary>
		/// Starts from a copy of the guess circle.
		/// </summary>
		/// <param name="guess">Nominal hole circle.</param>
		/// <param name="allowedDepth">Depth of the hole wall below the surface.</param>
		/// <param name="chamferEdge">Size of the 45 degree chamfer around the hole.</param>
		public AsiCylinderEdge(AsiCircle guess, double allowedDepth, double chamferEdge)
			: base(new AsiPoint3D(guess.Center), guess.Normal, guess.Radius)
		{
			_allowedDepth = allowedDepth;
			_chamferEdge = chamferEdge;
		}

		public double AllowedDepth
		{
			get { return _allowedDepth; }
			set { _allowedDepth = value; }
		}

		public double ChamferEdge
		{
			get { return _chamferEdge; }
			set { _chamferEdge = value; }
		}

		/// <summary>
		/// Distance from the point to the surface, chamfer or wall of the hole, whichever is
		/// nearest.
		/// </summary>
		public override double Distance(AsiPoint3D pt)
		{
			return Math.Abs(SignedDistance(Center, Normal, Radius, pt));
		}

		/// <summary>
		/// Fits center, normal and radius to the points (allowed depth and chamfer stay fixed).
		/// </summary>
		/// <returns>True if the Newton iteration converged.</returns>
		public override bool LeastSquares(AsiPoint3DCollection pts, AsiStat stats, AsiVectorN vecErrs)
		{
			if (pts.Count < 3)
				return false;

			EdgeFit fitter = new EdgeFit(this, pts);
			AsiVectorN x = new AsiVectorN(7);
			x[0] = Center.X; x[1] = Center.Y; x[2] = Center.Z;
			x[3] = Normal.I; x[4] = Normal.J; x[5] = Normal.K;
			x[6] = Radius;
			bool solved = fitter.Solve(ref x, 1, 1);

			Center = new AsiPoint3D(x[0], x[1], x[2]);
			Normal = new AsiUnitVector3D(x[3], x[4], x[5]);
			Radius = x[6];

			FillLeastSquaresStats(pts, stats, vecErrs);
			return solved;
		}

		/// <summary>
		/// Signed distance of pt to the hole profile: negative inside the material (below the
		/// surface and outside the hole), positive in the air.
		/// </summary>
		private double SignedDistance(AsiPoint3D center, AsiVector3D normal, double radius, AsiPoint3D pt)
		{
			AsiVector3D n = normal.Unitize();
			// Depth is measured away from the scanner at the origin.
			if (n.Dot(new AsiVector3D(center)) < 0)
				n = -n;
			AsiVector3D v = new AsiVector3D(center, pt);
			double h = v.Dot(n);
			double r = (v - n * h).Length();

			double c = Math.Max(0.0, _chamferEdge);
			double depth = Math.Max(_allowedDepth, c);
			double rTop = radius + c;

			// Surface ring r >= R + c at h = 0.
			double dist = (r >= rTop) ? Math.Abs(h) : Hypot(r - rTop, h);
			// Chamfer from (R + c, 0) to (R, c).
			if (c > 0)
				dist = Math.Min(dist, SegmentDistance(r, h, rTop, 0.0, radius, c));
			// Wall from (R, c) to (R, depth).
			dist = Math.Min(dist, SegmentDistance(r, h, radius, c, radius, depth));

			bool inMaterial = h > 0 && r > radius + Math.Max(0.0, c - h);
			return inMaterial ? -dist : dist;
		}

		private static double SegmentDistance(double px, double py, double ax, double ay, double bx, double by)
		{
			double dx = bx - ax, dy = by - ay;
			double len2 = dx * dx + dy * dy;
			double t = (len2 == 0.0) ? 0.0 : ((px - ax) * dx + (py - ay) * dy) / len2;
			t = Math.Max(0.0, Math.Min(1.0, t));
			return Hypot(px - (ax + t * dx), py - (ay + t * dy));
		}

		private static double Hypot(double a, double b)
		{
			return Math.Sqrt(a * a + b * b);
		}

		/// <summary>
		/// Newton-Raphson problem: unknowns center (3), normal (3) and radius; one residual per
		/// point (its signed distance) plus the deviation of the normal's length from 1.
		/// </summary>
		private class EdgeFit : AsiNewtonRaphsonSolver
		{
			private readonly AsiCylinderEdge _edge;
			private readonly AsiPoint3DCollection _pts;

			public EdgeFit(AsiCylinderEdge edge, AsiPoint3DCollection pts)
				: base(pts.Count + 1, 7, STOP_CONDITION, MAX_NEWTON_LOOPS, true, new AsiJacobianAndFCol())
			{
				_edge = edge;
				_pts = pts;
			}

			public override AsiVectorN FillFunc(AsiVectorN x)
			{
				AsiVectorN f = new AsiVectorN(NumberOfEquations);
				AsiPoint3D center = new AsiPoint3D(x[0], x[1], x[2]);
				AsiVector3D normal = new AsiVector3D(x[3], x[4], x[5]);
				for (int i = 0; i < _pts.Count; i++)
				{
					f[i] = _edge.SignedDistance(center, normal, x[6], _pts[i]);
				}
				f[_pts.Count] = normal.Length() - 1.0;
				return f;
			}
		}
	}
}
