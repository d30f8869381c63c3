using Grpc.Core;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class CurrentPmaStream
{
    protected override AsyncServerStreamingCall<CurrentPma> InitiateStream(CancellationToken cancellationToken) =>
        Control.StreamCurrentPma(new StreamCurrentPmaRequest { ReplyPeriodMs = (uint)_replyPeriod.TotalMilliseconds },
            cancellationToken: cancellationToken);
}
