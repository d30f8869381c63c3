using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Input for a single point. SphereFitTarget wraps it into a one-point group when it is
	/// assigned.
	/// </summary>
	internal class InputGeometryPoint : TargetInputGeometry
	{
		#region Fields

		public AzElRange Point;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up an <see cref="InputGeometryPoint"/> object with a default point.
		/// </summary>
		public InputGeometryPoint()
		{
			// Default point, so the field is never null after this constructor.
			Point = new AzElRange();
		}

		/// <summary>
		/// Set up an <see cref="InputGeometryPoint"/> object given an <see cref="AzElRange"/> point.
		/// </summary>
		/// <param name="pt"><see cref="AzElRange"/> point.</param>
		public InputGeometryPoint(AzElRange pt)
		{
			Point = pt;
		}

		#endregion
	}
}
