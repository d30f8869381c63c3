/*
 * WinUI user control that loads its XAML markup when constructed and exposes its DataContext as a
 * typed view model.
 */
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Controls
{
    /// <summary>
    /// MultiPointPositionGridControl
    /// </summary>
    public sealed partial class MultiPointPositionGridControl : UserControl
    {
        /// <summary>
        /// Re-read on each access, so it is null when DataContext is unset or of another type.
        /// </summary>
        internal MultiPointPositionGridControlViewModel ViewModel => this.DataContext as MultiPointPositionGridControlViewModel;

        /// <summary>
        /// MultiPointPositionGridControl
        /// </summary>
        public MultiPointPositionGridControl()
        {
            this.InitializeComponent();
        }
    }
}
