using System;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Marked Flags, but there is no zero member, so a default value matches no named style.
    /// </summary>
    [Flags]
    public enum StoplightLEDStyle
    {
        Stoplight = 1, // Red/Yellow/Green
        SingleLight = 2,
        Round = SingleLight,
    }

    public enum StoplightLEDState
    {
        None = 0x0,
        Red = 0x1,
        Yellow = 0x2,
        /// <summary>
        /// Values are distinct bits, so states can be OR-ed together; None (0) means no light is
        /// on.
        /// </summary>
        Green = 0x4,

        // The focus constants form's names: off, ready (red: nothing to add), measuring, success.
        Off = None,
        Ready = Red,
        Measuring = Yellow,
        Success = Green
    }
}
