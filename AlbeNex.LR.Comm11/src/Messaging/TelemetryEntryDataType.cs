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

        // The names TelemetryEntryDataTypeHelper uses for the same codes.
        TelemetryEntryDataType_UInt8 = UByte,
        TelemetryEntryDataType_Int8 = SByte,
        TelemetryEntryDataType_UInt16 = UInt16,
        TelemetryEntryDataType_Int16 = Int16,
        TelemetryEntryDataType_UInt32 = UInt32,
        TelemetryEntryDataType_Int32 = Int32,
        TelemetryEntryDataType_UInt64 = UInt64,
        TelemetryEntryDataType_Int64 = Int64,
        TelemetryEntryDataType_Float32 = Single,
        TelemetryEntryDataType_Float64 = Double,
        TelemetryEntryDataType_Bool = 11, //!< 8 bit boolean.
    }
}
