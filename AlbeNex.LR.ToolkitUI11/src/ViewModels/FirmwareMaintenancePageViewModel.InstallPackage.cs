/*
 * Installs a firmware package zip onto the connected controller one component at a time, as picked
 * in the selected set, and reports each stage through SetStep. Video files go first over SFTP to
 * /tmp on the video SSH port. If hpd, fpga or bellerio is picked, the controller is disconnected
 * and the firmware stopped before those parts are written. Afterwards the system is either
 * rebooted (after FPGA) or has its firmware restarted, and is then reconnected. LCP files are
 * installed last, after reconnection. A reported failure in the hpd, fpga or bellerio steps calls
 * RestoreFirmwareAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AlbeNex.LR.Comm11.RestUtilityClient;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUI11.Models;
using AlbeNex.LR.ToolkitUI11.Firmware;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal partial class FirmwareMaintenancePageViewModel : ControllerViewModel, UI11.Contracts.ViewModels.INavigationAware
{
    /// <summary>
    /// Returns (true, empty) on success, or false with a user-facing message at the first failing
    /// step. Exceptions from archive access, uploads and the video and hpd steps are not caught
    /// here and reach the caller. Requires a connected Controller.Address.
    /// </summary>
    private async Task<(bool Success, string Message)> InstallPackageAsync(string packageFile, FirmwareManifest manifest, IReadOnlySet<string> selected)
    {
        if (Controller.Address == null)
            throw new InvalidOperationException("expecting a valid connection");

        var address = Controller.Address.ToString();

        // Depends only on the selection, so firmware is stopped and later restarted even when the
        // matching manifest section is null. Video and LCP alone never stop the firmware.
        var isInstalling = selected.Contains("hpd") || selected.Contains("fpga") || selected.Contains("bellerio");
        if (selected.Contains("video") && manifest.Video != null)
        {
            // One SFTP client and one opened archive serve every video upload and the install
            // script.
            using var sftp = RemoteFileTransfer.CreateSftpClient(address, VideoSshPort);
            SetStep("Uploading video files...");
            await using var archive = await ZipFile.OpenReadAsync(packageFile);
            foreach (var file in manifest.Video.Files)
            {
                // A manifest entry ending in '/' names a folder in the archive. The folder is
                // recreated under /tmp and every file beneath it is uploaded.
                if (file.EndsWith('/'))
                {
                    var folderName = file.TrimEnd('/');
                    var remoteFolder = string.Concat("/tmp/", folderName);
                    var (created, createOutput) = await RemoteFileTransfer.EnsureRemoteFolder(address, VideoSshPort, remoteFolder);
                    if (!created)
                    {
                        return ( false, $"Failed to create remote directory {remoteFolder}: {createOutput}" );
                    }

                    // The non-empty Name test skips directory entries. Files are placed by Name
                    // alone, so "assets/img/a.png" lands at /tmp/assets/a.png, flattening any
                    // subfolders.
                    var entries = archive.Entries.Where(e => e.FullName.StartsWith(folderName + "/", StringComparison.Ordinal) && !string.IsNullOrEmpty(e.Name));
                    foreach (var folderEntry in entries)
                    {
                        await using var folderStream = await folderEntry.OpenAsync();
                        await RemoteFileTransfer.UploadFileAsync(sftp, folderStream, $"{remoteFolder}/{folderEntry.Name}");
                    }
                }
                else
                {
                    await using var fileStream = await GetEntry(archive, file).OpenAsync();
                    // Only the file name is kept, so "bin/setup.sh" uploads to /tmp/setup.sh. Two
                    // files with the same name in different folders overwrite each other.
                    await RemoteFileTransfer.UploadFileAsync(sftp, fileStream, string.Concat("/tmp/", Path.GetFileName(file)));
                }
            }

            if (manifest.Video.InstallScript != null)
            {
                await using var scriptStream = await GetEntry(archive, manifest.Video.InstallScript).OpenAsync();
                await RemoteFileTransfer.UploadFileAsync(sftp, scriptStream, string.Concat("/tmp/", Path.GetFileName(manifest.Video.InstallScript)));

                SetStep("Running video install script...");
                var (ok, output) = await RemoteFileTransfer.RunCommand(address, VideoSshPort, RemoteFileTransfer.BuildRunScriptCommand("/tmp", Path.GetFileName(manifest.Video.InstallScript)));
                if (!ok)
                {
                    // Only the "sudo: no tty present" failure is retried, once, after
                    // MissingSudoRulesHackAsync. Any other output is returned as the error.
                    if (!output.Contains("sudo: no tty present"))
                    {
                        return ( false, $"Video install script failed: {output}" );
                    }

                    var (sudoOk, sudoOutput) = await MissingSudoRulesHackAsync(address);
                    if (!sudoOk)
                    {
                        return ( false, sudoOutput );
                    }

                    SetStep("Running video install script...");
                    var (retryOk, retryOutput) = await RemoteFileTransfer.RunCommand(address, VideoSshPort, RemoteFileTransfer.BuildRunScriptCommand("/tmp", Path.GetFileName(manifest.Video.InstallScript)));
                    if (!retryOk)
                    {
                        return ( false, $"Video install script failed: {retryOutput}" );
                    }
                }
            }
        }

        if (isInstalling)
        {
            try
            {
                // The connection is dropped before the firmware stops and is reopened later by the
                // reboot or start path. A failure in either step returns without calling
                // RestoreFirmwareAsync.
                SetStep("Disconnecting from system...");
                await Controller.DisconnectAsync();

                SetStep("Stopping firmware...");
                await TrackElapsed("This may take up to a minute.", () => system.StopFirmware(address));
            }
            catch (Exception e)
            {
                return ( false, $"Unable to Stop Firmware: {e.Message}" );
            }
        }

        // Records that the startup symlink was removed, so it can be recreated below when the
        // bellerio step does not run.
        var isFirmwareDisabled = false;
        if (selected.Contains("hpd") && manifest.Hpd != null)
        {
            isFirmwareDisabled = true;

            SetStep("Disabling firmware on startup...");
            // Removing the symlink keeps the firmware from loading on startup while the core
            // package is replaced.
            var (ok, output) = await RemoteFileTransfer.RunCommand(address, SystemSshPort, "rm -f /home/bellerio/libPrireriaBellerioAPI.so");
            if (!ok)
            {
                await RestoreFirmwareAsync(address);
                return ( false, $"Failed to remove firmware symlink: {output}" );
            }

            SetStep("Installing core firmware...");
            await using var archive = await ZipFile.OpenReadAsync(packageFile);
            // Only the first hpd file is installed. Its entry stream is passed straight to
            // system.InstallPackageAsync.
            await using (var hpdStream = await GetEntry(archive, manifest.Hpd.Files[0]).OpenAsync())
            {
                var status = await TrackElapsed("This may take a few minutes.", () => system.InstallPackageAsync(address, hpdStream));

                if (!status.Success)
                {
                    await RestoreFirmwareAsync(address);
                    return ( false, $"Failed to install core firmware: {status.Status}" );
                }

                SetStep("Core firmware installed.");
            }
        }

        // Set only when the FPGA branch finishes. It chooses a full reboot over a plain firmware
        // start below.
        var isRebootRequired = false;
        if (selected.Contains("fpga") && manifest.Fpga != null)
        {
            using var sftp = RemoteFileTransfer.CreateSftpClient(address, SystemSshPort);
            SetStep("Uploading FPGA files...");
            await using var archive = await ZipFile.OpenReadAsync(packageFile);
            // Only the first FPGA file is uploaded.
            await using var fpgaStream = await GetEntry(archive, manifest.Fpga.Files[0]).OpenAsync();
            await RemoteFileTransfer.UploadFileAsync(sftp, fpgaStream, string.Concat("/tmp/", Path.GetFileName(manifest.Fpga.Files[0])));

            if (manifest.Fpga.InstallScript != null)
            {
                await using var scriptStream = await GetEntry(archive, manifest.Fpga.InstallScript).OpenAsync();
                await RemoteFileTransfer.UploadFileAsync(sftp, scriptStream, string.Concat("/tmp/", Path.GetFileName(manifest.Fpga.InstallScript)));

                SetStep("Running FPGA install script...");
                var (exitCode, stdout, _) = await RemoteFileTransfer.RunCommandRaw(address, SystemSshPort, RemoteFileTransfer.BuildRunScriptCommand("/tmp", Path.GetFileName(manifest.Fpga.InstallScript)));
                if (exitCode != 0)
                {
                    // Reports only the last non-empty trimmed stdout line. For "loading\nerror:
                    // bad image\n" this is "error: bad image", and for empty stdout it is an empty
                    // string.
                    var lastLine = stdout.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).LastOrDefault() ?? string.Empty;
                    if (isInstalling)
                        await RestoreFirmwareAsync(address);
                    return ( false, $"FPGA install script failed: {lastLine}" );
                }
            }

            isRebootRequired = true;
            SetStep("FPGA installed.");
        }

        // Bellerio files are flattened into /tmp by file name, the same way as video files.
        if (selected.Contains("bellerio") && manifest.Bellerio != null)
        {
            using var sftp = RemoteFileTransfer.CreateSftpClient(address, SystemSshPort);
            SetStep("Uploading LRM files...");
            await using var archive = await ZipFile.OpenReadAsync(packageFile);
            foreach (var file in manifest.Bellerio.Files)
            {
                await using var fileStream = await GetEntry(archive, file).OpenAsync();
                await RemoteFileTransfer.UploadFileAsync(sftp, fileStream, string.Concat("/tmp/", Path.GetFileName(file)));
            }

            if (manifest.Bellerio.InstallScript != null)
            {
                await using var scriptStream = await GetEntry(archive, manifest.Bellerio.InstallScript).OpenAsync();
                await RemoteFileTransfer.UploadFileAsync(sftp, scriptStream, string.Concat("/tmp/", Path.GetFileName(manifest.Bellerio.InstallScript)));

                SetStep("Running LRM install script...");
                var (ok, output) = await RemoteFileTransfer.RunCommand(address, SystemSshPort, RemoteFileTransfer.BuildRunScriptCommand("/tmp", Path.GetFileName(manifest.Bellerio.InstallScript)));
                if (!ok)
                {
                    if (isInstalling)
                        await RestoreFirmwareAsync(address);
                    return ( false, $"LRM install script failed: {output}" );
                }
            }
        }
        else if (isFirmwareDisabled)
        {
            SetStep("Enabling firmware on startup...");
            var (ok, output) = await RemoteFileTransfer.RunCommand(address, SystemSshPort, "ln -sf /home/bellerio/bin/libPrireriaBellerioAPI.so /home/bellerio/libPrireriaBellerioAPI.so");
            if (!ok)
            {
                // Returns without restarting the firmware or reconnecting.
                return ( false, $"Failed to restore firmware symlink: {output}" );
            }
        }

        // Runs only after firmware was stopped, so video-only or LCP-only installs never restart
        // or reconnect here.
        if (isInstalling)
        {
            if (isRebootRequired)
            {
                SetStep("Rebooting system...");
                // The command result is not checked. The reboot is judged by SSH going offline
                // within 30 seconds.
                var (ok, output) = await RemoteFileTransfer.RunCommand(address, SystemSshPort, "sudo /sbin/reboot");

                SetStep("Waiting for system to go offline...");
                if (!await WaitForSshDown(address, SystemSshPort, TimeSpan.FromSeconds(30)))
                {
                    return ( false, "Unable to reboot via remote call, please power cycle." );
                }

                SetStep("Waiting for system to come back online...");
                // The timeouts are sequential: up to 30 seconds for SSH to drop, 2 minutes for it
                // to return, then 2 more minutes for the system to become available.
                if (!await TrackElapsed("This may take a minute.", () => WaitForSshReachable(address, SystemSshPort, TimeSpan.FromMinutes(2))))
                {
                    return ( false, "System did not come back online within the expected timeout." );
                }

                try
                {
                    SetStep("Waiting for system to become available...");
                    // IPAddress.Parse throws FormatException on a bad address string, and the
                    // catch below turns that into a failure message.
                    if (!await TrackElapsed("This may take up a couple of minutes.", () => WaitForLrAvailableAsync(IPAddress.Parse(address), TimeSpan.FromMinutes(2))))
                    {
                        return ( false, "System did not become available." );
                    }

                    SetStep("Connecting to system...");
                    await Controller.ConnectAsync(IPAddress.Parse(address));
                }
                catch (Exception ex)
                {
                    return ( false, $"Unable to Start Firmware or Connect: {ex.Message}" );
                }
            }
            else
            {
                try
                {
                    // Without FPGA changes, a firmware start is enough and no reboot is done.
                    SetStep("Starting firmware...");
                    await TrackElapsed("This may take up to a minute.", () => system.StartFirmware(address));

                    SetStep("Waiting for system to become available...");
                    if (!await WaitForLrAvailableAsync(IPAddress.Parse(address), TimeSpan.FromMinutes(2)))
                    {
                        return ( false, "System did not become available after starting firmware." );
                    }

                    SetStep("Connecting to system...");
                    await Controller.ConnectAsync(IPAddress.Parse(address));
                }
                catch (Exception ex)
                {
                    return ( false, $"Unable to Start Firmware or Connect: {ex.Message}" );
                }
            }
        }

        // Runs after reconnection, because system.InstallLCP needs the firmware running on the
        // target.
        if (selected.Contains("lcp") && manifest.Lcp != null)
        {
            SetStep("Installing Laser Configuration Package...");
            await using var archive = await ZipFile.OpenReadAsync(packageFile);
            foreach (var lcp in manifest.Lcp.Files)
            {
                var entry = GetEntry(archive, lcp);

                // Each LCP is extracted to the user temp folder under its own file name, since
                // system.InstallLCP takes a path rather than a stream.
                var tempPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(lcp));
                try
                {
                    // The archive stream and the file are disposed before InstallLCP runs, so the
                    // temp file is complete and closed.
                    await using (var stream = await entry.OpenAsync())
                    {
                        await using var file = File.Create(tempPath);
                        await stream.CopyToAsync(file);
                    }

                    var response = await TrackElapsed("This may take a moment.", () => system.InstallLCP(address, tempPath));
                    if (!response.Success)
                    {
                        // Stops at the first failed LCP. LCPs installed before it stay installed.
                        return ( false, $"Failed to install LCP: {response.Status}" );
                    }
                }
                finally
                {
                    // Runs on success and failure alone. File.Delete does not throw when the file
                    // is missing, for example if File.Create failed.
                    File.Delete(tempPath);
                }
            }

            SetStep("LCP installed.");
        }

        // The empty message is what callers get on success.
        SetStep("Installation complete.");
        return ( true, string.Empty );
    }

    /// <summary>
    /// Best-effort rollback used after a failed install step: recreates the startup symlink, starts
    /// the firmware, and reconnects only if the system becomes available within 2 minutes. The
    /// relink result is ignored, and any exception is swallowed, so the caller still returns its
    /// own failure message rather than one from the rollback.
    /// </summary>
    private async Task RestoreFirmwareAsync(string address)
    {
        try
        {
            SetStep("Enabling firmware on startup...");
            await RemoteFileTransfer.RunCommand(address, SystemSshPort, "ln -sf /home/bellerio/bin/libPrireriaBellerioAPI.so /home/bellerio/libPrireriaBellerioAPI.so");

            SetStep("Starting firmware...");
            await TrackElapsed("This may take up to a minute.", () => system.StartFirmware(address));

            SetStep("Waiting for system to become available...");
            if (await WaitForLrAvailableAsync(IPAddress.Parse(address), TimeSpan.FromMinutes(2)))
            {
                SetStep("Connecting to system...");
                await Controller.ConnectAsync(IPAddress.Parse(address));
            }
        }
        catch (Exception)
        {
            // The original failure is reported to the caller.
        }
    }
}
