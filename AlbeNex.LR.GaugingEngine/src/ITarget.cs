/*
 * Core target contract: a feature, creation of a scan path together with its point spacing, and a
 * settable return type for that path.
 */
using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;
using AlbeNex.LR.MathLib;
using LF = AlbeNex.LR.LibFel;
using LRPoint3D = AlbeNex.LR.API.Point3D;

namespace AlbeNex.LR.GaugingEngine
{
	internal interface ITarget : IHasGuid, IHasName, ICloneable, IFreezable
	{
		IFeature Feature { get; }
		Tuple<ScanPath, PointSpacing> CreateScanPath();


		eScanPathReturnType ScanPathReturnType { get; set; }
	}
}
