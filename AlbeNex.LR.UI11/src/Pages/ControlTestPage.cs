/*
 * Page that resolves its view model from the app's service provider and hands it the page's
 * dispatcher queue before loading its XAML.
 */
using System;
namespace AlbeNex.LR.UI11.Pages {
    sealed partial class ControlTestPage : 
        global::Microsoft.UI.Xaml.Controls.Page
    {
        public global::AlbeNex.LR.UI11.ViewModels.ControlTestPageViewModel ViewModel { get; }

        public ControlTestPage()
        {
            // If the provider returns no view model, a new exception is passed to
            // ExceptionHelper.Log at Error level and the result is thrown.
            ViewModel = global::Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetService<global::AlbeNex.LR.UI11.ViewModels.ControlTestPageViewModel>(global::AlbeNex.LR.UI11.Lib.CurrentServices) ?? throw global::AlbeNex.LR.Common11.ExceptionHelper.Log(new Exception("Improper initialization."), null, global::AlbeNex.LR.Common11.LogLevel.Error);
            // This is set before InitializeComponent runs, so the view model has the dispatcher
            // queue before the page's XAML loads.
            ViewModel.DispatcherQueue = DispatcherQueue;
            InitializeComponent();
        }
    }
}
