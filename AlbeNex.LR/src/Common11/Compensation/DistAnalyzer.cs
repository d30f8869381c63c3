using System.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation
{
    internal class DistAnalyzer : DistCalibrationSolver
    {
        /// <summary>
        /// Added to the result name, for example InsideDistIBStdFront.
        /// </summary>
        private readonly string nameSuffix;

        /// <summary>
        /// Reports the spread of the distances between every pair of targets of the data; it
        /// solves nothing.
        /// </summary>
        public DistAnalyzer(FrontData data, string nameSuffix)
            : base("DistAnalyzer", data, data.Info.GetCol(1).Unique().GetAllPairs().ToArray(), new TruthData())
        {
            this.nameSuffix = nameSuffix;
        }


        public override (string item, double result)[] Results(ScannerModel scannerModel)
        {
            return new[]
            {
                ("InsideDistIBStd" + nameSuffix, Residuals(scannerModel).StandardDeviation())
            };
        }
    }
}
