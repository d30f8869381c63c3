namespace AlbeNex.LR.GaugingEngine
{
	internal enum SetNominalLocationMethod
	{
		/// <summary>
		/// Used when a target is measured and moved to the real location returned for alignment.
		/// Sets the feature center to the measurement/aligned result value
		/// </summary>
		ByNominal,

		/// <summary>
		/// Used when a target is NOT measured and is, therefore, aligned to ensure the laser
		/// casts on the correct part of the artifact
		/// </summary>
		ByCurrentBeamLocation
	}
}
