/*
 * Log severities numbered Debug (0) to Fatal (4), so numeric comparison follows the declared
 * order.
 */
namespace AlbeNex.LR.GaugingEngine
{
	internal enum ResultLogSeverity
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal
	}
}
