/*
 * Builds a TrajectoryRequest for a controller and reports whether move and travel points are
 * omitted.
 */
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;

internal interface IScanPathSettingsViewModel
{
  TrajectoryRequest GenerateTrajectory(Controller controller, out bool omitMovePts, out bool omitTravelPts);
}
