/*
 * Draws a scan's quality and range against point number as two signals, quality on the left axis
 * and range on the right axis in the user's linear units. The chart is rebuilt from scratch
 * whenever Points is set, once at construction, and when a linear-unit change message arrives.
 * That message arrives only while the control is loaded, since it registers with the messenger on
 * Loaded and unregisters on Unloaded. The title reports the focused range that the autofocus
 * analysis finds, and a red triangle marks the chosen point on the range trace.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;
using ScottPlot;
using ScottPlot.Plottables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>
/// Autofocus Chart control
/// </summary>
public sealed partial class AutofocusChartControl : UserControl, IRecipient<UnitsChangedMessage>
{
  /// <summary>
  /// The points dependency property
  /// </summary>
  public static readonly DependencyProperty PointsProperty = DependencyProperty.Register(
          "Points", typeof(IReadOnlyList<ScanPoint>), typeof(AutofocusChartControl), new PropertyMetadata(new List<ScanPoint>(), new PropertyChangedCallback(OnPointsChanged)));

  /// <summary>
  /// Initializes a new instance of the <see cref="AutofocusChartControl"/> class.
  /// </summary>
  public AutofocusChartControl()
  {
    this.InitializeComponent();
    this.Loaded += (_, _) =>
    {
      // If no messenger is available the control still works, but it will not redraw on unit
      // changes.
      var messenger = Lib.Host.Services.GetService<IMessenger>();
      if (messenger == null) return;

      messenger.RegisterAll(this);
    };
    this.Unloaded += (_, _) =>
    {
      Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
    };
    Plot.XLabel("Point Number");
    Plot.Axes.Left.Label.Text = "Quality (dB)";

    // The first draw uses the default empty list, so the chart starts with the bare title
    // "Autofocus" and no series.
    Update();
  }

  private void OnSizeChanged(object sender, SizeChangedEventArgs e)
  {
    // Redraws at the new size.
    Chart.Refresh();
  }

  /// <summary>
  /// Gets the Scottplot Plot
  /// </summary>
  private Plot Plot => Chart.Plot;

  /// <summary>
  /// Gets or sets the points to display on this control
  /// </summary>
  public IReadOnlyList<ScanPoint> Points
  {
    get => (IReadOnlyList<ScanPoint>)GetValue(PointsProperty);
    set => SetValue(PointsProperty, value);
  }
  /// <summary>
  /// Each new list assigned to Points triggers a full rebuild through Update.
  /// </summary>
  private static void OnPointsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    ((AutofocusChartControl)d).Update();
  }

  /// <summary>
  /// Updates this control
  /// </summary>
  private void Update()
  {
    // Clearing first means every rebuild replaces the previous series and marker instead of
    // stacking on them.
    Plot.Clear();
    Plot.AdjustColorsForTheme();
    try
    {
      var points = Points;

      // The label is set even with no points so that it follows the current unit.
      Plot.Axes.Right.Label.Text = $"Range ({UnitsHelper.LinearAbbrev})";
      var msg = string.Empty;
      if (points.Count > 0)
      {
        // A negative ptIndex or a NaN range from the analysis means no focus point; the same test
        // chooses the title text and decides whether the marker is drawn.
        var best = Comm11.Operations.AutofocusOperation.AnalyzePoints(Points, 5, 0.25);
        msg = best.ptIndex < 0 || double.IsNaN(best.range) ? " - No valid range could be determined" : $" - Focused Range = {UnitsHelper.LinearToUserStr(best.range)}";

        var qualitySignal = Plot.Add.Signal([.. points.Select(p => p.Quality)]);
        qualitySignal.Axes.YAxis = Plot.Axes.Left;
        var rangeSignal = Plot.Add.Signal([.. UnitsHelper.LinearToUser(points.Select(p => p.Range))]);
        rangeSignal.Axes.YAxis = Plot.Axes.Right;
        rangeSignal.LineWidth = 5;
        if (best.ptIndex >= 0 && !double.IsNaN(best.range))
        {
          var marker = Plot.Add.Marker(best.ptIndex, UnitsHelper.LinearToUser(best.range), MarkerShape.FilledTriangleUp, 20, ScottPlot.NamedColors.WebColors.Red);
          marker.Axes.YAxis = Plot.Axes.Right;
        }
        // Each axis label takes the colour of its series, so the reader can tell which axis
        // belongs to which line.
        Plot.Axes.Left.Label.ForeColor = qualitySignal.Color;
        Plot.Axes.Right.Label.ForeColor = rangeSignal.Color;
      }

      Plot.Title($"Autofocus{msg}");
      Plot.Axes.AutoScale();
      Chart.Refresh();
    }
    catch (Exception ex)
    {
      // Drawing errors are caught here and passed to Dismiss, so they do not propagate out of the
      // constructor, the property callback or the message handler.
      ex.Dismiss("Dismissing Exception");
    }
  }

  /// <inheritdoc />
  public void Receive(UnitsChangedMessage message)
  {
    // Only range values depend on linear units, and quality is always in dB, so other unit changes
    // are ignored.
    if (message.Unit != Common11.Settings.Config.UnitType.Linear) return;

    Update();
  }
}
