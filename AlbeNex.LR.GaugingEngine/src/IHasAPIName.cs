/*
 * Exposes a read-only APIName string for the API layer.
 */
using AlbeNex.LR.Common;
using LF = AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IHasAPIName
	{
		string APIName { get; }
	}
}
