/*
 * Provides commands that home the azimuth, elevation and focus stage axes one at a time or all
 * together, and that measure azimuth and elevation read head separation. Each command sends one
 * HomeRequest to the controller and reports the outcome in Status. Advanced buttons are shown when
 * the current user level is above zero; the page subscribes to user-level changes on navigating to
 * it and unsubscribes on navigating away. The handlers are async void, so each one catches every
 * exception and turns it into a status message.
 */
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

internal class HomePageViewModel : ControllerViewModel, INavigationAware
{
    private readonly UI11.Contracts.Services.INavigationService _navigationService;

    /// <summary>
    /// Each command is created on first access by its property below and reused after that.
    /// </summary>
    private ICommand? _homeAzimuthCommand;
    private ICommand? _homeElevationCommand;
    private ICommand? _homeFocusStageCommand;
    private ICommand? _homeAllCommand;
    private ICommand? _azSeparationCommand;
    private ICommand? _elSeparationCommand;

    /// <summary>
    /// Set only through UpdateStatus, which raises the change notification because this plain
    /// auto-property does not.
    /// </summary>
    public string Status { get; private set; } = string.Empty;

    public ICommand HomeAzimuthCommand => _homeAzimuthCommand ??= new RelayCommand(HomeAzimuth);
    public ICommand HomeElevationCommand => _homeElevationCommand ??= new RelayCommand(HomeElevation);
    public ICommand HomeFocusStageCommand => _homeFocusStageCommand ??= new RelayCommand(HomeFocusStage);
    public ICommand HomeAllCommand => _homeAllCommand ??= new RelayCommand(HomeAll);
    public ICommand AzSeparationCommand => _azSeparationCommand ??= new RelayCommand(AzSeparation);
    public ICommand ElSeparationCommand => _elSeparationCommand ??= new RelayCommand(ElSeparation);
    public bool ShowAdvancedButtons { get; private set; }

    public HomePageViewModel(UI11.Contracts.Services.INavigationService navigationService)
    {
        _navigationService = navigationService;
        // Evaluated once here; after that only OnUserLevelChanged updates it, and only while the
        // page is shown.
        ShowAdvancedButtons = (int)Context.Instance.CurrentUserLevel > 0;
    }

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
        // Removed again in OnNavigatedFrom, so the shared Context instance stops calling this view
        // model once the page is left.
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
    }

    public void OnNavigatedFrom()
    {
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
        OnDeactivated();
    }

    private void OnUserLevelChanged(object? sender, ValueChangedEventArgs<Common11.Settings.Config.UserLevel> e)
    {
        ShowAdvancedButtons = (int)e.NewValue > 0;
        OnPropertyChanged(nameof(ShowAdvancedButtons));
    }

    private void UpdateStatus(string msg)
    {
        // With no dispatcher queue the status is set on the calling thread; otherwise calls from
        // other threads are re-posted to the UI thread.
        if (DispatcherQueue is not null && !DispatcherQueue.HasThreadAccess)
        {
            DispatcherQueue.TryEnqueue(()=>UpdateStatus(msg));
            return;
        }
        Status = msg;
        OnPropertyChanged(nameof(Status));
    }

    /// <summary>
    /// The catch blocks keep errors from leaving this async void method. If Controller is null, the
    /// null-forgiving access throws and the error is reported as a handled exception.
    /// ConfigureAwait(true) resumes on the captured context, so the follow-up status update
    /// normally needs no re-posting.
    /// </summary>
    async private void HomeAzimuth()
    {
        try
        {
            UpdateStatus("Homing Azimuth axis ...");
            var rsp = await Controller!.HomeAsync(new HomeRequest(HomeCommand.HomeAz)).ConfigureAwait(true);
            // A response with Success false is reported as a failure without any exception.
            UpdateStatus(rsp.Success ? "Azimuth homed successfully." : "Azimuth did not home properly, check health codes for further information.");
        }
        catch (OperationCanceledException)
        {
            UpdateStatus("Azimuth homing cancelled.");
        }
        catch (Exception ex)
        {
            UpdateStatus("Handled exception: '" + ex.Message + "'.  Check health codes for further information");
        }
    }

    async private void HomeElevation()
    {
        try
        {
            UpdateStatus("Homing Elevation axis ...");
            var rsp = await Controller!.HomeAsync(new HomeRequest(HomeCommand.HomeEl)).ConfigureAwait(true);
            UpdateStatus(rsp.Success ? "Elevation homed successfully." : "Elevation did not home properly, check health codes for further information.");
        }
        catch (OperationCanceledException)
        {
            UpdateStatus("Elevation homing cancelled.");
        }
        catch (Exception ex)
        {
            UpdateStatus("Handled exception: '" + ex.Message + "'.  Check health codes for further information");
        }
    }

    async private void HomeFocusStage()
    {
        try
        {
            UpdateStatus("Homing Focus Stage axis ...");
            var rsp = await Controller!.HomeAsync(new HomeRequest(HomeCommand.HomeFs)).ConfigureAwait(true);
            UpdateStatus(rsp.Success ? "Focus Stage homed successfully." : "Focus Stage did not home properly, check health codes for further information.");
        }
        catch (OperationCanceledException)
        {
            UpdateStatus("Focus Stage homing cancelled.");
        }
        catch (Exception ex)
        {
            UpdateStatus("Handled exception: '" + ex.Message + "'.  Check health codes for further information");
        }
    }

    async private void HomeAll()
    {
        try
        {
            UpdateStatus("Homing all axes ...");
            var rsp = await Controller!.HomeAsync(new HomeRequest(HomeCommand.HomeAll)).ConfigureAwait(true);
            // One request and one Success flag cover all axes, so the message cannot say which
            // axis failed.
            UpdateStatus(rsp.Success ? "All axes homed successfully." : "At least one axis did not home properly, check health codes for further information.");
        }
        catch (OperationCanceledException)
        {
            UpdateStatus("Homing cancelled.");
        }
        catch (Exception ex)
        {
            UpdateStatus("Handled exception: '" + ex.Message + "'.  Check health codes for further information");
        }
    }

    /// <summary>
    /// Uses the homing call with a separation command. Separation is multiplied by 180/π for
    /// display, so a value of 0.01 is shown as about 0.573 deg.
    /// </summary>
    async private void AzSeparation()
    {
        try
        {
            UpdateStatus("Measuring Azimuth read head separation ...");
            var rsp = await Controller!.HomeAsync(new HomeRequest(HomeCommand.AzSeparation)).ConfigureAwait(true);
            UpdateStatus(rsp.Success ? $"Azimuth read head separation is {rsp.Separation * 180d / Math.PI} deg." : "Unable to measure the Azimuth read head separation.");
        }
        catch (OperationCanceledException)
        {
            UpdateStatus("Azimuth separation measurement cancelled.");
        }
        catch (Exception ex)
        {
            UpdateStatus("Handled exception: '" + ex.Message + "'.  Check health codes for further information");
        }
    }

    /// <summary>
    /// Same flow as AzSeparation, using the elevation separation command.
    /// </summary>
    async private void ElSeparation()
    {
        try
        {
            UpdateStatus("Measuring Elevation read head separation ...");
            var rsp = await Controller!.HomeAsync(new HomeRequest(HomeCommand.ElSeparation)).ConfigureAwait(true);
            UpdateStatus(rsp.Success ? $"Elevation read head separation is {rsp.Separation * 180d / Math.PI} deg." : "Unable to measure the Elevation read head separation.");
        }
        catch (OperationCanceledException)
        {
            UpdateStatus("Elevation separation measurement cancelled.");
        }
        catch (Exception ex)
        {
            UpdateStatus("Handled exception: '" + ex.Message + "'.  Check health codes for further information");
        }
    }
}
