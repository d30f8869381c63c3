using Microsoft.UI;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Windows.Graphics;
using WinRT.Interop;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// Provides attachable XAML properties and helper methods for controlling WinUI popup window behavior.
/// </summary>
public class WindowService : DependencyObject
{
    /// <summary>
    /// Sets the pop-out width used when the element is shown in a pop-out window.
    /// </summary>
    /// <param name="element">The target dependency object.</param>
    /// <param name="value">The width in pixels.</param>
    public static void SetPopOutWidth(DependencyObject element, int value) =>
        element.SetValue(PopOutWidthProperty, value);

    /// <summary>
    /// Gets the configured pop-out width for the specified element.
    /// </summary>
    /// <param name="element">The target dependency object.</param>
    /// <returns>The width in pixels.</returns>
    public static int GetPopOutWidth(DependencyObject element) =>
        (int)element.GetValue(PopOutWidthProperty);

    /// <summary>
    /// Sets the pop-out height used when the element is shown in a pop-out window.
    /// </summary>
    /// <param name="element">The target dependency object.</param>
    /// <param name="value">The height in pixels.</param>
    public static void SetPopOutHeight(DependencyObject element, int value) =>
        element.SetValue(PopOutHeightProperty, value);

    /// <summary>
    /// Gets the configured pop-out height for the specified element.
    /// </summary>
    /// <param name="element">The target dependency object.</param>
    /// <returns>The height in pixels.</returns>
    public static int GetPopOutHeight(DependencyObject element) =>
        (int)element.GetValue(PopOutHeightProperty);

    /// <summary>
    /// Backing dependency property for pop-out width.
    /// </summary>
    public static readonly DependencyProperty PopOutWidthProperty =
        DependencyProperty.RegisterAttached(
            "PopOutWidth",
            typeof(int),
            typeof(WindowService),
            new PropertyMetadata(640));

    /// <summary>
    /// Backing dependency property for pop-out height.
    /// </summary>
    public static readonly DependencyProperty PopOutHeightProperty =
        DependencyProperty.RegisterAttached(
            "PopOutHeight",
            typeof(int),
            typeof(WindowService),
            new PropertyMetadata(480));
}
