/*
 * Maps telemetry entry types to CLR element types and byte sizes, and back from a CLR type to an
 * entry type. The builder uses FromType and ElementSize to write headers; the parser uses
 * ElementSize for element counts and DataType to check reads.
 */
using System.Buffers.Binary;

namespace AlbeNex.LR.Comm11.Messaging;

static class TelemetryEntryDataTypeHelper
{
    /// <summary>
    /// Both UInt8 and Bool map to byte, so the map is not one-to-one and reverse lookups by type
    /// can match either.
    /// </summary>
    private static readonly Dictionary<TelemetryEntryDataType, Type> TelemetryEntryDataTypeToType = new()
    {
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt8, typeof(byte) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int8, typeof(sbyte) },
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt16, typeof(UInt16) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int16, typeof(Int16) },
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt32, typeof(UInt32) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int32, typeof(Int32) },
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt64, typeof(UInt64) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int64, typeof(Int64) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Float32, typeof(float) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Float64, typeof(double) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Bool, typeof(byte) },
    };

    /// <summary>
    /// Bool has a type entry but no size entry, so ElementSize throws KeyNotFoundException for
    /// Bool.
    /// </summary>
    private static readonly Dictionary<TelemetryEntryDataType, int> TelemetryEntryDataTypeToSize = new()
    {
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt8, sizeof(byte) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int8, sizeof(sbyte) },
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt16, sizeof(UInt16) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int16, sizeof(Int16) },
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt32, sizeof(UInt32) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int32, sizeof(Int32) },
        { TelemetryEntryDataType.TelemetryEntryDataType_UInt64, sizeof(UInt64) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Int64, sizeof(Int64) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Float32, sizeof(float) },
        { TelemetryEntryDataType.TelemetryEntryDataType_Float64, sizeof(double) },
    };

    /// <summary>
    /// The indexer throws KeyNotFoundException for any enum value without an entry.
    /// </summary>
    public static Type DataType(this TelemetryEntryDataType dataType)
        => TelemetryEntryDataTypeToType[dataType];

    public static int ElementSize(this TelemetryEntryDataType dataType)
        => TelemetryEntryDataTypeToSize[dataType];

    /// <summary>
    /// Scans the map linearly and returns the first entry whose type matches exactly; an unmapped
    /// type such as bool or char ends in ArgumentException.
    /// </summary>
    public static TelemetryEntryDataType FromType(Type type)
    {
        foreach (var kvp in TelemetryEntryDataTypeToType.Where(kvp => kvp.Value == type))
        {
            return kvp.Key;
        }
        throw new ArgumentException("Type not compatible with telemetry data");
    }
}
