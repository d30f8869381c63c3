using AlbeNex.LR.API;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	///<summary>
	///A SurfacePoint is defined by a location on a part.
	///</summary>
	internal class SurfacePointFeature : SinglePointFeature
	{
		/// <summary>
		/// "PVI" supplies only the location here; the normal key is not set.
		/// </summary>
		public SurfacePointFeature()
			: base("PVI")
		{
		}

		public SurfacePointFeature(string name, Point3D location)
			: base(name, location, "PVI")
		{
		}
	}
}
