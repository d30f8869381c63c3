using Microsoft.UI.Xaml;
using AlbeNex.LR.Toolkit11.Activation;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.Toolkit11.Views;

namespace AlbeNex.LR.Toolkit11.Services;

/// <summary>
/// Starts the app's window: applies the saved theme, puts the shell into the main window, lets the
/// first activation handler that can take the arguments navigate (the default one opens the Device
/// page), and shows the window.
/// </summary>
internal class ActivationService : IActivationService
{
    private readonly ActivationHandler<LaunchActivatedEventArgs> _defaultHandler;
    private readonly IEnumerable<IActivationHandler> _activationHandlers;
    private readonly IThemeSelectorService _themeSelectorService;

    public ActivationService(ActivationHandler<LaunchActivatedEventArgs> defaultHandler, IEnumerable<IActivationHandler> activationHandlers, IThemeSelectorService themeSelectorService)
    {
        _defaultHandler = defaultHandler;
        _activationHandlers = activationHandlers;
        _themeSelectorService = themeSelectorService;
    }

    public async Task ActivateAsync(object activationArgs)
    {
        await _themeSelectorService.InitializeAsync();

        if (App.MainWindow.Content == null)
        {
            App.MainWindow.Content = App.GetService<ShellPage>();
        }

        var handler = _activationHandlers.FirstOrDefault(h => h.CanHandle(activationArgs));
        if (handler != null)
            await handler.HandleAsync(activationArgs);
        else if (_defaultHandler.CanHandle(activationArgs))
            await _defaultHandler.HandleAsync(activationArgs);

        App.MainWindow.Activate();

        await _themeSelectorService.SetRequestedThemeAsync();
    }
}
