namespace AlbeNex.LR.UI11.Controls
{
    using System;
    using System.Runtime.CompilerServices;
    using CommunityToolkit.WinUI.UI.Controls;
    using Microsoft.UI.Xaml;
    using Microsoft.UI.Xaml.Controls;
    using Microsoft.UI.Xaml.Markup;
    using Windows.ApplicationModel.DataTransfer;
    using AlbeNex.LR.UI11.ViewModels;

    /// <summary>
    /// StatTableControl control.
    /// </summary>
    public sealed partial class StatTableControl : UserControl
    {
        /// <summary>
        /// Copy button dependency property.
        /// </summary>
        public static readonly DependencyProperty CopyVisibilityProperty =
            DependencyProperty.Register(nameof(CopyVisibility), typeof(Visibility), typeof(StatTableControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Clear button visibility dependency property.
        /// </summary>
        public static readonly DependencyProperty ClearVisibilityProperty =
            DependencyProperty.Register(nameof(ClearVisibility), typeof(Visibility), typeof(StatTableControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Initializes a new instance of the <see cref="StatTableControl"/> class.
        /// </summary>
        public StatTableControl()
        {
            // Wires up the x:Bind bindings, which read ViewModel, so DataContext must already be a
            // StatTableControlViewModel when they first evaluate.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets the visibility of the Copy button for the control.
        /// </summary>
        public Visibility CopyVisibility
        {
            // Defaults to Visible through the property metadata, so the Copy button shows unless
            // the hosting page sets this.
            get => (Visibility)this.GetValue(CopyVisibilityProperty);
            set => this.SetValue(CopyVisibilityProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets the visibility of the Clear button for the control.
        /// </summary>
        public Visibility ClearVisibility
        {
            // Bound by ElementName to the Clear button; defaults to Visible like CopyVisibility
            // and can be set independently of it.
            get => (Visibility)this.GetValue(ClearVisibilityProperty);
            set => this.SetValue(ClearVisibilityProperty, value);
        }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        internal StatTableControlViewModel ViewModel
        {
            // Throws, rather than returning null, when DataContext is not a
            // StatTableControlViewModel, so the x:Bind paths to ClearCommand,
            // CopyToClipboardCommand and StatList fail at once instead of binding to nothing.
            get => this.DataContext as StatTableControlViewModel ?? throw new ArgumentException("Data context of StatTableControl must be of type StatControlViewModel");
        }
    }
}
