using System;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using AlbeNex.LR.ToolkitUI11.Properties;

namespace AlbeNex.LR.ToolkitUI11.Helpers;

/// <summary>
/// Provides remote file transfer functionality for Prism scanner upgrade process.
/// </summary>
internal static class RemoteFileTransfer
{
    /// <summary>
    /// Default timeout for SSH/SFTP operations.
    /// </summary>
    private static readonly TimeSpan DefaultCommandTimeout = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Parses the embedded key text on every call, so each connection gets a fresh key object.
    /// </summary>
    private static PrivateKeyFile PrismPrivateKeyFile()
    {
        // Load the embedded SSH private key resource.
        return new PrivateKeyFile(new MemoryStream(Encoding.UTF8.GetBytes(Resources.prism_private_key)));
    }

    /// <summary>
    /// Quotes a value for safe use as a single argument in a POSIX shell command.
    /// </summary>
    private static string ShellQuote(string value)
    {
        // Wraps in single quotes and turns each inner ' into '\'' so the shell reads one literal
        // argument. Example: a'b becomes 'a'\''b'. Null becomes ''.
        return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
    }

    /// <summary>
    /// Creates an authenticated <see cref="SftpClient"/> and connects it to the specified address and port.
    /// </summary>
    /// <param name="address">IP address or hostname of the Prism device.</param>
    /// <param name="port">TCP port number for the SSH/SFTP connection.</param>
    /// <param name="timeout">Timeout for the connection. Defaults to 5 seconds.</param>
    /// <returns>A connected <see cref="SftpClient"/>. The caller is responsible for disposing it.</returns>
    public static SftpClient CreateSftpClient(string address, int port, TimeSpan? timeout = null)
    {
        // User and key are fixed; Timeout covers connecting. Connect throws on failure, and the
        // client is not disposed in that case.
        var connectionInfo = new ConnectionInfo(address, port, "bellerio", new PrivateKeyAuthenticationMethod("bellerio", PrismPrivateKeyFile()))
        {
            Timeout = timeout ?? DefaultCommandTimeout,
        };
        var client = new SftpClient(connectionInfo);
        client.Connect();
        return client;
    }

    /// <summary>
    /// Creates an authenticated <see cref="SshClient"/> and connects it to the specified address and port.
    /// </summary>
    /// <param name="address">IP address or hostname of the Prism device.</param>
    /// <param name="port">TCP port number for the SSH connection.</param>
    /// <param name="timeout">Timeout for the connection. Defaults to 5 seconds.</param>
    /// <returns>A connected <see cref="SshClient"/>. The caller is responsible for disposing it.</returns>
    public static SshClient CreateSshClient(string address, int port, TimeSpan? timeout = null)
    {
        // Same setup as the SFTP client.
        var connectionInfo = new ConnectionInfo(address, port, "bellerio", new PrivateKeyAuthenticationMethod("bellerio", PrismPrivateKeyFile()))
        {
            Timeout = timeout ?? DefaultCommandTimeout,
        };
        var client = new SshClient(connectionInfo);
        client.Connect();
        return client;
    }

    /// <summary>
    /// Builds a shell command string that changes directory, makes the named shell script executable,
    /// strips carriage returns from it, and then invokes it.
    /// </summary>
    /// <param name="remoteDir">Absolute path to the directory containing the script.</param>
    /// <param name="scriptFileName">Filename of the script (relative to <paramref name="remoteDir"/>).</param>
    /// <returns>An &amp;&amp;-joined shell command suitable for passing to <c>SshClient.RunCommand</c>.</returns>
    public static string BuildRunScriptCommand(string remoteDir, string scriptFileName)
    {
        var dir = ShellQuote(remoteDir);
        var script = ShellQuote(scriptFileName);
        // Each step runs only if the previous one succeeded. sed strips trailing CRs so a script
        // saved with CRLF endings runs under the shell; ./ makes the shell run it from the current
        // directory.
        return $"cd {dir} && chmod +x {script} && sed -i 's/\\r$//' {script} && ./{script}";
    }

    /// <summary>
    /// Builds a shell command string that makes the script at <paramref name="scriptFullPath"/> executable,
    /// strips carriage returns from it, and then invokes it directly (without changing directory).
    /// </summary>
    /// <param name="scriptFullPath">Absolute path to the shell script on the remote device.</param>
    /// <param name="sudo">If <c>true</c>, prepends <c>sudo</c> when running the script.</param>
    /// <returns>An &amp;&amp;-joined shell command suitable for passing to <c>SshClient.RunCommand</c>.</returns>
    public static string BuildRunScriptCommand(string scriptFullPath, bool sudo = false)
    {
        var script = ShellQuote(scriptFullPath);
        // Without a cd, the path must be usable as given; sudo applies to running the script only,
        // not to chmod or sed.
        return $"chmod +x {script} && sed -i 's/\\r$//' {script} && {(sudo ? "sudo " : String.Empty)}{script}";
    }

    /// <summary>
    /// Runs an SSH command on the remote device and returns the exit code, stdout, and stderr.
    /// </summary>
    /// <param name="address">IP address or hostname of the Prism device.</param>
    /// <param name="port">TCP port number for the SSH connection.</param>
    /// <param name="command">Shell command to execute.</param>
    /// <param name="timeout">Timeout for the connection. Defaults to 5 seconds.</param>
    /// <returns>A task result of <c>(exitStatus, stdout, stderr)</c>.</returns>
    public static async Task<(int ExitStatus, string Result, string Error)> RunCommandRaw(string address, int port, string command, TimeSpan? timeout = null)
    {
        try
        {
            // Connect and RunCommand block, so both run on the thread pool to keep the caller's
            // thread free.
            using var sshClient = await Task.Run(() => CreateSshClient(address, port, timeout));
            var sshCommand = await Task.Run(() => sshClient.RunCommand(command));
            // A missing exit status maps to -1, the same as a failure.
            return (sshCommand.ExitStatus ?? -1, sshCommand.Result, sshCommand.Error);
        }
        catch (Exception ex)
        {
            // Any exception, whether connecting or running, becomes exit -1 with its message in
            // Error.
            return (-1, string.Empty, ex.Message);
        }
    }

    /// <summary>
    /// Runs an SSH command on the remote device and discards stdout.
    /// </summary>
    /// <param name="address">IP address or hostname of the Prism device.</param>
    /// <param name="port">TCP port number for the SSH connection.</param>
    /// <param name="command">Shell command to execute.</param>
    /// <param name="timeout">Timeout for the connection. Defaults to 5 seconds.</param>
    /// <returns>
    /// A task result of <c>(false, errorMessage)</c> on non-zero exit, or <c>(true, string.Empty)</c> on success.
    /// </returns>
    public static async Task<(bool Success, string ErrorMessage)> RunCommand(string address, int port, string command, TimeSpan? timeout = null)
    {
        var (exitStatus, _, error) = await RunCommandRaw(address, port, command, timeout);
        // Non-zero exit returns stderr; a command that fails silently gives an empty message.
        return exitStatus == 0 ? (true, string.Empty) : (false, error);
    }

    /// <summary>
    /// -p succeeds when the folder already exists and creates missing parents.
    /// </summary>
    public static Task<(bool Success, string ErrorMessage)> EnsureRemoteFolder(string address, int port, string remoteDir, TimeSpan? timeout = null) =>
        RunCommand(address, port, "mkdir -p " + ShellQuote(remoteDir), timeout);

    /// <summary>
    /// Uploads a stream to the remote device via SFTP.
    /// </summary>
    /// <param name="client">Connected SFTP client.</param>
    /// <param name="input">Local stream to upload.</param>
    /// <param name="remotePath">Absolute destination path on the remote device.</param>
    /// <returns>A task that completes when the upload finishes.</returns>
    public static Task UploadFileAsync(SftpClient client, Stream input, string remotePath)
    {
        return Task.Run(() => client.UploadFile(input, remotePath));
    }

    /// <summary>
    /// Downloads a remote file into a local stream via SFTP.
    /// </summary>
    /// <param name="client">Connected SFTP client.</param>
    /// <param name="remotePath">Absolute path of the source file on the remote device.</param>
    /// <param name="localStream">Local stream to write the downloaded data into.</param>
    /// <returns>A task that completes when the download finishes.</returns>
    public static Task DownloadFileAsync(SftpClient client, string remotePath, Stream localStream)
    {
        return Task.Run(() => client.DownloadFile(remotePath, localStream));
    }

    /// <summary>
    /// Downloads a remote file via SFTP, reporting byte progress to <paramref name="onProgress"/> at regular intervals.
    /// The synchronous <see cref="SftpClient.DownloadFile"/> call is offloaded to a thread-pool thread;
    /// progress is delivered via the library's own download callback.
    /// </summary>
    /// <param name="client">Connected SFTP client.</param>
    /// <param name="remotePath">Absolute path of the source file on the remote device.</param>
    /// <param name="localStream">Local stream to write the downloaded data into.</param>
    /// <param name="onProgress">
    /// Invoked with <c>(bytesReceived, totalBytes)</c> at most once per <paramref name="reportInterval"/>
    /// on a background thread.
    /// Callers are responsible for marshalling the call to the appropriate UI dispatcher if needed.
    /// </param>
    /// <param name="reportInterval">Minimum time between <paramref name="onProgress"/> invocations.
    /// Defaults to 250 ms.</param>
    /// <returns>A task that completes when the download finishes.</returns>
    public static async Task DownloadFileWithProgressAsync(
        SftpClient client,
        string remotePath,
        Stream localStream,
        Action<ulong, ulong> onProgress,
        TimeSpan? reportInterval = null)
    {
        // Size is read once before the transfer, so a file that grows while downloading can report
        // more received than total.
        var totalBytes = (ulong)client.GetAttributes(remotePath).Size;
        var interval = reportInterval ?? TimeSpan.FromMilliseconds(250);
        var intervalTicks = (long)(interval.TotalSeconds * Stopwatch.Frequency);
        // Starting from now means the first report comes after one full interval, not on the first
        // chunk.
        long lastReport = Stopwatch.GetTimestamp();

        // The progress callback is fired on the background thread performing the SFTP transfer.
        await Task.Run(() =>
        {
            client.DownloadFile(remotePath, localStream, received =>
            {
                var now = Stopwatch.GetTimestamp();
                // Fewer ticks than the interval since the last report: skip it. The last chunk may
                // never be reported.
                if (now - lastReport < intervalTicks)
                {
                    return;
                }

                lastReport = now;
                onProgress(received, totalBytes);
            });
        });
    }

    /// <summary>
    /// Lists the contents of a remote directory via SFTP, optionally filtering the results.
    /// </summary>
    /// <param name="client">Connected SFTP client.</param>
    /// <param name="remoteDir">Absolute path of the directory to list.</param>
    /// <param name="filter">
    /// Optional predicate applied to each <see cref="ISftpFile"/> entry. If <c>null</c>, all entries are returned.
    /// </param>
    /// <returns>A task result containing the filtered array of directory entries.</returns>
    public static Task<ISftpFile[]> ListDirectoryAsync(SftpClient client, string remoteDir, Func<ISftpFile, bool> filter = null)
    {
        return Task.Run(() =>
        {
            var items = client.ListDirectory(remoteDir);
            if (filter is not null)
            {
                // Filtering happens on the already fetched listing, so "." and ".." reach the
                // filter too.
                items = items.Where(filter);
            }
            return items.ToArray();
        });
    }
}
