using System;
using AlbeNex.LR.Common;
using LF = AlbeNex.LR.LibFel;

// API and implementation both need to know specifics of Point3D
using LRPoint3D = AlbeNex.LR.API.Point3D;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// Target used for alignment, with a nominal location that can be moved.
	/// </summary>
	internal interface IAlignmentTarget : ITarget, IHasGuid, IHasName, ICloneable, IFreezable
	{
		LRPoint3D Location { get; }
		void SetLocation(LRPoint3D loc, SetNominalLocationMethod method);
	}
}
