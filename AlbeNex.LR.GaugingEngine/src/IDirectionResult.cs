/*
 * Result contract that exposes a normal direction as an API Vector3D.
 */
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IDirectionResult
	{
		AlbeNex.LR.API.Vector3D Normal { get; }
	}
}
