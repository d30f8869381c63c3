using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.LrAgent.Views;

/// <summary>Content of the main window's About dialog: the agent's name, version and copyright.</summary>
internal sealed class AboutDialogContent : UserControl
{
    public AboutDialogContent(Window owner)
    {
        var entry = Assembly.GetEntryAssembly();
        var name = entry?.GetName();
        var copyright = entry?.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? string.Empty;
        var panel = new StackPanel { Spacing = 6 };
        panel.Children.Add(new TextBlock { Text = owner.Title is { Length: > 0 } title ? title : name?.Name ?? "LrAgent", FontSize = 18 });
        panel.Children.Add(new TextBlock { Text = $"Version {name?.Version}" });
        panel.Children.Add(new TextBlock { Text = RuntimeInformation.FrameworkDescription });
        if (copyright.Length > 0)
            panel.Children.Add(new TextBlock { Text = copyright, TextWrapping = TextWrapping.Wrap });
        Content = panel;
    }
}
