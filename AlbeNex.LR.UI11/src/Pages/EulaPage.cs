using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.UI11.Pages;

/// <summary>Shows the end user license agreement, the EULA.txt beside the application.</summary>
internal sealed class EulaPage : Page
{
    public const string EulaFileName = "EULA.txt";

    public EulaPage()
    {
        var path = Path.Combine(AppContext.BaseDirectory, EulaFileName);
        var text = File.Exists(path) ? File.ReadAllText(path) : $"{EulaFileName} was not found in {AppContext.BaseDirectory}.";
        Content = new ScrollViewer
        {
            Padding = new Thickness(24),
            Content = new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, IsTextSelectionEnabled = true },
        };
    }
}
