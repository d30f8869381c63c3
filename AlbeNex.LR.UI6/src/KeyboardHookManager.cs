using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// The one owner of the Windows keyboard hooks of this process. A global KeyboardHook gets a
    /// low-level (system-wide) hook, a local one a thread keyboard hook on each of its UI threads.
    /// Keys go to the active UI's hook (the last one made active, else the last enabled one);
    /// a non-zero answer from its OnKeyPress swallows the key.
    /// </summary>
    internal class KeyboardHookManager
    {
        private const int WH_KEYBOARD = 2;
        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct KBDLLHOOKSTRUCT
        {
            public uint vkCode;
            public uint scanCode;
            public uint flags;
            public uint time;
            public IntPtr dwExtraInfo;
        }

        private static readonly object s_lock = new object();
        private static KeyboardHookManager s_instance;

        private readonly object _lock = new object();
        private readonly List<KeyboardHook> _enabled = new List<KeyboardHook>();
        private readonly Dictionary<uint, IntPtr> _localHooks = new Dictionary<uint, IntPtr>();
        private readonly Dictionary<uint, int> _localUse = new Dictionary<uint, int>();
        private IntPtr _globalHook = IntPtr.Zero;
        private int _globalUse;
        private KeyboardHookClr _active;
        // kept referenced while native code holds them
        private readonly HookProc _localProc;
        private readonly HookProc _globalProc;

        private KeyboardHookManager()
        {
            _localProc = LocalHookProc;
            _globalProc = GlobalHookProc;
        }

        public static KeyboardHookManager Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                    {
                        s_instance = new KeyboardHookManager();
                    }
                    return s_instance;
                }
            }
        }

        /// <summary>
        /// The hook whose UI receives the keys.
        /// </summary>
        public KeyboardHookClr ActiveClrUI
        {
            get
            {
                lock (_lock)
                {
                    return _active;
                }
            }
            set
            {
                lock (_lock)
                {
                    _active = value;
                }
            }
        }

        /// <summary>
        /// Starts (enable) or stops the Windows hooks a KeyboardHook needs.
        /// </summary>
        public void Hook(KeyboardHook hook, bool enable)
        {
            lock (_lock)
            {
                if (enable)
                {
                    if (_enabled.Contains(hook))
                    {
                        return;
                    }
                    _enabled.Add(hook);
                    if (hook.Global)
                    {
                        if (_globalUse++ == 0)
                        {
                            _globalHook = SetWindowsHookEx(WH_KEYBOARD_LL, _globalProc, Marshal.GetHINSTANCE(typeof(KeyboardHookManager).Module), 0);
                        }
                    }
                    else
                    {
                        foreach (uint id in hook.LocalUIThreadIDs)
                        {
                            AddLocalHook(id);
                        }
                    }
                }
                else
                {
                    if (!_enabled.Remove(hook))
                    {
                        return;
                    }
                    if (hook.Global)
                    {
                        if (--_globalUse == 0 && _globalHook != IntPtr.Zero)
                        {
                            UnhookWindowsHookEx(_globalHook);
                            _globalHook = IntPtr.Zero;
                        }
                    }
                    else
                    {
                        foreach (uint id in hook.LocalUIThreadIDs)
                        {
                            RemoveHook(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hooks the keyboard input of one UI thread (counted: each AddLocalHook needs a RemoveHook).
        /// </summary>
        public void AddLocalHook(uint threadId)
        {
            lock (_lock)
            {
                int use;
                _localUse.TryGetValue(threadId, out use);
                _localUse[threadId] = use + 1;
                if (use == 0)
                {
                    _localHooks[threadId] = SetWindowsHookEx(WH_KEYBOARD, _localProc, IntPtr.Zero, threadId);
                }
            }
        }

        public void RemoveHook(uint threadId)
        {
            lock (_lock)
            {
                int use;
                if (!_localUse.TryGetValue(threadId, out use))
                {
                    return;
                }
                if (use > 1)
                {
                    _localUse[threadId] = use - 1;
                    return;
                }
                _localUse.Remove(threadId);
                IntPtr h;
                if (_localHooks.TryGetValue(threadId, out h))
                {
                    _localHooks.Remove(threadId);
                    if (h != IntPtr.Zero)
                    {
                        UnhookWindowsHookEx(h);
                    }
                }
            }
        }

        /// <summary>
        /// Forgets a UI's hook: it is disabled and no longer the active one.
        /// </summary>
        public void UnRegister(KeyboardHookClr hook)
        {
            lock (_lock)
            {
                if (_active == hook)
                {
                    _active = null;
                }
            }
            hook.Enabled = false;
        }

        private KeyboardHook Target()
        {
            lock (_lock)
            {
                if (_active != null && _enabled.Contains(_active))
                {
                    return _active;
                }
                return _enabled.Count > 0 ? _enabled[_enabled.Count - 1] : null;
            }
        }

        // WH_KEYBOARD: wParam is the key, lParam the keystroke flags (repeat count in bits 0-15,
        // extended key bit 24, ALT bit 29, previous state bit 30, transition bit 31).
        private IntPtr LocalHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                KeyboardHook target = Target();
                if (target != null)
                {
                    long flags = lParam.ToInt64();
                    int ret = target.OnKeyPress((Keys)wParam.ToInt32(), (int)(flags & 0xFFFF),
                        (flags & (1 << 24)) != 0, (flags & (1 << 29)) != 0, (flags & (1 << 30)) != 0, (flags & (1L << 31)) == 0);
                    if (ret != 0)
                    {
                        return new IntPtr(ret);
                    }
                }
            }
            return CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam);
        }

        // WH_KEYBOARD_LL: wParam is the message, lParam a KBDLLHOOKSTRUCT.
        private IntPtr GlobalHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            if (nCode >= 0)
            {
                KeyboardHook target = Target();
                if (target != null)
                {
                    var info = (KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(KBDLLHOOKSTRUCT));
                    int msg = wParam.ToInt32();
                    bool down = msg == WM_KEYDOWN || msg == WM_SYSKEYDOWN;
                    int ret = target.OnKeyPress((Keys)info.vkCode, 1, (info.flags & 0x01) != 0, (info.flags & 0x20) != 0, false, down);
                    if (ret != 0)
                    {
                        return new IntPtr(ret);
                    }
                }
            }
            return CallNextHookEx(IntPtr.Zero, nCode, wParam, lParam);
        }
    }
}
