/*
 * Builds a label-to-text dictionary describing the host, the CLR.NET library and the controller,
 * for display or reporting. Controller fields read "Not Connected" while offline. The scanner keys
 * start empty and are then filled from the controller's ScannerInfo tree.
 */
using AlbeNex.LR.Common11.Utils;

namespace AlbeNex.LR.Comm11;

internal static class SystemInfo
{
    /// <summary>
    /// Each name is both a key of the dictionary below and the leaf read under ScannerInfo/ for it.
    /// </summary>
    private static readonly string[] ScannerInfoValues =
    {
        "HPD Version",
        "Link Speed",
        "LRM Serial Number",
        "FW Version",
        "FW Build Details",
        "FW Build Date",
        "FW Release Date",
        "FPGA MD5",
        "FPGA SHA"
    };

    internal static Dictionary<string, string> SystemInfoItems(Controller controller)
    {
        var systemInfoItems = new Dictionary<string, string>
        {
            {"Time", $"{DateTime.Now:f}"},
            {"Host Name", controller.IsConnected ? controller.HostName : "Not Connected"},
            {"IP Address", controller.IsConnected ? controller.Address?.ToString()??"Not Connected" : "Not Connected"},
            {"CLR.NET Version", ClrNetInfo.VersionInfo},
            {"CLR.NET Details", ClrNetInfo.BuildDetails},
            {"HPD Version", ""},
            {"Link Speed", ""},
            {"LRM Serial Number", ""},
            {"FW Version", ""},
            {"FW Build Details", ""},
            {"FW Build Date", ""},
            {"FW Release Date", ""},
            {"Device Type", controller.IsConnected ? controller.DeviceType : "Not Connected"},
            {"FPGA MD5", ""},
            {"FPGA SHA", ""}
        };

        // Only names already present as keys are written, so this list cannot add keys. A null
        // ScannerInfo or a null lookup result gives "Unable to retrieve".
        foreach (var item in ScannerInfoValues)
            if (systemInfoItems.TryGetValue(item, out var _))
                systemInfoItems[item] = controller.IsConnected
                    ? controller.ScannerInfo?.Root.GetValue<string>("ScannerInfo/" + item) ?? "Unable to retrieve"
                    : "Not Connected";

        return systemInfoItems;
    }
}
