/*
 * Bit flags combined with bitwise OR; each member uses its own single bit, so combinations stay
 * distinct.
 */
using System;

namespace Simulator6
{
    [Flags]
    internal enum VLOModes
    {
        STACK1_FROM_SIG1 = 0x00000001,
        STACK2_FROM_SIG2 = 0x00000020,
        STACKV1_FROM_REF = 0x00000400,
        STACKV2_FROM_REF = 0x00004000,
        CalculateVLO = 0x00010000,
        DoAlternateLO = 0x00040000,
        CalculateAltVLO = 0x00020000,
    }
}
