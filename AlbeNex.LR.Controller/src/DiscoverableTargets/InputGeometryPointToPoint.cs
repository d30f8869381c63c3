using System.Collections.Generic;

using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Input made of point pairs. Each array is expected to hold two points, but nothing here
	/// checks the length.
	/// </summary>
	internal class InputGeometryPointToPoint : TargetInputGeometry
	{
		#region Fields

		public List<AzElRange[]> PointPairs;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up an <see cref="InputGeometryPointToPoint"/> object with an empty list of point pairs.
		/// </summary>
		public InputGeometryPointToPoint()
		{
			PointPairs = new List<AzElRange[]>();
		}

		/// <summary>
		/// Set up an <see cref="InputGeometryPointToPoint"/> object given a list of arrays of two <see cref="AzElRange"/> points.
		/// </summary>
		/// <param name="ptPairs">List of point pairs.</param>
		public InputGeometryPointToPoint(List<AzElRange[]> ptPairs)
		{
			// Stored by reference; the pairs are not checked or copied.
			PointPairs = ptPairs;
		}

		#endregion
	}
}
