using System.Buffers.Binary;

namespace AlbeNex.LR.Comm11.Messaging;

/// <summary>
/// View over a health buffer: an 8-byte little-endian count followed by 4-byte codes.
/// </summary>
ref struct HealthData
{
    const int HeaderSize = 8; // Number of health codes represented as UInt64
    const int EntrySize = 4; // Size of stored health codes (UInt32)
    /// <summary>
    /// Masks off the top bit; the low 31 bits are the code and bit 31 is what IsError tests.
    /// </summary>
    const UInt32 SeverityMask = int.MaxValue;

    /// <summary>
    /// Data buffer containing value of PRIRERIA's health data.
    /// </summary>
    public Span<byte> Buffer { get; set; }

    /// <summary>
    /// Count of health codes stored in current health data object.
    /// </summary>
    public int Count => (int)BinaryPrimitives.ReadUInt64LittleEndian(Buffer[0..8]);

    /// <summary>
    /// Health code stored at index.
    /// </summary>
    /// <param name="index">Index to retrieve</param>
    /// <returns>Health code value</returns>
    public UInt32 HealthCode(int index) => SeverityMask & BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(HeaderSize + index * EntrySize, EntrySize));

 	/// <summary>
    /// Health code stored at index.
    /// </summary>
    /// <param name="index">Index to retrieve</param>
    /// <returns>Health code value</returns>
    public UInt32 this[int index] => HealthCode(index);

    /// <summary>
    /// Conversion of HealthCode buffer to list.
    /// /!\ Allocation - Do not call at runtime
    /// </summary>
    /// <returns>Health codes as List<UInt32></returns>
    public List<UInt32> Codes()
    {
        // Count is reread from the buffer on each pass, so the buffer must not change while the
        // list is built.
        List<UInt32> codes = new(Count);
        for (int i = 0; i < Count; ++i)
            codes.Add(HealthCode(i));

        return codes;
    }

    /// <summary>
    /// Determines if the health code at index represents an error or not.
    /// </summary>
    /// <param name="index">Index to read</param>
    /// <returns>True if error, False otherwise</returns>
    public bool IsError(int index) => (BinaryPrimitives.ReadUInt32LittleEndian(Buffer.Slice(HeaderSize + index * EntrySize, EntrySize)) & ~SeverityMask) != 0;
}
