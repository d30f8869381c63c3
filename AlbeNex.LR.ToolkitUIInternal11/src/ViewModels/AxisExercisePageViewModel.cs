/*
 * Runs an endless loop on the connected controller. The loop steps through azimuth/elevation/range
 * points loaded from a CSV file, moves to each one, runs a mirror self-test there, and reports
 * results to a status line, a message list and a logger. Start launches ExerciseAxesAsync on a
 * background task, which holds the controller lock for the whole run and reads three self-test
 * settings once at startup. Stop cancels the shared token source, halts the controller and waits
 * for the task; leaving the page, or losing the connection while idle, also calls it. Because the
 * loop runs off the UI thread, UpdateUiState and LogEntry move property changes and status updates
 * onto the dispatcher queue.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;
internal partial class AxisExercisePageViewModel : ControllerViewModel, INavigationAware
{
    private readonly IUiService _uiService;
    public StatusMessageControlViewModel StatusMessageControl { get; } = new();

    [ObservableProperty]
    public partial string Status { get; set; }

    /// <summary>
    /// Replaced on each Start after the old one is disposed; Stop cancels whichever source is
    /// current.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = new();
    /// <summary>
    /// Starts completed so IsRunning is false until Start assigns a running task; when nothing has
    /// run, Stop's await of it returns at once.
    /// </summary>
    private Task _exerciseTask = Task.CompletedTask;

    public bool IsRunning => !_exerciseTask.IsCompleted;

    /// <summary>
    /// These derived flags raise no notifications of their own; UpdateUiState and OnNavigatedTo
    /// raise them by name.
    /// </summary>
    public bool CanStart => IsConnected && !IsRunning && PointList.Count > 0;

    public bool CanStop => IsRunning;

    public bool CanSelectPointList => !IsRunning;

    /// <summary>
    /// Filled only by SelectPointList; MoveToAsync indexes it by iteration number modulo its count.
    /// </summary>
    private ObservableCollection<AzElRange> PointList { get; } = [];

    /// <summary>
    /// Set only while ExerciseAxesAsync runs and passed to each controller call the loop makes; its
    /// finally block releases it and sets it back to null.
    /// </summary>
    private ILrLock? _lrLock;

    /// <summary>
    /// Read from desktop settings at the start of each run; the two durations are stored in seconds
    /// in the settings.
    /// </summary>
    private double SelfTestQualityThreshold { get; set; }
    private TimeSpan SelfTestMeasurementTime { get; set; }
    private TimeSpan SelfTestSettlingTime { get; set; }

    public AxisExercisePageViewModel(IUiService uiService)
    {
        _uiService = uiService;
        Status = "Select point list before starting test.";
    }

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
        OnPropertyChanged(nameof(CanStart));
        OnPropertyChanged(nameof(CanStop));
    }

    public void OnNavigatedFrom()
    {
        Stop();
        OnDeactivated();
    }

    /// <summary>
    /// When called from the background exercise task it re-posts itself onto the dispatcher, so
    /// change notifications are raised on the UI thread.
    /// </summary>
    private void UpdateUiState()
    {
        if (!DispatcherQueue.HasThreadAccess)
        {
            DispatcherQueue.TryEnqueue(UpdateUiState);
            return;
        }

        OnPropertyChanged(nameof(IsRunning));
        OnPropertyChanged(nameof(CanStart));
        OnPropertyChanged(nameof(CanStop));
        OnPropertyChanged(nameof(CanSelectPointList));
    }

    /// <summary>
    /// Acts only while no exercise task is running; on disconnect it calls Stop without awaiting
    /// the returned task.
    /// </summary>
    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        if (_exerciseTask.IsCompleted)
        {
            if (!IsConnected) Stop();
        }
    }

    [RelayCommand]
    async private Task SelectPointList()
    {
        try
        {
            var filename = await _uiService.OpenFile(new OpenFileDialogOptions()
            {
                Folder = PathHelper.UserRootFolder(),
                Filters = ["CSV Files (*.csv)|*.csv"],
            });

            // An empty filename leaves the current list untouched.
            if (filename != string.Empty)
            {
                // The list is cleared before parsing. A file that fails part way keeps only the
                // rows added before the error, and the exception is logged rather than thrown.
                PointList.Clear();
                // No header row; each row is read as azimuth, elevation and range from columns 0,
                // 1 and 2.
                CsvReader reader = new(filename, headerRow: false);
                for (int n = 0; n < reader.Count; n++)
                {
                    PointList.Add(new AzElRange(
                        reader.DoubleCol(0)[n],
                        reader.DoubleCol(1)[n],
                        reader.DoubleCol(2)[n]));
                }

                LogEntry($"Loaded {PointList.Count} point(s) from file {filename}.");
            }
        }
        catch (Exception ex)
        {
            LogEntry("Error loading new point list: " + ex.Message);
        }
        UpdateUiState();
    }

    [RelayCommand]
    async private Task Start()
    {
        // Repeated clicks while running, or with an empty list, do nothing.
        if (IsRunning) return;
        if (PointList.Count == 0) return;
        // The old source is disposed only after the check above has shown its task finished, then
        // replaced so the new run gets an uncancelled token.
        _cancellationTokenSource.Dispose();
        _cancellationTokenSource = new CancellationTokenSource();
        // Runs the loop on the thread pool; the token given to Task.Run only stops the start if it
        // is already cancelled.
        _exerciseTask = Task.Run(() => ExerciseAxesAsync(_cancellationTokenSource.Token), _cancellationTokenSource.Token);
        await Task.CompletedTask; // dumb, but keeps the async compiler happy
    }

    /// <summary>
    /// Loops until cancelled or until an exception escapes the inner try. A failed amplifier check,
    /// or a self-test with no usable points, counts as an error; any other exception is counted and
    /// the loop retries after one second.
    /// </summary>
    async private Task ExerciseAxesAsync(CancellationToken cancellationToken)
    {
        LogEntry("Exercise Axes test started");

        int iter = 0;
        int errs = 0;
        int exceptions = 0;

        UpdateUiState();

        try
        {
            // If the lock is not obtained the test ends here, and the finally block still logs a
            // summary with zero moves.
            _lrLock = Controller.TryLock();
            if (!_lrLock.IsLocked)
            {
                LogEntry("Test aborted - could not get exclusive access to the LR.", true, true, LogLevel.ERROR);
                return;
            }

            // Looked up once per run, so changed settings take effect on the next Start.
            SelfTestSettlingTime = TimeSpan.FromSeconds(Controller.DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Self Test/Pre-Measure Settling Duration").GetValue<double>());
            SelfTestMeasurementTime = TimeSpan.FromSeconds(Controller.DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Self Test/Mirror Measurement Duration").GetValue<double>());
            SelfTestQualityThreshold = Controller.DesktopSettings.Root.GetDescendantEntry("DesktopSettings/Self Test/Mirror Mean Quality Threshold").GetValue<double>();

            while (true)
            {
                try
                {
                    bool ok;
                    // iter is incremented before the move, so the first point used is PointList[1
                    // % Count]; with three points the order is index 1, 2, 0, 1, and so on.
                    errs += (ok = await MoveToAsync(++iter, cancellationToken).ConfigureAwait(false)) ? 0 : 1;
                    errs += (ok = await SelfTestAsync(iter, cancellationToken).ConfigureAwait(false)) ? 0 : 1;
                    if (iter % 100 == 0)
                    {
                        LogEntry($"Completed {iter} iterations so far. {errs} Error(s), {exceptions} Exceptions(s).");
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation from either step ends the run; the finally block releases the
                    // lock and logs the totals.
                    LogEntry($"User cancelled at iteration {iter}");
                    return;
                }
                catch (Exception ex)
                {
                    LogEntry($"Exception at measurement {iter}: {ex.Message}", true, true, LogLevel.ERROR);
                    // Blocks the pool thread for one second so a repeating failure does not spin
                    // the loop, then goes on to the next iteration.
                    Thread.Sleep(1000);
                    exceptions++;
                }
            }
        }
        catch (Exception ex)
        {
            LogEntry("Exception: " + ex.Message, true, true, LogLevel.FATAL);
            return;
        }
        finally
        {
            // Runs even when the lock attempt or a settings lookup threw, so the lock is always
            // released and the totals logged.
            _lrLock?.Release();
            _lrLock = null;

            LogEntry($"Exercise Axes test stopped after {iter} moves.");
            LogEntry($"  # of Errors: {errs}");
            LogEntry($"  # of Exceptions: {exceptions}");
            LogEntry("Stopped.");
            UpdateUiState();
        }
    }

    /// <summary>
    /// Builds one trajectory that sets the mirror measurement flag, pauses for settling and then
    /// for measurement, and returns to the current position. Of the scan results it keeps only
    /// those above the quality threshold, returning false if none remain and otherwise logging the
    /// count, mean and standard deviation of their ranges. The token is checked before and after
    /// the scan, not during it.
    /// </summary>
    async private Task<bool> SelfTestAsync(int n, CancellationToken token)
    {
        if (token.IsCancellationRequested)
        {
            throw new OperationCanceledException();
        }

        LogEntry($"Performing Self Test at Iteration {n}", true, false);

        TrajectoryRequest request = new TrajectoryRequestBuilder().SetMeasureMirrorFlag()
            .Pause(SelfTestSettlingTime)    // settling time
            .Pause(SelfTestMeasurementTime) // measurement time
            .MoveTo(new AzElRange(Controller.CurrentPosition.Az, Controller.CurrentPosition.El, Controller.CurrentPosition.Range))    // move back to same position
            .ToTrajectoryRequest();

        // measure return point at end to verify correctness
        // discard all results below quality threshold, index==3 is the Return point
        var returnPoints = from pt in await Controller.ScanPathAsync(request, _lrLock).ConfigureAwait(false)
                           where pt.Index == 3 && pt.Quality > SelfTestQualityThreshold
                           select pt.Range;
        // Materialises the query once so the empty check and the statistics use the same values.
        var rangeValues = returnPoints.ToList();

        if (token.IsCancellationRequested)
        {
            throw new OperationCanceledException();
        }

        if (rangeValues.Count == 0)
        {
            LogEntry($"Self Test at Iteration {n}: Failed. Measurement returned no points above the quality threshold", true);
            return false;
        }

        Stat stat = new(rangeValues);
        LogEntry($"Self Test at Iteration {n}: Success. N={stat.NumSamples}, Mean={stat.Mean:F6}, Std={stat.StdDev:F6}", true, false);
        return true;
    }

    /// <summary>
    /// Reads the enable state of all three amplifiers in one request, logs each disabled one, and
    /// returns true only when all three are enabled. An invalid aer switches the wording to report
    /// the check as following a self-test rather than a move.
    /// </summary>
    async private Task<bool> CheckAmpsAsync(int n, AzElRange aer)
    {
        GetPropertyResponse res = await Controller.GetPropertyAsync(new GetPropertyRequest(["AzEnabled", "ElEnabled", "FsEnabled"]), _lrLock).ConfigureAwait(false);
        var azEnabled = res.GetValue<bool>("AzEnabled");
        var elEnabled = res.GetValue<bool>("ElEnabled");
        var fsEnabled = res.GetValue<bool>("FsEnabled");

        if (aer.IsValid())
        {
            if (!azEnabled) LogEntry($"Error at Iteration {n} after move to [{aer}]: Azimuth amp was disabled", false, true, LogLevel.ERROR);
            if (!elEnabled) LogEntry($"Error at Iteration {n} after move to [{aer}]: Elevation amp was disabled", false, true, LogLevel.ERROR);
            if (!fsEnabled) LogEntry($"Error at Iteration {n} after move to [{aer}]: Focus Stage amp was disabled", false, true, LogLevel.ERROR);
        }
        else
        {
            if (!azEnabled) LogEntry($"Error at Iteration {n} after SelfTest: Azimuth amp was disabled", false, true, LogLevel.ERROR);
            if (!elEnabled) LogEntry($"Error at Iteration {n} after SelfTest: Elevation amp was disabled", false, true, LogLevel.ERROR);
            if (!fsEnabled) LogEntry($"Error at Iteration {n} after SelfTest: Focus Stage amp was disabled", false, true, LogLevel.ERROR);
        }

        return azEnabled && elEnabled && fsEnabled;
    }

    async private Task<bool> MoveToAsync(int n, CancellationToken token)
    {
        if (token.IsCancellationRequested)
        {
            throw new OperationCanceledException();
        }

        // The modulo wraps the growing iteration count onto the list, which Start has confirmed is
        // not empty.
        AzElRange item = PointList[n % PointList.Count];
        var s = $"{item.Az:F6}, {item.El:F6}, {item.Range:F0}";

        LogEntry($"Moving to [{s}] at Iteration {n}: Success.", true, false);

        TrajectoryRequest request = new TrajectoryRequestBuilder(item).SetRangeInCountsFlag().ToTrajectoryRequest();
        // WaitAsync ends the wait when the token is cancelled without cancelling the scan call
        // itself; Stop separately calls Controller.Stop to halt the motion.
        await Controller.ScanPathAsync(request, _lrLock).WaitAsync(token).ConfigureAwait(false);

        LogEntry($"MoveTo [{s}] at Iteration {n}: Success.", true, false);

        return await CheckAmpsAsync(n, item).ConfigureAwait(false);
    }

    /// <summary>
    /// Cancels the token, halts the controller, then awaits the exercise task, so by the time it
    /// returns the loop's finally block has released the lock.
    /// </summary>
    [RelayCommand]
    async private Task Stop()
    {
        LogEntry($"Stopping...");
        await _cancellationTokenSource.CancelAsync();
        Controller.Stop();
        await _exerciseTask.ConfigureAwait(false);
        UpdateUiState();
    }

    /// <summary>
    /// Every message goes to the AxisExercise logger, at MSG level when none is given. toUi sets
    /// the Status line and toUiLog appends to the message list; both run on the UI thread and are
    /// enqueued when called from the background task.
    /// </summary>
    private void LogEntry(string msg, bool toUi = true, bool toUiLog = true, LogLevel? logLevel = null)
    {
        logLevel ??= LogLevel.MSG;
        LogManager.GetLogger("AxisExercise").Log(logLevel.Value, msg);
        void log(string m, bool ui, bool uiLog, LogLevel level)
        {
            if (ui) Status = msg;
            if (uiLog) StatusMessageControl.Messages.Add(new StatusMessage(m, "AxisExercise", level));
        }
        if (DispatcherQueue.HasThreadAccess)
        {
            log(msg, toUi, toUiLog, logLevel.Value);
        }
        else
        {
            DispatcherQueue.TryEnqueue(() => log(msg, toUi, toUiLog, logLevel.Value));
        }
    }
}
