/*
 * Backs the beam position page. It shows the laser's actual position as X/Y/Z and keeps editable
 * azimuth, elevation and range fields that start equal to the actual position. Commands send
 * either those fields or the flipped current position to the controller, and any failure is
 * exposed through LastError. OnNavigatedTo subscribes to focused-range (PMA) and user-level
 * events, and OnNavigatedFrom removes both subscriptions, so the page only reacts to them while it
 * is shown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Utils;

namespace AlbeNex.LR.UI11.ViewModels;

internal partial class BeamPositionPageViewModel : ControllerViewModel, INavigationAware
{
    #region Private fields

    /// <summary>
    /// Written only through the LastError setter, so the change notifications for both error
    /// properties are raised together.
    /// </summary>
    private Exception? _lastError;

    [ObservableProperty]
    public partial double DesiredAzimuth { get; set; }

    [ObservableProperty]
    public partial double DesiredElevation { get; set; }

    [ObservableProperty]
    public partial double DesiredRange { get; set; }

    [ObservableProperty]
    public partial double CurrentXPos { get; set; }

    [ObservableProperty]
    public partial double CurrentYPos { get; set; }

    [ObservableProperty]
    public partial double CurrentZPos { get; set; }

    [ObservableProperty]
    public partial double CurrentFocusedRange { get; set; }

    [ObservableProperty]
    public partial bool BacksightButtonVisible { get; set; }

    #endregion

    #region Public properties

    public Exception? LastError
    {
        get => _lastError;
        private set
        {
            // This is a reference comparison. Clearing an error that is already null, as each
            // command does first, raises no notifications.
            if (_lastError == value)
                return;

            _lastError = value;

            OnPropertyChanged(nameof(LastError));
            // LastErrorMessage is computed from LastError, so bindings to it only refresh if it is
            // notified explicitly here.
            OnPropertyChanged(nameof(LastErrorMessage));
        }
    }

    public string? LastErrorMessage => LastError?.Message;

    #endregion

    #region Construction

    public BeamPositionPageViewModel(INavigationService navigationService)
    
    {
        // Get positions from the LR
        var currentPosition = Controller.CurrentPosition;
        // The displayed X/Y/Z use the converted Cartesian point, while the desired fields below
        // take the spherical Az/El/Range from the same reading.
        var posPoint = currentPosition.ToPoint3D();

        // Populate the displayed positions
        CurrentXPos = posPoint.X;
        CurrentYPos = posPoint.Y;
        CurrentZPos = posPoint.Z;

        DesiredAzimuth = currentPosition.Az;
        DesiredElevation = currentPosition.El;
        DesiredRange = currentPosition.Range;

        CurrentFocusedRange = Controller.CurrentFocusedRange;

        // Same test as OnUserLevelChanged: Service users and above see the button.
        BacksightButtonVisible = (Context.Instance.CurrentUserLevel >= UserLevel.Service);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Refreshes only the displayed X/Y/Z. The desired azimuth, elevation and range are left alone,
    /// so values the user is typing are not overwritten.
    /// </summary>
    protected override void OnPositionChanged()
    {
        var pos = Controller.CurrentPosition.ToPoint3D();
        CurrentXPos = pos.X;
        CurrentYPos = pos.Y;
        CurrentZPos = pos.Z;
    }

    #endregion

    #region Commands

    /// <summary>Directs the Controller to set the LR position to the Pos, El, and Range</summary>
    [RelayCommand]
    public async Task SetPosition()
    {
        try
        {
            // Clearing first removes a stale error from an earlier attempt. A new failure then
            // replaces it in the catch.
            LastError = null;
            await Controller.SetPositionAsync(DesiredAzimuth, DesiredElevation, DesiredRange);
        }
        catch (Exception ex)
        {
            // The exception is not rethrown. It reaches the user only through LastError and
            // LastErrorMessage.
            LastError = ex;
        }
    }

    /// <summary>Directs the Controller to get the current (actual) positions from the LR</summary>
    [RelayCommand]
    public void GetPosition()
    {
        // Copies the actual position into the desired fields, which discards any edits that were
        // not sent.
        var pos = Controller.CurrentPosition;
        DesiredAzimuth = pos.Az;
        DesiredElevation = pos.El;
        DesiredRange = pos.Range;
    }

    /// <summary>Directs the Controller to set the LR position to the flipped Pos, El, and Range</summary>
    [RelayCommand]
    public async Task GoToBacksight()
    {
        try
        {
            LastError = null;
            // Uses the controller's current actual position, not the desired fields, as the
            // starting point for the flip.
            var backSightPos = Controller.CurrentPosition.FlipSight();
            await Controller.SetPositionAsync(backSightPos);
        }
        catch (Exception ex)
        {
            LastError = ex;
        }
    }

    #endregion

    #region INavigationAware

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
        Controller.OnPmaChanged += Controller_OnPmaChanged;
        // Re-reads the focused range because PMA events are not handled while the page is away, so
        // the value may be stale.
        UpdateCurrentFocusedRange();
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
    }

    public void OnNavigatedFrom()
    {
        // Removing both handlers stops the controller and Context from calling into this view
        // model after the page is left.
        Controller.OnPmaChanged -= Controller_OnPmaChanged;
        OnDeactivated();
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
    }

    #endregion

    private void Controller_OnPmaChanged(object? sender, DataEventArgs<AlbeNex.LR.Comm11.Channels.PmaValues> e)
    {
        // Without a dispatcher queue, the update is dropped rather than run off the UI thread.
        // OnNavigatedTo re-reads the value later.
        if (DispatcherQueue == null)
        {
            // We are not yet shown, so we can't do any UI updates
            return;
        }
        else
        {
            // Runs the property update on the view's dispatcher queue, so the bound property
            // changes on the UI thread.
            DispatcherQueue.TryRunOrEnqueue(UpdateCurrentFocusedRange);
        }
    }

    private void UpdateCurrentFocusedRange()
    {
        CurrentFocusedRange = Controller.CurrentFocusedRange;
    }

    private void OnUserLevelChanged(object? sender, ValueChangedEventArgs<UserLevel> e)
    {
        // This uses the same Service-or-higher threshold that the constructor applies to the user
        // level at creation.
        BacksightButtonVisible = (e.NewValue >= UserLevel.Service);
    }


}
