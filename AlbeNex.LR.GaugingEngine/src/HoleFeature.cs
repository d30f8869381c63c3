/*
 * Hole feature for the LibFel type "RobustHole", with its normal and radius kept in the shared
 * input-geometry dictionary. The three inner properties hold no state.
 */
using Newtonsoft.Json;

using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	internal class HoleFeature : SinglePointFeature, INormalFeature
	{
		public HoleFeature()
			: base("RobustHole")
		{
		}

		/// <summary>
		/// The base constructor sets Location first, then the normal and radius are stored. Each
		/// assignment throws if the descriptor defines no such key.
		/// </summary>
		public HoleFeature(string name, Point3D center, Vector3D normal, double radius)
			: base(name, center, "RobustHole")
		{
			Normal = normal;
			Radius = radius;
		}

		[GEAPIInputGeometry("Normal")]
		public Vector3D Normal
		{
			get { return GetInputGeometryValue<Vector3D>("NominalNormal"); }
			set { SetInputGeometryValue<Vector3D>("NominalNormal", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("Radius")]
		public double Radius
		{
			get { return GetInputGeometryValue<double>("NominalRadius"); }
			set { SetInputGeometryValue<double>("NominalRadius", value); }
		}
		
		/// <summary>
		/// Not serialized. It always reads as the default value and ignores assignments, like the
		/// other inner members.
		/// </summary>
		[JsonIgnore]
		[GEAPIInputGeometry("Location_inner")]
		public Point3D Location_inner
		{
			get { return default(Point3D); }
			set { }
		}

		[JsonIgnore]
		[GEAPIInputGeometry("Normal_inner")]
		public Vector3D Normal_inner
		{
			get { return default(Vector3D); }
			set { }
		}

		[JsonIgnore]
		[LinearValue]
		[GEAPIInputGeometry("InnerRadius")]
		public double InnerRadius
		{
			get { return 0; }
			set { }
		}
	}
}
