namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

/// <summary>
/// Specifies the initial direction of travel for a circular wobble test.
/// </summary>
internal enum WobbleInitialDirection
{
    Clockwise,
    CounterClockwise,
}
