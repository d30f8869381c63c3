using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Result holding a circle as a vector with quality and a radius; this is the fitted sphere
	/// result.
	/// </summary>
	internal class CircleOutputGeometry : TargetOutputGeometry
	{
		#region Fields

		public AzElRangeVectorQuality Vector;
		public double Radius;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up a <see cref="CircleOutputGeometry"/> object with a default <see cref="AzElRangeVectorQuality"/> vector and a 0 radius.
		/// </summary>
		public CircleOutputGeometry()
		{
			Vector = new AzElRangeVectorQuality();
			// A zero radius marks no fit.
			Radius = 0;
		}

		/// <summary>
		/// Set up a <see cref="CircleOutputGeometry"/> object with a given <see cref="AzElRangeVectorQuality"/> vector and radius.
		/// </summary>
		/// <param name="vec">Vector.</param>
		/// <param name="rad">Radius.</param>
		public CircleOutputGeometry(AzElRangeVectorQuality vec, double rad)
		{
			Vector = vec;
			Radius = rad;
		}

		#endregion
	}
}
