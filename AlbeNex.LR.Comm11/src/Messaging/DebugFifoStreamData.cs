/*
 * Copies the header fields of a debug FIFO stream into read-only properties and decodes the
 * payload span into a list of little-endian 32-bit words.
 */
using System.Buffers.Binary;

namespace AlbeNex.LR.Comm11.Messaging;

class DebugFifoStreamData
{
    public DebugFifoStreamData(DebugFifoStreamHeader header, Span<byte> buffer)
    {
        Mode = header.Mode;
        DataSize = header.DataSize;
        EntrySize = header.EntrySize;
        AxesCount = header.AxesCount;
        SequenceId = header.SequenceId;

        // Reads buffer.Length / 4 whole words, so trailing bytes are dropped; a 10-byte buffer
        // gives two words.
        for (int i = 0; i < buffer.Length / 4; i++)
        {
            Data.Add(BinaryPrimitives.ReadUInt32LittleEndian(buffer[(i * 4)..((i + 1) * 4)]));
        }
    }
    public List<UInt32> Data { get; } = [];
    public DebugFifoMode Mode { get; }
    public UInt32 DataSize { get; }
    public UInt32 EntrySize { get; }
    public UInt32 AxesCount { get; }
    public UInt32 SequenceId { get; }
}
