/*
 * Keeps a private copy of a broadcast record together with the local time it was last seen or
 * merged.
 */
namespace AlbeNex.LR.Comm11.BroadcastListener;

internal class LrBroadcastInfoEntry
{
    public LrBroadcastInfoEntry(LrBroadcastInfo info)
    {
        Info = new LrBroadcastInfo(info);
        MostRecentUpdate = DateTime.Now;
    }

    public LrBroadcastInfo Info { get; }
    public DateTime MostRecentUpdate { get; private set; }

    /// <summary>
    /// The timestamp is refreshed on every call, even when Merge returns false for a different IP
    /// address or unchanged data.
    /// </summary>
    public bool Merge(LrBroadcastInfo info)
    {
        MostRecentUpdate = DateTime.Now;
        return Info.Merge(info);
    }
}
