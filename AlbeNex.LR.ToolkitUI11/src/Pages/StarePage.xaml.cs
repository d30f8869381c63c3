/*
 * Builds the page by taking its view model from the application host's service container and
 * giving it the page's dispatcher queue before the XAML markup loads.
 */
using Microsoft.Extensions.DependencyInjection;

namespace AlbeNex.LR.ToolkitUI11.Pages
{
    public sealed partial class StarePage : global::Microsoft.UI.Xaml.Controls.Page
    {
        internal global::AlbeNex.LR.ToolkitUI11.ViewModels.StarePageViewModel ViewModel { get; }

        public StarePage()
        {
            var host = global::AlbeNex.LR.UI11.Lib.Host;
            // If the host is null or no view model is registered, construction stops with an
            // exception rather than leaving ViewModel null.
            ViewModel = host?.Services.GetService<global::AlbeNex.LR.ToolkitUI11.ViewModels.StarePageViewModel>() ?? throw global::AlbeNex.LR.Common11.ExceptionHelper.Log(new global::System.Exception("Improper initialization."));
            ViewModel.DispatcherQueue = this.DispatcherQueue;
            this.InitializeComponent();
        }
    }
}
