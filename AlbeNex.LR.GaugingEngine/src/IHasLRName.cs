/*
 * A settable name and Guid pair, kept separate from IHasName and IHasGuid.
 */
namespace AlbeNex.LR.GaugingEngine
{
	internal interface IHasLRName
	{
		string LRName {
			get;
			set;
		}
		System.Guid LRGuid {
			get;
			set;
		}
	}
}
