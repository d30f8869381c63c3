using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.UI11.Controls;

/// <summary>
/// Asks for the password of a user level and sets that level when the password is accepted; a wrong
/// password keeps the dialog open with a message.
/// </summary>
internal sealed class UserLevelPasswordDialog : ContentDialog
{
    private readonly UserLevel _level;
    private readonly PasswordBox _password = new() { PlaceholderText = "Password" };
    private readonly TextBlock _error = new() { Visibility = Visibility.Collapsed, TextWrapping = TextWrapping.Wrap };

    public UserLevelPasswordDialog(UserLevel level)
    {
        _level = level;
        Title = $"{level} User Level";
        PrimaryButtonText = "OK";
        CloseButtonText = "Cancel";
        DefaultButton = ContentDialogButton.Primary;
        var panel = new StackPanel { Spacing = 8 };
        panel.Children.Add(new TextBlock { Text = $"Enter the password for the {level} user level." });
        panel.Children.Add(_password);
        panel.Children.Add(_error);
        Content = panel;
        PrimaryButtonClick += OnPrimaryButtonClick;
    }

    private void OnPrimaryButtonClick(ContentDialog sender, ContentDialogButtonClickEventArgs args)
    {
        if (Context.Instance.SetUserLevel(_level, _password.Password) == _level)
            return;
        args.Cancel = true;
        _error.Text = "The password is not valid for this user level.";
        _error.Visibility = Visibility.Visible;
        _password.Password = string.Empty;
    }
}
