/*
 * Progress message that carries target results and appends each failed result's error text to the
 * message.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.API.GaugingEngine
{
	public class GaugingEngineTargetResults : GaugingEngineProgressData
	{
		internal GaugingEngineTargetResults (IEnumerable<GETargetResult> data, string message, int jobPercentComplete)
			: base (message, jobPercentComplete)
		{
			foreach (var entry in data)
			{
				// A null Success counts as failure; a message "Done" with one failed result that
				// has no error text becomes "Done; Unknown error".
				if (!(entry.Success ?? false))
				{
					Message = Message + "; " + (((entry.ErrorMessage == null) || (entry.ErrorMessage.Length == 0)) ? "Unknown error" : entry.ErrorMessage);
				}
			}
			Results = data;
		}
		public IEnumerable<GETargetResult> Results
		{
			get;
			internal set;
		}
	}
}
