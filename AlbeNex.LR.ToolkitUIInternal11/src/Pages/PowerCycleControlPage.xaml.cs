/*
 * Shows the power-cycle control page, whose constructor takes its view model from the toolkit's
 * service container and gives it the page's dispatcher queue before the XAML loads.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUIInternal11.ViewModels;
using AlbeNex.LR.KeysightClient;
using CommunityToolkit.WinUI.UI.Controls;
using AlbeNex.LR.UI11;
using AlbeNex.LR.UI11.Controls;
using Microsoft.UI.Xaml.Media;
using System.Collections.Concurrent;
using System.Collections.Immutable;

namespace AlbeNex.LR.ToolkitUIInternal11.Pages
{
    public sealed partial class PowerCycleControlPage : Page
    {
        internal PowerCycleControlPageViewModel ViewModel { get; }

        /// <summary>
        /// ctor
        /// </summary>
        public PowerCycleControlPage()
        {
            ViewModel = ToolkitToolProvider.TkContext.GetService<PowerCycleControlPageViewModel>();

            // The dispatcher queue is the WinUI handle for running work on this page's UI thread.
            ViewModel.DispatcherQueue = DispatcherQueue;

            // Runs after ViewModel is assigned, so markup that reads ViewModel while loading finds
            // it already set.
            this.InitializeComponent();

        }
    }
}
