using System;

namespace AlbeNex.LR.MathLib
{
	/// <summary>
	/// Angle conversion constants.
	/// </summary>
	internal static class MathConstants
	{
		/// <summary>
		/// One arc second in radians: pi / (180 * 3600).
		/// </summary>
		public const double RADIANS_PER_ARCSEC = Math.PI / (180.0 * 3600.0);
	}
}
