namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Units of measurement type
	/// </summary>
	internal enum AngularUnits : int
	{
		/// <summary>
		/// Angle measured in degrees.
		/// </summary>
		Degrees = 0,

		/// <summary>
		/// Angle measured in radians.
		/// </summary>
		Radians = 1,

		/// <summary>
		/// Angle measured in microradians.
		/// </summary>
		Microradians = 2,

		/// <summary>
		/// Angle measured in arc-seconds.
		/// </summary>
		ArcSeconds = 3,

		/// <summary>
		/// Angle requires custom conversion.
		/// </summary>
		Custom = 100,

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		MicroRadians = Microradians,
	}

}
