using System;

namespace Vort.Framework
{
    /// <summary>
    /// Used to store game loop timing information.
    /// Allows multiple subsystems to share timing data.
    /// </summary>
    public class AppTime
    {
        public AppTime() { }

        public AppTime(TimeSpan totalTime, TimeSpan elapsedTime)
        {
            Total = totalTime;
            Elapsed = elapsedTime;
        }

        /// <summary>
        /// Internal, so only code in this assembly sets the timing; every part holding this
        /// instance sees the new Total and Elapsed.
        /// </summary>
        internal void Update(TimeSpan totalTime, TimeSpan elapsedTime)
        {
            Total = totalTime;
            Elapsed = elapsedTime;
        }

        /// <summary>
        /// Gets the amount of elapsed game time since the last update.
        /// </summary>
        public TimeSpan Elapsed { get; private set; }

        /// <summary>
        /// Gets the amount of game time since the game was started.
        /// </summary>
        public TimeSpan Total { get; private set; }
    }
}
