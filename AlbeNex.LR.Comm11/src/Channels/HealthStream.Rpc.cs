using Grpc.Core;
using AlbeNex.LR.Grpc;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class HealthStream
{
    /// <summary>
    /// The descriptions of the firmware health codes are read once per connection (again after a
    /// stop), before the stream of active codes starts.
    /// </summary>
    protected override AsyncServerStreamingCall<HealthCodeData> InitiateStream(CancellationToken cancellationToken)
    {
        if (_needDescriptions)
        {
            var descriptions = Control.GetHealthCodeDescriptions(new EmptyMessage(), cancellationToken: cancellationToken);
            Session.HealthStatus.Initialize(descriptions.Descriptions.ToDictionary(d => d.Key, d => d.Value));
            _needDescriptions = false;
        }

        return Control.StreamHealthStatus(new StreamHealthStatusRequest { ReplyPeriodMs = (uint)_replyPeriod.TotalMilliseconds },
            cancellationToken: cancellationToken);
    }
}
