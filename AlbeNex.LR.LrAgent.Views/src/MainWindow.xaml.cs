/*
 * Resolves its view model from the application's service host, adds an "About..." item to the
 * native system menu, and manages connection tabs. A window subclass procedure catches the menu
 * command and queues the About dialog on the UI thread. Closing a tab, or the whole window, asks
 * for confirmation only when a connection's State is not its default, then disconnects and
 * unsubscribes before the tab is removed or the window closes. Window closing is first cancelled,
 * then started again through Close() with _closeConfirmed set, so the second Closing event goes
 * through.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Windowing;
using AlbeNex.LR.Common11;
using AlbeNex.LR.LrAgent.ViewModels;
using AlbeNex.LR.UI11.Controls;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.ViewModels;
using System.IO;
using Windows.ApplicationModel;
using WinRT.Interop;

namespace AlbeNex.LR.LrAgent.Views;

internal sealed partial class MainWindow : Window
{
    /// <summary>
    /// Set only after the user confirms and all connections are disconnected, so the Closing event
    /// raised again by Close() returns without cancelling.
    /// </summary>
    private bool _closeConfirmed;
    /// <summary>
    /// The low four bits are zero because WndProc masks the command id with 0xFFF0, so 0x1000
    /// survives the mask unchanged.
    /// </summary>
    private const uint AboutMenuId = 0x1000;
    private const int WmSyscommand = 0x0112;
    /// <summary>
    /// Held in a field so the delegate passed to native code stays referenced for the window's
    /// lifetime and is not garbage collected.
    /// </summary>
    private ModalWindowHelper.SubclassProc? _subclassProc;

    public MainWindowViewModel ViewModel { get; }

    public MainWindow()
    {
        try
        {
            // A failure to resolve the view model is logged and rethrown, so the window is never
            // built half-initialized.
            ViewModel = App.Host.Services.GetRequiredService<MainWindowViewModel>();
            ViewModel.DispatcherQueue = DispatcherQueue;
        }
        catch (Exception ex)
        {
            LogManager.GetLogger().Fatal("Unable to start main window: " + ex.Message);
            ExceptionHelper.Log(ex);
            throw;
        }

        InitializeComponent();

        // Set the window icon.
        AppWindow.SetIcon(Path.Combine(AppContext.BaseDirectory, "Assets", "Bellerio.ico"));
        AppWindow.Closing += MainWindow_Closing;

        if (Content is FrameworkElement content)
        {
            WindowAttachedProperties.SetAssociatedWindow(content, this);
        }

        // Add built-in panes to the status bar
        AppStatusBar.Panes.Add(new UserLevelStatusPaneViewModel());

        // Runs after InitializeComponent, once the window has a native handle to modify.
        AddAboutToSystemMenu();
    }

    private void AddAboutToSystemMenu()
    {
        var hwnd = WindowNative.GetWindowHandle(this);

        ModalWindowHelper.InsertSystemMenuSeparatorBeforeClose(hwnd);
        ModalWindowHelper.InsertSystemMenuItemBeforeClose(hwnd, AboutMenuId, "About...");

        _subclassProc = WndProc;
        // From here on, every message to the window passes through WndProc before default
        // handling.
        ModalWindowHelper.SetWindowSubclass(hwnd, _subclassProc, IntPtr.Zero, IntPtr.Zero);
    }

    private nint WndProc(nint hWnd, uint uMsg, nint wParam, nint lParam, nint uIdSubclass, nint dwRefData)
    {
        if (uMsg == WmSyscommand)
        {
            // Masks off the low four bits, so for example a wParam of 0x1003 becomes 0x1000 and
            // matches the About item.
            var id = (wParam.ToInt64() & 0xFFF0);
            if (id == AboutMenuId)
            {
                // The dialog is queued rather than awaited here, so the subclass procedure returns
                // at once; returning zero marks the command as handled.
                DispatcherQueue.TryEnqueue(ShowAboutDialog);
                return IntPtr.Zero;
            }
        }
        // All other messages, including other system commands, go on to the default processing.
        return ModalWindowHelper.DefSubclassProc(hWnd, uMsg, wParam, lParam);
    }

    private async void ShowAboutDialog()
    {
        try
        {
            var dialog = new ContentDialog
            {
                Title = "About LrAgent",
                Content = new AboutDialogContent(this),
                CloseButtonText = "OK",
                DefaultButton = ContentDialogButton.Close,
                XamlRoot = (Content as FrameworkElement)?.XamlRoot
            };
            // These keys override the ContentDialog theme sizes for this dialog only.
            dialog.Resources["ContentDialogMaxWidth"] = 500.0;
            dialog.Resources["ContentDialogMinWidth"] = 420.0;

            // Runs on Loaded so the dialog's template parts exist. FindName is tried first, with a
            // visual-tree search as a fallback, and a missing part is silently skipped.
            void EnsureLayout(object? _, RoutedEventArgs _2)
            {
                var buttonContainer = dialog.FindName("CommandSpace") as Grid ?? FindChild<Grid>(dialog, "CommandSpace");
                if (buttonContainer is not null)
                {
                    buttonContainer.HorizontalAlignment = HorizontalAlignment.Stretch;
                }

                var okButton = dialog.FindName("CloseButton") as Button ?? FindChild<Button>(dialog, "CloseButton");
                if (okButton is not null)
                {
                    okButton.MinWidth = 120.0;
                }
            }

            dialog.Loaded += EnsureLayout;
            await dialog.ShowAsync();
        }
        catch (Exception e)
        {
            ExceptionHelper.Dismiss(e, "Error showing About dialog");
        }
    }

    private void Connections_OnTabItemsChanged(TabView sender, Windows.Foundation.Collections.IVectorChangedEventArgs args)
    {
        if (args.CollectionChange == Windows.Foundation.Collections.CollectionChange.ItemInserted)
        {
            // Selects each newly inserted tab; an item inserted at index 2 makes SelectedIndex 2.
            ConnectionTabs.SelectedIndex = (int)args.Index;
        }
    }

    private async void Connections_TabCloseRequested(TabView sender, TabViewTabCloseRequestedEventArgs args)
    {
        try
        {
            if (args.Item is not TabViewModel tab)
            {
                return;
            }

            var connection = tab.Connection;
            // A connection whose State is the default closes without asking; choosing Cancel
            // leaves the tab open.
            if (connection.State != default &&
                !await ConfirmDisconnectAsync(connection.Address))
            {
                return;
            }

            // Disconnects, then unsubscribes, then removes the tab from the collection bound to
            // the TabView.
            connection.Disconnect();
            connection.SubscribeToConnection(false);

            _ = ViewModel.Connections.Remove(tab);
        }
        catch (Exception ex)
        {
            ExceptionHelper.Dismiss(ex, "Exception occurred while attempting to disconnect and close a tab");
        }
    }

    private async void MainWindow_Closing(AppWindow sender, AppWindowClosingEventArgs args)
    {
        try
        {
            // Don't cancel when the user has already confirmed
            if (_closeConfirmed)
            {
                return;
            }

            // If there are no active connections, just close normally
            if (!ViewModel.Connections.Any(tab => tab.Connection.State != default))
            {
                return;
            }

            // Cancel must be set before the first await, because the event handler returns to its
            // caller at that await.
            args.Cancel = true;

            if (!await ConfirmCloseAsync())
            {
                return;
            }

            // Disconnect all connections and unsubscribe their events
            foreach (var tab in ViewModel.Connections.ToList())
            {
                tab.Connection.Disconnect();
                tab.Connection.SubscribeToConnection(false);
            }

            _closeConfirmed = true;
            // Close raises Closing again, which returns early because _closeConfirmed is now true.
            Close();
        }
        catch (Exception ex)
        {
            ExceptionHelper.Dismiss(ex, "Exception occurred while attempting to disconnect/shutdown for closing");
        }
    }

    private async Task<bool> ConfirmCloseAsync()
    {
        var dialog = new ContentDialog
        {
            Title = "Exit LrAgent",
            Content = "There is an active connection. Are you sure you want to exit?",
            PrimaryButtonText = "Yes",
            CloseButtonText = "No",
            DefaultButton = ContentDialogButton.Close,
            XamlRoot = (Content as FrameworkElement)?.XamlRoot
        };

        var result = await dialog.ShowAsync();
        // Only the primary button counts as yes; the No button or Escape gives a non-primary
        // result.
        return result == ContentDialogResult.Primary;
    }

    private async Task<bool> ConfirmDisconnectAsync(string address)
    {
        var dialog = new ContentDialog
        {
            Title = "Disconnect and Close Tab",
            Content = $"Disconnect from {address} and close this tab?",
            PrimaryButtonText = "Disconnect",
            CloseButtonText = "Cancel",
            DefaultButton = ContentDialogButton.Close,
            XamlRoot = (Content as FrameworkElement)?.XamlRoot
        };

        var result = await dialog.ShowAsync();
        return result == ContentDialogResult.Primary;
    }

    /// <summary>
    /// Searches depth-first in pre-order and returns the first element of type T with a matching
    /// Name, or null if none exists.
    /// </summary>
    private static T? FindChild<T>(DependencyObject parent, string name) where T : FrameworkElement
    {
        var count = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < count; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T typed && typed.Name == name)
            {
                return typed;
            }

            var result = FindChild<T>(child, name);
            if (result is not null)
            {
                return result;
            }
        }

        return null;
    }
}
