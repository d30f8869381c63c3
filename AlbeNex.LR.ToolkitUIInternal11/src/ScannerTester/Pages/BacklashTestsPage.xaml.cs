/*
 * Shows the backlash tests on a WinUI page, taking its view model from the app host's services and
 * scrolling a test item into view when the view model asks.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using AlbeNex.LR.UI11;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    public sealed partial class BacklashTestsPage : Page
    {
        internal ScannerTesterPageViewModel ScannerTesterViewModel { get; }

        internal BacklashTestsPageViewModel ViewModel { get; }

        public BacklashTestsPage()
        {
            // If the host or the service is missing, this yields null and construction fails with
            // a logged error.
            ScannerTesterPageViewModel scannerTesterViewModel = Lib.Host?.Services.GetService<ScannerTesterPageViewModel>();
            if (scannerTesterViewModel == null)
            {
                throw ExceptionHelper.Log(new Exception("Improper initialization."), null, LogLevel.Error);
            }

            ScannerTesterViewModel = scannerTesterViewModel;
            // Uses the backlash-tests state held by the shared scanner tester view model.
            ViewModel = ScannerTesterViewModel.BacklashTests;
            InitializeComponent();
            // Subscribed after InitializeComponent, so TestItemsControl exists when the handler
            // runs.
            ViewModel.ScrollToTestRequested += OnScrollToTestRequested;
        }

        private void OnScrollToTestRequested(int index)
        {
            // If no container exists for that index, nothing scrolls.
            if (TestItemsControl.ContainerFromIndex(index) is UIElement container)
            {
                // A ratio of 0 aligns the item with the top of the viewport.
                container.StartBringIntoView(new BringIntoViewOptions { VerticalAlignmentRatio = 0d });
            }
        }
    }
}
