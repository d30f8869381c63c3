using AlbeNex.LR.Comm11.GE.GeImpl;

namespace AlbeNex.LR.Comm11.DataTypes;

/// <summary>
///     The set of options for triggering a snapshot during a trajectory.
/// </summary>
internal sealed class GeSnapshotOptions
{
    /// <summary>
    ///     The settle time in seconds.
    /// </summary>
    public double SettleTime { get; init; }

    /// <summary>
    ///     A map of the waypoint index and the name of the data container to triggder snapshots.
    /// </summary>
    public Dictionary<int, string> TrajectoryIndexToName { get; } = new();

    /// <summary>
    ///     The image crop factor to be applied ot the snapshot.
    /// </summary>
    public float CropFactor { get; init; } = 1;

    /// <summary>
    ///     Determines if the waypoint is eligible for a snapshot.
    /// </summary>
    public Func<ITarget, bool> ShouldSnapshot { get; init; }
}
