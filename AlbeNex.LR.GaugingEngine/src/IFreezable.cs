/*
 * Objects that can be frozen with Freeze and report that state through IsFrozen.
 */
namespace AlbeNex.LR.GaugingEngine
{
	internal interface IFreezable
	{
		void Freeze();
		bool IsFrozen { get; }
	}
}
