/*
 * Backs a page for switching the user level. A password is required only when the chosen level is
 * higher than the current one. The apply command is re-evaluated when the selection or password
 * changes, and when the global context reports a level change. That report arrives through a weak
 * listener, so the context's event does not keep this view model alive, and it is queued onto the
 * thread that created the view model. Applying reports the outcome through the status properties
 * and then clears the password.
 */
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Controls;
using CommunityToolkit.WinUI.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DeviceState = AlbeNex.LR.Comm11.Core.DeviceState;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.UI11.ViewModels;

internal class LrUserLevelPageViewModel : ObservableObject
{
    /// <summary>
    /// Captured from the constructing thread, so level-change callbacks raised on other threads
    /// update the bindings on that thread.
    /// </summary>
    private readonly DispatcherQueue _dispatcherQueue;
    private string selectedLevel;
    private string password;
    private string statusMessage;
    private bool isStatusOpen;
    private InfoBarSeverity statusSeverity;

    public IRelayCommand ApplyLevelCommand { get; }

    public LrUserLevelPageViewModel()
    {
        password = string.Empty;
        statusMessage = string.Empty;
        // CanApplyLevel is only re-queried when NotifyCanExecuteChanged is called, which the
        // setters and the level handler do.
        ApplyLevelCommand = new RelayCommand(ApplyLevel, CanApplyLevel);
        _dispatcherQueue = DispatcherQueue.GetForCurrentThread();
        // Starting on the current level leaves Apply disabled until the user picks a different
        // one.
        SelectedLevel = AlbeNex.LR.Comm11.Context.Instance.CurrentUserLevel.ToString();
        // The listener holds this instance weakly, and the static lambda avoids capturing it
        // strongly.
        var weakEvent = new WeakEventListener<LrUserLevelPageViewModel, object, ValueChangedEventArgs<UserLevel>>(this)
        {
            OnEventAction = static (instance, source, args) => instance.OnUserLevelChanged(instance, source, args)
        };
        AlbeNex.LR.Comm11.Context.Instance.OnUserLevelChanged +=
            weakEvent.OnEvent;
    }

    public string CurrentLevel => AlbeNex.LR.Comm11.Context.Instance.CurrentUserLevel.ToString();

    public string SelectedLevel
    {
        get => selectedLevel;
        set
        {
            if (selectedLevel == value)
            {
                return;
            }
            SetProperty(ref selectedLevel, value);
            ApplyLevelCommand.NotifyCanExecuteChanged();
            // The password requirement depends on the selected level, so it is re-announced with
            // every selection.
            OnPropertyChanged(nameof(IsPasswordRequired));
        }
    }

    public string Password
    {
        get => password;
        set
        {
            if (password == value)
            {
                return;
            }
            SetProperty(ref password, value);
            ApplyLevelCommand.NotifyCanExecuteChanged();
        }
    }

    public string StatusMessage
    {
        get => statusMessage;
        set
        {
            if (statusMessage == value)
            {
                return;
            }
            SetProperty(ref statusMessage, value);
        }
    }

    public bool IsStatusOpen
    {
        get => isStatusOpen;
        set
        {
            if (isStatusOpen == value)
            {
                return;
            }
            SetProperty(ref isStatusOpen, value);
        }
    }

    public InfoBarSeverity StatusSeverity
    {
        get => statusSeverity;
        set
        {
            if (statusSeverity == value)
            {
                return;
            }
            SetProperty(ref statusSeverity, value);
        }
    }

    private void OnUserLevelChanged(
        LrUserLevelPageViewModel instance,
        object? source,
        ValueChangedEventArgs<UserLevel> args)
    {
        // Ignores callbacks routed for any instance other than this one.
        if (!object.ReferenceEquals(instance, this))
        {
            return;
        }

        _dispatcherQueue.TryEnqueue(() =>
        {
            OnPropertyChanged(nameof(CurrentLevel));
            OnPropertyChanged(nameof(IsPasswordRequired));
            ApplyLevelCommand.NotifyCanExecuteChanged();
        });
    }

    private void ApplyLevel()
    {
        UserLevel requestedLevel = GetSelectedUserLevel();
        // Lowering the level or staying at the same level passes a null password.
        string password = RequiresPassword(requestedLevel) ? Password : null;
        UserLevel newLevel = AlbeNex.LR.Comm11.Context.Instance.SetUserLevel(requestedLevel, password);
        // SetUserLevel returns the level now in effect, so a rejected password shows up as a level
        // other than the one requested.
        bool success = newLevel == requestedLevel;

        StatusSeverity = success
            ? InfoBarSeverity.Success
            : InfoBarSeverity.Error;

        StatusMessage = success
            ? $"User level changed to {newLevel}."
            : $"Incorrect password to change to user level {requestedLevel}. Current user level: {newLevel}.";

        IsStatusOpen = true;

        // Cleared after both success and failure; the setter also re-evaluates the command.
        Password = string.Empty;
    }

    private bool CanApplyLevel()
    {
        // Compares enum names as strings, which matches the names GetSelectedUserLevel maps.
        if (CurrentLevel == SelectedLevel)
        {
            return false;
        }

        // Example: at Service, choosing Developer with a blank password gives false, while
        // choosing Normal gives true without a password.
        return !RequiresPassword(GetSelectedUserLevel())
               || !string.IsNullOrWhiteSpace(Password);
    }

    private UserLevel GetSelectedUserLevel()
    {
        return SelectedLevel switch
        {
            "Normal" => UserLevel.Normal,
            "Service" => UserLevel.Service,
            "Production" => UserLevel.Production,
            "Developer" => UserLevel.Developer,
            _ => UserLevel.Normal,
        };
    }

    private static bool RequiresPassword(UserLevel level)
    {
        var currentLevel = AlbeNex.LR.Comm11.Context.Instance.CurrentUserLevel;
        // Depends on the enum ordering, where a greater value means a higher level, for example
        // Developer above Normal.
        return level > currentLevel;
    }

    public bool IsPasswordRequired => RequiresPassword(GetSelectedUserLevel());
}
