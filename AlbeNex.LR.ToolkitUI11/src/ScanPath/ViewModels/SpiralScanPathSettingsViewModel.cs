/*
 * Holds editable spiral-scan parameters as observable properties and turns them into a trajectory
 * request centred on the controller's current position. GenerateTrajectory reads the properties
 * each time it is called, so edits apply to the next request.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    internal partial class SpiralScanPathSettingsViewModel : ObservableObject, IScanPathSettingsViewModel
    {
        [ObservableProperty]
        double radiusStart = 1.0 / 1000;

        [ObservableProperty]
        double radiusEnd = 2.0 * 0.0254;

        [ObservableProperty]
        int numberOfRotations = 10;

        [ObservableProperty]
        double pointSpacing = 50e-6;

        [ObservableProperty]
        double maxSegmentLength = 5 * 1e-3;

        public TrajectoryRequest GenerateTrajectory(Controller controller, out bool omitMovePts, out bool omitTravelPts)
        {
            // Points are returned by the native calibrator with the move points already in place.
            omitMovePts = true;
            omitTravelPts = false;

            var origin = new AzElRange(controller.CurrentPosition.Az, controller.CurrentPosition.El, controller.CurrentPosition.Range);
            // The sweep runs from angle 0 to a fixed constant times NumberOfRotations, so the
            // default of 10 rotations gives ten times that constant. The radii, spacing and
            // segment limit pass through unchanged.
            return new TrajectoryRequestBuilder()
                .SpiralScan(origin, RadiusStart, RadiusEnd, 0, 6.283185307179586 * NumberOfRotations, PointSpacing, MaxSegmentLength)
                .ToTrajectoryRequest();
        }
    }
}
