/*
 * Tracks the firmware package file chosen on this page and resets the status text when the page is
 * shown. The file name starts as the localized no-file-selected string and only changes through a
 * private setter that notifies bindings. Arriving on the page logs the event, then sets
 * ActionDescription to that same no-file text.
 */
using System;
using System.ComponentModel;
using System.IO.Compression;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using Renci.SshNet;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
///     Content-area ViewModel for the Firmware Maintenance page.
/// </summary>
internal partial class FirmwareMaintenancePageViewModel : ControllerViewModel, INavigationAware
{
    #region Private fields

    private enum PackageSelectionMode
    {
        Cancelled,
        Selected,
        Failed,
    }

    private string _selectedPackageFile = Strings.FirmwareMaintenance_NoFileSelected;

    #endregion

    #region ControllerViewModel overrides

    /// <inheritdoc />
    protected virtual async Task UpdateCurrentStatusAsync()
    {
        ActionDescription = Strings.FirmwareMaintenance_NoFileSelected;
    }

    #endregion

    #region Bindable properties

    /// <summary>
    ///     Gets the name of the currently selected package file.
    /// </summary>
    public string SelectedPackageFile
    {
        get => _selectedPackageFile;
        // SetProperty raises PropertyChanged only when the new value differs, so bindings refresh
        // only on a real change.
        private set => SetProperty(ref _selectedPackageFile, value);
    }

    #endregion

    #region INavigationAware

    /// <inheritdoc />
    public virtual async Task OnNavigatedToAsync(object parameter)
    {
        LogPageEvent();
        // Runs after logging, so every arrival resets ActionDescription, even if a package was
        // selected earlier.
        await UpdateCurrentStatusAsync().ConfigureAwait(false);
    }

    /// <inheritdoc />
    public virtual async Task OnNavigatedFromAsync()
    {
        // Passes an explicit event, unlike the arrival log, which uses LogPageEvent's default.
        LogPageEvent(UiEvents.Page_OnNavigatedFrom);
    }

    #endregion
}
