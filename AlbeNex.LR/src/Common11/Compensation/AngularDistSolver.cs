/*
 * Fits angular parameters from distances over pairs of Info column 1 entries, taken from one fully
 * valid view group whose separation falls in a fixed window. The pairs go to DistCalibrationSolver
 * with an empty TruthData. AngleCalType decides whether every harmonic and cross term is solved or
 * only Ax and Ay, and outlier removal stays allowed only while the residual count exceeds
 * MaxOutliers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.Common11.Compensation
{
    internal class AngularDistSolver : DistCalibrationSolver
    {
        /// <summary>
        /// AngularPairs runs inside the base call, so data with no fully valid view group throws
        /// before ToSolve is set.
        /// </summary>
        public AngularDistSolver(FrontData data, AngleCalType angleCalType) :
            base("AngularDistSolver", data, AngularPairs(data), new TruthData(), 0d)
        {
            ToSolve = new List<string>
            {
                "Ax", "Ay",

                "A1_A1",
                "A1_B1",
                "A1_A3",
                "A1_B3",
                "A1_A5",
                "A1_B5",
                "A1_A7",
                "A1_B7",
                "A1_A9",
                "A1_B9",

                "A2_A3",
                "A2_B3",
                "A2_A5",
                "A2_B5",
                "A2_A7",
                "A2_B7",
                "A2_A9",
                "A2_B9",

                "A3_A1",
                "A3_B1",
                "A3_A3",
                "A3_B3",
                "A3_A5",
                "A3_B5",
                "A3_A7",
                "A3_B7",
                "A3_A9",
                "A3_B9",

                "Az_2AzS",
                "Az_2AzC",
                "Az_4AzS",
                "Az_4AzC",
                "Az_6AzS",
                "Az_6AzC",
                "Az_8AzS",
                "Az_8AzC",
            };

            // The three reduced types replace ToSolve with Ax and Ay, then jump to the shared case
            // so all types get the same MaxOutliers, DoneCheck and ParType; other values throw
            // ArgumentOutOfRangeException.
            switch (angleCalType)
            {
                case AngleCalType.TempCycleAngleCalibration:
                case AngleCalType.QuickAngleCalibration:
                case AngleCalType.InsertionPointCheck:
                    ToSolve = new List<string>
                    {
                        "Ax", "Ay"
                    };
                    goto case AngleCalType.FullAngleCalibration;
                case AngleCalType.FullAngleCalibration:
                case AngleCalType.AngleCalibration:
                case AngleCalType.CustomAngleCalibration:
                    // This is 70% of the distinct Info column 0 values times the pair count,
                    // truncated: 4 values and 6 pairs give 0.7 × 24 = 16.8, so 16.
                    MaxOutliers = (int)(0.7 * data.Info.GetCol(0).Unique().Length *
                        AngularPairs(data).Length);
                    DoneCheck = DoneCheckMethod.MaxAbsDiff;
                    ParType = ParamType.Angular;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(angleCalType), angleCalType, null);
            }
        }

        public override (string item, double result)[] Results(ScannerModel scannerModel)
        {
            return new[]
            {
                ("AngularDistIBStd", Residuals(scannerModel).StandardDeviation())
            };
        }
        
        /// <summary>
        ///     Generates the pairs of views for the distance solver whose azimuth difference lies within a reasonable range.
        /// </summary>
        /// <param name="data">A table of inside data.</param>
        /// <returns>All pairs of views for the distance solver.</returns>
        private static (int, int)[] AngularPairs(FrontData data)
        {
            var done = false;
            var viewIndices = Array.Empty<int>();

            // The first distinct Info column 0 value whose rows are all Valid supplies every pair;
            // the other groups are ignored.
            var valuesInCol = data.Info.GetCol(0).Unique();

            var toPresent = data.Info.GetCol(1);

            var allpairs = new List<(int, int)>();

            // Find a candidate view with lateral pairs
            foreach (var val in valuesInCol)
            {
                var candidateViews = data.Info.GetCol(0)
                    .Find(val)
                    .ToArray();

                done = data.Valid
                    .Where((_, i) => candidateViews.Contains(i)).All(b => b);

                if (done)
                {
                    viewIndices = candidateViews;
                    break;
                }
            }

            if (!done)
                throw new CalibrationSolverException("could not find candidate view for lateral pair");

            // A pair of rows in the group is kept only if the absolute column 0 difference, passed
            // through Angle.Principal180, lies strictly between the two bounds. The stored pair
            // holds Info column 1 values, not row indices.
            foreach (var combination in viewIndices.GetAllPairs())
            {
                var abs = Math.Abs(Angle.Principal180(
                    data.Data.GetRow(combination.Item1)
                        .Subtract(data.Data.GetRow(combination.Item2))[0]
                ));
                var isReasonableAngle =
                    abs > 0.4363323129985824 &&
                    abs < 2.007128639793479;

                if (isReasonableAngle)
                    allpairs.Add((toPresent[combination.Item1], toPresent[combination.Item2]));
            }

            return allpairs.ToArray();
        }

        /// <summary>
        /// A fresh default ScannerModel is used only to count residuals.
        /// </summary>
        protected override bool OutlierRemovalAllowed => Residuals(new ScannerModel()).Length > MaxOutliers;
    }
}
