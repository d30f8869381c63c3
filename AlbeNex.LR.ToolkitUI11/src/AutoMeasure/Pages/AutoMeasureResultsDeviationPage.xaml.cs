/*
 * Plots how repeated AutoMeasure results drift across measurements as ScottPlot line series, one
 * per target, with optional air and head temperature series on a right-hand axis. OnReset rebuilds
 * the per-target SeriesData in _data and the temperature series in _env by replaying each stored
 * result of the family that DeviationType selects through the matching OnNew*Data handler.
 * OnRefresh then redraws the whole chart from those two dictionaries. Messenger messages drive
 * updates: new results are appended one at a time, while loads, renames, unit changes and
 * preference toggles reset before redrawing. Values are converted to user units when they are
 * stored, so a unit change needs a reset, not just a redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Markup;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Helpers;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using AzElRange = AlbeNex.LR.Geom11.AzElRange;
using AzElRangeQuality = AlbeNex.LR.Geom11.AzElRangeQuality;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
using Environment = AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto.Environment;
using ScottPlot;
using ScottPlot.Plottables;
using ScottPlot.TickGenerators;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages;

public sealed partial class AutoMeasureResultsDeviationPage : Page,
    IRecipient<UnitsChangedMessage>,
    IRecipient<AutoMeasureDataChangedMessage>
{
    /// <summary>
    /// Chooses which quantity the page plots, defaulting to Az; any change clears and replays all
    /// stored results for the new family and redraws.
    /// </summary>
    public static readonly DependencyProperty DeviationTypeProperty = DependencyProperty.Register(nameof(DeviationType), typeof(AutoMeasureResultsDeviationType), typeof(AutoMeasureResultsDeviationPage),
                                                                                                   new PropertyMetadata(AutoMeasureResultsDeviationType.Az, DeviationTypeChanged));

    /// <summary>
    /// Per-target series keyed by target name, which is also the legend text; filled only for the
    /// family that DeviationType selects.
    /// </summary>
    private readonly Dictionary<string, SeriesData> _data = [];
    /// <summary>
    /// Temperature series keyed "AirTemp" or "HeadTemp"; entries exist only when the matching
    /// preference was on at the last OnReset.
    /// </summary>
    private readonly Dictionary<string, SeriesData> _env = [];

    /// <summary>
    /// Looked up by indexer in OnRefresh, so a deviation type missing here throws there, and that
    /// exception is dismissed by OnRefresh's catch.
    /// </summary>
    private static readonly Dictionary<AutoMeasureResultsDeviationType, string> SeriesTitles = new() {
        { AutoMeasureResultsDeviationType.Az, "Az Deviation" },
        { AutoMeasureResultsDeviationType.El, "El Deviation" },
        { AutoMeasureResultsDeviationType.Range, "Range Deviation" },
        { AutoMeasureResultsDeviationType.Cartesian, "3D Deviation" },
        { AutoMeasureResultsDeviationType.ScaleBar, "Intra-Ball Distance" },
        { AutoMeasureResultsDeviationType.FlipTestAz, "Flip Test Az Separation" },
        { AutoMeasureResultsDeviationType.FlipTestEl, "Flip Test El Separation" },
        { AutoMeasureResultsDeviationType.FlipTestRange, "Flip Test Range Separation" },
        { AutoMeasureResultsDeviationType.FlipTestCartesian, "Flip Test 3D Separation" },
        { AutoMeasureResultsDeviationType.SelfTestMirrorOffset, "Mirror Offset (Self Test)" },
        { AutoMeasureResultsDeviationType.TrajectoryMotion, "Trajectory Motion Time" },
    };
    /// <summary>
    /// Holds one plotted series. Times, Indices and Data are appended together, so they stay the
    /// same length and can be plotted against either x-axis mode without recomputation.
    /// </summary>
    private class SeriesData
    {
        /// <summary>
        /// Counts every result seen for the series, failed ones included; OnRefresh compares it
        /// with 1000 to decide whether to draw markers.
        /// </summary>
        public int CurMeasurementNumber;
        /// <summary>
        /// Baseline for drift plots: the first valid measurement. Later points are stored as
        /// differences from it.
        /// </summary>
        public AzElRangeQuality FirstPoint = AzElRangeQuality.Invalid;
        public readonly List<double> Indices = [];
        public readonly List<double> Data = [];
        public readonly List<DateTime> Times = [];
    }

    public AutoMeasureResultsDeviationPage()
    {
        InitializeComponent();
        // RegisterAll subscribes this page for both IRecipient interfaces it implements;
        // unregistering on Unload stops messages reaching a page that is no longer shown.
        Loaded += (_, _) => Host.Services.GetService<IMessenger>()?.RegisterAll(this);
        Unloaded += (_, _) => Host.Services.GetService<IMessenger>()?.UnregisterAll(this);

        DataContextChanged += OnDataContextChanged;
    }

    private void OnDataContextChanged(FrameworkElement sender, DataContextChangedEventArgs args)
    {
        // A new view model means a new result set, so the cached series are rebuilt before
        // redrawing.
        OnReset();
        OnRefresh();
    }

    private AutoMeasurePlanDataViewModel? Data => DataContext as AutoMeasurePlanDataViewModel;

    private static void DeviationTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var page = (AutoMeasureResultsDeviationPage)d;
        page.OnReset();
        page.OnRefresh();
    }

    public AutoMeasureResultsDeviationType DeviationType
    {
        get => (AutoMeasureResultsDeviationType)GetValue(DeviationTypeProperty);
        set => SetValue(DeviationTypeProperty, value);
    }

    private Plot Plot => Chart.Plot;

    /// <summary>
    /// Reads through Data, so it is only meaningful while the DataContext is an
    /// AutoMeasurePlanDataViewModel.
    /// </summary>
    internal AutoMeasurePlanPreferencesViewModel Preferences => Data.Plan.Preferences;

    /// <summary>
    /// Decides which unit change affects this page and which y-axis label is shown;
    /// TrajectoryMotion has no unit and is plotted as raw duration.
    /// </summary>
    private UnitType DeviationTypeUnit => DeviationType switch
    {
        AutoMeasureResultsDeviationType.Az => UnitType.Angular,
        AutoMeasureResultsDeviationType.El => UnitType.Angular,
        AutoMeasureResultsDeviationType.Range => UnitType.Linear,
        AutoMeasureResultsDeviationType.Cartesian => UnitType.Linear,
        AutoMeasureResultsDeviationType.FlipTestAz => UnitType.Angular,
        AutoMeasureResultsDeviationType.FlipTestEl => UnitType.Angular,
        AutoMeasureResultsDeviationType.FlipTestRange => UnitType.Linear,
        AutoMeasureResultsDeviationType.FlipTestCartesian => UnitType.Linear,
        AutoMeasureResultsDeviationType.ScaleBar => UnitType.Linear,
        AutoMeasureResultsDeviationType.SelfTestMirrorOffset => UnitType.Linear,
        AutoMeasureResultsDeviationType.TrajectoryMotion => UnitType.None,
        _ => throw new ArgumentOutOfRangeException()
    };

    private string SeriesYLabel => DeviationTypeUnit switch
    {
        UnitType.Angular => $"Deviation ({UnitsHelper.AngularAbbrev})",
        UnitType.Linear => $"Deviation ({UnitsHelper.LinearAbbrev})",
        UnitType.None => "Time (seconds)",
        _ => throw new ArgumentOutOfRangeException()
    };

    /// <summary>
    /// Redraws from the cached series only; it never reads the view model's results, so the caches
    /// must already be current. Any exception while plotting is swallowed, leaving the chart as the
    /// failing call left it.
    /// </summary>
    private void OnRefresh()
    {
        try
        {
            Plot.Clear();
            Plot.AdjustColorsForTheme();
            Plot.Title(SeriesTitles[DeviationType]);
            Plot.YLabel(SeriesYLabel);
            foreach (var data in _data)
            {
                SignalXY signalPlot;
                // Each series stores both its timestamps and its iteration numbers, so switching
                // the x-axis mode only needs this redraw.
                if (Preferences.XAxisIsTime)
                {
                    signalPlot = Plot.Add.SignalXY(data.Value.Times.ToArray(), data.Value.Data.ToArray());
                    Plot.Axes.DateTimeTicksBottom();
                }
                else
                {
                    signalPlot = Plot.Add.SignalXY(data.Value.Indices.ToArray(), data.Value.Data.ToArray());
                    Plot.Axes.NumericTicksBottom();
                    // Iteration numbers are whole, so fractional tick labels are suppressed.
                    Plot.Axes.Bottom.TickGenerator = new NumericAutomatic { IntegerTicksOnly = true };
                }
                
                if (data.Value.CurMeasurementNumber < 1000) // If you have more than 1k points, then points are hidden regardless
                {
                    signalPlot.MarkerSize = 5;
                }

                signalPlot.LegendText = data.Key;
            }

            // The right-axis label is set only when at least one temperature series has data.
            foreach (var s in _env.Where(s => s.Value.Data.Count > 0)) // Skip env series with no data, like if Air Temp is selected but the hardware does not support reading air temp...Don't want empty series added to the Legend
            {
                Plot.Axes.Right.Label.Text = $"Temperature ({UnitsHelper.TemperatureAbbrev})";
                SignalXY signalPlot;
                if (Preferences.XAxisIsTime)
                {
                    signalPlot = Plot.Add.SignalXY(s.Value.Times.ToArray(), s.Value.Data.ToArray());
                }
                else
                {
                    // Every successful target measurement appends a temperature sample, so one
                    // iteration can hold several. Grouping by iteration and averaging leaves one
                    // point each: two targets in iteration 3 with 20.0 and 20.2 give the point (3,
                    // 20.1). In time mode all samples are drawn unaveraged.
                    var indexData = s.Value.Indices.Zip(s.Value.Data).GroupBy(d => (int)d.First, d => d.Second).Select(d => new Tuple<double, double>(d.Key, d.Average())).ToArray(); // Some env series like air temp only record once per iteration, so they are all already grouped by index and only one value per iteration
                    signalPlot = Plot.Add.SignalXY(indexData.Select(d => d.Item1).ToArray(), indexData.Select(d => d.Item2).ToArray());
                }
                // Temperatures use the right axis so they do not share a scale with the deviation
                // values.
                signalPlot.Axes.YAxis = Plot.Axes.Right;
                
                if (signalPlot.Data.Count < 1000) // If you have more than 1k points, then points are hidden regardless
                {
                    signalPlot.MarkerSize = 5;
                }

                signalPlot.LegendText = s.Key;
            }
            
            Plot.XLabel(Preferences.XAxisIsTime ? "Time" : "Measurement #");
            Plot.ShowLegend();
            Plot.Axes.AutoScale();
            Chart.Refresh();
        }
        catch (Exception e)
        {
            ExceptionHelper.Dismiss(e); // Not critical. Some series has invalid plot data NaN Inf  ex: Tooling ball 3D Deviation no data yet
        }
    }

    /// <summary>
    /// Stored values were already multiplied by the conversion factor of the unit at the time, so a
    /// relevant unit change needs a full replay. Example: an angular unit change while a Range plot
    /// is shown leaves refresh false; a temperature unit change replays only if temperature series
    /// exist.
    /// </summary>
    public void Receive(UnitsChangedMessage message)
    {
        bool refresh = DeviationTypeUnit switch
        {
            UnitType.Angular when message.Unit == UnitType.Angular => true,
            UnitType.Linear when message.Unit == UnitType.Linear => true,
            _ => false
        };
        refresh |= message.Unit == UnitType.Temperature && _env.Count > 0; // Check if there are any env series to even refresh
        if (refresh)
        {
            OnReset();
            OnRefresh();
        }
    }

    /// <summary>
    /// DataAdded appends just the new result; its handler returns early when the target's family
    /// does not match DeviationType. The OnRefresh after the switch runs for each handled case, so
    /// DataCleared also ends with a redrawn, empty chart.
    /// </summary>
    public void Receive(AutoMeasureDataChangedMessage message)
    {
        switch (message.Change)
        {
            case AutoMeasureDataChangedMessage.ChangeType.DataLoaded:
                OnReset();
                OnRefresh();
                break;
            case AutoMeasureDataChangedMessage.ChangeType.DataCleared:
                OnReset();
                break;
            case AutoMeasureDataChangedMessage.ChangeType.DataAdded:
            {
                switch (message.Target)
                {
                    case AutoMeasureTargetToolingBallViewModel target:
                        // Each target kind must arrive with its matching result type; a mismatch
                        // throws instead of being skipped.
                        OnNewToolingBallData(target, message.Result as ToolingBallResult ?? throw new Exception("Invalid data type. Programming error"));
                        break;
                    case AutoMeasureTargetFlipTestViewModel target:
                        OnNewFlipTestData(target, message.Result as FlipTestResult ?? throw new Exception("Invalid data type. Programming error"));
                        break;
                    case AutoMeasureTargetSelfTestViewModel target:
                        OnNewSelfTestData(target, message.Result as SelfTestResult ?? throw new Exception("Invalid data type. Programming error"));
                        break;
                    case AutoMeasureTargetTrajectoryMotionViewModel target:
                        OnNewTrajectoryMotionData(target, message.Result as TrajectoryMotionResult ?? throw new Exception("Invalid data type. Programming error"));
                        break;
                    case AutoMeasureTargetScaleBarViewModel target:
                        OnNewScaleBarData(target, message.Result as ScaleBarResult ?? throw new Exception("Invalid data type. Programming error"));
                        break;
                }

                break;
            }
            case AutoMeasureDataChangedMessage.ChangeType.TargetRenamed:
                OnReset();
                OnRefresh();
                break;
            default:
                // An unrecognised change kind throws before the final redraw.
                throw new ArgumentOutOfRangeException($"Unknown message change type {message.Change}");
        }

        OnRefresh();
    }

    /// <summary>
    /// Rebuilds both caches from the view model's stored results. _data is emptied even without a
    /// view model; the return comes before _env and Preferences are touched.
    /// </summary>
    private void OnReset()
    {
        _data.Clear();
        if (Data is null)
        {
            return;
        }

        // Temperature series are created before the replay so that AddEnvData fills them as each
        // result is replayed.
        _env.Clear();
        if (Preferences.ShowAirTemp)
        {
            _env.Add("AirTemp", new SeriesData());
        }
        if (Preferences.ShowHeadTemp)
        {
            _env.Add("HeadTemp", new SeriesData());
        }

        // Only one of these family checks matches a given DeviationType, so only that family's
        // results are replayed.
        if (IsToolingBallPlot(DeviationType))
        {
            foreach (var (target, result) in Data.ToolingBallMeasurements)
            {
                OnNewToolingBallData(target, result);
            }
        }

        if (IsFlipTestPlot(DeviationType))
        {
            foreach (var (target, result) in Data.FlipTestMeasurements)
            {
                OnNewFlipTestData(target, result);
            }
        }

        if (IsSelfTestPlot(DeviationType))
        {
            foreach (var (target, result) in Data.SelfTestMeasurements)
            {
                OnNewSelfTestData(target, result);
            }
        }

        if (IsTrajectoryMotionPlot(DeviationType))
        {
            foreach (var (target, result) in Data.TrajectoryMotions)
            {
                OnNewTrajectoryMotionData(target, result);
            }
        }

        if (IsScaleBarPlot(DeviationType))
        {
            foreach (var (target, result) in Data.ScaleBarMeasurements)
            {
                OnNewScaleBarData(target, result);
            }
        }
    }

    private static bool IsToolingBallPlot(AutoMeasureResultsDeviationType d) => d is AutoMeasureResultsDeviationType.Az or AutoMeasureResultsDeviationType.El or AutoMeasureResultsDeviationType.Range or AutoMeasureResultsDeviationType.Cartesian;
    private static bool IsFlipTestPlot(AutoMeasureResultsDeviationType d) => d is AutoMeasureResultsDeviationType.FlipTestAz or AutoMeasureResultsDeviationType.FlipTestEl or AutoMeasureResultsDeviationType.FlipTestRange or AutoMeasureResultsDeviationType.FlipTestCartesian;
    private static bool IsSelfTestPlot(AutoMeasureResultsDeviationType d) => d is AutoMeasureResultsDeviationType.SelfTestMirrorOffset;
    private static bool IsTrajectoryMotionPlot(AutoMeasureResultsDeviationType d) => d is AutoMeasureResultsDeviationType.TrajectoryMotion;
    private static bool IsScaleBarPlot(AutoMeasureResultsDeviationType d) => d is AutoMeasureResultsDeviationType.ScaleBar;

    /// <summary>
    /// Plots drift of a tooling-ball measurement from the first valid one. Example for Az: first Az
    /// 1.000 rad, later 1.002 rad gives 0.002 times AngularToUserFactor; the first point itself
    /// gives 0.
    /// </summary>
    private void OnNewToolingBallData(AutoMeasureTargetToolingBallViewModel target, ToolingBallResult result)
    {
        if (!IsToolingBallPlot(DeviationType))
        {
            return;
        }

        var seriesName = target.Name;

        var measuredPosition = (AzElRangeQuality)result.MeasuredLocation;

        // The series is created and its counter advanced before the validity check, so a failed
        // measurement is counted but adds no point.
        if (!_data.ContainsKey(seriesName))
        {
            _data[seriesName] = new SeriesData();
        } 
        var s = _data[seriesName];
        s.CurMeasurementNumber++;

        if (!result.Success || !measuredPosition.IsValid())
        {
            return;
        }

        if (!s.FirstPoint.IsValid())
        {
            s.FirstPoint = measuredPosition;
        }

        s.Times.Add(result.Time.ToDateTime().ToLocalTime());
        // The x value is the result's iteration, not CurMeasurementNumber, so gaps left by failed
        // measurements remain visible.
        s.Indices.Add(result.Iteration);

        switch (DeviationType)
        {
            case AutoMeasureResultsDeviationType.Az:
                s.Data.Add((measuredPosition.Az - s.FirstPoint.Az) * UnitsHelper.AngularToUserFactor);
                break;
            case AutoMeasureResultsDeviationType.El:
                s.Data.Add((measuredPosition.El - s.FirstPoint.El) * UnitsHelper.AngularToUserFactor);
                break;
            case AutoMeasureResultsDeviationType.Range:
                s.Data.Add((measuredPosition.Range - s.FirstPoint.Range) * UnitsHelper.LinearToUserFactor);
                break;
            case AutoMeasureResultsDeviationType.Cartesian:
                // Straight-line distance between the current and first positions, so this value is
                // never negative.
                s.Data.Add(((AzElRange)measuredPosition).DistanceTo(s.FirstPoint) * UnitsHelper.LinearToUserFactor);
                break;
        }

        AddEnvData(result.Time.ToDateTime().ToLocalTime(), result.Iteration, result.Env);
    }

    /// <summary>
    /// Plots the separation between the front-sight reading and the back-sight reading mapped to
    /// front sight by ToFrontSight; each point stands alone, so FirstPoint is not used here.
    /// </summary>
    private void OnNewFlipTestData(AutoMeasureTargetFlipTestViewModel target, FlipTestResult result)
    {
        if (!IsFlipTestPlot(DeviationType))
        {
            return;
        }

        var seriesName = target.Name;

        var measuredPositionFs = (AzElRange)result.MeasuredLocationFs;
        var measuredPositionBs = (AzElRange)result.MeasuredLocationBs;

        if (!_data.ContainsKey(seriesName))
        {
            _data[seriesName] = new SeriesData();
        } 
        var s = _data[seriesName];
        s.CurMeasurementNumber++;

        // Both sights must be valid, since either one missing leaves no pair to compare.
        if (!result.Success || !measuredPositionFs.IsValid() || !measuredPositionBs.IsValid())
        {
            return;
        }   

        var backSightAsFrontSight = measuredPositionBs.ToFrontSight();

        s.Times.Add(result.Time.ToDateTime().ToLocalTime());
        s.Indices.Add(result.Iteration);
    
        switch (DeviationType)
        {
            case AutoMeasureResultsDeviationType.FlipTestAz:
                s.Data.Add((measuredPositionFs.Az - backSightAsFrontSight.Az) * UnitsHelper.AngularToUserFactor);
                break;
            case AutoMeasureResultsDeviationType.FlipTestEl:
                s.Data.Add((measuredPositionFs.El - backSightAsFrontSight.El) * UnitsHelper.AngularToUserFactor);
                break;
            case AutoMeasureResultsDeviationType.FlipTestRange:
                s.Data.Add((measuredPositionFs.Range - backSightAsFrontSight.Range) * UnitsHelper.LinearToUserFactor);
                break;
            case AutoMeasureResultsDeviationType.FlipTestCartesian:
                s.Data.Add(measuredPositionFs.DistanceTo(backSightAsFrontSight) * UnitsHelper.LinearToUserFactor);
                break;
        }

        AddEnvData(result.Time.ToDateTime().ToLocalTime(), result.Iteration, result.Env);
    }

    /// <summary>
    /// Plots mirror offset drift from the first finite offset; only the Range field of FirstPoint
    /// is read back, which holds that offset.
    /// </summary>
    private void OnNewSelfTestData(AutoMeasureTargetSelfTestViewModel target, SelfTestResult result)
    {
        if (!IsSelfTestPlot(DeviationType))
        {
            return;
        }

        var seriesName = target.Name;

        if (!_data.ContainsKey(seriesName))
        {
            _data[seriesName] = new SeriesData();
        } 
        var s = _data[seriesName];
        s.CurMeasurementNumber++;

        if (!result.Success || !double.IsFinite(result.MirrorOffset))
        {
            return;
        }

        if (!s.FirstPoint.IsValid())
        {
            s.FirstPoint = new AzElRangeQuality(0, -Math.PI/2,  result.MirrorOffset, double.NaN);
        }

        s.Times.Add(result.Time.ToDateTime().ToLocalTime());
        s.Indices.Add(result.Iteration);
        s.Data.Add((result.MirrorOffset - s.FirstPoint.Range) * UnitsHelper.LinearToUserFactor);
        
        AddEnvData(result.Time.ToDateTime().ToLocalTime(), result.Iteration, result.Env);
    }

    /// <summary>
    /// Plots each result's Duration as-is, with no unit factor and no baseline, matching the "Time
    /// (seconds)" label.
    /// </summary>
    private void OnNewTrajectoryMotionData(AutoMeasureTargetTrajectoryMotionViewModel target, TrajectoryMotionResult result)
    {
        if (!IsTrajectoryMotionPlot(DeviationType))
        {
            return;
        }

        var seriesName = target.Name;

        if (!_data.ContainsKey(seriesName))
        {
            _data[seriesName] = new SeriesData();
        } 
        var s = _data[seriesName];
        s.CurMeasurementNumber++;
        
        if (!result.Success || !double.IsFinite(result.Duration))
        {
            return;
        }

        s.Times.Add(result.Time.ToDateTime().ToLocalTime());
        s.Indices.Add(result.Iteration);
        s.Data.Add(result.Duration);
        
        AddEnvData(result.Time.ToDateTime().ToLocalTime(), result.Iteration, result.Env);
    }

    /// <summary>
    /// Absolute scale bars are compared with their nominal length, others with the first measured
    /// distance. Example: nominal 1000, measured 1000.05 gives 0.05 times LinearToUserFactor in the
    /// absolute case.
    /// </summary>
    private void OnNewScaleBarData(AutoMeasureTargetScaleBarViewModel target, ScaleBarResult result)
    {
        if (!IsScaleBarPlot(DeviationType))
        {
            return;
        }

        var seriesName = target.Name;

        if (!_data.ContainsKey(seriesName))
        {
            _data[seriesName] = new SeriesData();
        } 
        var s = _data[seriesName];
        s.CurMeasurementNumber++;

        if (!result.Success || !double.IsFinite(result.Distance))
        {
            return;
        }

        if (!s.FirstPoint.IsValid())
        {
            s.FirstPoint = new AzElRangeQuality(0, 0, result.Distance, double.NaN);
        }

        // FirstPoint is still set in the absolute case but is only read when IsAbsolute is false.
        var lengthToDiff = target.IsAbsolute ? target.NominalLength : s.FirstPoint.Range;
        s.Times.Add(result.Time.ToDateTime().ToLocalTime());
        s.Indices.Add(result.Iteration);
        s.Data.Add((result.Distance - lengthToDiff) * UnitsHelper.LinearToUserFactor);
        
        AddEnvData(result.Time.ToDateTime().ToLocalTime(), result.Iteration, result.Env);
    }

    /// <summary>
    /// Appends one sample per enabled temperature series, taking the time and iteration of the
    /// measurement it came with and converting it to the user's temperature unit when stored.
    /// </summary>
    private void AddEnvData(DateTime time, uint iteration, Environment env)
    {
        if (_env.TryGetValue("AirTemp", out var airTempData))
        {
            airTempData.Times.Add(time);
            airTempData.Indices.Add(iteration);
            airTempData.Data.Add(UnitsHelper.TemperatureToUser(env.AirTemp));
        }
        if (_env.TryGetValue("HeadTemp", out var headTempData))
        {
            headTempData.Times.Add(time);
            headTempData.Indices.Add(iteration);
            headTempData.Data.Add(UnitsHelper.TemperatureToUser(env.HeadTemp));
        }
    }

    /// <summary>
    /// Only redraws, because both x-axis values are already stored for every point.
    /// </summary>
    private void XAxisType_Toggled(object sender, RoutedEventArgs e)
    {
        Preferences.XAxisIsTime = XAxisIsTimeToggle.IsOn;
        OnRefresh();
    }

    /// <summary>
    /// Temperature series exist only if they were enabled at the last reset, so toggling one needs
    /// a full replay to add or drop it.
    /// </summary>
    private void AirTempCheckBox_OnChecked(object sender, RoutedEventArgs e)
    {
        Preferences.ShowAirTemp = ((CheckBox)sender).IsChecked ?? false;
        OnReset();
        OnRefresh();
    }

    private void HeadTempCheckBox_OnChecked(object sender, RoutedEventArgs e)
    {
        Preferences.ShowHeadTemp = ((CheckBox)sender).IsChecked ?? false;
        OnReset();
        OnRefresh();
    }
}
