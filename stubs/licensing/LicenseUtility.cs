// Stand-in for LicenseUtility of the native hardware-key licensing library (LicenseUtility.h).
// See LicenseTarget.cs in this folder: the licensing subsystem is not present, so its checksum
// cannot be validated and every licence check refuses. Compiled into AlbeNex.
namespace AlbeNex.LR.Licensing
{
	internal static class LicenseUtility
	{
		/// <summary>
		/// A check succeeds on Success and on the warnings; every error code fails.
		/// </summary>
		public static bool IsLicenseCheckSuccess(StatusCode status)
		{
			return status >= StatusCode.Success && status < StatusCode.ErrBrokenSession;
		}

		/// <summary>
		/// Validates the checksum of the native licensing module. The module is absent here, so
		/// the licensing subsystem never validates.
		/// </summary>
		public static bool ValidateLicensingChecksum()
		{
			return false;
		}
	}
}
