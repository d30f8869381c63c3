using System;
using AlbeNex.LR.Common;
using LF = AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface IMeasurementTarget : ITarget, IHasGuid, IHasName, ICloneable, IFreezable
	{
		/// <summary>
		/// Measure the target using legacy measurement methods
		/// </summary>
		TargetResult MeasureLegacy(Controller.IClrController controller, AlbeNex.LR.Comm.ILRLock lck);

	}
}
