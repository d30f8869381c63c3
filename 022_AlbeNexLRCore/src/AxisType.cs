using System.ComponentModel;
using System.Resources;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.Core
{
	/// <summary>
	/// Available axis of the system
	/// </summary>
	internal enum AxisType
	{
		/// <summary>
		/// Focus stage axis
		/// </summary>
		[Description("Focus Stage")]
		FocusStage,

		/// <summary>
		/// Azimuth motor axis
		/// </summary>
		[Description("Azimuth")]
		Azimuth,

		/// <summary>
		/// Elevation motor axis
		/// </summary>
		[Description("Elevation")]
		Elevation,
	}
}
