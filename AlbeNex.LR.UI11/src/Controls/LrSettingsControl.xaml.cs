/*
 * WinUI user control that holds the state of a settings tree view in dependency properties: the
 * root node collection, the selected node, an unsaved-changes flag and two column widths. Storing
 * them as dependency properties lets XAML bind to them and be notified when they change. The view
 * model is not stored; it is read from DataContext on each access.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.UI11.Controls
{
    public sealed partial class LrSettingsControl : Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// Throws InvalidCastException whenever DataContext is null or of another type, so use it
        /// only after DataContext has been assigned.
        /// </summary>
        internal LrSettingsViewModel ViewModel =>
            (this.DataContext as LrSettingsViewModel)
            ?? throw new InvalidCastException(
                "Improper initialization. DataContext must be of type LrSettingsViewModel");

        /// <summary>
        /// The registered default is null, so the getter returns null until a collection is set,
        /// despite the non-nullable type.
        /// </summary>
        internal ObservableCollection<ConfigNodeVM> RootNodes
        {
            get => (ObservableCollection<ConfigNodeVM>)GetValue(RootNodesProperty);
            set => SetValue(RootNodesProperty, value);
        }

        internal ConfigNodeVM? SelectedNode
        {
            get => (ConfigNodeVM?)GetValue(SelectedNodeProperty);
            set => SetValue(SelectedNodeProperty, value);
        }

        /// <summary>
        /// The unboxing cast is valid even before any assignment, because the registered default is
        /// false.
        /// </summary>
        internal bool IsDirty
        {
            get => (bool)GetValue(IsDirtyProperty);
            set => SetValue(IsDirtyProperty, value);
        }

        public GridLength LabelColWidth
        {
            get => (GridLength)GetValue(LabelColWidthProperty);
            set => SetValue(LabelColWidthProperty, value);
        }

        public GridLength ValueColWidth
        {
            get => (GridLength)GetValue(ValueColWidthProperty);
            set => SetValue(ValueColWidthProperty, value);
        }

        internal static readonly DependencyProperty RootNodesProperty =
            DependencyProperty.Register(nameof(RootNodes),
                typeof(ObservableCollection<ConfigNodeVM>), typeof(LrSettingsControl),
                new PropertyMetadata(null));

        internal static readonly DependencyProperty SelectedNodeProperty =
            DependencyProperty.Register(nameof(SelectedNode), typeof(ConfigNodeVM),
                typeof(LrSettingsControl), new PropertyMetadata(null));

        internal static readonly DependencyProperty IsDirtyProperty =
            DependencyProperty.Register(nameof(IsDirty), typeof(bool),
                typeof(LrSettingsControl), new PropertyMetadata(false));

        /// <summary>
        /// GridLength(double) is an absolute pixel width, so the label column starts at 275 pixels
        /// and the value column at 265.
        /// </summary>
        internal static readonly DependencyProperty LabelColWidthProperty =
            DependencyProperty.Register(nameof(LabelColWidth), typeof(GridLength),
                typeof(LrSettingsControl), new PropertyMetadata(new GridLength(275.0)));

        public static readonly DependencyProperty ValueColWidthProperty =
            DependencyProperty.Register(nameof(ValueColWidth), typeof(GridLength),
                typeof(LrSettingsControl), new PropertyMetadata(new GridLength(265.0)));


        public LrSettingsControl()
        {
            // Loads the XAML markup, which must happen before any named element is used.
            this.InitializeComponent();
        }
    }
}
