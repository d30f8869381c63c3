/*
 * Progress event arguments that carry a GaugingEngineProgressData payload unchanged through the
 * generic LREventArgsT base.
 */
namespace AlbeNex.LR.API.GaugingEngine
{
	public class GaugingEngineProgressEventArgs : LREventArgsT<GaugingEngineProgressData>
	{
		internal GaugingEngineProgressEventArgs(GaugingEngineProgressData data, int txnId, bool success, LRError error, string errorString = null)
			: base(data, txnId, success, error, errorString)
		{

		}
	}
}
