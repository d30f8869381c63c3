namespace AlbeNex.LR.ToolkitUI11.Controls
{
    /// <summary>
    /// JitterResultsGridControl
    /// </summary>
    public sealed partial class JitterResultsGridControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// Returns null whenever DataContext is not this view model, so the ItemsSource x:Bind in
        /// the XAML sees a null ViewModel until a matching DataContext is set.
        /// </summary>
        internal AlbeNex.LR.ToolkitUI11.ViewModels.JitterResultsGridControlViewModel ViewModel => DataContext as AlbeNex.LR.ToolkitUI11.ViewModels.JitterResultsGridControlViewModel;

        /// <summary>
        /// Initializes a new instance of the JitterResultsGridControl class.
        /// </summary>
        public JitterResultsGridControl()
        {
            this.InitializeComponent();
        }
    }
}
