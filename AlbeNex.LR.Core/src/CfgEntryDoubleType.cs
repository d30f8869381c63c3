using System;

namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Type of configuration entry.
	/// </summary>
	internal enum CfgEntryDoubleType
	{
		/// <summary>
		/// Value is linear.
		/// </summary>
		Linear = 0,

		/// <summary>
		/// Value is angular.
		/// </summary>
		Angular = 1,

		/// <summary>
		/// Value is a time
		/// </summary>
		Time = 2,

		/// <summary>
		/// Value is unknown per linear.
		/// </summary>
		UnknownPerLinear = 3,

		/// <summary>
		/// Value is unknown.
		/// </summary>
		Unknown = 4,

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		Number = 5,
		NumberPerDistance = 6,
		AngularDistance = Angular,
		LinearDistance = Linear,
	}
}
