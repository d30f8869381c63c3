namespace AlbeNex.LR.Core
{
    /// <summary>
    /// Stored through IPreferences.KeyboardHooking. Disabled is the zero value, so it is the
    /// default for an unset field.
    /// </summary>
    internal enum KeyboardHookMode
    {
        Disabled,
        /// <summary>
        /// HTML Controls
        /// </summary>
        Local,
        /// <summary>
        /// LR Window
        /// </summary>
        Global
    }
}
