using System;

namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Type of chart, used for PDF exporting.
	/// </summary>
	internal enum ChartType
	{
		/// <summary>
		/// Chart type is undefined.
		/// </summary>
		Undefined = 0,

		/// <summary>
		/// Chart data comes from xy pairs
		/// </summary>
		XYPairs = 1,

		/// <summary>
		/// Chart is xy plot.
		/// </summary>
		XY = 2,

		/// <summary>
		/// Chart is versus Frame.
		/// </summary>
		X = 3,

		/// <summary>
		/// Chart is versus value.
		/// </summary>
		Y = 4,

		/// <summary>
		/// Chart should be from Measurement.
		/// </summary>
		Reset = 5,
	}
}
