using System.Linq;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    /// <summary>
    /// ScannerTesterPage.
    /// </summary>
    public sealed partial class ScannerTesterPage : global::Microsoft.UI.Xaml.Controls.Page
    {

        /// <summary>
        /// ViewModel of the ScannerTesterPage.
        /// </summary>
        internal global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels.ScannerTesterPageViewModel ViewModel { get; }

        private global::Microsoft.UI.Xaml.Controls.NavigationViewItem? _currentPageItem;
        private bool _suppressSelectionChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScannerTesterPage"/>
        /// class.
        /// </summary>
        public ScannerTesterPage()
        {
            var host = global::AlbeNex.LR.UI11.Lib.Host;
            var viewModel = host is null ? null : global::Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels.ScannerTesterPageViewModel>(host.Services);
            if (viewModel is null)
            {
                throw global::AlbeNex.LR.Common11.ExceptionHelper.Log(new global::System.Exception("Improper initialization."));
            }

            ViewModel = viewModel;
            ViewModel.DispatcherQueue = DispatcherQueue;
            ViewModel.TabNavigationRequested += OnTabNavigationRequested;
            InitializeComponent();

            var initial = NavView.MenuItems.OfType<global::Microsoft.UI.Xaml.Controls.NavigationViewItem>()
                .FirstOrDefault(i => (string)i.Tag == ViewModel.LastSelectedTab)
                ?? NavView.MenuItems.OfType<global::Microsoft.UI.Xaml.Controls.NavigationViewItem>().First();

            if ((string)initial.Tag != "MainPage" && !ViewModel.Main.IsSessionActive)
                initial = NavView.MenuItems.OfType<global::Microsoft.UI.Xaml.Controls.NavigationViewItem>().First(i => (string)i.Tag == "MainPage");

            _currentPageItem = initial;
            NavView.SelectedItem = initial;
        }

        private void OnTabNavigationRequested(string tag)
        {
            var item = NavView.MenuItems.OfType<global::Microsoft.UI.Xaml.Controls.NavigationViewItem>()
                .FirstOrDefault(i => (string)i.Tag == tag);
            if (item is null) return;
            _suppressSelectionChanged = true;
            NavView.SelectedItem = item;
            _suppressSelectionChanged = false;
            _currentPageItem = item;
            ViewModel.LastSelectedTab = tag;
            var pageType = global::System.Type.GetType("AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages." + tag);
            ContentFrame.Navigate(pageType, DataContext);
        }

        private async void NavigationView_SelectionChanged(global::Microsoft.UI.Xaml.Controls.NavigationView sender, global::Microsoft.UI.Xaml.Controls.NavigationViewSelectionChangedEventArgs args)
        {
            if (_suppressSelectionChanged) return;
            var item = (global::Microsoft.UI.Xaml.Controls.NavigationViewItem)args.SelectedItem!;

            if ((string)item.Tag != "MainPage" && !ViewModel.Main.IsSessionActive)
            {
                var dialog = new global::Microsoft.UI.Xaml.Controls.ContentDialog
                {
                    Title = "No Active Session",
                    Content = "Start or load a session on the Main tab before using this test.",
                    CloseButtonText = "OK",
                    DefaultButton = global::Microsoft.UI.Xaml.Controls.ContentDialogButton.Close,
                    XamlRoot = XamlRoot
                };
                await dialog.ShowAsync();
                _suppressSelectionChanged = true;
                NavView.SelectedItem = _currentPageItem;
                _suppressSelectionChanged = false;
                return;
            }

            if (ViewModel.IsAnyOperationRunning)
            {
                var dialog = new global::Microsoft.UI.Xaml.Controls.ContentDialog
                {
                    Title = "Operation Running",
                    Content = $"{ViewModel.AnyOperationBlockedReason} Do you want to cancel the operation and navigate away?",
                    PrimaryButtonText = "Cancel Operation and Leave",
                    CloseButtonText = "Stay",
                    DefaultButton = global::Microsoft.UI.Xaml.Controls.ContentDialogButton.Close,
                    XamlRoot = XamlRoot
                };
                var result = await dialog.ShowAsync();
                if (result != global::Microsoft.UI.Xaml.Controls.ContentDialogResult.Primary)
                {
                    _suppressSelectionChanged = true;
                    NavView.SelectedItem = _currentPageItem;
                    _suppressSelectionChanged = false;
                    return;
                }

                ViewModel.CancelAllOperations();
            }

            _currentPageItem = item;
            ViewModel.LastSelectedTab = (string)item.Tag;
            var pageType = global::System.Type.GetType($"AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages.{(string)item.Tag}");
            ContentFrame.Navigate(pageType, DataContext);
        }

        private void OnOpenAutocollimatorClick(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            ViewModel.OpenAutocollimator();
        }

        private void OnOpenLogFolderClick(object sender, global::Microsoft.UI.Xaml.RoutedEventArgs e)
        {
            ViewModel.OpenLogFolder();
        }
    }
}
