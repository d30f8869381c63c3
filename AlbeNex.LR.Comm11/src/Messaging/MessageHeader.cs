/*
 * Reads and writes a fixed message header in place over a span owned by the caller, with no copy
 * and no length check.
 */
using System.Buffers.Binary;

namespace AlbeNex.LR.Comm11.Messaging;

ref struct MessageHeader
{
    /// <summary>
    /// The span must hold at least Size bytes; reading or writing a field past its end throws.
    /// </summary>
    public MessageHeader(Span<byte> buffer)
    {
        Buffer = buffer;
    }

    /// <summary>
    /// 1+1+2+4+8+8 = 24 bytes, matching the field offsets 0, 1, 2-3, 4-7, 8-15 and 16-23.
    /// </summary>
    public static readonly int Size = 1 + 1 + 2 + 4 + 8 + 8;

    public Span<byte> Buffer { get; set; }

    public byte Version
    {
        readonly get => Buffer[0];
        set => Buffer[0] = value;
    }

    public StreamType StreamType
    {
        readonly get => (StreamType)Buffer[1];
        set => Buffer[1] = (byte)value;
    }

    public UInt16 SequenceId
    {
        readonly get => BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(2, 2));
        set => BinaryPrimitives.WriteUInt16LittleEndian(Buffer.Slice(2, 2), value);
    }

    public UInt32 MessageLength
    {
        readonly get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(4, 4));
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(4, 4), value);
    }

    public UInt64 AcquisitionTime
    {
        readonly get => BinaryPrimitives.ReadUInt64LittleEndian(Buffer.Slice(8, 8));
        set => BinaryPrimitives.WriteUInt64LittleEndian(Buffer.Slice(8, 8), value);
    }

    public UInt64 PublishTime
    {
        readonly get => BinaryPrimitives.ReadUInt64LittleEndian(Buffer.Slice(16, 8));
        set => BinaryPrimitives.WriteUInt64LittleEndian(Buffer.Slice(16, 8), value);
    }
}
