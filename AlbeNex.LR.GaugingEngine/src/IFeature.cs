using System;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// A nominal feature of a part: named, keyed by a Guid, cloneable and freezable.
	/// </summary>
	internal interface IFeature : IHasGuid, IHasName, ICloneable, IFreezable
	{
	}

	/// <summary>
	/// A feature measured once the part is aligned.
	/// </summary>
	internal interface IMeasurementFeature : IFeature
	{
	}

	/// <summary>
	/// A feature used to align the world frame to the part frame.
	/// </summary>
	internal interface IAlignmentFeature : IFeature
	{
	}
}
