using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels
{
    internal partial class ElapsedTimeViewModel : ObservableObject, INavigationAware
    {
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ElapsedTimeStr))]
        private TimeSpan _elapsedTime;

        /// <summary>
        /// This is set only by Start and Stop and guards both, so repeated calls do nothing.
        /// </summary>
        public bool Running { get; private set; }

        public string ElapsedTimeStr
        {
            get
            {
                var t = ElapsedTime;
                // Days are shown only above one full day. Below that, the hours field alone is not
                // enough, because it wraps at 24.
                if (t > TimeSpan.FromDays(1))
                {
                    return $"{t.Days}d {t.Hours:D2}h {t.Minutes:D2}m {t.Seconds:D2}s";
                }

                if (t > TimeSpan.FromHours(1))
                {
                    return $"{t.Hours:D2}h {t.Minutes:D2}m {t.Seconds:D2}s";
                }

                // Under an hour only minutes and seconds are shown, for example 75 seconds gives
                // "01m 15s".
                return $"{t.Minutes:D2}m {t.Seconds:D2}s";
            }
        }

        private TimeSpan _previous = TimeSpan.Zero;
        private DateTime _startTime = DateTime.Now;

        private readonly DispatcherTimer _timer;

        public ElapsedTimeViewModel()
        {
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            _timer.Tick += Timer_Tick;

            ElapsedTime = TimeSpan.Zero;
        }

        /// <summary> Call to start the timer. Does nothing if timer is already running. </summary>
        public void Start()
        {
            if (Running) return;

            _startTime = DateTime.Now;
            Running = true;
            _timer.Start();
        }

        /// <summary>
        /// Stops the timer. Can later restart the time with <see cref="Start"/>, but in that case,
        /// time will pickup where it was stopped. Does nothing if timer was not previously running.
        /// </summary>
        public void Stop()
        {
            if (!Running) return;

            // Time from this running stretch is banked, so a later Start continues from the total
            // instead of from zero.
            _previous += (DateTime.Now - _startTime);
            _timer.Stop();
            Running = false;
        }

        /// <summary>
        /// Sets the elapsed time to zero.
        /// </summary>
        public void Reset()
        {
            // The start time is reset too, so a reset while running counts from now instead of
            // jumping back to the old start.
            _previous = TimeSpan.Zero;
            _startTime = DateTime.Now;
            ElapsedTime = TimeSpan.Zero;
        }

        private void Timer_Tick(object? sender, object e)
        {
            // The value is worked out from wall-clock time, not by adding one second per tick, so
            // late or missed ticks don't cause drift.
            ElapsedTime = _previous + (DateTime.Now - _startTime);
        }

        public void OnNavigatedTo(object parameter)
        {
            if (Running) _timer.Start();
        }

        public void OnNavigatedFrom()
        {
            // This stops the ticks without clearing Running or banking time. OnNavigatedTo then
            // restarts them, because Running is still true.
            _timer.Stop();
        }
    }
}
