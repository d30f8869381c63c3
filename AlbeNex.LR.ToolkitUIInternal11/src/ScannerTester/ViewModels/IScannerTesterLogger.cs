using AlbeNex.LR.Common11;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

/// <summary>
/// Abstraction for logging messages from scanner test infrastructure classes
/// back to the set middle panel's status message controls.
/// </summary>
internal interface IScannerTesterLogger
{
    /// <summary>
    /// Adds a status message that appears in the collapsed single-line preview and the expanded history view.
    /// </summary>
    void AddStatusMessage(string message, string category, LogLevel level = LogLevel.Normal);
}
