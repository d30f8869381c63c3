/*
 * Code-behind for a page that resolves its view model from the app host's service container, gives
 * it the page's dispatcher queue, and calls its SetPosition when Enter is pressed.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Controls;
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace AlbeNex.LR.ToolkitUI11.Pages
{
    sealed partial class FocusStagePage : Page
    {
        /// <summary>
        /// Set once in the constructor; construction throws if the host is null or the service
        /// isn't registered.
        /// </summary>
        public FocusStagePageViewModel ViewModel { get; }

        public FocusStagePage()
        {
            // Instantiating the view model
            ViewModel = UI11.Lib.Host?.Services.GetService<FocusStagePageViewModel>() ?? throw new Exception("Improper initialization.");
            // Setting the dispatcher on the view model
            ViewModel.DispatcherQueue = DispatcherQueue;

            InitializeComponent();


        }
        public async void GoToKeyHandler(object sender, KeyRoutedEventArgs e)
        {
            // Every other key is ignored, so SetPosition runs only on Enter.
            if (e.Key != Windows.System.VirtualKey.Enter) return;
            await ViewModel.SetPosition();
        }

    }
}
