namespace AlbeNex.LR.ToolkitUI11.B89.Controls
{
    internal sealed partial class B89ViewListControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        public static readonly global::Microsoft.UI.Xaml.DependencyProperty ViewsProperty =
            global::Microsoft.UI.Xaml.DependencyProperty.Register(
                "Views",
                typeof(global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>),
                typeof(global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl),
                new global::Microsoft.UI.Xaml.PropertyMetadata(null)
                ); 

        public global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm> Views
        {
            get
            {
                return (global::System.Collections.ObjectModel.ObservableCollection<global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm>)GetValue(ViewsProperty);
            }
            set
            {
                SetValue(ViewsProperty,value);
            }
        }

        public static readonly global::Microsoft.UI.Xaml.DependencyProperty SelectedViewProperty =
            global::Microsoft.UI.Xaml.DependencyProperty.Register(
                "SelectedView",
                typeof(global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm),
                typeof(global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl),
                new global::Microsoft.UI.Xaml.PropertyMetadata(null, new global::Microsoft.UI.Xaml.PropertyChangedCallback(OnSelectedViewChanged))
                );

        private static void OnSelectedViewChanged(global::Microsoft.UI.Xaml.DependencyObject d, global::Microsoft.UI.Xaml.DependencyPropertyChangedEventArgs e) {
            if (e.NewValue != null) {
                global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl __view = (global::AlbeNex.LR.ToolkitUI11.B89.Controls.B89ViewListControl)d;
                __view.ListViewViews.ScrollIntoView(e.NewValue);
            }
        }

        public global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm SelectedView
        {
            get
            {
                return (global::AlbeNex.LR.ToolkitUI11.B89.ViewModels.B89ViewVm)GetValue(SelectedViewProperty);
            }
            set
            {
                SetValue(SelectedViewProperty,value);
            }
        }


        public B89ViewListControl()
        {
            this.InitializeComponent();
        }
    }
}
