/*
 * Declares an internal enum of four named scan path return kinds.
 */
namespace AlbeNex.LR.GaugingEngine
{
	internal enum eScanPathReturnType
	{
		PureJson,
		Base64Json,
		FULL_PATH,
		DopplerAccelerationStatistics
	}
}
