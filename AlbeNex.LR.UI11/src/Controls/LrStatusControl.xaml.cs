/*
 * Code-behind for a status user control whose ViewModel comes from a ControllerViewModel set as
 * its DataContext.
 */
using System;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Controls
{
    public sealed partial class LrStatusControl : UserControl
    {
        /// <summary>
        /// This is evaluated on each access and throws when DataContext is not a
        /// ControllerViewModel.
        /// </summary>
        internal ControllerViewModel ViewModel => (DataContext as ControllerViewModel) ??
                        throw new ArgumentException("Data context of LrStatusControl must be of type ControllerViewModel");

        public LrStatusControl()
        {
            InitializeComponent();
        }
    }
}
