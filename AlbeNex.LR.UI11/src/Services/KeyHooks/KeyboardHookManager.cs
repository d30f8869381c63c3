using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.UI11.Services.KeyHooks;

public class KeyboardHookManager
{
    /// <summary>
    /// The static callbacks route through this latest instance; an earlier instance's hooks then
    /// deliver to the newest one.
    /// </summary>
    private static KeyboardHookManager? Instance;
    private static readonly object InstanceLock = new();

    public KeyboardHookManager()
    {
        lock (InstanceLock)
        {
            if (Instance is not null && !ReferenceEquals(Instance, this))
            {
                Common11.LogManager.GetLogger().Warn("Multiple KeyboardHookManager instances created; using the latest instance.");
            }

            Instance = this;
        }
    }

    private delegate nint HookProc(int nCode, nint wParam, nint lParam);

    /// <summary>
    /// Delegates are kept in fields so the GC cannot collect them while unmanaged code still calls
    /// them.
    /// </summary>
    private HookProc? _keyboardHookProcedureLocal;
    private HookProc? _keyboardHookProcedureGlobal;
    private KeyboardHook? _activeUi;
    private const int WhKeyboard = 2;
    private const int WhKeyboardLl = 13;
    private readonly List<HookInfo> _hookInfos = new();
    private readonly List<KeyboardHook> _clrUis = new();
    private readonly object _lock = new();

    /// <summary>
    /// Threading model is to let a group of <see cref="KeyboardHook"/> objects determine
    /// <see cref="KeyboardHook.Enabled"/> and <see cref="KeyboardHook.Global"/> ivars among themselves without making
    /// the KeyboardHookManager do a lot of synchronization and API design work. The manager
    /// will simply request updated ivar values from the so-called "Active CLR UI" object.
    /// If the object returns a non-null hook, it will be enabled as described by its ivars.
    /// If the UI's hook is disabled globally and the manager has hooks enabled globally,
    /// all currently enabled hooks will be disabled so that the UI's hook may be enabled properly.
    /// Similarly, when Global hooks are enabled (globally or locally), they are all
    /// disabled first if any of them are enabled.
    /// </summary>
    public KeyboardHook? ActiveClrUi
    {
        get { lock (_lock) { return this._activeUi; } }
        set
        {
            lock (_lock)
            {
                // The old UI's hooks are removed before switching, so only one consumer's hooks
                // are installed at a time.
                if (!ReferenceEquals(this._activeUi, value) && _activeUi is not null)
                {
                    // Within the KeyboardHook class, the 'Enabled' property setter must lock the 'Hook' method to prevent a hook from conflicting with itself.
                    Hook(_activeUi, false);
                }

                this._activeUi = value;

                if (_activeUi is not null)
                {
                    // Reinstalls hooks for the new UI according to its own Enabled flag.
                    Hook(_activeUi, _activeUi.Enabled);
                }
            }
        }
    }

    public void Register(KeyboardHook newUi)
    {
        if (newUi is null)
        {
            return;
        }

        lock (_lock)
        {
            if (_clrUis.Contains(newUi))
            {
                return;
            }

            // Set this routine as the new active callback.
            ActiveClrUi = newUi;
            _clrUis.Add(newUi);
        }
    }

    public void Unregister(KeyboardHook oldUi)
    {
        if (oldUi is null)
        {
            return;
        }

        lock (_lock)
        {
            _clrUis.Remove(oldUi);
            if (_clrUis.Count == 0)
            {
                // This was the last control to unregister its use of the hook.
                ActiveClrUi = null;
                return;
            }

            // This UI is no longer in focus; make the most recently registered one active.
            if (ReferenceEquals(ActiveClrUi, oldUi))
            {
                // Falls back to the most recently registered remaining UI.
                ActiveClrUi = _clrUis[^1];
            }
        }
    }

    public void Hook(KeyboardHook ui, bool bEnable)
    {
        lock (_lock)
        {
            if (bEnable)
            {
                // Relies on callers flipping Enabled only after this call; an already-enabled UI
                // is skipped.
                if (ui is null || ui.Enabled)
                {
                    return;
                }

                if (ui.Global)
                {
                    // A global hook replaces every local and global hook, leaving at most one
                    // global hook.
                    while (this._hookInfos.Count > 0)
                    {
                        RemoveHook(this._hookInfos.Last().ThreadId);
                    }

                    AddGlobalHook();
                }
                else
                {
                    var hookedThread = ui.LocalUiThreadIDs;
                    foreach (var t in hookedThread)
                    {
                        AddLocalHook(t);
                    }
                }
            }
            else if (ui is not null && ui.Enabled)
            {
                while (this._hookInfos.Count > 0)
                {
                    RemoveHook(this._hookInfos.Last().ThreadId);
                }
            }
        }
    }

    private void AddGlobalHook()
    {
        // A low-level hook needs a module handle though it is global; thread id 0 means all
        // threads.
        var hInstance = LoadLibrary("User32");

        _keyboardHookProcedureGlobal ??= KeyboardHookProcLL;

        var hHook = SetWindowsHookEx(WhKeyboardLl, _keyboardHookProcedureGlobal, hInstance, 0);

        if (hHook != IntPtr.Zero)
        {
            Common11.LogManager.GetLogger().DebugFormat("Enabled global keyboard hook (hookId={0}", hHook);
            this._hookInfos.Add(new HookInfo { ThreadId = 0, HookHandle = hHook });
        }
        else
        {
            // Thrown under _lock from inside Hook, so the caller's Enabled flag does not change.
            throw new Exception("SetWindowsHookEx failed");
        }
    }

    public void AddLocalHook(uint threadId)
    {
        lock (_lock)
        {
            _keyboardHookProcedureLocal ??= KeyboardHookProc;

            // Hook the given thread with the local keyboard hook procedure.
            var hHook = SetWindowsHookEx(WhKeyboard, _keyboardHookProcedureLocal, IntPtr.Zero, threadId);

            if (hHook != IntPtr.Zero)
            {
                Common11.LogManager.GetLogger().DebugFormat("Added local keyboard hook for thread id {0} having hook handle={1}", threadId, hHook);
                // A failed local hook is silently skipped, so fewer threads than registered may be
                // hooked.
                this._hookInfos.Add(new HookInfo { ThreadId = threadId, HookHandle = hHook });
            }
        }
    }

    private void RemoveHook(uint threadId)
    {
        // Thread id 0 marks the global hook; for local hooks removal goes by thread id, so
        // duplicate ids remove the first match.
        var hInfo = this._hookInfos.FirstOrDefault(i => i.ThreadId == threadId);
        if (UnhookWindowsHookEx(hInfo.HookHandle))
        {
            Common11.LogManager.GetLogger().DebugFormat("Removed keyboard hook for thread {0} having hook handle={1})", hInfo.ThreadId, hInfo.HookHandle);
        }
        else
        {
            // Throws before the entry is removed, so a failing handle makes the removal loops in
            // Hook stop with it still listed.
            throw new Exception("UnhookWindowsHookEx failed");
        }

        this._hookInfos.Remove(hInfo);
    }

    /// <summary>Unmanaged LoadLibrary, used to obtain the module handle for a global WH_KEYBOARD_LL hook.</summary>
    [DllImport("kernel32.dll")]
    private static extern IntPtr LoadLibrary(string lpFileName);

    /// <summary>Unmanaged SetWindowsHookEx, used to install WH_KEYBOARD/WH_KEYBOARD_LL hooks.</summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hInstance, uint threadId);

    /// <summary>Unmanaged UnhookWindowsHookEx, used to remove previously installed hooks.</summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private static extern bool UnhookWindowsHookEx(IntPtr idHook);

    /// <summary>Unmanaged CallNextHookEx, used to forward hook events down the chain when not consumed.</summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
    private static extern IntPtr CallNextHookEx(IntPtr idHook, int nCode, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Layout matches the Win32 KBDLLHOOKSTRUCT; field order and sizes must not change for
    /// marshaling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct KbHookStruct
    {
        private readonly int _vKeyCode;
        private int _scanCode;
        private int _flags;
        private readonly int _time;
        private readonly int _extraInfo;

        private const int LlkhfExtended = 0x01;
        private const int LlkhfAltdown = 0x20;
        private const int LlkhfUp = 0x80;

        public int VirtualKeyCode => this._vKeyCode;

        public int ScanCode
        {
            get { return this._scanCode; }
            set { this._scanCode = value; }
        }

        public bool Extended => (LlkhfExtended & this._flags) == LlkhfExtended;
        public bool KeyBeingReleased => (LlkhfUp & this._flags) == LlkhfUp;
        public bool AltDown => (LlkhfAltdown & this._flags) == LlkhfAltdown;

        public int KeyFlags
        {
            get { return this._flags; }
            set { this._flags = value; }
        }
    }

    private nint HandleKeyboardHook(int nCode, nint wParam, nint lParam)
    {
        try
        {
            // Only HC_ACTION (0) events carry key data; other codes are forwarded unchanged.
            if (nCode == 0)
            {
                // wParam is the virtual key code of the key that generated the event.
                // lParam is a bit-packed set of values. Bit 24 is the Extended key flag,
                //  bit 29 is the ALT key down status, bit 30 is the Key Down status,
                //  and bit 31 is the Key Pressed/Message Type flag.
                var lp = lParam.ToInt64();
                // Example: lParam 0xC0000001 gives repeat 1, wasDown true, goingDown false (key
                // release).
                var repeatCount = (int)(lp & 0xFF);
                var extended = (lp >> 24 & 1) == 1;
                var altDown = (lp >> 29 & 1) == 1;
                var wasDown = (lp >> 30 & 1) == 1;
                var goingDown = (lp >> 31 & 1) == 0;
                var virtualKey = (int)wParam;
                // A null active UI makes the comparison true (null != 0), so keys are swallowed
                // while no UI is active.
                if (_activeUi?.OnKeyPress(virtualKey, repeatCount, extended, altDown, wasDown, goingDown) != 0)
                {
                    // A non-zero return stops the key from reaching the target window and later
                    // hooks.
                    return new IntPtr(1);
                }
            }
        }
        catch (Exception ex)
        {
            ex.Dismiss("Exception in KeyboardHookManager.KeyboardHookProc: " + ex.Message);
        }

        // The first argument is ignored by modern Windows, so Zero is passed instead of the hook
        // handle.
        return CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam);
    }

    /// <summary>Unmanaged WH_KEYBOARD hook callback; forwards through <see cref="_activeUi"/> via <see cref="Instance"/>.</summary>
    private static nint KeyboardHookProc(int nCode, nint wParam, nint lParam)
    {
        var instance = Instance;
        return instance is null ? CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam) : instance.HandleKeyboardHook(nCode, wParam, lParam);
    }

    private nint HandleKeyboardHookLL(int nCode, nint wParam, nint lParam)
    {
        try
        {
            if (nCode == 0)
            {
                var hookStruct = (KbHookStruct)(Marshal.PtrToStructure(lParam, typeof(KbHookStruct))
                                                ?? throw new Exception("lParam cast to KBHookStruct returned null."));
                // Low-level events carry no repeat count, so each event counts as one.
                int repeatCount = 1;
                bool extended = hookStruct.Extended;
                bool altDown = hookStruct.AltDown;
                // Release is used as wasDown, since the low-level struct does not carry the
                // previous key state.
                bool wasDown = hookStruct.KeyBeingReleased;
                bool goingDown = !hookStruct.KeyBeingReleased;
                int virtualKey = hookStruct.VirtualKeyCode;
                if (_activeUi is not null)
                {
                    if (_activeUi.OnKeyPress(virtualKey, repeatCount, extended, altDown, wasDown, goingDown) != 0)
                    {
                        return new IntPtr(1);
                    }
                }
                else
                {
                    Common11.LogManager.GetLogger().Error("KeyboardLL Hook called with _activeUI == null. This shouldn't happen.");
                }
            }
        }
        catch (Exception ex)
        {
            ex.Dismiss("Exception in KeyboardHookManager.KeyboardHookProcLL: " + ex.Message);
        }

        return CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam);
    }

    /// <summary>Unmanaged WH_KEYBOARD_LL hook callback; forwards through <see cref="_activeUi"/> via <see cref="Instance"/>.</summary>
    private static nint KeyboardHookProcLL(int nCode, nint wParam, nint lParam)
    {
        var instance = Instance;
        return instance is null ? CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam) : instance.HandleKeyboardHookLL(nCode, wParam, lParam);
    }

    private class HookInfo
    {
        public uint ThreadId;
        public nint HookHandle;
    }
}
