/*
 * Code-behind for a page that takes its view model from the app's service container and opens the
 * license agreement as a modal page on a button click.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Contracts.Services;

namespace AlbeNex.LR.UI11.Pages
{
    /// <summary>
    /// AboutPage.
    /// </summary>
    internal sealed partial class AboutPage : global::Microsoft.UI.Xaml.Controls.Page
    {
        /// <summary>
        /// ViewModel.
        /// </summary>
        public AlbeNex.LR.UI11.ViewModels.AboutPageViewModel ViewModel { get; }

        /// <summary>
        /// AboutPage.
        /// </summary>
        public AboutPage()
        {
            // If the view model is not registered, the error is logged and thrown, so the page
            // cannot be built without one.
            ViewModel = Lib.CurrentServices.GetService<AlbeNex.LR.UI11.ViewModels.AboutPageViewModel>() ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));
            // The view model gets the page's dispatcher queue before the XAML is loaded.
            ViewModel.DispatcherQueue = DispatcherQueue;
            InitializeComponent();
        }

        /// <summary>
        /// Because this handler is async void, its caller cannot observe exceptions, so the
        /// try/catch handles them here.
        /// </summary>
        private async void ViewEulaButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var windowManager = Lib.Host.Services.GetService<IWindowManagerService>();
                // If no window manager service is registered, the click does nothing.
                if (windowManager is null)
                {
                    return;
                }
                await windowManager.ShowModalPageAsync<EulaPage>(this, "End User License Agreement");
            }
            catch (Exception ex)
            {
                ex.Dismiss("Error opening EULA dialog");
            }
        }
    }
}
