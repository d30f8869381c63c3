/*
 * Views a 40-byte point cloud sub-header in place, reading and writing little-endian fields at
 * fixed offsets. Byte 28 packs range mode, beam count and peak count, and bytes 29-30 pack an
 * 11-bit range scale and a flag. These packed fields lie inside the 32-bit Metadata word at bytes
 * 28-31, so they edit the same bytes as Metadata. Their setters read the byte, clear only their
 * own bits and OR in the new value, so neighbouring fields are kept.
 */
using System.Buffers.Binary;

namespace AlbeNex.LR.Comm11.Messaging;

ref struct PointCloudSubHeader
{

    public PointCloudSubHeader(Span<byte> buffer)
    {
        Buffer = buffer;
    }

    /// <summary>
    /// Fields reach byte 35 (FocusStage at 32-35); bytes 36-39 are not accessed by any property
    /// here.
    /// </summary>
    public static readonly int Size = 40;

    public Span<byte> Buffer { get; set; }

    /// <summary>
    /// The setters can be marked readonly because they write through the span, not to a field of
    /// the struct itself.
    /// </summary>
    public readonly byte Version
    {
        get => Buffer[0];
        set => Buffer[0] = value;
    }

    public readonly byte Platform
    {
        get => Buffer[1];
        set => Buffer[1] = value;
    }

    public readonly UInt16 NsPerIndex
    {
        get => BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(2, 2));
        set => BinaryPrimitives.WriteUInt16LittleEndian(Buffer.Slice(2, 2), value);
    }

    public readonly UInt64 Timestamp
    {
        get => BinaryPrimitives.ReadUInt64LittleEndian(Buffer.Slice(4, 8));
        set => BinaryPrimitives.WriteUInt64LittleEndian(Buffer.Slice(4, 8), value);
    }

    public readonly Int32 FrameSyncIndex
    {
        get => BinaryPrimitives.ReadInt32LittleEndian(Buffer.Slice(12, 4));
        set => BinaryPrimitives.WriteInt32LittleEndian(Buffer.Slice(12, 4), value);
    }

    public readonly UInt32 Period
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(16, 4));
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(16, 4), value);
    }

    public readonly UInt32 NumberOfEntries
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(20, 4));
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(20, 4), value);
    }

    public readonly UInt32 Capacity
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(24, 4));
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(24, 4), value);
    }

    /// <summary>
    /// Writing Metadata replaces all of bytes 28-31, which also sets RangeMode, NumberOfBeams,
    /// NumberOfPeaks, RangeScale and ScanPathFlag at once.
    /// </summary>
    public readonly UInt32 Metadata
    {
        get => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(28, 4));
        set => BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(28, 4), value);
    }

    /// <summary>
    /// Bits 0-2 of byte 28, so the value must be 0-7; the setter ORs it in without masking.
    /// </summary>
    public readonly RangeMode RangeMode
    {
        get => (RangeMode)((byte)(Buffer[28] & 0b0000_0111));
        set => Buffer[28] = (byte)((Buffer[28] & (~0b0000_0111)) | (byte)value);
    }

    /// <summary>
    /// Bits 3-5 of byte 28, range 0-7; setting 2 stores 0b0001_0000 and keeps the other bits.
    /// </summary>
    public readonly byte NumberOfBeams
    {
        get => (byte)((Buffer[28] & 0b0011_1000) >> 3);
        set => Buffer[28] = (byte)((Buffer[28] & (~0b0011_1000)) | (byte)(value << 3));
    }

    /// <summary>
    /// Bits 6-7 of byte 28, range 0-3; the shifted value is cut to a byte, so setting 5 (320)
    /// stores 64 and reads back as 1.
    /// </summary>
    public readonly byte NumberOfPeaks
    {
        get => (byte)((Buffer[28] & 0b1100_0000) >> 6);
        set => Buffer[28] = (byte)((Buffer[28] & (~0b1100_0000)) | (byte)(value << 6));
    }

    public readonly UInt16 RangeScale
    {
        // Spans bytes 29-30 and keeps 11 bits, 0 to 2047; the write keeps the upper five bits of
        // byte 30.
        get => (UInt16)(BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(29, 2)) & 0x7ff);
        set => BinaryPrimitives.WriteUInt16LittleEndian(Buffer.Slice(29, 2), (UInt16)((BinaryPrimitives.ReadUInt16LittleEndian(Buffer.Slice(29, 2)) & ~0x7ff) | (value & 0x7ff)));
    }

    public readonly bool ScanPathFlag
    {
        get => (Buffer[30] & 0b0000_1000) != 0;
        // Bit 3 of byte 30, the first bit above the RangeScale bits.
        set => Buffer[30] = value ? (byte)(Buffer[30] | 0b0000_1000) : (byte)(Buffer[30] & ~0b0000_1000);
    }

    public Int32 FocusStage
    {
        get => BinaryPrimitives.ReadInt32LittleEndian(Buffer.Slice(32, 4));
        set => BinaryPrimitives.WriteInt32LittleEndian(Buffer.Slice(32, 4), value);
    }
}
