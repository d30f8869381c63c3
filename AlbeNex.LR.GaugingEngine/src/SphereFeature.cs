/*
 * Adds a nominal radius, kept under "NominalRadius", to a single-point feature. The constructors
 * are protected, so each concrete subclass supplies the LibFel type.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// A geometric feature of a part representing a sphere.
	/// </summary>
	internal class SphereFeature : SinglePointFeature
	{
		protected SphereFeature(string libFelFeatureType)
			: base(libFelFeatureType)
		{
		}

		protected SphereFeature(string name, Point3D location, double radius, string libFelFeatureType)
			: base(name, location, libFelFeatureType)
		{
			// The radius is set after the base constructor has filled the dictionary, so the key
			// already exists.
			Radius = radius;
		}

		[LinearValue]
		[GEAPIInputGeometry("Radius")]
		public double Radius
		{
			get { return GetInputGeometryValue<double>("NominalRadius"); }
			set { SetInputGeometryValue<double>("NominalRadius", value); }
		}
	}
}
