/*
 * Code-behind for a WinUI page that gets its view model from the service container and gives it
 * the page's dispatcher queue before loading the markup.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using static AlbeNex.LR.UI11.Lib;

namespace AlbeNex.LR.ToolkitUI11.Pages
{
    /// <summary>
    /// FirmwareControlPage.
    /// </summary>
    internal sealed partial class FirmwareControlPage : Page
    {
        private FirmwareControlPageViewModel ViewModel { get; }

        public FirmwareControlPage()
        {
            // A missing registration is not tolerated: a null result throws the exception returned
            // by ExceptionHelper.Log, at Error level.
            ViewModel = Host.Services.GetService<FirmwareControlPageViewModel>()
                ?? throw ExceptionHelper.Log(new Exception("Improper initialization."), null, LogLevel.Error);
            // This is assigned before InitializeComponent, so the view model already holds the
            // queue when the markup is loaded.
            ViewModel.DispatcherQueue = DispatcherQueue;
            InitializeComponent();
        }
    }
}
