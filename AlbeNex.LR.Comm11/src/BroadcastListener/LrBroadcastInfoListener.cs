/*
 * Runs a background thread that binds a UDP socket, receives device broadcasts and merges each
 * into OnlineLrs, while a timer prunes stale entries every 0.5 s. The thread tries port 9999 and
 * then 9998, and exits with a warning if neither binds. Dispose stops the timer, then marks the
 * object disposed and closes the socket under _udpLock, which makes a blocked Receive throw so the
 * thread ends and can be joined.
 */
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace AlbeNex.LR.Comm11.BroadcastListener;

/// <summary>
/// Listener for broadcasts from the LRs
/// </summary>
internal class LrBroadcastInfoListener: IDisposable
{
    public LrBroadcastInfoList OnlineLrs { get; }

    private readonly Thread _threadListener;
    private UdpClient? _udp;
    private readonly Timer _timer;
    private readonly object _udpLock = new();
    private bool _disposed;

    public LrBroadcastInfoListener()
    {
        OnlineLrs = new();
        _threadListener = new Thread(ListenWorker) { IsBackground = true, Name = "BroadcastInfoListener" };
        _threadListener.Start();

        _timer = new Timer(
            _ => OnlineLrs.Prune(),
            null,
            TimeSpan.FromSeconds(.5),
            TimeSpan.FromSeconds(.5));
    }

    private void ListenWorker()
    {
        var ports = new int[] { 9999, 9998 };
        var ix = 0;

        // ix follows i & 1, so the first pass uses ports[0] and the second ports[1]; a successful
        // bind breaks out early.
        for (int i = 0; i < 2; i++, ix = (i & 1))
        {
            try
            {
                lock (_udpLock)
                {
                    // Checked under _udpLock so no socket is created after Dispose has closed the
                    // previous one.
                    if (_disposed)
                        return;
                    _udp = new UdpClient();
                }
                _udp.ExclusiveAddressUse = false;
                // ReuseAddress lets other sockets on the host bind the same broadcast port.
                _udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                _udp.Client.Bind(new IPEndPoint(IPAddress.Any, ports[ix]));
            }
            catch (Exception exception)
            {
                exception.Dismiss($"Failed to open UDP socket to listen for host broadcasts on port {ports[ix]}: {exception.Message}");
                _udp = null;
                continue;
            }

            break;
        }

        if (_udp == null)
        {
            LogManager.GetLogger().Warn("Unable to open socket to listen for host broadcasts");
            return;
        }

        IPEndPoint groupEP = new(IPAddress.Any, 0);
        try
        {
            while (true)
            {
                var bytes = _udp.Receive(ref groupEP);
                // Datagrams shorter than LrBroadcastInfo.BinarySize are dropped; longer ones are
                // passed whole.
                if (bytes.Length >= LrBroadcastInfo.BinarySize)
                {
                    var hostInfo = new LrBroadcastInfo(bytes, groupEP.Address);
                    OnlineLrs.Merge(hostInfo);
                }
            }
        }
        catch (Exception exception)
        {
            exception.Dismiss("Exception in LrBroadcastInfoListener.ListenWorker: " + exception.Message);
        }
    }

    public void Dispose()
    {
        _timer.Dispose();
        lock (_udpLock)
        {
            _disposed = true;
            try
            {
                _udp?.Close();
                _udp?.Dispose();
            }
            catch { }
        }

        if (_threadListener.IsAlive)
        {
            _threadListener.Join();
        }
    }
}
