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

		// Spellings the other parts use for these values: each name either names one of the
		// values above (same meaning) or a value of its own.
		ATAxis = 3,
		AXIS_X = 4,
		AXIS_Y = 5,
		AXIS_Z = 6,
		Az2 = 7,
		Combined = 8,
		FasTrack = 9,
		LaserFocus = 10,
		PayloadAxis = 11,
		Pitch = 12,
		Range = 13,
		Secondary = 14,
		Yaw = 15,
		[Description("Azimuth")]
		AZ = Azimuth,
		[Description("Azimuth")]
		Az = Azimuth,
		[Description("Azimuth")]
		AZIMUTH = Azimuth,
		[Description("Azimuth")]
		AzimuthAxis = Azimuth,
		[Description("Elevation")]
		EL = Elevation,
		[Description("Elevation")]
		El = Elevation,
		[Description("Elevation")]
		ElevationAxis = Elevation,
		[Description("Focus Stage")]
		Focus = FocusStage,
		[Description("Focus Stage")]
		FocusStageAxis = FocusStage,
		[Description("Focus Stage")]
		FS = FocusStage,
		[Description("Focus Stage")]
		Fs = FocusStage,
	}
}
