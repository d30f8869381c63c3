namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

/// <summary>
/// Specifies which axis to run the accuracy test on.
/// </summary>
internal enum AccuracyMotionType
{
    /// <summary>
    /// Each accuracy run covers one axis only; there is no combined option.
    /// </summary>
    Azimuth,
    Elevation
}
