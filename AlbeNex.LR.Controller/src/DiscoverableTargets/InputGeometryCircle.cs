using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Input for a circle given by a vector and a radius. No check is made on the sign of the
	/// radius.
	/// </summary>
	internal class InputGeometryCircle : TargetInputGeometry
	{
		#region Fields

		public AzElRangeVector Vector;
		public double Radius;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up an <see cref="InputGeometryCircle"/> object with a default vector and a 0 radius.
		/// </summary>
		public InputGeometryCircle()
		{
			Vector = new AzElRangeVector();
			// A zero radius marks an unset circle.
			Radius = 0;
		}

		/// <summary>
		/// Set up an <see cref="InputGeometryCircle"/> object given an <see cref="AzElRangeVector"/> vector and a radius.
		/// </summary>
		/// <param name="vec"><see cref="AzElRangeVector"/> vector.</param>
		/// <param name="rad">Radius.</param>
		public InputGeometryCircle(AzElRangeVector vec, double rad)
		{
			Vector = vec;
			Radius = rad;
		}

		#endregion
	}
}
