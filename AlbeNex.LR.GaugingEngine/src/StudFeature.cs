/*
 * Stud feature for the LibFel type "Stud". It describes a cylinder by center, axis, radius, height
 * and bottom offset, plus a radius tolerance and a plane tolerance. All of these values live in
 * the input-geometry dictionary, mostly under cylinder-named keys. Location is overridden to use
 * "NominalCylinderCenter" instead of "NominalPoint", and Normal only mirrors Axis so the feature
 * can serve as an INormalFeature.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	internal class StudFeature : SinglePointFeature, INormalFeature
	{
		public StudFeature()
			: base("Stud")
		{
		}

        /// <summary>
        /// When omitted, the radius tolerance is 0.005 and the plane tolerance is 0.001.
        /// </summary>
        public StudFeature(string name, Point3D location, Vector3D axis, double radius, double height, double offset, double radiusTolerance = .005, double planeTolerance = .001)
			: base(name, location, "Stud")
		{
			// The base constructor has already assigned Location through this same override, so
			// this repeats that write.
			Location = location;
			Axis = axis;
			Radius = radius;
			Height = height;
			Offset = offset;
            RadiusTolerance = radiusTolerance;
            PlaneTolerance = planeTolerance;
        }

		[LinearValue]
		[GEAPIInputGeometry("Location")]
		public override Point3D Location
		{
			get { return GetInputGeometryValue<Point3D>("NominalCylinderCenter"); }
			set { SetInputGeometryValue<Point3D>("NominalCylinderCenter", value); }
		}

		[GEAPIInputGeometry("Axis")]
		public Vector3D Axis
		{
			// The axis is stored as a Point3D and converted by explicit casts on every read and
			// write. A non-null stored value therefore stays a Point3D, which
			// SetInputGeometryValue<Point3D> accepts.
			get { return (Vector3D)GetInputGeometryValue<Point3D>("NominalCylinderAxis"); }
			set { SetInputGeometryValue<Point3D>("NominalCylinderAxis", (Point3D) value); }
		}

		public Vector3D Normal
		{
			get { return Axis; }
			// Writes are ignored, so change Axis to change the normal.
			set { }
		}

		[LinearValue]
		[GEAPIInputGeometry("Radius")]
		public double Radius
		{
			get { return GetInputGeometryValue<double>("NominalCylinderRadius"); }
			set { SetInputGeometryValue<double>("NominalCylinderRadius", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("Height")]
		public double Height
		{
			get { return GetInputGeometryValue<double>("NominalCylinderHeight"); }
			set { SetInputGeometryValue<double>("NominalCylinderHeight", value); }
		}
		
		[LinearValue]
		[GEAPIInputGeometry("Offset")]
		public double Offset
		{
			get { return GetInputGeometryValue<double>("NominalCylinderBottomOffset"); }
			set { SetInputGeometryValue<double>("NominalCylinderBottomOffset", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("RadiusTolerance")]
		public double RadiusTolerance
		{
			get { return GetInputGeometryValue<double>("RadiusTolerance"); }
			// The tolerances are stored under keys with the same names as the properties, unlike
			// the cylinder values.
			set { SetInputGeometryValue<double>("RadiusTolerance", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("PlaneTolerance")]
		public double PlaneTolerance
		{
			get { return GetInputGeometryValue<double>("PlaneTolerance"); }
			set { SetInputGeometryValue<double>("PlaneTolerance", value); }
		}

	}
}
