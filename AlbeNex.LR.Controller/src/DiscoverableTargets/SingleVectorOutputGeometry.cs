using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Result holding one measured vector with its quality, sent once per measurement.
	/// </summary>
	internal class SingleVectorOutputGeometry : TargetOutputGeometry
	{
		#region Fields

		public AzElRangeVectorQuality Vector;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up a <see cref="SingleVectorOutputGeometry"/> object with a default <see cref="AzElRangeVectorQuality"/> vector.
		/// </summary>
		public SingleVectorOutputGeometry()
		{
			// Default vector, so subscribers never see a null Vector.
			Vector = new AzElRangeVectorQuality();
		}

		/// <summary>
		/// Set up a <see cref="SingleVectorOutputGeometry"/> object with a given <see cref="AzElRangeVectorQuality"/> vector.
		/// </summary>
		/// <param name="vec">Vector.</param>
		public SingleVectorOutputGeometry(AzElRangeVectorQuality vec)
		{
			Vector = vec;
		}

		#endregion
	}
}
