using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.LrAgent.ViewModels;
using AlbeNex.LR.LrAgent.Views;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Converters;
using AlbeNex.LR.UI11.Video;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.Services;
using CommunityToolkit.Mvvm.Messaging;

namespace AlbeNex.LR.LrAgent;

/// <summary>
/// The LrAgent application (WinUI 3, runs on Windows only): builds the host with the agent library's
/// services (gRPC server, connection manager, UI11 services in gRPC hosting mode) and the main window's
/// view model, shows the main window and starts the gRPC server; stops it when the window closes.
/// Written as plain code: the XAML compiler does not run on the build machine.
/// </summary>
internal sealed class App : Application
{
    private MainWindow? _mainWindow;

    public static IHost Host { get; } = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
        .ConfigureServices((context, services) =>
        {
            LrAgentLib.Lib.ConfigureServices(context, services);
            services.AddSingleton<MainWindowViewModel>();
        })
        .Build();

    public App()
    {
        LrAgentLib.Lib.Host = Host;
        UnhandledException += (_, e) =>
        {
            LogManager.GetLogger().Fatal("Unhandled exception: " + e.Exception);
            ExceptionHelper.Log(e.Exception);
        };
    }

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        // The resources App.xaml would hold: the WinUI control styles and the converters the UI11 XAML names.
        Resources.MergedDictionaries.Add(new XamlControlsResources());
        SharedResources.AddTo(Resources);

        // The video pages' GStreamer pipelines need the runtime on the DLL search path before any starts.
        GStreamerEnvironment.Configure();

        _mainWindow = new MainWindow();
        Host.Services.GetRequiredService<IWindowManagerService>().AppMainWindow = _mainWindow;
        Host.Services.GetRequiredService<UnitsWatcherService>().Start(_mainWindow.DispatcherQueue);
        _mainWindow.Closed += (_, _) =>
        {
            // Pop-out windows close themselves on this message.
            Host.Services.GetRequiredService<IMessenger>().Send(new UiShutdownMessage());
            LrAgentLib.Lib.ConnectionManager.DisconnectAll();
            LrAgentLib.Lib.StopServices();
            // Ends the Comm11 context's background threads.
            AlbeNex.LR.Comm11.Context.Instance.Dispose();
        };
        _mainWindow.Activate();
        LrAgentLib.Lib.StartServices();
    }
}

/// <summary>Process entry of the LrAgent application.</summary>
internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        WinRT.ComWrappersSupport.InitializeComWrappers();
        Application.Start(p =>
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherQueueSynchronizationContext(DispatcherQueue.GetForCurrentThread()));
            _ = new App();
        });
    }
}
