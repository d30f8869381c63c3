using System.Reflection;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.UI11.Helpers;

/// <summary>Page helpers of the page-hosting windows.</summary>
internal static class PageExtensions
{
    /// <summary>The page's ViewModel property (public, internal or private), or null when it has none.</summary>
    public static object? GetViewModel(this Page page) =>
        page?.GetType().GetProperty("ViewModel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(page, null);
}
