using Microsoft.UI.Xaml;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>The header the pages give the box (e.g. "Radius"), shown as the inner text box's header.</summary>
public sealed partial class DoubleValidatingTextBox
{
    public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register(nameof(Header), typeof(object), typeof(DoubleValidatingTextBox),
            new PropertyMetadata(null, (d, e) => ((DoubleValidatingTextBox)d).TextBox.Header = e.NewValue));

    public object? Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }
}
