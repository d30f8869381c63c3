using System.Runtime.InteropServices;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Helpers;
using Windows.Storage.Pickers;
using WinRT.Interop;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// File dialogs (the classic Win32 dialogs for <see cref="OpenFileDialogOptions"/>, the Windows pickers for
/// <see cref="PickerConfig"/>) and content dialogs, all owned by the application's main window.
/// </summary>
internal class UiService : IUiService
{
    public Task<string> OpenFile(OpenFileDialogOptions options)
    {
        var files = ShowFileDialog(options, save: false, multiSelect: false);
        return Task.FromResult(files.FirstOrDefault() ?? string.Empty);
    }

    public Task<List<string>> OpenFiles(OpenFileDialogOptions options) =>
        Task.FromResult(ShowFileDialog(options, save: false, multiSelect: true));

    public Task<string> SaveFile(OpenFileDialogOptions options)
    {
        var files = ShowFileDialog(options, save: true, multiSelect: false);
        return Task.FromResult(files.FirstOrDefault() ?? string.Empty);
    }

    public async Task<string> SaveFile(PickerConfig config)
    {
        var picker = new FileSavePicker { SuggestedStartLocation = config.PreferredLocation };
        if (config.FileDescriptor is { Count: > 0 })
        {
            foreach (var (description, extensions) in config.FileDescriptor)
                picker.FileTypeChoices.Add(description, extensions);
        }
        else
        {
            var extensions = config.Filter is { Count: > 0 } ? config.Filter : [config.FileExtension ?? ".*"];
            picker.FileTypeChoices.Add(string.Join(", ", extensions), extensions);
        }
        if (!string.IsNullOrEmpty(config.FileName))
            picker.SuggestedFileName = Path.GetFileNameWithoutExtension(config.FileName);
        InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(Lib.AppMainWindow));
        var file = await picker.PickSaveFileAsync();
        return file?.Path ?? string.Empty;
    }

    public async Task<string> PickFolder(PickerConfig config)
    {
        var picker = new FolderPicker { SuggestedStartLocation = config.PreferredLocation };
        foreach (var extension in config.Filter is { Count: > 0 } ? config.Filter : ["*"])
            picker.FileTypeFilter.Add(extension);
        InitializeWithWindow.Initialize(picker, WindowNative.GetWindowHandle(Lib.AppMainWindow));
        var folder = await picker.PickSingleFolderAsync();
        return folder?.Path ?? string.Empty;
    }

    public async Task PopupNotification(string title, string message)
    {
        await ShowDialogAsync(title, message, primaryButton: null, closeButton: "OK");
    }

    public async Task<bool> ConfirmationDialog(string title, string message)
    {
        return await ShowDialogAsync(title, message, primaryButton: "Yes", closeButton: "No") == ContentDialogResult.Primary;
    }

    private static async Task<ContentDialogResult> ShowDialogAsync(string title, string message, string? primaryButton, string closeButton)
    {
        var dialog = new ContentDialog
        {
            Title = title,
            Content = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap },
            CloseButtonText = closeButton,
            XamlRoot = Lib.AppMainWindow.Content.XamlRoot,
        };
        if (primaryButton is not null)
        {
            dialog.PrimaryButtonText = primaryButton;
            dialog.DefaultButton = ContentDialogButton.Primary;
        }
        return await dialog.ShowAsync();
    }

    /// <summary>Filters "Description|*.a;*.b" become the dialog's "Description\0*.a;*.b\0" pairs.</summary>
    internal static string BuildFilter(IEnumerable<string> filters)
    {
        var parts = filters.Select(f => f.Split('|')).Select(p => p.Length > 1 ? $"{p[0]}\0{p[1]}" : $"{p[0]}\0{p[0]}");
        return string.Concat(parts.Select(p => p + "\0")) + "\0";
    }

    private static List<string> ShowFileDialog(OpenFileDialogOptions options, bool save, bool multiSelect)
    {
        const int bufferChars = 32 * 1024;
        var buffer = Marshal.AllocHGlobal(bufferChars * 2);
        try
        {
            var initial = (options.FileName ?? string.Empty) + "\0";
            Marshal.Copy(initial.ToCharArray(), 0, buffer, initial.Length);
            var ofn = new OpenFileName
            {
                lStructSize = Marshal.SizeOf<OpenFileName>(),
                hwndOwner = ModalWindowHelper.GetHandle(Lib.AppMainWindow),
                lpstrFilter = options.Filters.Count > 0 ? BuildFilter(options.Filters) : null,
                nFilterIndex = 1,
                lpstrFile = buffer,
                nMaxFile = bufferChars,
                lpstrInitialDir = options.Folder,
                Flags = OFN_EXPLORER | OFN_NOCHANGEDIR | (save ? OFN_OVERWRITEPROMPT : OFN_FILEMUSTEXIST | OFN_PATHMUSTEXIST)
                        | (multiSelect ? OFN_ALLOWMULTISELECT : 0),
                lpstrDefExt = options.Filters.Select(f => f.Split('|').Last().Split(';')[0].TrimStart('*', '.')).FirstOrDefault(e => e.Length > 0 && e != "*"),
            };
            var ok = save ? GetSaveFileName(ref ofn) : GetOpenFileName(ref ofn);
            if (!ok)
                return [];
            // One name, or with multi-select: folder\0name1\0name2\0\0
            var chars = new char[bufferChars];
            Marshal.Copy(buffer, chars, 0, bufferChars);
            var names = new string(chars).Split('\0');
            var used = names.TakeWhile(n => n.Length > 0).ToList();
            return used.Count <= 1 ? used : used.Skip(1).Select(n => Path.Combine(used[0], n)).ToList();
        }
        finally
        {
            Marshal.FreeHGlobal(buffer);
        }
    }

    private const int OFN_OVERWRITEPROMPT = 0x2;
    private const int OFN_NOCHANGEDIR = 0x8;
    private const int OFN_ALLOWMULTISELECT = 0x200;
    private const int OFN_PATHMUSTEXIST = 0x800;
    private const int OFN_FILEMUSTEXIST = 0x1000;
    private const int OFN_EXPLORER = 0x80000;

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct OpenFileName
    {
        public int lStructSize;
        public IntPtr hwndOwner;
        public IntPtr hInstance;
        public string? lpstrFilter;
        public IntPtr lpstrCustomFilter;
        public int nMaxCustFilter;
        public int nFilterIndex;
        public IntPtr lpstrFile;
        public int nMaxFile;
        public IntPtr lpstrFileTitle;
        public int nMaxFileTitle;
        public string? lpstrInitialDir;
        public string? lpstrTitle;
        public int Flags;
        public short nFileOffset;
        public short nFileExtension;
        public string? lpstrDefExt;
        public IntPtr lCustData;
        public IntPtr lpfnHook;
        public IntPtr lpTemplateName;
        public IntPtr pvReserved;
        public int dwReserved;
        public int FlagsEx;
    }

    [DllImport("comdlg32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetOpenFileNameW", SetLastError = true)]
    private static extern bool GetOpenFileName(ref OpenFileName ofn);

    [DllImport("comdlg32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetSaveFileNameW", SetLastError = true)]
    private static extern bool GetSaveFileName(ref OpenFileName ofn);
}
