/*
 * Resolves the shared scanner tester view model from the library host, displays its accuracy-tests
 * part, and scrolls a test item to the top of the view when that part asks.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using AlbeNex.LR.UI11;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages;

public sealed partial class AccuracyTestsPage : Page
{
    internal ScannerTesterPageViewModel ScannerTesterViewModel { get; }
    internal AccuracyTestsPageViewModel ViewModel { get; }

    public AccuracyTestsPage()
    {
        // If there is no host or no registered service, a logged exception is thrown, so this page
        // can't be built before host setup.
        ScannerTesterViewModel = Lib.Host?.Services.GetService<ScannerTesterPageViewModel>()
                                 ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
        ViewModel = ScannerTesterViewModel.AccuracyTests;
        this.InitializeComponent();
        // Subscribed after InitializeComponent so that TestItemsControl exists when the handler
        // runs.
        ViewModel.ScrollToTestRequested += OnScrollToTestRequested;
    }

    private void OnScrollToTestRequested(int index)
    {
        // If no container is realized for the index, ContainerFromIndex gives null and nothing
        // scrolls; a ratio of 0 aligns the item with the viewport top.
        if (TestItemsControl.ContainerFromIndex(index) is Microsoft.UI.Xaml.UIElement container)
            container.StartBringIntoView(new Microsoft.UI.Xaml.BringIntoViewOptions { VerticalAlignmentRatio = 0 });
    }
}
