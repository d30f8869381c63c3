/*
 * Outcomes of a license check; Unknown is 0 and the rest count upward in declared order.
 */
namespace AlbeNex.LR.GaugingEngine.Licensing
{
	internal enum GELicenseCheckStatus
	{
		Unknown = 0,
		LicensingSystemIntegrityFailure,
		LRASMaintenanceExpired,
		NoGEFeatureCode,
		NoGELicenseForThisLR,
		GEMaintenanceExpiredForThisLR,
		GEScanLicensed,
		GEScanAndFeatureLicensed
	}
}
