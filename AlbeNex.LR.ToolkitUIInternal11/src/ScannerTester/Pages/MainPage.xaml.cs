/*
 * Scanner tester main page code-behind that takes its view model from the app host's services and
 * hands it the page's dispatcher queue before loading XAML.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace AlbeNex.LR.ToolkitUIInternal11.ScannerTester.Pages
{
    /// <summary>
    /// MainPage
    /// </summary>
    public sealed partial class MainPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        internal global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels.MainPageViewModel ViewModel { get; }

        public MainPage()
        {
            // If Host is null or the page view model isn't registered, the exception returned by
            // ExceptionHelper.Log is thrown; otherwise the page uses that view model's Main.
            ViewModel = (AlbeNex.LR.UI11.Lib.Host?.Services.GetService<global::AlbeNex.LR.ToolkitUIInternal11.ScannerTester.ViewModels.ScannerTesterPageViewModel>() ?? throw AlbeNex.LR.Common11.ExceptionHelper.Log(new Exception("Improper initialization."))).Main;
            // Set before InitializeComponent, so it is present once XAML loads.
            ViewModel.DispatcherQueue = this.DispatcherQueue;
            this.InitializeComponent();
        }
    }
}
