/*
 * Deviation kinds, declared in the same order as results selector positions 0 to 10.
 */
namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages ;

public enum AutoMeasureResultsDeviationType
{
  Az,
  El,
  Range,
  Cartesian,
  ScaleBar,
  FlipTestAz,
  FlipTestEl,
  FlipTestRange,
  FlipTestCartesian,
  SelfTestMirrorOffset,
  TrajectoryMotion
}
