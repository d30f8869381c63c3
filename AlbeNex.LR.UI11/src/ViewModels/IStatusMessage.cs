using AlbeNex.LR.Common11;

namespace AlbeNex.LR.UI11.ViewModels;

/// <summary>A line of the status message list.</summary>
internal interface IStatusMessage
{
    string DisplayTime { get; }
    string DisplayMessage { get; }
    DateTime Time { get; }
    LogLevel Level { get; }
    string Category { get; }
    string Message { get; }
}
