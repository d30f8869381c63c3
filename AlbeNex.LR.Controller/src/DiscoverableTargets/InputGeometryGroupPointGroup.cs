using System.Collections.Generic;

using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Input made of several point groups, each an independent list of points measured as its own
	/// set.
	/// </summary>
	internal class InputGeometryGroupPointGroup : TargetInputGeometry
	{
		#region Fields

		public List<List<AzElRange>> Groups;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up an <see cref="InputGeometryGroupPointGroup"/> object with an empty list of groups.
		/// </summary>
		public InputGeometryGroupPointGroup()
		{
			Groups = new List<List<AzElRange>>();
		}

		/// <summary>
		/// Set up an <see cref="InputGeometryGroupPointGroup"/> object given a list of lists of <see cref="AzElRange"/> points.
		/// </summary>
		/// <param name="grps">List of point groups.</param>
		public InputGeometryGroupPointGroup(List<List<AzElRange>> grps)
		{
			// Stored by reference; the inner lists are shared with the caller too.
			Groups = grps;
		}

		#endregion
	}
}
