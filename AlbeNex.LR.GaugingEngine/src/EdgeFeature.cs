using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	///<summary>
	///An EdgeFeature represents an edge defined by a GeoElement of a CAD object.
	///The user must specify a nominal SurfacePoint, SurfaceNormal (used to determine the
	///search direction) and an EdgePoint (a point on the surface representing the edge).
	///</summary>
	///
	internal class EdgeFeature : LibFelFeatureBase, ISinglePointFeature
	{
		/// <summary>
		/// Parameterless constructor still fixes the feature type, so the input-geometry keys exist
		/// before any property is set.
		/// </summary>
		public EdgeFeature()
			: base(null, "Edge")
		{
		}

		public EdgeFeature(string name,
			Point3D surfacePoint, Vector3D surfaceNormal, Point3D edgePoint)
			: base(name, "Edge")
		{
			// Each setter writes into the input-geometry dictionary; it throws if the feature is
			// frozen or the key is absent for "Edge".
			SurfacePoint = surfacePoint;
			SurfaceNormal = surfaceNormal;
			EdgePoint = edgePoint;
		}

		[LinearValue]
		[GEAPIInputGeometry("SurfacePoint")]
		public Point3D SurfacePoint
		{
			// The API name "SurfacePoint" maps to the stored key "NominalSurfacePoint"; both must
			// stay in step with the feature descriptor.
			get { return GetInputGeometryValue<Point3D>("NominalSurfacePoint"); }
			set { SetInputGeometryValue<Point3D>("NominalSurfacePoint", value); }
		}

		[GEAPIInputGeometry("SurfaceNormal")]
		public Vector3D SurfaceNormal
		{
			get { return GetInputGeometryValue<Vector3D>("NominalSurfaceNormal"); }
			set { SetInputGeometryValue<Vector3D>("NominalSurfaceNormal", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("EdgePoint")]
		public Point3D EdgePoint
		{
			get { return GetInputGeometryValue<Point3D>("NominalEdgePoint"); }
			set { SetInputGeometryValue<Point3D>("NominalEdgePoint", value); }
		}

		/// <summary>
		/// Location reports the edge point and ignores assignment, so generic single-point code
		/// reads the edge, never the surface point.
		/// </summary>
		public Point3D Location { get { return EdgePoint; } set { }}
	}
}
