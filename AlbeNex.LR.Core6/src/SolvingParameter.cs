/*
 * Holds one calibration parameter's solve state: whether it is to be solved, a metric, its
 * computed and starting values, and a name that ToString returns.
 */
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    class SolvingParameter
    {
        public bool ToBeSolved;
        public double Metric;
        public double ComputedValue;
        public double BeginningValue;
        private string _parameterName;
        public SolvingParameter(string parameterName)
        {
            _parameterName = parameterName;
        }
        /// <summary>
        /// Copies every field, including the name, so the copy can be changed without altering the
        /// source.
        /// </summary>
        public SolvingParameter(SolvingParameter spIn)
        {
            ToBeSolved = spIn.ToBeSolved;
            Metric = spIn.Metric;
            ComputedValue = spIn.ComputedValue;
            BeginningValue = spIn.BeginningValue;
            _parameterName = spIn._parameterName;
        }
        public override string ToString()
        {
            return _parameterName;
        }
    }



}
