/*
 * Builds the list of health tool entries shown on one page. The full set of tool definitions is
 * fetched once from the tool service and narrowed to the types in a fixed list, in that list's
 * order. Each definition the current user level allows is wrapped in a ToolDefinitionViewModel
 * inside Source. Navigating to the page subscribes to user level changes and refreshes; navigating
 * away unsubscribes, so re-filtering happens only while the page is shown.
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
/// Sets the runtime class name this object reports through CsWinRT interop to the
/// INotifyPropertyChanged interface name.
/// </summary>
[global::WinRT.WinRTRuntimeClassName("Microsoft.UI.Xaml.Data.INotifyPropertyChanged")]
internal class HealthViewModel : ObservableRecipient, INavigationAware
{
    // Tool entries in display order.
    private static readonly List<Type> ViewModeTypesOrdered =
    [
        typeof(SelfTestPageViewModel),
        typeof(FlipTestPageViewModel),
        typeof(EnvironmentPageViewModel)
    ];

    private INavigationService _navigationService;
    private IWindowManagerService _windowManagerService;
    private IToolService _toolService;

    // Cached tool definitions for this ViewModel, filtered and ordered from the shared ToolConfig.
    // Fetched asynchronously from GetContentGridDataAsync once and reused on every refresh.
    private List<ToolkitUI11.Models.ToolDefinition> _tools;

    // Generation counter: incremented at the start of each RefreshSourceAsync call so that a
    // slower, earlier call cannot overwrite the results of a faster, later one.
    private int _refreshGeneration;

    public HealthViewModel(INavigationService navigationService, IWindowManagerService windowManagerService, 
        IToolService toolService)
    {
        _navigationService = navigationService;
        _windowManagerService = windowManagerService;
        _toolService = toolService;

        Source = new ObservableCollection<ToolDefinitionViewModel>();
    }

    public ObservableCollection<ToolDefinitionViewModel> Source { get; }

    /// <summary>
    /// Order comes from SelectMany over the fixed type list. If the service returns an Environment
    /// definition and then a SelfTest one, the result is SelfTest then Environment. Types must
    /// match exactly. A type with no definition adds nothing, and several definitions of one type
    /// keep the service's order.
    /// </summary>
    private async Task<List<ToolkitUI11.Models.ToolDefinition>> GetOrderedToolsAsync()
    {
        if (_tools is not null)
        {
            return _tools;
        }

        var allTools = await _toolService.GetContentGridDataAsync();
        _tools = ViewModeTypesOrdered
            .SelectMany(type => allTools.Where(td => td.ViewModelType == type))
            .ToList();
        return _tools;
    }

    public async void OnNavigatedTo(object parameter)
    {
        // The subscription comes before the first refresh. A level change during the initial load
        // therefore starts a newer refresh, and that newer refresh supersedes this one.
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
        await RefreshSourceAsync();
    }

    public void OnNavigatedFrom()
    {
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
    }

    private async void OnUserLevelChanged(object sender, ValueChangedEventArgs<Common11.Settings.Config.UserLevel> e)
    {
        await RefreshSourceAsync();
    }

    private async Task RefreshSourceAsync()
    {
        var generation = ++_refreshGeneration;
        try
        {
            var tools = await GetOrderedToolsAsync();

            // A newer call started while we were awaiting -- discard these stale results.
            if (generation != _refreshGeneration)
            {
                return;
            }

            // No await follows the stale check, so clearing and refilling run as one uninterrupted
            // step, and the bound view never sees a half-built list from two refreshes.
            Source.Clear();
            // Levels are compared as integers. With a current level of 2, a tool that needs 2 is
            // shown and one that needs 3 is left out.
            foreach (var item in tools.Where(item => (int)Context.Instance.CurrentUserLevel >= (int)item.UserLevel))
            {
                Source.Add(new ToolDefinitionViewModel(item, _navigationService, _windowManagerService));
            }
        }
        catch (Exception ex)
        {
            // Only the message is logged and the exception stops here, so the async void callers
            // never see it. If the fetch failed, _tools is still null and the next refresh asks
            // the service again; Source keeps its previous entries.
            AlbeNex.LR.Common11.LogManager.GetLogger().Error($"Exception in {GetType().Name}.RefreshSourceAsync: {ex.Message}");
        }
    }
}
