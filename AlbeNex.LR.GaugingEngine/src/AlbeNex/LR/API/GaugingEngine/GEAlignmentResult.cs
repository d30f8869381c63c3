/*
 * Read-only snapshot of an internal alignment result for API callers, copied once by the internal
 * constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.API.GaugingEngine
{
	public class GEAlignmentResult
	{
		internal GEAlignmentResult(AlbeNex.LR.GaugingEngine.AlignmentResult ar)
		{
			MeasuredAlignment = ar.MeasuredTransform;
			// A null Success is reported as failure.
			Success = ar.Success ?? false;
			ErrorMessage = ar.ErrorMessage;
			RMS = ar.RMS;
			// There is one entry per measurement, in the same order, and excluded measurements get
			// -1.0 in place of their error; errors 0.2 (included) and 0.5 (excluded) give [0.2,
			// -1.0].
			TargetErrors = ar.Measurements.Select(info => info.Included ? info.Error : -1.0).ToList();
		}

		public bool Success
		{
			get;
			internal set;
		}
		public string ErrorMessage
		{
			get;
			internal set;
		}
		public Transform3D MeasuredAlignment
		{
			get;
			internal set;
		}
		public double RMS
		{
			get;
			internal set;
		}
		public IReadOnlyList<double> TargetErrors
		{
			get;
			internal set;
		}
	}
}
