/*
 * Feature with a settable normal direction given as an API Vector3D.
 */
using LF = AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface INormalFeature
	{
		AlbeNex.LR.API.Vector3D Normal {
			get;
			set;
		}
	}
}
