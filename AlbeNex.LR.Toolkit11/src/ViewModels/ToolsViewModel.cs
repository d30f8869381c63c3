/*
 * Supplies the tools page's entries from a fixed list of view model types, most of them from the
 * internal UI assemblies. The tool service's definitions are fetched once, kept only for listed
 * types in list order, and cached. Every refresh shows the cached entries whose required user
 * level the current level meets. Refreshes are triggered by arriving at the page and by user level
 * changes while it is shown. A generation counter lets only the newest refresh write to Source.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using Microsoft.UI.Xaml.Data;

using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.Toolkit11.ViewModels;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
using AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;
using AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;

using System.Collections.ObjectModel;

namespace AlbeNex.LR.Toolkit11.ViewModels;

/// <summary>
/// The type list has 23 entries. FrequencySpectrumPageViewModel also appears in the measurement
/// page's list, and each page filters the same service data independently, so that tool can show on
/// both. The position in this list alone sets the display order.
/// </summary>
internal class ToolsViewModel : ObservableRecipient, INavigationAware
{
    // Tool entries in display order.
    private static readonly List<Type> ViewModeTypesOrdered =
    [
        typeof(DriveFilePageViewModel),
        typeof(AngleCalPageViewModel),
        typeof(FirmwareControlPageViewModel),
        typeof(NetworkConfigPageViewModel),
        typeof(FirmwareMaintenancePageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.HomePageViewModel),
        typeof(B89PageViewModel),
        typeof(FrequencySpectrumPageViewModel),
        typeof(FocusStagePageViewModel),
        typeof(MotionControlPageViewModel),
        typeof(MultiPointTestPageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.AmpControlPageViewModel),
        typeof(ToolkitUIInternal11.RangeCalibration.ViewModels.RangeCalibrationPageViewModel),
        typeof(ToolkitUIInternal11.ScannerTester.ViewModels.ScannerTesterPageViewModel),
        typeof(ToolkitUIInternal11.ScannerTester.ViewModels.AutocollimatorPageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.PowerCycleControlPageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.SpectrumCalibratePageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.TmvAnalysisPageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.RobotTestReportPageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.ToolingBallStudyPageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.TrihedralStudyPageViewModel),
        typeof(ToolkitUIInternal11.ViewModels.AxisExercisePageViewModel),
        typeof(VideoTileTestPageViewModel)
    ];

    /// <summary>
    /// These services are passed to each entry wrapper; the wrappers use the navigation and window
    /// services for their commands.
    /// </summary>
    private INavigationService _navigationService;
    private IWindowManagerService _windowManagerService;
    private IToolService _toolService;

    // Cached tool definitions for this ViewModel, filtered and ordered from the shared ToolConfig.
    // Fetched asynchronously from GetContentGridDataAsync once and reused on every refresh.
    private List<ToolkitUI11.Models.ToolDefinition> _tools;

    // Generation counter: incremented at the start of each RefreshSourceAsync call so that a
    // slower, earlier call cannot overwrite the results of a faster, later one.
    private int _refreshGeneration;

    public ToolsViewModel(INavigationService navigationService, IWindowManagerService windowManagerService, 
        IToolService toolService)
    {
        _navigationService = navigationService;
        _windowManagerService = windowManagerService;
        _toolService = toolService;

        Source = new ObservableCollection<ToolDefinitionViewModel>();
    }

    public ObservableCollection<ToolDefinitionViewModel> Source { get; }

    /// <summary>
    /// Results are fetched only while _tools is null. Once set, the list is returned as is, so
    /// changes in the service's data are not picked up afterwards.
    /// </summary>
    private async Task<List<ToolkitUI11.Models.ToolDefinition>> GetOrderedToolsAsync()
    {
        if (_tools is not null)
        {
            return _tools;
        }

        var allTools = await _toolService.GetContentGridDataAsync();
        // Each type contributes its matching definitions in sequence. If the service returns Video
        // Tile, then B89, then Drive File definitions, the result is Drive File, B89, Video Tile.
        // Unlisted types are dropped, and listed types without a definition leave no gap.
        _tools = ViewModeTypesOrdered
            .SelectMany(type => allTools.Where(td => td.ViewModelType == type))
            .ToList();
        return _tools;
    }

    /// <summary>
    /// Called by navigation, which does not await it. Failures are logged inside RefreshSourceAsync
    /// and never reach this method.
    /// </summary>
    public async void OnNavigatedTo(object parameter)
    {
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
        await RefreshSourceAsync();
    }

    public void OnNavigatedFrom()
    {
        // Pairs with the subscription in OnNavigatedTo. Skipping it leaves the handler attached
        // and rebuilding Source while the page is hidden.
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
    }

    /// <summary>
    /// Async void is needed to match the event signature. Overlapping refreshes triggered here are
    /// resolved by the generation check.
    /// </summary>
    private async void OnUserLevelChanged(object sender, ValueChangedEventArgs<Common11.Settings.Config.UserLevel> e)
    {
        await RefreshSourceAsync();
    }

    private async Task RefreshSourceAsync()
    {
        // Example: call A gets 1 and awaits; call B gets 2 and finishes first. When A resumes, 1
        // no longer equals 2, so it returns without touching Source.
        var generation = ++_refreshGeneration;
        try
        {
            var tools = await GetOrderedToolsAsync();

            // A newer call started while we were awaiting -- discard these stale results.
            if (generation != _refreshGeneration)
            {
                return;
            }

            // Clearing then adding raises one reset and one add notification per entry on the
            // bound collection.
            Source.Clear();
            // The filter reads the current level at enumeration time, after the stale check.
            // Example: at level 3, every tool needing 3 or less is shown.
            foreach (var item in tools.Where(item => (int)Context.Instance.CurrentUserLevel >= (int)item.UserLevel))
            {
                Source.Add(new ToolDefinitionViewModel(item, _navigationService, _windowManagerService));
            }
        }
        catch (Exception ex)
        {
            // The log records only the type name and message; the stack trace is dropped.
            AlbeNex.LR.Common11.LogManager.GetLogger().Error($"Exception in {GetType().Name}.RefreshSourceAsync: {ex.Message}");
        }
    }
}
