/*
 * Parses a fixed-layout binary broadcast record into IP address, host name, port and status, or
 * copies one. Merge folds a newer record for the same IP address into this one and reports whether
 * anything changed.
 */
using System.Net;
using System.Text;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.BroadcastListener;

internal class LrBroadcastInfo
{
    public string IpAddress { get; private set; }
    public string HostName { get; private set; }
    public int Port { get; private set; }

    public LrStatus Status { get; private set; }

    /// <summary>
    /// The default record has empty strings, port 0 and the flag combination Unavailable |
    /// Undefined.
    /// </summary>
    public LrBroadcastInfo()
    {
        IpAddress = string.Empty;
        HostName = string.Empty;
        Port = 0;
        Status = LrStatus.Unavailable | LrStatus.Undefined;
    }

    public const int BinarySize = 180;
    /// <summary>
    /// The fields read here use the first 168 bytes: IP text in 0–31, host name in 32–159, then
    /// little-endian port and status ints at 160 and 164. Input shorter than 180 bytes is rejected.
    /// </summary>
    public LrBroadcastInfo(Span<byte> raw, IPAddress sender = null)
    {
        // In order to handle multiple format revisions, the structure sent over the network is smaller than the actual
        // structure used by LR.
        if (raw.Length < BinarySize)
        {
            throw new ArgumentException($"LrBroadcastInfo data must be at least {BinarySize} bytes long").Log();
        }

        IpAddress = DecodeNullTerminatedString(raw[..32]);
        HostName = DecodeNullTerminatedString(raw.Slice(32, 128));
        Port = System.Buffers.Binary.BinaryPrimitives.ReadInt32LittleEndian(raw.Slice(160, 4));
        Status = (LrStatus) System.Buffers.Binary.BinaryPrimitives.ReadInt32LittleEndian(raw.Slice(164, 4));

        // A real sender address from the packet replaces the IP text carried in the payload.
        // Loopback and IPAddress.None leave the payload value in place.
        if (sender != null && !sender.Equals(IPAddress.Loopback) && !sender.Equals(IPAddress.None))
        {
            IpAddress = sender.ToString();
        }
    }

    /// <summary>
    /// Stops at the first zero byte, or uses the whole field if there is none, then decodes that
    /// prefix as UTF-8.
    /// </summary>
    private static string DecodeNullTerminatedString(ReadOnlySpan<byte> field)
    {
        var nul = field.IndexOf((byte)0);
        if (nul >= 0)
        {
            field = field[..nul];
        }

        return Encoding.UTF8.GetString(field);
    }

    public LrBroadcastInfo(LrBroadcastInfo other)
    {
        IpAddress = other.IpAddress;
        HostName = other.HostName;
        Port = other.Port;
        Status = other.Status;
    }

    /// <summary>
    /// Returns true only when both records have the same IP address and at least one of host name,
    /// port or status differs. The IP address itself is never changed here.
    /// </summary>
    public bool Merge(LrBroadcastInfo other)
    {
        // Merging implies you have the same IP address already
        if (IpAddress != other.IpAddress)
        {
            return false;
        }

        // Check if anything changed
        if (HostName != other.HostName || Port != other.Port || Status != other.Status)
        {
            HostName = other.HostName;
            Port = other.Port;
            Status = other.Status;
            return true;
        }

        return false;
    }
}
