/*
 * Base for features located by one nominal point, which is stored under the input-geometry key
 * "NominalPoint".
 */
using System.Linq;

using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	// Features defined by a single nominal point can derive from this class.
	internal abstract class SinglePointFeature : LibFelFeatureBase, ISinglePointFeature
	{
		protected SinglePointFeature(string libFelFeatureType)
			: base(null, libFelFeatureType)
		{
		}

		protected SinglePointFeature(string name, Point3D location, string libFelFeatureType)
			: base(name, libFelFeatureType)
		{
			Location = location;
		}

		/// <summary>
		/// This is virtual so a subclass can map Location to another key. The base constructor's
		/// assignment then goes through the override.
		/// </summary>
		[LinearValue]
		[GEAPIInputGeometry("Location")]
		public virtual Point3D Location
		{
			get { return GetInputGeometryValue<Point3D>("NominalPoint"); }
			set { SetInputGeometryValue<Point3D>("NominalPoint", value); }
		}
	}
}
