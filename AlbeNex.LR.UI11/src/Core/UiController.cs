/*
 * Owns the UI's keyboard hook and keeps its mode in step with the application settings. The
 * constructor reads the saved mode, turns Global into Local, subscribes to setting changes and
 * creates a hook without enabling it. Each change to the "Keyboard Shortcut Mode" entry is parsed
 * and passed to SetKeyboardHookMode, which either disables the current hook or replaces it with a
 * fresh, enabled one. Dispose disables and releases whichever hook instance is current at that
 * moment.
 */
using System;
using System.Linq;

using Microsoft.UI.Composition.SystemBackdrops;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;

using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.UI11.Services.KeyHooks;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.UI11.Helpers;

namespace AlbeNex.LR.UI11.Core
{
    internal class UiController : IDisposable
    {

        private readonly ILog _logger;

        private KeyboardHookMode _currentKeyboardHookMode;

        private KeyboardHookClr _keyboardHook;
        /// <summary>
        /// Returns the current instance, which SetKeyboardHookMode replaces on every switch to
        /// Local, so a reference read earlier can point at a disposed hook.
        /// </summary>
        public KeyboardHook KeyboardHook => _keyboardHook;

        private bool _disposed;

        public UiController()
        {
            _logger = LogManager.GetLogger();

            Context.Instance.ApplicationSettings.ConfigEntryChanged += ApplicationSettingsOnConfigEntryChanged;

            _currentKeyboardHookMode = Context.Instance.ApplicationSettings.UserPreferences.KeyboardHookMode;
            if (_currentKeyboardHookMode == KeyboardHookMode.Global)
            {
                _logger.Warn("Global keyboard hooks are not supported. Falling back to Local.");
                _currentKeyboardHookMode = KeyboardHookMode.Local;
            }
            _keyboardHook = new KeyboardHookClr(false);
        }

        private void ApplicationSettingsOnConfigEntryChanged(object? sender, ConfigEntryChangedEventArgs e)
        {
            // A substring match, so any setting path containing this text triggers the handler.
            if (!e.Path.Contains("Keyboard Shortcut Mode")) return;

            // If the sender is not an IConfigRoot, the value is null, the parse fails and only a
            // warning is logged.
            if (!Enum.TryParse((sender as IConfigRoot)?.GetValue<string>(e.Path), out KeyboardHookMode newHookMode))
                _logger.Warn("Couldn't parse KeyboardHookMode from " + e.Path + " in ApplicationSettings");
            else
            {
                if (newHookMode == KeyboardHookMode.Global)
                {
                    _logger.Warn("Global keyboard hooks are not supported. Falling back to Local.");
                    newHookMode = KeyboardHookMode.Local;
                }
                SetKeyboardHookMode(newHookMode);
            }
        }

        /// <summary>
        /// Passing null rereads the mode from the user preferences, so a plain call reapplies the
        /// saved setting.
        /// </summary>
        public void SetKeyboardHookMode(KeyboardHookMode? newHookMode = null)
        {
            newHookMode ??= Context.Instance.ApplicationSettings.UserPreferences.KeyboardHookMode;

            if (newHookMode == KeyboardHookMode.Global)
            {
                _logger.Warn("Global keyboard hooks are not supported. Falling back to Local.");
                newHookMode = KeyboardHookMode.Local;
            }

            if (newHookMode != null)
                switch (newHookMode)
                {
                    case KeyboardHookMode.Disabled:
                        // The instance is kept rather than disposed, so Dispose and a later switch
                        // to Local still act on it.
                        _keyboardHook.Disable();
                        _logger.Info("KeyboardHooks disabled.");
                        break;
                    case KeyboardHookMode.Local:
                        // Local always tears down and rebuilds the hook, even when it is already
                        // Local and enabled.
                        _keyboardHook.Disable();
                        _keyboardHook.Dispose();
                        _keyboardHook = new KeyboardHookClr(false);
                        _keyboardHook.Enable();
                        _keyboardHook.Enabled = true;
                        _logger.Info("Local KeyboardHooks enabled.");
                        break;
                    default:
                        // Throwing here leaves _currentKeyboardHookMode at its previous value.
                        throw new Exception("KeyboardHookMode only supports Disabled and Local states.");
                }

            _currentKeyboardHookMode = newHookMode ?? throw new Exception("Impossible");
        }

        public void Dispose()
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                _logger.Info($"Dispose()");

                _keyboardHook.Disable();
                _keyboardHook.Dispose();

                _disposed = true;
            }
        }
    }
}
