/*
 * Replaces the Session's firmware health codes with the active codes in each reply, using a
 * 4-second retry timeout. A null reply or a null code list gives an empty set, and stopping clears
 * the codes.
 */
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using static AlbeNex.LR.Grpc.LrControl;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class HealthStream(Session session, LrControlClient control, TimeSpan replyPeriod = default)
    : ServerStreamCallBase<HealthCodeData>("HealthCode", session, control, TimeSpan.FromSeconds(4))
{
    private readonly TimeSpan _replyPeriod = replyPeriod;

    private bool _needDescriptions = true;

    protected override void OnServerResponse(HealthCodeData currentReply)
    {
        Session.HealthStatus.SetFirmwareCodes(currentReply?.ActiveCodes?.ToHashSet() ?? []);
    }

    protected override void OnStopped()
    {
        Session.HealthStatus.ResetFirmwareCodes();
        _needDescriptions = true;
    }
}
