namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Camera Model available
	/// </summary>
	internal enum CameraModel
	{
		/// <summary>
		/// Camera model unknown
		/// </summary>
		Unknown = -1,

		/// <summary>
		/// EVI-401 camera
		/// </summary>
		EVI401 = 0,

		/// <summary>
		/// FCBIX45A camera
		/// </summary>
		FCBIX45A = 1,

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		NoCameraInstalled = 2,
		XD330 = 3,
		ZCM2 = 4,
	}
}
