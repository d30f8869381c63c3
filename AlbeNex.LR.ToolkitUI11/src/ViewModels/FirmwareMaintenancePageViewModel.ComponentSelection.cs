/*
 * Compares the versions in a firmware package manifest with those the connected controller
 * reports, builds the list of components to offer, shows the selection dialog and returns the
 * chosen component keys. The checks run in a fixed order (Hpd, FPGA, control firmware, video
 * firmware, LCP), and later steps read flags set by earlier ones. An outdated Hpd forces the FPGA
 * item in and locks it. An included FPGA then forces the control-firmware item selected and
 * read-only. Every outcome other than a non-empty selection ends in null after a status message,
 * except a missing FPGA section, which throws.
 */
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.ToolkitUI11.Firmware;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.UI11.ViewModels;
using AlbeNex.LR.UI11.Contracts.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class FirmwareMaintenancePageViewModel : ControllerViewModel, INavigationAware
{
    /// <summary>
    /// Returns the selected item keys ("hpd", "fpga", "bellerio", "video", "lcp"; "hpd-notice" is
    /// informational only), or null when installation must not proceed. Throws
    /// InvalidOperationException when an installable Hpd update needs an FPGA section that the
    /// manifest lacks.
    /// </summary>
    private async Task<List<string>?> PromptComponentSelectionAsync(
        FirmwareManifest manifest,
        string packageFile)
    {
        // Filled in check order, so the dialog lists components in this order.
        var items = new List<FirmwareComponentSelectionItem>();

        // Read by the FPGA step, which must include FPGA whenever Hpd is going to be installed.
        var hpdOutdated = false;
        // Keeps the Hpd item so the FPGA step can mark it read-only afterwards.
        FirmwareComponentSelectionItem? bellerioForHpdLink = null;
        if (manifest.Hpd?.Version is not null)
        {
            var packageHpdVersion = ParseHpdVersion(manifest.Hpd.Version);
            if (packageHpdVersion is null)
            {
                // Only logged: with a null package version no Hpd item is offered, but the other
                // components are still checked.
                LogManager.GetLogger().Error("Unable to parse HPD Firmware Version in install package: " + manifest.Hpd.Version);
            }

            var currentHpdVersion = ParseHpdVersion(Controller.ScannerInfo.Properties.PrireriaFirmwareVersion);

            // The manifest declares an Hpd version without binaries, so at most a notice is shown
            // and nothing can be installed for it.
            if (!manifest.Hpd.HasBinaries)
            {
                if (packageHpdVersion is not null
                    && currentHpdVersion is not null && currentHpdVersion.Value < packageHpdVersion.Value)
                {
                    items.Add(new FirmwareComponentSelectionItem
                    {
                        Key = "hpd-notice",
                        DisplayName = "Core Firmware",
                        CurrentDisplay = new VersionDisplay { Label = currentHpdVersion.Value.ToString()! },
                        NewDisplay = new VersionDisplay { Label = packageHpdVersion.Value.ToString()! },
                        IsInformational = true,
                        InfoMessage = "Core firmware requires an update that is not included in this package. " +
                                      "Contact service to obtain the required package. " +
                                      "Installation of other components can still proceed."
                    });
                }
            }
            else
            {
                // An unparseable device version counts as outdated, but an unparseable package
                // version never does. For example, device null and package parsed gives true,
                // while device parsed and package null gives false.
                hpdOutdated = packageHpdVersion is not null
                              && (currentHpdVersion is null || packageHpdVersion.Value > currentHpdVersion.Value);
                if (hpdOutdated)
                {
                    bellerioForHpdLink = new FirmwareComponentSelectionItem
                    {
                        Key = "hpd",
                        DisplayName = "Core Firmware",
                        CurrentDisplay = new VersionDisplay
                            { Label = currentHpdVersion?.ToString() ?? string.Empty },
                        NewDisplay = new VersionDisplay { Label = packageHpdVersion?.ToString() ?? string.Empty },
                        IsSelected = true,
                        EstimatedSeconds = 180
                    };
                    items.Add(bellerioForHpdLink);
                }
            }
        }

        // Checked before the FPGA step, because an Hpd install cannot go ahead without FPGA data
        // in the manifest.
        if (hpdOutdated && manifest.Fpga is null)
            throw new InvalidOperationException("FPGA is missing and required for core firmware install.");

        var fpgaForHpdIncluded = false;
        if (manifest.Fpga?.Version is not null)
        {
            var pkgFpgaVer = manifest.Fpga.Version;
            // The device build date is formatted as yyyy-MM-dd so it can be compared as text.
            // Ordinal order matches date order only when the package version uses the same
            // zero-padded format.
            var currentFpgaBuildDate = ConvertFpgaBuildDate.FromUint32String(Controller.ScannerInfo.Properties.FpgaBuildDate, "yyyy-MM-dd");
            var fpgaRel   = string.Compare(pkgFpgaVer, currentFpgaBuildDate, StringComparison.Ordinal);

            if (!manifest.Fpga.HasBinaries)
            {
                // Only a newer required FPGA blocks installation; an equal or older package
                // version passes without an item.
                if (fpgaRel > 0)
                {
                    UpdateError("Installation cannot proceed.", $"This package requires FPGA version {pkgFpgaVer} but the device has {currentFpgaBuildDate}. Contact service to obtain the required package.");
                    return null;
                }
            }
            else
            {
                var fpgaOutdated = fpgaRel > 0;
                // FPGA is offered when it is itself newer or when Hpd is being installed, even if
                // the FPGA versions are equal.
                if (hpdOutdated || fpgaOutdated)
                {
                    fpgaForHpdIncluded = true;
                    // When the versions are equal and FPGA is included only because of Hpd, both
                    // items become read-only and the FPGA versions are left blank.
                    // bellerioForHpdLink is non-null here because hpdOutdated is only true once it
                    // has been set.
                    var lockedByParent = hpdOutdated && fpgaRel == 0;
                    if (lockedByParent)
                        bellerioForHpdLink!.IsReadOnly = true;
                    items.Add(new FirmwareComponentSelectionItem
                    {
                        Key = "fpga",
                        DisplayName = "FPGA",
                        CurrentDisplay = lockedByParent ? new VersionDisplay() : new VersionDisplay { BuildDate = currentFpgaBuildDate },
                        NewDisplay = lockedByParent ? new VersionDisplay() : new VersionDisplay { BuildDate = pkgFpgaVer },
                        VersionMessage = lockedByParent ? "Required by Core Firmware installation." : string.Empty,
                        IsSelected = true,
                        IsReadOnly = hpdOutdated,
                        EstimatedSeconds = 10
                    });
                }
            }
        }

        // Keeps the control-firmware item so it can be locked when FPGA is included.
        FirmwareComponentSelectionItem? videoForBellerioLink = null;

        if (manifest.Bellerio?.Version is not null)
        {
            var bellerioPkgVer = manifest.Bellerio.Version;
            var pkgBellerioDate = ParseBuildDate(bellerioPkgVer);
            // The second format, with a double space, accepts device strings that pad single-digit
            // days with a space.
            var currentBellerioDateValid = DateOnly.TryParseExact(
                Controller.ScannerInfo.Properties.FirmwareBuildDateStr,
                new[] { "MMM d yyyy", "MMM  d yyyy" },
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None,
                out var currentBellerioDate);
            // Any difference in build date, including an unparseable device date or a null package
            // date, offers the item. Identical dates skip it.
            if (!currentBellerioDateValid || pkgBellerioDate != currentBellerioDate)
            {
                // A rollback needs both dates known and the package date older. In that case
                // IsSelected below is false, so downgrades are offered but not preselected.
                var isRollback = currentBellerioDateValid && pkgBellerioDate is not null && pkgBellerioDate < currentBellerioDate;
                videoForBellerioLink = new FirmwareComponentSelectionItem
                {
                    Key = "bellerio",
                    DisplayName = "LRM Control Firmware",
                    CurrentDisplay = new VersionDisplay
                    {
                        Label = Known(Controller.ScannerInfo.Properties.FirmwareVersionStr),
                        ReleaseDate = FormatDeviceDate(Controller.ScannerInfo.Properties.FirmwareReleaseDateStr),
                        BuildDate = currentBellerioDateValid ? currentBellerioDate.ToString("yyyy-MM-dd") : FormatDeviceDate(Controller.ScannerInfo.Properties.FirmwareBuildDateStr)
                    },
                    NewDisplay = VersionDisplay.FromVersionString(bellerioPkgVer),
                    IsSelected = !currentBellerioDateValid || pkgBellerioDate is null || pkgBellerioDate > currentBellerioDate,
                    IsRollback = isRollback,
                    EstimatedSeconds = 10
                };
                items.Add(videoForBellerioLink);
            }
        }

        // Runs after the item is built, so it overrides a deselected rollback: with FPGA included,
        // the control firmware is always installed.
        if (fpgaForHpdIncluded && videoForBellerioLink is not null)
        {
            videoForBellerioLink.IsSelected = true;
            videoForBellerioLink.IsReadOnly = true;
        }

        // Uses the same date rules as the control firmware, but nothing links this item to the
        // others.
        if (manifest.Video?.Version is not null)
        {
            var pkgVideoVer = manifest.Video.Version;
            var pkgVideoDate = ParseBuildDate(pkgVideoVer);
            var currentValid = DateOnly.TryParseExact(
                Controller.ScannerInfo.Properties.VideoBuildDateStr,
                new[] { "MMM d yyyy", "MMM  d yyyy" },
                System.Globalization.CultureInfo.InvariantCulture,
                System.Globalization.DateTimeStyles.None,
                out var currentVideoBuildDate);
            if (!currentValid || pkgVideoDate != currentVideoBuildDate)
            {
                var isRollback = currentValid && pkgVideoDate is not null && pkgVideoDate < currentVideoBuildDate;
                items.Add(new FirmwareComponentSelectionItem
                {
                    Key = "video",
                    DisplayName = "Video Control Firmware",
                    CurrentDisplay = new VersionDisplay
                    {
                        Label = Known(Controller.ScannerInfo.Properties.VideoVersionStr),
                        ReleaseDate = FormatDeviceDate(Controller.ScannerInfo.Properties.VideoReleaseDateStr),
                        BuildDate = currentValid ? currentVideoBuildDate.ToString("yyyy-MM-dd") : FormatDeviceDate(Controller.ScannerInfo.Properties.VideoBuildDateStr)
                    },
                    NewDisplay = VersionDisplay.FromVersionString(pkgVideoVer),
                    IsSelected = !currentValid || pkgVideoDate is null || pkgVideoDate > currentVideoBuildDate,
                    IsRollback = isRollback,
                    EstimatedSeconds = 10
                });
            }
        }

        if (manifest.Lcp?.Files is not null && manifest.Lcp.Files.Count > 0)
        {
            SetStep("Checking LCP configuration...");
            // Stays empty when the controller has no address or the download fails, because every
            // exception is caught and ignored.
            var filesOnEprInput = string.Empty;

            if (Controller.Address is not null)
            {
                try
                {
                    using var controllerClient = RemoteFileTransfer.CreateSftpClient(Controller.Address.ToString()!, SystemSshPort);
                    using var inputFilesListStream = new MemoryStream();
                    await RemoteFileTransfer.DownloadFileAsync(controllerClient, "/etc/prireria/config_pkgs/config_pkg.yaml", inputFilesListStream);
                    filesOnEprInput = Encoding.UTF8.GetString(inputFilesListStream.ToArray());
                }
                catch { }
            }

            // These are the setting paths the device configuration already holds. Package keys are
            // checked against them.
            var inputPaths = ExtractLeafPaths(filesOnEprInput);
            var lcpChanged = false;

            await using var lcpPkgZip = await ZipFile.OpenReadAsync(packageFile);
            // Manifest paths are stored with a leading slash, which is stripped to match zip entry
            // names. Each entry is read as a tar archive.
            foreach (var memberPath in manifest.Lcp.Files.Select(f => lcpPkgZip.GetEntry(f.TrimStart('/'))!))
            {
                await using var entryStream = await memberPath.OpenAsync();
                await using var tarReader = new TarReader(entryStream);
                while (await tarReader.GetNextEntryAsync() is { } tarEntry)
                {
                    // Only settings files count. Leading dots and slashes are trimmed so names
                    // such as "./x/sensor_settings.bin" match.
                    if (tarEntry.DataStream is not null
                        && tarEntry.Name.TrimStart('.', '/').EndsWith("sensor_settings.bin", StringComparison.OrdinalIgnoreCase))
                    {
                        using var ms = new MemoryStream();
                        await tarEntry.DataStream!.CopyToAsync(ms);
                        // Keeps only paths under "settings." and drops that prefix, so
                        // "settings.a.b" becomes "a.b" and can be matched against the device
                        // paths.
                        var packageSettingKeys = ExtractLeafPaths(Encoding.UTF8.GetString(ms.ToArray()))
                            .Where(p => p.StartsWith("settings.", StringComparison.Ordinal))
                            .Select(p => p["settings.".Length..])
                            .ToHashSet();
                        // Only key presence is compared, not values. Any package key missing on
                        // the device marks the package as changed.
                        if (!packageSettingKeys.IsSubsetOf(inputPaths))
                            lcpChanged = true;
                    }
                }
            }

            if (lcpChanged)
            {
                items.Add(new FirmwareComponentSelectionItem
                {
                    Key = "lcp",
                    DisplayName = "Laser Configuration Package",
                    NewDisplay = new VersionDisplay { Label = "Recommended Installation" },
                    IsSelected = true,
                    EstimatedSeconds = 2 * manifest.Lcp.Files.Count
                });
            }
        }

        // Checked only after the items are built, so the Hpd exception and the FPGA error above
        // can still occur first.
        if (InstallSelectDialogService is null)
        {
            UpdateError("Error in manifest.", "Installation package did not contain any install files.");
            return null;
        }

        if (items.Count == 0)
        {
            UpdateInfo("All components are already up to date.");
            return null;
        }

        // The dialog's null result means it was canceled, and an empty list means nothing was
        // selected. Both are reported below.
        var keysToInstall = await InstallSelectDialogService.PromptForComponentSelection(items);
        if (keysToInstall is null)
        {
            UpdateInfo("Installation canceled.");
            return null;
        }

        if (keysToInstall.Count == 0)
        {
            UpdateInfo("No components selected for installation.");
            return null;
        }

        return keysToInstall;
    }
}
