using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Toolkit11.ViewModels;

namespace AlbeNex.LR.Toolkit11.Views;

/// <summary>
/// The Settings page, built in code: the theme choice (light, dark, the system's) and the version.
/// </summary>
public sealed class SettingsPage : Page
{
    public SettingsPage()
    {
        ViewModel = App.GetService<SettingsViewModel>();

        var panel = new StackPanel { Spacing = 8, Margin = new Thickness(24) };
        panel.Children.Add(new TextBlock { Text = "Theme", Style = (Style)Application.Current.Resources["SubtitleTextBlockStyle"] });
        foreach (var (label, theme) in new[] { ("Light", ElementTheme.Light), ("Dark", ElementTheme.Dark), ("Windows default", ElementTheme.Default) })
        {
            panel.Children.Add(new RadioButton
            {
                Content = label,
                GroupName = "AppTheme",
                IsChecked = ViewModel.ElementTheme == theme,
                Command = ViewModel.SwitchThemeCommand,
                CommandParameter = theme,
            });
        }
        panel.Children.Add(new TextBlock { Text = "About", Style = (Style)Application.Current.Resources["SubtitleTextBlockStyle"], Margin = new Thickness(0, 16, 0, 0) });
        _version = new TextBlock { Text = ViewModel.VersionDescription };
        panel.Children.Add(_version);
        Content = new ScrollViewer { Content = panel };
    }

    private readonly TextBlock _version;

    internal SettingsViewModel ViewModel { get; }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        ViewModel.OnNavigatedTo(e.Parameter);
        _version.Text = ViewModel.VersionDescription;
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        ViewModel.OnNavigatedFrom();
    }
}
