using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>
/// A header label of the tool pages (its XAML is not in the sources; built in code): shows
/// <see cref="Header"/> in the NmHeaderTextBlockStyle when the application defines it.
/// </summary>
internal sealed partial class NmHeaderControl : UserControl
{
    public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register(nameof(Header), typeof(string), typeof(NmHeaderControl),
            new PropertyMetadata(string.Empty, (d, e) => ((NmHeaderControl)d)._text.Text = e.NewValue as string ?? string.Empty));

    private readonly TextBlock _text = new() { VerticalAlignment = VerticalAlignment.Center };

    public NmHeaderControl()
    {
        if (Application.Current?.Resources.TryGetValue("NmHeaderTextBlockStyle", out var style) == true)
            _text.Style = style as Style;
        Content = _text;
    }

    public string Header
    {
        get => (string)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }
}
