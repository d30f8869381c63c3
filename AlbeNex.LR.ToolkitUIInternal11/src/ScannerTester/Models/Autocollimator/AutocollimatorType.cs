namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;

/// <summary>
/// Identifies which autocollimator driver implementation to instantiate.
/// </summary>
public enum AutocollimatorType
{
    /// <summary>
    /// Explicit values keep each driver's number fixed if members are reordered.
    /// </summary>
    Elcomat3000 = 0,
    Simulator = 1,
}
