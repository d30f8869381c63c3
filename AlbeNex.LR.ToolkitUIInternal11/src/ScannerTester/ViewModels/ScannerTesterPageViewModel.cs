/*
 * View model for the scanner tester page. It gathers six test child view models and Main from the
 * host container, seeds the dwell and read times from persisted settings, and passes its
 * dispatcher queue and navigation lifecycle on to the children. Its batch command runs the
 * Backlash, Repeatability and Accuracy suites in order. For each suite it asks the view to switch
 * tabs and then awaits that child's RunAll command. It registers itself with the shared navigation
 * guard service and blocks navigation while a batch runs. When any child's IsNavigationBlocked
 * changes, it refreshes the run commands of every child and of the batch.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using AlbeNex.LR.UI11.ViewModels;
using System.Collections.Concurrent;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels
{
    internal partial class ScannerTesterPageViewModel : ControllerViewModel, IScannerTesterLogger, INavigationAware, AlbeNex.LR.UI11.Contracts.Services.INavigationGuard
    {
        /// <summary>
        /// The defaults in TestOptions are replaced in the constructor by the persisted
        /// ScannerTester settings.
        /// </summary>
        public TestOptions Options { get; } = new();

        public StatusMessageControlViewModel StatusMessageControl { get; } = new();

        /// <summary>
        /// These are resolved from the host when the object is built, and GetRequiredService throws
        /// if the type is not registered.
        /// </summary>
        public MainPageViewModel Main { get; } = Host.Services.GetRequiredService<MainPageViewModel>();

        public BacklashTestsPageViewModel BacklashTests { get; } = Host.Services.GetRequiredService<BacklashTestsPageViewModel>();

        public HomingTestsPageViewModel HomingTests { get; } = Host.Services.GetRequiredService<HomingTestsPageViewModel>();

        public RepeatabilityTestsPageViewModel RepeatabilityTests { get; } = Host.Services.GetRequiredService<RepeatabilityTestsPageViewModel>();

        public AccuracyTestsPageViewModel AccuracyTests { get; } = Host.Services.GetRequiredService<AccuracyTestsPageViewModel>();

        public Alpha3TestsPageViewModel Alpha3Tests { get; } = Host.Services.GetRequiredService<Alpha3TestsPageViewModel>();

        public WobbleTestsPageViewModel WobbleTests { get; } = Host.Services.GetRequiredService<WobbleTestsPageViewModel>();

        private readonly IWindowManagerService _windowManager;
        /// <summary>
        /// This guard service is shared across guards, and it answers whether this guard or any
        /// other one blocks.
        /// </summary>
        private readonly AlbeNex.LR.UI11.Services.NavigationGuardService _guardService;

        public ScannerTesterPageViewModel()
        {
            _windowManager = Host.Services.GetRequiredService<IWindowManagerService>();
            _guardService = Host.Services.GetRequiredService<AlbeNex.LR.UI11.Services.NavigationGuardService>();

            // Seed dwell/read-time fields from persisted settings.
            var persisted = Context.Instance.ApplicationSettings.ScannerTester;
            // Only these three fields are seeded, and changes made here are not written back by
            // the code shown.
            Options.DwellTimeSec = persisted.DwellTimeSec;
            Options.AccuracyDwellTimeSec = persisted.AccuracyDwellTimeSec;
            Options.ReadTimeSec = persisted.ReadTimeSec;

            // All six test children are subscribed so that any child's change to
            // IsNavigationBlocked reaches OnChildVmPropertyChanged, but Main is not subscribed.
            HomingTests.PropertyChanged += OnChildVmPropertyChanged;
            Alpha3Tests.PropertyChanged += OnChildVmPropertyChanged;
            BacklashTests.PropertyChanged += OnChildVmPropertyChanged;
            RepeatabilityTests.PropertyChanged += OnChildVmPropertyChanged;
            AccuracyTests.PropertyChanged += OnChildVmPropertyChanged;
            WobbleTests.PropertyChanged += OnChildVmPropertyChanged;

            // Register with the navigation guard service
            _guardService.Register(this);
        }

        /// <summary>
        /// Gets a value indicating whether any long-running operation is in progress.
        /// </summary>
        public bool IsAnyOperationRunning => _guardService.IsNavigationBlocked;

        /// <summary>
        /// Gets the reason why operations are blocked.
        /// </summary>
        public string AnyOperationBlockedReason => _guardService.BlockedReason ?? string.Empty;

        /// <summary>
        /// Cancels any running long-running operations.
        /// </summary>
        public void CancelAllOperations()
        {
            // The guard service decides which registered guards get cancelled, and this class's
            // own CancelBlockingOperations is one possible target.
            _guardService.CancelBlockingOperations();
        }

        /// <summary>
        /// Opens the Autocollimator as a modeless window.
        /// </summary>
        public void OpenAutocollimator()
        {
            // The autocollimator window gets this page's Controller, so it works against the same
            // instrument.
            _windowManager.ShowModeless( "Autocollimator", typeof(AutocollimatorPageViewModel), Controller );
        }

        /// <summary>
        /// Root folder for per-instrument log files of the controller currently mounted on this tab,
        /// as provided by <see cref="AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services.PmaSessionService"/>.
        /// </summary>
        public string LogFolder => Host.Services.GetRequiredService<AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Services.PmaSessionService>().GetLogFolder( Controller.HostName );

        /// <summary>
        /// Opens <see cref="LogFolder"/> in the default file-system explorer (the Info button).
        /// </summary>
        public void OpenLogFolder()
        {
            // LogFolder is computed again on every read from Controller.HostName, so a Controller
            // must be mounted before this is called.
            string folder = LogFolder;
            // UseShellExecute must be true so the shell opens the folder path in the explorer
            // instead of trying to run it as a program.
            System.Diagnostics.Process.Start( new System.Diagnostics.ProcessStartInfo { FileName = folder, UseShellExecute = true } );
        }

        /// <summary>
        /// This static logger is shared by all instances and is written only through
        /// AddStatusMessage.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger( typeof(ScannerTesterPageViewModel) );

        // Each is a NavigationView tab Tag (== the destination page's type name) and the
        // human-readable name shown in the progress bar as each suite is run.
        private static readonly (string Tag, string Name)[] BatchSuites = new[]
        {
            ( "BacklashTestsPage", "Backlash" ),
            ( "RepeatabilityTestsPage", "Repeatability" ),
            ( "AccuracyTestsPage", "Accuracy" ),
        };

        /// <summary>
        /// Gets or sets the last-selected tab tag, restored when the page is re-entered.
        /// </summary>
        public string LastSelectedTab { get; set; }

        /// <summary>
        /// Raised to request that the page switch its content tab to the given tag.
        /// </summary>
        public event System.Action<string> TabNavigationRequested;

        /// <summary>
        /// Requests the page's content tab switch to <paramref name="tag"/> — navigation itself is the view's job, not the ViewModel's.
        /// </summary>
        public void NavigateToTab( string tag )
        {
            // If nothing is subscribed, the call does nothing, and the batch still waits and then
            // runs the suite without the tab having switched.
            TabNavigationRequested?.Invoke( tag );
        }

        /// <summary>
        /// IsNavigationBlocked returns this value, but the generated setter does not raise a change
        /// for IsNavigationBlocked, so the batch method raises it by hand.
        /// </summary>
        [ObservableProperty]
        private bool isBatchRunning;

        /// <summary>
        /// This stays true after the batch ends, so the result text remains visible until
        /// CloseBatchStatus hides it.
        /// </summary>
        [ObservableProperty]
        private bool isBatchStatusVisible;

        [ObservableProperty]
        private string batchSuiteText = string.Empty;

        [ObservableProperty]
        private string batchTestText = string.Empty;

        /// <summary>
        /// The value runs from 0 to 100 and is set at the start of each suite and after the loop.
        /// </summary>
        [ObservableProperty]
        private double batchProgressPercent;

        /// <summary>
        /// Gets a value indicating whether this navigation guard is currently blocking navigation.
        /// </summary>
        public bool IsNavigationBlocked => IsBatchRunning;

        /// <summary>
        /// Gets the reason why navigation is blocked.
        /// </summary>
        public string NavigationBlockedReason => "A batch run (Backlash/Repeatability/Accuracy) is currently running.";

        /// <summary>
        /// Cancels the batch run if it is running.
        /// </summary>
        public void CancelBlockingOperations()
        {
            // This runs the generated cancel command, which signals the batch token. The running
            // child suite does not get that token, so cancellation is seen during the 150 ms delay
            // or at the checks around each suite.
            RunAllSuitesCancelCommand.Execute( null );
        }

        /// <summary>
        /// The generated RunAllSuitesCommand checks CanRunAllSuites, and IncludeCancelCommand also
        /// generates the RunAllSuitesCancelCommand used above.
        /// </summary>
        [RelayCommand(IncludeCancelCommand = true, CanExecute = nameof(CanRunAllSuites))]
        private async Task RunAllSuitesAsync( CancellationToken ct )
        {
            // IsBatchRunning is set first, so the children read the new state when they are told
            // below to re-query their commands.
            IsBatchRunning = true;
            IsBatchStatusVisible = true;
            BatchProgressPercent = 0;
            OnPropertyChanged( nameof(IsNavigationBlocked) );
            HomingTests.NotifyFlipAndRotateCanExecuteChanged();
            Alpha3Tests.NotifyCommandsCanExecuteChanged();
            BacklashTests.NotifyRunCommandsCanExecuteChanged();
            RepeatabilityTests.NotifyRunCommandsCanExecuteChanged();
            AccuracyTests.NotifyRunCommandsCanExecuteChanged();
            WobbleTests.NotifyRunCommandsCanExecuteChanged();

            // This counts the suites that returned with no cancellation seen afterwards, and both
            // outcome texts report it.
            int completed = 0;
            try
            {
                for ( int i = 0; i < BatchSuites.Length; i++ )
                {
                    ct.ThrowIfCancellationRequested();
                    var (tag, name) = BatchSuites[i];
                    BatchSuiteText = $"Suite {i + 1} of {BatchSuites.Length}: {name}";
                    // With three suites, i = 0, 1 and 2 give 0, 33.3 and 66.7 percent, and the
                    // value jumps to 100 only after the loop.
                    BatchProgressPercent = 100.0 * i / BatchSuites.Length;

                    NavigateToTab( tag );
                    // This gives the view 150 ms after the tab request, and it throws
                    // OperationCanceledException at once if the token is cancelled.
                    await Task.Delay( 150, ct );

                    // The tag picks which child's RunAll command is awaited, and a tag not matched
                    // here would run nothing yet still be counted.
                    switch ( tag )
                    {
                        case "BacklashTestsPage":
                            await BacklashTests.RunAllCommand.ExecuteAsync( null );
                            break;
                        case "RepeatabilityTestsPage":
                            await RepeatabilityTests.RunAllCommand.ExecuteAsync( null );
                            break;
                        case "AccuracyTestsPage":
                            await AccuracyTests.RunAllCommand.ExecuteAsync( null );
                            break;
                    }

                    // A cancellation requested while a suite was running is caught here, so that
                    // suite is not counted as completed.
                    ct.ThrowIfCancellationRequested();
                    completed++;
                }

                BatchProgressPercent = 100;
                BatchSuiteText = "Batch complete";
                BatchTestText = $"{completed} of {BatchSuites.Length} suite(s) finished.";
                AddStatusMessage( $"Batch run complete ({completed}/{BatchSuites.Length} suites).", "Batch", LogLevel.Info );
            }
            catch ( OperationCanceledException )
            {
                // Only cancellation is caught. Any other exception skips both status messages and
                // leaves the method after the finally block.
                BatchSuiteText = "Batch cancelled";
                BatchTestText = $"{completed} of {BatchSuites.Length} suite(s) finished before cancellation.";
                AddStatusMessage( "Batch run cancelled.", "Batch", LogLevel.Warning );
            }
            finally
            {
                // This runs on every exit path, so navigation is unblocked and the children's
                // commands re-enable even after a failure.
                IsBatchRunning = false;
                OnPropertyChanged( nameof(IsNavigationBlocked) );
                HomingTests.NotifyFlipAndRotateCanExecuteChanged();
                Alpha3Tests.NotifyCommandsCanExecuteChanged();
                BacklashTests.NotifyRunCommandsCanExecuteChanged();
                RepeatabilityTests.NotifyRunCommandsCanExecuteChanged();
                AccuracyTests.NotifyRunCommandsCanExecuteChanged();
                WobbleTests.NotifyRunCommandsCanExecuteChanged();
            }
        }

        /// <summary>
        /// This is false during a batch or while any other registered guard blocks, and it is
        /// re-evaluated when a child reports a change to IsNavigationBlocked.
        /// </summary>
        private bool CanRunAllSuites() => !IsBatchRunning && !_guardService.IsAnyOtherGuardBlocking(this);

        [RelayCommand]
        private void CloseBatchStatus()
        {
            IsBatchStatusVisible = false;
        }

        protected override void OnDispatcherQueueChanged()
        {
            base.OnDispatcherQueueChanged();
            // Main and all six children get the same queue, so their UI updates go to the page's
            // thread.
            Main.DispatcherQueue = DispatcherQueue;
            HomingTests.DispatcherQueue = DispatcherQueue;
            Alpha3Tests.DispatcherQueue = DispatcherQueue;
            BacklashTests.DispatcherQueue = DispatcherQueue;
            RepeatabilityTests.DispatcherQueue = DispatcherQueue;
            AccuracyTests.DispatcherQueue = DispatcherQueue;
            WobbleTests.DispatcherQueue = DispatcherQueue;
        }

        /// <summary>
        /// The message goes to the on-screen list and also to the log with a category prefix. For
        /// example, category "Batch" and message "Batch run cancelled." log "[Batch] Batch run
        /// cancelled." as a warning, and any level other than Warning or Error is logged as Info.
        /// </summary>
        public void AddStatusMessage( string message, string category, LogLevel level = LogLevel.Info )
        {
            StatusMessageControl.Add( new StatusMessage( message, category, level ) );
            string line = $"[{category}] {message}";
            switch ( level )
            {
                case LogLevel.Warning:
                    Log.Warn( line );
                    break;
                case LogLevel.Error:
                    Log.Error( line );
                    break;
                default:
                    Log.Info( line );
                    break;
            }
        }

        public void OnNavigatedTo( object parameter )
        {
            // Activate the controller before the child ViewModels.
            OnActivated();

            // Main and HomingTests receive the navigation parameter, while the others are only
            // activated. Wobble specs are reloaded after activation, and the status list is
            // cleared on every entry.
            Main.OnNavigatedTo( parameter );
            HomingTests.OnNavigatedTo( parameter );
            Alpha3Tests.OnActivated();
            BacklashTests.OnActivated();
            RepeatabilityTests.OnActivated();
            AccuracyTests.OnActivated();
            WobbleTests.OnActivated();
            WobbleTests.ReloadSpecsFromConfig();
            StatusMessageControl.Clear();
        }

        public void OnNavigatedFrom()
        {
            // Teardown runs in reverse of entry, with the children first and this controller
            // deactivated last.
            Main.OnNavigatedFrom();
            HomingTests.OnNavigatedFrom();
            Alpha3Tests.OnDeactivated();
            BacklashTests.OnDeactivated();
            RepeatabilityTests.OnDeactivated();
            AccuracyTests.OnDeactivated();
            WobbleTests.OnDeactivated();
            OnDeactivated();
        }

        private void OnChildVmPropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            // Only changes to IsNavigationBlocked matter, and every other property change is
            // ignored.
            if( e.PropertyName != nameof(INavigationGuard.IsNavigationBlocked) )
            {
                return;
            }

            // Every child and the batch command are refreshed together, so one child starting or
            // stopping a run disables or re-enables the others.
            HomingTests.NotifyFlipAndRotateCanExecuteChanged();
            Alpha3Tests.NotifyCommandsCanExecuteChanged();
            BacklashTests.NotifyRunCommandsCanExecuteChanged();
            RepeatabilityTests.NotifyRunCommandsCanExecuteChanged();
            AccuracyTests.NotifyRunCommandsCanExecuteChanged();
            WobbleTests.NotifyRunCommandsCanExecuteChanged();
            RunAllSuitesCommand.NotifyCanExecuteChanged();
        }

    }

    /// <summary>
    /// TestOptions holds the timing values for the tests, and its defaults apply only until the
    /// page constructor copies the persisted values over them.
    /// </summary>
    class TestOptions
    {
        public int DwellTimeSec { get; set; } = 10;

        public int AccuracyDwellTimeSec { get; set; } = 2;

        public int ReadTimeSec { get; set; } = 5;

        /// <summary>
        /// ToSnapshot copies the three current values into a new GeneralSettingsSnapshot, so later
        /// edits to the options do not change a snapshot already taken.
        /// </summary>
        public AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Models.GeneralSettingsSnapshot ToSnapshot()
            => new()
            {
                DwellTimeSec = DwellTimeSec,
                AccuracyDwellTimeSec = AccuracyDwellTimeSec,
                ReadTimeSec = ReadTimeSec,
            };
    }
}
