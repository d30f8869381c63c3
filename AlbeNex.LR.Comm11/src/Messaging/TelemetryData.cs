/*
 * Parses a telemetry buffer in the layout written by TelemetryDataBuilder: a 4-byte payload size,
 * a name-length byte, three skipped bytes, the node name from offset 8, then key records up to the
 * end of the span. Keys are parsed on first access and cached until Buffer is set again. Each
 * TelemetryKeyData holds absolute offsets into that buffer, and Data<T> uses them to return typed
 * views of the payload.
 */
using System.Buffers.Binary;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace AlbeNex.LR.Comm11.Messaging;

ref struct TelemetryData
{
    public static readonly int Size = 36;

    public static readonly int AdditionalReserve = 8;

    Span<byte> _buffer;
    TelemetryKeyData[]? _keys;

    public Span<byte> Buffer
    {
        get => _buffer;
        set
        {
            _buffer = value;
            // Clearing the cache makes Keys parse the new buffer and not return records from the
            // old one.
            _keys = null;
        }
    }

    public int PayloadSize => BinaryPrimitives.ReadInt32LittleEndian(Buffer[0..4]);

    public byte NodeNameSize => Buffer[4];

    public string NodeName => Encoding.UTF8.GetString(Buffer[8..(8 + NodeNameSize)]);

    public TelemetryKeyData[] Keys
    {
        get
        {
            if (_keys is null)
            {
                List<TelemetryKeyData> keyDataList = new();

                // Each record is a type byte, an 8-byte timestamp (skipped), a name-length byte,
                // the name, a 4-byte data size and the data; key "ab" holding 3 floats uses
                // 1+8+1+2+4+12 = 28 bytes.
                int offset = 8 + NodeNameSize;
                while (offset < Buffer.Length)
                {
                    TelemetryKeyData keyData = new() { Offset = offset, EntryDataType = (TelemetryEntryDataType)Buffer[offset] };
                    offset++;
                    offset += 8;

                    int nameLength = Buffer[offset];
                    offset++;
                    keyData.Name = Encoding.UTF8.GetString(Buffer.Slice(offset, nameLength));
                    offset += nameLength;

                    int dataSize = BinaryPrimitives.ReadInt32LittleEndian(Buffer.Slice(offset, 4));
                    keyData.DataSize = dataSize;
                    offset += 4;

                    // Keeps DataOffset + DataSize inside the buffer; a record cut off before its
                    // size field throws earlier, from the span indexer or Slice.
                    if (dataSize < 0 || dataSize > Buffer.Length - offset)
                    {
                        throw new ArgumentOutOfRangeException(nameof(Buffer), "Telemetry key data size exceeds the buffer.");
                    }

                    keyData.DataOffset = offset;
                    // Integer division; ElementSize throws KeyNotFoundException for any type with
                    // no size entry.
                    keyData.DataCount = dataSize / keyData.EntryDataType.ElementSize();
                    offset += dataSize;
                    keyDataList.Add(keyData);
                }

                _keys = keyDataList.ToArray();
            }

            return _keys;
        }
    }
}

struct TelemetryKeyData
{
    public int Offset;

    public int Size;

    public string Name;

    public TelemetryEntryDataType EntryDataType;

    public int DataCount;

    public int DataSize;

    public int DataOffset;

    public readonly Type DataType => EntryDataType.DataType();

    /// <summary>
    /// T must be exactly DataType, and buffer must be the same bytes that were parsed, because
    /// DataOffset is absolute; the cast reinterprets the bytes in host byte order.
    /// </summary>
    public ReadOnlySpan<T> Data<T>(Span<byte> buffer) where T : struct
    {
        if (typeof(T) != DataType)
        {
            throw new ArgumentException("Data is not of the requested data type");
        }

        return MemoryMarshal.Cast<byte, T>(buffer.Slice(DataOffset, DataSize));
    }
}
