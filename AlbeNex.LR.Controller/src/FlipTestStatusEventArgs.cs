namespace AlbeNex.LR.Controller
{
    using AlbeNex.LR.Comm;
    using System;

    /// <summary>
    /// An EventArgs extension to hold an IFlipTestResults object.
    /// </summary>
    internal class FlipTestStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Constructs a new FlipTestStatusEventArgs instance.
        /// </summary>
        /// <param name="results">
        /// The flip test results
        /// </param>
        public FlipTestStatusEventArgs(IFlipTestResults results)
        {
            // Results are stored as given; null is not rejected.
            Results = results;
        }

        /// <summary>
        /// Gets the IFlipTestResults.
        /// </summary>
        public IFlipTestResults Results { get; }
    }
}
