using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;

namespace AlbeNex.LR.UI11.Contracts.ViewModels;

/// <summary>One pane of the status bar: a glyph and text with tool tip, flyouts and an optional badge.</summary>
public interface IStatusBarPaneViewModel
{
    string? Glyph { get; }
    string? Text { get; }
    InfoBarSeverity Severity { get; }
    object? ToolTipContent { get; }
    FlyoutBase? FlyoutContent { get; }
    FlyoutBase? ContextFlyoutContent { get; }
    /// <summary>Shown while the pointer is over the pane; none by default.</summary>
    UIElement? HoverFlyoutContent => null;
    /// <summary>Severity of the pane's badge; no badge by default.</summary>
    InfoBarSeverity? BadgeSeverity => null;
}
