using Grpc.Core;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class CurrentPositionStream
{
    protected override AsyncServerStreamingCall<CurrentPosition> InitiateStream(CancellationToken cancellationToken) =>
        Control.StreamCurrentPosition(new StreamCurrentPositionRequest { ReplyPeriodMs = (uint)_replyPeriod.TotalMilliseconds },
            cancellationToken: cancellationToken);
}
