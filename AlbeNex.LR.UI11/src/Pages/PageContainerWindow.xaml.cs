/*
 * Hosts one XAML Page in its own top-level window and manages its lifetime and z-order. The page
 * is built from a type while a service scope is active, and ActivateAndNavigate must then be
 * called to do the real setup. That setup sizes the window for DPI, registers with the messenger,
 * adds Normal, Top and Top Most items to the system menu through a window subclass, restores a
 * saved z-order mode and notifies the page's view model. The subclass procedure sends those menu
 * commands to ApplyZOrderMode, which changes the owner and topmost state, refreshes the checkmarks
 * and, once activated, saves the mode per page type. Closing, whether by the user or by a
 * UiShutdownMessage, removes the subclass and calls OnNavigatedFrom on the view model.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using AlbeNex.LR.Common11;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.UI11.Messages;
using AlbeNex.LR.UI11.Services;
using Windows.Graphics;
using WinRT.Interop;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.UI11.Pages
{
    internal sealed partial class PageContainerWindow : Microsoft.UI.Xaml.Window,
        IRecipient<UiShutdownMessage>, INavigationAware
    {
        /// <summary>
        /// Set only at the end of the first ActivateAndNavigate. It gates shutdown handling and
        /// z-order saving, and it makes later ActivateAndNavigate calls just re-activate the
        /// window.
        /// </summary>
        private bool _activated = false;
        private bool _closed = false;
        private bool _systemMenuInitialized = false;
        /// <summary>
        /// The same id is passed to SetWindowSubclass and RemoveWindowSubclass, so the removal
        /// targets exactly the subclass installed here.
        /// </summary>
        private readonly nint _subclassId = new(1);
        private WindowZOrderMode _zOrderMode = WindowZOrderMode.Normal;
        internal WindowZOrderMode InitialZOrderMode { get; set; }
        internal nint? OwnerOverrideHandle { get; set; }
        internal nint? CenterOnHwndOverride { get; set; }
        /// <summary>
        /// Holding the delegate in a field keeps it alive for as long as native code may call it as
        /// the subclass callback.
        /// </summary>
        private ModalWindowHelper.SubclassProc? _subclassProc;
        /// <summary>
        /// Key used with IWindowStateService. It stays null with the parameterless constructor, and
        /// then the z-order mode is neither restored nor saved.
        /// </summary>
        private string? _pageTypeKey;
        /// <summary>
        /// Custom system menu command ids. WindowSubclassProc compares them with the low 16 bits of
        /// WM_SYSCOMMAND's wParam.
        /// </summary>
        private const uint WindowModeNormalCommand = 1;
        private const uint WindowModeTopCommand = 2;
        private const uint WindowModeTopMostCommand = 3;
        private const uint WM_SYSCOMMAND = 0x0112;
        private const uint WM_INITMENUPOPUP = 0x0117;

        [DllImport("User32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetDpiForWindow(nint hwnd);

        public PageContainerWindow()
        {
            this.InitializeComponent();
            SetWindowIcon();
        }

        public PageContainerWindow(string title, Type pageType, IServiceProvider? pageServices = null)
        {
            this.InitializeComponent();
            SetWindowIcon();
            _pageTypeKey = pageType.FullName;
            Title = title;
            Page page;
            // The page is constructed while the scope built from pageServices is active, and the
            // scope is disposed right after construction.
            using (ControllerUiScope.Activate(pageServices))
            {
                // A type that is not a Page yields null from the cast, and that null is logged and
                // thrown as an ArgumentException.
                page = Activator.CreateInstance(pageType) as Page ??
                    throw ExceptionHelper.Log(new ArgumentException("Window page type was not a Xaml Page", nameof(pageType)));
            }
            Content = page;

            if (page != null)
            {
                // Links the page to this window so code that holds only the page can reach its
                // hosting window.
                WindowAttachedProperties.SetAssociatedWindow(page, this);
            }
        }

        public void Receive(UiShutdownMessage message)
        {
            if (!_activated || _closed)
            {
                // Ignore shutdown requests before activation or after closing.
                return;
            }
            LogManager.GetLogger().Info($"Window {Title} closing due to receiving UiShutdown message");
            OnNavigatedFrom();
            Close();
        }

        private void OnClosing(AppWindow sender, AppWindowClosingEventArgs args)
        {
            nint hwnd = WindowNative.GetWindowHandle(this);
            // The subclass exists only if InitializeSystemMenu ran, which is signalled by a
            // non-null _subclassProc.
            if (_subclassProc != null && hwnd != nint.Zero)
            {
                ModalWindowHelper.RemoveWindowSubclass(hwnd, _subclassProc, _subclassId);
            }
            OnNavigatedFrom();
            _closed = true;
        }

        public void OnNavigatedTo(object parameter)
        {
            ((Content as Page)?.GetViewModel() as INavigationAware)?.OnNavigatedTo(parameter);
        }

        public void OnNavigatedFrom()
        {
            ((Content as Page)?.GetViewModel() as INavigationAware)?.OnNavigatedFrom();
        }

        private void SetWindowIcon()
        {
            var exeDir = AppContext.BaseDirectory;
            var iconPath = System.IO.Path.Combine(exeDir, "Assets", "Bellerio.ico");

            if (System.IO.File.Exists(iconPath))
            {
                this.AppWindow.SetIcon(iconPath);
            }
        }

        public void ActivateAndNavigate()
        {
            if (_closed)
            {
                return;
            }
            if (_activated)
            {
                Activate();
                return;
            }

            Page? page = Content as Page;
            // When the content is not a Page, the size falls back to 640x480 logical pixels.
            int w = (page != null) ? WindowService.GetPopOutWidth(page) : 640;
            int h = (page != null) ? WindowService.GetPopOutHeight(page) : 480;
            // Frame size is the outer size minus the client size. It is added back after scaling
            // so the client area, not the whole window, gets the requested size.
            int deltaX = AppWindow.Size.Width - AppWindow.ClientSize.Width;
            int deltaY = AppWindow.Size.Height - AppWindow.ClientSize.Height;

            nint windowHandle = WindowNative.GetWindowHandle(this);
            int dpi = GetDpiForWindow(windowHandle);
            // Multiplication comes before division to keep integer precision. For example, 640
            // wide at 144 DPI gives 640*144/96 = 960, plus deltaX.
            this.AppWindow.Resize(new SizeInt32(w * dpi / 96 + deltaX, h * dpi / 96 + deltaY));

            if (CenterOnHwndOverride is nint centerHwnd)
            {
                WindowManagerService.CenterOnClientHwnd(this, centerHwnd);
            }
            Activate();

            // These handlers are attached only on first activation, because the _activated check
            // above returns early on later calls.
            this.AppWindow.Closing += OnClosing;

            // RegisterAll subscribes every IRecipient<T> this window implements, here
            // UiShutdownMessage.
            Lib.Host.Services.GetService<IMessenger>()?.RegisterAll(this);

            this.Closed += (_, _) => Lib.Host.Services.GetService<IMessenger>()?.UnregisterAll(this);

            InitializeSystemMenu(windowHandle);
            // A saved mode for this page type overrides any InitialZOrderMode the caller set.
            if (_pageTypeKey != null)
            {
                var windowStateService = Lib.Host.Services.GetService<IWindowStateService>();
                var settings = windowStateService?.Get(_pageTypeKey);
                if (settings != null)
                {
                    InitialZOrderMode = settings.ZOrderMode;
                }
            }
            // This runs while _activated is still false, so restoring the mode does not save it
            // again.
            ApplyZOrderMode(InitialZOrderMode);
            OnNavigatedTo(null);
            _activated = true;
        }

        private void OnSizeChanged(object sender, WindowSizeChangedEventArgs args)
        {
            Page? page = (sender as Microsoft.UI.Xaml.Window)?.Content as Page;
            if (page != null)
            {
                page.Width = args.Size.Width;
                page.Height = args.Size.Height;
            }
            else
            {
                LogManager.GetLogger().Warn("unexpected content in modeless window");
            }
        }

        private void InitializeSystemMenu(nint hWnd)
        {
            // Guards against appending the three menu items twice.
            if (_systemMenuInitialized || hWnd == nint.Zero)
            {
                return;
            }
            ModalWindowHelper.AppendSystemMenuSeparator(hWnd);
            ModalWindowHelper.AppendSystemMenuItem(hWnd, WindowModeNormalCommand, "Normal");
            ModalWindowHelper.AppendSystemMenuItem(hWnd, WindowModeTopCommand, "Top");
            ModalWindowHelper.AppendSystemMenuItem(hWnd, WindowModeTopMostCommand, "Top Most");

            _subclassProc = WindowSubclassProc;
            ModalWindowHelper.SetWindowSubclass(hWnd, _subclassProc, _subclassId, nint.Zero);
            _systemMenuInitialized = true;
        }

        private nint WindowSubclassProc(nint hWnd, uint msg, nint wParam, nint lParam, nint uIdSubclass, nint dwRefData)
        {
            switch (msg)
            {
                case WM_SYSCOMMAND:
                    // The command id is in the low 16 bits of wParam. For example, 0x00000002 maps
                    // to WindowModeTopCommand.
                    uint command = unchecked((uint)(wParam.ToInt64() & 0xFFFF));
                    if (TryHandleWindowModeCommand(hWnd, command))
                    {
                        // Zero means the command was handled here. Unrecognized commands fall
                        // through to default processing.
                        return nint.Zero;
                    }
                    break;
                case WM_INITMENUPOPUP:
                    // Sent just before the menu opens, so the checkmarks always reflect the
                    // current _zOrderMode.
                    UpdateWindowModeChecks(hWnd);
                    break;
            }

            return ModalWindowHelper.DefSubclassProc(hWnd, msg, wParam, lParam);
        }

        private bool TryHandleWindowModeCommand(nint hWnd, uint commandId)
        {
            switch (commandId)
            {
                case WindowModeNormalCommand:
                    ApplyZOrderMode(WindowZOrderMode.Normal);
                    return true;
                case WindowModeTopCommand:
                    ApplyZOrderMode(WindowZOrderMode.Top);
                    return true;
                case WindowModeTopMostCommand:
                    ApplyZOrderMode(WindowZOrderMode.TopMost);
                    return true;
                default:
                    return false;
            }
        }

        internal void SetOwnerOverride(nint? handle)
        {
            if (_closed)
            {
                return;
            }
            OwnerOverrideHandle = handle;
            // Only Top mode uses an owner. In other modes the new handle is stored and picked up
            // the next time Top is applied.
            if (_zOrderMode != WindowZOrderMode.Top)
            {
                return;
            }
            ApplyZOrderMode(WindowZOrderMode.Top);
            if (handle.HasValue)
            {
                nint ownerToBringToTop = handle.Value;
                nint hwnd = ModalWindowHelper.GetHandle(this);
                if (hwnd != nint.Zero)
                {
                    // After re-owning, the window is raised relative to the new owner.
                    ModalWindowHelper.BringToTopZOrder(hwnd, ownerToBringToTop);
                }
            }
        }

        private void ApplyZOrderMode(WindowZOrderMode mode)
        {
            _zOrderMode = mode;
            nint hWnd = WindowNative.GetWindowHandle(this);
            if (hWnd == nint.Zero)
            {
                return;
            }
            var mainWindow = Lib.AppMainWindow;
            nint parentHandle = mainWindow != null ? WindowNative.GetWindowHandle(mainWindow) : nint.Zero;
            // OwnerOverrideHandle takes precedence over the main window. When neither exists, the
            // owner is zero.
            nint owner = OwnerOverrideHandle ?? parentHandle;

            switch (mode)
            {
                // Normal clears both owner and topmost. Top stays non-topmost but owned. TopMost
                // is unowned and topmost. Each case clears the attribute it does not use, so
                // switching modes leaves no stale state.
                case WindowZOrderMode.Normal:
                    ModalWindowHelper.SetOwnerWindow(hWnd, nint.Zero);
                    ModalWindowHelper.SetTopMost(hWnd, false);
                    break;
                case WindowZOrderMode.Top:
                    ModalWindowHelper.SetTopMost(hWnd, false);
                    ModalWindowHelper.SetOwnerWindow(hWnd, owner);
                    break;
                case WindowZOrderMode.TopMost:
                    ModalWindowHelper.SetOwnerWindow(hWnd, nint.Zero);
                    ModalWindowHelper.SetTopMost(hWnd, true);
                    break;
            }
            UpdateWindowModeChecks(hWnd);
            // Persists only after activation, so the initial restore does not write; changes made
            // from the menu do.
            if (_activated && _pageTypeKey != null)
            {
                var windowStateService = Lib.Host.Services.GetService<IWindowStateService>();
                windowStateService?.Save(_pageTypeKey, new WindowSettings { ZOrderMode = mode });
            }
        }
        private void UpdateWindowModeChecks(nint hWnd)
        {
            // Exactly one of the three items ends up checked, matching _zOrderMode.
            ModalWindowHelper.SetSystemMenuItemChecked(hWnd, WindowModeNormalCommand, _zOrderMode == WindowZOrderMode.Normal);
            ModalWindowHelper.SetSystemMenuItemChecked(hWnd, WindowModeTopCommand, _zOrderMode == WindowZOrderMode.Top);
            ModalWindowHelper.SetSystemMenuItemChecked(hWnd, WindowModeTopMostCommand, _zOrderMode == WindowZOrderMode.TopMost);
        }
    }
}
