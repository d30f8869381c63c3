/*
 * Holds editable W-scan parameters as observable properties and turns them into a trajectory
 * request anchored at the controller's current position. Its out flags tell the caller to skip
 * move points but keep travel points.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    internal partial class WScanPathSettingsViewModel : ObservableObject, IScanPathSettingsViewModel
    {
        [ObservableProperty]
        double width = 0.01;

        [ObservableProperty]
        double height = 0.01;

        [ObservableProperty]
        int numberOfLines = 10;

        [ObservableProperty]
        double pointSpacing = 50e-6;

        [ObservableProperty]
        double rotationAngle;

        public TrajectoryRequest GenerateTrajectory(Controller controller, out bool omitMovePts, out bool omitTravelPts)
        {
            // Points are returned by the native calibrator with the move points already in place.
            omitMovePts = true;
            omitTravelPts = false;

            var origin = new AzElRange(controller.CurrentPosition.Az, controller.CurrentPosition.El, controller.CurrentPosition.Range);
            // The builder gets the origin and all five properties in one call, so the request
            // reflects their values at the moment GenerateTrajectory runs.
            return new TrajectoryRequestBuilder()
                .WScan(origin, Width, Height, NumberOfLines, PointSpacing, RotationAngle)
                .ToTrajectoryRequest();
        }
    }
}
