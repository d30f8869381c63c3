/*
 * Exposes a measured hole's radius, location, normal and quality as typed properties backed by the
 * base class's output-geometry dictionary, which the constructor fills from the "RobustHole"
 * feature descriptor. Each getter reads a dictionary key through GetOutputGeometryValue and each
 * setter writes one through SetOutputGeometryValue, so both take the result's lock and setters
 * throw once the result is frozen.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// LibFel results for measuring holes
    /// </summary>
    internal class HoleTargetResult : LibFelTargetResultBase, ILocationResult, IDirectionResult
    {
        /// <summary>
        /// Constructs a <see cref="HoleTargetResult">HoleTargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="poseResult">Parent result</param>
        [JsonConstructor]
        public HoleTargetResult(HoleTarget target = null, PoseResult poseResult = null)
            : base(target, poseResult, "RobustHole")
        {

        }

        /// <summary>
        /// Fitted radius of target
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Radius")]
        public double Radius
        {
            get
            {
                // A missing key yields 0.0; a stored value that is not a boxed double makes the
                // unboxing cast throw InvalidCastException, which the accessor does not catch.
                return GetOutputGeometryValue<double>("Radius");
            }
            set
            {
                SetOutputGeometryValue("Radius", value);
            }
        }

        /// <summary>
        /// Measured location of target
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location
        {
            get
            {
                // Location is stored under the key "MeasuredPoint", not "Location".
                return GetOutputGeometryValue<Point3D>("MeasuredPoint");
            }
            set
            {
                SetOutputGeometryValue("MeasuredPoint", value);
            }
        }

        /// <summary>
        /// Measured normal of target
        /// </summary>
        [GEAPIOutputGeometry("Normal")]
        public Vector3D Normal
        {
            get
            {
                return GetOutputGeometryValue<Vector3D>("MeasuredNormal");
            }
            set
            {
                // The vector is stored as a Vector3D, so an existing non-null entry of another
                // type makes this setter throw ArgumentException.
                SetOutputGeometryValue("MeasuredNormal", value);
            }
        }

        #region IConfidenceResuls
        /// <summary>
        /// Measured quality
        /// </summary>
        [GEAPIOutputGeometry("Quality")]
        public double Quality
        {
            get
            {
                return GetOutputGeometryValue<double>("Quality");
            }
            set
            {
                SetOutputGeometryValue("Quality", value);
            }
        }
        #endregion
    }
}
