/*
 * Runs the quick calibration by alternating the distance and flip fits, then returns the distance
 * solver's within-MPE percentage as the quality figure.
 */
using System.Collections.Generic;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;


namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// class for solve
    /// </summary>
    internal static class RobotQuickCalSolver
    {
        /// <summary>
        /// Three rounds each run the distance fit and then the flip fit on the shared parameters,
        /// so each fit starts from the other's latest result; a fit that diverges passes on the
        /// values it was given.
        /// </summary>
        public static double Solve(List<IRobotQuickCalMeasuredView> measurements, ref TMapper parameters)
        {
            FlipDataHybridCalibrationSolver flipSolver = new FlipDataHybridCalibrationSolver(measurements);
            DistDataHybridCalibrationSolver distSolver = new DistDataHybridCalibrationSolver(measurements);

            for (int i = 0; i < 3; i++)
            {
                distSolver.SolveParameters(ref parameters);

                flipSolver.SolveParameters(ref parameters);

            }

            return distSolver.Confidence(parameters);
        }

        /// <summary>
        /// Works on clones of the views and on a TMapper loaded from cfg, then writes the result
        /// back with ToCfgCompensation and returns the same percentage.
        /// </summary>
        public static double Solve(List<IRobotQuickCalMeasuredView> views, ref CfgCompensation cfg)
        {
            List<IRobotQuickCalMeasuredView> clonedViews = new List<IRobotQuickCalMeasuredView>();
            foreach (IRobotQuickCalMeasuredView view in views)
            {
                clonedViews.Add((IRobotQuickCalMeasuredView)view.Clone());
            }

            TMapper tempMapper = new TMapper();
            tempMapper.FromCfgCompensation(cfg);
            double stat = Solve(clonedViews, ref tempMapper);
            tempMapper.ToCfgCompensation(cfg);

            return stat;
        }


        
    }
}
