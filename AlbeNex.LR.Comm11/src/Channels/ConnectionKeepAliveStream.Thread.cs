using Grpc.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class ConnectionKeepAliveStream
{
    /// <summary>
    /// Opens the keep-alive stream (InitiateStream signals Start either way), then pings once per
    /// keep-alive period until Stop. Once an opened stream ends, for any reason, StreamEndedEvent
    /// is set; the session's watchdog listens for it.
    /// </summary>
    private void ThreadFunc()
    {
        var token = _cancellationTokenSource!.Token;
        AsyncDuplexStreamingCall<ConnectionMessage, ConnectionMessage> stream;
        try
        {
            stream = InitiateStream(token);
        }
        catch (Exception)
        {
            // FailureMessage holds the reason; Start reports it to the caller.
            return;
        }

        try
        {
            var period = TimeSpan.FromSeconds(Context.Instance.ApplicationSettings.Network.KeepAlivePeriod);
            while (!StopRequestedEvent.WaitOne(period))
            {
                PingStream(stream, token);
            }
            stream.RequestStream.CompleteAsync().Wait(TimeSpan.FromSeconds(1));
        }
        catch (Exception) when (token.IsCancellationRequested)
        {
            // Stopped on purpose.
        }
        catch (Exception ex)
        {
            ex.Dismiss("Connection keep-alive stream ended");
        }
        finally
        {
            stream.Dispose();
            StreamEndedEvent.Set();
        }
    }
}
