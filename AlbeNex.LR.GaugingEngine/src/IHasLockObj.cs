/*
 * Exposes an object to lock on; GETargetResult locks it before reading scan data.
 */
namespace AlbeNex.LR.GaugingEngine
{
	internal interface IHasLockObj
	{
        object LockObj { get; }
	}
}
