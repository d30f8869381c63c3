using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.UI11.Contracts.Services;

/// <summary>Opens pages in pop-out (modeless) and modal windows, one per title and controller.</summary>
internal interface IWindowManagerService
{
    Window? AppMainWindow { get; set; }

    event EventHandler<ModelessWindowEventArgs>? ModelessWindowVisibilityChanged;
    event EventHandler<ControllerWindowActivatedEventArgs>? ControllerWindowActivated;

    bool ShowModeless<T>(string title, Controller controller, IntPtr? clientHwnd = null);
    bool ShowModeless(string title, Type viewModelType, Controller controller, IntPtr? clientHwnd = null);
    void CloseModeless(string title, Controller controller);
    void BringModelessToFront(string title, Controller controller, IntPtr? clientHwnd = null);
    bool IsWindowOpen(string title, Controller controller);
    IntPtr? TryGetClientHwnd(string title, Controller controller);
    Window? FindPageWindow(Page page, Controller controller);

    Task ShowModalPageAsync<T>(Page parentPage, string? title = null, ModalDialogOptions? options = null) where T : Page;
    Task ShowModalPageAsync<T>(Window parent, string? headerText = null, ModalDialogOptions? options = null, Controller? controller = null) where T : Page;
    Task<TResult?> ShowModalPageAsync<TPage, TResult>(Page parentPage, string? title = null, ModalDialogOptions? options = null) where TPage : Page;
    Task<TResult?> ShowModalPageAsync<TPage, TResult>(Window parent, string? headerText = null, ModalDialogOptions? options = null, Controller? controller = null) where TPage : Page;
}

/// <summary>Raised when a modeless window of a title and controller opens or closes.</summary>
internal class ModelessWindowEventArgs : EventArgs
{
    public ModelessWindowEventArgs(string title, Controller controller, bool isOpen)
    {
        Title = title;
        Controller = controller;
        IsOpen = isOpen;
    }

    public string Title { get; }
    public Controller Controller { get; }
    public bool IsOpen { get; }
}

/// <summary>Raised when a window that belongs to a controller is activated.</summary>
internal class ControllerWindowActivatedEventArgs : EventArgs
{
    public ControllerWindowActivatedEventArgs(string title, Controller controller)
    {
        Title = title;
        Controller = controller;
    }

    public string Title { get; }
    public Controller Controller { get; }
}

/// <summary>Frame settings of a modal dialog window.</summary>
internal class ModalDialogOptions
{
    public static ModalDialogOptions Default => new();

    public bool ShowCloseButton { get; init; } = true;
    public bool ShowMinMaxButtons { get; init; } = true;
    public bool AllowResize { get; init; } = true;
    /// <summary>Window to center the dialog on (and to own it) instead of the parent window.</summary>
    public IntPtr? CenterOnHwnd { get; init; }
    /// <summary>Passed to the page's navigation.</summary>
    public object? NavigationParameter { get; init; }
}

/// <summary>A page view model that completes a modal dialog with a result.</summary>
internal interface IPageResultProvider<TResult>
{
    void SetResultSource(TaskCompletionSource<TResult> resultSource);
}
