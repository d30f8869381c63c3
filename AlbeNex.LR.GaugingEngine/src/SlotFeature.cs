using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	///<summary>
	///A SlotFeature describes a flat, slot-shaped feature and is useful for features having
	///slot-shaped edges inset and surrounded by a solid surface (e.g.
	///mounting holes in sheet metal). The feature center is the nominal center line for the
	///slot. The normal direction is defined according to the left-hand rule (i.e. the slot
	///is analyzed at the location on a plane roughly paralled to the point cloud) where
	///the cross-product of the normal and tangent vectors defines the direction of length
	///of the slot.
	///</summary>
	///
	internal class SlotFeature : SinglePointFeature, INormalFeature
	{
		/// <summary>
		/// Fixes the type to "Slot" so the nominal keys exist.
		/// </summary>
		public SlotFeature()
			: base("Slot")
		{
		}

		/// <summary>
		/// Center goes through the base constructor to "NominalPoint"; the normal and tangent
		/// together orient the slot's length.
		/// </summary>
		public SlotFeature(string name,
			Point3D center, Vector3D normal, Vector3D tangent,
			double length, double width)
			: base(name, center, "Slot")
		{
			// Each assignment throws if the "Slot" descriptor lacks the key or the feature is
			// frozen.
			Normal = normal;
			Tangent = tangent;
			Length = length;
			Width = width;
		}

		[GEAPIInputGeometry("Normal")]
		public Vector3D Normal
		{
			get { return GetInputGeometryValue<Vector3D>("NominalNormal"); }
			set { SetInputGeometryValue<Vector3D>("NominalNormal", value); }
		}

		[GEAPIInputGeometry("Tangent")]
		public Vector3D Tangent
		{
			get { return GetInputGeometryValue<Vector3D>("NominalTangent"); }
			set { SetInputGeometryValue<Vector3D>("NominalTangent", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("Length")]
		public double Length
		{
			// Length and Width use unprefixed keys, unlike the nominal vectors.
			get { return GetInputGeometryValue<double>("Length"); }
			set { SetInputGeometryValue<double>("Length", value); }
		}

		[LinearValue]
		[GEAPIInputGeometry("Width")]
		public double Width
		{
			get { return GetInputGeometryValue<double>("Width"); }
			set { SetInputGeometryValue<double>("Width", value); }
		}
	}
}
