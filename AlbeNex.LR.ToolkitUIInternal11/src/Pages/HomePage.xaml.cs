/*
 * Resolves the home page's view model through TkContext.GetService and hands it this page's
 * dispatcher queue before the XAML content loads.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Foundation;
using Windows.Foundation.Collections;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    public sealed partial class HomePage : Page
    {
        // ViewModel Instance
        internal HomePageViewModel ViewModel { get; }

        public HomePage()
        {
            ViewModel = ToolkitToolProvider.TkContext.GetService<HomePageViewModel>();
            // The view model receives the UI-thread queue before InitializeComponent runs.
            ViewModel.DispatcherQueue = DispatcherQueue;

            InitializeComponent();
        }
    }
}
