/*
 * Builds a page whose view model comes from a shared service container and receives the page's
 * dispatcher queue before the XAML tree is created.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Navigation;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    public sealed partial class AmpControlPage : Page
    {
        //===================================================================================================================
        #region Properties

        internal AmpControlPageViewModel ViewModel { get; }

        #endregion
        //===================================================================================================================
        #region Constructor

        public AmpControlPage()
        {
            ViewModel = ToolkitToolProvider.TkContext.GetService<AmpControlPageViewModel>();
            // Giving the view model this page's UI-thread queue lets it post updates that touch
            // bound properties back onto that thread.
            ViewModel.DispatcherQueue = DispatcherQueue;

            // Runs last so bindings created while loading the XAML already find a non-null
            // ViewModel.
            InitializeComponent();
        }

        #endregion
    }
}
