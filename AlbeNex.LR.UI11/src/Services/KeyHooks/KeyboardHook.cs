using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.UI11.Services.KeyHooks;

/// <summary>Base class for keyboard hook consumers; hooks are installed through <see cref="KeyboardHookManager"/>.</summary>
/// <remarks>
/// Subclasses override <see cref="OnKeyPress"/> to handle key events.
/// </remarks>
public class KeyboardHook : IDisposable
{
    [DllImport("kernel32.dll")]
    private static extern uint GetCurrentThreadId();

    private bool _enabled;
    private bool _globalHook;
    private readonly KeyboardHookManager _kbHookManager;
    private readonly object _lock = new();
    private readonly List<uint> _localUnmanagedThreadIds = new();

    public KeyboardHook(bool @global)
    {
        _enabled = false;
        _globalHook = @global;

        // Throws when the host or manager is not set up, so a hook cannot be built before the host
        // exists.
        _kbHookManager = Lib.Host?.Services.GetService<KeyboardHookManager>()
                         ?? throw new Exception("Improper initialization.").Log();

        // Defer hook registration to Enabled setter (from the CLR thread that owns consuming UI).
        var threadId = GetCurrentThreadId();
        // The constructing thread is registered, so the hook must be created on the UI thread it
        // should watch.
        AddLocalUiThreadId(threadId);
    }

    public bool Enabled
    {
        get { lock (_lock) { return _enabled; } }
        set
        {
            lock (_lock)
            {
                if (_enabled == value)
                {
                    return;
                }

                // The manager runs before _enabled flips, and it checks ui.Enabled, so it still
                // sees the old state.
                _kbHookManager.Hook(this, value);
                _enabled = value;
            }
        }
    }

    public bool Global
    {
        get { lock (_lock) { return _globalHook; } }
        set
        {
            lock (_lock)
            {
                if (_globalHook == value)
                {
                    return;
                }

                // Enabled re-enters _lock; this works because C# monitors are reentrant on the
                // same thread.
                var wasEnabled = Enabled;

                if (Enabled)
                {
                    Enabled = false;
                }

                // Change mode.
                _globalHook = value;

                // Re-enabling after the mode switch makes the manager install hooks for the new
                // mode.
                if (wasEnabled)
                {
                    // Activate hook in new mode.
                    Enabled = true;
                }
            }
        }
    }

    /// <summary>Snapshot of local UI thread IDs registered for hooking. Returns a copy.</summary>
    public uint[] LocalUiThreadIDs
    {
        get { lock (_lock) { return _localUnmanagedThreadIds.ToArray(); } }
    }

    /// <summary>Supports CLR UI threads, which don't use message queues to trigger callbacks.</summary>
    public void AddLocalUiThreadId(uint id)
    {
        lock (_lock)
        {
            // An enabled local hook receives the new thread immediately; otherwise it is hooked on
            // the next enable.
            if (Enabled && !Global)
            {
                _kbHookManager.AddLocalHook(id);
            }

            // Duplicate ids are not filtered, so adding a thread twice can install two hooks for
            // it.
            _localUnmanagedThreadIds.Add(id);
            Common11.LogManager.GetLogger().Debug($"Added thread id {id} to local keyboard hooks (now have {_localUnmanagedThreadIds.Count} thread(s) hooked)");
        }
    }

    /// <summary>
    /// Virtual callback invoked when a key is pressed.
    /// Default implementation returns 0 (pass-through); subclasses override.
    /// Subclasses may toggle Enabled and adjust the Global property.
    /// </summary>
    public virtual int OnKeyPress(int key, int nRepeat, bool bExtendedKey, bool bAltDown, bool bWasDown, bool bGoingDown) => 0;

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private bool _disposed;

    protected virtual void Dispose(bool disposing)
    {
        // The finalizer path does nothing, since no unmanaged state is held here directly.
        if (!disposing || _disposed)
        {
            return;
        }

        lock (_lock)
        {
            if (_disposed)
            {
                return;
            }

            // Unhooks before marking disposed so the manager still sees Enabled as true and
            // removes the hooks.
            if (_enabled)
            {
                _kbHookManager.Hook(this, false);
                _enabled = false;
            }

            _disposed = true;
        }
    }
}
