using System.Reflection;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.Toolkit11.Helpers;

/// <summary>Frame helpers of the navigation service.</summary>
internal static class FrameExtensions
{
    /// <summary>The ViewModel property of the page the frame shows (pages keep it public, internal or private), or null.</summary>
    public static object? GetPageViewModel(this Frame frame) =>
        frame?.Content?.GetType().GetProperty("ViewModel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(frame.Content, null);
}
