/*
 * Holds the settings for a rotated box scan and turns them into a trajectory request around a
 * given center. The point spacing is picked by index from a fixed table of spacings in meters. The
 * index is clamped so that any value maps to a table entry. BuildTrajectory derives the extent
 * across the lines from the line count and spacing, then passes everything to
 * TrajectoryRequestBuilder.BoxScan.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class MotionBoxScanViewModel : ObservableObject, IMotionScanViewModel
{
    public static readonly (string Label, double Meters)[] PointSpacingOptions =
    [
        ("10 µm", 10e-6),
        ("25 µm", 25e-6),
        ("50 µm", 50e-6),
        ("100 µm", 100e-6),
        ("150 µm", 150e-6),
        ("200 µm", 200e-6),
        ("250 µm", 250e-6)
    ];

    [ObservableProperty]
    public partial double SegmentLength { get; set; } = 40.0e-3;

    [ObservableProperty]
    public partial int NumberOfLines { get; set; } = 2;

    [ObservableProperty]
    public partial double LineSpacing { get; set; } = 1.0e-3;

    /// <summary>
    /// In radians. The default is 45 degrees.
    /// </summary>
    [ObservableProperty]
    public partial double RotationAngle { get; set; } = Math.PI / 4;

    /// <summary>
    /// The default index 3 selects 100 µm.
    /// </summary>
    [ObservableProperty]
    public partial int SelectedPointSpacingIndex { get; set; } = 3;

    [ObservableProperty]
    public partial bool ReturnToCenter { get; set; } = true;

    public string[] PointSpacingLabels => Array.ConvertAll(PointSpacingOptions, o => o.Label);

    /// <summary>
    /// An out-of-range index is clamped, so -1 gives 10 µm and 9 gives 250 µm.
    /// </summary>
    public double PointSpacingMeters => PointSpacingOptions[Math.Clamp(SelectedPointSpacingIndex, 0, PointSpacingOptions.Length - 1)].Meters;

    public TrajectoryRequest BuildTrajectory(AzElRange center)
    {
        // Spacing times (lines - 1), with a multiplier of at least 1. The defaults give 1.0e-3 ×
        // 1, 5 lines give 4.0e-3, and 0 or 1 line still gives 1.0e-3.
        double lineLength = LineSpacing * Math.Max(NumberOfLines - 1, 1);
        return new TrajectoryRequestBuilder()
            .BoxScan(center, SegmentLength, lineLength, NumberOfLines, PointSpacingMeters, RotationAngle, ReturnToCenter)
            .ToTrajectoryRequest();
    }
}
