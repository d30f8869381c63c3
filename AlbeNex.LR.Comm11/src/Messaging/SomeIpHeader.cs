/*
 * Views a 20-byte SOME/IP-style header over a span, with every field read and written in place and
 * in little-endian order.
 */
using System.Buffers.Binary;

namespace AlbeNex.LR.Comm11.Messaging;

ref struct SomeIpHeader
{
    /// <summary>
    /// 2+2+4+2+2+1+1+1+1+4 = 20 bytes, from ServiceId at offset 0 to TpHeader at 16-19.
    /// </summary>
    public static readonly int Size = 20;

    /// <summary>
    /// Constant service id value for setting or comparing ServiceId; nothing here checks it.
    /// </summary>
    public static readonly UInt16 PrireriaServiceId = 0xaefa;

    public SomeIpHeader(Span<byte> buffer)
    {
        Buffer = buffer;
    }

    public Span<byte> Buffer { get; set; }

    public UInt16 ServiceId
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(0, 2));
        set => BinaryPrimitives.WriteUInt16LittleEndian(Buffer.Slice(0, 2), value);
    }

    /// <summary>
    /// Stored as 16 bits here, while MessageHeader keeps StreamType in a single byte; the cast
    /// allows values that are not named enum members.
    /// </summary>
    public StreamType StreamType
    {
        get => (StreamType)BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(2, 2));
        set => BinaryPrimitives.WriteUInt16LittleEndian(Buffer.Slice(2, 2), (UInt16)value);
    }

    public UInt32 MessageLength
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(4, 4));
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(4, 4), value);
    }

    public ClientId ClientId
    {
        get => (ClientId)BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(8, 2));
        set => BinaryPrimitives.WriteUInt16LittleEndian(Buffer.Slice(8, 2), (UInt16)value);
    }

    public UInt16 SequenceId
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(10, 2));
        set => BinaryPrimitives.WriteUInt16LittleEndian(Buffer.Slice(10, 2), value);
    }

    public Protocol Protocol
    {
        get => (Protocol)(Buffer[12]);
        set => Buffer[12] = (byte)value;
    }

    public byte InterfaceVersion
    {
        get => Buffer[13];
        set => Buffer[13] = value;
    }

    public MessageType MessageType
    {
        get => (MessageType)Buffer[14];
        set => Buffer[14] = (byte)value;
    }

    public byte ReturnCode
    {
        get => Buffer[15];
        set => Buffer[15] = value;
    }

    public UInt32 TpHeader
    {
        // The open slice starts at offset 16, and only its first four bytes are used, so the span
        // must be at least 20 bytes long.
        get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer[16..]);
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer[16..], value);
    }
}
