/*
 * Code-behind for the user level page: the view model comes from the service container, Enter in
 * the password box runs the apply command, a new selection moves focus to the password box when
 * one is needed, and opening the drop-down rebuilds its allowed levels from the held modifier keys
 * and the current level.
 */
using AlbeNex.LR.UI11.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11;
using Microsoft.UI.Input;
using System;
using System.Collections.Generic;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using Windows.System;

namespace AlbeNex.LR.UI11.Pages;

/// <summary>
/// Page for selecting the user level.
/// </summary>
internal sealed partial class LrUserLevelPage : Page
{
    public LrUserLevelPageViewModel ViewModel { get; }

    public LrUserLevelPage()
    {
        // Resolved before InitializeComponent so the markup can use it; a missing registration
        // throws a logged exception.
        this.ViewModel = Lib.CurrentServices.GetService<LrUserLevelPageViewModel>()
            ?? throw ExceptionHelper.Log(new Exception("Improper initialization."));

        InitializeComponent();
    }

    private void PasswordBox_KeyDown(object sender, KeyRoutedEventArgs e)
    {
        if (e.Key == VirtualKey.Enter)
        {
            if (ViewModel.ApplyLevelCommand.CanExecute(null))
            {
                ViewModel.ApplyLevelCommand.Execute(null);
            }
            // Enter is consumed even when the command cannot execute.
            e.Handled = true;
        }
    }

    private void UserLevelComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (ViewModel.IsPasswordRequired)
        {
            UserLevelPasswordBox?.Focus(FocusState.Programmatic);
        }
    }

    private void UserLevelComboBox_DropDownOpened(object? sender, object e)
    {
        List<string> limits = ["Normal", "Service"];

        bool isControlKeyDown = IsKeyDown(VirtualKey.Control);
        bool isAltKeyDown = IsKeyDown(VirtualKey.Menu);
        string currentLevel = ViewModel.SelectedLevel;

        // Current Production or Developer keeps Production listed, so the current choice stays
        // selectable.
        if ((isControlKeyDown) || (currentLevel == "Production") || (currentLevel == "Developer"))
        {
            limits.Add("Production");
        }
        if ((isControlKeyDown && isAltKeyDown) || (currentLevel == "Developer"))
        {
            limits.Add("Developer");
        }

        // Example: Ctrl+Alt held with level Normal gives
        // "{}{Normal|Service|Production|Developer}".
        UserLevelComboBox.Limits = "{}{" + string.Join("|", limits) + "}";
    }

    private static bool IsKeyDown(VirtualKey key)
    {
        return InputKeyboardSource.GetKeyStateForCurrentThread(key).HasFlag(Windows.UI.Core.CoreVirtualKeyStates.Down);
    }
}
