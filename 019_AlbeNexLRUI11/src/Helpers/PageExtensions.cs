using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.UI11.Helpers;

/// <summary>Page helpers of the page-hosting windows.</summary>
internal static class PageExtensions
{
    /// <summary>The page's ViewModel property, or null when it has none.</summary>
    public static object? GetViewModel(this Page page) =>
        page?.GetType().GetProperty("ViewModel")?.GetValue(page, null);
}
