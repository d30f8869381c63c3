using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation
{
    internal class DistAnalyzer : DistCalibrationSolver
    {
        /// <summary>
        /// Added to the result name, for example InsideDistIBStdFront.
        /// </summary>
        private readonly string nameSuffix;

        public override (string item, double result)[] Results(ScannerModel scannerModel)
        {
            return new[]
            {
                ("InsideDistIBStd" + nameSuffix, Residuals(scannerModel).StandardDeviation())
            };
        }
    }
}
