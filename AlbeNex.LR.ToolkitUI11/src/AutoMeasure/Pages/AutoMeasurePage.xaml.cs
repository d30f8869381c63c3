/*
 * Builds the page by resolving its view model from the app's service container, giving it this
 * page's dispatcher queue, then loading the XAML.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
using static AlbeNex.LR.UI11.Lib;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.Pages
{
    /// <summary>
    /// The AutoMeasurePage is a page that controls AutoMeasure Calibration.
    /// </summary>
    public sealed partial class AutoMeasurePage : Page
    {
        // ---------------------- Constructors -------------
        public AutoMeasurePage()
        {
            // A null result from the container is logged at error level and thrown, so the page is
            // never constructed without a view model.
            ViewModel = Host.Services.GetService<AutoMeasurePageViewModel>() ??
                throw ExceptionHelper.Log(new Exception("Improper initialization."), null, LogLevel.Error);
            // Hands the view model this page's UI-thread queue.
            ViewModel.DispatcherQueue = DispatcherQueue;
            this.InitializeComponent();
        }

        /// <summary>
        /// Set once in the constructor and non-null afterwards.
        /// </summary>
        internal AutoMeasurePageViewModel ViewModel { get; }
    }
}
