using System.Collections.Generic;

using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Result holding a list of measured vectors, each carrying a quality value.
	/// </summary>
	internal class VectorOutputGeometry : TargetOutputGeometry
	{
		#region Fields

		public List<AzElRangeVectorQuality> Vectors;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up a <see cref="VectorOutputGeometry"/> object with an empty list of <see cref="AzElRangeVectorQuality"/> vectors.
		/// </summary>
		public VectorOutputGeometry()
		{
			Vectors = new List<AzElRangeVectorQuality>();
		}

		/// <summary>
		/// Set up a <see cref="VectorOutputGeometry"/> object with a given list of <see cref="AzElRangeVectorQuality"/> vectors.
		/// </summary>
		/// <param name="vecs">List of vectors.</param>
		public VectorOutputGeometry(List<AzElRangeVectorQuality> vecs)
		{
			// Stored by reference; the caller's list is shared.
			Vectors = vecs;
		}

		#endregion
	}
}
