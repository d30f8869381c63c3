/*
 * Holds bindable state for info-bar style controls: title, message, optional detail, severity,
 * visibility and whether the user may close it. Set writes all of the content at once, and the
 * four severity helpers only pass a fixed InfoBarSeverity through to it.
 */
using CommunityToolkit.Mvvm.ComponentModel;

using Microsoft.UI.Xaml.Controls;

namespace AlbeNex.LR.UI11.ViewModels;

// Shared ViewModel for InfoBar like UserControls
internal partial class NmInfoBarViewModel : ObservableObject
{
    [ObservableProperty]
    private string title = string.Empty;

    [ObservableProperty]
    private string message = string.Empty;

    [ObservableProperty]
    private string? detail;

    [ObservableProperty]
    private InfoBarSeverity severity;

    [ObservableProperty]
    private bool isOpen;

    /// <summary>
    /// Starts true, and nothing in this class changes it.
    /// </summary>
    [ObservableProperty]
    private bool isClosable = true;    

    public void Set(string message, InfoBarSeverity severity, string? detail = null, string? title = null, bool forceOpen = true)
    {
        Message = message;
        // A null title clears any previous title instead of keeping it, because every call
        // overwrites all content fields.
        Title = title ?? string.Empty;
        Detail = detail;
        Severity = severity;
        // With forceOpen false the content still changes, but visibility is left as it was, so a
        // hidden bar stays hidden until opened elsewhere.
        if (forceOpen)
            IsOpen = true;
    }

    public void Hide() => IsOpen = false;

    public void SetInfo(string message, string? detail = null, string? title = null, bool forceOpen = true)
        => Set(message, InfoBarSeverity.Informational, detail, title, forceOpen);

    public void SetError(string message, string? detail = null, string? title = null, bool forceOpen = true)
        => Set(message, InfoBarSeverity.Error, detail, title, forceOpen);

    public void SetWarning(string message, string? detail = null, string? title = null, bool forceOpen = true)
        => Set(message, InfoBarSeverity.Warning, detail, title, forceOpen);

    public void SetSuccess(string message, string? detail = null, string? title = null, bool forceOpen = true)
        => Set(message, InfoBarSeverity.Success, detail, title, forceOpen);
}
