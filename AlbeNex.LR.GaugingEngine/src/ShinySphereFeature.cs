/*
 * Alignment-only sphere feature that passes the same LibFel type, "MatteSphere", as
 * MatteSphereFeature.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal class ShinySphereFeature : SphereFeature, IAlignmentFeature
	{
		public ShinySphereFeature()
			: base("MatteSphere")
		{
		}

		public ShinySphereFeature(string name, Point3D location, double radius)
			: base(name, location, radius, "MatteSphere")
		{
		}
	}
}
