/*
 * Plots two 2048-point laser spectra with ScottPlot and redraws them when a dependency property
 * changes, the control is resized, a linear-unit message arrives, or a 250 ms timer fires while
 * the control is loaded. Update pulls data from Spectrum.Get into _spectrum, returns early unless
 * there is new data or the update is forced, then rebuilds the plot from scratch. X values are
 * recomputed only when _xValuesDirty is set. For each shown laser, UpdateLimits finds min/max
 * indices and fills the shared Y-limit arrays before AddPeakAnnotation reads them, so that order
 * must be kept.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using ScottPlot;
using ScottPlot.Plottables;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Controls;

internal sealed partial class FrequencySpectrumChartControl
    : UserControl, IRecipient<UnitsChangedMessage>
{
    /// <summary>
    /// Index 0 is Laser A and index 1 is Laser B; both arrays are filled in place by Spectrum.Get
    /// and handed directly to the plottables.
    /// </summary>
    private readonly double[][] _spectrum = [new double[2048], new double[2048]];
    /// <summary>
    /// Starts true so the first Update computes X values; XAxisIsRange, MirrorOffset and
    /// linear-unit changes set it again.
    /// </summary>
    private bool _xValuesDirty = true;
    private readonly double[] _xValues = new double[2048];
    /// <summary>
    /// Passed by ref to Spectrum.Get on every Update.
    /// </summary>
    private DateTime _lastUpdate = DateTime.MinValue;
    private readonly DispatcherTimer _timer = new();
    private readonly Color _colorLaser1 = new(31, 119, 180, 255);
    private readonly Color _colorLaser2 = new(255, 127, 14, 255);
    /// <summary>
    /// Array indices of each laser's minimum and maximum over the whole spectrum.
    /// </summary>
    private readonly int[,] _idxLimits = new int[2 /* Laser1, Laser 2 */, 2 /* Min, Max */];
    /// <summary>
    /// Same as _idxLimits, but limited to the StartX..EndX window.
    /// </summary>
    private readonly int[,] _idxLimitsVisible = new int[2 /* Laser1, Laser 2 */, 2 /* Min, Max */];
    /// <summary>
    /// Full-array min/max of whichever laser UpdateLimits handled last; each call overwrites it.
    /// </summary>
    private readonly double[] _yAxisLimits = [double.MaxValue, double.MinValue];
    /// <summary>
    /// Window min/max; when both lasers are shown it covers both.
    /// </summary>
    private readonly double[] _yAxisVisibleLimits = [double.MaxValue, double.MinValue];
    /// <summary>
    /// Running min/max across updates and lasers; only a change to AutoscaleYAxis resets it.
    /// </summary>
    private readonly double[] _yAxisHistoricalLimits = [double.MaxValue, double.MinValue];

    public static readonly DependencyProperty SpectrumProperty =
        DependencyProperty.Register(nameof(Spectrum), typeof(SpectrumInfo), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(new SpectrumInfo(), OnSpectrumDataChanged));
    public SpectrumInfo Spectrum { get => (SpectrumInfo) GetValue(SpectrumProperty); set => SetValue(SpectrumProperty, value); }

    public static readonly DependencyProperty XAxisIsRangeProperty =
        DependencyProperty.Register(nameof(XAxisIsRange), typeof(bool), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(true, (d, e) => { ((FrequencySpectrumChartControl)d)._xValuesDirty = true; OnSpectrumDataChanged(d, e); }));
    public bool XAxisIsRange { get => (bool) GetValue(XAxisIsRangeProperty); set => SetValue(XAxisIsRangeProperty, value); }

    public static readonly DependencyProperty AutoscaleYAxisProperty =
        DependencyProperty.Register(nameof(AutoscaleYAxis), typeof(bool), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(false, (d, e) =>
            {
                ((FrequencySpectrumChartControl)d)._yAxisLimits[0] = double.MaxValue;
                ((FrequencySpectrumChartControl)d)._yAxisLimits[1] = double.MinValue;
                ((FrequencySpectrumChartControl)d)._yAxisHistoricalLimits[0] = double.MaxValue;
                ((FrequencySpectrumChartControl)d)._yAxisHistoricalLimits[1] = double.MinValue;
                // Resetting the historical limits makes the fixed Y range start again from the
                // next data drawn.
                OnSpectrumDataChanged(d, e);
            }));
    public bool AutoscaleYAxis { get => (bool) GetValue(AutoscaleYAxisProperty); set => SetValue(AutoscaleYAxisProperty, value); }

    /// <summary>
    /// A forced update redraws even when Spectrum.Get reports no new data.
    /// </summary>
    private static void OnSpectrumDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((FrequencySpectrumChartControl)d).Update(true);
    }

    public static readonly DependencyProperty StartBinProperty =
        DependencyProperty.Register(nameof(StartBin), typeof(int), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(1, OnSpectrumDataChanged));
    public int StartBin { get => (int) GetValue(StartBinProperty); set => SetValue(StartBinProperty, value); }
    /// <summary>
    /// Bins are 1-based and StartX/EndX are 0-based indices; the defaults 1..2048 give 0..2047, the
    /// whole array.
    /// </summary>
    private int StartX => StartBin - 1;

    public static readonly DependencyProperty EndBinProperty =
        DependencyProperty.Register(nameof(EndBin), typeof(int), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(2048, OnSpectrumDataChanged));
    public int EndBin { get => (int) GetValue(EndBinProperty); set => SetValue(EndBinProperty, value); }
    private int EndX => EndBin - 1;

    public static readonly DependencyProperty ShowLaser1Property =
        DependencyProperty.Register(nameof(ShowLaser1), typeof(bool), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(true, OnSpectrumDataChanged));
    public bool ShowLaser1 { get => (bool) GetValue(ShowLaser1Property); set => SetValue(ShowLaser1Property, value); }
    
    public static readonly DependencyProperty ShowLaser2Property =
        DependencyProperty.Register(nameof(ShowLaser2), typeof(bool), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(true, OnSpectrumDataChanged));
    public bool ShowLaser2 { get => (bool) GetValue(ShowLaser2Property); set => SetValue(ShowLaser2Property, value); }

    public static readonly DependencyProperty GlobalAnnotationsProperty =
        DependencyProperty.Register(nameof(GlobalAnnotations), typeof(bool), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(true));
    /// <summary>
    /// Has no change callback, so a new value shows at the next redraw; it picks whole-array or
    /// window indices for the peak text.
    /// </summary>
    public bool GlobalAnnotations { get => (bool) GetValue(GlobalAnnotationsProperty); set => SetValue(GlobalAnnotationsProperty, value); }

    // following constants define the relationship between FFT bins, range (meters), cycles, and frequency (MHz) for shaft encoder spectra
    const double MetersPerBin = 0.009085;
    const double CyclesPerMeter = 3.44e+006;
    const double MHzPerMeter = 3.44;
    /// <summary>
    /// Equals MetersPerBin times MHzPerMeter: 0.009085 × 3.44 = 0.0312524.
    /// </summary>
    const double MHzPerBin = 0.0312524;

    public static readonly DependencyProperty MirrorOffsetProperty =
        DependencyProperty.Register(nameof(MirrorOffset), typeof(double), typeof(FrequencySpectrumChartControl),
            new PropertyMetadata(0.0, OnMirrorOffsetChanged));
    public double MirrorOffset { get => (double) GetValue(MirrorOffsetProperty); set => SetValue(MirrorOffsetProperty, value); }
    /// <summary>
    /// Only marks X values dirty, so the new offset appears at the next forced update or the next
    /// update with new data.
    /// </summary>
    private static void OnMirrorOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((FrequencySpectrumChartControl)d)._xValuesDirty = true;
    }

    public FrequencySpectrumChartControl()
    {
        InitializeComponent();

        // only execute when visible
        Loaded += (_, _) =>
            {
                // Messages and the timer run only while the control is loaded; Unloaded undoes
                // both.
                var messenger = Lib.Host.Services.GetService<IMessenger>();
                if (messenger is not null) messenger.RegisterAll(this);
                _timer.Start();
            };
        Unloaded += (_, _) =>
            {
                _timer.Stop();
                Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
            };
        SizeChanged += (_, _) =>
        {
            Update(true);
        };

        // setup basic plot elements that won't change between updates
        Plot.XLabel("Point Number");
        Plot.Axes.Left.Label.Text = "Quality (dB)";
        // Draws labels and axes before any data has arrived.
        Update(true);
        // Timer ticks poll for data; Update(false) redraws only when Get reports something new.
        _timer.Tick += (_, _) => Update(false);
        _timer.Interval = TimeSpan.FromMilliseconds(250);
    }

    ScottPlot.Plot Plot => Chart.Plot;

    private void Update(bool forceUpdate)
    {
        try
        {
            bool updated = Spectrum.Get(_spectrum, ref _lastUpdate);
            if (!updated && !forceUpdate) return;

            UpdateXValues();

            // Cleared on every redraw so the signal plottables don't build up.
            Plot.Clear();

            Plot.AdjustColorsForTheme();

            // update axis labels for units
            Plot.Axes.Bottom.Label.Text = XAxisIsRange ? $"Range ({UnitsHelper.LinearAbbrev})" : "Frequency (MHz)";

            if (ShowLaser1)
            {
                // Must run before AddPeakAnnotation, which reads the index arrays it fills.
                UpdateLimits(0);
                var plot = Plot.Add.SignalXY(_xValues, _spectrum[0]);
                plot.Color = _colorLaser1;
                plot.LegendText = "Laser A";
                AddPeakAnnotation(Laser1Text, "Laser A", 0);
            }
            Laser1Text.Visibility = ShowLaser1 ? Visibility.Visible : Visibility.Collapsed;

            if (ShowLaser2)
            {
                // With both lasers shown, Laser B's visible limits are merged with Laser A's in the
                // shared Y-limit arrays before the axis is set.
                UpdateLimits(1);
                var plot = Plot.Add.SignalXY(_xValues, _spectrum[1]);
                plot.Color = _colorLaser2;
                plot.LegendText = "Laser B";
                AddPeakAnnotation(Laser2Text, "Laser B", 1);
            }
            Laser2Text.Visibility = ShowLaser2 ? Visibility.Visible : Visibility.Collapsed;

            // update axis limits
            var yLimits = BufferedYLimits(AutoscaleYAxis ? _yAxisVisibleLimits : _yAxisHistoricalLimits);
            Plot.Axes.SetLimitsY(yLimits[0], yLimits[1]);
            // In frequency mode the defaults give 0 to 2047 × 0.0312524 ≈ 63.97 MHz.
            Plot.Axes.SetLimitsX(_xValues[StartX], _xValues[EndX]);

            // show legend and update plot
            Plot.ShowLegend();
            Chart.Refresh();
        }
        catch (Exception ex)
        {
            // Errors are logged and swallowed, so later timer ticks keep updating.
            ExceptionHelper.Dismiss(ex, "Dismissing Exception", LogLevel.ErrorException);
        }
    }

    private void UpdateXValues()
    {
        if (!_xValuesDirty) return;

        // In frequency mode, index 100 maps to 100 × 0.0312524 = 3.12524 MHz; in range mode, bins
        // are scaled to user units and then shifted by the mirror offset.
        var factor = XAxisIsRange ? MetersPerBin * UnitsHelper.LinearToUserFactor: MHzPerBin;
        var offset = XAxisIsRange ? -MirrorOffset : 0;

        for (int i = 0; i < _xValues.Length; i++)
            _xValues[i] = i * factor + offset;

        _xValuesDirty = false;
    }

    /// <summary>
    /// Pads the range by 10% on each side. For example, 10..60 gives a buffer of 50 and limits of
    /// 5..65, while a flat 30..30 becomes 29..31. Untouched sentinels give MinValue − MaxValue,
    /// which overflows to −Infinity and falls back to −1..1.
    /// </summary>
    private static double[] BufferedYLimits(double [] yLimits)
    {
        var buffer = yLimits[1] - yLimits[0];
        return double.IsFinite(buffer) 
            ? (buffer < 1E-8) 
                ? [yLimits[0] - 1.0, yLimits[0] + 1.0] 
                : [yLimits[0] - 0.1 * buffer, yLimits[1] + 0.1 * buffer] 
            : [-1.0, 1.0];
    }

    /// <summary>
    /// Find the minimum and maximum Y-values within the start/end bins
    /// </summary>
    private void UpdateLimits(int spectrumId)
    {
        var spec = _spectrum[spectrumId];

        // An all-zero spectrum leaves the previous indices and limits untouched.
        if (spec.All(val => val == 0.0)) return;

        // Seeds the full-array search at index 0 and the window search at StartX; strict < and >
        // keep the earliest index on ties.
        _idxLimits[spectrumId,0] = 0;
        _idxLimits[spectrumId,1] = 0;

        _idxLimitsVisible[spectrumId,0] = StartX;
        _idxLimitsVisible[spectrumId,1] = StartX;

        // The three loops split the array at the window edges so only the middle loop updates the
        // window indices.
        for (int i = 0; i < StartX; i++)
        {
            _idxLimits[spectrumId,0] = spec[i] < spec[_idxLimits[spectrumId,0]] ? i : _idxLimits[spectrumId,0];
            _idxLimits[spectrumId,1] = spec[i] > spec[_idxLimits[spectrumId,1]] ? i : _idxLimits[spectrumId,1];
        }
        for (int i = StartX; i <= EndX; i++)
        {
            _idxLimits[spectrumId,0] = spec[i] < spec[_idxLimits[spectrumId,0]] ? i : _idxLimits[spectrumId,0];
            _idxLimits[spectrumId,1] = spec[i] > spec[_idxLimits[spectrumId,1]] ? i : _idxLimits[spectrumId,1];

            _idxLimitsVisible[spectrumId,0] = spec[i] < spec[_idxLimitsVisible[spectrumId,0]] ? i : _idxLimitsVisible[spectrumId,0];
            _idxLimitsVisible[spectrumId,1] = spec[i] > spec[_idxLimitsVisible[spectrumId,1]] ? i : _idxLimitsVisible[spectrumId,1];
        }
        for (int i = EndX + 1; i < spec.Length; i++)
        {
            _idxLimits[spectrumId,0] = spec[i] < spec[_idxLimits[spectrumId,0]] ? i : _idxLimits[spectrumId,0];
            _idxLimits[spectrumId,1] = spec[i] > spec[_idxLimits[spectrumId,1]] ? i : _idxLimits[spectrumId,1];
        }

        // Overwritten per laser, so after a two-laser update this holds Laser B's full-array
        // extremes.
        _yAxisLimits[0] = spec[ _idxLimits[spectrumId,0]];
        _yAxisLimits[1] = spec[ _idxLimits[spectrumId,1]];

        _yAxisVisibleLimits[0] = spec[_idxLimitsVisible[spectrumId,0]];
        _yAxisVisibleLimits[1] = spec[_idxLimitsVisible[spectrumId,1]];
        // The window limits were just overwritten with Laser B's values, so they are merged with
        // Laser A's indices from earlier in the same Update.
        if (spectrumId == 1 && ShowLaser1)
        {
            _yAxisVisibleLimits[0] = Math.Min(_yAxisVisibleLimits[0], _spectrum[0][_idxLimitsVisible[0,0]]);
            _yAxisVisibleLimits[1] = Math.Max(_yAxisVisibleLimits[1], _spectrum[0][_idxLimitsVisible[0,1]]);
        }

        // Folds the full-array extremes into the running limits, not just the window.
        _yAxisHistoricalLimits[0] = Math.Min(_yAxisHistoricalLimits[0], _yAxisLimits[0]);
        _yAxisHistoricalLimits[1] = Math.Max(_yAxisHistoricalLimits[1], _yAxisLimits[1]);
    }
    

    private void AddPeakAnnotation(TextBlock text, string title, int spectrumId)
    {
        string xValue;
        var idxLimits = GlobalAnnotations ? _idxLimits : _idxLimitsVisible;

        if (XAxisIsRange)
        {
            // Rounds to 0.01 in meters before converting. For example, index 500 with no offset
            // gives 4.5425 m, which rounds to 4.54 and is then scaled to user units.
            var value = Math.Round((idxLimits[spectrumId,1] * MetersPerBin - MirrorOffset) * 100) / 100 * UnitsHelper.LinearToUserFactor;
            // Micron shows two decimals, Inch one, and any other unit none.
            var format = Context.Instance.ApplicationSettings.Units.LinearUnits switch
            {
                Common11.Settings.Config.LinearUnit.Micron => "F2",
                Common11.Settings.Config.LinearUnit.Inch => "F1",
                _ => "F0"
            };
            xValue = $"~{value.ToString(format)} {UnitsHelper.LinearAbbrev}";
        }
        else
        {
            var value = idxLimits[spectrumId,1] * MHzPerBin;
            xValue = $"{value:F2} MHz";
        }

        // Shows the peak value only when the last-processed full-array maximum is at most 255;
        // otherwise it shows "??".
        var strVal = _yAxisLimits[1] <= 255 ? $"{_spectrum[spectrumId][idxLimits[spectrumId,1]]:F2}" : "??";
        text.Text = $"{title} Peak\n{strVal} dB\n{xValue}";
    }

    public void Receive(UnitsChangedMessage message)
    {
        // any time the units change, the chart needs to be completely refreshed
        if (message.Unit != Common11.Settings.Config.UnitType.Linear)
            return;

        _xValuesDirty = true;
        Update(true);
    }
}
