using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Navigation;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Toolkit11.ViewModels;
using AlbeNex.LR.UI11.Controls;

namespace AlbeNex.LR.Toolkit11.Views;

/// <summary>
/// The user login page, built in code: pick a user level and log in with its password (the UI11
/// password dialog checks it and changes the level).
/// </summary>
public sealed class UserLoginPage : Page
{
    private readonly ComboBox _level;

    public UserLoginPage()
    {
        ViewModel = App.GetService<UserLoginViewModel>();

        _level = new ComboBox { Header = "User level", MinWidth = 200 };
        foreach (var level in new[] { UserLevel.Normal, UserLevel.Service, UserLevel.Production, UserLevel.Developer })
            _level.Items.Add(level);
        _level.SelectedIndex = 0;

        var login = new Button { Content = "Log in" };
        login.Click += OnLoginClick;

        var panel = new StackPanel { Spacing = 12, Margin = new Thickness(24) };
        panel.Children.Add(_level);
        panel.Children.Add(login);
        Content = panel;
    }

    public UserLoginViewModel ViewModel { get; }

    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        base.OnNavigatedTo(e);
        ViewModel.OnNavigatedTo(e.Parameter);
    }

    protected override void OnNavigatedFrom(NavigationEventArgs e)
    {
        base.OnNavigatedFrom(e);
        ViewModel.OnNavigatedFrom();
    }

    private async void OnLoginClick(object sender, RoutedEventArgs e)
    {
        if (_level.SelectedItem is not UserLevel level)
            return;
        var dialog = new UserLevelPasswordDialog(level) { XamlRoot = XamlRoot };
        await dialog.ShowAsync();
    }
}
