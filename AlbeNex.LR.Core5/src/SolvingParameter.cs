/*
 * Holds one named calibration unknown: whether it is solved, a metric, and its starting and
 * computed values. The name is fixed at construction and is what ToString returns.
 */
namespace AlbeNex.LR.Core5 {
	internal class SolvingParameter {

		public bool ToBeSolved;
		public double Metric;
		public double ComputedValue;
		public double BeginningValue;
		private string _parameterName;

		public SolvingParameter(string parameterName) {
			_parameterName = parameterName;
		}

		/// <summary>
		/// Copies every field, including the private name, into a separate object.
		/// </summary>
		public SolvingParameter(SolvingParameter spIn) {
			ToBeSolved = spIn.ToBeSolved;
			Metric = spIn.Metric;
			ComputedValue = spIn.ComputedValue;
			BeginningValue = spIn.BeginningValue;
			_parameterName = spIn._parameterName;
		}

		public override string ToString() {
			return _parameterName;
		}

	}
}
