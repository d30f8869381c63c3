/*
 * Exposes a B89ViewVm as a bindable dependency property and, whenever a non-null view model is
 * assigned, navigates the inner frame to the measurement page, passing that view model along;
 * unsupported view types are only logged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.UI.Xaml;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.B89.Models;
using AlbeNex.LR.ToolkitUI11.B89.ViewModels;
using AlbeNex.LR.ToolkitUI11.B89.Pages;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Microsoft.UI.Xaml.Media;

namespace AlbeNex.LR.ToolkitUI11.B89.Controls
{
    internal sealed partial class B89ViewMeasurementControl: UserControl
    {
        /// <summary>
        /// Registered with a null default; the static change callback is how every assignment,
        /// including one from a XAML binding, reaches the instance.
        /// </summary>
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register(
            nameof(View),
            typeof(B89ViewVm),
            typeof(B89ViewMeasurementControl),
            new PropertyMetadata(null, OnViewChanged));

        private static void OnViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = (B89ViewMeasurementControl)d;
            // A null value, or one that is not a B89ViewVm, arrives here as null, which the
            // handler ignores.
            ctrl.HandleViewChanged(e.NewValue as B89ViewVm);
        }

        public B89ViewVm? View
        {
            get => (B89ViewVm?)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }

        public B89ViewMeasurementControl()
        {
            this.InitializeComponent();
        }

        private void HandleViewChanged(B89ViewVm? newView)
        {
            // Clearing the view leaves the frame showing its last page.
            if (newView == null)
                return;

            switch (newView.ViewType)
            {
                case B89View.B89ViewType.BoreVector:
                case B89View.B89ViewType.Vx:
                case B89View.B89ViewType.Cylindricity:
                    // The three supported types share one page, which receives the view model as
                    // its navigation parameter.
                    ViewMeasurementFrame.Navigate(typeof(B89ViewMeasurementPage), newView);
                    break;
                default:
                    LogManager.GetLogger().Warn($"Unknown view type: {newView.ViewType}");
                    break;
            }
        }
    }
}
