/*
 * A WinUI user control that exposes two bindable dependency properties: a collection of online
 * host view models and one selected host view model. A parent view can set or bind them. Both
 * default to null, and no change callbacks are registered here.
 */
namespace AlbeNex.LR.UI11.Controls
{
    /// <summary>
    /// LrOnlineHostsListControl
    /// </summary>
    public sealed partial class LrOnlineHostsListControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// InitializeComponent loads the control's XAML markup and must run before any named
        /// element from that markup is used.
        /// </summary>
        public LrOnlineHostsListControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// OnlineLrs Dependency Property
        /// </summary>
        public static readonly global::Microsoft.UI.Xaml.DependencyProperty OnlineLrsProperty =
            global::Microsoft.UI.Xaml.DependencyProperty.Register(
                nameof(OnlineLrs),
                typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>),
                typeof(global::AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl),
                new global::Microsoft.UI.Xaml.PropertyMetadata(null));

        /// <summary>
        /// XAML bindings call GetValue and SetValue on the property directly, so any logic added to
        /// this getter or setter would be skipped for them.
        /// </summary>
        public global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel> OnlineLrs
        {
            get
            {
                // Returns null until a collection is assigned, because the registered default is
                // null.
                return (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel>)GetValue(OnlineLrsProperty);
            }
            set
            {
                SetValue(OnlineLrsProperty, value);
            }
        }

        /// <summary>
        /// SelectedLr Dependency Property
        /// </summary>
        public static readonly global::Microsoft.UI.Xaml.DependencyProperty SelectedLrProperty =
            global::Microsoft.UI.Xaml.DependencyProperty.Register(
                nameof(SelectedLr),
                typeof(global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel),
                typeof(global::AlbeNex.LR.UI11.Controls.LrOnlineHostsListControl),
                new global::Microsoft.UI.Xaml.PropertyMetadata(null));

        /// <summary>
        /// Nothing here ties this value to OnlineLrs, so it may be null or an item outside that
        /// collection.
        /// </summary>
        public global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel SelectedLr
        {
            get
            {
                return (global::AlbeNex.LR.UI11.ViewModels.LrOnlineHostViewModel)GetValue(SelectedLrProperty);
            }
            set
            {
                SetValue(SelectedLrProperty, value);
            }
        }
    }
}
