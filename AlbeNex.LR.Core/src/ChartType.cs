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

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		CHART_X_VS_ELEMENT = 6,
		CHART_X_VS_Y = 7,
		CHART_X_Y_VS_Z = 8,
		CHART_Y_VS_ELEMENT = 9,
		Cloud = 10,
		HistogramBased = 11,
		XY_Array = 12,
		XY_Sorted = 13,
		None = Undefined,
		XOnly = X,
		YOnly = Y,
	}
}
