/*
 * Draws motion-profile data from a MotionProfileDataViewModel as a ScottPlot chart with a left and
 * a right Y axis. A 250 ms timer polls the view model's UpdateCounter and rebuilds the plot only
 * when the counter has changed. A UnitsChangedMessage for angular units also forces a rebuild.
 * Update clears the plot and locks the view model's LockObj. It then calls PrepXSeries to build
 * the shared X values, and PlotSeries once for each enabled series. Streamed data is drawn against
 * sample numbers and trimmed to a window; other data is drawn by index.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Messages;
using ScottPlot;
using System;
using System.Collections.Generic;
using System.Linq;
using WinRT;
using Colors = Microsoft.UI.Colors;
using UnitType = AlbeNex.LR.Common11.Settings.Config.UnitType;

namespace AlbeNex.LR.ToolkitUI11.Controls;

public sealed partial class MotionProfileDataChartControl : UserControl,
    IRecipient<UnitsChangedMessage>
{
    /// <summary>
    /// Indexes into the per-axis lists Command, Actual, Err, Velocity and Drive of the view model.
    /// </summary>
    public const int AzAxis = 0;
    public const int ElAxis = 1;
    public const int FsAxis = 2;


    /// <summary>
    /// Null when DataContext is not this view model type; the timer then skips, and Update only
    /// clears and refreshes the chart.
    /// </summary>
    internal MotionProfileDataViewModel? ViewModel => DataContext as MotionProfileDataViewModel;

    private readonly Microsoft.UI.Xaml.DispatcherTimer _timer = new()
    {
        Interval = TimeSpan.FromMilliseconds(250)
    };

    /// <summary>
    /// Counter value last drawn; -1 makes the first tick with a view model draw, unless
    /// UpdateCounter itself is -1.
    /// </summary>
    int _lastUpdateCount = -1;

    public MotionProfileDataChartControl()
    {
        InitializeComponent();

        // Messenger registration follows Loaded and Unloaded, so the control receives no unit
        // messages after it is unloaded; the timer stops with it and restarts on load.
        Loaded += (_, _) =>
        {
            Host.Services.GetService<IMessenger>()?.RegisterAll(this);
            _timer.Start();
        };

        Unloaded += (_, _) =>
        {
            Host.Services.GetService<IMessenger>()?.UnregisterAll(this);
            _timer.Stop();
        };
        
        SizeChanged += OnSizeChanged;
        _timer.Tick += OnTimer;
        _timer.Start();
    }

    /// <summary>
    /// Redraws only when the view model's counter has moved since the last draw, so a tick with no
    /// new data costs only a comparison. The counter is stored after Update, so if Update throws,
    /// the next tick tries again.
    /// </summary>
    private void OnTimer(object sender, object e)
    {
        if (ViewModel == null)
            return;
        int count = ViewModel.UpdateCounter;
        if (count == _lastUpdateCount)
            return;
        Update();
        _lastUpdateCount = count;
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Re-renders the existing plot at the new size; the series are not rebuilt.
        Chart.Refresh();
    }

    ScottPlot.Plot Plot => Chart.Plot;

    public void Update()
    {
        // Each Update rebuilds every series from scratch; Clear drops the previous ones so they do
        // not pile up.
        Plot.Clear();
        Plot.AdjustColorsForTheme();
      
        if (ViewModel != null)
            lock (ViewModel.LockObj)
            {
                // Labels are reset so an axis left without series shows no unit. PlotSeries sets
                // the label of each axis it uses, and the last series drawn on an axis decides its
                // text.
                Plot.Axes.Left.Label.Text = "";
                Plot.Axes.Right.Label.Text = "";
                if (ViewModel.HasData)
                {  
                    // Must run before any PlotSeries call, because streamed series are drawn
                    // against _x.
                    PrepXSeries();
                
                    // Each flag adds its series to one axis, so a series appears twice when both
                    // its Axis1 and Axis2 flags are set; Command and Actual share one flag.
                    if (ViewModel.Axis1Az)
                    {
                        PlotSeries(ViewModel.Command[AzAxis], "Az Command", Plot.Axes.Left, SeriesUnit.Angle);
                        PlotSeries(ViewModel.Actual[AzAxis], "Az Actual", Plot.Axes.Left, SeriesUnit.Angle);
                    }

                    if (ViewModel.Axis1El)
                    {
                        PlotSeries(ViewModel.Command[ElAxis], "El Command", Plot.Axes.Left, SeriesUnit.Angle);
                        PlotSeries(ViewModel.Actual[ElAxis], "El Actual", Plot.Axes.Left, SeriesUnit.Angle);
                    }

                    if (ViewModel.Axis1Fs)
                    {
                        PlotSeries(ViewModel.Command[FsAxis], "Fs Command", Plot.Axes.Left, SeriesUnit.Count);
                        PlotSeries(ViewModel.Actual[FsAxis], "FS Actual", Plot.Axes.Left, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis1AzErr)
                    {
                        // Error series are labelled in counts.
                        PlotSeries(ViewModel.Err[AzAxis], "Az Err", Plot.Axes.Left, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis1ElErr)
                    {
                        PlotSeries(ViewModel.Err[ElAxis], "El Err", Plot.Axes.Left, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis1FsErr)
                    {
                        PlotSeries(ViewModel.Err[FsAxis], "FS Err", Plot.Axes.Left, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis1AzVel)
                    {
                        PlotSeries(ViewModel.Velocity[AzAxis], "Az Vel", Plot.Axes.Left, SeriesUnit.AngularVelocity);
                    }

                    if (ViewModel.Axis1ElVel)
                    {
                        PlotSeries(ViewModel.Velocity[ElAxis], "El Vel", Plot.Axes.Left, SeriesUnit.AngularVelocity);
                    }

                    if (ViewModel.Axis1FsVel)
                    {
                        PlotSeries(ViewModel.Velocity[FsAxis], "Fs Vel", Plot.Axes.Left, SeriesUnit.CountVelocity);
                    }

                    if (ViewModel.Axis1AzDrive)
                    {
                        // Drive uses SeriesUnit.None, which UnitsToStr also labels as counts.
                        PlotSeries(ViewModel.Drive[AzAxis], "Az Drive", Plot.Axes.Left, SeriesUnit.None);
                    }

                    if (ViewModel.Axis1ElDrive)
                    {
                        PlotSeries(ViewModel.Drive[ElAxis], "El Drive", Plot.Axes.Left, SeriesUnit.None);
                    }

                    if (ViewModel.Axis1FsDrive)
                    {
                        PlotSeries(ViewModel.Drive[FsAxis], "Fs Drive", Plot.Axes.Left, SeriesUnit.None);
                    }

                    if (ViewModel.Axis2Az)
                    {
                        PlotSeries(ViewModel.Command[AzAxis], "Az Command", Plot.Axes.Right, SeriesUnit.Angle);
                        PlotSeries(ViewModel.Actual[AzAxis], "Az Actual", Plot.Axes.Right, SeriesUnit.Angle);
                    }

                    if (ViewModel.Axis2El)
                    {
                        PlotSeries(ViewModel.Command[ElAxis], "El Command", Plot.Axes.Right, SeriesUnit.Angle);
                        PlotSeries(ViewModel.Actual[ElAxis], "El Actual", Plot.Axes.Right, SeriesUnit.Angle);
                    }

                    if (ViewModel.Axis2Fs)
                    {
                        PlotSeries(ViewModel.Command[FsAxis], "Fs Command", Plot.Axes.Right, SeriesUnit.Count);
                        PlotSeries(ViewModel.Actual[FsAxis], "FS Actual", Plot.Axes.Right, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis2AzErr)
                    {
                        PlotSeries(ViewModel.Err[AzAxis], "Az Err", Plot.Axes.Right, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis2ElErr)
                    {
                        PlotSeries(ViewModel.Err[ElAxis], "El Err", Plot.Axes.Right, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis2FsErr)
                    {
                        PlotSeries(ViewModel.Err[FsAxis], "FS Err", Plot.Axes.Right, SeriesUnit.Count);
                    }

                    if (ViewModel.Axis2AzVel)
                    {
                        PlotSeries(ViewModel.Velocity[AzAxis], "Az Vel", Plot.Axes.Right, SeriesUnit.AngularVelocity);
                    }

                    if (ViewModel.Axis2ElVel)
                    {
                        PlotSeries(ViewModel.Velocity[ElAxis], "El Vel", Plot.Axes.Right, SeriesUnit.AngularVelocity);
                    }

                    if (ViewModel.Axis2FsVel)
                    {
                        PlotSeries(ViewModel.Velocity[FsAxis], "Fs Vel", Plot.Axes.Right, SeriesUnit.CountVelocity);
                    }

                    if (ViewModel.Axis2AzDrive)
                    {
                        PlotSeries(ViewModel.Drive[AzAxis], "Az Drive", Plot.Axes.Right, SeriesUnit.None);
                    }

                    if (ViewModel.Axis2ElDrive)
                    {
                        PlotSeries(ViewModel.Drive[ElAxis], "El Drive", Plot.Axes.Right, SeriesUnit.None);
                    }

                    if (ViewModel.Axis2FsDrive)
                    {
                        PlotSeries(ViewModel.Drive[FsAxis], "Fs Drive", Plot.Axes.Right, SeriesUnit.None);
                    }
                    
                    Plot.ShowLegend();
                    // Y ranges are fitted only after all series are added, so each axis covers
                    // every series on it.
                    Plot.Axes.AutoScaleY(Plot.Axes.Right);
                    Plot.Axes.AutoScaleY(Plot.Axes.Left);
                }
            }

        // Runs even with no view model or no data, so the cleared chart is shown.
        Chart.Refresh();
    }
    /// <summary>
    /// Maps a unit to axis and legend text; angular text uses the current abbreviation from
    /// UnitsHelper, which is why an angular unit change triggers a redraw.
    /// </summary>
    private string UnitsToStr(SeriesUnit unit)
    {
        return unit switch
        {
            SeriesUnit.Count => "counts",
            SeriesUnit.Angle => UnitsHelper.AngularAbbrev,
            SeriesUnit.AngularVelocity => UnitsHelper.AngularAbbrev + "/sec",
            SeriesUnit.CountVelocity => "counts/sec",
            SeriesUnit.None => "counts",
            _ => ""
        };
    }

    /// <summary>
    /// Only these units hold angles and are passed through AngularToUser before plotting.
    /// </summary>
    private static bool IsAngularUnit(SeriesUnit unit)
    {
        return unit is SeriesUnit.Angle or SeriesUnit.AngularVelocity;
    }

    /// <summary>
    /// Adds series v on the given Y axis with legend text such as "Az Actual (counts)". When
    /// TotalStreamCount is not zero, it keeps only the newest points and plots them against _x:
    /// MaxStreamingView of them in streaming mode, MaxStreamingBuffer otherwise. Otherwise it plots
    /// the whole list against its indices.
    /// </summary>
    private void PlotSeries(
           List<double> v,
           string name,
           IYAxis axis,
           SeriesUnit unit)
    {
        string units = UnitsToStr(unit);
        if (ViewModel!.TotalStreamCount != 0)
        {
            List<double> c;
            if (ViewModel!.IsStreamingModeOn)
            {
                // TakeLast with at most v.Count points keeps the newest samples; conversion to
                // user angular units happens after trimming, so only the kept points are
                // converted.
                c = (IsAngularUnit(unit) ? v.TakeLast(Math.Min(v.Count,MotionProfileDataViewModel.MaxStreamingView)).AngularToUser() : v.TakeLast(Math.Min(v.Count, MotionProfileDataViewModel.MaxStreamingView))).ToList();
            }
            else
            {
                c = (IsAngularUnit(unit) ? v.TakeLast(Math.Min(v.Count, MotionProfileDataViewModel.MaxStreamingBuffer)).AngularToUser() : v.TakeLast(Math.Min(v.Count, MotionProfileDataViewModel.MaxStreamingBuffer))).ToList();
            }
            // _x comes from PrepXSeries, sized from Actual[0], and pairs with c by position.
            var sp = Plot.Add.SignalXY(_x, c.ToArray());
            sp.Axes.YAxis = axis;
            sp.LegendText = name+" ("+ units+")";
            // The visible X range shows at most MaxStreamingView samples plus 100 units of margin
            // on the right. For example, with 3000 X values and a view of 1000, start is 2000 and
            // the range runs from _x[2000] to _x[2999] + 100.
            int start = Math.Max(0,_x.Length-MotionProfileDataViewModel.MaxStreamingView);
            Plot.Axes.SetLimitsX(_x[start], _x.Last() + 100);
           
        }
        else
        {
            // Non-streamed data keeps its full length; angular lists become a converted new list,
            // and other lists are passed as they are.
            var signal = Plot.Add.Signal(IsAngularUnit(unit) ? v.AngularToUser().ToList() : v);
            signal.LegendText = name + " (" + units + ")";
            Plot.Axes.AutoScaleX();
            signal.Axes.YAxis = axis;
            
        }
        axis.Label.Text = units;
    }

    /// <summary>
    /// X values for streamed series, shared by every series in one Update and kept across Updates
    /// while they still match.
    /// </summary>
    double[] _x = [];

    /// <summary>
    /// Builds X as consecutive sample numbers ending at TotalStreamCount - 1. For example,
    /// TotalStreamCount 1200 with n 1000 gives start 200 and X values 200 to 1199.
    /// </summary>
    void PrepXSeries()
    {
        if (ViewModel!.TotalStreamCount == 0)
        {
            _x = [];
            return;
        }
            

        // n follows the first axis's Actual list, capped at the same limit PlotSeries uses for the
        // current mode, so _x matches the trimmed series length.
        int n = Math.Min(ViewModel!.Actual[0].Count, ViewModel!.IsStreamingModeOn?MotionProfileDataViewModel.MaxStreamingView:MotionProfileDataViewModel.MaxStreamingBuffer);
        // Skips the rebuild when the length and first value already match, meaning no new samples
        // arrived; ApproxEq compares the stored double against the integer start.
        if (_x.Length == n && _x[0].ApproxEq(ViewModel!.TotalStreamCount - n))
            return;
        _x = new double[n];
        int start = ViewModel!.TotalStreamCount - n;
        for (int i = 0; i < n; i++)
            _x[i] = start + i;
        
    }

    

    /// <summary>
    /// Only angular unit changes matter, since only angle and angular velocity series are converted
    /// and labelled in user units.
    /// </summary>
    public void Receive(UnitsChangedMessage message)
    {
        if (message.Unit != UnitType.Angular)
            return;
        this.Update();
    }

    /// <summary>
    /// Chooses each series' label text and whether its values are converted to user angular units.
    /// </summary>
    private enum SeriesUnit
    {
        None = 0,
        Angle = 1,
        AngularVelocity = 2,
        Count = 3,
        CountVelocity = 4
    }
}
