/*
 * Defines the data carriers of a REST utility client: an exception type, an immutable success and
 * status pair, a checksummed file payload and network settings. NetworkSettings can be built from
 * explicit values or from a JObject. The JObject path reads each field by key through two static
 * helpers. These helpers turn a null root, a missing key or a failing lookup into a default, so
 * the lookups never throw out of construction. The types share no state.
 */
using System;
using System.Net.Http;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.RestUtilityClient;

/// <summary>
/// Adds nothing beyond Exception; each constructor only forwards its arguments to the base.
/// </summary>
internal class RestUtilityException : Exception
{
    public RestUtilityException()
    {
    }

    public RestUtilityException(string message) : base(message)
    {
    }

    public RestUtilityException(string message, Exception inner) : base(message, inner)
    {
    }

}

/// <summary>
/// Both values are set once in the constructor and stored as given, so Status may be null.
/// </summary>
internal class StatusReply
{
    private readonly bool _success;
    private readonly string _status;

    public bool Success => _success;
    public string Status => _status;

    public StatusReply(bool success, string status)
    {
        _success = success;
        _status = status;
    }
}

/// <summary>
/// The field names are lower case, likely because they are serialized as JSON keys as written.
/// </summary>
internal struct FilePayload
{
    public Payload data;

    /// <summary>
    /// Nests the checksum and text inside data, so callers reach them as data.checksum and
    /// data.fileData.
    /// </summary>
    public FilePayload(uint checksum, string fileData)
    {
        data = new Payload(checksum, fileData);
    }

    public struct Payload
    {
        /// <summary>
        /// Taken as supplied; nothing here computes it or checks it against fileData.
        /// </summary>
        public uint checksum;

        public bool compressed;
        public bool compressionType;

        public string fileData;

        /// <summary>
        /// Always creates an uncompressed payload.
        /// </summary>
        public Payload(uint checksum, string fileData)
        {
            this.checksum = checksum;
            compressed = false;
            compressionType = false;
            this.fileData = fileData;
        }
    }

}

internal class NetworkSettings
{
    /// <summary>
    /// Stores every value unchanged, with no check of address or protocol formats.
    /// </summary>
    public NetworkSettings(
        string ipAddress,
        string defaultGateway,
        string subnetMask,
        string timeProtocol,
        string timeHostIp,
        string backupTimeHost0,
        string backupTimeHost1,
        string backupTimeHost2,
        bool phyThousandMbps)
    {
        IpAddress = ipAddress;
        DefaultGateway = defaultGateway;
        SubnetMask = subnetMask;
        TimeProtocol = timeProtocol;
        TimeHostIp = timeHostIp;
        BackupTimeHost0 = backupTimeHost0;
        BackupTimeHost1 = backupTimeHost1;
        BackupTimeHost2 = backupTimeHost2;
        PhyThousandMbps = phyThousandMbps;
    }

    /// <summary>
    /// Missing keys or a null root give empty strings.
    /// </summary>
    public NetworkSettings(JObject? root = null)
        : this(
            GetItem(root, "ipMain"),
            GetItem(root, "defaultGatewayMain"),
            GetItem(root, "subnetMaskMain"),
            GetItem(root, "timeProtocol"),
            GetItem(root, "timeProtocolHost"),
            GetItem(root, "timeProtocolHostBackup0"),
            GetItem(root, "timeProtocolHostBackup1"),
            GetItem(root, "timeProtocolHostBackup2"),
            GetBoolItem(root, "phyThousandMbps", true))
    {
    }

    public string IpAddress { get; }
    public string DefaultGateway { get; }
    public string SubnetMask { get; }
    public string TimeProtocol { get; }
    public string TimeHostIp { get; }
    public string BackupTimeHost0 { get; }
    public string BackupTimeHost1 { get; }
    public string BackupTimeHost2 { get; }
    /// <summary>
    /// Built from JSON, this is true when the key is absent or its text is not a boolean.
    /// </summary>
    public bool PhyThousandMbps { get; }

    private static string GetItem(JObject? root, string key)
    {
        if (root == null || !root.HasDataItem(key))
            return string.Empty;
        try
        {
            // A key holding a JSON null makes the lookup throw, which gives an empty string.
            return root.GetDataItem(key);
        }
        catch
        {
            // The catch has no filter, so any exception from the lookup, not only a JSON null,
            // gives an empty string.
            return string.Empty;
        }
    }

    /// <summary>
    /// Convert.ToBoolean accepts only "true" or "false", in any letter case. So "False" gives
    /// false, while "1" or "yes" throws and returns emptyResult.
    /// </summary>
    private static bool GetBoolItem(JObject? root, string key, bool emptyResult)
    {
        try
        {
            // An empty string makes Convert.ToBoolean throw, which falls through to the default.
            return Convert.ToBoolean(root != null && root.HasDataItem(key) ? root.GetDataItem(key) : string.Empty);
        }
        catch
        {
            return emptyResult;
        }
    }
}
