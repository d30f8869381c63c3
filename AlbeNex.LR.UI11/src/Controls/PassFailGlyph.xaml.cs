/*
 * Shows a pass or fail icon driven by the bool Value dependency property. The constructor and the
 * property's change callback both call ValueChanged, which picks the icon's brush and glyph from
 * Value.
 */
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;

namespace AlbeNex.LR.UI11.Controls;

public sealed partial class PassFailGlyph : UserControl
{
    public bool Value
    {
        get => (bool)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public PassFailGlyph()
    {
        InitializeComponent();
        // Applied here because the callback fires only when Value changes, so a control left at
        // the default false would otherwise never be styled.
        ValueChanged();
    }

    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(
            nameof(Value),
            typeof(bool),
            typeof(PassFailGlyph),
            new PropertyMetadata(false, OnValueChangedCallback));

    private static void OnValueChangedCallback(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        (sender as PassFailGlyph)?.ValueChanged();
    }

    private void ValueChanged()
    {
        // The cast requires each resource under these keys to be a SolidColorBrush.
        IconControl.Foreground = Value
            ? (SolidColorBrush)Application.Current.Resources["SystemFillColorSuccessBrush"]
            : (SolidColorBrush)Application.Current.Resources["SystemFillColorCriticalBrush"];

        IconControl.Glyph = Value ? "\uE73E" : "\uEDAE";
    }
}
