/*
 * Turns each CurrentPma reply into a PmaValues record on the Session. Azimuth and elevation counts
 * are converted to radians, and a reply whose three raw values match the previous reply is
 * skipped. When the stream stops, the cached values return to their sentinels and the Session gets
 * NaN angles and a focus stage of -1.
 */
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using static AlbeNex.LR.Grpc.LrControl;

namespace AlbeNex.LR.Comm11.Channels;

internal partial class CurrentPmaStream(Session session, LrControlClient control, TimeSpan replyPeriod = default)
    : ServerStreamCallBase<CurrentPma>("CurrentPosition", session, control, TimeSpan.FromSeconds(1))
{
    private readonly TimeSpan _replyPeriod = replyPeriod;

    /// <summary>
    /// The int.MaxValue sentinels make the first reply after a start or a stop count as new.
    /// </summary>
    private int _lastAz = int.MaxValue;
    private int _lastEl = int.MaxValue;
    private int _lastFs = int.MaxValue;

    // Cache radian values to avoid recalculation on every message
    private double _lastAzRad = double.NaN;
    private double _lastElRad = double.NaN;

    protected override void OnStopped()
    {
        base.OnStopped();

        _lastAz = int.MaxValue;
        _lastEl = int.MaxValue;
        _lastFs = int.MaxValue;
        _lastAzRad = double.NaN;
        _lastElRad = double.NaN;

        Session.CurrentPmaValues = new PmaValues
        {
            Az = double.NaN,
            El = double.NaN,
            FocusStage = -1
        };
    }

    protected override void OnServerResponse(CurrentPma currentReply)
    {
        if (currentReply == null)
            return;

        // An unchanged reply leaves the Session untouched, so it is written only when one of the
        // three values changes.
        if (_lastAz == currentReply.Az &&
            _lastEl == currentReply.El &&
            _lastFs == currentReply.FocusStage)
            return;

        _lastAz = currentReply.Az;
        _lastEl = currentReply.El;
        _lastFs = currentReply.FocusStage;

        _lastAzRad = Angle.CntToRad(Axis.Az, currentReply.Az);
        _lastElRad = Angle.CntToRad(Axis.El, currentReply.El);

        Session.CurrentPmaValues = new PmaValues
        {
            Az = _lastAzRad,
            El = _lastElRad,
            FocusStage = currentReply.FocusStage
        };
    }
}
