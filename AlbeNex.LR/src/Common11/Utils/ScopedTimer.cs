using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace AlbeNex.LR.Common11.Utils;

/// <summary>
/// Logs the start of a scope, any checkpoints with the time elapsed so far, and the end of the
/// scope with its total time when disposed. Lines go out at the given level.
/// </summary>
internal sealed class ScopedTimer : IDisposable
{
    private readonly ILog _log;
    private readonly LogLevel _level;
    private readonly string _name;
    private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
    private bool _disposed;

    public ScopedTimer(ILog log, LogLevel level = LogLevel.Debug, [CallerMemberName] string name = "")
    {
        _log = log;
        _level = level;
        _name = name;
        Write($"{_name} started");
    }

    public TimeSpan Elapsed => _stopwatch.Elapsed;

    public void Checkpoint(string message) =>
        Write($"{_name} checkpoint at {_stopwatch.Elapsed.TotalMilliseconds:F1} ms: {message}");

    public void Dispose()
    {
        if (_disposed)
            return;
        _disposed = true;
        _stopwatch.Stop();
        Write($"{_name} finished in {_stopwatch.Elapsed.TotalMilliseconds:F1} ms");
    }

    private void Write(string message)
    {
        if (_log != null && _log.IsLevelEnabled(_level))
            _log.Log(_level, message);
    }
}

internal static class ScopedTimerExtensions
{
    public static ScopedTimer ScopedTimer(this ILog log, LogLevel level = LogLevel.Debug, [CallerMemberName] string name = "") =>
        new(log, level, name);
}
