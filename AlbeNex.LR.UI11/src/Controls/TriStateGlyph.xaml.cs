/*
 * Shows a tri-state value as a colored icon: true gets the success brush, false the critical
 * brush, and anything else the neutral brush, each with its own glyph. Value is an untyped
 * dependency property, and both its change callback and the constructor route to ValueChanged.
 * ValueChanged reduces a bool or parsable string to a nullable bool, then sets IconControl's
 * foreground and glyph. InitializeComponent must run before the first update so that IconControl
 * exists.
 */
#pragma warning disable 1591

namespace AlbeNex.LR.UI11.Controls
{
    using System;
    using CommunityToolkit.Diagnostics;
    using Microsoft.UI.Xaml;
    using Microsoft.UI.Xaml.Controls;
    using Microsoft.UI.Xaml.Controls.Primitives;
    using Microsoft.UI.Xaml.Data;
    using Microsoft.UI.Xaml.Input;
    using Microsoft.UI.Xaml.Media;
    using Microsoft.UI.Xaml.Navigation;
    using global::System.Collections.Generic;
    using Microsoft.UI.Xaml.Interop;
    using Windows.Foundation.Collections;
    using Windows.UI.Core;

    /// <summary>
    /// Displays an <see cref="Enumerations.ETriState">ETriState</see> value
    /// graphically.
    /// </summary>
    public sealed partial class TriStateGlyph : global::Microsoft.UI.Xaml.Controls.UserControl
    {
        /// <summary>
        /// Dependency property for the tristate value.
        /// </summary>
        /// <remarks>
        /// The property is of type <see cref="object"/> in order to allow binding
        /// with <see cref="bool"/>, <see cref="Nullable{bool}"/> and
        /// <see cref="string"/> values, whereby strings are converted into nullable
        /// <see cref="bool"/> first.
        /// </remarks>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", 
            typeof(object), 
            typeof(TriStateGlyph), 
            new PropertyMetadata(null, 
            new PropertyChangedCallback(OnValueChangedCallback)));
        
        /// <summary>
        /// The tristate value.
        /// </summary>
        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public TriStateGlyph()
        {
            this.InitializeComponent();
            // Runs once with the default null Value, so the control starts with the neutral icon
            // before any binding assigns a value.
            ValueChanged();
        }

        /// <summary>
        /// A sender that is not a TriStateGlyph is ignored.
        /// </summary>
        private static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as TriStateGlyph)?.ValueChanged();
        }

        private void ValueChanged()
        {
            bool? nBool;

            // For example, "True" and " false " parse, since bool.TryParse ignores case and
            // surrounding whitespace. "yes" fails and gives null, as do a null Value and other
            // types such as the int 1.
            switch (Value)
            {
                case bool:
                    nBool = Value as bool?;
                    break;
                case string:
                {
                    nBool = !bool.TryParse(Value as string, out var convBool) ? null : convBool;
                    break;
                }
                default:
                    nBool = null;
                    break;
            }

            if (nBool is not null)
            {
                if ((bool)nBool)
                {
                    // Each key must resolve to a SolidColorBrush in the application resources, or
                    // the lookup or cast throws.
                    IconControl.Foreground = (SolidColorBrush)Application.Current.Resources["SystemFillColorSuccessBrush"];
                    IconControl.Glyph = "\uE73E"; // FontIcon = Checkmark
                }
                else
                {
                    IconControl.Foreground = (SolidColorBrush)Application.Current.Resources["SystemFillColorCriticalBrush"];
                    IconControl.Glyph = "\uEDAE"; // FontIcon = StatusErrorFullDark
                }
            }
            else
            {
                IconControl.Foreground = (SolidColorBrush)Application.Current.Resources["SystemFillColorNeutralBrush"];
                IconControl.Glyph = "\uF8AB"; // FontIcon = StatusCircleQuestion
            }
        }
    }
}
