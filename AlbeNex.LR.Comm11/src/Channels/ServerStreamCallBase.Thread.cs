using Grpc.Core;
using AlbeNex.LR.Common11;

namespace AlbeNex.LR.Comm11.Channels;

internal abstract partial class ServerStreamCallBase<TReply>
{
    /// <summary>
    /// Opens the server stream and hands every reply to OnServerResponse until the stream ends or
    /// is cancelled. The retry timer is armed before the call and again after each reply, so a
    /// stream that fails or falls silent is restarted once _retryTimeout has passed. A cancelled
    /// run disarms the timer, so a stop never turns into a restart.
    /// </summary>
    private void ThreadFunc()
    {
        var token = _cancellationTokenSource!.Token;
        try
        {
            _retryTimer.Change(_retryTimeout, Timeout.InfiniteTimeSpan);
            using var call = InitiateStream(token);
            while (call.ResponseStream.MoveNext(token).GetAwaiter().GetResult())
            {
                _lastUpdate = DateTime.Now;
                _retryTimer.Change(_retryTimeout, Timeout.InfiniteTimeSpan);
                OnServerResponse(call.ResponseStream.Current);
            }
            LogManager.GetLogger().Info($"{StreamName} Stream: The server ended the stream.");
        }
        catch (Exception) when (token.IsCancellationRequested)
        {
            // Stopped on purpose.
        }
        catch (Exception ex)
        {
            ex.Dismiss($"{StreamName} Stream: The stream failed");
        }
        finally
        {
            if (token.IsCancellationRequested)
            {
                _retryTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            }
        }
    }
}
