/*
 * Mirrors a live list of broadcasting hosts as a bindable collection for the UI.
 * LrOnlineHostsListViewModel fills itself from the supplied list, then listens through a weak
 * event for added, removed and updated hosts. It applies each change on the dispatcher queue
 * captured at construction. Each LrOnlineHostViewModel wraps one LrBroadcastInfo and derives every
 * displayed string, colour and flag from its status bits, so swapping the info with Merge
 * refreshes them all. Added hosts are kept ordered by generation with a stable insertion sort.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.WinUI.Helpers;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.BroadcastListener;

namespace AlbeNex.LR.UI11.ViewModels
{
    /// <summary>
    /// Observable wrapper for a single LrBroadcastInfo so individual items can notify myself of Prop changes.
    /// </summary>
    public class LrOnlineHostViewModel: ObservableObject
    {
        private LrBroadcastInfo _info;

        internal LrOnlineHostViewModel(LrBroadcastInfo info)
        {
            _info = info;
        }

        internal void Merge(LrBroadcastInfo info)
        {
            // Every derived property reads _info on each get, so all of them are announced after
            // the swap.
            _info = info;
            OnPropertyChanged(nameof(HostName));
            OnPropertyChanged(nameof(IpAddress));
            OnPropertyChanged(nameof(LrTypeStr));
            OnPropertyChanged(nameof(IsAvailable));
            OnPropertyChanged(nameof(IsAvailableStr));
            OnPropertyChanged(nameof(IsInitializing));
            OnPropertyChanged(nameof(IsWarmingUp));
            OnPropertyChanged(nameof(StatusStr));
            OnPropertyChanged(nameof(CanConnectTo));
            OnPropertyChanged(nameof(StatusColor));
        }

        public string HostName => _info.HostName;
        public string IpAddress => _info.IpAddress;
        
        public string LrTypeStr
        {
            get
            {
                var status = _info.Status;
                // The first matching flag wins in this order, so Clr250 is tested before Clr200; a
                // status with none of these flags yields an empty string.
                var result = status switch
                {
                    _ when status.HasFlag(LrStatus.Clr100) => "Mv100",
                    _ when status.HasFlag(LrStatus.Clr250) => "Mv250",
                    _ when status.HasFlag(LrStatus.Clr200) => "Mv200",
                    _ when status.HasFlag(LrStatus.Clr300) => "Mv300",
                    _ when status.HasFlag(LrStatus.Clr400) => "APDIS",
                    _ when status.HasFlag(LrStatus.Clr500) => "MV5X",
                    _ when status.HasFlag(LrStatus.Undefined) => "???",
                    _ => string.Empty,
                };

                // Appended whatever matched above, so an emulator with no type flag yields ",
                // Emulator".
                if (_info.Status.HasFlag(LrStatus.Emulator))
                    result += ", Emulator";
                return result;
            }
        }

        public bool IsAvailable => !_info.Status.HasFlag(LrStatus.Unavailable);

        public string IsAvailableStr => IsAvailable ? "Available" : string.Empty;

        public bool IsInitializing => _info.Status.HasFlag(LrStatus.Initializing);

        public bool IsWarmingUp => _info.Status.HasFlag(LrStatus.WarmingUp);

        public string StatusStr
        {
            get
            {
                if (IsInitializing)
                    return "Initializing";

                // Initializing has already returned above; an unavailable host that is warming up
                // reads "In Use, Warming Up".
                string result = IsAvailable ? "Available" : "In Use";
                if (IsWarmingUp)
                    result += ", Warming Up";
                return result;
            }
        }

        public SolidColorBrush StatusColor
        {
            get
            {
                // Checks run in priority order: a host without the Clr500 bit is grey whatever its
                // state; among the rest, initializing beats warming up, which beats unavailable.
                if (!_info.Status.HasFlag(LrStatus.Clr500))
                    return new SolidColorBrush(Colors.DarkGray);
                if (IsInitializing)
                    return new SolidColorBrush(Colors.Gold);
                if (IsWarmingUp)
                    return new SolidColorBrush(Colors.Orange);
                if (!IsAvailable)
                    return new SolidColorBrush(Colors.Red);
                return new SolidColorBrush(Colors.Green);
            }
        }

        /// <summary>
        /// Warming up does not block a connection; only hosts with the Clr500 bit that are
        /// available and not initializing qualify.
        /// </summary>
        public bool CanConnectTo => _info.Status.HasFlag(LrStatus.Clr500) && IsAvailable && !IsInitializing;

        public static int GenerationCompare(LrOnlineHostViewModel a, LrOnlineHostViewModel b)
        {
            var genA = a._info.Status & (LrStatus.Clr100 | LrStatus.Clr250 | LrStatus.Clr200 | LrStatus.Clr300 | LrStatus.Clr400 | LrStatus.Clr500);
            var genB = b._info.Status & (LrStatus.Clr100 | LrStatus.Clr250 | LrStatus.Clr200 | LrStatus.Clr300 | LrStatus.Clr400 | LrStatus.Clr500);
            // The masks drop Emulator, availability and other bits. Returning -1 when a has the
            // larger masked value puts larger generation values first, and equal values are left
            // to the sort's stability.
            if (genA > genB)
                return -1;
            if (genA < genB)
                return 1;
            return 0;
        }
    }

    /// <summary>
    /// Listener for LrBroadcastListenerThread
    /// </summary>
    public class LrOnlineHostsListViewModel: ObservableCollection<LrOnlineHostViewModel>
    {
        private readonly LrBroadcastInfoList _onlineLrs;
        private readonly DispatcherQueue _dispatcherQueue;

        public event EventHandler? ItemUpdated;

        /// <summary>
        /// ViewModel 
        /// </summary>
        /// <param name="onlineLrs">The controller-side list of masters found and last transmitting to us.</param>
        internal LrOnlineHostsListViewModel(LrBroadcastInfoList onlineLrs)
        {
            // Captures the constructing thread's queue; every event-driven change is marshalled to
            // it, so the list should be created on the UI thread.
            _dispatcherQueue = DispatcherQueue.GetForCurrentThread();
            _onlineLrs = onlineLrs;
            Reset();
            // The source holds only a weak reference to this collection. The static lambda gets
            // the instance as a parameter instead of capturing this, so the subscription does not
            // keep the view model alive.
            var weakEventInstance = new WeakEventListener<LrOnlineHostsListViewModel, object, LrBroadcastInfoEventArgs>(this)
            {
                OnEventAction = static (instance, source, args) => instance.OnLrInfoChanged(instance, source, args)
            };
            Context.Instance.LrBroadcastInfoListener.OnlineLrs.LrBroadcastInfoChanged += weakEventInstance.OnEvent;
        }

        /// <summary>
        /// The weak event pattern requires a handler that takes the instance as a parameter.
        /// </summary>
        private void OnLrInfoChanged(LrOnlineHostsListViewModel instance, object? source, LrBroadcastInfoEventArgs args)
        {
            if (instance != this) 
                return;

            // Events may arrive on another thread; the switch runs later on the captured queue,
            // and the TryEnqueue result is not checked.
            _dispatcherQueue.TryEnqueue(() =>
            {
                switch (args.Reason)
                {
                    case LrBroadcastInfoEventArgs.Action.Added:
                        // Inserted at the front before sorting; because the sort is stable, a new
                        // host stays ahead of existing hosts of the same generation.
                        Insert(0, new LrOnlineHostViewModel(args.Info));
                        SortStable(LrOnlineHostViewModel.GenerationCompare);
                        break;
                    case LrBroadcastInfoEventArgs.Action.Removed:
                        // Hosts are matched by IP address; a removal for an unknown address is
                        // ignored.
                        LrOnlineHostViewModel client = this.FirstOrDefault(i => i.IpAddress == args.Info.IpAddress);
                        if (client != null)
                            Remove(client);
                        break;
                    case LrBroadcastInfoEventArgs.Action.Updated:
                        // The update is not propagated to the listbox unless it is removed and reinserted.
                        LrOnlineHostViewModel host = this.FirstOrDefault(i => i.IpAddress == args.Info.IpAddress);
                        // Merge raises property changes on the existing item without moving it;
                        // ItemUpdated below is raised even when no host matched.
                        host?.Merge(args.Info);

                        // The caller needs to be informed so that alternative mechanisms can be used.
                        ItemUpdated?.Invoke(this, EventArgs.Empty);
                        break;
                }
            });
        }

        /// <summary>
        /// Repopulates the ObservableCollection from the provider.
        /// </summary>
        public void Reset()
        {
            // Clearing first makes repeated calls rebuild rather than append; items keep the
            // provider's order and are not sorted here.
            Clear();
            foreach (var onlineLr in _onlineLrs.CurrentList())
            {
                var item = new LrOnlineHostViewModel(onlineLr);
                Add(item);
            }
        }

        /// <summary>
        /// Insertion sort is stable, and a list of probably less than 10 items is small 'n'
        /// </summary>
        public void SortStable(Comparison<LrOnlineHostViewModel> comparison)
        {
            int n = Count;
            for (int i = 1; i < n; ++i)
            {
                var key = this[i];
                int j = i - 1;
                // Shifts earlier items right while they compare greater than key, then places key
                // in the gap, so equal items never pass each other. Example with GenerationCompare
                // on [low, high]: at i=1, compare(low, high)=1, so low moves to index 1, j becomes
                // -1 and high lands at 0. Each indexer assignment raises a Replace change.
                while (j >= 0 && comparison(this[j], key) > 0)
                {
                    this[j + 1] = this[j];
                    --j;
                }
                this[j + 1] = key;
            }
        }
    }
}
