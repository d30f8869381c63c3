#pragma warning disable 1591
namespace AlbeNex.LR.Common
{
	internal class PlatformUtility
	{
		/// <summary>
		/// Private constructor prevents instances from being created.
		/// </summary>
		private PlatformUtility()
		{
		}
	}
}
