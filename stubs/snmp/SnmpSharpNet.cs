// Stand-in for SnmpSharpNet, the SNMP client library the generation-6 toolkit (AlbeNex.LR.ToolkitUI6
// AriesMeasurement.ResetRailPower) uses to power-cycle the calibration rail through an SNMP power
// relay; the package is not to be had here. Real SNMPv1 over UDP: the PDU is BER-encoded as
// Message{version, community, SetRequest/GetRequest{request-id, error-status, error-index,
// varbinds}}, sent, and the agent's GetResponse decoded. Only the members AlbeNex.LR.ToolkitUI6 calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SnmpSharpNet
{
    public enum SnmpVersion { Ver1 = 0, Ver2 = 1 }

    public enum PduType : byte { Get = 0xA0, GetNext = 0xA1, Response = 0xA2, Set = 0xA3 }

    public abstract class AsnType
    {
        internal abstract void Encode(Stream s);
    }

    public class Integer32 : AsnType
    {
        public Integer32(int value) { Value = value; }
        public int Value { get; }
        internal override void Encode(Stream s) => Ber.Write(s, 0x02, Ber.Int(Value));
        public override string ToString() => Value.ToString();
    }

    public class OctetString : AsnType
    {
        public OctetString(string value) : this(Encoding.ASCII.GetBytes(value)) { }
        public OctetString(byte[] value) { Value = value; }
        public byte[] Value { get; }
        internal override void Encode(Stream s) => Ber.Write(s, 0x04, Value);
        public override string ToString() => Encoding.ASCII.GetString(Value);
    }

    public class Null : AsnType
    {
        internal override void Encode(Stream s) => Ber.Write(s, 0x05, new byte[0]);
    }

    public class Oid : AsnType
    {
        public Oid(string dotted) { Parts = dotted.Split('.').Select(uint.Parse).ToArray(); }
        internal Oid(uint[] parts) { Parts = parts; }
        public uint[] Parts { get; }
        internal override void Encode(Stream s)
        {
            var b = new List<byte> { (byte)(Parts[0] * 40 + Parts[1]) };
            foreach (var p in Parts.Skip(2))
            {
                var chunk = new Stack<byte>();
                uint v = p;
                chunk.Push((byte)(v & 0x7F));
                while ((v >>= 7) != 0) chunk.Push((byte)(0x80 | (v & 0x7F)));
                b.AddRange(chunk);
            }
            Ber.Write(s, 0x06, b.ToArray());
        }
        public override string ToString() => string.Join(".", Parts);
    }

    public class IpAddress : AsnType
    {
        private readonly IPAddress _address;
        public IpAddress(string address) { _address = IPAddress.Parse(address); }
        public static explicit operator IPAddress(IpAddress ip) => ip._address;
        internal override void Encode(Stream s) => Ber.Write(s, 0x40, _address.GetAddressBytes());
        public override string ToString() => _address.ToString();
    }

    public class Vb
    {
        public Vb(Oid oid, AsnType value) { Oid = oid; Value = value; }
        public Oid Oid { get; }
        public AsnType Value { get; }
    }

    public class VbCollection : List<Vb>
    {
        public void Add(Oid oid, AsnType value) => Add(new Vb(oid, value));
    }

    public class Pdu
    {
        private static int _nextId = Environment.TickCount & 0x3FFFFFFF;
        public Pdu(PduType type) { Type = type; RequestId = Interlocked.Increment(ref _nextId); }
        public PduType Type { get; set; }
        public int RequestId { get; set; }
        public int ErrorStatus { get; set; }
        public int ErrorIndex { get; set; }
        public VbCollection VbList { get; } = new VbCollection();
    }

    public class AgentParameters
    {
        public AgentParameters(OctetString community) { Community = community; }
        public OctetString Community { get; }
        public SnmpVersion Version { get; set; } = SnmpVersion.Ver1;
    }

    public abstract class SnmpPacket
    {
        public SnmpVersion Version { get; set; }
        public OctetString Community { get; set; }
        public Pdu Pdu { get; set; }
    }

    public class SnmpV1Packet : SnmpPacket
    {
        public byte[] Encode()
        {
            var body = new MemoryStream();
            Ber.Write(body, 0x02, Ber.Int((int)Version));
            Community.Encode(body);
            var pdu = new MemoryStream();
            Ber.Write(pdu, 0x02, Ber.Int(Pdu.RequestId));
            Ber.Write(pdu, 0x02, Ber.Int(Pdu.ErrorStatus));
            Ber.Write(pdu, 0x02, Ber.Int(Pdu.ErrorIndex));
            var list = new MemoryStream();
            foreach (var vb in Pdu.VbList)
            {
                var one = new MemoryStream();
                vb.Oid.Encode(one);
                vb.Value.Encode(one);
                Ber.Write(list, 0x30, one.ToArray());
            }
            Ber.Write(pdu, 0x30, list.ToArray());
            Ber.Write(body, (byte)Pdu.Type, pdu.ToArray());
            var msg = new MemoryStream();
            Ber.Write(msg, 0x30, body.ToArray());
            return msg.ToArray();
        }

        public static SnmpV1Packet Decode(byte[] data)
        {
            int pos = 0;
            var msg = Ber.Read(data, ref pos, 0x30);
            int p = 0;
            var packet = new SnmpV1Packet
            {
                Version = (SnmpVersion)Ber.ToInt(Ber.Read(msg, ref p, 0x02)),
                Community = new OctetString(Ber.Read(msg, ref p, 0x04)),
            };
            var type = (PduType)msg[p];
            var pdu = Ber.Read(msg, ref p, msg[p]);
            int q = 0;
            packet.Pdu = new Pdu(type)
            {
                RequestId = Ber.ToInt(Ber.Read(pdu, ref q, 0x02)),
                ErrorStatus = Ber.ToInt(Ber.Read(pdu, ref q, 0x02)),
                ErrorIndex = Ber.ToInt(Ber.Read(pdu, ref q, 0x02)),
            };
            var list = Ber.Read(pdu, ref q, 0x30);
            int r = 0;
            while (r < list.Length)
            {
                var vb = Ber.Read(list, ref r, 0x30);
                int v = 0;
                var oidBytes = Ber.Read(vb, ref v, 0x06);
                byte tag = vb[v];
                var value = Ber.Read(vb, ref v, tag);
                AsnType asn;
                switch (tag)
                {
                    case 0x02: asn = new Integer32(Ber.ToInt(value)); break;
                    case 0x04: asn = new OctetString(value); break;
                    default: asn = new Null(); break;
                }
                packet.Pdu.VbList.Add(Ber.ToOid(oidBytes), asn);
            }
            return packet;
        }
    }

    /// <summary>SNMP over UDP to one agent.</summary>
    public class UdpTarget : IDisposable
    {
        private readonly IPEndPoint _agent;
        private readonly int _timeoutMsec;
        private readonly int _retries;

        public UdpTarget(IPAddress peer, int port, int timeout, int retry)
        {
            _agent = new IPEndPoint(peer, port);
            _timeoutMsec = timeout;
            _retries = retry;
        }

        /// <summary>Sends the request and returns the agent's response; throws when none comes.</summary>
        public SnmpPacket Request(Pdu pdu, AgentParameters param)
        {
            var request = new SnmpV1Packet { Version = param.Version, Community = param.Community, Pdu = pdu }.Encode();
            using (var udp = new UdpClient(_agent.AddressFamily))
            {
                udp.Client.ReceiveTimeout = _timeoutMsec;
                for (int attempt = 0; attempt <= _retries; attempt++)
                {
                    udp.Send(request, request.Length, _agent);
                    try
                    {
                        var from = new IPEndPoint(IPAddress.Any, 0);
                        var reply = SnmpV1Packet.Decode(udp.Receive(ref from));
                        if (reply.Pdu.RequestId == pdu.RequestId)
                            return reply;
                    }
                    catch (SocketException)
                    {
                    }
                }
            }
            throw new SnmpException("No response from SNMP agent " + _agent);
        }

        public void Close() { }

        public void Dispose() { }
    }

    public class SnmpException : Exception
    {
        public SnmpException(string message) : base(message) { }
    }

    /// <summary>BER (definite-length) encoding as SNMPv1 uses it.</summary>
    public static class Ber
    {
        public static void Write(Stream s, byte tag, byte[] content)
        {
            s.WriteByte(tag);
            if (content.Length < 0x80)
                s.WriteByte((byte)content.Length);
            else
            {
                var len = BitConverter.GetBytes(content.Length).Reverse().SkipWhile(b => b == 0).ToArray();
                s.WriteByte((byte)(0x80 | len.Length));
                s.Write(len, 0, len.Length);
            }
            s.Write(content, 0, content.Length);
        }

        public static byte[] Read(byte[] data, ref int pos, byte expectedTag)
        {
            if (data[pos] != expectedTag)
                throw new SnmpException($"BER: tag 0x{data[pos]:X2} where 0x{expectedTag:X2} was expected");
            pos++;
            int length = data[pos++];
            if ((length & 0x80) != 0)
            {
                int n = length & 0x7F;
                length = 0;
                for (int i = 0; i < n; i++) length = (length << 8) | data[pos++];
            }
            var content = new byte[length];
            Array.Copy(data, pos, content, 0, length);
            pos += length;
            return content;
        }

        public static byte[] Int(int value)
        {
            var bytes = BitConverter.GetBytes(value).Reverse().ToList();
            while (bytes.Count > 1 && ((bytes[0] == 0 && (bytes[1] & 0x80) == 0) || (bytes[0] == 0xFF && (bytes[1] & 0x80) != 0)))
                bytes.RemoveAt(0);
            return bytes.ToArray();
        }

        public static int ToInt(byte[] content)
        {
            int v = (content.Length > 0 && (content[0] & 0x80) != 0) ? -1 : 0;
            foreach (var b in content) v = (v << 8) | b;
            return v;
        }

        public static Oid ToOid(byte[] content)
        {
            var parts = new List<uint> { (uint)content[0] / 40, (uint)content[0] % 40 };
            uint v = 0;
            for (int i = 1; i < content.Length; i++)
            {
                v = (v << 7) | (uint)(content[i] & 0x7F);
                if ((content[i] & 0x80) == 0) { parts.Add(v); v = 0; }
            }
            return new Oid(parts.ToArray());
        }
    }
}
