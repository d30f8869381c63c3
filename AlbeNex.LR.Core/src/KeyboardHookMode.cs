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
        Global,

        // Spellings the other parts use for these values: each name names one of the values
        // above (Program, the gen-6 default, hooks keys while the program is active: Local).
        Program = Local,
        NoHook = Disabled,
    }
}
