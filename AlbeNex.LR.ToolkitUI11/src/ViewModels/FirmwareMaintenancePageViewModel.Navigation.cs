using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.RestUtilityClient;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUI11.Controls;
using AlbeNex.LR.ToolkitUI11.Firmware;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// The page state the XAML binds (connected/disconnected panels, busy flag, spinner, last backup
/// folder), the page's services, the Install/Restore/OpenBackupFolder commands, and the
/// INavigationAware entry points that start the page's asynchronous navigation handlers.
/// </summary>
internal partial class FirmwareMaintenancePageViewModel
{
    /// <summary>SSH port of the core (LRM) system at the unit's address.</summary>
    private const int SystemSshPort = 2223;

    /// <summary>SSH port of the video system at the unit's address (the camera answers on 22).</summary>
    private const int VideoSshPort = 22;

    private readonly IUiService li;

    /// <summary>The unit's REST utility server, reached at the address each call names.</summary>
    private RestService system => Controller.RestService;

    /// <summary>While set, a controller disconnect leaves the page as it is (the page disconnects on purpose).</summary>
    private bool _suppressDisconnectWarning;

    /// <summary>The page's own view of the connection; changed only by SetPageConnected.</summary>
    private bool _pageConnected;

    public FirmwareMaintenancePageViewModel(IUiService uiService)
    {
        li = uiService;
    }

    public readonly NmInfoBarViewModel InfoBar = new NmInfoBarViewModel();

    /// <summary>Set by the page, which shows the component selection dialog.</summary>
    public IFirmwareInstallSelectDialogService? InstallSelectDialogService { get; set; }

    /// <summary>Set by the page, which shows the yes/no dialog.</summary>
    public IConfirmationDialogService? ConfirmationDialogService { get; set; }

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsNotBusy))]
    [NotifyCanExecuteChangedFor(nameof(BackUpCommand), nameof(SupportCommand), nameof(RestoreCommand), nameof(InstallCommand))]
    private bool _isOperationInProgress;

    public bool IsNotBusy => !IsOperationInProgress;

    [ObservableProperty]
    private bool _showInstallSpinner;

    [ObservableProperty]
    private string _lastBackupFolder = string.Empty;

    [ObservableProperty]
    private string _actionDescription = string.Empty;

    [ObservableProperty]
    private bool _isDeveloper = Context.Instance.CurrentUserLevel >= UserLevel.Developer;

    /// <summary>The backup and restore panel stays up during an operation, which disconnects on purpose.</summary>
    public bool ShowConnectedControls => _pageConnected || IsOperationInProgress;

    public bool ShowDisconnectedWarning => !_pageConnected && !IsOperationInProgress;

    public string DisconnectedWarningMessage => "Connect to a Laser Radar to back up, restore or generate a support bundle.";

    private void SetPageConnected(bool connected)
    {
        _pageConnected = connected;
        OnPropertyChanged(nameof(ShowConnectedControls));
        OnPropertyChanged(nameof(ShowDisconnectedWarning));
    }

    protected override void OnControllerStateChanged(DeviceState oldState, DeviceState newState)
    {
        if (_suppressDisconnectWarning) return;
        SetPageConnected(IsConnected);
    }

    private void OnUserLevelChanged(object? sender, ValueChangedEventArgs<UserLevel> e)
    {
        IsDeveloper = Context.Instance.CurrentUserLevel >= UserLevel.Developer;
    }

    public void OnNavigatedTo(object parameter)
    {
        OnActivated();
        Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
        IsDeveloper = Context.Instance.CurrentUserLevel >= UserLevel.Developer;
        SetPageConnected(IsConnected);
        _ = OnNavigatedToAsync(parameter);
    }

    public void OnNavigatedFrom()
    {
        OnDeactivated();
        Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
        _ = OnNavigatedFromAsync();
    }

    [RelayCommand(CanExecute = nameof(IsNotBusy))]
    private Task Restore() => RunRestoreBackupAsync();

    [RelayCommand]
    private void OpenBackupFolder()
    {
        try
        {
            Process.Start(new ProcessStartInfo { FileName = "explorer.exe", Arguments = LastBackupFolder });
        }
        catch (Exception e)
        {
            var errorMessage = "Unable to open backup folder: " + e.Message;
            InfoBar.SetError(errorMessage);
            ExceptionHelper.Dismiss(e, errorMessage, LogLevel.Warning);
        }
    }

    /// <summary>
    /// Installs a firmware package (.lrpkg): decrypts it when encrypted, checks its signature and
    /// file hashes, lets the user pick the components that differ from the unit, installs them and
    /// reconnects.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsNotBusy))]
    private async Task Install()
    {
        var (mode, packageFile) = await SelectPackageFileAsync();
        if (mode != PackageSelectionMode.Selected) return;

        _suppressDisconnectWarning = true;
        IsOperationInProgress = true;
        ShowInstallSpinner = true;
        string? plainPackage = null;
        try
        {
            SetStep("Verifying package...");
            plainPackage = await FirmwarePackageVerifier.DecryptIfNeededAsync(packageFile);
            var manifest = await FirmwarePackageVerifier.VerifyAsync(plainPackage);

            var selected = await PromptComponentSelectionAsync(manifest, plainPackage);
            if (selected is null) return;

            var (success, message) = await InstallPackageAsync(plainPackage, manifest, selected.ToHashSet());
            if (success)
                UpdateSuccess("Firmware installation complete.");
            else
                UpdateError("Firmware installation failed.", message);
        }
        catch (Exception ex)
        {
            UpdateError("Firmware installation failed.", ex.Message);
        }
        finally
        {
            // A decrypted temporary copy is removed; the user's package is left alone.
            if (plainPackage is not null && plainPackage != packageFile)
            {
                try { File.Delete(plainPackage); }
                catch (Exception ex) { LogManager.GetLogger().Warn($"Could not delete decrypted package '{plainPackage}': {ex.Message}"); }
            }
            ShowInstallSpinner = false;
            InfoBar.IsClosable = true;
            IsOperationInProgress = false;
            _suppressDisconnectWarning = false;
            if (IsConnected) SetPageConnected(true);
        }
    }

    private async Task<(PackageSelectionMode Mode, string File)> SelectPackageFileAsync()
    {
        try
        {
            var file = await li.OpenFile(new OpenFileDialogOptions
            {
                Filters = ["Firmware Packages (*.lrpkg)|*.lrpkg", "All Files (*.*)|*.*"],
            });
            if (string.IsNullOrEmpty(file))
                return (PackageSelectionMode.Cancelled, string.Empty);
            if (!File.Exists(file))
            {
                UpdateError("Package file not found.", file);
                return (PackageSelectionMode.Failed, string.Empty);
            }

            SelectedPackageFile = Path.GetFileName(file);
            ActionDescription = SelectedPackageFile;
            return (PackageSelectionMode.Selected, file);
        }
        catch (Exception ex)
        {
            UpdateError("Unable to select a package file.", ex.Message);
            return (PackageSelectionMode.Failed, string.Empty);
        }
    }
}
