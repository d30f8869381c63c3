using AlbeNex.LR.Comm11.Messaging;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.Comm11.Messaging;

/// <summary>
/// Indicates the encoding format of a Reconfig request.
/// </summary>
internal enum ReconfigEncodingType : byte
{
    /// <summary>
    /// Represents the data as JSON.
    /// </summary>
    Json = 0,
}

/// <summary>
/// Requests and responses come in pairs: ManifestRequest is answered by ManifestResponse, and
/// ChangeRequest by ChangeApproved or ChangeIgnored.
/// </summary>
internal enum ReconfigMessageType : byte
{
    ManifestRequest = 0,   //!< Request for the data as formatted by the LR
    ManifestResponse = 1,   //!< Response that provides the data as formatted by the LR
    ChangeRequest = 2,   //!< Request that the LR changes a setting
    ChangeApproved = 3,   //!< Response that the LR did the change
    ChangeIgnored = 4,   //!< Response that the LR ignored the change
    TriggerScan = 0xFE,  //!< No response: a fire-and-forget request was sent (not a device number)
    Unknown = 0xFF       //!< No response has been read yet (not a device number)
}

/// <summary>
/// Names the top-level configuration section that a request refers to.
/// </summary>
internal enum RootConfigName : int
{
    ScannerInfo = 0,
    FirmwareSettings = 1,
    DesktopSettings = 2,
}
