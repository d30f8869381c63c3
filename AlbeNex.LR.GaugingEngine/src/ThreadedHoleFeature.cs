/*
 * Threaded-hole feature for the LibFel type "ThreadedHole". It uses the same cylinder keys,
 * tolerance defaults and Axis-to-Normal mapping as StudFeature and differs from it only in the
 * type string it passes to the base.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	// This class is being created since this geometry is similar to the
	// StudFeature, however it has some slight differences.
	internal class ThreadedHoleFeature : SinglePointFeature, INormalFeature
	{
		public ThreadedHoleFeature()
			: base("ThreadedHole")
		{
		}

		/// <summary>
		/// When omitted, the radius tolerance is 0.005 and the plane tolerance is 0.001. Every
		/// value must have a matching key in the "ThreadedHole" descriptor, or its assignment
		/// throws.
		/// </summary>
		public ThreadedHoleFeature(string name, Point3D location, Vector3D axis, double radius, double height, double offset, double radiusTolerance = .005, double planeTolerance = .001)
			: base(name, location, "ThreadedHole")
		{
			// The base constructor has already stored the location through this override, so this
			// write repeats it.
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
			// This reads "NominalCylinderCenter" instead of the base key "NominalPoint", so code
			// that uses Location through the base class sees the cylinder center.
			get { return GetInputGeometryValue<Point3D>("NominalCylinderCenter"); }
			set { SetInputGeometryValue<Point3D>("NominalCylinderCenter", value); }
		}

		[GEAPIInputGeometry("Axis")]
		public Vector3D Axis
		{
			// The axis is kept as a Point3D and cast on each read and write, so the stored value's
			// type stays constant and SetInputGeometryValue<Point3D> accepts it.
			get { return (Vector3D)GetInputGeometryValue<Point3D>("NominalCylinderAxis"); }
			set { SetInputGeometryValue<Point3D>("NominalCylinderAxis", (Point3D) value); }
		}

		public Vector3D Normal
		{
			get { return Axis; }
			// Writes are discarded, and reads return Axis.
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
			// The tolerances use keys with the same names as the properties, unlike the cylinder
			// settings.
			get { return GetInputGeometryValue<double>("RadiusTolerance"); }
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
