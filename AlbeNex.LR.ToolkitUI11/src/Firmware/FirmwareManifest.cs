/*
 * Models the JSON manifest inside a firmware package. It holds the package identity, a list of
 * files with their sizes and SHA-256 hashes for integrity checks, and optional per-component
 * sections keyed by fixed JSON names. The properties are init-only, so values are set during
 * deserialization and not changed afterwards.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AlbeNex.LR.ToolkitUI11.Firmware
{
    internal class FirmwareManifest
    {
        [JsonPropertyName("manifest_version")] public int ManifestVersion { get; init; }
        [JsonPropertyName("package_id")] public string PackageId { get; init; } = string.Empty;
        [JsonPropertyName("package_version")] public string PackageVersion { get; init; } = string.Empty;
        [JsonPropertyName("created_at")] public string CreatedAt { get; init; } = string.Empty;
        /// <summary>
        /// FirmwarePackageVerifier checks each entry against the archive. If the files key is
        /// absent, the list stays empty and no file is checked.
        /// </summary>
        [JsonPropertyName("files")] public List<FirmwareFileEntry> Files { get; init; } = new();
        [JsonPropertyName("hpd")] public FirmwareComponentInfo? Hpd { get; init; }
        [JsonPropertyName("fpga")] public FirmwareComponentInfo? Fpga { get; init; }
        [JsonPropertyName("lcp")] public FirmwareComponentInfo? Lcp { get; init; }
        [JsonPropertyName("bellerio")] public FirmwareComponentInfo? Bellerio { get; init; }
        [JsonPropertyName("video")] public FirmwareComponentInfo? Video { get; init; }
    }

    internal class FirmwareFileEntry
    {
        [JsonPropertyName("path")] public string Path { get; init; } = string.Empty;
        [JsonPropertyName("size")] public long Size { get; init; }
        [JsonPropertyName("sha256")] public string Sha256 { get; init; } = string.Empty;
    }

    internal class FirmwareComponentInfo
    {
        [JsonPropertyName("version")] public string? Version { get; init; }
        [JsonPropertyName("files")] public List<string> Files { get; init; } = new();
        [JsonPropertyName("install-script")] public string? InstallScript { get; init; }
        [JsonPropertyName("extra-info")] public List<string> ExtraInfo { get; init; } = new();
        /// <summary>
        /// Left null when the key is absent, unlike the lists above, which default to empty.
        /// </summary>
        [JsonPropertyName("requires")] public List<string>? Requires { get; init; }
        [JsonPropertyName("binary-included")] public bool? BinaryIncluded { get; init; }

        /// <summary>
        /// Only an explicit false means no binaries. A missing key (null) or true both count as
        /// included.
        /// </summary>
        public bool HasBinaries => BinaryIncluded != false;
    }
}
