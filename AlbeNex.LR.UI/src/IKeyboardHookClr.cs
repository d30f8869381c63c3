using System;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// The keyboard hook a ClrUI hands out: remote-control keys steer the beam, switch focus and
    /// open dialogs for the UI that is active.
    /// </summary>
    internal interface IKeyboardHookClr
    {
        event EventHandler<KeyboardClrEventArgs> OnKeyboardEvent;

        IClrController Controller { get; }

        IClrUI UI { get; }

        /// <summary>
        /// Which groups of keys the hook acts on.
        /// </summary>
        KeyboardHookFlags HookMask { get; set; }

        bool Enabled { get; set; }

        bool Global { get; set; }

        /// <summary>
        /// Makes this hook's UI the one keys go to.
        /// </summary>
        void SetAsActiveUI();

        /// <summary>
        /// Stops sending keys to this hook's UI.
        /// </summary>
        void RemoveUI();
    }

    /// <summary>
    /// Groups of keys a keyboard hook acts on (same values as the SDK's KeyboardHookFlags).
    /// </summary>
    [Flags]
    internal enum KeyboardHookFlags
    {
        None = 0,
        BeamSteering = 0x02,
        ActiveFocus = 0x04,
        AutoFocus = 0x08,
        VersionInfo = 0x10,
        All = 0x1F,

        // Spellings the gen-6 keyboard hook (AlbeNex.LR.UI6's KeyboardHookClr) uses.
        MoveIncrement = BeamSteering,
        Focus = ActiveFocus,
        About = VersionInfo
    }

    /// <summary>
    /// What a hooked key asked for.
    /// </summary>
    internal enum KeyboardAction
    {
        MoveIncrement,
        FocusTtl,
        FocusEto,
        AutoFocus,
        About,
        ShowAboutBox,
        AngleMeasurements,
        LdaActiveSpot,
        LdaActiveVector
    }

    /// <summary>
    /// A hooked key's action; a beam move carries its azimuth/elevation (or range/elevation)
    /// increments.
    /// </summary>
    internal class KeyboardClrEventArgs : EventArgs
    {
        public KeyboardAction Action;
        public double AzIncrement;
        public double ElIncrement;

        public KeyboardClrEventArgs(KeyboardAction action)
        {
            Action = action;
        }

        public KeyboardClrEventArgs(double deltaAz, double deltaEl)
        {
            Action = KeyboardAction.MoveIncrement;
            AzIncrement = deltaAz;
            ElIncrement = deltaEl;
        }
    }
}
