/*
 * Holds one accuracy test's settings, run status, result text and live plot data as bindable
 * properties generated by the MVVM toolkit. Display flags and progress values are computed on read
 * from Status, IsRunningAll, CurrentStep and the line counts. The partial change hooks raise
 * notifications for those computed values so bound views refresh. Plot points sit in two parallel
 * lists; adding or replacing points fires PlotDataUpdated, while clearing them stays silent. The
 * run and cancel commands are settable properties assigned from outside.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

internal partial class AccuracyTestInfo : ObservableObject
{
    // ------------------------------------------------------------------ //
    // Config                                                               //
    // ------------------------------------------------------------------ //

    [ObservableProperty] private string _testName = string.Empty;
    [ObservableProperty] private AccuracyMotionType _motionType;
    /// <summary>
    /// With the defaults, TotalSteps is 100 × 6 = 600.
    /// </summary>
    [ObservableProperty] private int _measPerLine = 100;
    [ObservableProperty] private int _linesToMeas = 6;
    /// <summary>
    /// Does not enter TotalSteps; only MeasPerLine and LinesToMeas do.
    /// </summary>
    [ObservableProperty] private int _linesPerDisk = 18_000;

    // ------------------------------------------------------------------ //
    // Status                                                               //
    // ------------------------------------------------------------------ //

    [ObservableProperty] private TestStatus _status;
    /// <summary>
    /// Compared against TotalSteps to build StepDisplay and ProgressPercent.
    /// </summary>
    [ObservableProperty] private int _currentStep;
    [ObservableProperty] private bool _isRunningAll;

    // ------------------------------------------------------------------ //
    // Result stats (display strings)                                      //
    // ------------------------------------------------------------------ //

    [ObservableProperty] private string _maxErrorDisplay = "—";
    /// <summary>
    /// The dash stands in until a result string is written.
    /// </summary>
    [ObservableProperty] private string _rmsErrorDisplay = "—";

    /// <summary>Filename of the last written CSV (just the name, not full path).</summary>
    [ObservableProperty] private string _csvFileName = string.Empty;

    /// <summary>
    /// Fractional progress within the current line — 0.0 to 1.0.
    /// </summary>
    [ObservableProperty] private double _stepProgress;

    // ------------------------------------------------------------------ //
    // Live plot data                                                       //
    // ------------------------------------------------------------------ //

    /// <summary>Angle from start in arcseconds.</summary>
    public List<double> PlotAngles { get; } = new();
    /// <summary>
    /// Parallel to PlotAngles, so index i of both lists forms one point.
    /// </summary>
    public List<double> PlotErrors { get; } = new();

    /// <summary>Fires after plot data has been added or replaced.</summary>
    public event Action? PlotDataUpdated;

    /// <summary>Adds one point and notifies the plot.</summary>
    public void AddPlotPoint(double angleArcsec, double errorArcsec)
    {
        PlotAngles.Add(angleArcsec);
        PlotErrors.Add(errorArcsec);
        // Fires only after both lists have grown, so handlers always see them at equal length.
        PlotDataUpdated?.Invoke();
    }

    /// <summary>Replaces all points with the given set and notifies the plot once.</summary>
    public void SetPlotData(IReadOnlyList<double> anglesArcsec, IReadOnlyList<double> errorsArcsec)
    {
        PlotAngles.Clear();
        PlotAngles.AddRange(anglesArcsec);
        PlotErrors.Clear();
        PlotErrors.AddRange(errorsArcsec);
        // Raised once, after both lists are replaced, so a handler never sees new angles paired
        // with old errors.
        PlotDataUpdated?.Invoke();
    }

    /// <summary>Clears all plot data without triggering a plot refresh.</summary>
    public void ClearPlotData()
    {
        // No event is raised here, so the plot redraws only on a later AddPlotPoint or SetPlotData
        // call.
        PlotAngles.Clear();
        PlotErrors.Clear();
    }

    // ------------------------------------------------------------------ //
    // Commands                                                             //
    // ------------------------------------------------------------------ //

    [ObservableProperty] private IAsyncRelayCommand? _runCommand;
    /// <summary>
    /// Both commands stay null until another part of the program assigns them.
    /// </summary>
    [ObservableProperty] private IRelayCommand? _runCancelCommand;

    // ------------------------------------------------------------------ //
    // Derived display properties                                           //
    // ------------------------------------------------------------------ //

    public int TotalSteps => LinesToMeas * MeasPerLine;

    /// <summary>
    /// Executing is the only status that counts as running.
    /// </summary>
    public bool IsExecuting    => Status == TestStatus.Executing;
    /// <summary>
    /// These three end states all show results, including the two error outcomes.
    /// </summary>
    public bool HasResults     => Status is TestStatus.Complete
                                          or TestStatus.TestError
                                          or TestStatus.MaxError;
    public bool ShowStats      => IsExecuting || HasResults;
    /// <summary>
    /// Hidden during a run-all sequence, so a single test can't be stopped while that sequence
    /// runs.
    /// </summary>
    public bool ShowStopButton => IsExecuting && !IsRunningAll;
    public bool IsLocked       => IsExecuting || IsRunningAll;

    public string StepDisplay    => $"{CurrentStep} / {TotalSteps}";
    /// <summary>
    /// For example, step 150 of 600 gives 25.0. When TotalSteps is 0 or negative, the result is 0
    /// instead of dividing by it.
    /// </summary>
    public double ProgressPercent =>
        TotalSteps > 0 ? 100.0 * CurrentStep / TotalSteps : 0;

    // ------------------------------------------------------------------ //
    // Notify derived properties when base properties change                //
    // ------------------------------------------------------------------ //

    partial void OnMeasPerLineChanged(int value)   => OnPropertyChanged(nameof(TotalSteps));
    /// <summary>
    /// These computed properties don't notify on their own, so each base property's hook must raise
    /// the ones that read it.
    /// </summary>
    partial void OnLinesToMeasChanged(int value)   => OnPropertyChanged(nameof(TotalSteps));

    /// <summary>
    /// Raises every flag that reads Status, plus ProgressPercent.
    /// </summary>
    partial void OnStatusChanged(TestStatus value)
    {
        OnPropertyChanged(nameof(IsExecuting));
        OnPropertyChanged(nameof(HasResults));
        OnPropertyChanged(nameof(ShowStats));
        OnPropertyChanged(nameof(ShowStopButton));
        OnPropertyChanged(nameof(IsLocked));
        OnPropertyChanged(nameof(ProgressPercent));
    }

    /// <summary>
    /// Each step change moves both the counter text and the percentage.
    /// </summary>
    partial void OnCurrentStepChanged(int value)
    {
        OnPropertyChanged(nameof(StepDisplay));
        OnPropertyChanged(nameof(ProgressPercent));
    }

    /// <summary>
    /// IsRunningAll feeds only these two flags.
    /// </summary>
    partial void OnIsRunningAllChanged(bool value)
    {
        OnPropertyChanged(nameof(ShowStopButton));
        OnPropertyChanged(nameof(IsLocked));
    }
}
