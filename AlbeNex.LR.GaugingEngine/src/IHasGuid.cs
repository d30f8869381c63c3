/*
 * Read-only Guid identity, extended by the target and feature interfaces.
 */
using AlbeNex.LR.Common;
using LF = AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IHasGuid
	{
		System.Guid Guid { get; }
	}
}
