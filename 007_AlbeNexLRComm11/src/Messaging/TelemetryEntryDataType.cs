using AlbeNex.LR.Comm11.Messaging;
using System;

#pragma warning disable CS1591 // disable warnings about lack of XML comments

namespace AlbeNex.LR.Comm11.Messaging
{
    /// <summary>
    /// Byte codes for telemetry value types; the sizes given in the member comments determine how a
    /// value is read.
    /// </summary>
    internal enum TelemetryEntryDataType : Byte
    {
        UByte   =    0, //!< 8 bit unsigned integer.
        SByte   =    1, //!< 8 bit signed integer.
        UInt16  =    2, //!< 16 bit unsigned integer.
        Int16   =    3, //!< 16 bit signed integer.
        UInt32  =    4, //!< 32 bit unsigned integer.
        Int32   =    5, //!< 32 bit signed integer.
        UInt64  =    6, //!< 64 bit unsigned integer.
        Int64   =    7, //!< 64 bit signed integer.
        Single  =    8, //!< 32 bit floating point number.
        Double  =    9, //!< 64 point floating-point number.
        Ascii   =   10, //!< Array of ASCII characters.
    }
}
