using System.Collections.Generic;

using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Result holding a list of measured points, each carrying a quality value.
	/// </summary>
	internal class PointOutputGeometry : TargetOutputGeometry
	{
		#region Fields

		public List<AzElRangeQuality> Points;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up a <see cref="PointOutputGeometry"/> object with an empty list of <see cref="AzElRangeQuality"/> points.
		/// </summary>
		public PointOutputGeometry()
		{
			Points = new List<AzElRangeQuality>();
		}

		/// <summary>
		/// Set up a <see cref="PointOutputGeometry"/> object with a given list of <see cref="AzElRangeQuality"/> points.
		/// </summary>
		/// <param name="pts">List of points.</param>
		public PointOutputGeometry(List<AzElRangeQuality> pts)
		{
			// Stored by reference; the caller's list is shared.
			Points = pts;
		}

		#endregion
	}
}
