using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AlbeNex.LR.ToolkitUIInternal11.ViewModels;

/// <summary>
/// A single recorded session file selected for the Robot Test Report, removable from the list.
/// </summary>
internal sealed partial class AmFileRow : ObservableObject
{
    /// <summary>
    /// The owning list's removal callback; the row never removes itself from any collection
    /// directly.
    /// </summary>
    private Action<AmFileRow> _remove;

    public AmFileRow(string filePath, Action<AmFileRow> remove)
    {
        _remove = remove;
        FilePath = filePath;
    }

    /// <summary>
    /// Gets the full path of the session file.
    /// </summary>
    public string FilePath { get; }

    [RelayCommand]
    private void Remove()
    {
        // Hands this row back to the owner so the owner's collection change drives any dependent
        // state.
        _remove(this);
    }
}
