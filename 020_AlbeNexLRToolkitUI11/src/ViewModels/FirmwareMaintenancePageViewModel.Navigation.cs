using CommunityToolkit.Mvvm.ComponentModel;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// The busy flag the commands' CanExecute reads, and the synchronous INavigationAware entry points
/// that start the page's asynchronous navigation handlers.
/// </summary>
internal partial class FirmwareMaintenancePageViewModel
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotBusy))]
    [NotifyCanExecuteChangedFor(nameof(BackUpCommand), nameof(SupportCommand))]
    private bool _isOperationInProgress;

    public bool IsNotBusy => !IsOperationInProgress;

    public void OnNavigatedTo(object parameter) => _ = OnNavigatedToAsync(parameter);

    public void OnNavigatedFrom() => _ = OnNavigatedFromAsync();
}
