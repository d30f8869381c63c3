namespace AlbeNex.LR.Comm11.Utils;

/// <summary>
/// Watches a set of wait handles on a background thread and raises OnNotify once when any of
/// them is signalled. Stop ends the watch without raising the event.
/// </summary>
internal sealed class Watchdog : IDisposable
{
    private readonly WaitHandle[] _handles;
    private readonly ManualResetEvent _stopEvent = new(false);
    private Thread? _thread;

    public Watchdog(IEnumerable<WaitHandle> handles)
    {
        _handles = handles.ToArray();
    }

    public event EventHandler? OnNotify;

    public void Start()
    {
        if (_thread != null)
        {
            return;
        }
        _stopEvent.Reset();
        _thread = new Thread(Run) { Name = "Watchdog", IsBackground = true };
        _thread.Start();
    }

    public void Stop()
    {
        _stopEvent.Set();
        var thread = _thread;
        if (thread != null && thread != Thread.CurrentThread)
        {
            thread.Join();
        }
        _thread = null;
    }

    private void Run()
    {
        var all = new WaitHandle[_handles.Length + 1];
        all[0] = _stopEvent;
        Array.Copy(_handles, 0, all, 1, _handles.Length);
        if (WaitHandle.WaitAny(all) != 0)
        {
            OnNotify?.Invoke(this, EventArgs.Empty);
        }
    }

    public void Dispose()
    {
        Stop();
        _stopEvent.Dispose();
    }
}
