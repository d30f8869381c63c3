/*
 * Runs a multi-point motion test on a controller: it loads a list of positions, moves to the first
 * one, measures jitter there at rest, then steps through each remaining position and records
 * per-axis settling times, and writes a PDF report unless the run was cancelled. Each measurement
 * starts the debug FIFO stream, waits, then stops it in a finally block, so MotionProfileDataVm
 * only holds samples from that window. TokenSource and _testDoneTcs are replaced at the start of
 * each run and shared with StopTest, which cancels, stops the controller and waits for the run to
 * finish.
 */
using System.Diagnostics;
using AlbeNex.LR.ToolkitUI11.Reports;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.Comm11.Utils;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;
internal partial class MultiPointTestPageViewModel : ControllerViewModel, INavigationAware, IDisposable
{
  private readonly IUiService _uiService;

  [ObservableProperty]
  private bool streaming;

  [ObservableProperty]
  private bool testRunning = false;

  [ObservableProperty]
  private bool testRunnable = false;

  [ObservableProperty]
  private string testProgress = string.Empty;

  /// <summary>
  /// Reads whichever source is current, so the delays follow the source created by the active run.
  /// </summary>
  private CancellationToken Token => TokenSource.Token;
  private CancellationTokenSource TokenSource { get; set; } = new();
  private string LogFile { get; set; }

  internal MultiPointPositionGridControlViewModel MultiPointPositionVm { get; } = new();
  internal MultiPointResultsGridControlViewModel MultiPointResultsVm { get; } = new();
  internal JitterResultsGridControlViewModel JitterResultsVm { get; } = new();
  private MotionProfileDataViewModel MotionProfileDataVm { get; } = new();

  private readonly DebugFifoStream _debugFifoStream = new();
  /// <summary>
  /// RunContinuationsAsynchronously keeps StopTest's continuation from running inline inside
  /// TrySetResult.
  /// </summary>
  private TaskCompletionSource<bool> _testDoneTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

  public MultiPointTestPageViewModel(INavigationService navigationService, IUiService uiService)
  {
    _uiService = uiService;
    // Stream samples go straight into the profile view model; Dispose removes this handler.
    _debugFifoStream.OnStreamData += MotionProfileDataVm.OnStreamData;
  }

  public void OnNavigatedTo(object parameter)
  {
    OnActivated();
    UpdateTestRunnable();
  }

  public void OnNavigatedFrom()
  {
    StopStreaming();
    OnDeactivated();
  }

  protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
  {
    UpdateTestRunnable();
  }

  private void UpdateTestRunnable()
  {
    TestRunnable = IsAvailable && !TestRunning;
  }

  public void Dispose()
  {
    _debugFifoStream.OnStreamData -= MotionProfileDataVm.OnStreamData;
    _debugFifoStream.Dispose();
  }

  private void ResetResults()
  {
    JitterResultsVm.ClearResults();
    MultiPointResultsVm.ClearResults();
  }

  private void StartStreaming()
  {
    // Throwing cancellation when there is no address or a stream is already running makes the
    // callers' catch return false, which StartTest treats as a cancelled run.
    if (Controller.Address == null || Streaming)
    {
      throw new OperationCanceledException();
    }

    MotionProfileDataVm.Clear();
    _debugFifoStream.Start(Controller.Address);
    Streaming = true;
  }

  private void StopStreaming()
  {
    if (!Streaming)
    {
      return;
    }

    _debugFifoStream.Stop();
    Streaming = false;
  }

  private async Task<bool> MoveTo(int id, MultiPointPositionEntry entry, MultiPointPositionEntry prevEntry, ILrLock lck)
  {
    try
    {
      StartStreaming();
      // Gives the stream 100 ms to start before the move is issued.
      await Task.Delay(100, Token);

      var req = new TrajectoryRequestBuilder(entry.Az, entry.El, entry.Fs).SetRangeInCountsFlag().ToTrajectoryRequest();
      // The lock taken in StartTest is passed in so the scan runs under it.
      await Controller.ScanPathAsync(req, lck);
      // Keeps recording for 250 ms after the scan returns, so the samples include the settling
      // period.
      await Task.Delay(250, Token);
    }
    catch
    {
      // Any failure, including a cancelled delay, gives false; the finally block still stops the
      // stream.
      return false;
    }
    finally
    {
      StopStreaming();
    }

    // For example, previous values (100, 0, 50) and new values (100, 20, 50) give steps (0, 20,
    // 0), so only axis index 1 gets a result row.
    var steps = Elementwise.Subtract(entry.Values, prevEntry.Values);
    var timeResults = MotionProfileDataVm.CalcSettlingTimes(Controller);
    for (var i = 0; i < 3; i++)
    {
      if (steps[i] != 0)
      {
        var stepAxisResults = new MultiPointResultsEntry(id, (Axis)i, prevEntry.Values[i], steps[i],
                                                         timeResults[i] == TimeSpan.MaxValue ? double.NaN : timeResults[i].TotalMilliseconds);
        await MultiPointResultsVm.AddResult(stepAxisResults);
      }
    }

    return true;
  }

  private async Task<bool> CollectJitter()
  {
    try
    {
      StartStreaming();
      await Task.Delay(100, Token);
      // Together with the line above, this records about 600 ms at rest.
      await Task.Delay(500, Token);
    }
    catch
    {
      return false;
    }
    finally
    {
      StopStreaming();
    }

    // Item1 and Item2 of each axis's stats become the two values of its jitter row.
    var jitterStats = MotionProfileDataVm.CalcJitterStats();
    for (var i = 0; i < 3; i++)
    {
      var jitterResult = new JitterResultsEntry((Axis)i, jitterStats[i].Item1, jitterStats[i].Item2);
      await JitterResultsVm.AddResult(jitterResult);
    }

    return true;
  }

  [RelayCommand]
  private async Task LoadPositions()
  {
    var fileName = await _uiService.OpenFile(new OpenFileDialogOptions
    {
      FileName = "MultiPointPosition.json",
      Folder = PathHelper.UserRootFolder(),
      Filters = ["JSON Files (*.json)|*.json"],
    });

    // An empty name returns without loading anything.
    if (fileName == string.Empty)
    {
      return;
    }

    MultiPointPositionVm.LoadPositions(fileName);
  }

  [RelayCommand]
  private async Task StartTest()
  {
    if (MultiPointPositionVm.PositionEntries.Count == 0)
    {
      TestProgress = "Please load a multi-point test input file.";
      return;
    }

    // The lock is released only when the method exits, after the report and the final flag
    // updates.
    using var lck = Controller.TryLock();
    if (!lck.IsLocked)
    {
      TestProgress = "Motion control stream busy, unable to start test.";
      return;
    }

    TestProgress = "Starting Test";
    // A fresh completion source and token source are made for each run; StopTest cancels and
    // awaits these.
    _testDoneTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    TokenSource = new CancellationTokenSource();

    TestRunning = true;
    UpdateTestRunnable();
    var testCancelled = false;

    LogFile = PathHelper.LrLogFileNameWithDate("MultiPointResults", ".txt", PathHelper.LrFilePath.Measurements, Controller.HostName);
    // Both result grids log to the same file.
    JitterResultsVm.LogFile = LogFile;
    MultiPointResultsVm.LogFile = LogFile;

    try
    {
      ResetResults();

      var entries = MultiPointPositionVm.PositionEntries;
      var firstEntry = entries.First();
      var req = new TrajectoryRequestBuilder(firstEntry.Az, firstEntry.El, firstEntry.Fs).SetRangeInCountsFlag().ToTrajectoryRequest();

      await Controller.ScanPathAsync(req, lck);
      await Task.Delay(250, Token);

      // Jitter is measured once, at the first position, before any steps are made.
      if (await CollectJitter() == false || Token.IsCancellationRequested)
      {
        throw new OperationCanceledException();
      }

      var id = 0;
      var prevEntry = firstEntry;
      // The first entry has already been reached, so each later entry is measured as a step from
      // the one before it.
      foreach (var entry in entries.Skip(1))
      {
        if (await MoveTo(id++, entry, prevEntry, lck) == false || Token.IsCancellationRequested)
        {
          throw new OperationCanceledException();
        }

        prevEntry = entry;
        // With 5 entries, after the first move id is 1, giving 1 / 4 * 100 = 25.00%. With a single
        // entry the loop never runs.
        TestProgress = $"Test progress {(double)id / (entries.Count - 1) * 100:F2}% complete.";
      }
    }
    catch (OperationCanceledException)
    {
      testCancelled = true;
    }
    catch (Exception ex)
    {
      // Other errors are dismissed and leave testCancelled false, so a report is still written
      // from whatever results exist.
      ex.Dismiss("Dismissing Exception");
    }

    if (!testCancelled)
    {
      try
      {
        var reportFile =
            PathHelper.LrLogFileNameWithDate("MultiPointReport", ".pdf", PathHelper.LrFilePath.Measurements, Controller.HostName);
        var report = new MultiPointReport(Controller, JitterResultsVm, MultiPointResultsVm);
        report.GenerateReport(reportFile);
      }
      catch (Exception ex)
      {
        ex.Dismiss("Error creating report: " + ex.Message);
      }
    }

    TestProgress = testCancelled ? "Test cancelled." : "Test complete. " + MultiPointResultsVm.SimpleResultString();
    TokenSource.Dispose();
    TestRunning = false;
    UpdateTestRunnable();
    // Releases StopTest if it is waiting on this run.
    _testDoneTcs.TrySetResult(true);
  }

  [RelayCommand]
  private async Task StopTest()
  {
    if (!TestRunning)
    {
      return;
    }

    // Cancelling makes the pending delays throw; Controller.Stop halts the motion itself.
    await TokenSource.CancelAsync();
    Controller.Stop();
    // Waiting for the run to finish lets "Test stopped." replace the "Test cancelled." message
    // that StartTest sets.
    await _testDoneTcs.Task;
    TestProgress = "Test stopped.";
  }

  [RelayCommand]
  private async Task OpenLogFolder()
  {
    try
    {
      Process.Start(new ProcessStartInfo
      {
        Arguments = PathHelper.MotionControlFolder(Controller.HostName),
        FileName = "explorer.exe"
      });
    }
    catch (Exception ex)
    {
      ex.Dismiss($"Unable to open measurements log folder: {ex.Message}");
    }

    // Completes the async signature; the method does no awaited work.
    await Task.CompletedTask;
  }

  [RelayCommand]
  private async Task CheckJitter()
  {
    using var lck = Controller.TryLock();
    if (!lck.IsLocked)
    {
      TestProgress = "Motion control stream busy, unable to perform check.";
      return;
    }

    TestProgress = "Starting Check";
    _testDoneTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    TokenSource = new CancellationTokenSource();

    TestRunning = true;
    UpdateTestRunnable();

    // Clears the jitter grid's log file left by a previous test; the multi-point grid's log file
    // is left unchanged.
    JitterResultsVm.LogFile = null;
    ResetResults();

    // The result is not checked, so "Check complete." is shown even if collection failed.
    await CollectJitter();

    TestProgress = "Check complete.";
    TokenSource.Dispose();
    TestRunning = false;
    UpdateTestRunnable();
    _testDoneTcs.TrySetResult(true);
  }
}
