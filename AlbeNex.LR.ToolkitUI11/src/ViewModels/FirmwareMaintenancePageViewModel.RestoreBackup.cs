/*
 * Restores a controller's settings from a user-chosen backup zip. It extracts the desktop and
 * firmware settings and a system-info file from a tar inside the zip, and asks for confirmation
 * when the backup's source can't be read or its serial differs from the connected system. Over SSH
 * it checks for a merge tool on the device, then disconnects and stops the firmware. It uploads
 * each settings file over SFTP, merges it into the live file, restarts the firmware, waits for the
 * system, reconnects and writes a local log of the merge output. Page flags are set during the run
 * and reset in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.UI11.Contracts.Services;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.Services;
using AlbeNex.LR.UI11.ViewModels;
using Renci.SshNet;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class FirmwareMaintenancePageViewModel : ControllerViewModel, INavigationAware
{
    /// <summary>
    /// Cancelling the file dialog returns before any page state changes; after that, any exception
    /// inside the try is caught below and shown through UpdateError instead of reaching the caller.
    /// </summary>
    private async Task RunRestoreBackupAsync()
    {
        if (Controller.Address is null)
            throw new InvalidOperationException("expecting a valid connection");

        var zipPath = await li.OpenFile(new OpenFileDialogOptions
        {
            Folder = PathHelper.UserBackupsFolder(Controller.HostName),
            Filters = ["Backup Files (*.lrbkp)|*.lrbkp"],
        });
        if (string.IsNullOrEmpty(zipPath)) return;

        // Set before the deliberate disconnect further down and cleared again in the finally
        // block.
        _suppressDisconnectWarning = true;
        IsOperationInProgress = true;
        // The address is read once here, so that the SSH commands, the availability wait and the
        // reconnect all use it even after the controller has been disconnected.
        var address = Controller.Address.ToString();
        try
        {
            SetStep("Reading backup file...");
            // All wanted tar members are buffered in memory, so the archive is fully closed before
            // any remote work starts.
            byte[]? desktopBytes = null, firmwareBytes = null, sysInfoBytes = null;
            ZipArchive? archive = await OpenBackupArchiveAsync(zipPath);
            try
            {
                // Only the first entry matching bellerio-backup*.tar is used, and it is matched on
                // the file name alone, whatever folder it sits in inside the zip.
                var tarEntry = archive.Entries.FirstOrDefault(e =>
                    e.Name.StartsWith("bellerio-backup", StringComparison.OrdinalIgnoreCase) &&
                    e.Name.EndsWith(".tar", StringComparison.OrdinalIgnoreCase));
                if (tarEntry is null)
                {
                    UpdateError("Restore failed.", "No bellerio-backup_*.tar found in the selected zip file.");
                    return;
                }
                var tarStream = await tarEntry.OpenAsync();
                try
                {
                    // With leaveOpen false, disposing the reader also closes tarStream.
                    var tarReader = new TarReader(tarStream, leaveOpen: false);
                    try
                    {
                        TarEntry? tarItem;
                        while ((tarItem = await tarReader.GetNextEntryAsync()) is not null)
                        {
                            // Entries that have no data stream, such as directories, are skipped.
                            if (tarItem.DataStream is null) continue;
                            // TrimStart removes every leading '.' and '/', so
                            // "./config/DesktopSettings.json" and "/config/DesktopSettings.json"
                            // both become "config/DesktopSettings.json" before the comparisons.
                            var tarName = tarItem.Name.TrimStart('.', '/');
                            // If the tar holds the same name twice, the later entry overwrites the
                            // bytes read earlier.
                            if (tarName.Equals("config/DesktopSettings.json", StringComparison.OrdinalIgnoreCase))
                            {
                                using var ms = new MemoryStream(); await tarItem.DataStream.CopyToAsync(ms); desktopBytes = ms.ToArray();
                            }
                            else if (tarName.Equals("config/FirmwareSettings.json", StringComparison.OrdinalIgnoreCase))
                            {
                                using var ms = new MemoryStream(); await tarItem.DataStream.CopyToAsync(ms); firmwareBytes = ms.ToArray();
                            }
                            else if (tarName.Equals("core-info-files/sys_info.yaml", StringComparison.OrdinalIgnoreCase))
                            {
                                using var ms = new MemoryStream(); await tarItem.DataStream.CopyToAsync(ms); sysInfoBytes = ms.ToArray();
                            }
                        }
                    }
                    finally { await tarReader.DisposeAsync(); }
                }
                finally { await tarStream.DisposeAsync(); }
            }
            finally { await archive.DisposeAsync(); }

            // At least one settings file is required; sys_info.yaml is optional and only drives
            // the confirmation below.
            if (desktopBytes is null && firmwareBytes is null)
            {
                UpdateError("Restore failed.", "Neither DesktopSettings.json nor FirmwareSettings.json found in the backup tar's config/ folder.");
                return;
            }

            if (sysInfoBytes is null)
            {
                var confirmed = await Confirm("Possible Conflict", $"Cannot determine the source of the backup file.{Environment.NewLine}Are you sure you want to continue?");
                if (!confirmed)
                {
                    UpdateInfo("Restore canceled.");
                    return;
                }
            }
            else
            {
                // Only the proc_serial_number value is compared with the connected system's serial
                // number.
                var sysInfoSerial = ParseYamlValue(Encoding.UTF8.GetString(sysInfoBytes), "proc_serial_number");
                var currentSerial = Controller.ScannerInfo.Properties.LrmSerialNumber;
                // The prompt appears only when both serials are non-blank and differ ignoring
                // case; if either one is blank, the restore goes on without asking.
                if (!string.IsNullOrWhiteSpace(sysInfoSerial) && !string.IsNullOrWhiteSpace(currentSerial)
                    && !string.Equals(sysInfoSerial, currentSerial, StringComparison.OrdinalIgnoreCase))
                {
                    var confirmed = await Confirm("Possible Conflict", $"This backup possibly came from a different system.{Environment.NewLine}Are you sure you want to continue?");
                    if (!confirmed)
                    {
                        UpdateInfo("Restore canceled.");
                        return;
                    }
                }
            }

            SetStep("Checking for merge tool...");
            // test -x exits with 0 only if the file exists and is executable; it is checked before
            // disconnecting, so a missing tool aborts while the firmware is still running.
            var (mergeCheckCode, _, _) = await Helpers.RemoteFileTransfer.RunCommandRaw(address, SystemSshPort,
                "test -x /home/bellerio/bin/merge-config-cli");
            if (mergeCheckCode != 0)
            {
                UpdateError("Restore failed.", "merge-config-cli not found or not executable at /home/bellerio/bin/merge-config-cli.");
                return;
            }

            try
            {
                SetStep("Disconnecting from system...");
                await Controller.DisconnectAsync();
                SetStep("Stopping firmware...");
                await TrackElapsed("This may take up to a minute.", () => Controller.RestService.StopFirmware());
            }
            catch (Exception ex)
            {
                // Sent to the outer catch with added context, so no file is uploaded after a
                // failed stop.
                throw new Exception($"Unable to stop firmware: {ex.Message}");
            }

            // Once the firmware has been stopped, an exception from the transfer is held until
            // the firmware has been restarted, and then goes to the outer catch.
            var logLines = new List<string>();
            // Holds the base names whose merge exited non-zero; a failed merge does not stop the
            // next file from being processed.
            var mergeErrors = new List<string>();
            Exception? transferError = null;
            try
            {
                using var sftp = Helpers.RemoteFileTransfer.CreateSftpClient(address, SystemSshPort);
                // Fixed order: DesktopSettings is processed first, then FirmwareSettings, and a
                // file missing from the backup is skipped.
                var configFiles = new[]
                {
                    (desktopBytes, "DesktopSettings"),
                    (firmwareBytes, "FirmwareSettings"),
                };
                foreach (var (configBytes, baseName) in configFiles)
                {
                    if (configBytes is null) continue;
                    var restoreName = $"{baseName}-restore.json";
                    // Each file is uploaded beside the live one and the tool merges it in,
                    // destination first. For example, DesktopSettings is uploaded to
                    // DesktopSettings-restore.json and merged into DesktopSettings.json.
                    var remoteRestorePath = $"/home/bellerio/config/{restoreName}";
                    var remoteDestPath = $"/home/bellerio/config/{baseName}.json";
                    SetStep($"Uploading {restoreName}...");
                    await Helpers.RemoteFileTransfer.UploadFileAsync(sftp, new MemoryStream(configBytes), remoteRestorePath);
                    SetStep($"Merging {baseName}...");
                    var (mergeCode, mergeOut, mergeErr) = await Helpers.RemoteFileTransfer.RunCommandRaw(address,
                        SystemSshPort, $"/home/bellerio/bin/merge-config-cli {remoteDestPath} {remoteRestorePath}");
                    // Stdout is logged if it has any text; otherwise stderr is logged.
                    var mergeOutput = mergeOut.Length > 0 ? mergeOut : mergeErr;
                    if (mergeCode != 0)
                        mergeErrors.Add(baseName);
                    // Each file adds three log lines, for example "=== FirmwareSettings (failed,
                    // exit code 2) ===", then the trimmed output, then a blank line.
                    logLines.Add($"=== {baseName} ({(mergeCode == 0 ? "success" : $"failed, exit code {mergeCode}")}) ===");
                    logLines.Add(mergeOutput.TrimEnd());
                    logLines.Add(string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Held here so that the restart below still runs.
                transferError = ex;
            }

            // Runs whether or not the transfer failed. A failure here is thrown first, so it is
            // reported instead of any held transfer error.
            try
            {
                SetStep("Starting firmware...");
                await TrackElapsed("This may take up to a minute.", () => Controller.RestService.StartFirmware(force: false));
                SetStep("Waiting for system to become available...");
                // Waits up to two minutes for the system to be fully available before the
                // reconnect is attempted.
                var lrFullyAvailable = await WaitForLrAvailableAsync(IPAddress.Parse(address), TimeSpan.FromMinutes(2));
                if (!lrFullyAvailable)
                    throw new Exception("System did not become available after starting firmware.");
                SetStep("Connecting to system...");
                await Controller.ConnectAsync(IPAddress.Parse(address));
            }
            catch (Exception ex)
            {
                throw new Exception($"Unable to start firmware or connect: {ex.Message}");
            }

            // The held transfer error is only raised after the firmware is back up and
            // reconnected, and it skips writing the log.
            if (transferError is not null)
                throw transferError;

            // The log goes to the host's backups folder, and its file name carries a timestamp to
            // the second.
            var logPath = Path.Combine(PathHelper.UserBackupsFolder(Controller.HostName), $"restore-log_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
            await File.WriteAllLinesAsync(logPath, logLines);
            LastBackupFolder = PathHelper.UserBackupsFolder(Controller.HostName);

            // Merge failures still count as a completed restore; only the names of the failed
            // files are listed, and their details are in the log.
            if (mergeErrors.Count > 0)
                UpdateError("Restore completed with errors.", $"Failed to merge: {string.Join(", ", mergeErrors)}. See restore log for details.");
            else
                UpdateSuccess("Restore complete.");
        }
        catch (Exception ex)
        {
            UpdateError("Restore failed.", ex.Message);
        }
        finally
        {
            // Runs on success, failure and cancellation alike. The page is re-enabled only if the
            // reconnect left it connected.
            InfoBar.IsClosable = true;
            IsOperationInProgress = false;
            _suppressDisconnectWarning = false;
            if (IsConnected)
                SetPageConnected(true);
        }
    }
}
