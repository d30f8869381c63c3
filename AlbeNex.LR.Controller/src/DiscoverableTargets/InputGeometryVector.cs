using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Input for a single vector, given as azimuth, elevation and range.
	/// </summary>
	internal class InputGeometryVector : TargetInputGeometry
	{
		#region Fields

		public AzElRangeVector Vector;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up an <see cref="InputGeometryVector"/> object with a default vector.
		/// </summary>
		public InputGeometryVector()
		{
			// Default vector, so the field is never null after this constructor.
			Vector = new AzElRangeVector();
		}

		/// <summary>
		/// Set up an <see cref="InputGeometryVector"/> object given an <see cref="AzElRangeVector"/> vector.
		/// </summary>
		/// <param name="vec"><see cref="AzElRangeVector"/> vector.</param>
		public InputGeometryVector(AzElRangeVector vec)
		{
			Vector = vec;
		}

		#endregion
	}
}
