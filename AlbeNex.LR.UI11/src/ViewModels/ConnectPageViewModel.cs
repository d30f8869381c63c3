/*
 * Drives the connect page. The user either picks a host from the list of laser hosts seen online
 * or types an IPv4 address, which data annotations validate. ConnectEnabled is recomputed whenever
 * the mode, selection, validation errors, list items or connecting state change. After
 * SetResultSource has been called, the page runs in modal mode: a successful connect completes the
 * result with true and raises CloseRequested, and Cancel completes it with false. Otherwise a
 * successful connect navigates back. A running attempt can be cancelled through a per-attempt
 * CancellationTokenSource.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace AlbeNex.LR.UI11.ViewModels;

internal partial class ConnectPageViewModel : ObservableValidator, INavigationAware, IPageResultProvider<bool>
{
    /// <summary>Raised when the connect/cancel dialog should close in modal mode.</summary>
    public event EventHandler? CloseRequested;

    /// <summary>
    /// List mode is the default. The constructor and the collection handler switch to manual entry
    /// when the list is empty.
    /// </summary>
    private bool _isSelectFromList = true;

    public ConnectPageViewModel(INavigationService navigationService, IControllerContext controllerContext)
    {
        _navigationService = navigationService;
        _controllerContext = controllerContext;
        // Assigned to the field directly, so no validation runs here. OnNavigatedTo validates the
        // address later.
        _ipAddress = Context.Instance.ApplicationSettings.UserPreferences.LastConnectionAddress;
        OnlineLrs = new LrOnlineHostsListViewModel(Context.Instance.LrBroadcastInfoListener.OnlineLrs);
        OnlineLrs.ItemUpdated += OnlineLrs_ItemUpdated;
        OnlineLrs.CollectionChanged += OnlineLrs_CollectionChanged;
        ErrorsChanged += ConnectViewModel_ErrorsChanged;

        // With no hosts listed, list mode could never enable Connect, so manual entry is shown
        // instead.
        if (OnlineLrs.Count == 0)
        {
            IsSelectFromList = false;
        }
    }

    /// <summary>
    /// Setting the source is what turns on modal mode. IsModalMode and ShowCancel are derived from
    /// this field, so both are notified here.
    /// </summary>
    public void SetResultSource(TaskCompletionSource<bool> resultSource)
    {
        _resultSource = resultSource;
        OnPropertyChanged(nameof(IsModalMode));
        OnPropertyChanged(nameof(ShowCancel));
    }

    public bool IsModalMode => _resultSource is not null;

    /// <summary>
    /// Cancel is hidden while a connection attempt is running.
    /// </summary>
    public bool ShowCancel => IsModalMode && !_isConnecting;

    internal LrOnlineHostsListViewModel OnlineLrs { get; }

    private void OnlineLrs_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // This only switches to manual entry when the list empties. Hosts appearing later do not
        // switch back to list mode.
        if (OnlineLrs.Count == 0)
        {
            IsSelectFromList = false;
        }
    }


    public bool IsSelectFromList
    {
        get => _isSelectFromList;
        set
        {
            if (_isSelectFromList != value)
            {
                // The outer check means ConnectEnabled is only notified when the mode actually
                // changes.
                SetProperty(ref _isSelectFromList, value);
                OnPropertyChanged(nameof(ConnectEnabled));
            }
        }
    }

    private LrOnlineHostViewModel? _selectedLr;
    public LrOnlineHostViewModel? SelectedLr
    {
        get => _selectedLr;
        set
        {
            SetProperty(ref _selectedLr, value);
            OnPropertyChanged(nameof(ConnectEnabled));
        }
    }

    private string? _ipAddress;
    /// <summary>
    /// The pattern checks only the dotted four-group shape, not the range of each number.
    /// IPAddress.Parse in ConnectClick runs inside its try, so a parse failure becomes
    /// ConnectionError.
    /// </summary>
    [Required(ErrorMessage = "A valid IPv4 Address is required")]
    [RegularExpression(@"^(?:[0-9]{1,3}\.){3}[0-9]{1,3}$", ErrorMessage = "A valid IPv4 Address is required")]
    public string? IpAddress
    {
        get => _ipAddress;
        // The true argument validates on every set. That raises ErrorsChanged, which refreshes
        // ValidationErrors and ConnectEnabled.
        set => SetProperty(ref _ipAddress, value, true);
    }

    private bool _isConnecting;
    public bool IsConnecting
    {
        get => _isConnecting;
        set
        {
            SetProperty(ref _isConnecting, value);
            OnPropertyChanged(nameof(ConnectEnabled));
            OnPropertyChanged(nameof(ShowCancel));
        }
    }

    // Handle the clicking of the Connect button
    [RelayCommand]
    private async Task ConnectClick()
    {
        ConnectionError = null;

        // In list mode with no selection, the address is null and the click does nothing.
        var ipAddress = IsSelectFromList ? SelectedLr?.IpAddress : IpAddress;
        if (ipAddress == null)
        {
            return;
        }

        var controller = Controller;
        // A fresh token source is created for each attempt. StopConnectClick cancels it while the
        // attempt runs.
        _connectCts = new CancellationTokenSource();

        try
        {
            IsConnecting = true;
            await controller.ConnectAsync(IPAddress.Parse(ipAddress), _connectCts.Token);
            // Success is judged by IsConnected after the call. If that is false and no exception
            // was thrown, the page stays open with no error shown.
            if (controller.IsConnected)
            {
                // TrySetResult does not throw if the result was already completed.
                _resultSource?.TrySetResult(true);
                if (IsModalMode)
                {
                    CloseRequested?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    _navigationService.GoBack();
                }
            }
        }
        catch (OperationCanceledException)
        {
            // A user cancel is only logged and does not set ConnectionError.
            LogManager.GetLogger().Info($"Connection attempt to {ipAddress} was cancelled by the user.");
        }
        catch (Exception ex)
        {
            ConnectionError = ex.Message;
            LogManager.GetLogger().Warn($"Connection attempt to {ipAddress} failed: {ex.GetBaseException().Message}");
        }
        finally
        {
            // Resetting IsConnecting re-enables Connect. Nulling the token source makes a later
            // StopConnectClick do nothing.
            IsConnecting = false;
            _connectCts.Dispose();
            _connectCts = null;
        }
    }

    [RelayCommand]
    private async Task StopConnectClick()
    {
        try
        {
            // The token source is null whenever no attempt is in progress.
            if (_connectCts is not null)
            {
                await _connectCts.CancelAsync();
            }
        }
        catch (Exception ex)
        {
            ConnectionError = ex.Message;
        }
    }

    [RelayCommand]
    private void CancelClick()
    {
        // Outside modal mode there is no result to complete and no dialog to close.
        if (!IsModalMode)
        {
            return;
        }

        _resultSource?.TrySetResult(false);
        CloseRequested?.Invoke(this, EventArgs.Empty);
    }

    private string? _connectionError;

    public string? ConnectionError
    {
        get => _connectionError;
        set => SetProperty(ref _connectionError, value);
    }

    private void OnlineLrs_ItemUpdated(object? sender, EventArgs e)
    {
        // Item updates can change the selected host's CanConnectTo, so ConnectEnabled is
        // re-evaluated.
        OnPropertyChanged(nameof(ConnectEnabled));
    }

    public bool ConnectEnabled
    {
        get
        {
            if (IsConnecting)
                return false;

            if(IsSelectFromList)
            {
                var selectedLr = SelectedLr;   // while from "cached" list
                // List mode needs a selected host whose CanConnectTo is true. A null selection
                // gives false.
                return selectedLr is { CanConnectTo: true };
            }
            else
            {
                // HasErrors covers every validated property, and IpAddress is the only annotated
                // one.
                return !HasErrors; // while entering manually
            }
        }
    }

    /// <summary>
    /// Read through the context on each use rather than cached.
    /// </summary>
    private AlbeNex.LR.Comm11.Controller Controller => _controllerContext.Controller;

    private readonly INavigationService _navigationService;
    private readonly IControllerContext _controllerContext;
    private TaskCompletionSource<bool>? _resultSource;
    private CancellationTokenSource? _connectCts;

    #region INavigationAware

    public void OnNavigatedTo(object parameter)
    {
        // Without this call, the address loaded from preferences would show no validation result
        // until it was edited.
        ValidateAllProperties(); // needed to show initial validation results
    }

    public void OnNavigatedFrom()
    {
    }

    private void ConnectViewModel_ErrorsChanged(object? sender, System.ComponentModel.DataErrorsChangedEventArgs e)
    {
        OnPropertyChanged(nameof(ValidationErrors));
        OnPropertyChanged(nameof(ConnectEnabled));
    }

    /// <summary>
    /// Joins the IpAddress error messages with one message per line.
    /// </summary>
    public string ValidationErrors => string.Join(Environment.NewLine, GetErrors(nameof(IpAddress)).Select(e => e.ErrorMessage));

    #endregion
}
