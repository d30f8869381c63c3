using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Result holding one measured point with its quality, sent once per measurement.
	/// </summary>
	internal class SinglePointOutputGeometry : TargetOutputGeometry
	{
		#region Fields

		public AzElRangeQuality Point;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up a <see cref="SinglePointOutputGeometry"/> object with a default <see cref="AzElRangeQuality"/> point.
		/// </summary>
		public SinglePointOutputGeometry()
		{
			// Default point, so subscribers never see a null Point.
			Point = new AzElRangeQuality();
		}

		/// <summary>
		/// Set up a <see cref="SinglePointOutputGeometry"/> object with a given <see cref="AzElRangeQuality"/> point.
		/// </summary>
		/// <param name="pt">Point.</param>
		public SinglePointOutputGeometry(AzElRangeQuality pt)
		{
			Point = pt;
		}

		#endregion
	}
}
