/*
 * Two result types expose measured rectangle and polygon geometry as typed properties. No property
 * stores anything itself: each reads and writes a value in the base class's output geometry
 * through GetOutputGeometryValue and SetOutputGeometryValue under a fixed string key, while the
 * GEAPIOutputGeometry attribute gives the name shown through the API. The constructors pass their
 * target and pose result to LibFelTargetResultBase together with a fixed type string.
 */
using Newtonsoft.Json;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Defines a rectangle target.
    /// </summary>
    internal class RectangleTargetResult : LibFelTargetResultBase, ILocationResult
    {
        /// <summary>
        /// Create an unnamed target that will mesaure the center point of a
        /// rectangle feature,
        /// </summary>
        [JsonConstructor]
        public RectangleTargetResult(RectangleTarget target = null, PoseResult poseResult = null) : base(target, poseResult, "Rectangle") { }

        /// <summary>
        /// Measured location of the rectangle point
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location
        {
            // The stored key "MeasuredPoint" differs from the API name "Location"; getter and
            // setter must use the same key string, or reads miss what was written.
            get { return GetOutputGeometryValue<Point3D>("MeasuredPoint"); }
            set { SetOutputGeometryValue<Point3D>("MeasuredPoint", value); }
        }

        /// <summary>
        /// Unlike Location, this property and the ones after it carry no LinearValue attribute.
        /// </summary>
        [GEAPIOutputGeometry("Normal")]
        public Vector3D Normal
        {
            get { return GetOutputGeometryValue<Vector3D>("MeasuredNormal"); }
            set { SetOutputGeometryValue<Vector3D>("MeasuredNormal", value); }
        }

        [GEAPIOutputGeometry("Tangent")]
        public Vector3D Tangent
        {
            get { return GetOutputGeometryValue<Vector3D>("MeasuredTangent"); }
            set { SetOutputGeometryValue<Vector3D>("MeasuredTangent", value); }
        }

        [GEAPIOutputGeometry("Length")]
        public double Length
        {
            get { return GetOutputGeometryValue<double>("MeasuredLength"); }
            set { SetOutputGeometryValue<double>("MeasuredLength", value); }
        }

        [GEAPIOutputGeometry("Width")]
        public double Width
        {
            get { return GetOutputGeometryValue<double>("MeasuredWidth"); }
            set { SetOutputGeometryValue<double>("MeasuredWidth", value); }
        }
    }

    /// <summary>
    /// Defines a polygon target.
    /// </summary>
    [MeasuresFeaturesOfType(typeof(PolygonFeature))]
    internal class PolygonTargetResult : LibFelTargetResultBase, ILocationResult
    {
        /// <summary>
        /// Both parameters default to null so Json.NET can build the object through this
        /// constructor; the "Polygon" string is fixed by the type.
        /// </summary>
        [JsonConstructor]
        public PolygonTargetResult(PolygonTarget target = null, PoseResult poseResult = null) : base(target, poseResult, "Polygon") { }

        #region properties

        /// <summary>
        /// Measured location of the polygon point
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location
        {
            // Uses the same "MeasuredPoint" and "MeasuredNormal" key names as
            // RectangleTargetResult for location and normal.
            get { return GetOutputGeometryValue<Point3D>("MeasuredPoint"); }
            set { SetOutputGeometryValue<Point3D>("MeasuredPoint", value); }
        }

        [GEAPIOutputGeometry("Normal")]
        public Vector3D Normal
        {
            get { return GetOutputGeometryValue<Vector3D>("MeasuredNormal"); }
            set { SetOutputGeometryValue<Vector3D>("MeasuredNormal", value); }
        }

        [GEAPIOutputGeometry("Axis")]
        public Vector3D Axis
        {
            get { return GetOutputGeometryValue<Vector3D>("MeasuredAxis"); }
            set { SetOutputGeometryValue<Vector3D>("MeasuredAxis", value); }
        }

        [GEAPIOutputGeometry("Radius")]
        public double Radius
        {
            get { return GetOutputGeometryValue<double>("MeasuredRadius"); }
            set { SetOutputGeometryValue<double>("MeasuredRadius", value); }
        }

        [GEAPIOutputGeometry("Quality")]
        public double Quality
        {
            // This key has no "Measured" prefix, unlike the other keys in this file.
            get { return GetOutputGeometryValue<double>("Quality"); }
            set { SetOutputGeometryValue<double>("Quality", value); }
        }

        #endregion
    }
}
