namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Specifies the features of the hardware that are available.
	/// </summary>
	[System.Flags]
	public enum HardwareFeatures
	{
		/// <summary>
		/// Indicates there are no hardware features.
		/// </summary>
		None = 0,

		/// <summary>
		/// Indicates the hardware supports high-speed operation.
		/// </summary>
		HighSpeed = 1,

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		HighSpeedTest = 2,
	}
}
