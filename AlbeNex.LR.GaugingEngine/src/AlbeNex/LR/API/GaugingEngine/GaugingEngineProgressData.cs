/*
 * Message and job percentage for a progress report; derived result types can rewrite Message after
 * construction.
 */
namespace AlbeNex.LR.API.GaugingEngine
{
	public class GaugingEngineProgressData
	{
		public GaugingEngineProgressData(string message, int jobPercentComplete)
		{
			Message = message;
			JobPercentComplete = jobPercentComplete;
		}

		public string Message
		{
			get;
			internal set;
		}

		public int JobPercentComplete
		{
			get;
			internal set;
		}
	}
}
