/*
 * Builds an empty ScottPlot chart of range against point number; Update resets it and can be
 * called again.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.UI11.Helpers;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace AlbeNex.LR.ToolkitUI11.Controls
{
    public sealed partial class StareDataChartControl : UserControl
    {
        public StareDataChartControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the Chart that Plot reads.
            Update();
        }

        private ScottPlot.Plot Plot => Chart.Plot;

        public void Update()
        {
            Plot.Clear();
            Plot.AdjustColorsForTheme();
            Plot.Title("Range");
            Plot.Axes.AutoScaleY();
            Plot.Axes.Bottom.Label.Text = "Point Number";
            // Calling Update again re-reads the unit abbreviation for this label.
            Plot.Axes.Left.Label.Text = $"Range ({UnitsHelper.LinearAbbrev})";
        }
    }
}
