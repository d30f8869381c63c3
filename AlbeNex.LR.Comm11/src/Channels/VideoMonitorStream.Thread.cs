using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class VideoMonitorStream
{
    /// <summary>
    /// Subscribes to the status reports of the LR video service and keeps the latest one. A failed
    /// or ended subscription is made again after a second; the retry timer restarts a subscription
    /// that stays silent. Other video sources have no service to subscribe to.
    /// </summary>
    private void ThreadFunc()
    {
        var token = _cancellationTokenSource.Token;
        if (Source != VideoSource.LaserRadar)
        {
            return;
        }

        _retryTimer.Change(_retryTimeout, _retryTimeout);
        try
        {
            while (!token.IsCancellationRequested)
            {
                Status = VideoMonitorStatus.TryingToConnect;
                try
                {
                    using var call = InitiateStream(token);
                    while (call.ResponseStream.MoveNext(token).GetAwaiter().GetResult())
                    {
                        Volatile.Write(ref _lastUpdateTicks, DateTime.Now.Ticks);
                        Status = VideoMonitorStatus.Connected;
                        LastStatusResponse = call.ResponseStream.Current;
                    }
                }
                catch (Exception) when (token.IsCancellationRequested)
                {
                    break;
                }
                catch (Exception ex)
                {
                    ex.Dismiss("VideoMonitorStream: subscription failed", LogLevel.Warn);
                }
                token.WaitHandle.WaitOne(TimeSpan.FromSeconds(1));
            }
        }
        finally
        {
            Status = VideoMonitorStatus.NotConnected;
        }
    }
}
