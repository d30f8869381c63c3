/*
 * Displays per-target measurement statistics from an automeasure session as live chart series,
 * with an optional environmental sensor series on the secondary Y axis. Assigning Session or
 * Settings removes the old weak event handlers, clears every series and rebuilds the chart from
 * the session's measurement plan. Later settings changes and data load or reset events trigger the
 * same rebuild. Each plotted AMStat is mapped to a SeriesInfo in _statToSeries, and its
 * value-added events append only the new samples to the matching series. In measurement-number
 * mode the environment series is an error-bar series, recomputed after every update from the time
 * window each measurement index spans. The chart can also be written into an XML report as an
 * embedded PNG.
 */
using System;
using AxisType = System.Windows.Forms.DataVisualization.Charting.AxisType;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using AlbeNex.LR.AutomeasureTKPlugIn.Properties;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal partial class MeasurementStatChart : UserControl, IXmlReportSerializable
    {
        #region Ctors / Dtor
        public MeasurementStatChart()
        {
            InitializeComponent();
            CalcUnitsConversionFactor();
        }
        /// <summary>
        /// Settings is assigned before Session so the session's series are built with these
        /// settings. The rebuild run by the Settings setter draws only titles and axes, because
        /// Session is still null at that point.
        /// </summary>
        public MeasurementStatChart(AutomeasureSession session, MeasurementStatChartSettings settings)
        {
            InitializeComponent();
            CalcUnitsConversionFactor();
            Settings = settings;
            Session = session;
            _chart.Titles[0].Text = settings.Title;
        }
        /// <summary>
        /// Session is cleared first, so the rebuild triggered by the Settings setter adds no
        /// series. Both setters remove their weak handlers, and the final ClearChart drops any
        /// remaining stat subscriptions.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            Session = null;
            Settings = null;
            ClearChart();
            base.OnHandleDestroyed(e);
        }
        #endregion

        #region Properties

        private AutomeasureSession _session = null;
        /// <summary>
        /// Assigning the same session again does nothing. Otherwise handlers on the old session's
        /// AutomeasureData are removed before ClearChart. The new session is subscribed before
        /// RebuildChart, so a load or reset raised later rebuilds again. WeakEventManager keeps the
        /// data object from holding this control alive.
        /// </summary>
        public AutomeasureSession Session
        {
            get { return _session; }
            set
            {
                if (_session == value)
                {
                    return;
                }

                if (_session != null)
                {
                    WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(_session.AutomeasureData, "OnReset", AutomeasureData_OnLoadedOrReset);
                    WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(_session.AutomeasureData, "OnLoaded", AutomeasureData_OnLoadedOrReset);
                }

                ClearChart();
                _session = value;

                if (_session != null)
                {
                    WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(_session.AutomeasureData, "OnReset", AutomeasureData_OnLoadedOrReset);
                    WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(_session.AutomeasureData, "OnLoaded", AutomeasureData_OnLoadedOrReset);
                }

                RebuildChart();
            }
        }

        private MeasurementStatChartSettings _settings = null;
        public MeasurementStatChartSettings Settings
        {
            // While no settings are assigned, each read returns a fresh default
            // MeasurementStatChartSettings. The getter therefore never yields null, and changes
            // made to that returned object are not kept.
            get
            {
                if (_settings == null)
                {
                    return new MeasurementStatChartSettings();
                }
                else
                {
                    return _settings;
                }
            }
            // Works like the Session setter: the same instance returns early, the old object's
            // handler is removed, and the chart is cleared, resubscribed and rebuilt with the new
            // settings.
            set
            {
                if (_settings == value)
                {
                    return;
                }

                if (_settings != null)
                {
                    WeakEventManager<MeasurementStatChartSettings, PropertyChangedEventArgs>.RemoveHandler(_settings, "OnPropertyChanged", _settings_OnPropertyChanged);
                }

                ClearChart();
                _settings = value;

                if (_settings != null)
                {
                    WeakEventManager<MeasurementStatChartSettings, PropertyChangedEventArgs>.AddHandler(_settings, "OnPropertyChanged", _settings_OnPropertyChanged);
                }
                RebuildChart();
            }
        }

        /// <summary>
        /// Any settings property change rebuilds everything. This also recreates each SeriesInfo
        /// with conversion factors taken from the current display format.
        /// </summary>
        private void _settings_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RebuildChart();
        }

        #endregion

    /// <summary>
    /// Holds one entry per plotted AMStat. Its keys are exactly the stats whose OnValueAdded and
    /// OnReset events this control is subscribed to, which is why ClearChart walks the keys to
    /// unsubscribe. Dictionary.Add throws on a duplicate key, so the map must be emptied before
    /// series are rebuilt.
    /// </summary>
    private Dictionary<AMStat, SeriesInfo> _statToSeries = new Dictionary<AMStat, SeriesInfo>();

    /// <summary>
    /// Pairs a chart series with its source statistics and the conversion from stored values to
    /// display units. IsEnvironmentalSeries separates the sensor series from target series in
    /// UpdateEnvDataErrorBars.
    /// </summary>
    private class SeriesInfo
    {
        public Series Series { get; private set; }
        public AMStat Stats { get; private set; }
        public bool IsEnvironmentalSeries { get; private set; }
        public Func<double, double> ConvertToUserUnits;

        /// <summary>
        /// The factor is captured in the lambda at construction; for example, a factor of 1000
        /// turns a stored 0.002 into 2. A later unit change takes effect only through a rebuild.
        /// </summary>
        public SeriesInfo(Series series, AMStat stat, double conversionFactor, bool isEnvironmentalSeries = false)
        {
            Series = series;
            Stats = stat;
            IsEnvironmentalSeries = isEnvironmentalSeries;

            ConvertToUserUnits = v => v * conversionFactor;
        }

        /// <summary>
        /// Series built this way are always environmental. The Fahrenheit flag is captured, so the
        /// conversion stays fixed until the next rebuild.
        /// </summary>
        public SeriesInfo(Series series, AMStat stat, bool toFahrenheit)
        {
            Series = series;
            Stats = stat;
            IsEnvironmentalSeries = true;

            // As an ad hoc rule, temperature is assumed to be celsius unless
            // we are displaying in fahrenheit. This will have to change if
            // we ever add things like kelvin.
            ConvertToUserUnits = v => toFahrenheit ? DisplayFormat.CelsiusToFahrenheit(v) : v;
        }
    }

    /// <summary>
    /// Fixed midnight origin onto which elapsed time is added. This lets a DateTime-typed X axis
    /// show durations with hour, minute and second formatting.
    /// </summary>
    private readonly DateTime c_baseDate = new DateTime(2000, 1, 1, 0, 0, 0, 0);

    #region Methods

    /*
     * RebuildChart(): deletes everything on the chart and puts it back
     */
    private void RebuildChart()
    {
        // Every build starts from ClearChart, so no series or stat subscription survives from the
        // previous build.
        if (_chart.IsDisposed || _chart == null)
        {
            return;
        }

        ClearChart();
        _chart.Titles[0].Text = Settings.Title;

        _chart.ChartAreas[0].AxisY.Title = YAxisTitle;

        SetupXAxis();
        SetupY2Axis();

        // Axis scales are recalculated here, before any series exist. When there is no session the
        // chart stops at this point with titles and axes only.
        _chart.ChartAreas[0].RecalculateAxesScale();

        if (Session == null)
        {
            return;
        }

        foreach (var target in Session.AutomeasureData.MeasurementPlan)
        {
            AddTargetSeries(target);
        }

        // The environment series is added after all target series. Until then
        // UpdateEnvDataErrorBars finds no environmental entry and returns. Once the series is
        // added, its first OnNewData computes the error bars from every target series already
        // present.
        AddEnvironmentSeries();
    }

        /// <summary>
        /// Skipped targets get no series and no subscription, so their statistics never reach the
        /// chart. The new series is filled with existing samples through OnNewData before it is
        /// added to _chart.Series.
        /// </summary>
        private void AddTargetSeries(MeasurementPlanTarget t)
        {
            if (!t.Enabled)
            {
                return;
            }

            // If this target is to be isolated, make sure to exclude other targets.
            if (Settings != null && Settings.IsTargetExcluded(t))
            {
                return; // Don't add this target. If there are no targets, this chart is empty.
            }

            Series s = new Series
            {
                Name = t.Name,                                //Display name on chart.
                IsVisibleInLegend = true,
                IsXValueIndexed = false,
                ChartType = SeriesChartType.Line,
                BorderWidth = 4, 
                MarkerStyle = MarkerStyle.Circle, 
                MarkerSize = 8,
                XValueType = Settings.XAxis == MeasurementStatChartSettings.XAxisType.MeasurementNumber ?
                    ChartValueType.Int32 : ChartValueType.DateTime
            };

            // If target name contains case-insensitive System.Drawing.Color strings, then try to use it as the series color.
            Color? resolvedColor = ParseColorWord(t.Name);

            // A color found in the name is used only if no series already on the chart has it, and
            // White is first swapped for Black. Otherwise the series color is left unset. Series
            // from earlier targets count, because each one is added to the chart at the end of
            // this method.
            if (resolvedColor != null)
            {
                if(resolvedColor == Color.White)
                {
                    resolvedColor = Color.Black;
                }

                bool duplicate = false;
                foreach (Series existingSeries in _chart.Series)
                {
                    if (existingSeries.Color == resolvedColor)
                    {
                        duplicate = true; // something already built with that color, so back off
                    }                        
                }
                if (!duplicate)
                {
                    s.MarkerColor = s.Color = resolvedColor.Value;
                }
            }

            // The stat is chosen by the configured statistics field. Subscribing before the
            // initial OnNewData means later samples keep being appended. The conversion factor is
            // read from the current settings.
            AMStat stats = Session.AutomeasureData.StatisticsFor(t, Settings.StatisticsField);
            WeakEventManager<AMStat, AMStatValueAddedEventArgs>.AddHandler(stats, "OnValueAdded", Stat_OnValueAdded);
            WeakEventManager<AMStat, EventArgs>.AddHandler(stats, "OnReset", Stat_OnReset);
            _statToSeries.Add(stats, new SeriesInfo(s, stats, CalcUnitsConversionFactor()));
            OnNewData(_statToSeries[stats]);

            _chart.Series.Add(s);
        }

    /// <summary>
    /// Returns the named color whose name appears anywhere in the text, ignoring case, or null when
    /// none does. For "OrangeRed Target", Orange (6 letters), Red (3) and OrangeRed (9) all match,
    /// and OrangeRed wins. Among equally long matches, the first one in ColorUtil.NamedColors is
    /// kept because the length test is strict.
    /// </summary>
    private Color? ParseColorWord(string name)
    {
        Color? retVal = null;

        int index = -1;  // the longest matching name wins (ex. OrangeRed matches as OrangeRed, not as Orange)
        foreach (Color extColor in ColorUtil.NamedColors)
        {
            //  Match case-insensitive
            if (name.ToUpper().Contains(extColor.Name.ToUpper()))  
            {
                if (extColor.Name.Length > index)
                {
                    retVal = extColor;
                    index = extColor.Name.Length;
                }
            }
        }

        return retVal;
    }

        /// <summary>
        /// True only when a session exists and the settings ask for the sensor series. It also
        /// decides whether the secondary Y axis is enabled.
        /// </summary>
        private bool ShowEnvironmentSeries
        {
            get
            {
                return Session != null && Settings != null && Settings.ShowEnvironmentSeries;
            }
        }

        private void AddEnvironmentSeries()
        {
            if (!ShowEnvironmentSeries)
            {
                return;
            }

            // Measurement-number charts get one error bar per measurement index. Elapsed-time and
            // time-of-day charts get a dashed line of raw sensor samples.
            if (Settings.XAxis == MeasurementStatChartSettings.XAxisType.MeasurementNumber)
            {
                AddMeasurementNumberBasedEnvironmentSeries();
            }
            else
            {
                AddTimeBasedEnvironmentSeries();
            }
        }

        /// <summary>
        /// Draws the sensor samples on the secondary Y axis as a Line series, so OnNewData appends
        /// each sample with the same X handling as target series. Temperature uses the Fahrenheit
        /// flag from the display format; other units use the factor from
        /// CalcEnvUnitsConversionFactor.
        /// </summary>
        private void AddTimeBasedEnvironmentSeries()
        {
            ClrEnvironment e = Settings.EnvironmentSeries;

            Series s = new Series
            {
                Name = EnvironmentEnumHelper.GetDescription(e),
                IsVisibleInLegend = true,
                IsXValueIndexed = false,
                YAxisType = AxisType.Secondary,
                ChartType = SeriesChartType.Line,
                BorderWidth = 3, 
                BorderDashStyle = ChartDashStyle.Dash, 
                MarkerStyle = MarkerStyle.Diamond, 
                MarkerSize = 6,
                XValueType = ChartValueType.Double
            };

            AMStat stats = Session.AutomeasureData.Environment.SensorData(e);
            WeakEventManager<AMStat, AMStatValueAddedEventArgs>.AddHandler(stats, "OnValueAdded", Stat_OnValueAdded);
            WeakEventManager<AMStat, EventArgs>.AddHandler(stats, "OnReset", Stat_OnReset);

            ClrEnvironmentUnit unit = EnvironmentEnumHelper.GetUnits(e);
            if(unit == ClrEnvironmentUnit.Temperature)
            {
                _statToSeries.Add(stats, new SeriesInfo(s, stats, Settings.ActiveDisplayFormat.TemperatureUnits == TemperatureUnits.Fahrenheit));
            }
            else
            {
                _statToSeries.Add(stats, new SeriesInfo(s, stats, CalcEnvUnitsConversionFactor(), true));
            }
            OnNewData(_statToSeries[stats]);

            _chart.Series.Add(s);
        }

        /// <summary>
        /// Builds an ErrorBar series on the secondary axis with three Y values per point: center,
        /// lower and upper. Because its type is not Line, OnNewData never appends samples to it.
        /// Its points come only from UpdateEnvDataErrorBars, which also runs inside the OnNewData
        /// call below.
        /// </summary>
        private void AddMeasurementNumberBasedEnvironmentSeries()
        {
            ClrEnvironment e = Settings.EnvironmentSeries;
            Series s = new Series
            {
                Name = EnvironmentEnumHelper.GetDescription(e),
                IsVisibleInLegend = true,
                IsXValueIndexed = false,
                YAxisType = AxisType.Secondary,
                ChartType = SeriesChartType.ErrorBar,
                YValuesPerPoint = 3,
                BorderWidth = 3,
                MarkerSize = 8,
                XValueType = ChartValueType.Double
            };
            s["ErrorBarCenterMarkerStyle"] = MarkerStyle.Diamond.ToString();

            AMStat stats = Session.AutomeasureData.Environment.SensorData(e);
            WeakEventManager<AMStat, AMStatValueAddedEventArgs>.AddHandler(stats, "OnValueAdded", Stat_OnValueAdded);
            WeakEventManager<AMStat, EventArgs>.AddHandler(stats, "OnReset", Stat_OnReset);

            ClrEnvironmentUnit unit = EnvironmentEnumHelper.GetUnits(e);
            if (unit == ClrEnvironmentUnit.Temperature)
            {
                _statToSeries.Add(stats, new SeriesInfo(s, stats, Settings.ActiveDisplayFormat.TemperatureUnits == TemperatureUnits.Fahrenheit));
            }
            else
            {
                _statToSeries.Add(stats, new SeriesInfo(s, stats, CalcEnvUnitsConversionFactor(), true));

            }
            OnNewData(_statToSeries[stats]);

            _chart.Series.Add(s);
        }

        /// <summary>
        /// Maps a sample time onto c_baseDate by its offset from the run start. With a start at
        /// 10:00:00, a sample at 11:02:05 becomes midnight plus 1:02:05, which the elapsed-time
        /// format labels "1h 2m 5s".
        /// </summary>
        private DateTime ElapsedTimeAsDate(DateTime measurementTime)
        {
            return c_baseDate + (measurementTime - Session.AutomeasureData.StartTime);
        }

        #region Title and Axis methods

        /// <summary>
        /// Combines the resource text for the statistics field with the trimmed angular or linear
        /// unit suffix in parentheses. Quality has no unit, and a field not listed here gives
        /// "Unknown".
        /// </summary>
        private string YAxisTitle
        {
            get
            {
                string result = "";

                if (Settings == null)
                {
                    return result;
                }

                DisplayFormat df = Settings.ActiveDisplayFormat;

                switch (Settings.StatisticsField)
                {
                    default: result = "Unknown"; break;
                    case StatisticsField.Azimuth: result = Resources.AzimuthVariation + " (" + df.AngularUnitsSuffix.Trim() + ")"; break;
                    case StatisticsField.Elevation: result = Resources.ElevationVariation + " (" + df.AngularUnitsSuffix.Trim() + ")"; break;
                    case StatisticsField.Range: result = Resources.RangeVariation + " (" + df.LinearUnitsSuffix.Trim() + ")"; break;
                    case StatisticsField.CartesianDistance: result = Resources.CartesianVariation + " (" + df.LinearUnitsSuffix.Trim() + ")"; break;
                    case StatisticsField.Quality: result = Resources.Quality; break;
                    case StatisticsField.Radius: result = Resources.RadiusVariation + " (" + df.LinearUnitsSuffix.Trim() + ")"; break;
                }
                return result;
            }
        }

        /// <summary>
        /// Sets the X axis title, label format and interval type for each mode. Time of day uses a
        /// 12-hour pattern without AM or PM, so 13:05:00 is labelled 1:05:00. Measurement numbers
        /// use plain numeric labels.
        /// </summary>
        private void SetupXAxis()
        {
            if (Settings == null)
            {
                return;
            }

            switch (Settings.XAxis)
            {
                case MeasurementStatChartSettings.XAxisType.ElapsedTime:
                    _chart.ChartAreas[0].AxisX.Title = Resources.ElapsedTime;
                    _chart.ChartAreas[0].AxisX.LabelStyle.Format = @"H'h' m'm' s's'";
                    _chart.ChartAreas[0].AxisX.LabelStyle.IntervalType = DateTimeIntervalType.Auto;
                    break;

                case MeasurementStatChartSettings.XAxisType.TimeOfDay:
                    _chart.ChartAreas[0].AxisX.Title = Resources.TimeOfDay;
                    _chart.ChartAreas[0].AxisX.LabelStyle.Format = @"h:mm:ss";
                    _chart.ChartAreas[0].AxisX.LabelStyle.IntervalType = DateTimeIntervalType.Auto;
                    break;

                case MeasurementStatChartSettings.XAxisType.MeasurementNumber:
                    _chart.ChartAreas[0].AxisX.Title = Resources.MeasurementNumber;
                    _chart.ChartAreas[0].AxisX.LabelStyle.Format = @"";
                    _chart.ChartAreas[0].AxisX.LabelStyle.IntervalType = DateTimeIntervalType.Number;
                    break;
            }
        }

        /// <summary>
        /// The secondary axis is shown only together with the sensor series. Its title is the
        /// sensor description plus the unit in parentheses when there is one. For example, a
        /// voltage sensor gets its description followed by " (V)", while a length sensor gets no
        /// unit part.
        /// </summary>
        private void SetupY2Axis()
        {
            if (Settings == null)
            {
                return;
            }

            _chart.ChartAreas[0].AxisY2.Enabled = (ShowEnvironmentSeries) ? AxisEnabled.True : AxisEnabled.False;

            string units = YAxisUnits.Trim();
            if (units.Length > 0)
            {
                units = " (" + units + ")";
            }

            _chart.ChartAreas[0].AxisY2.Title = EnvironmentEnumHelper.GetDescription(Settings.EnvironmentSeries) + units;
        }

            /// <summary>
            /// Returns the multiplier from stored to user units for the selected statistics field.
            /// Angular fields use the angular factor, distances use the linear one, and Quality and
            /// unlisted fields use 1.
            /// </summary>
            private double CalcUnitsConversionFactor()
            {
                double result = 1;

                if (Settings == null)
                {
                    return result;
                }

                DisplayFormat df = Settings.ActiveDisplayFormat;

                switch (Settings.StatisticsField)
                {
                    case StatisticsField.Azimuth: result = df.AngularConversionToUserUnits; break;
                    case StatisticsField.Elevation: result = df.AngularConversionToUserUnits; break;
                    case StatisticsField.Range: result = df.LinearConversionToUserUnits; break;
                    case StatisticsField.CartesianDistance: result = df.LinearConversionToUserUnits; break;
                    case StatisticsField.Quality: result = 1.0; break;
                    case StatisticsField.Radius: result = df.LinearConversionToUserUnits; break;
                }
                return result;
            }

            /// <summary>
            /// Returns the multiplier for the sensor: angle and pressure readings are scaled by the
            /// display format, all other units by 1. Temperature series do not use this value,
            /// since they take the Fahrenheit-flag constructor instead.
            /// </summary>
            private double CalcEnvUnitsConversionFactor()
            {
                double result = 1;

                if (Settings == null)
                {
                    return result;
                }

                DisplayFormat df = Settings.ActiveDisplayFormat;

                switch (EnvironmentEnumHelper.GetUnits(Settings.EnvironmentSeries))
                {
                    case ClrEnvironmentUnit.Angle: result = df.AngularConversionToUserUnits; break;
                    case ClrEnvironmentUnit.Pressure: result = df.PressureConversionToUserUnits; break;
                    case ClrEnvironmentUnit.CenterWavelength: result = 1d; break;
                    default: result = 1.0; break;
                }
                return result;
            }

        /// <summary>
        /// Gives the unit text for the secondary axis title, based on the sensor's unit kind.
        /// Length and unlisted kinds give an empty string, so SetupY2Axis then adds no parentheses.
        /// </summary>
        private string YAxisUnits
        {
            get
            {
                string result = "";

                if (Settings != null)
                {
                    DisplayFormat df = Settings.ActiveDisplayFormat;

                    switch (EnvironmentEnumHelper.GetUnits(Settings.EnvironmentSeries))
                    {
                        case ClrEnvironmentUnit.Length: break;
                        case ClrEnvironmentUnit.Angle: result = df.AngularUnitsSuffix.Trim(); break;
                        case ClrEnvironmentUnit.Pressure: result = df.PressureUnitsSuffix.Trim(); break;
                        case ClrEnvironmentUnit.CenterWavelength: result = "Hz"; break;
                        case ClrEnvironmentUnit.Humidity: result = "%"; break;
                        case ClrEnvironmentUnit.Temperature: result = df.TemperatureUnitsSuffix; break;
                        case ClrEnvironmentUnit.Voltage: result = "V"; break;
                    }
                }
                return result;
            }
        }

        #endregion

        /// <summary>
        /// Clears the points but keeps the series and its subscriptions. Because OnNewData appends
        /// from Points.Count, the next added value refills the series from sample 0.
        /// </summary>
        private void Stat_OnReset(object sender, EventArgs e)
        {
            if (!_statToSeries.ContainsKey(sender as AMStat))
            {
                return;
            }

            _statToSeries[sender as AMStat].Series.Points.Clear();
        }

        /// <summary>
        /// Events from stats not in the map are ignored. Otherwise the matching series catches up
        /// on all the samples it lacks.
        /// </summary>
        private void Stat_OnValueAdded(object sender, AMStatValueAddedEventArgs e)
        {
            if (!_statToSeries.ContainsKey(sender as AMStat))
            {
                return;
            }

            AMStat stat = sender as AMStat;
            OnNewData(_statToSeries[stat]);
        }

        /// <summary>
        /// Appends only the samples the series lacks: with 3 points and 5 stored samples, indices 3
        /// and 4 are added. Point index therefore matches sample index, which the
        /// measurement-number X value and the error-bar pass rely on. Updates are resumed in
        /// finally even if a step throws. Error bars are recomputed and the chart repainted on
        /// every call.
        /// </summary>
        private void OnNewData(SeriesInfo info)
        {
            if (info.Series.Points == null)
            {
                return;
            }

            Series s = info.Series;
            AMStat stats = info.Stats;

            try
            {
                s.Points.SuspendUpdates();

                if (s.ChartType == SeriesChartType.Line)
                {
                    while (s.Points.Count < stats.Count)
                    {
                        int i = s.Points.Count;
                        Tuple<DateTime, double> sample = stats[i];

                        // The X value depends on the axis mode: elapsed time goes through
                        // ElapsedTimeAsDate, time of day uses the raw sample time, and measurement
                        // number uses the sample index. Y is always converted to user units.
                        switch (Settings.XAxis)
                        {
                            default:
                                break;
                            case MeasurementStatChartSettings.XAxisType.ElapsedTime:
                                s.Points.AddXY(ElapsedTimeAsDate(sample.Item1), info.ConvertToUserUnits(sample.Item2));
                                break;
                            case MeasurementStatChartSettings.XAxisType.TimeOfDay:
                                s.Points.AddXY(sample.Item1, info.ConvertToUserUnits(sample.Item2));
                                break;
                            case MeasurementStatChartSettings.XAxisType.MeasurementNumber:
                                if (s.ChartType == SeriesChartType.Line)
                                {
                                    s.Points.AddXY(i, info.ConvertToUserUnits(sample.Item2));
                                }
                                break;
                        }
                    }
                }
            }
            finally
            {
                s.Points.ResumeUpdates();
            }

            UpdateEnvDataErrorBars();
            _chart.Refresh();
        }

        /// <summary>
        /// Runs only in measurement-number mode with the sensor series shown. For each measurement
        /// index, it averages the sensor over the window spanned by that index's sample times
        /// across all target stats.
        /// </summary>
        private void UpdateEnvDataErrorBars()
        {
            if (Settings.XAxis != MeasurementStatChartSettings.XAxisType.MeasurementNumber)
            {
                return;
            }

            if (!Settings.ShowEnvironmentSeries)
            {
                return;
            }

            // There is at most one environmental entry per build, since AddEnvironmentSeries adds
            // a single series. While target series are still being added, the entry does not exist
            // yet and this returns.
            SeriesInfo envInfo = _statToSeries.FirstOrDefault(x => x.Value.IsEnvironmentalSeries).Value;

            if (envInfo == null)
            {
                return;
            }

            AMStat stats = envInfo.Stats;
            Series s = envInfo.Series;

            try
            {
                s.Points.SuspendUpdates();

                // Find the max number of samples
                int maxSampleCount = _statToSeries.Values.Max(x => x.IsEnvironmentalSeries ? 0 : x.Series.Points.Count);

                // The environmental entry counts as 0, so the loop covers the longest target
                // series. For index i, the window runs from the earliest to the latest i-th sample
                // time among targets with more than i samples. If target A's third sample is at
                // 10:00:05 and B's is at 10:00:20, the bar at x = 2 averages the sensor over those
                // 15 seconds, with min and max as its ends.
                for (int i = 0; i < maxSampleCount; i++)
                {
                    DateTime measurementMaximumTime =
                        _statToSeries.Values.Max(x => i < x.Stats.Count && !x.IsEnvironmentalSeries ? x.Stats[i].Item1 : DateTime.MinValue);

                    DateTime measurementMinimumTime =
                        _statToSeries.Values.Min(x => i < x.Stats.Count && !x.IsEnvironmentalSeries ? x.Stats[i].Item1 : DateTime.MaxValue);

                    double min = 0.0, max = 0.0;
                    double value = stats.AverageValueDuring(measurementMinimumTime, measurementMaximumTime, out min, out max);

                    value = envInfo.ConvertToUserUnits(value);
                    min = envInfo.ConvertToUserUnits(min);
                    max = envInfo.ConvertToUserUnits(max);

                    // A sample whose average, min or max is NaN gets an empty placeholder point,
                    // so point index still equals measurement number.
                    if (!double.IsNaN(value) && !double.IsNaN(min) && !double.IsNaN(max))
                    {
                        // Indices are visited in order, and each one either updates or appends, so
                        // an appended point always lands at position i. Existing points are
                        // rewritten because the window widens as more targets reach that index.
                        if (s.Points.Count <= i)
                        {
                            s.Points.AddXY(i, value, min, max);
                        }
                        else
                        {
                            s.Points[i].YValues = new double[] { value, min, max };
                            s.Points[i].IsEmpty = false;
                        }
                    }
                    else if (s.Points.Count <= i)
                    {
                        s.Points.AddXY(i, 0.0, 0.0, 0.0);
                        s.Points[i].IsEmpty = true;
                    }
                }
            }
            finally
            {
                s.Points.ResumeUpdates();
            }
        }

        /// <summary>
        /// Removes the series from the chart if it is still alive, then unsubscribes from every
        /// mapped stat and empties the map. Stale stats therefore cannot update series that no
        /// longer exist.
        /// </summary>
        private void ClearChart()
        {
            if (!_chart.IsDisposed && _chart != null)
            {
                _chart.Series.Clear();
            }
            foreach (AMStat stats in _statToSeries.Keys)
            {
                WeakEventManager<AMStat, AMStatValueAddedEventArgs>.RemoveHandler(stats, "OnValueAdded", Stat_OnValueAdded);
                WeakEventManager<AMStat, EventArgs>.RemoveHandler(stats, "OnReset", Stat_OnReset);
            }
            _statToSeries.Clear();
        }

        /// <summary>
        /// Both load and reset rebuild from the session's current measurement plan, creating new
        /// series and subscriptions.
        /// </summary>
        private void AutomeasureData_OnLoadedOrReset(object sender, EventArgs e)
        {
            RebuildChart();
        }

        /// <summary>
        /// On removal from a parent, the control drops its data and subscriptions. Since Session
        /// and Settings are then null, reattaching it shows only the axes of default settings until
        /// both are assigned again.
        /// </summary>
        private void MeasurementStatChart_ParentChanged(object sender, EventArgs e)
        {
            if (Parent == null)
            {
                ClearChart();
                Session = null;
                Settings = null;
            }
            else
            {
                RebuildChart();
            }
        }

        #endregion

        #region Report Generation

        /// <summary>
        /// Version number and element name used for this control's report entry.
        /// </summary>
        public int XmlSerializeVersion
        {
            get { return 1; }
        }

        public string XmlSerializeName
        {
            get { return "Chart"; }
        }

        /// <summary>
        /// Renders the chart at 800 by 600 as a PNG and writes it as the element's text in data-URI
        /// form. The text is the "data:image/png;base64," prefix followed by the base64 image
        /// bytes, so it can be used directly as an image source.
        /// </summary>
        public void XmlSerializeReport(ReportSerializationContext context)
        {
            var writer = context.Writer;

            writer.WriteStartElement(XmlSerializeName);

            using (var stream = new MemoryStream())
            {
                ReportGenerator.SaveChartImage(_chart, new System.Drawing.Size(800, 600), stream, ChartImageFormat.Png);
                writer.WriteString("data:image/png;base64,");
                writer.WriteBase64(stream.ToArray(), 0, (int)stream.Length);
            }

            writer.WriteEndElement();
        }

        #endregion
    }
}
