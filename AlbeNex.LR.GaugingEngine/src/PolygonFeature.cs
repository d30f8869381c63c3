using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	///<summary>
	///A PolygonFeature describes a flat polygon and is useful for features having
	///polygon-shaped edges inset and surrounded by a solid surface (e.g.
	///mounting holes in sheet metal). The feature center, normal and axis are nominal points for the
	///polygon. The normal direction is defined according to the left-hand rule (i.e. the polygon
	///is analyzed at the location on a plane roughly perpendicular to the point cloud) where
	///the cross-product of the normal and axis vectors defines the enclosing surface. The axis
	///is a tangent of the surface of the feature
	///</summary>
	///
	internal class PolygonFeature : SinglePointFeature, INormalFeature
	{
		/// <summary>
		/// Fixing the type to "Polygon" populates the keys read by the properties below.
		/// </summary>
		public PolygonFeature()
			: base("Polygon")
		{
		}

		/// <summary>
		/// Center goes through the base constructor as "NominalPoint"; the other values need the
		/// dictionary initialised there first.
		/// </summary>
		public PolygonFeature(string name,
			Point3D center, Vector3D normal, Vector3D axis,
			int sides, double radius)
			: base(name, center, "Polygon")
		{
			Normal = normal;
			Axis = axis;
			// Sides is stored as an int, so a later set with another numeric type fails the type
			// check in SetInputGeometryValue.
			Sides = sides;
			Radius = radius;
		}

		[GEAPIInputGeometry("Normal")]
		public Vector3D Normal
		{
			// The getter casts the stored object directly and throws if the key holds null or a
			// different type.
			get { return GetInputGeometryValue<Vector3D>("NominalNormal"); }
			set { SetInputGeometryValue<Vector3D>("NominalNormal", value); }
		}

		[GEAPIInputGeometry("Axis")]
		public Vector3D Axis
		{
			get { return GetInputGeometryValue<Vector3D>("NominalAxis"); }
			set { SetInputGeometryValue<Vector3D>("NominalAxis", value); }
		}

		[GEAPIInputGeometry("Sides")]
		public int Sides
		{
			get { return GetInputGeometryValue<int>("Sides"); }
			set { SetInputGeometryValue<int>("Sides", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("Radius")]
		public double Radius
		{
			// Marked as a linear value, unlike Sides and the direction vectors.
			get { return GetInputGeometryValue<double>("NominalRadius"); }
			set { SetInputGeometryValue<double>("NominalRadius", value); }
		}
	}
}
