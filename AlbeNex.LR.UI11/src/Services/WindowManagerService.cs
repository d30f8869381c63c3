/*
 * Creates, tracks and positions the application's secondary windows: modeless page windows tied to
 * a controller, and modal dialogs that disable their owner until they close. Modeless windows, and
 * modal dialogs opened for a controller through the window overload, go into one list, and
 * lookups, close, bring-to-front and controller-removal code find entries in it by raw title plus
 * the reference identity of the controller. Entry points that may run off the UI thread re-run
 * themselves on the app dispatcher queue and block until done. Each modal path sets the Win32
 * owner, disables the parent handle, centres and clamps the child on screen, and completes a task
 * from the child's Closed event. In connection-scoped hosting mode a per-controller DI scope is
 * created for each window and disposed when the window closes or the modal task ends.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.WinUI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Utils;
using WinRT.Interop;
using System.Diagnostics.CodeAnalysis;

namespace AlbeNex.LR.UI11.Services;

/// <summary>
/// Also receives controller connection messages through the messenger, so window titles can show
/// the connection state of their controller.
/// </summary>
internal class WindowManagerService : IWindowManagerService, IRecipient<ControllerConnectionChangedMessage>
{
    /// <summary>
    /// Tracked windows. An entry is keyed by its raw title (not the generated full title) and its
    /// controller instance. Both the modeless path and the controller-aware modal path look for an
    /// existing entry before adding one, so a title and controller pair normally has one entry.
    /// </summary>
    private readonly List<WindowInfo> _activeWindows = new();
    private readonly IPageService _pageService;
    private readonly IServiceScopeFactory _scopeFactory;
    private readonly UiHostingOptions _hostingOptions;

    /// <summary>
    /// Subscribes to controller removal and registers for connection messages at construction;
    /// neither subscription is removed anywhere in this class.
    /// </summary>
    public WindowManagerService(
        IPageService pageService,
        IControllerMonitorService controllerMonitorService,
        IServiceScopeFactory scopeFactory,
        UiHostingOptions hostingOptions)
    {
        _pageService = pageService;
        _scopeFactory = scopeFactory;
        _hostingOptions = hostingOptions;
        controllerMonitorService.ControllerRemoved += ControllerMonitorService_ControllerRemoved;
        // The messenger is resolved from the host's root provider instead of being injected;
        // Register(this) wires up the IRecipient Receive method.
        Lib.Host.Services.GetRequiredService<IMessenger>().Register(this);
    }

    /// <summary>
    /// When set, new modeless windows are owned by this window. Receive does nothing while it is
    /// null.
    /// </summary>
    public Window? AppMainWindow { get; set; }

    public event EventHandler<ModelessWindowEventArgs>? ModelessWindowVisibilityChanged;
    public event EventHandler<ControllerWindowActivatedEventArgs>? ControllerWindowActivated;

    /// <summary>
    /// T is a view model type that the page service maps to a page type. Returns true only when a
    /// new window was created; false when an existing window was brought to front or creation
    /// failed.
    /// </summary>
    public bool ShowModeless<T>(string title, Controller controller, IntPtr? clientHwnd = null)
    {
        // Resolve destination from the registry so views don't reference each other.
        var pageType = _pageService.GetPageType(typeof(T));
        return ShowModelessInternal(title, pageType, controller, clientHwnd);
    }
    
    /// <summary>
    /// Explicit-type variant of <see cref="ShowModeless{T}(string, Controller, IntPtr?)"/> for call
    /// sites that only have a <see cref="Type"/> at runtime.
    /// </summary>
    public bool ShowModeless(string title, Type viewModelType, Controller controller, IntPtr? clientHwnd = null)
    {
        var pageType = _pageService.GetPageType(viewModelType);
        return ShowModelessInternal(title, pageType, controller, clientHwnd);
    }

    /// <summary>
    /// Closing raises Closed, whose OnWindowClosed handler removes the entry from the list, so the
    /// matches are copied with ToArray first so the list is not changed while it is being
    /// enumerated.
    /// </summary>
    public void CloseModeless(string title, Controller controller)
    {
        foreach (var w in _activeWindows.Where(w => w.Title == title && ReferenceEquals(w.Controller, controller)).ToArray())
        {
            w.Window.Close();
        }
    }
    
    public void BringModelessToFront(string title, Controller controller, IntPtr? clientHwnd = null)
    {
        // Off the UI thread the call is re-run on the app dispatcher, and the calling thread
        // blocks until it has finished.
        if (!Lib.AppDispatcherQueue!.HasThreadAccess)
        {
            Lib.AppDispatcherQueue!.EnqueueAsync(() => BringModelessToFront(title, controller, clientHwnd)).Wait();
            return;
        }

        // Only the first matching entry is brought to front.
        var info = _activeWindows.FirstOrDefault(w => w.Title == title && ReferenceEquals(w.Controller, controller));
        if (info is not null)
        {
            BringWindowToFront(info.Window, clientHwnd);
        }
    }

    /// <summary>
    /// Only sees windows recorded in the list. Modal dialogs opened without a controller, and
    /// dialogs from the Page overload, are not recorded.
    /// </summary>
    public bool IsWindowOpen(string title, Controller controller)
    {
        return _activeWindows.FirstOrDefault(w => w.Title == title && ReferenceEquals(w.Controller, controller)) is not null;
    }

    /// <summary>
    /// Returns null when no entry matches, when no client handle was stored, or when the stored
    /// handle no longer names a live window.
    /// </summary>
    public IntPtr? TryGetClientHwnd(string title, Controller controller)
    {
        var hwnd = _activeWindows.FirstOrDefault(w => w.Title == title && ReferenceEquals(w.Controller, controller))?.ClientHwnd;
        return hwnd is { } h && ModalWindowHelper.IsWindow(h) ? h : null;
    }

    /// <summary>
    /// Matches only when the window's Content is this exact page object and the entry's controller
    /// is the same instance.
    /// </summary>
    public Window? FindPageWindow(Microsoft.UI.Xaml.Controls.Page page, Controller controller)
    {
        return _activeWindows.FirstOrDefault(w => ReferenceEquals(w.Window.Content, page) && ReferenceEquals(w.Controller, controller))?.Window;
    }

    /// <summary>
    /// Creates a per-controller DI scope when running in
    /// <see cref="UiHostingMode.ConnectionScoped"/>. Returns <c>null</c> in any other mode
    /// or when <paramref name="controller"/> is <c>null</c> — in that case the existing
    /// root-provider navigation path is used unchanged.
    /// </summary>
    private ControllerUiScope? CreateControllerScope(Controller? controller)
    {
        // Without a scope, callers pass a null service provider, so pages are built from the root
        // provider.
        if (_hostingOptions.Mode != UiHostingMode.ConnectionScoped || controller is null)
            return null;
        return new ControllerUiScope(_scopeFactory, controller);
    }

    /// <summary>
    /// Runs on the UI thread. A window that already exists for the title and controller is brought
    /// to front and false is returned. Otherwise a PageContainerWindow is built, optionally owned
    /// by the main window and tied to a client handle, recorded, shown and announced.
    /// </summary>
    private bool ShowModelessInternal(string title, Type pageType, Controller controller, IntPtr? clientHwnd = null)
    {
        var ret = true;
        if (!Lib.AppDispatcherQueue!.HasThreadAccess)
        {
            // The lambda writes the captured ret; Wait blocks until the UI thread has run it, so
            // ret holds the inner result at the return below.
            Lib.AppDispatcherQueue!.EnqueueAsync(() => ret = ShowModelessInternal(title, pageType, controller, clientHwnd)).Wait();
        }
        else
        {
            // Reuse the existing window for the same title+controller if it's already open.
            var existing = _activeWindows.FirstOrDefault(w => w.Title == title && ReferenceEquals(w.Controller, controller));
            if (existing is not null)
            {
                BringWindowToFront(existing.Window, clientHwnd);
                ret = false;
            }
            else
            {
                ControllerUiScope? controllerScope = null;
                try
                {
                    // A client handle that is no longer a window is dropped, so no centring,
                    // restore or Z-order work is done against it.
                    if (clientHwnd is { } ch && !ModalWindowHelper.IsWindow(ch))
                        clientHwnd = null;

                    // Example: title "Log" with a disconnected controller whose host name is
                    // "lr-01" gives "Log - lr-01 (No Connection)".
                    string windowTitle = WindowInfo.GenerateTitle(title, controller);
                    controllerScope = CreateControllerScope(controller);
                    var w = new Pages.PageContainerWindow(windowTitle, pageType, controllerScope?.ServiceProvider);
                    var handle = ModalWindowHelper.GetHandle(w);
                    var mainWindow = AppMainWindow;
                    if (mainWindow is not null)
                    {
                        var parentHandle = ModalWindowHelper.GetHandle(mainWindow);
                        // Setting GWLP_HWNDPARENT makes the main window the Win32 owner, and an
                        // owned window stays above its owner in the Z-order.
                        ModalWindowHelper.SetWindowLongPtr(handle, ModalWindowHelper.GWLP_HWNDPARENT, parentHandle);
                        w.InitialZOrderMode = WindowZOrderMode.Top;
                    }
                    if (clientHwnd is { } ch2)
                        w.CenterOnHwndOverride = ch2;
                    // OnWindowClosed removes the entry and raises the visibility event with false.
                    w.Closed += OnWindowClosed;
                    TrackControllerWindowActivation(w, title, controller);
                    if (clientHwnd is { } restoreHandle)
                    {
                        // Once the window closes, the client window is restored and brought to the
                        // foreground again.
                        w.Closed += (_, _) => ModalWindowHelper.RestoreAndForegroundWindow(restoreHandle);
                    }
                    // The raw title is stored, so later lookups use the caller's title and not the
                    // generated one.
                    _activeWindows.Add(new WindowInfo(w, title, controller!, clientHwnd));
                    LogManager.GetLogger().Debug($"'{windowTitle}' ({pageType.Name}) now being shown modeless-ly.");
                    w.ActivateAndNavigate();
                    // With a client handle, the new window is placed above the client and made
                    // active right away. Owner override and a second Z-order pass are queued,
                    // because this first placement can be undone while the window finishes
                    // activating.
                    if (clientHwnd is { } zOrderClientHandle && handle != IntPtr.Zero)
                    {
                        ModalWindowHelper.BringToTopZOrder(handle, zOrderClientHandle);
                        ModalWindowHelper.SetActiveWindow(handle);
                        Lib.AppDispatcherQueue.TryEnqueue(DispatcherQueuePriority.Normal, () =>
                        {
                            w.SetOwnerOverride(zOrderClientHandle);
                            // Fire-and-forget: the task is discarded and not awaited.
                            _ = ReassertZOrderAsync(w, zOrderClientHandle);
                        });
                    }
                    else
                        AssertForeground(w);
                    if (controllerScope is not null)
                    {
                        // Ownership of the scope moves to the window's Closed handler. Clearing
                        // the local stops the catch block from disposing a scope the window now
                        // owns.
                        var windowScope = controllerScope;
                        controllerScope = null;
                        w.Closed += (_, _) => windowScope.Dispose();
                    }
                    // Raised only after the window is shown; a failed creation raises nothing.
                    ModelessWindowVisibilityChanged?.Invoke(this, new ModelessWindowEventArgs(title, controller!, true));
                }
                catch (Exception ex)
                {
                    // Disposes the scope only if the failure happened before ownership moved to
                    // the window.
                    controllerScope?.Dispose();
                    // The error is reported through Dismiss at Fatal level and the method returns
                    // false instead of throwing.
                    ex.Dismiss($"Error creating and showing window {title} ({pageType.Name})", LogLevel.Fatal);
                    ret = false;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Raises ControllerWindowActivated each time the window becomes active by any means other than
    /// deactivation. Windows without a controller get no handler.
    /// </summary>
    private void TrackControllerWindowActivation(Window window, string title, Controller? controller)
    {
        if (controller is null)
            return;

        window.Activated += (_, args) =>
        {
            if (args.WindowActivationState != WindowActivationState.Deactivated)
                ControllerWindowActivated?.Invoke(this, new ControllerWindowActivatedEventArgs(title, controller));
        };
    }

    /// <summary>
    /// Brings a window to the front. When <paramref name="centerOnHwnd"/> is a valid window,
    /// the window is placed above it in the Z-order, made active and centered on it;
    /// otherwise it is activated and forced to the foreground.
    /// </summary>
    private void BringWindowToFront(Window window, IntPtr? centerOnHwnd = null)
    {
        // An invalid target is treated as no target, which falls through to plain activation.
        if (centerOnHwnd is { } c && !ModalWindowHelper.IsWindow(c))
            centerOnHwnd = null;

        // With a live target the window is placed directly above it, made active and re-centred on
        // it on every call, not only the first.
        if (centerOnHwnd is { } targetHwnd)
        {
            var hwnd = ModalWindowHelper.GetHandle(window);
            if (hwnd != IntPtr.Zero)
            {
                ModalWindowHelper.BringToTopZOrder(hwnd, targetHwnd);
                ModalWindowHelper.SetActiveWindow(hwnd);
            }
            CenterOnClientHwnd(window, targetHwnd);
        }
        else
        {
            window.Activate();
            AssertForeground(window);
        }
    }

    /// <summary>
    /// Tries SetForegroundWindow at once, then again after a short delay, in case the first attempt
    /// did not stick.
    /// </summary>
    private void AssertForeground(Window window)
    {
        var hwnd = ModalWindowHelper.GetHandle(window);
        if (hwnd != IntPtr.Zero)
            ModalWindowHelper.SetForegroundWindow(hwnd);

        _ = ReassertForegroundAsync(window);
    }

    [SuppressMessage("Style", "VSTHRD200:Use \"Async\" suffix for async methods", Justification = "Fire-and-forget helper; caller does not await.")]
    private static async Task ReassertForegroundAsync(Window window)
    {
        // Waits 120 ms and then retries on the UI thread. Does nothing if the window is no longer
        // visible by then.
        await Task.Delay(120);
        await Lib.AppDispatcherQueue!.EnqueueAsync(() =>
        {
            if (!window.AppWindow.IsVisible) return;
            window.Activate();

            var hwnd = ModalWindowHelper.GetHandle(window);
            if (hwnd != IntPtr.Zero)
                ModalWindowHelper.SetForegroundWindow(hwnd);
        });
    }

    [SuppressMessage("Style", "VSTHRD200:Use \"Async\" suffix for async methods", Justification = "Fire-and-forget helper; caller does not await.")]
    private static async Task ReassertZOrderAsync(Window window, IntPtr clientHandle)
    {
        await Task.Delay(120);
        await Lib.AppDispatcherQueue!.EnqueueAsync(() =>
        {
            if (!window.AppWindow.IsVisible) return;

            var hwnd = ModalWindowHelper.GetHandle(window);
            if (hwnd == IntPtr.Zero || !ModalWindowHelper.IsWindow(clientHandle)) return;

            ModalWindowHelper.BringToTopZOrder(hwnd, clientHandle);
            ModalWindowHelper.SetActiveWindow(hwnd);
        });
    }

    /// <summary>
    /// Shows a modal dialog owned by the window hosting <paramref name="parentPage"/>
    /// and completes when the dialog is closed.
    /// </summary>
    public async Task ShowModalPageAsync<T>(Page parentPage, string? title = null, ModalDialogOptions? options = null)
        where T : Page
    {
        ArgumentNullException.ThrowIfNull(parentPage, nameof(parentPage));
        var opts = options ?? ModalDialogOptions.Default;

        // The parent window is taken from the attached property on the page. If it cannot be
        // found, the call fails before anything is dimmed.
        var parentWindow = WindowAttachedProperties.GetWindowFromElement(parentPage);
        if (parentWindow is null)
            throw new InvalidOperationException("Could not find parent window. Ensure WindowAttachedProperties.AssociatedWindow is set on the window's root content.");

        // Dim and disable the triggering page
        parentPage.DispatcherQueue.TryEnqueue(() =>
        {
            parentPage.Opacity = 0.5;
            parentPage.IsEnabled = false;
        });

        // A null title falls back to a fixed caption.
        var dialogTitle = title ?? "Modal Dialog";

        var childWindow = new Pages.ModalWindow(dialogTitle);
        // The page is navigated before the window is shown, so it exists when the frame settings
        // are first applied.
        childWindow.NavigateTo(typeof(T), opts.NavigationParameter);

        var pHandle = ModalWindowHelper.GetHandle(parentWindow);
        var handle = ModalWindowHelper.GetHandle(childWindow);

        // The centre target is used only if it is a live window. It becomes the owner in place of
        // the parent, but the parent handle is still the one that gets disabled below.
        var centerTarget = opts.CenterOnHwnd is { } c && ModalWindowHelper.IsWindow(c) ? c : (IntPtr?)null;
        var ownerHwnd = centerTarget ?? pHandle;
        ModalWindowHelper.SetWindowLongPtr(handle, ModalWindowHelper.GWLP_HWNDPARENT, ownerHwnd);

        // The disabled parent ignores input until the Closed handler enables it again.
        ModalWindowHelper.EnableWindow(pHandle, false);
        ApplyModalDialogOptions(childWindow, opts);
        // The raw option is passed: if its handle is invalid, TryGetWindowRect fails and the child
        // is centred on the parent instead.
        CenterChildWindow(parentWindow, childWindow, opts.CenterOnHwnd);

        // Await the closed event via TCS
        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        // Declared before it is assigned so the lambda can unsubscribe itself in its finally
        // block.
        Windows.Foundation.TypedEventHandler<object, WindowEventArgs>? onChildClosed = null;
        onChildClosed = (sender, e) =>
        {
            try
            {
                // Restore parent UI
                parentPage.DispatcherQueue.TryEnqueue(() =>
                {
                    parentPage.Opacity = 1.0;
                    parentPage.IsEnabled = true;
                });

                // The parent is enabled again before it is made foreground.
                ModalWindowHelper.EnableWindow(pHandle, true);
                ModalWindowHelper.SetForegroundWindow(pHandle);
            }
            finally
            {
                // The finally block makes sure the handler is removed and the awaiting caller is
                // released even if restoring the parent throws.
                childWindow.Closed -= onChildClosed;
                tcs.TrySetResult(true);
            }
        };
        childWindow.Closed += onChildClosed;

        LogManager.GetLogger().Debug($"Showing modal dialog '{dialogTitle}' with page type {typeof(T).Name}");
        // With a client target the window is shown without activation and then made active
        // relative to that client. Otherwise it is activated normally.
        if (centerTarget.HasValue)
            childWindow.AppWindow.Show(false);
        else
            childWindow.Activate();

        // Owner-based Z-order: the child sits directly above its owner.
        if (handle != IntPtr.Zero)
            ModalWindowHelper.BringToTopZOrder(handle, centerTarget);

        // SetActiveWindow keeps both windows in the same Z-order group
        // without the side-effects of SetForegroundWindow.
        if (handle != IntPtr.Zero)
        {
            if (centerTarget.HasValue)
                ModalWindowHelper.SetActiveWindow(handle);
            else
                ModalWindowHelper.SetForegroundWindow(handle);
        }

        // Force a XAML layout pass, then reapply the window frame settings so that
        // layout does not re-enable the minimize/maximize buttons.
        if (childWindow.Content is FrameworkElement innerRoot)
            innerRoot.UpdateLayout();
        ApplyModalDialogOptions(childWindow, opts);

        // Completes only after the child has closed and the parent has been re-enabled.
        await tcs.Task;
    }

    /// <summary>
    /// Controller-aware variant. With a controller it first checks for a duplicate by raw title,
    /// records the dialog in the window list for lookups, and builds the page from a per-controller
    /// scope that lives until the dialog closes.
    /// </summary>
    public async Task ShowModalPageAsync<T>(Window parentWindow, string? title = null, ModalDialogOptions? options = null, Controller? controller = null)
        where T : Page
    {
        ArgumentNullException.ThrowIfNull(parentWindow, nameof(parentWindow));
        var opts = options ?? ModalDialogOptions.Default;

        // The raw title is the key for dedup and tracking; the generated title is only shown on
        // the window.
        var rawTitle = title ?? "Modal Dialog";
        var controllerScope = CreateControllerScope(controller);

        try
        {
            // Dedup: if a window with the same title+controller is already open, activate it instead.
            if (controller is not null)
            {
                var existing = _activeWindows.FirstOrDefault(w => w.Title == rawTitle && ReferenceEquals(w.Controller, controller));
                if (existing is not null)
                {
                    // The duplicate path only activates the existing window and returns at once,
                    // without disabling the parent or waiting for a close. The scope created above
                    // is still disposed by the finally block.
                    existing.Window.Activate();
                    var existingHwnd = ModalWindowHelper.GetHandle(existing.Window);
                    if (existingHwnd != IntPtr.Zero)
                        ModalWindowHelper.SetForegroundWindow(existingHwnd);
                    return;
                }
            }

            var dialogTitle = controller is not null ? WindowInfo.GenerateTitle(rawTitle, controller) : rawTitle;

            var childWindow = new Pages.ModalWindow(dialogTitle);
            // The scope's provider, if any, is used to build the page.
            childWindow.NavigateTo(typeof(T), opts.NavigationParameter, controllerScope?.ServiceProvider);
            TrackControllerWindowActivation(childWindow, rawTitle, controller);

            var pHandle = ModalWindowHelper.GetHandle(parentWindow);
            var handle = ModalWindowHelper.GetHandle(childWindow);

            var centerTarget = opts.CenterOnHwnd is { } c && ModalWindowHelper.IsWindow(c) ? c : (IntPtr?)null;
            var ownerHwnd = centerTarget ?? pHandle;
            ModalWindowHelper.SetWindowLongPtr(handle, ModalWindowHelper.GWLP_HWNDPARENT, ownerHwnd);

            ModalWindowHelper.EnableWindow(pHandle, false);
            ApplyModalDialogOptions(childWindow, opts);
            CenterChildWindow(parentWindow, childWindow, opts.CenterOnHwnd);

            // Register in active windows so dedup and lookups can find this window.
            var info = controller is not null ? new WindowInfo(childWindow, rawTitle, controller, centerTarget) : null;
            if (info is not null)
                _activeWindows.Add(info);

            // Await the closed event via TCS
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Windows.Foundation.TypedEventHandler<object, WindowEventArgs>? onChildClosed = null;
            onChildClosed = (sender, e) =>
            {
                try
                {
                    ModalWindowHelper.EnableWindow(pHandle, true);
                    ModalWindowHelper.SetForegroundWindow(pHandle);

                    if (info is not null)
                    {
                        // This window is not wired to OnWindowClosed, so this handler removes its
                        // entry and raises the closed notification itself.
                        _activeWindows.Remove(info);
                        ModelessWindowVisibilityChanged?.Invoke(this, new ModelessWindowEventArgs(rawTitle, controller!, false));
                    }
                }
                finally
                {
                    childWindow.Closed -= onChildClosed;
                    tcs.TrySetResult(true);
                }
            };
            childWindow.Closed += onChildClosed;

            LogManager.GetLogger().Debug($"Showing modal dialog '{dialogTitle}' with page type {typeof(T).Name}");
            if (centerTarget.HasValue)
                childWindow.AppWindow.Show(false);
            else
                childWindow.Activate();

            if (handle != IntPtr.Zero)
                ModalWindowHelper.BringToTopZOrder(handle, centerTarget);
            // SetActiveWindow keeps both windows in the same Z-order group
            // without the side-effects of SetForegroundWindow.
            // See the parallel note in the `Page parentPage` overload.
            if (handle != IntPtr.Zero)
            {
                if (centerTarget.HasValue)
                    ModalWindowHelper.SetActiveWindow(handle);
                else
                    ModalWindowHelper.SetForegroundWindow(handle);
            }

            if (childWindow.Content is FrameworkElement innerRoot)
                innerRoot.UpdateLayout();
            ApplyModalDialogOptions(childWindow, opts);

            // Notify listeners when the window is tracked.
            if (info is not null)
                ModelessWindowVisibilityChanged?.Invoke(this, new ModelessWindowEventArgs(rawTitle, controller!, true));

            await tcs.Task;
        }
        finally
        {
            // Runs after the dialog closes, on the early duplicate return, or if setup throws, so
            // the scope never outlives the dialog.
            controllerScope?.Dispose();
        }
    }

    /// <summary>
    /// Shows a modal dialog hosting TPage (which must be IPageResultProvider&lt;TResult&gt;)
    /// and returns the result. Returns the TResult produced on completion, or default if closed without completing.
    /// </summary>
    public async Task<TResult?> ShowModalPageAsync<TPage, TResult>(Microsoft.UI.Xaml.Controls.Page parentPage, string? title = null, ModalDialogOptions? options = null)
        where TPage : Page
    {
        ArgumentNullException.ThrowIfNull(parentPage, nameof(parentPage));

        var parentWindow = WindowAttachedProperties.GetWindowFromElement(parentPage);
        if (parentWindow is null)
            throw new InvalidOperationException("Could not find parent window. Ensure WindowAttachedProperties.AssociatedWindow is set on the window's root content.");

        return await ShowModalPageInternalAsync<TPage, TResult>(
            parentWindow,
            title,
            onOpened: (TPage page) => parentPage.DispatcherQueue.TryEnqueue(() =>
            {
                parentPage.Opacity = 0.5;
                parentPage.IsEnabled = false;
            }),
            onClosed: () => parentPage.DispatcherQueue.TryEnqueue(() =>
            {
                parentPage.Opacity = 1.0;
                parentPage.IsEnabled = true;
            }),
            options: options);
    }

    /// <summary>Explicit-handle variant — use when there is no parent Page.</summary>
    public async Task<TResult?> ShowModalPageAsync<TPage, TResult>(Window parentWindow, string? title = null, ModalDialogOptions? options = null, Controller? controller = null)
        where TPage : Page
    {
        ArgumentNullException.ThrowIfNull(parentWindow, nameof(parentWindow));

        return await ShowModalPageInternalAsync<TPage, TResult>(parentWindow, title, onOpened: null, onClosed: null, options: options, controller: controller);
    }

    /// <summary>
    /// Shared implementation for result dialogs. Unlike the non-result overloads it does not dedup
    /// and does not record the dialog in the window list. It waits for the close and then returns
    /// whatever the page's view model put into the result source, or default.
    /// </summary>
    private async Task<TResult?> ShowModalPageInternalAsync<TPage, TResult>(
        Window parentWindow,
        string? title,
        Action<TPage>? onOpened,
        Action? onClosed,
        ModalDialogOptions options,
        Controller? controller = null)
        where TPage : Page
    {
        // The parameter is declared non-nullable but public callers pass nullable options through,
        // so a fallback is still needed.
        var opts = options ?? ModalDialogOptions.Default;
        var controllerScope = CreateControllerScope(controller);
        try
        {
            var dialogTitle = title ?? "Modal Dialog";
            // Activation events use the raw title while the window shows the full title.
            var fullTitle = controller is not null ? WindowInfo.GenerateTitle(dialogTitle, controller) : dialogTitle;
            var childWindow = new Pages.ModalWindow(fullTitle);
            childWindow.NavigateTo(typeof(TPage), opts.NavigationParameter, controllerScope?.ServiceProvider);
            TrackControllerWindowActivation(childWindow, dialogTitle, controller);

            var resultTcs = new TaskCompletionSource<TResult?>(TaskCreationOptions.RunContinuationsAsynchronously);

            // The page is already hosted in the window's Frame: wire up the result
            // source and the onOpened callback (e.g. to dim the caller) immediately.
            if (childWindow.Content is Microsoft.UI.Xaml.Controls.Frame modalFrame
                && modalFrame.Content is TPage innerPage)
            {
                // Only a DataContext that implements IPageResultProvider<TResult> can complete the
                // result; any other data context leaves the result at default.
                if (innerPage.DataContext is Contracts.Services.IPageResultProvider<TResult> p)
                    p.SetResultSource(resultTcs);
                onOpened?.Invoke(innerPage);
            }

            var pHandle = ModalWindowHelper.GetHandle(parentWindow);
            var handle = ModalWindowHelper.GetHandle(childWindow);
            var centerTarget = opts.CenterOnHwnd is { } cth && ModalWindowHelper.IsWindow(cth) ? cth : (IntPtr?)null;
            var ownerHwnd = centerTarget ?? pHandle;
            ModalWindowHelper.SetWindowLongPtr(handle, ModalWindowHelper.GWLP_HWNDPARENT, ownerHwnd);

            ModalWindowHelper.EnableWindow(pHandle, false);
            // Frame settings are applied only once here, after the layout pass below, unlike the
            // non-result overloads which apply them before showing as well.
            CenterChildWindow(parentWindow, childWindow, opts.CenterOnHwnd);

            // Await the closed event via TCS
            var closedTcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Windows.Foundation.TypedEventHandler<object, WindowEventArgs>? onChildClosed = null;
            onChildClosed = (_, _) =>
            {
                try
                {
                    onClosed?.Invoke();

                    ModalWindowHelper.EnableWindow(pHandle, true);
                    ModalWindowHelper.SetForegroundWindow(pHandle);

                    // Ensure the result source is resolved if caller didn't already
                    resultTcs.TrySetResult(default);
                }
                finally
                {
                    childWindow.Closed -= onChildClosed;
                    closedTcs.TrySetResult(true);
                }
            };
            childWindow.Closed += onChildClosed;

            LogManager.GetLogger().Debug($"Showing modal dialog '{fullTitle}' with page type {typeof(TPage).Name}");
            if (centerTarget.HasValue)
                childWindow.AppWindow.Show(false);
            else
                childWindow.Activate();

            // Owner-based Z-order: the child sits directly above its owner.
            if (handle != IntPtr.Zero)
                ModalWindowHelper.BringToTopZOrder(handle, centerTarget);
            if (handle != IntPtr.Zero)
            {
                if (centerTarget.HasValue)
                    ModalWindowHelper.SetActiveWindow(handle);
                else
                    ModalWindowHelper.SetForegroundWindow(handle);
            }

            if (childWindow.Content is FrameworkElement innerRoot2)
                innerRoot2.UpdateLayout();
            ApplyModalDialogOptions(childWindow, opts);
            // The method waits for the close before reading the result, so even a result set early
            // is returned only after the window has closed and the parent is enabled again.
            await closedTcs.Task;
            return await resultTcs.Task;
        }
        finally
        {
            controllerScope?.Dispose();
        }
    }

    /// <summary>Applies modal window frame settings based on <paramref name="options"/>.</summary>
    private static void ApplyModalDialogOptions(Window childWindow, ModalDialogOptions options)
    {
        // IsResizable is AppWindow.Presenter-level (maps to WS_THICKFRAME) — use WinUI 3 directly.
        if (childWindow.AppWindow.Presenter is OverlappedPresenter p)
        {
            p.IsMinimizable = options.ShowMinMaxButtons;
            p.IsMaximizable = options.ShowMinMaxButtons;
            p.IsResizable = options.AllowResize;
        }

        // Win32 standard window styles — applied after WinUI 3 so they survive title bar re-init
        // that clears WS_SYSMENU on ExtendsContentIntoTitleBar windows.
        var childHwnd = ModalWindowHelper.GetHandle(childWindow);
        ModalWindowHelper.SetMinMaxButtonsVisible(childHwnd, options.ShowMinMaxButtons);
        ModalWindowHelper.SetCloseButtonEnabled(childHwnd, options.ShowCloseButton);

        // Titlebar close button is a WinUI 3 concept — tracked via ModalWindow property.
        if (childWindow is Pages.ModalWindow modal)
            modal.IsTitleBarCloseButtonEnabled = options.ShowCloseButton;
    }

    /// <summary>
    /// Does nothing if the target's rectangle cannot be read, for example when the handle no longer
    /// names a window.
    /// </summary>
    internal static void CenterOnClientHwnd(Window child, IntPtr targetHwnd)
    {
        if (ModalWindowHelper.TryGetWindowRect(targetHwnd, out var rect))
            CenterChildWindowOnRect(child, rect);
    }

    /// <summary>
    /// Places the child over a valid target window if one is given, otherwise over the parent, and
    /// clamps it to the monitor work area. Example: parent at (100,100) sized 800x600 and child
    /// 400x300 gives (100+200, 100+150) = (300,250).
    /// </summary>
    static void CenterChildWindow(Window parent, Window child, IntPtr? centerOnHwnd = null)
    {
        if (centerOnHwnd is { } targetHwnd && ModalWindowHelper.TryGetWindowRect(targetHwnd, out var targetRect))
        {
            CenterChildWindowOnRect(child, targetRect);
            return;
        }

        var parentPos = parent.AppWindow.Position;
        var parentSize = parent.AppWindow.Size;
        var childSize = child.AppWindow.Size;

        // Get monitor work area
        var displayArea = Microsoft.UI.Windowing.DisplayArea.GetFromWindowId(parent.AppWindow.Id, Microsoft.UI.Windowing.DisplayAreaFallback.Primary);
        // With no display area, the parent's own rectangle is used as the clamping area.
        var workArea = displayArea?.WorkArea ?? new Windows.Graphics.RectInt32(parentPos.X, parentPos.Y, parentSize.Width, parentSize.Height);

        int childX, childY;

        // When the child is the same size as the parent, offset the child's top-left
        // corner by the caption height instead of centering it.
        if (parentSize.Width == childSize.Width && parentSize.Height == childSize.Height)
        {
            // A same-size child would sit exactly over the parent, so it is offset by the caption
            // height on both axes. If that pushes it past the work area, it moves to the work area
            // origin plus the same inset.
            var inset = ModalWindowHelper.GetSystemMetrics(ModalWindowHelper.SM_CYCAPTION);
            childX = parentPos.X + inset;
            childY = parentPos.Y + inset;
            if (childX + childSize.Width > workArea.X + workArea.Width || childY + childSize.Height > workArea.Y + workArea.Height)
            {
                childX = workArea.X + inset;
                childY = workArea.Y + inset;
            }
        }
        else
        {
            childX = parentPos.X + (parentSize.Width - childSize.Width) / 2;
            childY = parentPos.Y + (parentSize.Height - childSize.Height) / 2;
        }

        // Clamp to work area so the child window is fully on-screen
        childX = Math.Max(workArea.X, Math.Min(childX, workArea.X + workArea.Width - childSize.Width));
        childY = Math.Max(workArea.Y, Math.Min(childY, workArea.Y + workArea.Height - childSize.Height));

        child.AppWindow.Move(new Windows.Graphics.PointInt32(childX, childY));
    }

    /// <summary>
    /// The monitor is chosen from the target's centre point, so the child is clamped to the screen
    /// the target mostly occupies. If no display area is found, the target's own rectangle is used
    /// as the bounds.
    /// </summary>
    static void CenterChildWindowOnRect(Window child, Windows.Graphics.RectInt32 targetRect)
    {
        var childSize = child.AppWindow.Size;
        var centerPt = new Windows.Graphics.PointInt32(
            targetRect.X + targetRect.Width / 2,
            targetRect.Y + targetRect.Height / 2);
        var displayArea = Microsoft.UI.Windowing.DisplayArea.GetFromPoint(centerPt, Microsoft.UI.Windowing.DisplayAreaFallback.Primary);
        var workArea = displayArea?.WorkArea ?? targetRect;

        int childX = targetRect.X + (targetRect.Width - childSize.Width) / 2;
        int childY = targetRect.Y + (targetRect.Height - childSize.Height) / 2;

        childX = Math.Max(workArea.X, Math.Min(childX, workArea.X + workArea.Width - childSize.Width));
        childY = Math.Max(workArea.Y, Math.Min(childY, workArea.Y + workArea.Height - childSize.Height));

        child.AppWindow.Move(new Windows.Graphics.PointInt32(childX, childY));
    }

    /// <summary>
    /// Handler for modeless windows only. It removes the entry and reports it as hidden, or logs a
    /// warning when the window was never tracked.
    /// </summary>
    private void OnWindowClosed(object sender, WindowEventArgs e)
    {
        var window = _activeWindows.FirstOrDefault(w => w.Window == sender);
        if (window is not null)
        {
            _activeWindows.Remove(window);
            LogManager.GetLogger().Debug($"{((Window)sender).Title} closed");
            ModelessWindowVisibilityChanged?.Invoke(this, new ModelessWindowEventArgs(window.Title, window.Controller, false));
        }
        else
        {
            LogManager.GetLogger().Warn($"{((Window)sender).Title} closed but was not found in active window list.");
        }
    }

    /// <summary>
    /// Refreshes the title of every tracked window bound to this controller instance, so the "(No
    /// Connection)" suffix follows the connection state.
    /// </summary>
    public void Receive(ControllerConnectionChangedMessage message)
    {
        var state = message.Connected ? "connected" : "disconnected";
        LogManager.GetLogger().Debug($"WindowManagerService: Received message that {message.Controller.HostName} is {state}");

        // The loop runs on the UI thread, where _activeWindows is modified; with no main window
        // there are no windows to update.
        AppMainWindow?.DispatcherQueue.TryRunOrEnqueue(() =>
        {
            foreach (var window in _activeWindows)
            {
                if (ReferenceEquals(window.Controller, message.Controller))
                {
                    window.UpdateFullTitle();
                }
            }
        });
    }

    /// <summary>
    /// Closes every tracked window of the removed controller on the UI thread. The matches are
    /// copied first because each close removes entries from the list.
    /// </summary>
    private void ControllerMonitorService_ControllerRemoved(object? sender, DataEventArgs<Controller> e)
    {
        Lib.AppDispatcherQueue!.TryRunOrEnqueue(() =>
        {
            foreach (var w in _activeWindows.Where(w => ReferenceEquals(w.Controller, e.Data)).ToArray())
            {
                CloseModeless(w.Title, w.Controller);
            }
        });
    }

    /// <summary>
    /// Record for one tracked window. Title is the caller's raw title; the displayed title is
    /// rebuilt from it when needed.
    /// </summary>
    internal class WindowInfo
    {
        public WindowInfo(Window w, string title, Controller controller, IntPtr? clientHwnd = null)
        {
            Window = w;
            Title = title;
            Controller = controller;
            ClientHwnd = clientHwnd;
        }

        public Window Window { get; }
        public string Title { get; }
        public Controller Controller { get; }
        /// <summary>
        /// Read live from the controller, so these always reflect its current state.
        /// </summary>
        public string LrHostname => Controller.HostName;
        public bool IsConnected => Controller.IsConnected;
        /// <summary>
        /// The client window this entry is tied to, if any. It can go stale; TryGetClientHwnd
        /// checks it again before returning it.
        /// </summary>
        public IntPtr? ClientHwnd { get; }

        public void UpdateFullTitle()
        {
            // Re-run through the dispatcher, so the title can be refreshed from any thread.
            Lib.AppDispatcherQueue.TryRunOrEnqueue(() => Window.Title = GenerateTitle(Title, Controller));
        }

        /// <summary>
        /// Example: "Log" with connected host "lr-01" gives "Log - lr-01". If the controller is
        /// disconnected, " (No Connection)" is appended.
        /// </summary>
        public static string GenerateTitle(string title, Controller controller)
        {
            var hostname = controller.HostName;
            var fullTitle = title + (hostname != string.Empty ? " - " : string.Empty) + $"{hostname}";
            if (!controller.IsConnected)
                fullTitle += " (No Connection)";

            return fullTitle;
        }
    }
}
