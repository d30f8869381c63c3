using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Targets for measuring a surface point, typically by laserspot measurement
    /// </summary>
    internal class SurfacePointTargetResult : TargetResult, ILocationResult
    {
        /// <summary>
        /// Constructs a <see cref="SurfacePointTargetResult">SurfacePointTargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="parent">Parent result</param>
        [JsonConstructor]
        public SurfacePointTargetResult(SurfacePointTarget target = null, PoseResult parent = null) : base(target, parent)
        {

        }

        /// <summary>
        /// Location of result in stage coordinates
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location
        {
            get
            {
                // Unlike the dictionary-backed results, this value lives in a field, so
                // CopyValuesFrom does not copy it.
                lock (LockObj)
                {
                    return _loc;
                }
            }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _loc = value;
                }
            }
        }
        Point3D _loc;

        /// <summary>
        /// Measured quality
        /// </summary>
        public double Quality
        {
            get
            {
                lock (LockObj)
                {
                    return _quality;
                }
            }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _quality = value;
                }
            }
        }
        /// <summary>
        /// The output attribute is on the private field, not on the Quality property, unlike
        /// Location above.
        /// </summary>
        [GEAPIOutputGeometry("Quality")]
        double _quality;
    }
}
