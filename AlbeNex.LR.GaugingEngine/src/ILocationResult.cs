/*
 * Result contract that exposes a location as an API Point3D.
 */
namespace AlbeNex.LR.GaugingEngine
{
    internal interface ILocationResult
    {
        AlbeNex.LR.API.Point3D Location { get; }
    }

}
