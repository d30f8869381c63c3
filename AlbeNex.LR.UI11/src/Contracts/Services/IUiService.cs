using Windows.Storage.Pickers;

namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>File dialogs and message boxes shown over the application's main window.</summary>
public interface IUiService
{
    /// <summary>Returns the chosen file, or an empty string when the dialog was cancelled.</summary>
    Task<string> OpenFile(OpenFileDialogOptions options);

    /// <summary>Returns the chosen files, none when the dialog was cancelled.</summary>
    Task<List<string>> OpenFiles(OpenFileDialogOptions options);

    /// <summary>Returns the chosen file, or an empty string when the dialog was cancelled.</summary>
    Task<string> SaveFile(OpenFileDialogOptions options);

    /// <summary>Returns the chosen file, or an empty string when the picker was cancelled.</summary>
    Task<string> SaveFile(PickerConfig config);

    /// <summary>Returns the chosen folder, or an empty string when the picker was cancelled.</summary>
    Task<string> PickFolder(PickerConfig config);

    Task PopupNotification(string title, string message);

    /// <summary>True when the user confirms.</summary>
    Task<bool> ConfirmationDialog(string title, string message);
}

/// <summary>Classic file dialog settings: start folder, file name and "Description|*.ext" filters.</summary>
public class OpenFileDialogOptions
{
    public string? Folder { get; set; }
    public string? FileName { get; set; }
    public List<string> Filters { get; set; } = [];
}

/// <summary>Settings of the Windows file and folder pickers.</summary>
public class PickerConfig
{
    public PickerLocationId PreferredLocation { get; set; } = PickerLocationId.DocumentsLibrary;
    public string? FileName { get; set; }
    /// <summary>Extension of the suggested file name, e.g. ".json".</summary>
    public string? FileExtension { get; set; }
    /// <summary>File type choices of a save picker: description to extensions.</summary>
    public Dictionary<string, List<string>>? FileDescriptor { get; set; }
    /// <summary>Extensions a picker shows.</summary>
    public List<string>? Filter { get; set; }
}
