using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using Comm11 = AlbeNex.LR.Comm11;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;

/// <summary>
/// Parameter set for the Box scan pattern generator.
/// </summary>
internal partial class BoxScanPathSettingsViewModel : ObservableObject, IScanPathSettingsViewModel {
	/// <summary>Width of the box in meters. Default is 1 inch.</summary>
	[ObservableProperty] private double _width = 1.0 * LrMath.MetersPerInch;
	/// <summary>Height of the box in meters. Default is 1 inch.</summary>
	[ObservableProperty] private double _height = 1.0 * LrMath.MetersPerInch;
	/// <summary>Spacing between points in meters. Default is 50 micrometers (0.05 mm).</summary>
	[ObservableProperty] private double _pointSpacing = 50.0 * LrMath.MetersPerMicrometer;
	/// <summary>Number of lines in the scan pattern. Default is 10.</summary>
	[ObservableProperty] private int _numberOfLines = 10;
	/// <summary>Rotation angle in degrees. Default is 0 (no rotation).</summary>
	[ObservableProperty] private double _rotationAngle = 0.0;
	/// <summary>If true, commanded range in the Controller LastSetPosition is used instead of current sensed range.</summary>
	public bool UseLastCommandedRange {
		get => _useLastCommandedRange;
		set => SetProperty(ref _useLastCommandedRange, value);
	}

	/// <inheritdoc />
	public TrajectoryRequest GenerateTrajectory(Comm11.Controller controller, out bool omitMovePts, out bool omitTravelPts) {
		// These out values tell the caller which sampled segments to leave out of the scan
		// results.
		omitMovePts = true; // Move sampling points omitted for scan path sampling/scanning
		omitTravelPts = false; // Travel points included for scan path sampling/scanning
		// Default to using the last commanded range if it's set, otherwise use current sensed range
		double azimuth = controller.CurrentPosition.Az;
		double elevation = controller.CurrentPosition.El; 
		// The last commanded range is used only when this option is on and that range is finite;
		// otherwise the sensed range is used.
		double range = !UseLastCommandedRange || !double.IsFinite(controller.LastSetPosition.Range) ? controller.CurrentPosition.Range : controller.LastSetPosition.Range;
		// The box starts from the current sensed azimuth and elevation; only the range can come
		// from the last command.
		var startAtAzEl = new AzElRange(azimuth, elevation, range);
		return new Comm11.DataTypes.TrajectoryRequestBuilder().BoxScan(startAtAzEl, Width, Height, NumberOfLines,
				PointSpacing
				, RotationAngle, false)
			.ToTrajectoryRequest();
	}

	/// <summary>
	/// Defaults to true, so a finite commanded range is preferred unless the user turns this off.
	/// </summary>
	private bool _useLastCommandedRange = true;
}
