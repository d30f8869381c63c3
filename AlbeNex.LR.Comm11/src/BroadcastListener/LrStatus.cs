/*
 * Bit flags for a device's status; Available is zero, so it holds only when no bit is set, and
 * GenerationMask selects the six Clr model bits.
 */
using System;

namespace AlbeNex.LR.Comm11.BroadcastListener;

[Flags]
internal enum LrStatus : int
{
    Available = 0,
    Unavailable = (1 << 0),
    Emulator = (1 << 1),
    Clr100 = (1 << 2),
    Clr200 = (1 << 3),
    Clr250 = (1 << 4),
    Clr300 = (1 << 5),
    Clr400 = (1 << 6),
    Clr500 = (1 << 7),
    Proxy = (1 << 9),
    Undefined = (1 << 10),
    Initializing = (1 << 11),
    WarmingUp = (1 << 12),

    GenerationMask = Clr100 | Clr200 | Clr250 | Clr300 | Clr400 | Clr500
}
