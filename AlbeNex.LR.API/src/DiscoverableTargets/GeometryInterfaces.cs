namespace AlbeNex.LR.API.DiscoverableTargets
{
    /// <summary>
    /// An input geometry a discoverable target accepts (the LRInputGeometry* classes).
    /// </summary>
    public interface IInputGeometry
    {
    }

    /// <summary>
    /// An output geometry a discoverable target gives when it is done (the LROutputGeometry* classes).
    /// </summary>
    public interface IOutputGeometry
    {
    }
}
