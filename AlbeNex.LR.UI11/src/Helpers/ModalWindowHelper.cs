using System.Runtime.InteropServices;
using Microsoft.UI.Xaml;
using Windows.Graphics;
using WinRT.Interop;

namespace AlbeNex.LR.UI11.Helpers;

/// <summary>
/// Win32 window calls the window manager and the windows use: ownership, Z-order, activation, window
/// styles, the system menu and window subclassing (user32/comctl32; Windows only).
/// </summary>
internal static class ModalWindowHelper
{
    public const int GWLP_HWNDPARENT = -8;
    public const int SM_CYCAPTION = 4;

    private const int GWL_STYLE = -16;
    private const long WS_MAXIMIZEBOX = 0x00010000;
    private const long WS_MINIMIZEBOX = 0x00020000;
    private const uint SC_CLOSE = 0xF060;
    private const uint MF_BYCOMMAND = 0x0;
    private const uint MF_BYPOSITION = 0x400;
    private const uint MF_STRING = 0x0;
    private const uint MF_SEPARATOR = 0x800;
    private const uint MF_ENABLED = 0x0;
    private const uint MF_GRAYED = 0x1;
    private const uint MF_CHECKED = 0x8;
    private const uint MF_UNCHECKED = 0x0;
    private const uint SWP_NOSIZE = 0x1;
    private const uint SWP_NOMOVE = 0x2;
    private const uint SWP_NOACTIVATE = 0x10;
    private const uint SWP_FRAMECHANGED = 0x20;
    private const int SW_RESTORE = 9;
    private static readonly IntPtr HWND_TOP = IntPtr.Zero;
    private static readonly IntPtr HWND_TOPMOST = new(-1);
    private static readonly IntPtr HWND_NOTOPMOST = new(-2);

    /// <summary>Callback of <see cref="SetWindowSubclass"/>.</summary>
    public delegate nint SubclassProc(nint hWnd, uint uMsg, nint wParam, nint lParam, nint uIdSubclass, nint dwRefData);

    public static IntPtr GetHandle(Window window) => WindowNative.GetWindowHandle(window);

    public static bool IsWindow(IntPtr hwnd) => hwnd != IntPtr.Zero && NativeIsWindow(hwnd);

    public static IntPtr SetWindowLongPtr(IntPtr hwnd, int index, IntPtr value) => NativeSetWindowLongPtr(hwnd, index, value);

    public static void SetOwnerWindow(IntPtr hwnd, IntPtr owner) => NativeSetWindowLongPtr(hwnd, GWLP_HWNDPARENT, owner);

    /// <summary>Puts the window at the top of the Z-order; with a target, directly above that window.</summary>
    public static void BringToTopZOrder(IntPtr hwnd, IntPtr? target = null)
    {
        SetWindowPos(hwnd, HWND_TOP, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
        if (target is { } t && IsWindow(t))
            SetWindowPos(t, hwnd, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
    }

    public static void SetTopMost(IntPtr hwnd, bool topMost) =>
        SetWindowPos(hwnd, topMost ? HWND_TOPMOST : HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);

    public static IntPtr SetActiveWindow(IntPtr hwnd) => NativeSetActiveWindow(hwnd);

    public static bool SetForegroundWindow(IntPtr hwnd) => NativeSetForegroundWindow(hwnd);

    public static bool EnableWindow(IntPtr hwnd, bool enable) => NativeEnableWindow(hwnd, enable);

    /// <summary>Restores a minimized window and brings it to the foreground.</summary>
    public static void RestoreAndForegroundWindow(IntPtr hwnd)
    {
        if (!IsWindow(hwnd))
            return;
        if (IsIconic(hwnd))
            ShowWindow(hwnd, SW_RESTORE);
        NativeSetForegroundWindow(hwnd);
    }

    /// <summary>Restores and activates the application's window so a dialog opened for a client shows in front.</summary>
    public static void BringApplicationToForeground(Window window)
    {
        var hwnd = GetHandle(window);
        RestoreAndForegroundWindow(hwnd);
        window.Activate();
    }

    public static bool TryGetWindowRect(IntPtr hwnd, out RectInt32 rect)
    {
        rect = default;
        if (!IsWindow(hwnd) || !GetWindowRect(hwnd, out var r))
            return false;
        rect = new RectInt32(r.Left, r.Top, r.Right - r.Left, r.Bottom - r.Top);
        return true;
    }

    public static int GetSystemMetrics(int index) => NativeGetSystemMetrics(index);

    public static int GetDpiForWindow(IntPtr hwnd) => (int)NativeGetDpiForWindow(hwnd);

    public static void SetMinMaxButtonsVisible(IntPtr hwnd, bool visible)
    {
        var style = (long)NativeGetWindowLongPtr(hwnd, GWL_STYLE);
        style = visible ? style | WS_MINIMIZEBOX | WS_MAXIMIZEBOX : style & ~(WS_MINIMIZEBOX | WS_MAXIMIZEBOX);
        NativeSetWindowLongPtr(hwnd, GWL_STYLE, new IntPtr(style));
        SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE | SWP_FRAMECHANGED);
    }

    public static void SetCloseButtonEnabled(IntPtr hwnd, bool enabled) =>
        EnableMenuItem(GetSystemMenu(hwnd, false), SC_CLOSE, MF_BYCOMMAND | (enabled ? MF_ENABLED : MF_GRAYED));

    public static void AppendSystemMenuSeparator(IntPtr hwnd) => AppendMenu(GetSystemMenu(hwnd, false), MF_SEPARATOR, 0, null);

    public static void AppendSystemMenuItem(IntPtr hwnd, uint id, string text) => AppendMenu(GetSystemMenu(hwnd, false), MF_STRING, id, text);

    public static void InsertSystemMenuSeparatorBeforeClose(IntPtr hwnd) =>
        InsertMenu(GetSystemMenu(hwnd, false), CloseItemPosition(hwnd), MF_BYPOSITION | MF_SEPARATOR, 0, null);

    public static void InsertSystemMenuItemBeforeClose(IntPtr hwnd, uint id, string text) =>
        InsertMenu(GetSystemMenu(hwnd, false), CloseItemPosition(hwnd), MF_BYPOSITION | MF_STRING, id, text);

    public static void SetSystemMenuItemChecked(IntPtr hwnd, uint id, bool isChecked) =>
        CheckMenuItem(GetSystemMenu(hwnd, false), id, MF_BYCOMMAND | (isChecked ? MF_CHECKED : MF_UNCHECKED));

    /// <summary>Position of the Close item in the system menu (the end when there is none).</summary>
    private static uint CloseItemPosition(IntPtr hwnd)
    {
        var menu = GetSystemMenu(hwnd, false);
        var count = GetMenuItemCount(menu);
        for (var i = 0; i < count; i++)
        {
            if (GetMenuItemID(menu, i) == SC_CLOSE)
                return (uint)i;
        }
        return (uint)Math.Max(count, 0);
    }

    public static bool SetWindowSubclass(IntPtr hwnd, SubclassProc proc, nint id, nint refData) => NativeSetWindowSubclass(hwnd, proc, id, refData);

    public static bool RemoveWindowSubclass(IntPtr hwnd, SubclassProc proc, nint id) => NativeRemoveWindowSubclass(hwnd, proc, id);

    public static nint DefSubclassProc(nint hwnd, uint msg, nint wParam, nint lParam) => NativeDefSubclassProc(hwnd, msg, wParam, lParam);

    [StructLayout(LayoutKind.Sequential)]
    private struct Rect
    {
        public int Left, Top, Right, Bottom;
    }

    [DllImport("user32.dll", EntryPoint = "IsWindow")] private static extern bool NativeIsWindow(IntPtr hwnd);
    [DllImport("user32.dll", EntryPoint = "SetWindowLongPtrW")] private static extern IntPtr NativeSetWindowLongPtr(IntPtr hwnd, int index, IntPtr value);
    [DllImport("user32.dll", EntryPoint = "GetWindowLongPtrW")] private static extern IntPtr NativeGetWindowLongPtr(IntPtr hwnd, int index);
    [DllImport("user32.dll")] private static extern bool SetWindowPos(IntPtr hwnd, IntPtr insertAfter, int x, int y, int cx, int cy, uint flags);
    [DllImport("user32.dll", EntryPoint = "SetActiveWindow")] private static extern IntPtr NativeSetActiveWindow(IntPtr hwnd);
    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")] private static extern bool NativeSetForegroundWindow(IntPtr hwnd);
    [DllImport("user32.dll", EntryPoint = "EnableWindow")] private static extern bool NativeEnableWindow(IntPtr hwnd, bool enable);
    [DllImport("user32.dll")] private static extern bool IsIconic(IntPtr hwnd);
    [DllImport("user32.dll")] private static extern bool ShowWindow(IntPtr hwnd, int cmd);
    [DllImport("user32.dll")] private static extern bool GetWindowRect(IntPtr hwnd, out Rect rect);
    [DllImport("user32.dll", EntryPoint = "GetSystemMetrics")] private static extern int NativeGetSystemMetrics(int index);
    [DllImport("user32.dll", EntryPoint = "GetDpiForWindow")] private static extern uint NativeGetDpiForWindow(IntPtr hwnd);
    [DllImport("user32.dll")] private static extern IntPtr GetSystemMenu(IntPtr hwnd, bool revert);
    [DllImport("user32.dll")] private static extern int EnableMenuItem(IntPtr menu, uint id, uint flags);
    [DllImport("user32.dll")] private static extern int CheckMenuItem(IntPtr menu, uint id, uint flags);
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "AppendMenuW")] private static extern bool AppendMenu(IntPtr menu, uint flags, nuint id, string? text);
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "InsertMenuW")] private static extern bool InsertMenu(IntPtr menu, uint position, uint flags, nuint id, string? text);
    [DllImport("user32.dll")] private static extern int GetMenuItemCount(IntPtr menu);
    [DllImport("user32.dll")] private static extern uint GetMenuItemID(IntPtr menu, int position);
    [DllImport("comctl32.dll", EntryPoint = "SetWindowSubclass")] private static extern bool NativeSetWindowSubclass(IntPtr hwnd, SubclassProc proc, nint id, nint refData);
    [DllImport("comctl32.dll", EntryPoint = "RemoveWindowSubclass")] private static extern bool NativeRemoveWindowSubclass(IntPtr hwnd, SubclassProc proc, nint id);
    [DllImport("comctl32.dll", EntryPoint = "DefSubclassProc")] private static extern nint NativeDefSubclassProc(nint hwnd, uint msg, nint wParam, nint lParam);
}
