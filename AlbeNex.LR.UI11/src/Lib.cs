/*
 * Registers the UI's services, pages and view models in a dependency injection container. It also
 * exposes static accessors for the built host, its main window and that window's dispatcher queue.
 * Host must be assigned before any accessor is read; until then Host and AppMainWindow throw. The
 * hosting mode passed to ConfigureServices decides whether the controller context and two stateful
 * view models live per scope or once for the whole application.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using CommunityToolkit.Mvvm.Messaging;

using AlbeNex.LR.UI11.Core;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Pages;
using AlbeNex.LR.UI11.Video.Pages;
using AlbeNex.LR.UI11.Video.ViewModels;

namespace AlbeNex.LR.UI11
{
    class Lib
    {
        /// <summary>
        /// Stays null until Host is assigned; the getter throws instead of returning null, so use
        /// before initialization fails early.
        /// </summary>
        static IHost _host;
        public static IHost Host {
            get => _host ?? throw new Exception("Improper initialization");
            set => _host = value;
        }

        /// <summary>
        /// Throws when _host is still null and also when the window manager reports no window yet;
        /// GetRequiredService itself throws if IWindowManagerService is not registered.
        /// </summary>
        public static Microsoft.UI.Xaml.Window AppMainWindow => _host?.Services.GetRequiredService<IWindowManagerService>()?.AppMainWindow 
                ?? throw new Exception("Improper initialization");

        /// <summary>
        /// Throws the same exceptions as AppMainWindow, so it is usable only once the main window
        /// exists.
        /// </summary>
        public static Microsoft.UI.Dispatching.DispatcherQueue AppDispatcherQueue => AppMainWindow.DispatcherQueue;

        internal static IServiceProvider CurrentServices => ControllerUiScope.Services;

        /// <summary>
        /// hostingMode defaults to FocusedController and is also stored in UiHostingOptions, so
        /// other services can read which mode was chosen.
        /// </summary>
        public static void ConfigureServices(Microsoft.Extensions.Hosting.HostBuilderContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection services, UiHostingMode hostingMode = UiHostingMode.FocusedController)
        {
            services.AddSingleton<IWindowManagerService, WindowManagerService>();
            services.AddSingleton<IWindowStateService, WindowStateService>();
            services.AddSingleton<NavigationGuardService>();
            services.AddSingleton<IPageService, PageService>();

            // Registers the shared WeakReferenceMessenger.Default instance, so code that injects
            // IMessenger and code that uses Default directly share one messenger.
            services.AddSingleton<IMessenger>(WeakReferenceMessenger.Default);
            services.AddSingleton<IUiService, UiService>();
            services.AddSingleton<INavigationService, NavigationService>();
            services.AddSingleton<IControllerMonitorService, ControllerMonitorService>();
            services.AddSingleton (new UiHostingOptions (hostingMode));
            if (hostingMode == UiHostingMode.ConnectionScoped)
            {
                // IControllerContext is resolved through the scoped FixedControllerContext, so
                // within one scope both types yield the same object.
                services.AddScoped<FixedControllerContext>();
                services.AddScoped <IControllerContext> (serviceProvider => serviceProvider.GetRequiredService<FixedControllerContext>());
            }
            else
            {
                services.AddSingleton<IControllerContext, FocusedControllerContext>();
            }
            services.AddSingleton<IFileService, FileService>();

            services.AddSingleton<UnitsWatcherService>();
            services.AddSingleton<UiController>();

            services.AddSingleton<Services.KeyHooks.KeyboardHookManager>();

            services.AddTransient<HealthStatusViewModel>();

            // Transient registrations create a new page or view model on every resolution, so
            // their state does not survive navigating away and back.
            services.AddTransient<LrSettingsPage>();
            services.AddTransient<LrSettingsPageViewModel>();

            services.AddTransient<LrUserLevelPage>();
            services.AddTransient<LrUserLevelPageViewModel>();

            services.AddTransient<AboutPage>();
            services.AddTransient<AboutPageViewModel>();

            services.AddTransient<ConnectPage>();
            services.AddTransient<ConnectPageViewModel>();

            services.AddTransient<SelfTestPage>();
            services.AddTransient<SelfTestPageViewModel>();

            services.AddTransient<FlipTestPage>();
            services.AddTransient<FlipTestPageViewModel>();

            services.AddTransient<BeamPositionPage>();
            services.AddTransient<BeamPositionPageViewModel>();

            services.AddTransient<EnvironmentPage>();
            services.AddTransient<EnvironmentPageViewModel>();

            services.AddTransient<FrequencySpectrumPage>();
            
            // This view model is one instance per scope in ConnectionScoped mode and one shared
            // instance otherwise, so its state outlives its transient page.
            if (hostingMode == UiHostingMode.ConnectionScoped)
                services.AddScoped<FrequencySpectrumPageViewModel>();
            else
                services.AddSingleton<FrequencySpectrumPageViewModel>();

            services.AddTransient<ControlTestPage>();
            services.AddTransient<ControlTestPageViewModel>();

            services.AddTransient<DriveFilePage>();

            // Follows the same lifetime rule as FrequencySpectrumPageViewModel.
            if (hostingMode == UiHostingMode.ConnectionScoped)
                services.AddScoped<DriveFilePageViewModel>();
            else
                services.AddSingleton<DriveFilePageViewModel>();

            services.AddTransient<McmPage>();
            services.AddTransient<McmPageViewModel>();

            // Video
            services.AddTransient<VideoPage>();
            services.AddTransient<VideoPageViewModel>();
        }
    }
}
