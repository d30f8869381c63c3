#pragma warning disable 1591

namespace AlbeNex.LR.UI11.Controls
{
    using Microsoft.UI.Xaml;
    using Microsoft.UI.Xaml.Controls;
    using Microsoft.UI.Xaml.Controls.Primitives;
    using Microsoft.UI.Xaml.Data;
    using Microsoft.UI.Xaml.Input;
    using Microsoft.UI.Xaml.Media;
    using Microsoft.UI.Xaml.Navigation;
    using global::System.Collections.ObjectModel;
    using Microsoft.UI.Xaml.Interop;
    using Windows.Foundation.Collections;
    using Windows.UI.Core;


    /// <summary>
    /// Displays a list of system status check results.
    /// </summary>
    public sealed partial class SystemStatusControl : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// The status entries, taken from the data context.
        /// </summary>
        internal ObservableCollection<ViewModels.SystemStatusEntryViewModel>? Entries
        {
            // Any data context other than an ObservableCollection of status entries yields null,
            // which the list binding turns into an empty list.
            get => DataContext as ObservableCollection<ViewModels.SystemStatusEntryViewModel>;
        }

        public SystemStatusControl()
        {
            // Must run first so the compiled bindings and the list exist before use.
            this.InitializeComponent();
        }
    }
}
