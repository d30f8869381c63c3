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
		FCBIX45A = 1
	}
}
