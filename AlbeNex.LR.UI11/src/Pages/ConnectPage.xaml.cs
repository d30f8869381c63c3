/*
 * Page that takes its view model from the service container, binds to it, and closes its hosting
 * window when the view model raises CloseRequested.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.ViewModels;
using System;
using static AlbeNex.LR.Common11.ExceptionHelper;

namespace AlbeNex.LR.UI11.Pages
{
    internal sealed partial class ConnectPage : Page
    {
        #region Public properties

        public ConnectPageViewModel ViewModel { get; }

        #endregion

        #region Constructors

        public ConnectPage()
        {
            // If the container has no ConnectPageViewModel, construction fails with a logged
            // exception rather than leaving ViewModel null.
            ViewModel = Lib.CurrentServices.GetService<ConnectPageViewModel>() ??
                throw ExceptionHelper.Log(new Exception("Improper initialization."));
            ViewModel.CloseRequested += ViewModel_CloseRequested;
            InitializeComponent();
            DataContext = ViewModel;
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// When no window is found for this page, the close request is ignored.
        /// </summary>
        private void ViewModel_CloseRequested(object sender, EventArgs e)
            => WindowAttachedProperties.GetWindowFromElement(this)?.Close();

        #endregion
    }
}
