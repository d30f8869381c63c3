using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Automation;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media.Animation;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.ToolkitUI11.Controls;
using AlbeNex.LR.ToolkitUI11.Firmware;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using static AlbeNex.LR.UI11.Lib;
using Windows.Foundation;
using Windows.Foundation.Collections;

// To learn more about WinUI, the WinUI project structure,
// and more about our project templates, see: http://aka.ms/winui-project-info.

namespace AlbeNex.LR.ToolkitUI11.Pages
{
    // <summary>
    // FirmwareMaintenancePage provides the toolkit-wide "FW Other" home: firmware
    // Backup/Restore, firmware install and support bundle generation.
    //
    // Layout:
    //   1. Disconnected banner (shown when ViewModel.ShowDisconnectedWarning)
    //   2. Connected-controls StackPanel:
    //      - "Backup" + "Restore" buttons
    //      - HyperlinkButton that opens the most-recent backup folder
    //        (shown when ViewModel.LastBackupFolder is not empty)
    //      - Support button (visible only when ViewModel.IsDeveloper)
    //   3. NmInfoBarControl (ViewModel.InfoBar — busy / flows message)
    //   4. Install button with a progress ring (ViewModel.ShowInstallSpinner)
    //
    // All gate properties (ShowDisconnectedWarning, ShowConnectedControls,
    // LastBackupFolder, IsDeveloper, ShowInstallSpinner) flow through to the
    // ViewModel via compiled x:Bind, so the page codebehind holds zero gating logic.
    // ViewModel.DispatcherQueue is set from the page so background work and
    // dialog flows can marshal UI mutations; the page itself serves as the
    // ViewModel's InstallSelectDialogService and ConfirmationDialogService so the
    // ViewModel layer can surface ContentDialogs without coupling to the WinUI dialog API.
    internal sealed partial class FirmwareMaintenancePage : IFirmwareInstallSelectDialogService, IConfirmationDialogService
    {
        private FirmwareMaintenancePageViewModel ViewModel { get; }

        public FirmwareMaintenancePage()
        {
            // The page cannot work without its ViewModel, so a missing DI registration fails
            // construction here instead of leaving every x:Bind pointing at null.
            ViewModel = (Host.Services.GetService(typeof(FirmwareMaintenancePageViewModel)) as FirmwareMaintenancePageViewModel)
                ?? throw ExceptionHelper.Log(new Exception("Improper initialization."), null!, LogLevel.Error);
            // These three assignments run before InitializeComponent so the ViewModel already has
            // its dispatcher and dialog services when the compiled bindings first read it.
            ViewModel.DispatcherQueue = DispatcherQueue;
            ViewModel.InstallSelectDialogService = this;
            ViewModel.ConfirmationDialogService = this;
            this.InitializeComponent();
        }

        // <summary>
        // Implements <see cref="IFirmwareInstallSelectDialogService"/> by showing a
        // <see cref="FirmwareInstallSelectDialog"/> and mapping its result to the
        // nullable-cancel contract the ViewModel expects:
        //  - Primary   → the keys the dialog has selected
        //  - Otherwise → null (canceled)
        // </summary>
        public async Task<List<string>?> PromptForComponentSelection(IEnumerable<FirmwareComponentSelectionItem> items)
        {
            var dialog = new FirmwareInstallSelectDialog(items)
            {
                XamlRoot = this.XamlRoot,
                PrimaryButtonText = "Install",
                CloseButtonText = "Cancel",
                DefaultButton = ContentDialogButton.Primary,
                RequestedTheme = ActualTheme,
            };

            // ShowAsync needs XamlRoot set above; RequestedTheme copies the page's actual theme so
            // the dialog matches it.
            var result = await dialog.ShowAsync();
            // Any result other than Primary, including Close or dismissal, returns null, which the
            // ViewModel treats as cancel; an empty selection confirmed with Install still returns
            // the list.
            return result == ContentDialogResult.Primary ? dialog.SelectedKeys : null;
        }

        public async Task<bool> Confirm(string title, string message)
        {
            // Close ("No") is the default button so pressing Enter does not confirm the action.
            var dialog = new ContentDialog
            {
                XamlRoot = this.XamlRoot,
                Title = title,
                Content = message,
                PrimaryButtonText = "Yes",
                CloseButtonText = "No",
                DefaultButton = ContentDialogButton.Close,
                RequestedTheme = ActualTheme,
            };

            var result = await dialog.ShowAsync();
            // Only the Yes button gives true; No, Escape or any other dismissal gives false.
            return result == ContentDialogResult.Primary;
        }
    }
}
