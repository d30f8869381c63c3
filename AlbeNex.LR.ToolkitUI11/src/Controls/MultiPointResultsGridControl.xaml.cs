using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Controls
{
    /// <summary>
    /// MultiPointResultsGridControl
    /// </summary>
    public sealed partial class MultiPointResultsGridControl : UserControl
    {
        /// <summary>
        /// Gets an instance of the ViewModel property.
        /// </summary>
        internal MultiPointResultsGridControlViewModel ViewModel => base.DataContext as MultiPointResultsGridControlViewModel;

        /// <summary>
        /// MultiPointResultsGridControl
        /// </summary>
        public MultiPointResultsGridControl()
        {
            // Builds the grid and its x:Bind bindings. ItemsSource binds once, so a DataContext
            // that is not a MultiPointResultsGridControlViewModel, or is set later, leaves the
            // grid empty.
            this.InitializeComponent();
        }
    }
}
