/*
 * Combinable bit flags; every member is a distinct power of two, so values can be ORed together
 * and tested individually.
 */
using System;

namespace Simulator6
{
    [Flags]
    internal enum VLOModes
    {
        STACK1_FROM_SIG1 = 1,
        STACK2_FROM_SIG2 = 32,
        STACKV1_FROM_REF = 1024,
        STACKV2_FROM_REF = 16384,
        CalculateVLO = 65536,
        DoAlternateLO = 262144,
        CalculateAltVLO = 131072
    }
}
