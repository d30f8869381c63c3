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
	}
}
