namespace AlbeNex.LR.API
{
    /// <summary>
    /// Event data related to environmental sensors from the LaserTracker
    /// </summary>
    public class LREnvironmentEventArgs : LREventArgs
    {
        /// <summary>
        /// Accesses the environment data of the event.
        /// </summary>
        public LREnvironmentData EnvironmentData { get; private set; }

        /// <summary>
        /// Internal constructor, building from core
        /// </summary>
        internal LREnvironmentEventArgs(LREnvironmentData envData, int id, bool success, LRError error)
            : base(id, success, error)
        {
            // The reference is stored as given; a null value is passed through and no copy is
            // taken.
            EnvironmentData = envData;
        }
    }
}
