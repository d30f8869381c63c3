using System.Collections.Generic;

using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Input for a target that measures a set of vectors, each given as an azimuth, elevation and
	/// range vector.
	/// </summary>
	internal class InputGeometryVectorGroup : TargetInputGeometry
	{
		#region Fields

		public List<AzElRangeVector> Vectors;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up an <see cref="InputGeometryVectorGroup"/> object with an empty list of vectors.
		/// </summary>
		public InputGeometryVectorGroup()
		{
			Vectors = new List<AzElRangeVector>();
		}

		/// <summary>
		/// Set up an <see cref="InputGeometryVectorGroup"/> object given a list of <see cref="AzElRangeVector"/> vectors.
		/// </summary>
		/// <param name="vecs">List of vectors.</param>
		public InputGeometryVectorGroup(List<AzElRangeVector> vecs)
		{
			// Stored by reference; a null list is accepted as given.
			Vectors = vecs;
		}

		#endregion
	}
}
