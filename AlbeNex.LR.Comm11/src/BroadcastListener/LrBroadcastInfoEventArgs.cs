/*
 * Carries a copied snapshot of a broadcast record and whether it was added, removed or updated.
 */
namespace AlbeNex.LR.Comm11.BroadcastListener;

internal class LrBroadcastInfoEventArgs : EventArgs
{
    public enum Action
    {
        Added,
        Removed,
        Updated,
    }

    public LrBroadcastInfoEventArgs(LrBroadcastInfo info, Action reason)
    {
        // Copying means later merges into the source record do not change what event handlers see.
        Info = new LrBroadcastInfo(info);
        Reason = reason;
    }

    public LrBroadcastInfo Info { get; private set; }
    public Action Reason { get; private set; }
}
