/*
 * Builds a WinUI page that takes the scanner tester view model from the app host's services and
 * exposes its homing-tests view model for binding.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels;
using AlbeNex.LR.UI11;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages;

public sealed partial class HomingTestsPage: Page
{
    internal ScannerTesterPageViewModel ScannerTesterViewModel { get; }
    internal HomingTestsPageViewModel ViewModel { get; }

    public HomingTestsPage()
    {
        // If the host is unset or the service unregistered, the failure is logged as fatal and
        // thrown, so the page is never constructed.
        ScannerTesterViewModel = Lib.Host?.Services.GetService<ScannerTesterPageViewModel>() ?? throw Common11.ExceptionHelper.Log(new Exception("Improper initialization."), null, Common11.LogLevel.Fatal);
        ViewModel = ScannerTesterViewModel.HomingTests;
        this.InitializeComponent();
    }
}
