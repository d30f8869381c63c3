/*
 * Keeps a list of status messages scrolled to its newest entry while autoscroll is on, and copies
 * every message to the clipboard as comma-separated lines. The autoscroll toggle sets the flag
 * that the items-changed handler checks, and both Ctrl+C and the copy button reach the same copy
 * routine.
 */
using System.Linq;
using AlbeNex.LR.UI11.ViewModels;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Input;

namespace AlbeNex.LR.UI11.Controls
{
    public sealed partial class StatusMessagesControl
    {
        /// <summary>
        /// The cast throws if DataContext holds an object of another type.
        /// </summary>
        internal StatusMessageControlViewModel ViewModel => (StatusMessageControlViewModel)DataContext;

        private bool _autoscrollEnabled = true;

        public StatusMessagesControl()
        {
            InitializeComponent();
            LogListBox.Items.VectorChanged += OnItemsChanged;
            // Passing true for handledEventsToo lets key releases that the list has already
            // handled still reach OnKeyUp.
            AddHandler(KeyUpEvent, new KeyEventHandler(OnKeyUp), true);
        }

        private void OnItemsChanged(Windows.Foundation.Collections.IObservableVector<object> sender, Windows.Foundation.Collections.IVectorChangedEventArgs @event)
        {
            if (!_autoscrollEnabled)
            {
                return;
            }
            // This guards Last(), which would throw on an empty list, for example after it is
            // cleared.
            if (LogListBox.Items.Count > 0)
            {
                LogListBox.ScrollIntoView(LogListBox.Items.Last());
            }
        }

        private void OnAutoscrollClicked(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so a null or indeterminate state counts as off.
            _autoscrollEnabled = ButtonAutoscroll.IsChecked == true;
        }

        private void OnKeyUp(object sender, KeyRoutedEventArgs e)
        {
            // ctrl+c is overwritten and converted to a new text sequence for some reason
            if (e.Key == Windows.System.VirtualKey.C && IsKeyDown(Windows.System.VirtualKey.Control))
            {
                CopyAll();
            }
        }

        private static bool IsKeyDown(Windows.System.VirtualKey key)
        {
            return Microsoft.UI.Input.InputKeyboardSource
                .GetKeyStateForCurrentThread(key)
                .HasFlag(Windows.UI.Core.CoreVirtualKeyStates.Down);
        }

        private void CopyAllClick(object sender, RoutedEventArgs e)
        {
            CopyAll();
        }

        private void CopyAll()
        {
            // Each message becomes "time,level,text\n", and with no messages the clipboard
            // receives an empty string.
            var messages = string.Concat(ViewModel
                .Messages
                .Select(m => $"{m.DisplayTime},{m.Level},{m.DisplayMessage}\n"));

            var content = new Windows.ApplicationModel.DataTransfer.DataPackage();
            content.SetText(messages);
            Windows.ApplicationModel.DataTransfer.Clipboard.SetContent(content);
        }
    }
}
