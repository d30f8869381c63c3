namespace AlbeNex.LR.Licensing
{
	/// <summary>
	/// Feature ids stored on the hardware key. 2800 is the main application licence, 2802 the full
	/// licence and 2803 the scanning/gauging engine (see LRLicensing.FeatureId). Several names share
	/// a value because callers spell the same feature differently.
	/// </summary>
	public enum LicFeatureId
	{
		LRMainLicFeatureId = 2800,
		LaserRadar = LRMainLicFeatureId,

		LRMaintenanceContractEndDate = 2801,

		LRFullLicense = 2802,
		LaserRadarLR = LRFullLicense,

		LRScanningEngine = 2803,
		LRGaugingEngineScan = LRScanningEngine,
		LRGaugingEngineFeatureExtraction = LRScanningEngine,
		LRStudioGEAutomation = LRScanningEngine,
		EngScannerLR = LRScanningEngine,
		EngGaugingLR = LRScanningEngine,
		EngGaugingFeaturesLR = LRScanningEngine,
		LRAutomationStudio = LRScanningEngine,

		LRDimensions = 2804,
	}
}
