/*
 * Shows the self-test using a view model taken from the service container and bound as the page's
 * data context. On load, the close button is shown only when the page sits in a ModalWindow whose
 * title-bar close button is disabled. In auto-start mode, the test starts at once and the page
 * closes its window when the view model raises AutoCloseRequested.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Pages
{
    /// <summary>
    /// Beam positioner Self-Test Page.
    /// </summary>
    /// <remarks>
    /// This page can be hosted in a <see cref="ModalWindow"/> only.
    /// </remarks>
    internal sealed partial class SelfTestPage : Page
    {
        /// <summary>
        /// A missing registration is logged and thrown here, so the page cannot be built without
        /// its view model.
        /// </summary>
        public SelfTestPageViewModel ViewModel { get; } = Lib.CurrentServices.GetService<SelfTestPageViewModel>() ?? throw new Exception("Improper initialization.").Log();

        public SelfTestPage()
        {
            ViewModel.DispatcherQueue = DispatcherQueue;
            InitializeComponent();
            DataContext = ViewModel;
            Loaded += OnLoaded;
        }

        private void OnLoaded (object sender, RoutedEventArgs e)
        {
            // If AutoStart is true, close self on complete.
            ViewModel.CloseButtonVisible = this.GetWindowFromElement() is ModalWindow w && w.IsTitleBarCloseButtonEnabled == false;

            if (ViewModel.IsAutoStart)
            {
                ViewModel.AutoCloseRequested += OnAutoCloseRequested;
                // Unhooking on unload stops the view model from calling into this page after it
                // leaves the tree.
                Unloaded += (_, _) => ViewModel.AutoCloseRequested -= OnAutoCloseRequested;
                // The returned task is discarded, so the test runs without blocking the Loaded
                // handler.
                _ = ViewModel.StartSelfTestCommand.ExecuteAsync(null);
            }
        }

        private void OnAutoCloseRequested (object? sender, EventArgs e)
        {
            // Both closing paths complete the result before closing the window.
            ViewModel.CompleteResult();
            this.GetWindowFromElement()?.Close();
        }

        private void OnCloseClick (object sender, RoutedEventArgs e)
        {
            ViewModel.CompleteResult();
            this.GetWindowFromElement()?.Close();
        }
    }
}
