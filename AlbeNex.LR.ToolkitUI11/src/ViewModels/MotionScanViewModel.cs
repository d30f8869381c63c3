/*
 * Declares a five-state firmware status and an interface that builds trajectories from a center
 * AzElRange.
 */
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal enum FirmwareStatus
{
  On,
  Off,
  Starting,
  Stopping,
  Unknown
}

internal interface IMotionScanViewModel
{
  TrajectoryRequest BuildTrajectory(AzElRange center);

  bool ReturnToCenter { get; }
}

