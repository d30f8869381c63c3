using Microsoft.UI;
using Microsoft.UI.Xaml;

namespace AlbeNex.LR.Toolkit11.Helpers;

/// <summary>
/// Colours the caption buttons of the main window's title bar (the content is drawn into the
/// title bar) to suit the theme: light buttons on dark, dark on light.
/// </summary>
internal static class TitleBarHelper
{
    public static void UpdateTitleBar(ElementTheme theme)
    {
        if (!App.MainWindow.ExtendsContentIntoTitleBar)
            return;

        if (theme == ElementTheme.Default)
            theme = Application.Current.RequestedTheme == ApplicationTheme.Light ? ElementTheme.Light : ElementTheme.Dark;

        var titleBar = App.MainWindow.AppWindow.TitleBar;
        var foreground = theme == ElementTheme.Dark ? Colors.White : Colors.Black;
        titleBar.ButtonForegroundColor = foreground;
        titleBar.ButtonHoverForegroundColor = foreground;
        titleBar.ButtonBackgroundColor = Colors.Transparent;
        titleBar.ButtonInactiveBackgroundColor = Colors.Transparent;
        titleBar.ButtonHoverBackgroundColor = theme == ElementTheme.Dark
            ? Windows.UI.Color.FromArgb(0x33, 0xFF, 0xFF, 0xFF)
            : Windows.UI.Color.FromArgb(0x33, 0x00, 0x00, 0x00);
    }
}
