using AlbeNex.LR.Licensing;
using Xunit;

namespace Contracts.Tests
{
	public class LicensingTests
	{
		[Fact]
		public void LicenceCheckIsRefused()
		{
			Assert.False(LRLicensing.CheckAppLicense());
			Assert.False(LRLicensing.CheckLicense(LRLicensing.FeatureId.ScanningEngine, true));
			Assert.False(LRLicensing.CheckLicense(LRLicensing.FeatureId.FullLicense));
			Assert.Equal(LRLicensing.MaintenanceContractStatus.NoLicense, LRLicensing.CheckMaintenanceContract());
		}
	}
}
