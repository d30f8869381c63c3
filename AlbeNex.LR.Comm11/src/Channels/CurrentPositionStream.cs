/*
 * Converts each CurrentPosition reply into a compensated azimuth, elevation, range and quality
 * value and stores it on the Session together with the focus stage and scan flag. When the stream
 * stops, these fall back to invalid, -1 and false.
 */
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using static AlbeNex.LR.Grpc.LrControl;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class CurrentPositionStream(Session session, LrControlClient control, TimeSpan replyPeriod = default)
    : ServerStreamCallBase<CurrentPosition>("CurrentPosition", session, control, TimeSpan.FromSeconds(1))
{
    private readonly TimeSpan _replyPeriod = replyPeriod;

    protected override void OnServerResponse(CurrentPosition currentReply)
    {
        if (currentReply == null)
            return;

        var aerq = new AzElRangeQuality(
            Angle.CntToRad(Axis.Az, currentReply.Az),
            Angle.CntToRad(Axis.El, currentReply.El),
            Geom11.Range.FixedToRg(currentReply.Range), currentReply.Quality);

        // The compensator adjusts aerq in place through ref before it is published.
        Session.Compensator.Compensate(ref aerq);
        Session.CurrentPosition = aerq;

        Session.CurrentFocusStagePosition = currentReply.FocusStage;
        Session.CurrentScanFlag = currentReply.ScanFlag;
    }

    protected override void OnStopped()
    {
        base.OnStopped();

        Session.CurrentPosition = AzElRangeQuality.Invalid;
        Session.CurrentFocusStagePosition = -1;
        Session.CurrentScanFlag = false;
    }
}
