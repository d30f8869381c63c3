/*
 * Wraps one tool definition for display as a tile. The tile exposes the definition's name, symbol
 * and description. It offers two commands: one navigates to the tool's page in the current window,
 * and one opens the tool in a separate modeless window. Both commands act on the focused
 * controller from the host's controller monitor service.
 */
using System.Windows.Input;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using AlbeNex.LR.ToolkitUI11.Models;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using Microsoft.Extensions.DependencyInjection;

namespace AlbeNex.LR.Toolkit11.ViewModels;

internal class ToolDefinitionViewModel(ToolDefinition definition, INavigationService navigationService, IWindowManagerService windowManagerService) : ObservableObject
{
    #region "Private fields"

    private ToolDefinition _definition = definition;
    private INavigationService _navigationService = navigationService;
    private IWindowManagerService _windowManagerService = windowManagerService;

    private ICommand? _navigateCommand;
    private ICommand? _popOutCommand;

    #endregion

    #region "Commands"

    /// <summary>
    /// The async method's Task is discarded by the wrapping lambda, so the command does not track
    /// completion.
    /// </summary>
    public ICommand NavigateCommand => _navigateCommand ??= new RelayCommand(() => OnNavigate());

    public ICommand PopOutCommand => _popOutCommand ??= new RelayCommand(() => OnPopOut());

    #endregion 

    #region "Properties"

    public string Name => _definition.Name;

    public char Symbol => _definition.Symbol;

    /// <summary>
    /// An empty description falls back to generated text; for example, a tool named "B89" gets
    /// "Navigates to the B89 tool".
    /// </summary>
    public string Description => _definition.Description.Length > 0 ? _definition.Description : $"Navigates to the {_definition.Name} tool";

    /// <summary>
    /// Resolved again on every access, so it follows whichever controller is focused at the time.
    /// It throws when no controller is focused.
    /// </summary>
    private Controller Controller => UI11.Lib.Host.Services.GetRequiredService<UI11.Contracts.Services.IControllerMonitorService>().FocusedController
        ?? throw new Exception("Programming logic error. There must be a focused controller.");

    #endregion

    #region "Support Methods"

    private async Task OnNavigate()
    {
        // If a window for this tool name and controller is already open, that modeless window is
        // shown instead of navigating in place.
        if (_windowManagerService.IsWindowOpen(_definition.Name, Controller))
        {
            _windowManagerService.ShowModeless(_definition.Name, _definition.ViewModelType, Controller);
        }
        else 
        {
            // The tile is registered before navigating so the next page can start its connected
            // animation from it.
            _navigationService.SetListDataItemForNextConnectedAnimation(this);
            _navigationService.NavigateTo(_definition.ViewModelType);
        }

        await Task.CompletedTask;
    }

    private async Task OnPopOut()
    {
        _windowManagerService.ShowModeless(_definition.Name, _definition.ViewModelType, Controller);

        await Task.CompletedTask;
    }

    #endregion
}
