// Stand-in for Lextm.SharpSnmpLib (the SNMP library AlbeNex.LR.ToolkitUIInternal11's Power Cycle page uses to switch the LR's
// power relay; the package is not served here). Only the members the callers use: a real SNMPv1
// GetRequest/SetRequest over UDP, BER-encoded as Message{version, community, PDU{request-id,
// error-status, error-index, varbinds}}, and the agent's GetResponse decoded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lextm.SharpSnmpLib
{
    public enum VersionCode { V1 = 0, V2 = 1 }

    public interface ISnmpData
    {
        byte[] Encode();
    }

    public sealed class Integer32(int value) : ISnmpData
    {
        public int ToInt32() => value;
        public byte[] Encode() => Ber.Tlv(0x02, Ber.Int(value));
        public override string ToString() => value.ToString();
    }

    public sealed class OctetString(byte[] raw) : ISnmpData
    {
        public OctetString(string text) : this(Encoding.ASCII.GetBytes(text)) { }
        public byte[] GetRaw() => raw;
        public byte[] Encode() => Ber.Tlv(0x04, raw);
        public override string ToString() => Encoding.ASCII.GetString(raw);
    }

    public sealed class Null : ISnmpData
    {
        public byte[] Encode() => [0x05, 0x00];
        public override string ToString() => "Null";
    }

    /// <summary>A value of a type this stand-in does not decode: its tag and content bytes.</summary>
    public sealed class UnknownData(byte tag, byte[] content) : ISnmpData
    {
        public byte[] Encode() => Ber.Tlv(tag, content);
        public override string ToString() => BitConverter.ToString(content);
    }

    public sealed class ObjectIdentifier : ISnmpData
    {
        private readonly uint[] _parts;

        public ObjectIdentifier(string dotted) => _parts = dotted.Split('.').Select(uint.Parse).ToArray();

        internal ObjectIdentifier(uint[] parts) => _parts = parts;

        public byte[] Encode()
        {
            var body = new List<byte> { (byte)(_parts[0] * 40 + _parts[1]) };
            foreach (uint p in _parts.Skip(2))
            {
                var chunk = new Stack<byte>();
                uint v = p;
                chunk.Push((byte)(v & 0x7F));
                while ((v >>= 7) > 0)
                    chunk.Push((byte)(0x80 | (v & 0x7F)));
                body.AddRange(chunk);
            }
            return Ber.Tlv(0x06, body.ToArray());
        }

        internal static ObjectIdentifier Decode(byte[] c)
        {
            var parts = new List<uint> { (uint)(c[0] / 40), (uint)(c[0] % 40) };
            uint v = 0;
            for (int i = 1; i < c.Length; i++)
            {
                v = (v << 7) | (uint)(c[i] & 0x7F);
                if ((c[i] & 0x80) == 0) { parts.Add(v); v = 0; }
            }
            return new ObjectIdentifier(parts.ToArray());
        }

        public override string ToString() => string.Join(".", _parts);
    }

    public sealed class Variable(ObjectIdentifier id, ISnmpData data)
    {
        public Variable(ObjectIdentifier id) : this(id, new Null()) { }

        public ObjectIdentifier Id { get; } = id;

        public ISnmpData Data { get; } = data;

        internal byte[] Encode() => Ber.Tlv(0x30, [.. Id.Encode(), .. Data.Encode()]);
    }

    internal static class Ber
    {
        public static byte[] Tlv(byte tag, byte[] content)
        {
            var result = new List<byte> { tag };
            if (content.Length < 0x80)
                result.Add((byte)content.Length);
            else
            {
                byte[] len = BitConverter.GetBytes(content.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                result.Add((byte)(0x80 | len.Length));
                result.AddRange(len);
            }
            result.AddRange(content);
            return result.ToArray();
        }

        public static byte[] Int(int value)
        {
            byte[] bytes = BitConverter.GetBytes(value).Reverse().ToArray();
            int skip = 0;
            while (skip < 3 && ((bytes[skip] == 0x00 && (bytes[skip + 1] & 0x80) == 0) || (bytes[skip] == 0xFF && (bytes[skip + 1] & 0x80) != 0)))
                skip++;
            return bytes.Skip(skip).ToArray();
        }

        public static (byte Tag, byte[] Content) Read(BinaryReader r)
        {
            byte tag = r.ReadByte();
            int len = r.ReadByte();
            if ((len & 0x80) != 0)
            {
                int n = len & 0x7F;
                len = 0;
                for (int i = 0; i < n; i++)
                    len = (len << 8) | r.ReadByte();
            }
            return (tag, r.ReadBytes(len));
        }

        public static int ToInt(byte[] c)
        {
            int v = (c.Length > 0 && (c[0] & 0x80) != 0) ? -1 : 0;
            foreach (byte b in c)
                v = (v << 8) | b;
            return v;
        }

        public static ISnmpData ToData(byte tag, byte[] c) => tag switch
        {
            0x02 => new Integer32(ToInt(c)),
            0x04 => new OctetString(c),
            0x05 => new Null(),
            0x06 => ObjectIdentifier.Decode(c),
            _ => new UnknownData(tag, c),
        };
    }
}

namespace Lextm.SharpSnmpLib.Messaging
{
    /// <summary>Thrown when the agent answers with a non-zero error status.</summary>
    public sealed class ErrorException(string message) : Exception(message);

    public static class Messenger
    {
        private static int _requestId;

        public static IList<Variable> Get(VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout) =>
            Send(0xA0, version, endpoint, community, variables, timeout);

        public static IList<Variable> Set(VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout) =>
            Send(0xA3, version, endpoint, community, variables, timeout);

        private static IList<Variable> Send(byte pduType, VersionCode version, IPEndPoint endpoint, OctetString community, IList<Variable> variables, int timeout)
        {
            int requestId = Interlocked.Increment(ref _requestId);
            byte[] varbinds = Ber.Tlv(0x30, variables.SelectMany(v => v.Encode()).ToArray());
            byte[] pdu = Ber.Tlv(pduType, [.. new Integer32(requestId).Encode(), .. new Integer32(0).Encode(), .. new Integer32(0).Encode(), .. varbinds]);
            byte[] message = Ber.Tlv(0x30, [.. new Integer32((int)version).Encode(), .. community.Encode(), .. pdu]);

            using var udp = new UdpClient(endpoint.AddressFamily);
            udp.Client.ReceiveTimeout = timeout;
            udp.Send(message, message.Length, endpoint);
            while (true)
            {
                IPEndPoint? from = null;
                byte[] reply;
                try
                {
                    reply = udp.Receive(ref from);
                }
                catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
                {
                    throw new TimeoutException($"No SNMP reply from {endpoint} within {timeout} ms.", ex);
                }
                var result = Decode(reply, requestId, out bool matches);
                if (matches)
                    return result;
            }
        }

        private static IList<Variable> Decode(byte[] reply, int requestId, out bool matches)
        {
            using var r = new BinaryReader(new MemoryStream(reply));
            var (_, messageBody) = Ber.Read(r);
            using var m = new BinaryReader(new MemoryStream(messageBody));
            Ber.Read(m); // version
            Ber.Read(m); // community
            var (_, pduBody) = Ber.Read(m);
            using var p = new BinaryReader(new MemoryStream(pduBody));
            int id = Ber.ToInt(Ber.Read(p).Content);
            int errorStatus = Ber.ToInt(Ber.Read(p).Content);
            int errorIndex = Ber.ToInt(Ber.Read(p).Content);
            matches = id == requestId;
            if (!matches)
                return [];
            if (errorStatus != 0)
                throw new ErrorException($"SNMP error status {errorStatus} at index {errorIndex}.");
            var (_, list) = Ber.Read(p);
            var result = new List<Variable>();
            using var l = new BinaryReader(new MemoryStream(list));
            while (l.BaseStream.Position < l.BaseStream.Length)
            {
                var (_, vb) = Ber.Read(l);
                using var v = new BinaryReader(new MemoryStream(vb));
                var (_, oid) = Ber.Read(v);
                var (tag, data) = Ber.Read(v);
                result.Add(new Variable(ObjectIdentifier.Decode(oid), Ber.ToData(tag, data)));
            }
            return result;
        }
    }
}
