using System.Reflection;
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Markup;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Toolkit11.Activation;
using AlbeNex.LR.Toolkit11.Contracts.Services;
using AlbeNex.LR.Toolkit11.Models;
using AlbeNex.LR.Toolkit11.Services;
using AlbeNex.LR.Toolkit11.ViewModels;
using AlbeNex.LR.Toolkit11.Views;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Core;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.Video;
using Windows.Foundation;
using WinRT.Interop;

namespace AlbeNex.LR.Toolkit11;

public partial class App : Application
{
    private static readonly ToolEnumeratorService ToolEnumeratorService = new();

    private static Window? _mainWindow;
    private static bool _closeConfirmed;

    [DllImport("user32.dll", EntryPoint = "MessageBox", CharSet = CharSet.Unicode)]
    private static extern int MessageBox(nint hWnd, string text, string caption, uint type);

    public static T GetService<T>()
        where T : class
    {
        // A missing registration and a registered type that does not cast to T both end up in the
        // same exception.
        if ((Host.Services.GetService(typeof(T)) is not T service))
        {
            throw new Exception($"Request for service {typeof(T).Name} failed.");
        }

        return service;
    }

    /// <summary>
    /// Creates and caches the main application window on first access.
    /// </summary>
    /// <remarks>Accesses to this property after the initial creation return the same window instance. This property is typically used to ensure a single shared main window throughout the application.</remarks>
    public static Window MainWindow
    {
        get
        {
            // The window and its event hooks and services are set up only on the first access;
            // later reads return the cached instance.
            if (_mainWindow != null)
            {
                return _mainWindow;
            }

            var name = Helpers.ResourceExtensions.GetLocalized("AppDisplayName");

            // Each version part is null-conditional, so a missing version gives empty parts, such
            // as "Name - ...".
            var version = Assembly.GetExecutingAssembly().GetName().Version;

            _mainWindow = new Window
            {
                Title = $"{name} - {version?.Major}.{version?.Minor}.{version?.Build}.{version?.Revision}",
            };

            // The icon is optional; if the file is missing, the window keeps the default icon.
            var iconPath = Path.Combine(AppContext.BaseDirectory, "Assets", "Bellerio.ico");
            if (File.Exists(iconPath))
            {
                _mainWindow.AppWindow.SetIcon(iconPath);
            }

            // Cleanup the concrete controller instance when the window is closed (disposes Client instance)
            _mainWindow.Closed += MainWindow_Closed;

            _mainWindow.AppWindow.Closing += MainWindow_Closing;

            // Timer service requires the window handle once the window content is loaded
            _mainWindow.Activated += MainWindow_Activated;

            // Add a singleton "About" item to the bottom of the system menu (right-click on the title bar icon) as there's no UI page for About.
            AddAboutToSystemMenu(_mainWindow);


            // Inform the window manager service about the main window so it can ensure that secondary windows are
            // owned by the main window and appear on top of the main window's z-stack
            var service = (WindowManagerService)GetService<IWindowManagerService>();
            // The cast means the registered IWindowManagerService must be a WindowManagerService,
            // or this throws.
            service.AppMainWindow = _mainWindow;

            // Start unit watcher service to monitor user unit changes
            GetService<UnitsWatcherService>().Start(_mainWindow.DispatcherQueue);

            return _mainWindow;
        }
    }

    private static void MainWindow_Activated(object sender, WindowActivatedEventArgs args)
    {
        if (sender is not Window window)
            return;

        // The handler stays attached until a later activation finds content, so the association is
        // made once the content exists.
        if (window.Content is FrameworkElement rootElement)
        {
            // Ensure the timer service has the window handle
            WindowAttachedProperties.SetAssociatedWindow(rootElement, window);

            // Unregister to prevent leaks
            window.Activated -= MainWindow_Activated;
        }
    }


    /// <summary>
    /// "About" item is added to main window system menu to show the About page in a modeless window.
    /// </summary>
    private static void AddAboutToSystemMenu(Window window)
    {
        var hwnd = WindowNative.GetWindowHandle(window);

        // Insert a separator then the About item before the Close item so that About
        // and Close are visually adjacent at the bottom of the system menu.
        ModalWindowHelper.InsertSystemMenuSeparatorBeforeClose(hwnd);
        ModalWindowHelper.InsertSystemMenuItemBeforeClose(hwnd, AboutMenuId, "About...");

        // The delegate is kept in a static field so the garbage collector cannot reclaim it while
        // native code still holds the subclass callback pointer.
        _subclassProc = WndProc;
        ModalWindowHelper.SetWindowSubclass(hwnd, _subclassProc, IntPtr.Zero, IntPtr.Zero);
    }

    private const uint AboutMenuId = 0x1000;
    private const int WmSyscommand = 0x0112;
    private static ModalWindowHelper.SubclassProc? _subclassProc;

    private static nint WndProc(nint hWnd, uint uMsg, nint wParam, nint lParam, nint uIdSubclass, nint dwRefData)
    {
        // The low four bits of a WM_SYSCOMMAND wParam are reserved for system use, so they are
        // masked off before comparing with the menu id.
        if (uMsg == WmSyscommand && (wParam.ToInt64() & 0xFFF0) == AboutMenuId)
        {
            ShowAboutModeless();
            // Returning zero marks the command as handled so it is not passed on to default
            // processing.
            return 0;
        }
        // Every message other than the About command goes on to the default subclass procedure so
        // normal system-menu behaviour is kept.
        return ModalWindowHelper.DefSubclassProc(hWnd, uMsg, wParam, lParam);
    }

    private static void ShowAboutModeless()
    {
        try
        {
            var windowManagerService = GetService<IWindowManagerService>();

            var focusController = GetService<IControllerMonitorService>().FocusedController;
            if (focusController == null)
            {
                return;
            }

            windowManagerService.ShowModeless<UI11.ViewModels.AboutPageViewModel>("About", focusController);
        }
        catch (Exception e)
        {
            // Keep a failed About dialog from being reported as an application-level major issue.
            ExceptionHelper.Dismiss(e, $"Error showing About dialog");
        }
    }

    private static void MainWindow_Closed(object sender, WindowEventArgs args)
    {
        // Notify pages to save recent settings and prepare for shutdown
        var logger = LogManager.GetLogger();
        using (logger.ScopedTimer(LogLevel.Debug, $"{nameof(MainWindow_Closed)}"))
        {
            var messenger = GetService<IMessenger>();
            // Pages are told to save their state before the controller and context they depend on
            // are disposed.
            messenger.Send(new UiShutdownMessage());

            GetService<UiController>().Dispose();

            // Dispose the application context to ensure graceful shutdown of all background threads
            Context.Instance.Dispose();
        }
    }

    /// <summary>
    /// If there is an active connection when the main window is closing, confirm with the user before shutting down the application.
    /// </summary>
    private static async void MainWindow_Closing(AppWindow sender, AppWindowClosingEventArgs args)
    {
        // Set only after the user has confirmed, so the second pass through this handler lets the
        // window close.
        if (_closeConfirmed)
            return;

        var focusedController = GetService<IControllerMonitorService>().FocusedController;

        // With no controller or no live connection the window closes without asking.
        if (focusedController is null || !focusedController.IsConnected)
            return;

        // The close is cancelled before the await because the event arguments are read once the
        // handler yields; setting Cancel after the await would have no effect.
        args.Cancel = true;

        var currentResult = await ConfirmCloseAsync();
        if (!currentResult)
        {
            return;
        }

        focusedController.Disconnect();
        // The flag is set before Close is called again so the re-entrant Closing event returns
        // early instead of asking a second time.
        _closeConfirmed = true;
        _mainWindow?.Close();
    }

    /// <summary>
    /// Show a confirmation dialog to ensure user wants to close
    /// </summary>
    private static Task<bool> ConfirmCloseAsync()
    {
        // The main window handle is passed so the message box is owned by the main window.
        var hwndValue = WindowNative.GetWindowHandle(App._mainWindow);
        // Use MessageBox with Yes and No buttons (MB_YESNO = 0x00000004), question icon (MB_ICONQUESTION = 0x00000020), No as default button (MB_DEFBUTTON2 = 0x00000100), and topmost (MB_TOPMOST = 0x00040000)
        var result = MessageBox(hwndValue,"There is an active connection. Are you sure you want to exit?", "Exit Toolkit", 0x04 | 0x20 | 0x00000100 | 0x00040000);
        // MessageBox returns 6 (IDYES) only when Yes is chosen; No, or dismissing the box, counts
        // as declining.
        var ret = result == 6; // IDYES = 6
        return Task.FromResult(ret);
    }

    // All methods and properties that provide framework services must be added here.
    /// <summary>
    /// Exposes the services for the application. These services can be used anywhere in the application using the <code>App.GetService&lt;T&gt;()</code> method.
    /// </summary>
    private static readonly IHost Host = Microsoft.Extensions.Hosting.Host
        .CreateDefaultBuilder()
        .ConfigureServices((context, services) =>
        {
            // Default Activation Handler
            services.AddTransient<ActivationHandler<LaunchActivatedEventArgs>, DefaultActivationHandler>();

            // Skip localization-related services for 'Unpackaged' WinUI 3 apps
            services.AddSingleton<ILocalSettingsService, LocalSettingsServiceUnpackaged>();
            services.AddSingleton<IThemeSelectorService, ThemeSelectorService>();

            services.AddTransient<INavigationViewService, NavigationViewService>();

            // Core Services
            services.AddSingleton<IActivationService, ActivationService>();
            
            // Tools
            services.AddSingleton<IToolService, ToolService>();

            // Views and ViewModels
            services.AddTransient<SettingsViewModel>();
            services.AddTransient<SettingsPage>();

            services.AddTransient<ToolsViewModel>();
            services.AddTransient<ToolsPage>();
            services.AddTransient<HealthViewModel>();
            services.AddTransient<HealthPage>();
            services.AddTransient<MeasureViewModel>();
            services.AddTransient<MeasurePage>();
            services.AddTransient<DeviceViewModel>();
            services.AddTransient<DevicePage>();

            services.AddTransient<ShellViewModel>();
            services.AddTransient<ShellPage>();

            services.AddTransient<UserLoginViewModel>();
            services.AddTransient<UserLoginPage>();

            services.Configure<LocalSettingsOptions>(context.Configuration.GetSection(nameof(LocalSettingsOptions)));

            // Library services are added before the tool provider services are registered.
            Lib.ConfigureServices(context, services, UiHostingMode.Desktop);

            // Find and Register dynamic tool provider services
            ToolEnumeratorService.FindToolProviderAssemblies();
            ToolEnumeratorService.RegisterServices(services);

        })
        .Build();

    public App()
    {
        // Assign host in UI11 before initializing the application
        Lib.Host = Host;


        // Register services and pages before initializing the application
        var pageService = Host.Services.GetRequiredService<IPageService>();

        // Built-in pages are registered before tool provider pages and before InitializeComponent,
        // so navigation can resolve them from the first activation.
        RegisterPages(pageService);

        // ...and the tool provider services
        ToolEnumeratorService.RegisterPages(pageService);
        // GetService may return null if no IToolService is registered; the shown registrations
        // always add one.
        ToolEnumeratorService.RegisterTools(Host.Services.GetService<IToolService>());


        InitializeComponent();

        // Crash dialogs are shown for AppDomain failures, which end the process.
        AppDomain.CurrentDomain.UnhandledException += (_, e) => OnUnhandledException("AppDomain.CurrentDomain.UnhandledException", e.ExceptionObject);

        // Unobserved task exceptions are only logged, with no dialog, because they do not end the
        // process.
        TaskScheduler.UnobservedTaskException += (_, e) => OnUnhandledException("TaskScheduler.UnobservedTaskException", e.Exception, false);
    }

    private void RegisterPages(IPageService pageService)
    {
        pageService.Configure(typeof(DeviceViewModel), typeof(DevicePage));
        pageService.Configure(typeof(HealthViewModel), typeof(HealthPage));
        pageService.Configure(typeof(MeasureViewModel), typeof(MeasurePage));
        pageService.Configure(typeof(ToolsViewModel), typeof(ToolsPage));
        pageService.Configure(typeof(SettingsViewModel), typeof(SettingsPage));
        pageService.Configure(typeof(UserLoginViewModel), typeof(UserLoginPage));
    }

    private void OnUnhandledException(string source, object e, bool showCrashDialog = true)
    {
        LogManager.GetLogger().Fatal($"Fatal error caught by {source}");
        LogManager.GetLogger().Fatal($"Exception Details:");
        LogManager.GetLogger().Fatal(e);

        if (showCrashDialog && e is Exception ex)
        {
            ShowNativeCrashMessageBox(PathHelper.AppDumpFolder, ex);
        }
    }

    private void ShowNativeCrashMessageBox(string dumpPath, Exception ex)
    {
        var text = $"A fatal error occurred and the application must close.\n\nError was: {ex.Message}\n\nCheck Toolkit11 Log File for details.\n\nA dump file may have been written in directory '{dumpPath}'.\n\nFor more information, send a diagnostic package zip file to Bellerio LR Support for analysis.";
        // Show a native crash message box with an OK button.
        MessageBox(IntPtr.Zero, text, "Toolkit11 Fatal Error", 0);
    }

    protected override async void OnLaunched(LaunchActivatedEventArgs args)
    {
        try
        {
            // The resources App.xaml would hold: the WinUI control styles and the converters the
            // XAML of UI11 and the tool plug-ins names.
            Resources.MergedDictionaries.Add(new Microsoft.UI.Xaml.Controls.XamlControlsResources());
            UI11.Converters.SharedResources.AddTo(Resources);
            Resources["LinkSpeedConv"] = new ToolkitUI11.Helpers.BoolToLinkSpeedConverter();
            Resources["MultiPointResultToSolidColorBrushConverter"] = new ToolkitUI11.Helpers.MultiPointResultToSolidColorBrushConverter();
            Resources["JitterResultToSolidColorBrushConverter"] = new ToolkitUI11.Helpers.JitterResultToSolidColorBrushConverter();
            Resources["TestStatusStr"] = new ToolkitUIInternal11.ScannerTester.Converters.TestStatusToDisplayStringConverter();

            GStreamerEnvironment.Configure();
            base.OnLaunched(args);

            // A controller is made the focused one before activation, because the close and About
            // handlers read FocusedController.
            GetService<IControllerMonitorService>().FocusedController = new Controller();

            // Hook keyboard events to enable measurement functions
            var activationService = GetService<IActivationService>();
            var uiController = GetService<UiController>();
            // A null mode is passed to the keyboard hook before the shell is activated.
            uiController.SetKeyboardHookMode(null);

            await activationService.ActivateAsync(args);

            // Optionally prompt for the requested UserLevel after the main window is up.
            await PromptForLaunchUserLevelAsync();
        }
        catch (Exception e)
        {
            // Launch failures are reported the same way as other fatal errors, including the crash
            // dialog.
            OnUnhandledException(nameof(OnLaunched), e);
        }
    }

    private static async Task PromptForLaunchUserLevelAsync()
    {
        var requested = LaunchUserLevelParser.Parse(Environment.GetCommandLineArgs());
        // Normal is the default level, so no dialog is shown for it.
        if (requested == UserLevel.Normal)
            return;

        // MainWindow is read here after activation, so it returns the window already created.
        var content = MainWindow.Content as FrameworkElement;
        if (content is null)
        {
            LogManager.GetLogger().Warn("Cannot show launch user level dialog: main window has no content yet.");
            return;
        }

        // XamlRoot is assigned during the first UI layout pass; wait for it before showing the dialog.
        if (content.XamlRoot is null)
        {
            await WaitForLoadedAsync(content);
        }

        // Checked again because the Loaded event may have fired without a XamlRoot being assigned.
        if (content.XamlRoot is null)
        {
            LogManager.GetLogger().Warn("Cannot show launch user level dialog: XamlRoot never became available.");
            return;
        }

        // Bring the main window forward so the dialog appears on top of it rather than
        // hidden behind whatever else has focus.
        MainWindow.Activate();

        // Attach the dialog to the main window's XamlRoot.
        var dialog = new UI11.Controls.UserLevelPasswordDialog(requested);
        // A ContentDialog in WinUI 3 needs a XamlRoot before ShowAsync, or it cannot be shown.
        dialog.XamlRoot = content.XamlRoot;
        await dialog.ShowAsync();
    }

    private static Task WaitForLoadedAsync(FrameworkElement element)
    {
        // If XamlRoot is already set, Loaded may have fired earlier and would never fire again, so
        // the wait ends at once.
        if (element.XamlRoot is not null)
        {
            return Task.CompletedTask;
        }

        var tcs = new TaskCompletionSource();

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself so it runs only once; TrySetResult also tolerates a
            // repeat call.
            element.Loaded -= OnLoaded;
            tcs.TrySetResult();
        }

        // The task stays incomplete until Loaded is raised; if the element never loads, the caller
        // waits forever.
        element.Loaded += OnLoaded;
        return tcs.Task;
    }
}
