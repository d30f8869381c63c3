namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Interpolation methods: Quad and Sin.
    /// </summary>
    public enum Interpolation { Quad, Sin };

    /// <summary>
    /// Backed by int with WND_NONE = 0, so a zero or default value means no window is applied.
    /// </summary>
    public enum WindowType : int
    {
        /// <summary>
        /// No Window.
        /// </summary>
        WND_NONE = 0,
        /// <summary>
        /// Blackman Window.
        /// </summary>
        WND_BLACKMAN,
        /// <summary>
        /// Hamming Window.
        /// </summary>
        WND_HAMMING,
        /// <summary>
        /// Hanning Window.
        /// </summary>
        WND_HANNING
    }

    /// <summary>
    ///  Possible values for <see cref="IPreferences.KeyboardHooking" />
    /// </summary>
    public enum KeyboardHookMode
    {
        /// <summary>
        /// Don't hook, return keyboard message to default window procedure
        /// </summary>
        Disabled,

        /// <summary>
        /// Normal local keyboard hooking.  Key presses received even when Lt is not active
        /// as long as some other Laser Tracker app has focus.
        /// </summary>
        Local,

        /// <summary>
        /// Low volatility hooking.  Try to hook global message in order to get
        /// messages in other processes (depends on window's privilege level 
        /// and user policy)
        /// </summary>
        Global
    }
}
