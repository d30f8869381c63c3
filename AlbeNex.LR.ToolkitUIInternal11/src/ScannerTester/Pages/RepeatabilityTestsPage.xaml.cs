namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.UI.Xaml.Controls;
    using Microsoft.UI.Xaml.Markup;
    using AlbeNex.LR.Common11;
    using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
    using AlbeNex.LR.UI11;
    using System;

    /// <summary>
    /// Page for Repeatability Tests (Home and Random motion with statistics)
    /// </summary>
    public sealed partial class RepeatabilityTestsPage : Page, IComponentConnector
    {
        /// <summary>
        /// Gets the View Model for the page.
        /// </summary>
        internal RepeatabilityTestsPageViewModel ViewModel { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RepeatabilityTestsPage"/> class.
        /// </summary>
        public RepeatabilityTestsPage()
        {
            // Resolves the shared parent view model from the host container and takes its
            // RepeatabilityTests child, so this page and the parent view model work on one
            // instance; a missing registration is logged and thrown.
            ScannerTesterPageViewModel scannerTesterPageViewModel = Lib.Host.Services.GetService<ScannerTesterPageViewModel>() ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
            this.ViewModel = scannerTesterPageViewModel.RepeatabilityTests;
            // ViewModel must be set before InitializeComponent, because the x:Bind bindings read
            // it during initialization.
            this.InitializeComponent();
            this.ViewModel.ScrollToTestRequested += OnScrollToTestRequested;
        }

        private void OnScrollToTestRequested(string testName)
        {
            // Only "Home" and "Random" map to a card; any other name leaves target null and
            // nothing scrolls.
            Border? target = testName switch
            {
                "Home" => this.HomeCard,
                "Random" => this.RandomCard,
                _ => null
            };

            // VerticalAlignmentRatio 0 aligns the card's top with the top of the viewport.
            target?.StartBringIntoView(
                new Microsoft.UI.Xaml.BringIntoViewOptions { VerticalAlignmentRatio = 0 });
        }
    }
}
