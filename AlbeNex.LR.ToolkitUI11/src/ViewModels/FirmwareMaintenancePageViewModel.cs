using System.Diagnostics;
using System.Formats.Tar;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using CommunityToolkit.Mvvm.Input;
using Microsoft.UI.Dispatching;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.BroadcastListener;
using AlbeNex.LR.Comm11.RestUtilityClient;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.ToolkitUI11.Firmware;
using AlbeNex.LR.ToolkitUI11.Helpers;
using AlbeNex.LR.ToolkitUI11.Properties;
using AlbeNex.LR.UI11.Contracts.ViewModels;
using AlbeNex.LR.UI11.ViewModels;
using Renci.SshNet;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// Provides the view model used by the firmware maintenance page.
/// </summary>
internal partial class FirmwareMaintenancePageViewModel : ControllerViewModel, INavigationAware
{
    #region Properties

    /// <summary>
    /// Refreshes the properties that depend on <c>IsOperationInProgress</c>.
    /// </summary>
    partial void OnIsOperationInProgressChanged(bool value)
    {
        // The page has no separate flags for these two properties; they are computed from
        // IsOperationInProgress, so they must be raised by hand whenever it changes.
        OnPropertyChanged(nameof(ShowConnectedControls)); // force refresh of UI
        OnPropertyChanged(nameof(ShowDisconnectedWarning)); // force refresh of UI
    }

    #endregion Properties

    #region Commands

    /// <summary>
    /// Performs a full backup of the connected light rail:
    /// <list type="bullet">
    ///   <item>LRM archive created on the core system</item>
    ///   <item>Video archive created on the video system</item>
    ///   <item>Interface, agent and toolkit logs</item>
    ///   <item>Self-Test and Fliptest logs and the last measurement files</item>
    ///   <item>Calibration files</item>
    ///   <item>Settings files</item>
    /// </list>
    /// All files are gathered into a temporary staging folder, compressed into a dated <c>Backup_&lt;timestamp&gt;.lrbkp</c>
    /// in the backup folder (encrypted when enabled in the settings), and the staging folder is deleted.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsNotBusy))]
    private async Task BackUp()
    {
        // Checked before the flags are set, so a missing connection throws without leaving the
        // page marked busy.
        if (base.Controller.Address == null)
            throw new InvalidOperationException("expecting a valid connection");

        // Set before the long remote steps so that connection drops caused by them do not raise
        // the disconnect warning; the finally block always clears it again.
        _suppressDisconnectWarning = true;
        IsOperationInProgress = true;

        // Every exit path below, including the early returns after a failed archive script, runs
        // the finally block that unlocks the page.
        try
        {
            string address = base.Controller.Address.ToString();

            // create temp folder
            string folder = Path.Combine(Path.GetTempPath(), "AlbeNexBackup", $"{DateTime.Now:yyyyMMdd_HHmmss}");
            // The staging folder name carries the time to the second, so two backups started
            // within the same second share one folder.
            Directory.CreateDirectory(folder);

            //
            // add LRM archive to folder
            //
            string zipFile = Path.Combine(folder,
                PathHelper.NameWithDate("bellerio-backup", ".tar", Host: base.Controller.HostName));
            // On false the archive script has already reported its own error, so the method just
            // returns; the staging folder is left on disk in that case.
            if (!await ArchiveAndDownload(address, SystemSshPort, "/tmp", "LRM",
                    Resources.archive_bellerio_sh, "archive-bellerio.sh", "bellerio-backup.tar", zipFile)) return;

            //
            // add video archive to folder
            //
            string zipPathVid = Path.Combine(folder,
                PathHelper.NameWithDate("video-backup", ".tar", Host: base.Controller.HostName));
            // The video archive is fetched from a separate SSH port; the core archive must succeed
            // first or this step never runs.
            if (!await ArchiveAndDownload(address, VideoSshPort, "/tmp", "Video",
                    Resources.archive_video_sh, "archive-video.sh", "video-backup.tar", zipPathVid)) return;


            //
            //  PC components of a backup
            //


            // lr logs
            string logsFolder = PathHelper.LrFolder(PathHelper.LrFilePath.ExecutableDir);
            // Log files are matched by name prefix in the executable folder; a file matching two
            // patterns is simply copied twice with overwrite.
            foreach (string pattern in new[]
                     {
                         "ClrInterface11*.log", "AlbeNex.LR.LrAgent*.log",
                         "AlbeNex.LR.Toolkit11*.log"
                     })

            foreach (string file in Directory.EnumerateFiles(logsFolder, pattern))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), overwrite: true);

            // measurements
            string measFolder = PathHelper.MeasurementsFolder(base.Controller.HostName);
            // MeasurementsFolder creates the folder if absent, so this check normally passes and
            // an empty folder adds nothing.
            if (Directory.Exists(measFolder))
            {
                // Files starting with "LastGe" are skipped even though they match "Last*.*".
                foreach (string pattern in new[] { "FlipTestLog.csv", "SelfTestLog.csv", "Last*.*" })
                    foreach (string file in Directory.EnumerateFiles(measFolder, pattern))
                        if (!Path.GetFileName(file).StartsWith("LastGe", StringComparison.OrdinalIgnoreCase))
                            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), overwrite: true);
            }

            // calibration — recursive, preserving subfolder structure
            string calFolder = PathHelper.UserCalibrationFolder(base.Controller.HostName);
            // Subfolders are kept as relative paths under "Calibration" so identically named files
            // in different subfolders do not overwrite each other.
            if (Directory.Exists(calFolder))
            {
                string calStaging = Path.Combine(folder, "Calibration");
                Directory.CreateDirectory(calStaging);
                foreach (string src in Directory.EnumerateFiles(calFolder, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(calFolder, src);
                    string dst = Path.Combine(calStaging, rel);
                    // Needed for nested files; the non-null assertion holds because dst always
                    // lies inside calStaging.
                    Directory.CreateDirectory(Path.GetDirectoryName(dst)!);
                    File.Copy(src, dst, overwrite: true);
                }
            }

            // settings
            string settingsFolder = ApplicationSettings.SettingsFolder;
            // Settings are copied into their own subfolder with the same relative-path scheme as
            // the calibration files.
            if (Directory.Exists(settingsFolder))
            {
                // create settings staging directory
                string settingsStaging = Path.Combine(folder, "MV5X Settings");
                Directory.CreateDirectory(settingsStaging);
                foreach (string src in Directory.EnumerateFiles(settingsFolder, "*", SearchOption.AllDirectories))
                {
                    string rel = Path.GetRelativePath(settingsFolder, src);
                    string dst = Path.Combine(settingsStaging, rel);
                    Directory.CreateDirectory(Path.GetDirectoryName(dst)!);
                    File.Copy(src, dst, overwrite: true);
                }
            }

            // pack backup .lrbkp, all files
            string zipPath = PathHelper.LrLogFileNameWithDate("Backup", ".lrbkp", PathHelper.LrFilePath.Toolkit_Backup,
                HostName: base.Controller.HostName, Datedir: true);

            // Runs off the UI thread; CreateFromDirectory throws if zipPath already exists, which
            // the catch reports as a failed backup.
            await Task.Run(() => ZipFile.CreateFromDirectory(folder, zipPath));

            // encrypt the backup when enabled
            if (AlbeNex.LR.Comm11.Context.Instance.ApplicationSettings.Debug.EncryptBackupFiles)
            {
                // The whole package is held in memory twice (plain and encrypted), so memory use
                // is about twice the package size.
                byte[] plainBytes = await File.ReadAllBytesAsync(zipPath);
                byte[] encryptedBytes = await Task.Run(() =>
                    HybridCipher.Encrypt(plainBytes, Resources.backup_enc_public_key));
                // The plain zip is overwritten in place; if the write fails a partly written file
                // can remain at zipPath.
                await File.WriteAllBytesAsync(zipPath, encryptedBytes);
            }

            // cleanup — delete temp folder
            try { Directory.Delete(folder, recursive: true); }
            catch (Exception ex)
            {
                // A leftover staging folder only wastes temp space, so the backup is still
                // reported as successful.
                LogManager.GetLogger().Warn($"Could not delete temporary staging folder '{folder}': {ex.Message}");
            }

            // Points at the per-host Backups folder root, while the package itself sits in a dated
            // subfolder of it.
            LastBackupFolder = PathHelper.UserBackupsFolder(base.Controller.HostName);
            UpdateSuccess("Backup complete");
        }
        catch (Exception ex)
        {
            // Only the message is shown; the exception stack is not logged here.
            UpdateError($"Backup failed.", ex.Message);
        }
        finally
        {
            // Runs on success and failure so the page always leaves the busy state and the info
            // bar can be dismissed.
            InfoBar.IsClosable = true;
            IsOperationInProgress = false;
            _suppressDisconnectWarning = false;
            // once done, refresh the page if still connected
            if (base.IsConnected) SetPageConnected(true);
        }
    }

    /// <summary>
    /// Accepts both plain and encrypted packages; the caller owns the returned archive and its
    /// in-memory stream.
    /// </summary>
    private static async Task<ZipArchive> OpenBackupArchiveAsync(string zipFile)
    {
        // read the whole file into memory
        byte[] initialBytes = await File.ReadAllBytesAsync(zipFile);

        // check if not encrypted
        if (!HybridCipher.IsHybridEncrypted(initialBytes))
            return new ZipArchive(new MemoryStream(initialBytes), ZipArchiveMode.Read);

        // decrypt and read in memory
        byte[] decryptedBytes = await Task.Run(() =>
            HybridCipher.Decrypt(initialBytes, Resources.backup_enc_private_key));

        // The decrypted bytes stay in memory for the life of the archive.
        return new ZipArchive(new MemoryStream(decryptedBytes), ZipArchiveMode.Read);
    }
    
    /// <summary>
    /// Fetches the firmware's support package over REST into the per-host Backups folder; the same
    /// busy and warning rules as BackUp apply.
    /// </summary>
    [RelayCommand(CanExecute = nameof(IsNotBusy))]
    private async Task Support()
    {
        if (Controller.Address == null)
            throw new InvalidOperationException("expecting a valid connection");

        _suppressDisconnectWarning = true;
        IsOperationInProgress = true;

        try
        {
            string address = base.Controller.Address.ToString();
            string folder = PathHelper.UserBackupsFolder(base.Controller.HostName);
            // UserBackupsFolder already creates the folder; this call is harmless if it exists.
            Directory.CreateDirectory(folder);

            //
            //  Retrieve the support package from the core firmware
            //

            SetStep("Retrieving core firmware support package...");
            StatusReply rr;

            // GetSupportPackage is likely slow
            rr = await TrackElapsed("This may take up to 4 minutes.", async () =>
            { return await RestUtilityClient.GetSupportPackage(address, folder); });

            // On failure Status carries the error text; on success it carries where the package
            // was saved.
            if (rr.Success == false)
            {
                UpdateError("Failed to retrieve support package.", rr.Status);
                return;
            }

            LastBackupFolder = folder;
            SetStep("Support package retrieved.");

            UpdateSuccess($"Support package saved to {rr.Status}.");
        }
        catch (Exception ex)
        {
            UpdateError($"Support package retrieval failed.", ex.Message);
        }
        finally
        {
            InfoBar.IsClosable = true;
            IsOperationInProgress = false;
            _suppressDisconnectWarning = false;
            // once done, refresh the page if still connected
            if (base.IsConnected) SetPageConnected(true);

        }
    }

    /// <summary>
    /// Firmware package version with optional release-candidate numbers.
    /// Versions compare field by field: major, minor, patch, then the release-candidate numbers.
    /// </summary>
    private readonly record struct HpdVersion(int Major, int Minor, int Patch, int RcMajor, int RcMinor)
        : IComparable<HpdVersion>
    {
        /// <summary>
        /// Orders lexicographically: a higher major wins regardless of the rest, e.g. 2.0.0 Release
        /// 0.0 is greater than 1.9.9 Release 9.9.
        /// </summary>
        public int CompareTo(HpdVersion other)
        {
            int c = Major.CompareTo(other.Major);
            if (c != 0) return c;
            c = Minor.CompareTo(other.Minor);
            if (c != 0) return c;
            c = Patch.CompareTo(other.Patch);
            if (c != 0) return c;
            c = RcMajor.CompareTo(other.RcMajor);
            if (c != 0) return c;
            return RcMinor.CompareTo(other.RcMinor);
        }

        public static bool operator >(HpdVersion a, HpdVersion b) => a.CompareTo(b) > 0;
        public static bool operator <(HpdVersion a, HpdVersion b) => a.CompareTo(b) < 0;

        public override string ToString() => $"{Major}.{Minor}.{Patch} Release {RcMajor}.{RcMinor}";
    }
    #endregion Commands

    #region Helper Functions

    /// <summary>
    /// Uploads an archive script to <paramref name="remoteStagingDir"/> on the light rail, runs it, and downloads
    /// the resulting <paramref name="remoteTarName"/> to <paramref name="localPath"/>.
    /// </summary>
    /// <returns><c>true</c> when the archive was downloaded; <c>false</c> when the archive script failed.</returns>
    private async Task<bool> ArchiveAndDownload(string address, int port, string remoteStagingDir, string archiveLabel,
        byte[] scriptResource, string scriptName, string remoteTarName, string localPath)
    {
        // archive remote files
        SetStep($"Archiving {archiveLabel} files.");

        // One SFTP session serves both the script upload and the archive download, and is disposed
        // when the method returns.
        using (SftpClient sftp = RemoteFileTransfer.CreateSftpClient(address, port))
        {
            await RemoteFileTransfer.UploadFileAsync(sftp,
                new MemoryStream(scriptResource), $"{remoteStagingDir}/{scriptName}");

            {
                // run the archive script
                var r = await RemoteFileTransfer.RunCommand(address, port,
                    RemoteFileTransfer.BuildRunScriptCommand(remoteStagingDir, scriptName));

                if (r.Success == false)
                {
                    // Returns before any download, so no local archive file is created for this
                    // label.
                    UpdateError($"Archive script failed: {r.ErrorMessage}"); return false;
                }
            }

            SetStep($"Downloading {archiveLabel} archive...");
            // OpenWrite does not truncate, so an existing longer file at localPath would keep
            // trailing bytes; the dated name makes a clash unlikely.
            await using FileStream zipArchiveStream = File.OpenWrite(localPath);

            // download archive from remote for backup
            await DownloadWithProgress(sftp,
                $"{remoteStagingDir}/{remoteTarName}", zipArchiveStream);
            // The file stream is disposed before the SFTP client, as using scopes unwind in
            // reverse order.
            return true;
        }
    }

    #endregion Helper Functions
}
