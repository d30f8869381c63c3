/*
 * Exposes an error message as a string dependency property on a WinUI user control, and the
 * constructor builds the control's XAML-declared content.
 */
#pragma warning disable 1591

namespace AlbeNex.LR.UI11.Controls
{
    /// <summary>
    /// A control to display the last error message; it is hidden when there is no message.
    /// </summary>
    public sealed partial class LastErrorLabel : Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// Registered with a null default, so a new label holds no message until one is set or
        /// bound.
        /// </summary>
        public static readonly Microsoft.UI.Xaml.DependencyProperty LastErrorMessageProperty
            = Microsoft.UI.Xaml.DependencyProperty.Register(nameof(LastErrorMessage),
                                                            typeof(string),
                                                            typeof(LastErrorLabel),
                                                            new Microsoft.UI.Xaml.PropertyMetadata(null));

        public string LastErrorMessage
        {
            // Reads through the dependency property system, so bound or styled values come back
            // here; null casts cleanly to string.
            get => (string)GetValue(LastErrorMessageProperty);
            set => SetValue(LastErrorMessageProperty, value);
        }

        public LastErrorLabel()
        {
            // Builds the content declared in the markup.
            InitializeComponent();
        }
    }
}
