using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Utils;

/// <summary>
///     Best-effort helpers for diagnostic telemetry files.
/// </summary>
/// <remarks>
///     These files are useful for engineering analysis, but missing permissions or a transient file handle
///     conflict must not interrupt the caller. Callers can use the
///     returned status to continue their primary workflow and report the diagnostic failure separately.
/// </remarks>
internal static class DiagnosticFileIO
{
    /// <summary>Creates a text writer and reports a warning when the destination is unavailable.</summary>
    public static StreamWriter? TryOpenTextWriter(string path, string operation, Action<string>? warning = null)
    {
        try
        {
            // Returns null instead of throwing; the caller owns and must dispose the writer it
            // gets.
            return new StreamWriter(path);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            ReportFailure(path, operation, ex, warning);
            return null;
        }
    }

    /// <summary>Writes diagnostic data and reports, rather than propagates, an environmental failure.</summary>
    public static bool TryWriteAllText(string path, string contents, string operation, Action<string>? warning = null)
    {
        try
        {
            File.WriteAllText(path, contents);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            ReportFailure(path, operation, ex, warning);
            return false;
        }
    }

    /// <summary>Writes diagnostic lines and reports, rather than propagates, an environmental failure.</summary>
    public static async Task<bool> TryWriteAllLinesAsync(
        string path, IEnumerable<string> lines, string operation, Action<string>? warning = null)
    {
        try
        {
            await File.WriteAllLinesAsync(path, lines);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            ReportFailure(path, operation, ex, warning);
            return false;
        }
    }

    /// <summary>Appends diagnostic data and reports, rather than propagates, an environmental failure.</summary>
    public static async Task<bool> TryAppendAllTextAsync(
        string path, string contents, string operation, Action<string>? warning = null)
    {
        try
        {
            await File.AppendAllTextAsync(path, contents);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            ReportFailure(path, operation, ex, warning);
            return false;
        }
    }

    /// <summary>Copies diagnostic data and reports, rather than propagates, an environmental failure.</summary>
    public static bool TryCopy(string sourcePath, string destinationPath, string operation, Action<string>? warning = null)
    {
        try
        {
            // Overwrites an existing destination file.
            File.Copy(sourcePath, destinationPath, overwrite: true);
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            // Both paths are reported because either side may be the cause.
            ReportFailure($"{sourcePath} to {destinationPath}", operation, ex, warning);
            return false;
        }
    }

    /// <summary>Runs a diagnostic file operation that does not fit the common writer helpers.</summary>
    public static bool TryExecute(string path, string operation, Action action, Action<string>? warning = null)
    {
        try
        {
            action();
            return true;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            ReportFailure(path, operation, ex, warning);
            return false;
        }
    }

    /// <summary>
    /// Logs a warning and passes the same text to the optional callback so the caller can show it
    /// without stopping.
    /// </summary>
    private static void ReportFailure(string path, string operation, Exception ex, Action<string>? warning)
    {
        var message = $"Unable to {operation} '{path}'. Continuing without this diagnostic file: {ex.Message}";
        LogManager.GetLogger().Warn(message);
        warning?.Invoke(message);
    }
}
