using System.Runtime.InteropServices;

namespace AlbeNex.LR.Comm11.Utils;

/// <summary>
/// What PathHelper needs to know about the operating system: its platform name and the
/// machine-wide application-data folder.
/// </summary>
internal sealed class OSManager
{
    public string Platform { get; } =
        RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "Windows" :
        RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "Linux" :
        RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "OSX" : "UNKNOWN";

    public string SystemAppDataFolder { get; } =
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
}
