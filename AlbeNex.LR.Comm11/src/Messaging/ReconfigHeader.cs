/*
 * Reads and writes a reconfig message header in place in a caller-supplied span, with no copy: the
 * request id at bytes 0-7, the two type bytes at 8 and 9, and the data size at 12-15, with
 * multi-byte fields little-endian.
 */
using System.Buffers.Binary;

namespace AlbeNex.LR.Comm11.Messaging;

/// <summary>
/// Reconfig header, 16 bytes; bytes 10 and 11 are not read.
/// </summary>
ref struct ReconfigHeader
{
    public static readonly int Size = 16;

    /// <summary>
    /// The span is not length-checked here; any accessor whose slice runs past the end of a shorter
    /// span throws.
    /// </summary>
    public ReconfigHeader(Span<byte> buffer)
    {
        Buffer = buffer;
    }

    public Span<byte> Buffer { get; set; }

    public UInt64 RequestId
    {
        get => BinaryPrimitives.ReadUInt64LittleEndian(Buffer.Slice(0, 8));
        set => BinaryPrimitives.WriteUInt64LittleEndian(Buffer.Slice(0, 8), value);
    }

    /// <summary>
    /// Single-byte enums; values above 255 are truncated when written.
    /// </summary>
    public ReconfigMessageType MessageType
    {
        get => (ReconfigMessageType)(Buffer[8]);
        set => Buffer[8] = (byte)value;
    }

    public ReconfigEncodingType EncodingType
    {
        get => (ReconfigEncodingType)(Buffer[9]);
        set => Buffer[9] = (byte)value;
    }

    public UInt32 DataSize
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(12, 4));
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(12, 4), value);
    }
}
