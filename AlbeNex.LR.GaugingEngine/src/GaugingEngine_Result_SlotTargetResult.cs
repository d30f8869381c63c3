using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Stores result data from a measured PVI target
    /// </summary>
    internal class PVITargetResult : LibFelTargetResultBase, ILocationResult, IDirectionResult
    {
        /// <summary>
        /// Constructs a <see cref="PVITargetResult">PVITargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="parent">Parent result</param>
        public PVITargetResult(PVITarget target = null, PoseResult parent = null)
            : base(target, parent, "PVI")
        {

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
                // The normal is stored as a Point3D here. The slot and hole results store the same
                // key as Vector3D.
                return (Vector3D)GetOutputGeometryValue<Point3D>("MeasuredNormal");
            }
            set
            {
                SetOutputGeometryValue("MeasuredNormal", (Point3D)value);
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

    /// <summary>
    /// Stores result data from a measured matte sphere target
    /// </summary>
    internal class MatteSphereTargetResult : LibFelTargetResultBase, ILocationResult
    {
        /// <summary>
        /// Constructs a <see cref="MatteSphereTargetResult">MatteSphereTargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="poseResult">Parent result</param>
        public MatteSphereTargetResult(HoleTarget target = null, PoseResult poseResult = null) : base(target, poseResult, "MatteSphere")
        {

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
                return GetOutputGeometryValue<Point3D>("MeasuredPoint");
            }
            set
            {
                SetOutputGeometryValue("MeasuredPoint", value);
            }
        }

        /// <summary>
        /// Measured Radius of target
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Radius")]
        public double Radius
        {
            get
            {
                return GetOutputGeometryValue<double>("MeasuredRadius");
            }
            set
            {
                SetOutputGeometryValue("MeasuredRadius", value);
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

        #region IConfidenceResuls
        /// <summary>
        /// Final fit count
        /// </summary>
        [GEAPIOutputGeometry("FinalFitcount")]
        public int FinalFitcount
        {
            get
            {
                // For a missing key, the default is 0.
                return GetOutputGeometryValue<int>("FinalFitcount");
            }
            set
            {
                SetOutputGeometryValue("FinalFitcount", value);
            }
        }
        #endregion
    }
}
