/*
 * Gives indexed access to a packed array of point records in a span. Each record is PointSize
 * bytes: a beam part of BeamSize bytes followed by one peak part. Angles and range are converted
 * between raw counts and doubles by the Angle and Range helpers, and the setters write the
 * converted counts back in place. Every multi-byte field is little-endian.
 */
using System.Buffers.Binary;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Comm11.Messaging;

ref struct PointCloudData
{

    public static readonly int PeakSize = 16;
    public static readonly int NumPeaks = 1;

    public static readonly int BeamSize = 16;
    public static readonly int NumBeams = 1;

    /// <summary>
    /// 1 * (16 + 1 * 16) = 32 bytes per point: beam bytes 0-15, peak bytes 16-31.
    /// </summary>
    public static readonly int PointSize = NumBeams * (BeamSize + NumPeaks * PeakSize);
    public PointCloudData(Span<byte> buffer)
    {
        Buffer = buffer;
    }

    public Span<byte> Buffer { get; set; }

    /// <summary>
    /// Integer division drops a partial trailing record; a 100-byte buffer holds 3 points.
    /// </summary>
    public int NumberOfPoints => Buffer.Length / PointSize;

    /// <summary>
    /// Azimuth is a signed count at beam bytes 0-3, converted to radians for the Az axis; elevation
    /// follows at bytes 4-7.
    /// </summary>
    public double Azimuth(int index) => Angle.CntToRad(Axis.Az, BinaryPrimitives.ReadInt32LittleEndian(Buffer.Slice(index * PointSize, 4)));
    public void SetAzimuth(int index, double az)
    {
        Int32 cnt = Angle.RadToCnt(Axis.Az, az);
        BinaryPrimitives.WriteInt32LittleEndian(Buffer.Slice(index * PointSize, 4), cnt);
    }

    public double Elevation(int index) => Angle.CntToRad(Axis.El, BinaryPrimitives.ReadInt32LittleEndian(Buffer.Slice(index * PointSize + 4, 4)));
    public void SetElevation(int index, double el)
    {
        Int32 cnt = Angle.RadToCnt(Axis.El, el);
        BinaryPrimitives.WriteInt32LittleEndian(Buffer.Slice(index * PointSize + 4, 4), cnt);
    }

    public double PeakWidth(int index) => Buffer[index * PointSize + 8] * 244140.0;

    /// <summary>
    /// Takes the flags byte at peak offset 9 (record byte 25) and drops its two low bits, which
    /// hold IsValid and IsDynamic, leaving the upper six bits.
    /// </summary>
    public byte BellerioRfuPeakBits(int index) => (byte)(Buffer[index * PointSize + BeamSize + 9] >> 2);

    public uint BellerioRfuPeakData1(int index) => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + 10, 4));
    public uint BellerioRfuPeakData2(int index) => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + 11, 4));
    public uint BellerioRfuPeakData3(int index) => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + 12, 4));
    public uint BellerioRfuPeakData4(int index) => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + 13, 4));
    public uint BellerioRfuPeakData5(int index) => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + 14, 4));
    public uint BellerioRfuPeakData6(int index) => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + 15, 4));
    
    /// <summary>
    /// Signed 16-bit value at record bytes 9-10, just after the single peak-width byte at 8.
    /// </summary>
    public short ScanLineIndex(int index) => BinaryPrimitives.ReadInt16LittleEndian(Buffer.Slice(index * PointSize + 9, 2));

    /// <summary>
    /// Only bit 0 of record byte 11 is tested, so the other bits of that byte do not affect the
    /// result.
    /// </summary>
    public bool IsUpSweep(int index) => (Buffer[index * PointSize + 11] & 0x01) != 0;

    public uint BellerioRfuBeamData1(int index) => BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + 12, 4));
    /// <summary>
    /// Range is an unsigned fixed-point value in the first four bytes of the peak part (record
    /// bytes 16-19).
    /// </summary>
    public double Range(int index) => Geom11.Range.FixedToRg(BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(index * PointSize + BeamSize, 4)));
    public void SetRange(int index, double range)
    {
        // The range is passed to the fixed-point conversion as a double, keeping its fraction.
        UInt32 cnt = Geom11.Range.RgToFixed(range);
        BinaryPrimitives.WriteUInt32LittleEndian(Buffer.Slice(index * PointSize + BeamSize, 4), cnt);
    }

    /// <summary>
    /// Only the first two bytes of the slice are read as a signed value and divided by 256; a raw
    /// value of 512 gives 2.0 and -128 gives -0.5.
    /// </summary>
    public double Velocity(int index) => BinaryPrimitives.ReadInt16LittleEndian(Buffer.Slice(index * PointSize + BeamSize + 4, 4)) / 256.0;

    public byte Intensity(int index) => Buffer[index * PointSize + BeamSize + 6];

    public byte Snr(int index) => Buffer[index * PointSize + BeamSize + 7];

    public byte GetConfidence(int index) => Buffer[index * PointSize + BeamSize + 8];

    /// <summary>
    /// IsValid and IsDynamic share the flags byte at record byte 25, using bits 0 and 1.
    /// </summary>
    public bool IsValid(int index) => (Buffer[index * PointSize + BeamSize + 9] & 0x01) != 0;

    public bool IsDynamic(int index) => (Buffer[index * PointSize + BeamSize + 9] & 0x02) != 0;
}
