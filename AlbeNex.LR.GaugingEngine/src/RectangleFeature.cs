/*
 * Rectangle feature whose center is held by SinglePointFeature and whose normal, tangent, length
 * and width live in the base class's input geometry store. Each property reads and writes that
 * store under a key with a "Nominal" prefix, while the GEAPIInputGeometry attribute gives the name
 * without it; for example, Normal is stored under "NominalNormal".
 */
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Describes a rectangle feature given by its center, normal, tangent, length and width.
    /// </summary>
    internal class RectangleFeature : SinglePointFeature, INormalFeature
    {
        /// <summary>
        /// Sets only the type name and leaves all geometry unset.
        /// </summary>
        public RectangleFeature() : base("Rectangle") { }

        public RectangleFeature(string name, Point3D center, Vector3D normal, Vector3D tangent, double length, double width)
            : base(name, center, "Rectangle")
        {
            Normal = normal;
            Tangent = tangent;
            Length = length;
            Width = width;
        }

        [GEAPIInputGeometry("Normal")]
        public Vector3D Normal
        {
            get { return GetInputGeometryValue<Vector3D>("NominalNormal"); }
            set { SetInputGeometryValue("NominalNormal", value); }
        }

        [GEAPIInputGeometry("Tangent")]
        public Vector3D Tangent
        {
            get { return GetInputGeometryValue<Vector3D>("NominalTangent"); }
            set { SetInputGeometryValue("NominalTangent", value); }
        }

        /// <summary>
        /// Length and width are marked LinearValue; the direction vectors are not.
        /// </summary>
        [LinearValue]
        [GEAPIInputGeometry("Length")]
        public double Length
        {
            get { return GetInputGeometryValue<double>("NominalLength"); }
            set { SetInputGeometryValue("NominalLength", value); }
        }

        [LinearValue]
        [GEAPIInputGeometry("Width")]
        public double Width
        {
            get { return GetInputGeometryValue<double>("NominalWidth"); }
            set { SetInputGeometryValue("NominalWidth", value); }
        }
    }
}
