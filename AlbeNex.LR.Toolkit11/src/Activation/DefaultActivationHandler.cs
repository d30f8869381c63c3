using Microsoft.UI.Xaml;
using AlbeNex.LR.Toolkit11.ViewModels;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.Toolkit11.Activation;

/// <summary>
/// A plain launch opens the Device page, unless another handler already navigated somewhere.
/// </summary>
public class DefaultActivationHandler : ActivationHandler<LaunchActivatedEventArgs>
{
    private readonly INavigationService _navigationService;

    public DefaultActivationHandler(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    protected override bool CanHandleInternal(LaunchActivatedEventArgs args) => _navigationService.Frame?.Content == null;

    protected override async Task HandleInternalAsync(LaunchActivatedEventArgs args)
    {
        _navigationService.NavigateTo(typeof(DeviceViewModel), args.Arguments);
        await Task.CompletedTask;
    }
}
