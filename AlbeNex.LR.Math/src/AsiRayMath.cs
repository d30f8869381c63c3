/*
 * Finds the closest approach of two rays by solving pt1 + a·r1 + c·n = pt2 + b·r2, with unit
 * directions and n taken from r1×r2, using triple products. The lengths are computed once in the
 * constructor; the properties and the midpoint only read them. For example, a ray from the origin
 * along x and a ray from (0,1,1) along y give LengthR1 0, LengthR2 -1, distance 1 and midpoint
 * (0,0,0.5).
 */
using System;

namespace AlbeNex.LR.MathLib
{
	[Serializable]
	internal class AsiRayMath
	{
		private AsiUnitVector3D _n;
		private AsiVector3D _b;
		private AsiVector3D _r1;
		private AsiVector3D _r2;
		private AsiVector3D _r1CrossR2;
		private AsiVector3D _r2CrossN;
		private AsiVector3D _nCrossR1;
		private AsiPoint3D _pt1;
		private AsiPoint3D _pt2;
		private double _lengthR1;
		private double _lengthR2;
		private double _lengthN;
		private bool _isValid = true;

		public AsiRayMath(AsiPoint3D pt1, AsiVector3D vec1, AsiPoint3D pt2, AsiVector3D vec2)
		{
			_pt1 = pt1;
			_pt2 = pt2;
			_r1 = vec1.Unitize();
			_r2 = vec2.Unitize();
		
			_r1CrossR2 = _r1.Cross(_r2);
			_n = new AsiUnitVector3D();
			_n.IJK(_r1CrossR2);
			_nCrossR1 = _n.Cross(_r1);
			_r2CrossN = _r2.Cross(_n);

			_b = new AsiVector3D(pt1, pt2);
			
			// Zero when the directions are parallel or either one is zero; the lengths then stay
			// 0.
			double inv = _r1.Dot(_r2CrossN);
			if (inv != 0)
			{
				inv = 1/inv;
				_lengthR1 = inv*(_r2CrossN.Dot(_b));
				_lengthR2 = -inv*(_nCrossR1.Dot(_b));
				// Holds the negated offset along n, so the midpoint subtracts half of it.
				_lengthN = -inv*(_r1CrossR2.Dot(_b));
			}
			else
			{
				_isValid = false;
			}
		}

		public double LengthR1
		{
			get { return _lengthR1;}
		}
		public double LengthR2
		{
			get { return _lengthR2;}
		}

		public double DistBetweenRays
		{
			get { return Math.Abs(_lengthN); }
		}

		public AsiPoint3D CalcMidPointBetweenRays()
		{
			AsiPoint3D intersectPt = null;
			if (_isValid)
			{
				AsiVector3D vec = new AsiVector3D(_n.I, _n.J, _n.K);
				// Moves from the closest point on ray 1 halfway along n toward ray 2; returns null
				// when the rays were found invalid.
				intersectPt = (_pt1 + _r1*_lengthR1) - vec*(_lengthN/2.0);
			}
			return intersectPt;
		}
	}
}
