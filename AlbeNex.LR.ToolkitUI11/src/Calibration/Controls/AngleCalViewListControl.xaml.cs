/*
 * A WinUI user control that exposes a list of AngleCalViewVm items and a selected item as
 * dependency properties, so a parent can bind both. When SelectedView changes, the control scrolls
 * its ListViewViews list so that the new item comes into view.
 */
namespace AlbeNex.LR.ToolkitUI11.Calibration.Controls
{
    /// <summary>
    /// AngleCalViewListControl.
    /// </summary>
    internal sealed partial class AngleCalViewListControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// No change callback is registered for Views, so replacing the collection triggers nothing
        /// in this class; the default value is null.
        /// </summary>
        public global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm> Views
        {
            get
            {
                return ((global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>)base.GetValue(ViewsProperty)); 
            }
            set
            {
                base.SetValue(ViewsProperty, value);
            }
        }

        public static readonly global::Microsoft.UI.Xaml.DependencyProperty ViewsProperty = global::Microsoft.UI.Xaml.DependencyProperty.Register(
            nameof(Views), typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>), typeof(global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl), new global::Microsoft.UI.Xaml.PropertyMetadata(default(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm>)));
        /// <summary>
        /// Runs whenever SelectedViewProperty gets a new value. A null value, such as a cleared
        /// selection, is skipped because there is nothing to scroll to.
        /// </summary>
        private static void OnSelectedViewChanged( global::Microsoft.UI.Xaml.DependencyObject d , global::Microsoft.UI.Xaml.DependencyPropertyChangedEventArgs e ) 
        {
            if(e.NewValue is not null)
            {
                ((AngleCalViewListControl)d).ListViewViews.ScrollIntoView(e.NewValue);
            }
        }

        public global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm SelectedView
        {
            get
            {
                return (global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm)(base.GetValue(SelectedViewProperty)); 
            }
            set
            {
                base.SetValue(SelectedViewProperty, value);
            }
        }

        /// <summary>
        /// The default is null, so the callback first fires only on the first non-null assignment
        /// or on a later change.
        /// </summary>
        public static readonly global::Microsoft.UI.Xaml.DependencyProperty SelectedViewProperty = global::Microsoft.UI.Xaml.DependencyProperty.Register(
            nameof(SelectedView), typeof(global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm), typeof(global::AlbeNex.LR.ToolkitUI11.Calibration.Controls.AngleCalViewListControl), new global::Microsoft.UI.Xaml.PropertyMetadata(default(global::AlbeNex.LR.ToolkitUI11.Calibration.ViewModels.AngleCalViewVm), new global::Microsoft.UI.Xaml.PropertyChangedCallback(OnSelectedViewChanged)));

        /// <summary>
        /// AngleCalViewListControl
        /// </summary>
        public AngleCalViewListControl()
        {
            // This builds the XAML content, including ListViewViews, which the selection callback
            // uses.
            InitializeComponent();
        }
    }
}
