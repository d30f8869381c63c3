using System;
using Microsoft.Extensions.DependencyInjection;

namespace AlbeNex.LR.ToolkitUI11.Pages
{
    /// <summary>
    /// ConfigCheckerPage
    /// </summary>
    internal sealed partial class ConfigCheckerPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        private AlbeNex.LR.ToolkitUI11.ViewModels.ConfigCheckerViewModel ViewModel { get; }

        public ConfigCheckerPage()
        {
            Microsoft.Extensions.Hosting.IHost? host = UI11.Lib.Host;
            ViewModel = host?.Services.GetService<AlbeNex.LR.ToolkitUI11.ViewModels.ConfigCheckerViewModel>() ?? throw Common11.ExceptionHelper.Log(new Exception("Improper initialization."));
            ViewModel.DispatcherQueue = DispatcherQueue;
            InitializeComponent();
        }
    }
}
