/*
 * Opens the environment server stream and raises OnEnvironmentData for each non-null reply, giving
 * the base class a 35-second retry timeout that it turns off while a debugger is attached.
 */
using Grpc.Core;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Grpc;
using static AlbeNex.LR.Grpc.LrControl;

namespace AlbeNex.LR.Comm11.Channels;

internal class EnvironmentStream(Session session, LrControlClient control)
    : ServerStreamCallBase<EnvironmentData>("Environment", session, control, TimeSpan.FromSeconds(35))
{
    protected override AsyncServerStreamingCall<EnvironmentData> InitiateStream(CancellationToken cancellationToken) =>
        Control.StreamEnvironment(new StreamEnvironmentRequest(), cancellationToken: cancellationToken);

    protected override void OnServerResponse(EnvironmentData currentReply)
    {
        if (currentReply == null)
        {
            return;
        }

        // A subscriber that throws must not end the stream thread, so its errors are passed to
        // Dismiss.
        try
        {
            // Fire event to any subscribers
            OnEnvironmentData?.Invoke(this, new DataEventArgs<EnvironmentData>(currentReply));
        }
        catch (Exception ex)
        {
            ex.Dismiss("Error notifying subscribers of incoming environment data");
        }
    }

    /// <summary>
    /// If one handler throws, handlers after it in the invocation list are skipped for that reply,
    /// since a multicast Invoke stops at the first exception.
    /// </summary>
    public event EventHandler<DataEventArgs<EnvironmentData>>? OnEnvironmentData;
}
