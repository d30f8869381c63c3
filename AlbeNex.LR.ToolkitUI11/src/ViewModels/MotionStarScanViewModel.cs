/*
 * Holds the bound settings of a star-shaped tuning scan and turns them into a trajectory request.
 * Point spacing is chosen by index into the option table shared with MotionBoxScanViewModel.
 * BuildTrajectory passes every setting, with the given center, to
 * TrajectoryRequestBuilder.TuningStarScan and wraps the returned segments in one scan request.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class MotionStarScanViewModel : ObservableObject, IMotionScanViewModel
{
    [ObservableProperty]
    private int numberOfLines = 7;

    [ObservableProperty]
    private double radius = 0.0254;

    public string[] PointSpacingLabels => Array.ConvertAll(MotionBoxScanViewModel.PointSpacingOptions, o => o.Label);

    [ObservableProperty]
    private int selectedPointSpacingIndex = 3;

    /// <summary>
    /// Clamping keeps an out-of-range selection usable, e.g. -1 resolves to the first option and
    /// any index past the end resolves to the last, instead of throwing.
    /// </summary>
    public double PointSpacingMeters => MotionBoxScanViewModel.PointSpacingOptions[Math.Clamp(SelectedPointSpacingIndex, 0, MotionBoxScanViewModel.PointSpacingOptions.Length-1)].Meters;

    [ObservableProperty]
    private double clearanceZone;

    [ObservableProperty]
    private bool useClearanceZone;

    [ObservableProperty]
    private bool useDoubleLine;

    [ObservableProperty]
    private bool returnToCenter = true;

    public TrajectoryRequest BuildTrajectory(AzElRange center)
    {
        List<AzElRangeSpacing> segmentRequests = TrajectoryRequestBuilder.TuningStarScan(center, Radius, ClearanceZone, UseClearanceZone, UseDoubleLine, NumberOfLines, PointSpacingMeters);

        return new TrajectoryRequestBuilder().Scan(segmentRequests).ToTrajectoryRequest();
    }
}
