/*
 * Builds a polygon scan path from the controller's current position and four bindable settings:
 * side count, radius, point spacing and rotation angle. GenerateTrajectory reads the settings at
 * call time, so edits take effect on the next generated request.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    /// <summary>
    /// View model for Polygon Span Length selection.
    /// </summary>
    [WinRT.GeneratedBindableCustomProperty]
    internal partial class PolygonPerimeterScanPathSettingsViewModel : ObservableObject, IScanPathSettingsViewModel
    {
        [ObservableProperty]
        private int numberOfSides = 8;

        [ObservableProperty]
        private double radius = 0.0254;

        [ObservableProperty]
        private double pointSpacing = 5e-05;
        public TrajectoryRequest GenerateTrajectory(Controller controller, out bool omitMovePts, out bool omitTravelPts)
        {
            // For this path type, move points are always omitted and travel points always kept,
            // whatever the settings.
            omitMovePts = true;
            omitTravelPts = false;

            AzElRange az = new AzElRange(controller.CurrentPosition.Az, controller.CurrentPosition.El, controller.CurrentPosition.Range);
            return new TrajectoryRequestBuilder()
                .Polygon(az, NumberOfSides, Radius, PointSpacing, RotationAngle)
                .ToTrajectoryRequest();
        }

        [ObservableProperty]
        private double rotationAngle = 0;
    }
}
