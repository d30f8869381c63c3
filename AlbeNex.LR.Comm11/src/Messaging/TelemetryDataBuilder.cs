/*
 * Writes the binary telemetry layout that TelemetryData parses. The constructor writes the header
 * and node name, each AddKeyData call appends one key record in call order, and GetBytes patches
 * the payload size into the first four bytes of a copy of the stream. All records pass through one
 * BinaryWriter over a MemoryStream, which is never reset.
 */
using System.Buffers.Binary;
using System.Text;

namespace AlbeNex.LR.Comm11.Messaging;

class TelemetryDataBuilder
{
    readonly BinaryWriter _bw;
    readonly MemoryStream _buffer = new();

    public TelemetryDataBuilder(string nodeName)
    {
        // Write dummy payload size for now. Will be filled in at GetBytes.
        _bw = new(_buffer);
        _bw.Write(0);
        // The UTF-8 byte count is cast to one byte, so only names up to 255 bytes keep their real
        // length.
        _bw.Write((byte)Encoding.UTF8.GetByteCount(nodeName));
        // Three zero bytes pad the header to 8 bytes, so the name starts at offset 8 where
        // TelemetryData reads it.
        _bw.Write((byte)0);
        _bw.Write((byte)0);
        _bw.Write((byte)0);
        _bw.Write(Encoding.UTF8.GetBytes(nodeName));
    }

    public byte[] GetBytes()
    {
        _bw.Flush();
        var buffer = _buffer.ToArray();
        // Payload size is the total length minus 8; node "ab" with no keys gives 10 bytes and a
        // size of 2. The stream is left unchanged, so more keys can still be added.
        BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(buffer, 0, 4), buffer.Length - 8);
        return buffer;
    }

    private void AddKeyDataHeader<T>(string keyName, T[] data)
    {
        // Throws on a big-endian host before writing anything, so a record is never left half
        // written.
        if (BitConverter.IsLittleEndian is false)
        {
            throw new InvalidOperationException("Architecture is not little-endian.");
        }

        // byte arrays match both UInt8 and Bool in the type map, and FromType returns whichever
        // entry it finds first.
        var entryDataType = TelemetryEntryDataTypeHelper.FromType(typeof(T));

        /* EntryDataType */ _bw.Write((byte)entryDataType);
        /* Timestamp */ _bw.Write((UInt64)0);
        /* KeyNameLength */ _bw.Write((byte)Encoding.UTF8.GetByteCount(keyName));
        /* KeyName */ _bw.Write(Encoding.UTF8.GetBytes(keyName));
        /* DataLength */ _bw.Write(data.Length * entryDataType.ElementSize());
    }

    /// <summary>
    /// Each overload writes its elements with the matching BinaryWriter.Write overload, so each
    /// element takes exactly ElementSize bytes, the width DataLength assumed.
    /// </summary>
    public void AddKeyData(string keyName, byte[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, sbyte[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, UInt16[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, Int16[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, UInt32[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, Int32[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, UInt64[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, Int64[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    public void AddKeyData(string keyName, float[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }

    /// <summary>
    /// Each double takes 8 bytes, so 3 values write a DataLength of 24 and 24 data bytes.
    /// </summary>
    public void AddKeyData(string keyName, double[] data)
    {
        AddKeyDataHeader(keyName, data);
        foreach (var v in data)
        {
            _bw.Write(v);
        }
    }
}
