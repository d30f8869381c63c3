/*
 * Supplies the measurement page's tool entries. Six view model types, in the order given, select
 * which definitions from the tool service appear. The definitions are loaded once and cached, and
 * every refresh filters them by the current user level and rebuilds Source with new
 * ToolDefinitionViewModel wrappers. The page must call OnNavigatedTo and OnNavigatedFrom in pairs,
 * because each call to OnNavigatedTo adds another user level handler.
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
[global::WinRT.WinRTRuntimeClassName("Microsoft.UI.Xaml.Data.INotifyPropertyChanged")]
internal class MeasureViewModel : ObservableRecipient, INavigationAware
{
    // Tool entries in display order.
    private static readonly List<Type> ViewModeTypesOrdered =
    [
        typeof(AutoMeasurePageViewModel),
        typeof(StarePageViewModel),
        typeof(BeamPositionPageViewModel),
        typeof(ScanPathPageViewModel),
        typeof(FrequencySpectrumPageViewModel),
        typeof(AutofocusPageViewModel)
    ];

    /// <summary>
    /// These services are passed unchanged to every ToolDefinitionViewModel built by a refresh.
    /// Only _toolService is used here directly.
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

    public MeasureViewModel(INavigationService navigationService, IWindowManagerService windowManagerService, 
        IToolService toolService)
    {
        _navigationService = navigationService;
        _windowManagerService = windowManagerService;
        _toolService = toolService;

        Source = new ObservableCollection<ToolDefinitionViewModel>();
    }

    public ObservableCollection<ToolDefinitionViewModel> Source { get; }

    private async Task<List<ToolkitUI11.Models.ToolDefinition>> GetOrderedToolsAsync()
    {
        if (_tools is not null)
        {
            return _tools;
        }

        // This is the only call to the tool service. It happens on the first refresh that finds
        // _tools empty, and later refreshes reuse the stored list.
        var allTools = await _toolService.GetContentGridDataAsync();
        // The result is grouped by type list position: for example, AutoMeasure definitions always
        // come before Autofocus ones, whatever order the service returns. Definitions of types not
        // listed are dropped.
        _tools = ViewModeTypesOrdered
            .SelectMany(type => allTools.Where(td => td.ViewModelType == type))
            .ToList();
        return _tools;
    }

    /// <summary>
    /// Declared async void to fit the navigation callback. RefreshSourceAsync catches its own
    /// exceptions, so nothing escapes to the caller.
    /// </summary>
    public async void OnNavigatedTo(object parameter)
    {
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
        await RefreshSourceAsync();
    }

    public void OnNavigatedFrom()
    {
        // Without this the context event would keep the view model reachable and keep rebuilding
        // Source for a page that is no longer shown.
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
    }

    private async void OnUserLevelChanged(object sender, ValueChangedEventArgs<Common11.Settings.Config.UserLevel> e)
    {
        // A level change needs no new fetch: the cached definitions are only re-filtered, so
        // raising the level adds entries and lowering it removes them.
        await RefreshSourceAsync();
    }

    private async Task RefreshSourceAsync()
    {
        // The number is taken before the first await, so every call gets a distinct value in start
        // order.
        var generation = ++_refreshGeneration;
        try
        {
            var tools = await GetOrderedToolsAsync();

            // A newer call started while we were awaiting -- discard these stale results.
            if (generation != _refreshGeneration)
            {
                return;
            }

            // The list is rebuilt from scratch, not diffed, so each entry is a new wrapper after
            // every refresh.
            Source.Clear();
            // A tool is kept when the current level, as an integer, is at least the tool's
            // required level. For example, current 1 and required 1 keeps it; current 1 and
            // required 2 hides it.
            foreach (var item in tools.Where(item => (int)Context.Instance.CurrentUserLevel >= (int)item.UserLevel))
            {
                Source.Add(new ToolDefinitionViewModel(item, _navigationService, _windowManagerService));
            }
        }
        catch (Exception ex)
        {
            AlbeNex.LR.Common11.LogManager.GetLogger().Error($"Exception in {GetType().Name}.RefreshSourceAsync: {ex.Message}");
        }
    }
}
