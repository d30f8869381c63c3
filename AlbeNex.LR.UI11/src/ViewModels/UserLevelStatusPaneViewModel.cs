using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Input;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Controls.Primitives;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Controls;
using AlbeNex.LR.UI11.Utils;
using System.Collections.Generic;
using Windows.System;
using Windows.UI.Core;
using DispatcherQueue = Microsoft.UI.Dispatching.DispatcherQueue;

namespace AlbeNex.LR.UI11.ViewModels
{
    /// <summary>
    /// Status bar pane that displays the current <see cref="UserLevel"/> and allows
    /// switching via a dropdown menu.
    /// </summary>
    public sealed class UserLevelStatusPaneViewModel : ObservableObject, IStatusBarPaneViewModel
    {
        /// <summary>
        /// Segoe Fluent Icons glyph for the lock icon (U+E748).
        /// </summary>
        private const string LockGlyph = "\uE748";

        /// <summary>
        /// Dispatcher captured at construction time so that
        /// <see cref="OnUserLevelChanged"/> can raise property-change notifications
        /// on the UI thread.
        /// </summary>
        private readonly DispatcherQueue _dispatcherQueue;

        /// <summary>
        /// Cached <see cref="MenuFlyout"/> instance. Created lazily on first access
        /// of <see cref="FlyoutContent"/> and reused for the lifetime of the pane.
        /// </summary>
        private MenuFlyout? _menuFlyout;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserLevelStatusPaneViewModel"/> class.
        /// Captures the current dispatcher (expected to be the UI thread) and subscribes
        /// to <see cref="Context.OnUserLevelChanged"/>.
        /// </summary>
        public UserLevelStatusPaneViewModel()
        {
            // GetForCurrentThread returns null off a UI thread, so constructing this pane
            // elsewhere leaves change notifications silently dropped by the null check in
            // OnUserLevelChanged.
            _dispatcherQueue = DispatcherQueue.GetForCurrentThread();
            // The static Context keeps this instance reachable through the handler until Dispose
            // unsubscribes it.
            Context.Instance.OnUserLevelChanged += OnUserLevelChanged;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            Context.Instance.OnUserLevelChanged -= OnUserLevelChanged;
        }

        /// <inheritdoc/>
        public string Glyph => LockGlyph;

        /// <summary>
        /// Returns the text to display on the pane (the user-level name, or null
        /// when the user level is <see cref="UserLevel.None"/>).
        /// </summary>
        public string? Text => Context.Instance.CurrentUserLevel != UserLevel.None
            ? Context.Instance.CurrentUserLevel.ToString()
            : null;

        /// <inheritdoc/>
        public object ToolTipContent => $"User Level: {Context.Instance.CurrentUserLevel}";

        /// <inheritdoc/>
        public InfoBarSeverity Severity => Context.Instance.CurrentUserLevel != UserLevel.None
            ? InfoBarSeverity.Warning
            : InfoBarSeverity.Informational;

        /// <summary>
        /// Lazily creates the user-level <see cref="MenuFlyout"/>. The menu items are
        /// rebuilt every time the flyout opens (see the <c>Opening</c> handler) so
        /// their checked state always reflects the current <see cref="UserLevel"/>.
        /// </summary>
        private MenuFlyout Menu
        {
            get
            {
                if (_menuFlyout == null)
                {
                    _menuFlyout = new MenuFlyout();
                    // Rebuilding on Opening rather than once lets the Control and Alt state at the
                    // moment of opening decide which levels appear.
                    _menuFlyout.Opening += (_, _) => RefreshMenuItems(_menuFlyout);
                }
                return _menuFlyout;
            }
        }

        /// <inheritdoc/>
        public FlyoutBase FlyoutContent => Menu;

        /// <inheritdoc/>
        public FlyoutBase? ContextFlyoutContent => Menu;

        /// <summary>
        /// Populates <paramref name="menu"/> with a single-check list of levels:
        /// <list type="bullet">
        /// <item><description>
        /// <see cref="UserLevel.None"/> and <see cref="UserLevel.Service"/> are always offered.
        /// </description></item>
        /// <item><description>
        /// <see cref="UserLevel.Production"/> is offered when the user holds
        /// Control <i>or</i> is currently at Administrator or Developer level.
        /// </description></item>
        /// <item><description>
        /// <see cref="UserLevel.Developer"/> is offered when the user holds
        /// <b>both</b> Control and Alt <i>or</i> is currently at Developer level.
        /// </description></item>
        /// </list>
        /// </summary>
        private static void RefreshMenuItems(MenuFlyout menu)
        {
            UserLevel current = Context.Instance.CurrentUserLevel;
            bool controlDown = IsKeyDown(VirtualKey.Control);
            bool altDown = IsKeyDown(VirtualKey.Menu);

            List<UserLevel> target = new List<UserLevel> { UserLevel.None, UserLevel.Service };
            // Once at Administrator or Developer, the entry stays visible without the modifier so
            // the current level is always shown checked.
            bool adminUnlocked = controlDown
                || current is UserLevel.Production or UserLevel.Developer;
            if (adminUnlocked)
            {
                target.Add(UserLevel.Production);
            }
            // The non-short-circuit & is equivalent here; both flags are already computed plain
            // bools.
            if ((controlDown & altDown) || current == UserLevel.Developer)
            {
                target.Add(UserLevel.Developer);
            }

            // Clearing first keeps the list free of duplicates; old items are dropped with their
            // Click handlers, and the new items each get a fresh subscription.
            menu.Items.Clear();
            foreach (UserLevel level in target)
            {
                var item = new ToggleMenuFlyoutItem
                {
                    Text = level.ToString(),
                    Tag = level,
                    IsChecked = level == current
                };
                item.Click += OnLevelItemClick;
                menu.Items.Add(item);
            }
        }

        /// <summary>
        /// Returns whether the specified virtual key is currently held down on the calling thread.
        /// </summary>
        private static bool IsKeyDown(VirtualKey key)
        {
            // The state is read for the current thread, so it is only meaningful when the Opening
            // handler runs on the UI thread.
            return (InputKeyboardSource.GetKeyStateForCurrentThread(key) & CoreVirtualKeyStates.Down) == CoreVirtualKeyStates.Down;
        }

        /// <summary>
        /// Handles clicks on user-level menu items: lower levels are applied directly;
        /// higher levels prompt for the corresponding password via
        /// <see cref="UserLevelPasswordDialog"/>, which sets the <see cref="UserLevel"/>
        /// on successful verification.
        /// </summary>
        private static async void OnLevelItemClick(object sender, RoutedEventArgs e)
        {
            // Items without a UserLevel tag are ignored rather than throwing.
            if (sender is not ToggleMenuFlyoutItem item || item.Tag is not UserLevel selectedLevel)
            {
                return;
            }

            UserLevel currentLevel = Context.Instance.CurrentUserLevel;
            if (selectedLevel == currentLevel)
            {
                return;
            }

            // This relies on the enum's numeric order matching privilege order: a smaller value
            // means a lower level.
            if (selectedLevel < currentLevel)
            {
                // Downgrading requires no password.
                Context.Instance.SetUserLevel(selectedLevel, null);
                return;
            }

            // The dialog needs the item's XamlRoot to be shown in the right window; it sets the
            // level itself on success, so nothing is applied here after it closes.
            var dialog = new UserLevelPasswordDialog(selectedLevel)
            {
                XamlRoot = item.XamlRoot,
            };
            await dialog.ShowAsync();
        }

        /// <summary>
        /// Re-raises property changes onto the UI thread, regardless of which thread
        /// <see cref="Context.OnUserLevelChanged"/> was raised on.
        /// </summary>
        private void OnUserLevelChanged(object source, ValueChangedEventArgs<UserLevel> args)
        {
            if (_dispatcherQueue == null)
            {
                return;
            }

            // TryRunOrEnqueue runs inline when already on the UI thread, otherwise queues; all
            // three properties derive from CurrentUserLevel and must refresh together.
            _dispatcherQueue.TryRunOrEnqueue(() =>
            {
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(ToolTipContent));
                OnPropertyChanged(nameof(Severity));
            });
        }
    }
}
