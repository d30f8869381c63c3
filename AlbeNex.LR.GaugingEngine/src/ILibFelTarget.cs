/*
 * Target variant that also builds a scan path, as a sequence of AzElRangeSpacing entries, from a
 * given LibFel feature.
 */
using System.Collections.Generic;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using LF = AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface ILibFelTarget : ITarget, IHasGuid, IHasName, System.ICloneable, IFreezable
	{
		IEnumerable<AzElRangeSpacing> CreateScanPath(LibFel.Feature f);
	}
}
