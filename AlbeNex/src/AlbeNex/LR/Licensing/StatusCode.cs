namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// Result of a licence check on the hardware key (LicenseUtility.h). Zero is success, the
	/// warnings still count as a successful check, everything from ErrBrokenSession on is a
	/// failure. Some codes carry two names because callers spell them both ways.
	/// </summary>
	public enum StatusCode
	{
		Success = 0,
		OK = Success,
		NoError = Success,

		WarnLicenseAboutToExpire = 1,
		WarnMaintenanceContractExpired = 2,
		OK_HWChecksumCheckFailed = 3,
		Demo = 4,
		RequestMoreThanAvailable = 5,

		ErrBrokenSession = 100,
		ErrNoLicense,
		ErrFullLicenseNotFound,
		ErrMaintenanceContractNotFound,
		ErrBuildIsFromAfterMaintenanceContractExpiration,
		ERR_NoKeyAttached,
		ERR_NotLicensed,
		ERR_AllFeaturesExpired,
		ERR_DongleExpired_License_RL,
		LicenseFileNotFound,
		FeatureNotFound,
		ErrKeyWriteFailed,
		ErrKeyReadFailed,
	}
}
