/*
 * Holds the list of status messages bound to the UI, along with flags for which buttons are shown.
 * The dispatcher queue is taken from the thread that builds the instance. When there is one, Add
 * and Clear pass their change to that queue through TryRunOrEnqueue, so callers on other threads
 * don't touch the bound collection directly. If it was built on a thread without a dispatcher, the
 * queue is null and changes are made in place. The two log-file commands do nothing here and are
 * virtual so a derived type can supply them.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using System.Collections.ObjectModel;
using AlbeNex.LR.UI11.Utils;

namespace AlbeNex.LR.UI11.ViewModels
{
    internal partial class StatusMessageControlViewModel : ObservableObject
    {
        private readonly DispatcherQueue _dispatcherQueue;

        public StatusMessageControlViewModel()
        {
            // Returns null on a thread that has no dispatcher queue, which is why both Add and
            // Clear check for null.
            _dispatcherQueue = DispatcherQueue.GetForCurrentThread();
        }

        public ObservableCollection<IStatusMessage> Messages { get; } = new();

        [ObservableProperty]
        private bool _showLogFileButtons;

        [ObservableProperty]
        private bool _showAutoscrollButton = true;

        public void Clear()
        {
            if (_dispatcherQueue != null)
            {
                _dispatcherQueue.TryRunOrEnqueue(() => Messages.Clear());
            }
            else
            {
                Messages.Clear();
            }
        }

        public void Add(IStatusMessage msg)
        {
            if (_dispatcherQueue != null)
            {
                _dispatcherQueue.TryRunOrEnqueue(() => Messages.Add(msg));
            }
            else
            {
                Messages.Add(msg);
            }
        }

        [RelayCommand] public virtual void OnNewLogFile() {}

        [RelayCommand] public virtual void OnOpenLogFile() {}
    }
}
