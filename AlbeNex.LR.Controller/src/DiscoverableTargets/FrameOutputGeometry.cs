using System.Collections.Generic;

using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Result holding a list of measured frames, each carrying a quality value.
	/// </summary>
	internal class FrameOutputGeometry : TargetOutputGeometry
	{
		#region Fields

		public List<FrameQuality> Frames;

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up a <see cref="FrameOutputGeometry"/> object with an empty list of <see cref="FrameQuality"/> frames.
		/// </summary>
		public FrameOutputGeometry()
		{
			Frames = new List<FrameQuality>();
		}

		/// <summary>
		/// Set up a <see cref="FrameOutputGeometry"/> object with a given list of <see cref="FrameQuality"/> frames.
		/// </summary>
		/// <param name="frms">List of frames.</param>
		public FrameOutputGeometry(List<FrameQuality> frms)
		{
			// Stored by reference; the caller's list is shared.
			Frames = frms;
		}

		#endregion
	}
}
