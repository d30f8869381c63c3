namespace AlbeNex.LR.API
{
    /// <summary>
    /// Stores event data related to the menu-constrained focus limits of the LaserTracker.
    /// </summary>
    public class LRFocusLimitsEventArgs : LREventArgs
    {
        /// <summary>
        /// Returns the minimum distance value in the result.
        /// </summary>
        public double Minimum { get; private set; }

        /// <summary>
        /// Returns the maximum distance value in the result.
        /// </summary>
        public double Maximum { get; private set; }

        /// <summary>
        /// Internal constructor used to build from Core.
        /// </summary>
        internal LRFocusLimitsEventArgs(double min, double max, int id, bool success, LRError error)
            : base(id, success, error)
        {
            // Both bounds are stored as received; nothing here checks that the minimum is not
            // greater than the maximum.
            Minimum = min;
            Maximum = max;
        }
    }
}
