/*
 * Runs the homing tests of a scanner tester page: zeroing or setting the azimuth and elevation
 * home offsets, measuring read-head separation, and a flip-and-rotate test comparing
 * autocollimator Y readings at a start pose and at a pose turned by half a turn. Each command
 * drives base.Controller, logs through the parent page view model and records its outcome in a
 * HomingTestResults object, which SaveHomingSnapshot pushes to an active session. Navigating here,
 * or any session property change, rebuilds the displayed fields from the session's stored results.
 * A running flip-and-rotate blocks navigation through the guard service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.Autocollimator;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;

/// <summary>
/// View model for the Homing Tests page
/// </summary>
internal partial class HomingTestsPageViewModel : ControllerViewModel, INavigationAware, INavigationGuard
{
    /// <summary>
    /// Source of autocollimator readings; flip-and-rotate needs it connected and streaming, and
    /// subscribes to its ReadingReceived event only while sampling.
    /// </summary>
    private readonly AutocollimatorModel _acModel;
    private readonly PmaSessionService _sessionService;
    /// <summary>
    /// Resolved from the host in the constructor; used to register this page as a guard and to
    /// check whether another registered guard is blocking before flip-and-rotate may start.
    /// </summary>
    private readonly NavigationGuardService _guardService;

    /// <summary>
    /// Firmware settings paths for the home offsets, written with SetConfigAsync by the find, set
    /// and adjust commands; the elevation path is also read back from FirmwareSettings.Root when
    /// adjusting.
    /// </summary>
    private const string AzHomeOffsetPath = "FirmwareSettings/Motion Control/Azimuth/Home Offset";
    private const string ElHomeOffsetPath = "FirmwareSettings/Motion Control/Elevation/Home Offset";

    /// <summary>
    /// The parent page view model is resolved from the host on first use, not at construction, and
    /// serves as both the status logger and the source of test options.
    /// </summary>
    private readonly Lazy<ScannerTesterPageViewModel> _lazyParent = new(() => Host.Services.GetRequiredService<ScannerTesterPageViewModel>());
    /// <summary>
    /// Working copy of this page's results; each command updates it and calls SaveHomingSnapshot,
    /// and SyncFromSession replaces it with the active session's homing results or a fresh
    /// instance.
    /// </summary>
    private HomingTestResults _homingResults = new();
    /// <summary>
    /// Also gates AdjustElHomeCommand: the attribute makes that command re-query its can-execute
    /// whenever this flag changes.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AdjustElHomeCommand))]
    public partial bool HasFlipRotateResult { get; set; } = false;

    [ObservableProperty]
    public partial string AzInternalOffset { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string ElInternalOffset { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string AzReadHeadSepDeg { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string ElReadHeadSepDeg { get; set; } = string.Empty;

    /// <summary>
    /// Default iteration count, replaced in the constructor by the saved homing configuration when
    /// one loads.
    /// </summary>
    [ObservableProperty]
    public partial int FlipRotateIterations { get; set; } = 3;

    [ObservableProperty]
    public partial string FlipRotateAvgMDeg { get; set; } = string.Empty;

    [ObservableProperty]
    public partial string FlipRotateStdMDeg { get; set; } = string.Empty;

    /// <summary>
    /// Progress of the current dwell or read phase, driven by DelayWithProgressAsync and restarted
    /// from 0 at each phase.
    /// </summary>
    [ObservableProperty]
    public partial double FlipRotateProgress { get; set; } = 0;

    /// <summary>
    /// Share of iterations started so far; with 3 iterations it steps 0, 33.3, 66.7 and reaches 100
    /// only on success.
    /// </summary>
    [ObservableProperty]
    public partial double FlipRotateIterationProgress { get; set; } = 0;

    [ObservableProperty]
    public partial int CurrentFlipRotateIteration { get; set; } = 0;

    /// <summary>
    /// Unrounded flip-and-rotate average in mDEG awaiting adjustment; NaN means nothing is
    /// available to apply, and it is never restored from the session.
    /// </summary>
    private double _flipRotateAvgRawMDeg = double.NaN;

    public HomingTestsPageViewModel(AutocollimatorModel acModel, PmaSessionService sessionService)
    {
        _acModel = acModel;
        _sessionService = sessionService;
        _guardService = Host.Services.GetRequiredService<NavigationGuardService>();
        // Registration lets the guard service ask this page whether navigation is blocked, and
        // lets CanFlipAndRotate see the other guards.
        _guardService.Register(this);

        // Load and apply saved configuration
        HomingConfig? savedConfig = PmaTestsConfig.TryLoad()?.Homing;
        if (savedConfig != null)
        {
            FlipRotateIterations = savedConfig.FlipRotateIterations;
        }

        // Any property change on the session service, not only homing ones, resyncs the page,
        // which clears and re-fills every display field from the stored results.
        _sessionService.PropertyChanged += (_, _) => SyncFromSession();
    }

    /// <inheritdoc/>
    public bool IsNavigationBlocked => FlipAndRotateCommand.IsRunning;

    /// <inheritdoc/>
    public string NavigationBlockedReason => "A homing test (Flip & Rotate) is currently running.";

    /// <inheritdoc/>
    public void CancelBlockingOperations() => FlipAndRotateCancelCommand.Execute(null);

    /// <summary>
    /// Lets other code make FlipAndRotateCommand re-query CanFlipAndRotate, for example when
    /// another guard's blocking state changes.
    /// </summary>
    internal void NotifyFlipAndRotateCanExecuteChanged() =>
        FlipAndRotateCommand.NotifyCanExecuteChanged();

    /// <summary>
    /// The parent page view model doubles as the logger; every status message here uses the
    /// "Homing" category.
    /// </summary>
    private IScannerTesterLogger Logger => _lazyParent.Value;

    private TestOptions Options => _lazyParent.Value.Options;

    [RelayCommand]
    private async Task FindAzIndexAsync()
    {
        try
        {
            Logger.AddStatusMessage("Finding Azimuth index...", "Homing", Common11.LogLevel.Info);
            // Zeroing the offset before homing makes azimuth home to its bare index, so the
            // recorded offset is 0 and it is marked as not set.
            await base.Controller.SetConfigAsync(
                new SetConfigRequest(AzHomeOffsetPath, 0));
            await base.Controller.HomeAsync(
                new HomeRequest(HomeCommand.HomeAz));

            AzInternalOffset = "0";
            _homingResults.AzHomeIndexCounts = 0;
            _homingResults.AzHomeOffsetSet = false;
            SaveHomingSnapshot();

            Logger.AddStatusMessage("Find Az Index complete", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Find Az Index error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    [RelayCommand]
    private async Task SetAzOffsetAsync()
    {
        try
        {
            Logger.AddStatusMessage("Setting Azimuth offset...", "Homing", Common11.LogLevel.Info);
            // The current azimuth in radians becomes the new home offset in counts, and the axis
            // is then homed again with that offset in place.
            double azRad = base.Controller.CurrentPosition.Az;
            int offsetCounts = Angle.RadToCnt(Axis.Az, azRad);
            await base.Controller.SetConfigAsync(
                new SetConfigRequest(AzHomeOffsetPath, offsetCounts));
            await base.Controller.HomeAsync(new HomeRequest(HomeCommand.HomeAz));

            AzInternalOffset = offsetCounts.ToString();
            _homingResults.AzHomeOffsetSet = true;
            _homingResults.AzHomeIndexCounts = offsetCounts;
            SaveHomingSnapshot();

            Logger.AddStatusMessage($"Set Az Offset complete: {offsetCounts} counts", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Set Az Offset error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    [RelayCommand]
    private async Task HomeAzAsync()
    {
        try
        {
            Logger.AddStatusMessage("Homing Azimuth...", "Homing", Common11.LogLevel.Info);
            // Homes with whatever offset is currently configured; no result is changed or saved.
            await base.Controller.HomeAsync(new HomeRequest(HomeCommand.HomeAz));
            Logger.AddStatusMessage("Home Az complete", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Home Az error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    [RelayCommand]
    private async Task FindElIndexAsync()
    {
        try
        {
            Logger.AddStatusMessage("Finding Elevation index...", "Homing", Common11.LogLevel.Info);
            // As for azimuth: a zero offset lets elevation home to its index, recorded as 0 and
            // marked as not set.
            await base.Controller.SetConfigAsync(
                new SetConfigRequest(ElHomeOffsetPath, 0));
            await base.Controller.HomeAsync(
                new HomeRequest(HomeCommand.HomeEl));

            ElInternalOffset = "0";
            _homingResults.ElHomeIndexCounts = 0;
            _homingResults.ElHomeOffsetSet = false;
            SaveHomingSnapshot();

            Logger.AddStatusMessage("Find El Index complete", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Find El Index error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    [RelayCommand]
    private async Task SetElOffsetAsync()
    {
        try
        {
            Logger.AddStatusMessage("Setting Elevation offset...", "Homing", Common11.LogLevel.Info);
            // Unlike azimuth, the compensator's elevation home-offset compensation is subtracted
            // first, so only the remaining part of the current elevation is written as counts.
            double elRad = base.Controller.CurrentPosition.El - base.Controller.Compensator.GetElHomeOffsetCompensationRad();
            int offsetCounts = Angle.RadToCnt(Axis.El, elRad);
            await base.Controller.SetConfigAsync(
                new SetConfigRequest(ElHomeOffsetPath, offsetCounts));
            await base.Controller.HomeAsync(new HomeRequest(HomeCommand.HomeEl));

            ElInternalOffset = offsetCounts.ToString();
            _homingResults.ElHomeOffsetSet = true;
            _homingResults.ElHomeIndexCounts = offsetCounts;
            SaveHomingSnapshot();

            Logger.AddStatusMessage($"Set El Offset complete: {offsetCounts} counts", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Set El Offset error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    [RelayCommand]
    private async Task HomeElAsync()
    {
        try
        {
            Logger.AddStatusMessage("Homing Elevation...", "Homing", Common11.LogLevel.Info);
            // Homes with the configured offset; no result is changed or saved.
            await base.Controller.HomeAsync(new HomeRequest(HomeCommand.HomeEl));
            Logger.AddStatusMessage("Home El complete", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Home El error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    /// <summary>
    /// Rotates the Azimuth and Elevation axes by 180 degrees into the flipped position, then
    /// takes readings from the autocollimator in both positions. This is repeated for the specified
    /// number of iterations, with a configurable dwell time and reading time for each position.
    /// The result is the average difference between both positions, which can then be applied
    /// to the elevation home offset.
    /// </summary>
    [RelayCommand(IncludeCancelCommand = true, CanExecute = nameof(CanFlipAndRotate))]
    private async Task FlipAndRotateAsync(CancellationToken ct)
    {
        // Without a connected, streaming autocollimator there is nothing to sample, so the command
        // opens the autocollimator panel and ends without touching any result.
        if (!_acModel.IsConnected || !_acModel.IsStreaming)
        {
            Logger.AddStatusMessage("Autocollimator not connected — opening Autocollimator panel.", "Homing", Common11.LogLevel.Warning);
            _lazyParent.Value.OpenAutocollimator();
            return;
        }

        // Clearing previous outputs first means a failed or cancelled run shows no stale result
        // and leaves AdjustElHomeCommand disabled.
        HasFlipRotateResult = false;
        FlipRotateAvgMDeg = string.Empty;
        FlipRotateStdMDeg = string.Empty;
        _flipRotateAvgRawMDeg = double.NaN;
        FlipRotateProgress = 0;
        FlipRotateIterationProgress = 0;
        CurrentFlipRotateIteration = 0;

        // Stores the current test options in the session before the run starts.
        _sessionService.UpdateSettingsSnapshot(Options.ToSnapshot());

        double startAz = base.Controller.CurrentPosition.Az;
        double startEl = base.Controller.CurrentPosition.El;

        // A NaN coordinate leaves no valid start pose to flip from or return to.
        if (double.IsNaN(startAz) || double.IsNaN(startEl))
        {
            Logger.AddStatusMessage("Flip & Rotate: LR position is invalid.", "Homing", Common11.LogLevel.Error);
            return;
        }

        // Azimuth turns by half a turn and stays in (-π, π] for a start in that range: 1.0 rad
        // gives -2.1416, -0.5 gives 2.6416, 0 gives π. Elevation is mirrored through -π: 0.1 rad
        // gives -3.2416.
        double azFlip = startAz > 0 ? startAz - Math.PI : startAz + Math.PI;
        double elFlip = -(startEl + Math.PI);

        // One averaged Y value per iteration for each pose, kept for the final mean and spread.
        var frontY = new List<double>();
        var backY = new List<double>();
        // Tracks whether the head may be away from the start pose, so the error and cancel paths
        // know to move it back.
        bool atFlipPosition = false;

        try
        {
            for (int i = 0; i < FlipRotateIterations; i++)
            {
                // Cancellation is checked between phases; Task.Delay inside the waits also throws
                // on cancel.
                FlipRotateIterationProgress = 100.0 * i / FlipRotateIterations;
                CurrentFlipRotateIteration = i + 1;
                ct.ThrowIfCancellationRequested();

                Logger.AddStatusMessage($"Flip & Rotate {i + 1}/{FlipRotateIterations}: dwelling {Options.DwellTimeSec}s", "Homing", Common11.LogLevel.Info);
                await DelayWithProgressAsync(Options.DwellTimeSec, ct);
                ct.ThrowIfCancellationRequested();

                Logger.AddStatusMessage($"Flip & Rotate {i + 1}/{FlipRotateIterations}: reading AC {Options.ReadTimeSec}s (front)", "Homing", Common11.LogLevel.Info);
                var frontReadings = await CollectAcYReadingsAsync(Options.ReadTimeSec, ct);
                // An empty sample means no reading arrived in the read window; throwing routes to
                // the error handler, which returns the head to start if needed.
                if (frontReadings.Count == 0)
                    throw new InvalidOperationException("No AC readings received (front). Is autocollimator connected and streaming?");
                frontY.Add(frontReadings.Average());
                ct.ThrowIfCancellationRequested();

                Logger.AddStatusMessage($"Flip & Rotate {i + 1}/{FlipRotateIterations}: moving to flip position", "Homing", Common11.LogLevel.Info);
                // Set before the move so a move that fails or is cancelled part way still triggers
                // the return to start.
                atFlipPosition = true;
                await base.Controller.SetPositionAsync(azFlip, elFlip);
                ct.ThrowIfCancellationRequested();

                Logger.AddStatusMessage($"Flip & Rotate {i + 1}/{FlipRotateIterations}: dwelling {Options.DwellTimeSec}s at flip", "Homing", Common11.LogLevel.Info);
                await DelayWithProgressAsync(Options.DwellTimeSec, ct);
                ct.ThrowIfCancellationRequested();

                Logger.AddStatusMessage($"Flip & Rotate {i + 1}/{FlipRotateIterations}: reading AC {Options.ReadTimeSec}s (back)", "Homing", Common11.LogLevel.Info);
                var backReadings = await CollectAcYReadingsAsync(Options.ReadTimeSec, ct);
                if (backReadings.Count == 0)
                    throw new InvalidOperationException("No AC readings received (back). Is autocollimator connected and streaming?");
                backY.Add(backReadings.Average());

                Logger.AddStatusMessage($"Flip & Rotate {i + 1}/{FlipRotateIterations}: returning to start position", "Homing", Common11.LogLevel.Info);
                // Each iteration ends back at the start pose, so every front reading is taken at
                // the same place; the flag clears only after that move completes.
                await base.Controller.SetPositionAsync(startAz, startEl);
                atFlipPosition = false;
            }

            // With FlipRotateIterations at 0 the lists stay empty and Average throws
            // InvalidOperationException, which the generic handler logs as an error.
            double avgFront = frontY.Average();
            double avgBack = backY.Average();
            double stdFront = StdDev(frontY);
            double stdBack = StdDev(backY);

            // Back minus front, scaled by 1000/3600 into the mDEG unit the results use: front 10
            // and back 46 give 36 / 3600 × 1000 = 10.00. The spread is the mean of the two sample
            // deviations, scaled the same way.
            _flipRotateAvgRawMDeg = (avgBack - avgFront) / 3600.0 * 1000.0;
            double stdCombinedMDeg = (stdFront + stdBack) / 2.0 / 3600.0 * 1000.0;
            // Display strings are rounded to two places, while the raw average is kept for
            // AdjustElHomeAsync.
            FlipRotateAvgMDeg = _flipRotateAvgRawMDeg.ToString("F2");
            FlipRotateStdMDeg = stdCombinedMDeg.ToString("F2");
            HasFlipRotateResult = true;
            FlipRotateProgress = 100;
            FlipRotateIterationProgress = 100;

            // The result is recorded and the status recomputed before saving to the session.
            _homingResults.FlipIterationsPerformed = FlipRotateIterations;
            _homingResults.FlipRotateAvgMDeg = _flipRotateAvgRawMDeg;
            _homingResults.FlipRotateStdMDeg = stdCombinedMDeg;
            SaveHomingSnapshot();

            Logger.AddStatusMessage($"Flip & Rotate complete: avg = {_flipRotateAvgRawMDeg:F2} mDEG, std = {stdCombinedMDeg:F2} mDEG", "Homing", Common11.LogLevel.Info);
        }
        catch (OperationCanceledException)
        {
            // TaskCanceledException from Task.Delay also lands here, as it derives from
            // OperationCanceledException.
            FlipRotateProgress = 0;
            FlipRotateIterationProgress = 0;
            Logger.AddStatusMessage("Flip & Rotate cancelled.", "Homing", Common11.LogLevel.Warning);
            if (atFlipPosition)
            {
                Logger.AddStatusMessage("Returning to start position.", "Homing", Common11.LogLevel.Info);
                // The token is already cancelled, so the pause and the move run without it; a
                // failure is swallowed because the run is ending anyway.
                try { await Task.Delay(500); await base.Controller.SetPositionAsync(startAz, startEl); }
                catch { /* best effort */ }
            }
        }
        catch (Exception ex)
        {
            // Any other failure, such as missing readings or a failed move, ends the run with
            // progress reset and no result shown.
            FlipRotateProgress = 0;
            FlipRotateIterationProgress = 0;
            Logger.AddStatusMessage($"Flip & Rotate error: {ex.Message}", "Homing", Common11.LogLevel.Error);
            if (atFlipPosition)
            {
                Logger.AddStatusMessage("Returning to start position.", "Homing", Common11.LogLevel.Info);
                try { await base.Controller.SetPositionAsync(startAz, startEl); }
                catch { /* best effort */ }
            }
        }
    }

    /// <summary>
    /// Prevents a second concurrent run and yields to any other registered guard that is blocking.
    /// </summary>
    private bool CanFlipAndRotate() =>
        !FlipAndRotateCommand.IsRunning && !_guardService.IsAnyOtherGuardBlocking(this);

    /// <summary>
    /// Gathers the Y value of every reading raised during the wait; the handler is removed in
    /// finally so a cancelled wait does not leave it subscribed. The list may come back empty.
    /// </summary>
    private async Task<List<double>> CollectAcYReadingsAsync(int seconds, CancellationToken ct)
    {
        var readings = new List<double>();
        void Handler(object? s, AutocollimatorReading r) => readings.Add(r.Y);
        _acModel.ReadingReceived += Handler;
        try
        {
            await DelayWithProgressAsync(seconds, ct);
        }
        finally
        {
            _acModel.ReadingReceived -= Handler;
        }
        return readings;
    }

    private static double StdDev(List<double> values)
    {
        // Sample standard deviation using n - 1; one or no values give 0. For {1, 3}: mean 2,
        // squared deviations sum to 2, divided by 1, result √2 ≈ 1.414.
        if (values.Count < 2) return 0.0;
        double mean = values.Average();
        return Math.Sqrt(values.Sum(v => Math.Pow(v - mean, 2)) / (values.Count - 1));
    }

    /// <summary>
    /// Waits in 250 ms steps while updating FlipRotateProgress; 2 s gives 8 steps showing 0, 12.5 …
    /// 87.5, then 100. Time is counted per step, not measured, and 0 or negative seconds jump
    /// straight to 100.
    /// </summary>
    private async Task DelayWithProgressAsync(int seconds, CancellationToken ct)
    {
        double totalMs = seconds * 1000.0;
        double elapsed = 0;
        while (elapsed < totalMs)
        {
            FlipRotateProgress = 100.0 * elapsed / totalMs;
            await Task.Delay(250, ct);
            elapsed += 250;
        }
        FlipRotateProgress = 100;
    }    
    
    /// <summary>
    /// Enabled only while HasFlipRotateResult is true.
    /// </summary>
    [RelayCommand(CanExecute = nameof(HasFlipRotateResult))]
    private async Task AdjustElHomeAsync()
    {
        try
        {
            Logger.AddStatusMessage("Adjusting El Home offset...", "Homing", Common11.LogLevel.Info);

            // HasFlipRotateResult can be true after a session sync while the raw value is still
            // NaN, since only rounded strings are restored; this check stops an absent result from
            // being applied.
            if (double.IsNaN(_flipRotateAvgRawMDeg))
            {
                Logger.AddStatusMessage("No valid Flip & Rotate result to apply.", "Homing", Common11.LogLevel.Warning);
                return;
            }

            // Convert raw AC result to radians
            double avgRad = _flipRotateAvgRawMDeg * 0.001 * (Math.PI / 180.0);

            // Convert to encoder counts
            int adjCounts = Angle.RadToCnt(Axis.El, avgRad);

            // Read current firmware home offset and subtract the adjustment
            int currentOffset = base.Controller.FirmwareSettings.Root
                .GetValue(ElHomeOffsetPath, 0);
            // The average is converted to radians (mDEG × 0.001 × π/180, so 10 mDEG is about
            // 1.745e-4 rad), then to elevation counts, and subtracted from the offset read from
            // firmware settings with 0 as the fallback argument.
            int newOffset = currentOffset - adjCounts;

            await base.Controller.SetConfigAsync(
                new SetConfigRequest(ElHomeOffsetPath, newOffset));

            // Don't re-run HomeElAsync — just update display and model
            ElInternalOffset = newOffset.ToString();
            // Elevation is not re-homed here; the new offset is written and recorded, and the
            // applied amount is stored before the raw value is cleared.
            _homingResults.AdjustOffsetPerformed = true;
            _homingResults.AdjustOffsetAmountMDeg = _flipRotateAvgRawMDeg;
            _homingResults.ElHomeIndexCounts = newOffset;
            // Clearing the raw value and the flag disables AdjustElHomeCommand, so the same
            // correction is not applied twice from this run.
            _flipRotateAvgRawMDeg = double.NaN;
            FlipRotateAvgMDeg = "0.00";
            FlipRotateStdMDeg = "0.00";
            HasFlipRotateResult = false;
            SaveHomingSnapshot();

            Logger.AddStatusMessage($"Adjust El Home complete: new offset = {newOffset} counts", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Adjust El Home error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    [RelayCommand]
    private async Task AzReadHeadSepAsync()
    {
        try
        {
            Logger.AddStatusMessage("Measuring Az Read Head Separation...", "Homing", Common11.LogLevel.Info);
            // The separation comes back in radians and is shown in degrees to four places: 0.001
            // rad gives 0.0573°.
            HomeResponse response = await base.Controller.HomeAsync(
                new HomeRequest(HomeCommand.AzSeparation));
            double sepDeg = response.Separation * (180.0 / Math.PI);
            AzReadHeadSepDeg = $"{sepDeg:F4}";
            _homingResults.AzReadHeadSepDeg = sepDeg;
            SaveHomingSnapshot();
            Logger.AddStatusMessage($"Az Read Head Sep: {sepDeg:F4}°", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"Az Read Head Sep error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    [RelayCommand]
    private async Task ElReadHeadSepAsync()
    {
        try
        {
            Logger.AddStatusMessage("Measuring El Read Head Separation...", "Homing", Common11.LogLevel.Info);
            // Same as the azimuth measurement, using the elevation separation command.
            HomeResponse response = await base.Controller.HomeAsync(
                new HomeRequest(HomeCommand.ElSeparation));
            double sepDeg = response.Separation * (180.0 / Math.PI);
            ElReadHeadSepDeg = $"{sepDeg:F4}";
            _homingResults.ElReadHeadSepDeg = sepDeg;
            SaveHomingSnapshot();
            Logger.AddStatusMessage($"El Read Head Sep: {sepDeg:F4}°", "Homing", Common11.LogLevel.Info);
        }
        catch (Exception ex)
        {
            Logger.AddStatusMessage($"El Read Head Sep error: {ex.Message}", "Homing", Common11.LogLevel.Error);
        }
    }

    public void OnNavigatedTo(object parameter)
    {
        // Refreshes the display from the session before the base activation.
        SyncFromSession();

        base.OnActivated();
    }

    private void SyncFromSession()
    {
        // With no active session, or a session without homing results, the page starts from an
        // empty result set.
        _homingResults = _sessionService.ActiveSession?.Homing ?? new();

        // Clear all display fields to empty.
        AzInternalOffset = string.Empty;
        ElInternalOffset = string.Empty;
        AzReadHeadSepDeg = string.Empty;
        ElReadHeadSepDeg = string.Empty;
        FlipRotateAvgMDeg = string.Empty;
        FlipRotateStdMDeg = string.Empty;
        // Clearing first means a field whose measurement is absent from the session ends up empty
        // instead of keeping an old value.
        HasFlipRotateResult = false;

        RestoreDisplayFieldsFromResults();
        // Only the rounded strings come back; _flipRotateAvgRawMDeg is left as it was.
        HasFlipRotateResult = _homingResults.FlipRotateAvgMDeg.HasValue;
    }

    /// <summary>
    /// Uses the same precision as the live commands: integers for offsets, four places for
    /// separations, two for flip values.
    /// </summary>
    private void RestoreDisplayFieldsFromResults()
    {
        // Only populate fields for measurements which actually exist in the
        // restored HomingTestResults.
        if (_homingResults.AzHomeIndexCounts.HasValue)
            AzInternalOffset = $"{_homingResults.AzHomeIndexCounts.Value}";

        if (_homingResults.ElHomeIndexCounts.HasValue)
            ElInternalOffset = $"{_homingResults.ElHomeIndexCounts.Value}";

        if (_homingResults.AzReadHeadSepDeg.HasValue)
            AzReadHeadSepDeg = $"{_homingResults.AzReadHeadSepDeg.Value:F4}";

        if (_homingResults.ElReadHeadSepDeg.HasValue)
            ElReadHeadSepDeg = $"{_homingResults.ElReadHeadSepDeg.Value:F4}";

        if (_homingResults.FlipRotateAvgMDeg.HasValue)
            FlipRotateAvgMDeg = $"{_homingResults.FlipRotateAvgMDeg.Value:F2}";

        if (_homingResults.FlipRotateStdMDeg.HasValue)
            FlipRotateStdMDeg = $"{_homingResults.FlipRotateStdMDeg.Value:F2}";
    }

    /// <summary>
    /// Only deactivates the base; a running flip-and-rotate is not stopped here, since the guard
    /// blocks navigation while it runs.
    /// </summary>
    public void OnNavigatedFrom()
    {
        base.OnDeactivated();
    }

    private void SaveHomingSnapshot()
    {
        // Without an active session, results live only in _homingResults and are replaced at the
        // next sync.
        if (!_sessionService.IsSessionActive) return;
        UpdateHomingStatus();
        _sessionService.UpdateHomingResults(_homingResults);
    }

    private void UpdateHomingStatus()
    {
        // Pass needs both offsets set, at least one flip run and both separations; any one of
        // these gives Warning, none gives NotRun. The elevation adjustment step does not affect
        // the status.
        bool allDone =
            _homingResults.AzHomeOffsetSet
            && _homingResults.ElHomeOffsetSet
            && _homingResults.FlipIterationsPerformed > 0
            && _homingResults.AzReadHeadSepDeg.HasValue
            && _homingResults.ElReadHeadSepDeg.HasValue;

        bool anyDone =
            _homingResults.AzHomeOffsetSet
            || _homingResults.ElHomeOffsetSet
            || _homingResults.FlipIterationsPerformed > 0
            || _homingResults.AzReadHeadSepDeg.HasValue
            || _homingResults.ElReadHeadSepDeg.HasValue;

        _homingResults.Status = allDone
            ? TestStatus.Pass
            : anyDone
                ? TestStatus.Warning
                : TestStatus.NotRun;
    }
}
