/*
 * Hosts the position entries grid defined in the paired XAML markup, exposing its data context as
 * a typed view model.
 */
#pragma warning disable
using CommunityToolkit.WinUI.UI.Controls;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using Microsoft.UI.Xaml.Data;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;
using Microsoft.UI.Xaml.Media.Animation;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.ToolkitUI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.Controls
{
    /// <summary>
    /// Minimal user control hosting the position entries grid
    /// </summary>
    public sealed partial class PositionGridControl : UserControl
    {
        /// <summary>
        /// Reads DataContext on each access, so it follows later context changes and yields null
        /// when the context is unset or of another type.
        /// </summary>
        internal PositionGridControlViewModel? ViewModel => DataContext as PositionGridControlViewModel;
        public PositionGridControl()
        {
            // Loads the XAML markup; named elements stay unset until this runs.
            this.InitializeComponent();
        }
    }
}
