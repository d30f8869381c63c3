using AlbeNex.LR.Common;
using LF = AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// Read-write name, extended by the target and feature interfaces.
	/// </summary>
	internal interface IHasName
	{
		string Name { get; set; }
	}
}
