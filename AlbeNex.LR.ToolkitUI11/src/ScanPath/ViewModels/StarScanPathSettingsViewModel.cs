using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels
{
    internal partial class StarScanPathSettingsViewModel : ObservableObject, IScanPathSettingsViewModel
    {
        [ObservableProperty]
        int numberOfLines = 7;

        [ObservableProperty]
        double radius = 1.0 * 0.0254;

        [ObservableProperty]
        double pointSpacing = 50e-6;

        /// <summary>
        /// Only takes effect together with UseClearanceZone; its default is 0.
        /// </summary>
        [ObservableProperty]
        double clearanceZone;

        [ObservableProperty]
        bool useClearanceZone;

        [ObservableProperty]
        bool useDoubleLine;

        /// <summary>
        /// Reads the controller position once, so the origin and the back-sight check use the same
        /// aim.
        /// </summary>
        public TrajectoryRequest GenerateTrajectory(Controller controller, out bool omitMovePts, out bool omitTravelPts)
        {
            // Points are returned by the native calibrator with the move points already in place.
            omitMovePts = true;
            omitTravelPts = false;

            var origin = new AzElRange(controller.CurrentPosition.Az, controller.CurrentPosition.El, controller.CurrentPosition.Range);
            // The star points are built around the origin before any sight flip, so the flip below
            // applies to every generated point.
            var points = TrajectoryRequestBuilder.TuningStarScan(origin, Radius, ClearanceZone, UseClearanceZone, UseDoubleLine,
                NumberOfLines, PointSpacing);

            // Compute vectors from the -Z back sight line to the points.
            if (origin.IsBackSight)
            {
                // When the aim is on the back sight, every point is flipped so it matches that
                // sight.
                points = points.Select(p => p.FlipSight()).ToList();
            }

            // Save the current position for G-command scan command.
            return new TrajectoryRequestBuilder()
                .SetCurrentPosition(origin)
                .Scan(points)
                .ToTrajectoryRequest();
        }
    }
}
