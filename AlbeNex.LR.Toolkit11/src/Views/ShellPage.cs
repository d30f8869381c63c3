/*
 * Hosts the application shell: the constructor links the shell view model's navigation services to
 * this page's frame and navigation view, puts the page content into the window title bar and adds
 * status bar panes. Event handlers then keep the title text colour in step with window activation
 * and the title bar margin in step with the navigation pane's display mode. Alt+Left and the
 * GoBack key are routed to the navigation service's back navigation.
 */
using System.Linq;
using AlbeNex.LR.Toolkit11.Helpers;

namespace AlbeNex.LR.Toolkit11.Views
{
    /// <summary>
    /// ShellPage
    /// </summary>
    public sealed partial class ShellPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        /// <summary>
        /// Gets the view model for the shell.
        /// </summary>
        public global::AlbeNex.LR.Toolkit11.ViewModels.ShellViewModel ViewModel
        {
            // Get-only, so the constructor's argument is the only view model the page ever uses.
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellPage"/> class.
        /// </summary>
        /// <param name="viewModel">The view model instance.</param>
        public ShellPage(global::AlbeNex.LR.Toolkit11.ViewModels.ShellViewModel viewModel)
        {
            ViewModel = viewModel;
            // Must run before the lines below, because NavigationFrame, NavigationViewControl,
            // AppTitleBar and AppTitleBarText are created by the XAML it loads.
            this.InitializeComponent();

            ViewModel.NavigationService.Frame = this.NavigationFrame;
            ViewModel.NavigationViewService.Initialize(this.NavigationViewControl);

            // Content must be extended into the title bar before SetTitleBar can make AppTitleBar
            // act as the window's caption area.
            App.MainWindow.ExtendsContentIntoTitleBar = true;
            App.MainWindow.SetTitleBar(this.AppTitleBar);
            App.MainWindow.Activated += this.MainWindow_Activated;
            this.AppTitleBarText.Text = GetAppTitle();

            // Add status bar panes
            this.AppStatusBar.Panes.Add(new global::AlbeNex.LR.UI11.ViewModels.UserLevelStatusPaneViewModel());
            this.AppStatusBar.Panes.Add(new global::AlbeNex.LR.UI11.ViewModels.HealthStatusPaneViewModel());
        }

        private static string GetAppTitle()
        {
            var name = "AppDisplayName".GetLocalized();
            var version = global::System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? new global::System.Version(0, 0, 0, 0);
            var metadataAttributes = global::System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(global::System.Reflection.AssemblyMetadataAttribute), false).Cast<global::System.Reflection.AssemblyMetadataAttribute>()
                .ToArray();
            // A missing metadata entry becomes an empty string, so the title still builds.
            var buildType = metadataAttributes.FirstOrDefault(key => key.Key == "Build-Type")?.Value ?? "";
            var gitRef = metadataAttributes.FirstOrDefault(key => key.Key == "Build-Details")?.Value ?? "";

            return $"{name} - {""}{version.Major}.{version.Minor}.{version.Build}.{version.Revision} {buildType} {gitRef}".Trim();
        }

        private void OnLoaded(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            Helpers.TitleBarHelper.UpdateTitleBar(RequestedTheme);

            // Both Alt+Left and the hardware GoBack key go back through the same handler.
            KeyboardAccelerators.Add(BuildKeyboardAccelerator(global::Windows.System.VirtualKey.Left, global::Windows.System.VirtualKeyModifiers.Menu));
            KeyboardAccelerators.Add(BuildKeyboardAccelerator(global::Windows.System.VirtualKey.GoBack));
        }

        private void MainWindow_Activated(object sender, global::Microsoft.UI.Xaml.WindowActivatedEventArgs args)
        {
            // An inactive window uses the disabled caption brush, so the title text dims like
            // standard captions.
            var resource = args.WindowActivationState == global::Microsoft.UI.Xaml.WindowActivationState.Deactivated ? "WindowCaptionForegroundDisabled" : "WindowCaptionForeground";

            // The cast throws if either resource is not a SolidColorBrush.
            AppTitleBarText.Foreground = (global::Microsoft.UI.Xaml.Media.SolidColorBrush)global::Microsoft.UI.Xaml.Application.Current.Resources[resource];
        }

        private void NavigationViewControl_DisplayModeChanged(global::Microsoft.UI.Xaml.Controls.NavigationView sender, global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayModeChangedEventArgs args)
        {
            AppTitleBar.Margin = new global::Microsoft.UI.Xaml.Thickness()
            {
                // Minimal mode doubles the offset, which leaves room for the back and menu
                // buttons; with a compact pane length of 48 the left margin becomes 96, otherwise
                // 48.
                Left = sender.CompactPaneLength * (sender.DisplayMode == global::Microsoft.UI.Xaml.Controls.NavigationViewDisplayMode.Minimal ? 2 : 1),
                Top = AppTitleBar.Margin.Top,
                Right = AppTitleBar.Margin.Right,
                Bottom = AppTitleBar.Margin.Bottom
            };
        }

        private static global::Microsoft.UI.Xaml.Input.KeyboardAccelerator BuildKeyboardAccelerator(global::Windows.System.VirtualKey key, global::Windows.System.VirtualKeyModifiers? modifiers = null)
        {
            var keyboardAccelerator = new global::Microsoft.UI.Xaml.Input.KeyboardAccelerator() { Key = key };
            if (modifiers.HasValue)
            {
                keyboardAccelerator.Modifiers = modifiers.Value;
            }

            keyboardAccelerator.Invoked += OnKeyboardAcceleratorInvoked;

            return keyboardAccelerator;
        }

        private static void OnKeyboardAcceleratorInvoked(global::Microsoft.UI.Xaml.Input.KeyboardAccelerator sender, global::Microsoft.UI.Xaml.Input.KeyboardAcceleratorInvokedEventArgs args)
        {
            // The handler is static, so it resolves the navigation service from the app's services
            // rather than from ViewModel.
            var navigationService = App.GetService<global::AlbeNex.LR.UI11.Contracts.Services.INavigationService>();
            var result = navigationService.GoBack();

            // If GoBack returns false, the key press is left unhandled and other handlers can
            // still act on it.
            args.Handled = result;
        }

        private void OnUnloaded(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
        }
    }
}
