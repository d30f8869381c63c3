namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

/// <summary>
/// Specifies which axis to run the backlash test on.
/// </summary>
internal enum BacklashTestMotionType
{
    /// <summary>
    /// Both runs the backlash test on the two axes.
    /// </summary>
    Azimuth,
    Elevation,
    Both
}
