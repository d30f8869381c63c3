/*
 * Byte-valued codes for message types, range modes and transport protocol; RangeMode numbers
 * Normal, Long, Ultra and ImprovedResolution from 0 to 3.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AlbeNex.LR.Comm11.Utils;

namespace AlbeNex.LR.Comm11.Messaging;

#pragma warning disable CS1591
#region basic enums
internal enum MessageType : Byte
{
    RequestNoReturn = 0x01,
    TpRequestNoReturn = 0x21,
}

internal enum RangeMode : byte
{
    Normal = 0x00,
    Long = 0x01,
    Ultra = 0x02,
    ImprovedResolution = 0x03,
}

internal enum Protocol : byte
{
    Reserved = 0x01,
    Tcp = 0x02,
}
#endregion
