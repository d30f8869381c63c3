/*
 * Enhanced measurement modes with fixed numeric values; GlobalDefault sits below Off at -1.
 */
namespace AlbeNex.LR.GaugingEngine
{
	internal enum EnhancedMeasurementMode
	{
		GlobalDefault = -1,
		Off = 0,
		Speed = 1,
		Optimized = 2
	}
}
