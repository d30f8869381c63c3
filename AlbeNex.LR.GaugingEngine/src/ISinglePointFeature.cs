using System;
using AlbeNex.LR.Common;

using LRPoint3D = AlbeNex.LR.API.Point3D;

namespace AlbeNex.LR.GaugingEngine
{
	// Feature that can be roughly described by a point in space
	internal interface ISinglePointFeature : IFeature, IHasGuid, IHasName, ICloneable, IFreezable
	{
		LRPoint3D Location { get; set; }
	}

}
