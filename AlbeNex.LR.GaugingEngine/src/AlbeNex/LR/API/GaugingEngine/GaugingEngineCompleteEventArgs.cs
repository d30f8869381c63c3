/*
 * Completion event arguments; the internal constructor only forwards its values to LREventArgs.
 */
namespace AlbeNex.LR.API.GaugingEngine
{
	public class GaugingEngineCompleteEventArgs : LREventArgs
	{
		internal GaugingEngineCompleteEventArgs(int txnId, bool success, LRError error, string errorString = null)
			: base(txnId, success, error, errorString)
		{
		}
	}
}
