/*
 * Holds the latest two 2048-bin spectra taken from telemetry and keeps the frequency spectrum
 * page's display settings. Telemetry arrives through Controller_OnTelemetryData into
 * SpectrumInfo.Set, and the view reads it back through Get. SpectrumInfo's lock guards the buffers
 * and the update time that Set writes and Get reads. The view model subscribes on navigation and
 * again when the device goes from Connecting to Ready. It reads the mirror offset from desktop
 * settings and then derives the initial bin window from it.
 */
using System;
using System.Linq;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using WinRT;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.UI11.Utils;

namespace AlbeNex.LR.UI11.ViewModels;

/// <summary>
/// Two fixed-size buffers, one per laser, are reused for every update. Set and Get both run under
/// _lock, so a reader never sees a half-copied spectrum.
/// </summary>
internal class SpectrumInfo
{
    public const int SpectrumSize = 2048;

    private readonly object _lock = new object();
    private readonly double[] _spectrum1 = new double[SpectrumSize];
    private readonly double[] _spectrum2 = new double[SpectrumSize];

    private DateTime _lastUpdateTime = DateTime.MinValue;

    /// <summary>
    /// Only entries from the "spectrum_capture" node are used. Each laser's buffer is overwritten
    /// only when its entry holds a doubles value of exactly SpectrumSize items. A missing, wrongly
    /// typed or wrongly sized entry leaves that buffer's previous contents in place.
    /// </summary>
    public void Set(AlbeNex.LR.Grpc.TelemetryData telemetryData)
    {
        if (telemetryData.NodeName != "spectrum_capture")
            return;
        lock (_lock)
        {
            var kv1 = telemetryData.Entries.FirstOrDefault(kd => kd.Key == "laser_a_snr");
            // The key comparison separates a real match from the default value that FirstOrDefault
            // returns when no entry has this key.
            if (kv1.Key == "laser_a_snr")
            {
                var e = kv1.Value;
                if (e != null && e.ValueCase == AlbeNex.LR.Grpc.TelemetryEntry.ValueOneofCase.DoublesVal)
                {
                    var doublesVal = e.DoublesVal;
                    if (doublesVal != null)
                    {
                        var list = doublesVal.Array;
                        if (list != null && list.Count == SpectrumSize)
                            kv1.Value.DoublesVal.Array.CopyTo(_spectrum1, 0);
                    }
                }
            }

            var kv2 = telemetryData.Entries.FirstOrDefault(kd => kd.Key == "laser_b_snr");
            if (kv2.Key == "laser_b_snr")
            {
                var e = kv2.Value;
                if (e != null && e.ValueCase == AlbeNex.LR.Grpc.TelemetryEntry.ValueOneofCase.DoublesVal)
                {
                    var doublesVal = e.DoublesVal;
                    if (doublesVal != null)
                    {
                        var list = doublesVal.Array;
                        if (list != null && list.Count == SpectrumSize)
                            kv2.Value.DoublesVal.Array.CopyTo(_spectrum2, 0);
                    }
                }
            }

            // This is stamped for every spectrum_capture message, even if neither buffer was
            // replaced.
            _lastUpdateTime = DateTime.Now;
        }
    }

    /// <summary>
    /// The caller passes the time it last read; nothing is copied and false is returned unless Set
    /// has run since. Before any Set, _lastUpdateTime is MinValue, so a caller starting from
    /// MinValue gets false. Both rows of spectrum need at least SpectrumSize elements.
    /// </summary>
    public bool Get(double[][] spectrum, ref DateTime lastUpdateTime)
    {
        lock (_lock)
        {
            if (_lastUpdateTime <= lastUpdateTime)
                return false;

            _spectrum1.CopyTo(spectrum[0].AsSpan(0, SpectrumSize));
            _spectrum2.CopyTo(spectrum[1].AsSpan(0, SpectrumSize));
            lastUpdateTime = _lastUpdateTime;
            return true;
        }
    }

    /// <summary>
    /// Copies both buffers unconditionally, ignoring the update time.
    /// </summary>
    public bool Get(double[][] spectrum)
    {
        lock (_lock)
        {
            _spectrum1.CopyTo(spectrum[0].AsSpan(0, SpectrumSize));
            _spectrum2.CopyTo(spectrum[1].AsSpan(0, SpectrumSize));
            return true;
        }
    }
}

internal partial class FrequencySpectrumPageViewModel : ControllerViewModel, INavigationAware
{
    const double MetersPerBin = 0.009085;

    const string MirrorOffsetPath = "DesktopSettings/Compensation/Range Model/Mirror Offset";

    public SpectrumInfo Spectrum { get; } = new();

    /// <summary>
    /// When true, the next InitRanges overwrites StartBin and EndBin; ResetWindow sets it again to
    /// restore the default window.
    /// </summary>
    private bool _firstInit = true;

    [ObservableProperty]
    private int _startBin = 1;

    [ObservableProperty]
    private int _endBin = SpectrumInfo.SpectrumSize;

    [ObservableProperty]
    private bool _showLaser1 = true;

    [ObservableProperty]
    private bool _showLaser2 = true;

    [ObservableProperty]
    private bool _xAxisIsRange = true;

    [ObservableProperty]
    private bool _autoscaleYAxis;

    [ObservableProperty]
    private double _mirrorOffset;

    [ObservableProperty]
    private bool _globalAnnotations = true;

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();

        Controller.OnTelemetryData += Controller_OnTelemetryData;
        Controller.DesktopSettings.ConfigEntryChanged += DesktopSettings_ConfigEntryChanged;

        // The offset is read first, because InitRanges computes the bins from it.
        UpdateMirrorOffset();
        InitRanges();
    }

    public void OnNavigatedFrom()
    {
        Controller.DesktopSettings.ConfigEntryChanged -= DesktopSettings_ConfigEntryChanged;
        Controller.OnTelemetryData -= Controller_OnTelemetryData;

        OnDeactivated();
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        if (oldState == DeviceState.Connecting && newState == DeviceState.Ready)
        {
            Controller.OnTelemetryData += Controller_OnTelemetryData;

            UpdateMirrorOffset();
            InitRanges();
        }
    }

    [RelayCommand]
    private void ResetWindow()
    {
        _firstInit = true;
        InitRanges();
    }

    private void InitRanges()
    {
        if (_firstInit)
        {
            // The window spans 0.5 m to 10 m past the mirror offset, truncated to whole bins. With
            // offset 0: 0.5 / 0.009085 = 55.03 gives 55, and 10 / 0.009085 = 1100.7 gives 1100.
            StartBin = (int)((0.5 + MirrorOffset) / MetersPerBin);
            EndBin = (int)((10 + MirrorOffset) / MetersPerBin);
            _firstInit = false;
        }
    }

    private void Controller_OnTelemetryData(object? sender, AlbeNex.LR.Common11.Utils.DataEventArgs<AlbeNex.LR.Grpc.TelemetryData> e)
    {
        try
        {
            // A failure here is logged as a warning instead of propagating back to the code
            // raising the telemetry event.
            Spectrum.Set(e.Data);
        }
        catch (Exception ex)
        {
            ExceptionHelper.Dismiss(ex, "Error setting FFT from telemetry stream", AlbeNex.LR.Common11.LogLevel.WARN);
        }
    }

    private void DesktopSettings_ConfigEntryChanged(object? sender, AlbeNex.LR.Common11.Settings.Config.ConfigEntryChangedEventArgs e)
    {
        // MirrorOffset is observable, so the update runs on the UI queue; without a queue the
        // change is dropped.
        if (DispatcherQueue == null) return;

        DispatcherQueue.TryRunOrEnqueue(() =>
        {
            try
            {
                if (e.Path == MirrorOffsetPath)
                    UpdateMirrorOffset();
            }
            catch (Exception ex)
            {
                ExceptionHelper.Dismiss(ex, "Error reading mirror offset from configuration for FFT", AlbeNex.LR.Common11.LogLevel.WARN);
            }
        });
    }

    private void UpdateMirrorOffset()
    {
        // Falls back to 0 when there are no desktop settings.
        MirrorOffset = Controller.DesktopSettings != null
            ? Controller.DesktopSettings.Root.GetValue<double>(MirrorOffsetPath)
            : 0;
    }
}
