using Microsoft.UI.Xaml;
using ScottPlot;

namespace AlbeNex.LR.UI11.Helpers;

/// <summary>ScottPlot helpers of the chart controls.</summary>
internal static class PlotExtensions
{
    /// <summary>Colours the figure, data area, axes and grid for the application's light or dark theme.</summary>
    public static void AdjustColorsForTheme(this Plot plot)
    {
        var dark = Application.Current?.RequestedTheme == ApplicationTheme.Dark;
        var background = dark ? Color.FromHex("#202020") : Colors.White;
        var foreground = dark ? Color.FromHex("#d7d7d7") : Colors.Black;
        plot.FigureBackground.Color = background;
        plot.DataBackground.Color = background;
        plot.Axes.Color(foreground);
        plot.Grid.MajorLineColor = foreground.WithOpacity(dark ? 0.1 : 0.15);
        plot.Legend.BackgroundColor = background;
        plot.Legend.FontColor = foreground;
        plot.Legend.OutlineColor = foreground;
    }
}
