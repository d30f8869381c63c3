using System.Diagnostics;
using Microsoft.UI;
using Microsoft.UI.Dispatching;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.ToolkitUI11.ViewModels;
using AlbeNex.LR.UI11.Helpers;
using Renci.SshNet;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage.Pickers;
using WinRT.Interop;
using Credentials = AlbeNex.LR.ToolkitUI11.Firmware.FirmwareManagement.Credentials;
using File = System.IO.File;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

/// <summary>
/// Provides static methods for connecting to remote devices via SSH.NET and transferring files using either SFTP or SCP (over SSH).
/// All download methods require a remote path that includes the source filename; the local destination is specified separately.
/// </summary>
public static class RemoteFileTransfer
{
    // -------------------------------------------------------------------------
    // 1. Connect via SSH.NET
    // -------------------------------------------------------------------------

    /// <summary>
    /// Creates and returns an <see cref="SftpClient"/> connection to the specified remote host.
    /// The caller is responsible for disposing the returned client when finished.
    /// </summary>
    /// <param name="host">The hostname or IP address of the remote device.</param>
    /// <param name="port">The SSH port on the remote device.</param>
    /// <param name="timeout">The connection timeout. Defaults to 8 seconds.</param>
    /// <returns>An open, connected <see cref="SftpClient"/> instance ready for use.</returns>
    public static SftpClient CreateSftpClient(string host, int port = Credentials.SystemSshPort,
        TimeSpan? timeout = null)
    {
        // Connect throws on failure, so a returned client is always connected; the caller must
        // dispose it.
        var client = new SftpClient(host, port, Credentials.Login, Credentials.Password);
        // Without a timeout argument a connect attempt gives up after 8 seconds.
        client.ConnectionInfo.Timeout = timeout ?? TimeSpan.FromSeconds(8);
        client.BufferSize = 65_536;
        client.Connect();
        return client;
    }

    // -------------------------------------------------------------------------
    // 2. Upload via SFTP
    // -------------------------------------------------------------------------

    /// <summary>
    /// Uploads a local file to the remote device using SFTP (SSH File Transfer Protocol).
    /// Any missing remote parent directories are created automatically.
    /// </summary>
    /// <param name="client">An open <see cref="SftpClient"/> connection to the remote device.</param>
    /// <param name="stream">A stream created for the file to be sent.</param>
    /// <param name="remoteFilePath">The full destination path on the remote device, including the filename.</param>
    public static async Task UploadFileAsync(SftpClient client, Stream stream, string remoteFilePath)
    {
        // Ensure parent directories exist on the remote side
        string remoteDir = Path.GetDirectoryName(remoteFilePath)?.Replace("\\", "/") ?? "/";
        // Runs synchronously on the caller's thread before the upload task starts.
        EnsureRemoteDirectoryExists(client, remoteDir);

        await Task.Run(() =>
        {
            // Rewinds so a stream already read or written is uploaded from its start; the stream
            // must be seekable.
            stream.Seek(0, SeekOrigin.Begin);
            // The true argument allows an existing remote file to be overwritten.
            client.UploadFile(stream, remoteFilePath, true);
        });
    }

    /// <summary>
    /// Uploads a local file to the remote device using SCP (Secure Copy Protocol over SSH).
    /// Any missing remote parent directories are created automatically via a remote shell command.
    /// </summary>
    /// <param name="stream">A stream created for the file to be sent.</param>
    /// <param name="remoteFilePath">The full destination path on the remote device, including the filename.</param>
    /// <param name="host">The hostname or IP address of the remote device.</param>
    /// <param name="port">The SSH port on the remote device.</param>
    public static async Task UploadFileUsingScpAsync(Stream stream, string remoteFilePath, string host, int port = Credentials.SystemSshPort)
    {
        // GetDirectoryName uses Windows separators, so backslashes are turned back into forward
        // slashes for the remote path.
        string remoteDir = Path.GetDirectoryName(remoteFilePath)?.Replace("\\", "/") ?? "/";
        {
            // Create the remote directory tree if it doesn't already exist
            var (success, msg) = await RunCommand(host, port, $"mkdir -p '{remoteDir.Replace("'", "'\\''")}'");
            // The directory must exist first; SCP does not create parent folders.
            if (success is false)
                { throw new IOException($"Failed to create remote directory {remoteDir}: {msg}"); }
        }

        // A fresh connection is built for the upload, separate from the one used by RunCommand
        // above.
        var connInfo = new ConnectionInfo(host, port, Credentials.Login,
                new PasswordAuthenticationMethod(Credentials.Login, Credentials.Password));
        try
        {
            await Task.Run(() =>
            {
                using var client = new ScpClient(connInfo);
                client.Connect();
                client.Upload(stream, remoteFilePath);
            });
        }
        catch (Exception e)
        {
            // The message names a coordinates file whatever file is being sent.
            LogManager.GetLogger().Error($"Exception uploading coordinates file: {e.Message}");
            throw new IOException($"Error transferring coordinates file to {remoteFilePath}", e);
        }
    }

    private static void EnsureRemoteDirectoryExists(SftpClient client, string remotePath)
    {
        // Walk each path segment and create any that don't yet exist
        var segments = remotePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
        // An absolute path starts from the root; a relative one starts from "." so segments
        // resolve against the SFTP login directory.
        string current = remotePath.StartsWith("/") ? "" : ".";

        foreach (var segment in segments)
        {
            // For "/tmp/a" this checks "/tmp" then "/tmp/a".
            current = current == "" ? $"/{segment}" : $"{current}/{segment}";
            if (!client.Exists(current))
                client.CreateDirectory(current);
        }
    }

    // -------------------------------------------------------------------------
    // 3. Download via SCP (via command processor)
    // -------------------------------------------------------------------------

    public static async Task ChangePermissions(string Address, string remoteFilePath, string localFilePath)
    {
        // change permissions of the remote file
        using SshClient connSystem = new SshClient(Address, "UI", "<password>");
        // Uses its own fixed login, not the shared credentials used elsewhere in this class.
        await connSystem.ConnectAsync(new CancellationToken());

        using SshCommand cmd = connSystem.RunCommand($"chmod 666 '{remoteFilePath.Replace("'", "'\\''")}'");

        using StreamReader stdOut = new StreamReader(cmd.OutputStream);
        using StreamReader stdErr = new StreamReader(cmd.ExtendedOutputStream);

        // Stdout is read fully before stderr; both are only traced, so a failing chmod does not
        // throw.
        string output = await stdOut.ReadToEndAsync();
        string errors = await stdErr.ReadToEndAsync();

        Trace.WriteLine($"STDOUT: {output}");
        {
            if (!string.IsNullOrEmpty(errors)) Trace.WriteLine($"STDERR done: {errors}");
        }

        connSystem.Disconnect();
    }

    /// <summary>
    /// Downloads a file from the remote device to a local folder using SCP (Secure Copy Protocol over SSH).
    /// On completion, when <paramref name="openAfterDownload"/> is <c>true</c>, the downloaded file is opened with its
    /// registered application.
    /// </summary>
    /// <param name="host">The hostname or IP address of the remote device.</param>
    /// <param name="port">The SSH port on the remote device.</param>
    /// <param name="remoteFilePath">The full path to the file on the remote device, including the filename, read from the remote device.</param>
    /// <param name="folderToSaveTo">The destination local folder path.</param>
    /// <param name="filenameDownloadTo">The resulting local filename.</param>
    /// <param name="openAfterDownload">If <c>true</c>, launches the downloaded file using its associated application after the transfer completes.</param>
    public static Task DownloadFileUsingScpAsync(string host, int port, string remoteFilePath, string folderToSaveTo,
            string filenameDownloadTo, bool openAfterDownload)
    {
        // Only the task setup is inside this try; exceptions thrown inside Task.Run surface
        // through the returned task and bypass this catch.
        var connInfo = new ConnectionInfo(host, port, Credentials.Login,
                new PasswordAuthenticationMethod(Credentials.Login, Credentials.Password));
        try
        {
            return Task.Run(() =>
            {
                using var client = new ScpClient(connInfo);
                client.Connect();
                var localFilePath = Path.Combine(folderToSaveTo, filenameDownloadTo);
                {
                    // create directory if missing. This should never happen.
                    EnsureTargetDirectoryExists(folderToSaveTo);

                    // download to the local file
                    client.Download(remoteFilePath, new FileInfo(localFilePath));
                }

                // Launching only happens after the download completed without throwing.
                if (openAfterDownload)
                {
                    // open with the registered application
                    ExecutableHelper.TryLaunch(localFilePath);
                }
            });
        }
        catch (Exception e)
        {
            LogManager.GetLogger().Error($"Exception during file download: {e.Message}");
            throw new IOException($"Error transferring file to {remoteFilePath}", e);
        }
    }

    // -------------------------------------------------------------------------
    // Shared Helpers
    // -------------------------------------------------------------------------

    private static void EnsureTargetDirectoryExists(string? directory)
    {
        // A null directory passes the first test and Directory.Exists(null) is false, so
        // CreateDirectory receives null.
        if (directory != string.Empty && !Directory.Exists(directory))
            Directory.CreateDirectory(directory!);
    }

    /// <summary>
    /// Executes a command string on a Linux/Debian remote host via SSH.
    /// Returns whether the command succeeded, with its stdout output on success or its exit status on failure.
    /// </summary>
    public static async Task<(bool Success, string Message)> RunCommand(string host, int port, string command,
            TimeSpan? timeout = null)
    {
        // Each call opens and closes its own SSH connection.
        using var client = new SshClient(host, port, Credentials.Login, Credentials.Password);
        {
            // The timeout covers connecting and the library's own operation waits, not the command
            // run time, which is polled below without limit.
            client.ConnectionInfo.Timeout = timeout ?? TimeSpan.FromSeconds(5);
            try
            {
                await client.ConnectAsync(default);

                using var cmd = client.CreateCommand(command);

                var asyncResult = await Task.Run(() => cmd.BeginExecute());

                // Polling keeps the caller's thread free while a long script runs; there is no
                // upper bound on the wait.
                while (!asyncResult.IsCompleted)
                {
                    await Task.Delay(200);
                }

                await Task.Run(() => cmd.EndExecute(asyncResult));

                var shellMsg1 = cmd.Result;
                var exitStatus1 = cmd.ExitStatus;

                bool success = exitStatus1 == 0;

                // A zero exit status is success with trimmed stdout; otherwise the message is only
                // the bracketed exit code, e.g. "[2]".
                return (success, success ? shellMsg1.Trim() : $"[{exitStatus1}]");
            }
            catch (SshOperationTimeoutException)
            {
                // All failures are returned as values, so callers must check Success rather than
                // catch.
                return (false, "Timeout executing command");
            }
            catch (SshException e)
            {
                return (false, e.Message);
            }
            catch (Exception e)
            {
                return (false, $"Unknown exception: {e.Message}");
            }
        }
    }

    /// <summary>
    /// Builds a POSIX shell command that runs a staged script file from within the remote
    /// staging directory. The <c>cd</c> is required so that any path strings encoded inside
    /// the script (e.g. CWD-relative defaults) resolve against the staging dir rather than
    /// whatever CWD the SSH login happened to start in. Script names are project-internal
    /// so no quote-escaping is needed.
    /// </summary>
    public static string BuildRunScriptCommand(string remoteStagingDir, string scriptFileName) =>
        $"cd {remoteStagingDir} && chmod +x '{scriptFileName}' && '{(scriptFileName.Contains('/') ? "" : "./")}{scriptFileName}'";
}
