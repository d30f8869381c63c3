/*
 * Progress message that also carries an alignment result, delivering the outcome together with the
 * message and percentage.
 */
namespace AlbeNex.LR.API.GaugingEngine
{
	public class GaugingEngineAlignmentResult : GaugingEngineProgressData
	{
		internal GaugingEngineAlignmentResult(GEAlignmentResult alignment, string message, int jobPercentComplete)
			: base(message, jobPercentComplete)
		{
			AlignmentResult = alignment;
		}

		public GEAlignmentResult AlignmentResult
		{
			get;
			internal set;
		}
	}
}
