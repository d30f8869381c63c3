using System;

namespace Simulator
{
    /// <summary>
    /// A Data class that changes a value after a time delay.
    /// </summary>
    /// <typeparam name="T">Value Type</typeparam>
    internal abstract class TimeDelayValue<T>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initialValue">Initial value</param>
        /// <param name="delay">Time delay used for changing the value</param>
        public TimeDelayValue(T initialValue, TimeSpan delay)
        {
            // Start and target begin equal, so Value reads as the initial value until the first
            // assignment, whatever the delay.
            _end = _start = initialValue;
            _delay = delay;
            _startTime = DateTime.Now;
        }

        /// <summary>
        /// Current value
        /// </summary>
        /// <remarks>
        /// Setting the value makes this the new target value
        /// </remarks>
        public T Value
        {
            get
            {
                // The result is computed on every read from the clock, so two reads a moment apart
                // can differ while a transition runs.
                return Interpolate(PercentComplete);
            }
            set
            {
                // Captures the value reached so far before retargeting, so a change mid-transition
                // continues from the current point instead of jumping back to the old start.
                _start = Value;
                _end = value;
                _startTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Gets a value indicating the percent complete of the current target value.
        /// Takes the time elapsed since the start to
        /// determine the percent complete of the total delay
        /// <para>
        /// 0.0 = just started.
        /// </para>
        /// <para>
        /// 1.0 = target value reached.
        /// </para>
        /// </summary>
        public virtual double PercentComplete
        {
            get
            {
                TimeSpan timeSinceStart = DateTime.Now - _startTime;
                // Ticks ratio of elapsed time to the delay, e.g. 1.5 s into a 3 s delay gives 0.5.
                // A zero delay divides by zero, giving infinity or NaN rather than throwing.
                double progress = timeSinceStart.Ticks / (double)_delay.Ticks;
                // Clamped to 0..1, so Value holds at the target once the delay has passed and
                // never runs beyond it.
                progress = Math.Min(progress, 1.0);
                // Also guards against negative progress if the system clock steps backwards.
                progress = Math.Max(0.0, progress);
                return progress;
            }
        }

        /// <summary>
        /// Implicity convert to the contained value.
        /// </summary>
        /// <param name="v"></param>
        public static implicit operator T(TimeDelayValue<T> v) { return v.Value; }

        /// <summary>
        /// Value when interpolation started
        /// </summary>
        protected T _start;
        /// <summary>
        /// Target value
        /// </summary>
        protected T _end;
        /// <summary>
        /// Duration of interpolation
        /// </summary>
        protected TimeSpan _delay;
        /// <summary>
        /// When interpolation started
        /// </summary>
        protected DateTime _startTime;

        /// <summary>
        /// Derived classes need to define how they interpolte their values.
        /// Argument percentComplete describes how the value should be interpolated, from zero to one, by the derived class;
        /// it stands for how much "time" has passed during the delay. 
        /// </summary>
        protected abstract T Interpolate(double percentComplete);
    }

    /// <summary>
    /// Time delay value that interpolates linearly.
    /// </summary>
    internal class TimeDelayValueLinearDouble : TimeDelayValue<double>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="initialValue">Start value.</param>
        /// <param name="delay">How long it takes to transition to the target value</param>
        public TimeDelayValueLinearDouble(double initialValue, TimeSpan delay) :
            base(initialValue, delay)
        {
        }

        /// <summary>
        /// Linear interpolation
        /// </summary>
        /// <param name="percentComplete">Percent complete between start and end values.</param>
        /// <returns></returns>
        protected override double Interpolate(double percentComplete)
        {
            // Linear blend, e.g. start 10, end 20, 0.25 complete gives 12.5.
            return (_end - _start) * percentComplete + _start;
        }
    }
}
