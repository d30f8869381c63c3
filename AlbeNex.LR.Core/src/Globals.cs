namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Specifies the type of Laser in CLR being referenced such as IR Laser or Red 3125 laser
    /// </summary>
    public enum LaserType
    {
        /// <summary>
        /// Laser Frequency mixing
        /// </summary>
        IR,
        /// <summary>
        /// Laser Tracker / Interferometer
        /// </summary>
        Red
    }

    /// <summary>
    /// Ordered from least to most privileged (Normal 0, Advanced 1, Service 2), so the values can
    /// be compared numerically.
    /// </summary>
    public enum UserLevel
    {
        /// <summary>
        /// Normal user
        /// </summary>
        Normal,
        /// <summary>
        /// Advanced user
        /// </summary>
        Advanced,
        /// <summary>
        /// Service user
        /// </summary>
        Service
    }
}
