using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// A position in the scanner's spherical coordinates: azimuth and elevation in radians and
	/// range. Azimuth turns about Y from +Z toward -X, elevation rises toward +Y (the same
	/// convention as AsiPoint3D.Set).
	/// </summary>
	[Serializable]
	internal class AzElRange : ICloneable
	{
		private double _az;
		private double _el;
		private double _range;

		#region Constructors

		public AzElRange()
		{
		}

		public AzElRange(double az, double el, double range)
		{
			_az = az;
			_el = el;
			_range = range;
		}

		public AzElRange(AzElRange aer)
		{
			_az = aer.Az;
			_el = aer.El;
			_range = aer.Range;
		}

		/// <summary>
		/// Converts a Cartesian point.
		/// </summary>
		public AzElRange(AsiPoint3D pt)
		{
			Set(pt);
		}

		#endregion

		#region Properties

		/// <summary>Azimuth in radians.</summary>
		public double Az
		{
			get { return _az; }
			set { _az = value; }
		}

		/// <summary>Elevation in radians.</summary>
		public double El
		{
			get { return _el; }
			set { _el = value; }
		}

		/// <summary>Range.</summary>
		public double Range
		{
			get { return _range; }
			set { _range = value; }
		}

		#endregion

		#region Conversions

		/// <summary>
		/// Sets this position from a Cartesian point; the inverse of AsiPoint3D.Set. The origin
		/// gives all zeros.
		/// </summary>
		public void Set(AsiPoint3D pt)
		{
			_az = -Math.Atan2(pt.X, pt.Z);
			_el = Math.Atan2(pt.Y, Math.Sqrt(pt.X * pt.X + pt.Z * pt.Z));
			_range = Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y + pt.Z * pt.Z);
		}

		/// <summary>
		/// The Cartesian point of this position.
		/// </summary>
		public AsiPoint3D ToAsiPoint3D()
		{
			return new AsiPoint3D(this);
		}

		/// <summary>
		/// The position of a Cartesian point.
		/// </summary>
		public static AzElRange FromPoint(AsiPoint3D pt)
		{
			return new AzElRange(pt);
		}

		/// <summary>
		/// The other angle pair that points at the same place (the scanner head flipped over):
		/// Az + pi and pi - El, each wrapped into (-pi, pi]; the range is kept.
		/// </summary>
		public AzElRange Flip()
		{
			return new AzElRange(Wrap(_az + Math.PI), Wrap(Math.PI - _el), _range);
		}

		/// <summary>
		/// True if both positions have the same azimuth and elevation (range is not compared);
		/// false if either is null.
		/// </summary>
		public static bool SamePoint(AzElRange a, AzElRange b)
		{
			return a != null && b != null && a.Az == b.Az && a.El == b.El;
		}

		private static double Wrap(double angle)
		{
			while (angle > Math.PI)
				angle -= 2.0 * Math.PI;
			while (angle <= -Math.PI)
				angle += 2.0 * Math.PI;
			return angle;
		}

		#endregion

		public override string ToString()
		{
			return string.Format("{0:R},{1:R},{2:R}", _az, _el, _range);
		}

		#region ICloneable Members

		public virtual object Clone()
		{
			return new AzElRange(_az, _el, _range);
		}

		#endregion
	}
}
