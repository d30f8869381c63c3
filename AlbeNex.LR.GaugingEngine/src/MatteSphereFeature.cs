/*
 * Sphere feature for the LibFel type "MatteSphere", exposed both as an alignment feature and as a
 * measurement feature.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal class MatteSphereFeature : SphereFeature, IAlignmentFeature, IMeasurementFeature
	{
		public MatteSphereFeature()
			: base("MatteSphere")
		{
		}

		public MatteSphereFeature(string name, Point3D location, double radius)
			: base(name, location, radius, "MatteSphere")
		{
		}
	}
}
