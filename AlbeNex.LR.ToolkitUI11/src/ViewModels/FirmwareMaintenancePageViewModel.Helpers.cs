using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.BroadcastListener;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.Firmware;
using AlbeNex.LR.ToolkitUI11.Helpers;
using Renci.SshNet;
using YamlDotNet.Core;
using YamlDotNet.RepresentationModel;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>Page events written to the log.</summary>
internal enum UiEvents
{
    Page_OnNavigatedTo,
    Page_OnNavigatedFrom,
}

/// <summary>Texts of the firmware maintenance page.</summary>
internal static class Strings
{
    public static string FirmwareMaintenance_NoFileSelected => "No file selected";
}

/// <summary>
/// Progress and result reporting in the info bar, the version and date parsing of the component
/// comparison, package and YAML reading, and the waits for the unit to go down and come back.
/// </summary>
internal partial class FirmwareMaintenancePageViewModel
{
    #region Reporting

    private void LogPageEvent(UiEvents uiEvent = UiEvents.Page_OnNavigatedTo, [CallerMemberName] string caller = "")
    {
        LogManager.GetLogger().Info($"{GetType().Name}.{caller}: {uiEvent}");
    }

    /// <summary>Shows the current step of a running operation; the bar cannot be closed until it ends.</summary>
    private void SetStep(string step)
    {
        LogManager.GetLogger().Info(step);
        InfoBar.IsClosable = false;
        InfoBar.SetInfo(step);
    }

    private void UpdateInfo(string message)
    {
        LogManager.GetLogger().Info(message);
        InfoBar.SetInfo(message);
    }

    private void UpdateSuccess(string message)
    {
        LogManager.GetLogger().Info(message);
        InfoBar.SetSuccess(message);
    }

    private void UpdateError(string message, string? detail = null)
    {
        LogManager.GetLogger().Error(message + (detail != null ? " Details: " + detail : string.Empty));
        InfoBar.SetError(message, detail);
    }

    /// <summary>Asks the user through the page's dialog; without a dialog nothing is confirmed.</summary>
    private Task<bool> Confirm(string title, string message) =>
        ConfirmationDialogService?.Confirm(title, message) ?? Task.FromResult(false);

    /// <summary>
    /// Runs a long step while the info bar detail shows <paramref name="hint"/> and the time spent
    /// so far, once a second; the detail is cleared when the step ends.
    /// </summary>
    private async Task<T> TrackElapsed<T>(string hint, Func<Task<T>> action)
    {
        var stopwatch = Stopwatch.StartNew();
        Task<T> task = action();
        InfoBar.Detail = hint;
        while (await Task.WhenAny(task, Task.Delay(1000)) != task)
            InfoBar.Detail = $"{hint} Elapsed: {stopwatch.Elapsed:mm\\:ss}";
        InfoBar.Detail = null;
        return await task;
    }

    private Task TrackElapsed(string hint, Func<Task> action) =>
        TrackElapsed(hint, async () => { await action(); return true; });

    /// <summary>Downloads a remote file while the info bar detail shows the amount received.</summary>
    private async Task DownloadWithProgress(SftpClient sftp, string remotePath, Stream localStream)
    {
        // The progress callback runs on the transfer thread, so the bar is updated through the page's queue.
        await RemoteFileTransfer.DownloadFileWithProgressAsync(sftp, remotePath, localStream,
            (received, total) => DispatcherQueue?.TryEnqueue(() =>
                InfoBar.Detail = $"{received / 1048576.0:F1} of {total / 1048576.0:F1} MB"));
        InfoBar.Detail = null;
    }

    #endregion

    #region Versions and dates

    /// <summary>
    /// Reads "major.minor.patch" with optional release-candidate numbers after it, as in
    /// "1.4.2 Release 3.1" or "1.4.2-rc3.1"; null when no version is found.
    /// </summary>
    private static HpdVersion? ParseHpdVersion(string? version)
    {
        if (string.IsNullOrWhiteSpace(version)) return null;
        var match = System.Text.RegularExpressions.Regex.Match(version, @"(\d+)\.(\d+)\.(\d+)(?:\D+(\d+)(?:\.(\d+))?)?");
        if (!match.Success) return null;
        int Group(int i) => match.Groups[i].Success ? int.Parse(match.Groups[i].Value, CultureInfo.InvariantCulture) : 0;
        return new HpdVersion(Group(1), Group(2), Group(3), Group(4), Group(5));
    }

    /// <summary>The "Build Date: yyyy-MM-dd" of a package version string; null when absent.</summary>
    private static DateOnly? ParseBuildDate(string versionString)
    {
        var buildDate = VersionDisplay.FromVersionString(versionString).BuildDate;
        return DateOnly.TryParseExact(buildDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date
            : null;
    }

    private static string Known(string? value) => string.IsNullOrWhiteSpace(value) ? "Unknown" : value.Trim();

    /// <summary>A device date such as "Mar  5 2024" as "2024-03-05"; anything else as given.</summary>
    private static string FormatDeviceDate(string? deviceDate)
    {
        if (string.IsNullOrWhiteSpace(deviceDate)) return string.Empty;
        return DateOnly.TryParseExact(deviceDate.Trim(), new[] { "MMM d yyyy", "MMM  d yyyy" }, CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var date)
            ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
            : deviceDate.Trim();
    }

    #endregion

    #region Package and YAML

    /// <summary>The package entry a manifest names (manifest paths may start with "/").</summary>
    private static ZipArchiveEntry GetEntry(ZipArchive archive, string path) =>
        archive.GetEntry(path.TrimStart('/'))
        ?? throw new InvalidOperationException($"Package does not contain '{path}'.");

    /// <summary>
    /// The dotted key paths of every value in a YAML (or JSON) text, e.g. "settings.laser.power";
    /// values of a list count for the list's key. Text that is no YAML gives the paths read before it.
    /// </summary>
    private static HashSet<string> ExtractLeafPaths(string yaml)
    {
        var paths = new HashSet<string>(StringComparer.Ordinal);
        try
        {
            var stream = new YamlStream();
            stream.Load(new StringReader(yaml));
            foreach (var document in stream.Documents)
                AddLeafPaths(document.RootNode, string.Empty, paths);
        }
        catch (YamlException ex)
        {
            LogManager.GetLogger().Warn($"Unable to read YAML text: {ex.Message}");
        }
        return paths;
    }

    private static void AddLeafPaths(YamlNode node, string prefix, HashSet<string> paths)
    {
        switch (node)
        {
            case YamlMappingNode mapping:
                foreach (var (key, value) in mapping.Children)
                {
                    var name = (key as YamlScalarNode)?.Value ?? key.ToString();
                    AddLeafPaths(value, prefix.Length == 0 ? name : $"{prefix}.{name}", paths);
                }
                break;
            case YamlSequenceNode sequence:
                foreach (var item in sequence.Children)
                    AddLeafPaths(item, prefix, paths);
                break;
            default:
                if (prefix.Length > 0) paths.Add(prefix);
                break;
        }
    }

    /// <summary>The first value stored under <paramref name="key"/> at any depth of a YAML text; null when absent.</summary>
    private static string? ParseYamlValue(string yaml, string key)
    {
        try
        {
            var stream = new YamlStream();
            stream.Load(new StringReader(yaml));
            return stream.Documents.Select(d => FindValue(d.RootNode, key)).FirstOrDefault(v => v is not null);
        }
        catch (YamlException ex)
        {
            LogManager.GetLogger().Warn($"Unable to read YAML text: {ex.Message}");
            return null;
        }
    }

    private static string? FindValue(YamlNode node, string key)
    {
        switch (node)
        {
            case YamlMappingNode mapping:
                foreach (var (k, v) in mapping.Children)
                {
                    if (k is YamlScalarNode { Value: var name } && name == key && v is YamlScalarNode scalar)
                        return scalar.Value;
                    if (FindValue(v, key) is { } found) return found;
                }
                return null;
            case YamlSequenceNode sequence:
                return sequence.Children.Select(c => FindValue(c, key)).FirstOrDefault(v => v is not null);
            default:
                return null;
        }
    }

    #endregion

    #region Waiting for the unit

    private static async Task<bool> IsTcpPortOpenAsync(string address, int port)
    {
        using var client = new TcpClient();
        try
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(2));
            await client.ConnectAsync(address, port, timeout.Token);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>True once the SSH port stops answering within <paramref name="timeout"/>.</summary>
    private static async Task<bool> WaitForSshDown(string address, int port, TimeSpan timeout)
    {
        var stopwatch = Stopwatch.StartNew();
        while (stopwatch.Elapsed < timeout)
        {
            if (!await IsTcpPortOpenAsync(address, port)) return true;
            await Task.Delay(1000);
        }
        return false;
    }

    /// <summary>True once the SSH port answers again within <paramref name="timeout"/>.</summary>
    private static async Task<bool> WaitForSshReachable(string address, int port, TimeSpan timeout)
    {
        var stopwatch = Stopwatch.StartNew();
        while (stopwatch.Elapsed < timeout)
        {
            if (await IsTcpPortOpenAsync(address, port)) return true;
            await Task.Delay(1000);
        }
        return false;
    }

    /// <summary>True once the unit's broadcast reports it available for a connection within <paramref name="timeout"/>.</summary>
    private static async Task<bool> WaitForLrAvailableAsync(IPAddress address, TimeSpan timeout)
    {
        var stopwatch = Stopwatch.StartNew();
        while (stopwatch.Elapsed < timeout)
        {
            var available = Context.Instance.LrBroadcastInfoListener.OnlineLrs.CurrentList()
                .Where(lr => lr.IpAddress == address.ToString())
                .Select(lr => lr.Status is LrStatus.Available)
                .FirstOrDefault();
            if (available) return true;
            await Task.Delay(500);
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Called when the video install script stops at "sudo: no tty present": the video system
    /// lacks the password-free sudo rules the script needs. Putting them back needs the video
    /// system's administrator credentials, which are not part of this build, so the install stops
    /// here with that reason.
    /// </summary>
    private Task<(bool Success, string Message)> MissingSudoRulesHackAsync(string address)
    {
        SetStep("Checking video system sudo rules...");
        return Task.FromResult((false,
            $"The video system at {address} is missing the sudo rules its install script needs (sudo: no tty present). " +
            "Restoring them needs the video system's administrator credentials; contact service."));
    }
}
