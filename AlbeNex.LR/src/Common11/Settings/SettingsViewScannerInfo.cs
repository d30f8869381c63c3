/*
 * Presents the scanner's firmware, FPGA, video firmware and link details as read-only string
 * settings under the ScannerInfo path. Each value is read through HelperGet from the config root
 * passed to the constructor. No property has a setter, so these values change only through writes
 * to the underlying config, not through this view. Every entry defaults to "<unknown>" and carries
 * the user levels Normal and None.
 */
namespace AlbeNex.LR.Common11.Settings;

using AlbeNex.LR.Common11.Settings.Config;

internal class SettingsViewScannerInfo : SettingsViewBase
{
    /// <summary>
    /// The config root arrives under the name scannerInfoConfig and goes straight to the base view;
    /// the class keeps no state of its own.
    /// </summary>
    public SettingsViewScannerInfo(IConfigRoot scannerInfoConfig) : base(scannerInfoConfig)
    {
    }

    [ConfigEntryDescriptor("ScannerInfo/FW Version", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string FirmwareVersionStr => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/FW Build Details", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string FirmwareVersionDetailsStr => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/FW Build Date", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string FirmwareBuildDateStr => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/FW Release Date", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string FirmwareReleaseDateStr => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/FPGA MD5", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string FpgaMd5 => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/FPGA SHA", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string FpgaSha => HelperGet<string>();

    /// <summary>
    /// Held as a raw string. ConvertFpgaBuildDate.FromUint32String turns a "0x"-prefixed form of it
    /// into a date and passes anything else, including the "&lt;unknown&gt;" default, through
    /// unchanged.
    /// </summary>
    [ConfigEntryDescriptor("ScannerInfo/FPGA Build Date", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string FpgaBuildDate => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/Scanner Type", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string ScannerType => HelperGet<string>();

    /// <summary>
    /// This property and PrireriaLinkSpeed keep the Prireria prefix while their keys read HPD
    /// Version and Link Speed, so a search by key and a search by property name find different
    /// text.
    /// </summary>
    [ConfigEntryDescriptor("ScannerInfo/HPD Version", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string PrireriaFirmwareVersion => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/Link Speed", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string PrireriaLinkSpeed => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/LRM Serial Number", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string LrmSerialNumber => HelperGet<string>();

    /// <summary>
    /// The video firmware entries repeat the firmware set of version, build details, build date and
    /// release date, under keys prefixed with Video.
    /// </summary>
    [ConfigEntryDescriptor("ScannerInfo/Video FW Version", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string VideoVersionStr => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/Video FW Build Details", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string VideoVersionDetailsStr => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/Video FW Build Date", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string VideoBuildDateStr => HelperGet<string>();

    [ConfigEntryDescriptor("ScannerInfo/Video FW Release Date", "<unknown>", typeof(string), "", UnitType.None, "", UserLevel.Normal, UserLevel.None, "")]
    public string VideoReleaseDateStr => HelperGet<string>();
}
