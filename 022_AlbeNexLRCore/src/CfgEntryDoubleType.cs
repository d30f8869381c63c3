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
	}
}
