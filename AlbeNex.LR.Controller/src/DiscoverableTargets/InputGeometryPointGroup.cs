using System.Collections.Generic;

using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Input for a target that measures an unordered set of single points. Points may be empty; a
	/// target reading it decides what an empty list means.
	/// </summary>
	internal class InputGeometryPointGroup : TargetInputGeometry
	{
		#region Fields

		public List<AzElRange> Points;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up an <see cref="InputGeometryPointGroup"/> object with an empty list of points.
		/// </summary>
		public InputGeometryPointGroup()
		{
			Points = new List<AzElRange>();
		}

		/// <summary>
		/// Set up an <see cref="InputGeometryPointGroup"/> object given a list of <see cref="AzElRange"/> points.
		/// </summary>
		/// <param name="pts">List of points.</param>
		public InputGeometryPointGroup(List<AzElRange> pts)
		{
			// The list is stored by reference, so later changes by the caller show through here.
			Points = pts;
		}

		#endregion
	}
}
