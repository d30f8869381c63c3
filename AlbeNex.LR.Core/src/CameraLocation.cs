namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Location of camera being used.
	/// </summary>
	internal enum CameraLocation
	{
		/// <summary>
		/// Camera is vertical.
		/// </summary>
		Vertical,

		/// <summary>
		/// Camera is horizontal.
		/// </summary>
		Horizontal,

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		GroundBased = 2,
		TowerMounted = 3,
		Unknown = 4,
	}
}
