/*
 * Holds a device's network and time-server settings, either as placeholders or copied from a REST
 * NetworkSettings reply, and compares two configurations by value. Equals and == are true only
 * when all nine properties match.
 */
using System;
using AlbeNex.LR.Comm11;
using RestUtilityClient = AlbeNex.LR.Comm11.RestUtilityClient;

namespace AlbeNex.LR.ToolkitUI11.Models;

internal class LrNetworkConfig
{
    /// <summary>
    /// Every string property starts as this marker when the parameterless constructor is used.
    /// </summary>
    private const string UNKNOWN = "<unknown>";

    public string IpAddress { get; set; } = UNKNOWN;
    public string SubnetMask { get; set; } = UNKNOWN;
    public string Gateway { get; set; } = UNKNOWN;
    public string TimeProtocol { get; set; } = UNKNOWN;
    public string TimeHost { get; set; } = UNKNOWN;
    public string BackupTimeHost0 { get; set; } = UNKNOWN;
    public string BackupTimeHost1 { get; set; } = UNKNOWN;
    public string BackupTimeHost2 { get; set; } = UNKNOWN;
    public bool LinkSpeed { get; set; }

    public LrNetworkConfig()
    {
    }

    /// <summary>
    /// Copies the reply field by field, and the properties take the reply's values as they are.
    /// LinkSpeed takes PhyThousandMbps, which BoolToLinkSpeedConverter shows as "1000 Mbps" when
    /// true.
    /// </summary>
    public LrNetworkConfig(RestUtilityClient.NetworkSettings networkReply)
    {
        IpAddress = networkReply.IpAddress;
        SubnetMask = networkReply.SubnetMask;
        Gateway = networkReply.DefaultGateway;
        TimeProtocol = networkReply.TimeProtocol;
        TimeHost = networkReply.TimeHostIp;
        BackupTimeHost0 = networkReply.BackupTimeHost0;
        BackupTimeHost1 = networkReply.BackupTimeHost1;
        BackupTimeHost2 = networkReply.BackupTimeHost2;
        LinkSpeed = networkReply.PhyThousandMbps;
    }

    public override bool Equals(object obj) => Equals(obj as LrNetworkConfig);

    private bool Equals(LrNetworkConfig other) =>
        other is not null &&
        IpAddress == other.IpAddress &&
        SubnetMask == other.SubnetMask &&
        Gateway == other.Gateway &&
        TimeProtocol == other.TimeProtocol &&
        TimeHost == other.TimeHost &&
        BackupTimeHost0 == other.BackupTimeHost0 &&
        BackupTimeHost1 == other.BackupTimeHost1 &&
        BackupTimeHost2 == other.BackupTimeHost2 &&
        LinkSpeed == other.LinkSpeed;

    /// <summary>
    /// LinkSpeed is compared but not hashed. Equal configs still get equal hashes, and configs that
    /// differ only in link speed simply share a hash.
    /// </summary>
    public override int GetHashCode() =>
        HashCode.Combine(IpAddress, SubnetMask, Gateway, TimeProtocol, TimeHost, BackupTimeHost0, BackupTimeHost1, BackupTimeHost2);

    /// <summary>
    /// ReferenceEquals makes two nulls equal. Otherwise a null left side is unequal, and the
    /// instance Equals returns false for a null right side.
    /// </summary>
    public static bool operator ==(LrNetworkConfig a, LrNetworkConfig b) => ReferenceEquals(a, b) || (a is not null && a.Equals(b));

    public static bool operator !=(LrNetworkConfig a, LrNetworkConfig b) => !(a == b);
}
