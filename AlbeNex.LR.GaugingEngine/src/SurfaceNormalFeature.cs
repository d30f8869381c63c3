using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	///<summary>
	///A SurfaceNormalFeature is a defined by a location on a surface and a normal
	///vector at that point.
	///</summary>
	internal class SurfaceNormalFeature : SinglePointFeature, INormalFeature
	{
		/// <summary>
		/// Uses the "PVI" descriptor, the same one as SurfacePointFeature.
		/// </summary>
		public SurfaceNormalFeature()
			: base("PVI")
		{
		}

		public SurfaceNormalFeature(string name, Point3D location, Vector3D normal)
			: base(name, location, "PVI")
		{
			Normal = normal;
		}

		[GEAPIInputGeometry("Normal")]
		public Vector3D Normal
		{
			// The normal is stored as a Point3D and cast, so the stored type check expects
			// Point3D.
			get { return (Vector3D)GetInputGeometryValue<Point3D>("NominalNormal"); }
			set { SetInputGeometryValue<Point3D>("NominalNormal", (Point3D)value); }
		}
	}
}
