/*
 * Declares read-only focus stage state: integer focus limits and position, an optional range gated
 * by UseRange, laser type, and stall and homing flags.
 */
namespace AlbeNex.LR.Comm
{
    using System;

    using AlbeNex.LR.Core;

    /// <summary>
    /// Interface for Focus stage info.
    /// </summary>
    internal interface ITxnClrFocusStage : ITxn
    {
        int MinFocus { get; }

        int MaxFocus { get; }

        int CurrentFocus { get; }

        bool UseRange { get; }

        double Range { get; }

        LaserType LaserType { get; }

        bool FocusStalled { get; }

        bool IsHomed { get; }
    }
}
