/*
 * Runs angle calibration for a scanner model. It parses the view lists into matrices, builds
 * CalibrationSolver instances over that data and drives them in a fixed order against the
 * ScannerModel passed to every solver. In the full run, each solver list is first solved jointly.
 * Each solver is then retried with outlier removal, with the list re-solved after every failed
 * attempt, and finally all solvers are solved together. PoseSolver runs after solving, and
 * DistAnalyzer instances are appended only so that their results are reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Geom11;
#pragma warning disable CS9191

namespace AlbeNex.LR.Common11.Compensation
{
    internal static class AngleCalibrationSolver
    {
        /// <summary>
        /// Pairs the named result values with the error arrays taken from the first PoseSolver
        /// result.
        /// </summary>
        internal readonly struct AngleCalibrationResults
        {
            public AngleCalibrationResults((string item, double result)[] results, (double[] Distance3dErrors, double[,] SphericalErrors) poseErr)
            {
                Results = results;
                PoseErr = poseErr;
            }

            public (string item, double result)[] Results { get; }

            public (double[] Distance3dErrors, double[,] SphericalErrors) PoseErr { get; }
        }


        #region Public methods

        /// <summary>
        ///     Runs a full angle calibration.
        /// </summary>
        /// <param name="frontViews">The front insertion line views.</param>
        /// <param name="backViews">The back insertion line views.</param>
        /// <param name="outsideView">The outside line view.</param>
        /// <param name="fbpFrontViews">The FBP front views.</param>
        /// <param name="fbpBackViews">The FBP back views.</param>
        /// <param name="parameters">The initial configuration parameters.</param>
        /// <returns>Returns the calibration results.</returns>
        /// <exception cref="CalibrationSolverException">no data found in inside front data set.</exception>
        /// <exception cref="CalibrationSolverException">Failed to solve in loop.</exception>
        /// <exception cref="CalibrationSolverException">unable to find end on view.</exception>
        public static AngleCalibrationResults SolveFullAngleCalibration(List<AngleCalibrationView> frontViews,
            List<AngleCalibrationView> backViews, AngleCalibrationView outsideView, List<AngleCalibrationView> fbpFrontViews,
            List<AngleCalibrationView> fbpBackViews, ScannerModel parameters)
        {
            // Runs before Tc is assigned and before any solver touches the model;
            // SolveInsertionPoint has no such reset and refines the model as passed in.
            parameters.ResetNonTempSlopeParameters();

            var insideData = AngleCalibrationDataExtensions.ParseDataToMatrices(frontViews, backViews);
            // Only the front matrix is checked; an empty back set is not rejected here.
            if (insideData.Front.NumRows() == 0) throw new CalibrationSolverException("no data found in inside front data set.");

            // Tc is the mean of front column 3, so values 20, 21 and 22 give 21; it is set before
            // any solver runs.
            parameters.Tc = insideData.Front.GetCol(3).Average();

            var onViewIdx = fbpFrontViews.FbpEndOnViewIndex();

            #region Calculate end on view

            var allFbpData = AngleCalibrationDataExtensions.ParseDataToMatrices(fbpFrontViews, fbpBackViews);
            // The end-on view becomes truth for BackPolynomialSolver, while all other FBP views
            // feed the front and back polynomial solvers.
            var onViewData = allFbpData.SelectViews([onViewIdx]);
            var outFbpData = allFbpData.RemoveViews([onViewIdx]);

            #endregion

            var outsideData = AngleCalibrationDataExtensions.ParseDataToMatrix(outsideView);

            #region Calculate models

            // The first two distinct values of Info column 1 become the out-of-plane-offset row
            // pair and the next two the angular-offset pair, so fewer than four distinct values
            // make the indexing throw.
            var rows16 = outsideData.Info.GetCol(1).Unique();
            var d2Row = (rows16[0], rows16[1]);
            var cMinusRow = (rows16[2], rows16[3]);

            var frontPolynomialSolver = new FrontPolynomialSolver(outFbpData);
            var insideFlipSolver = new InsideFlipSolver(insideData, AngleCalType.FullAngleCalibration);
            var lateralInsertionSolver = new LateralInsertionSolver(insideData.ConvertData(false));
            var backSolver = new BackPolynomialSolver(outFbpData.ConvertData(false), onViewData.ConvertToTruth());
            var angularDistSolver = new AngularDistSolver(insideData.ConvertData(true), AngleCalType.FullAngleCalibration);
            var d2InsideOutsideSolver =
                new InsideOutsideSolver(insideData.ConvertData(false), outsideData.ConvertToTruth(), d2Row, InsideOutsideSolveType.OutOfPlaneOffset);
            var cMinusInsideOutsideSolver = new InsideOutsideSolver(insideData.ConvertData(false),
                outsideData.ConvertToTruth(), cMinusRow, InsideOutsideSolveType.AngularOffset);


            var outsideCalibrationList = new CalibrationSolver[]
            {
                frontPolynomialSolver,
                insideFlipSolver,
            };

            var insideCalibrationList = new CalibrationSolver[]
            {
                lateralInsertionSolver,
                backSolver,
                angularDistSolver,
                d2InsideOutsideSolver,
                cMinusInsideOutsideSolver,
            };

            var allCalibrationList = outsideCalibrationList.Concat(insideCalibrationList).ToArray();
            #endregion

            #region Solve

            // Inside solvers start from parameters the outside list has already settled; the final
            // joint SolveList runs without outlier removal and throws if all seven solvers cannot
            // succeed in one pass within 50 passes.
            outsideCalibrationList.SolveListWithOutliers(parameters);
            insideCalibrationList.SolveListWithOutliers(parameters);
            SolveList(allCalibrationList, parameters);

            var poseSolverResults = PoseSolver.SolvePose(insideData, parameters, true);
            
            // DistAnalyzer instances are never solved; they are appended after solving so
            // GetResults reports their spread for front and back data.
            var frontDistAnalyzer = new DistAnalyzer(new FrontData(insideData.Front, insideData.Info,insideData.Valid), "Front");
            var backDistAnalyzer = new DistAnalyzer(new FrontData(insideData.Back, insideData.Info,insideData.Valid), "Back");
            
            allCalibrationList = allCalibrationList.Concat(new[] { frontDistAnalyzer, backDistAnalyzer }).ToArray();

            #endregion

            // Solver entries come first in list order, then both pose result sets; only the first
            // pose result supplies the error arrays.
            var results = allCalibrationList.GetResults(parameters).Concat(poseSolverResults.Item1.Results).Concat(poseSolverResults.Item2.Results).ToArray();
            return new AngleCalibrationResults(results, (poseSolverResults.Item1.Distance3dErrors, poseSolverResults.Item1.SphericalErrors));
        }

        /// <summary>
        /// Computes pose errors for the model exactly as passed, with no solving and no change to
        /// Tc.
        /// </summary>
        public static (double[] Distance3dErrors, double[,] SphericalErrors) SolvePoseErrors(List<AngleCalibrationView> frontViews, List<AngleCalibrationView> backViews, ScannerModel parameters)
        {
            var insideData = AngleCalibrationDataExtensions.ParseDataToMatrices(frontViews, backViews);
            if (insideData.Front.NumRows() == 0) throw new CalibrationSolverException("no data found in inside front data set.");
            var poseSolverResults = PoseSolver.SolvePose(insideData, parameters, true);
            return (poseSolverResults.Item1.Distance3dErrors, poseSolverResults.Item1.SphericalErrors);
        }

        /// <summary>
        /// A reduced run limited to the inside flip, lateral insertion and angular distance
        /// solvers, with AngularDistSolver restricted to Ax and Ay by InsertionPointCheck.
        /// </summary>
        public static AngleCalibrationResults SolveInsertionPoint(List<AngleCalibrationView> frontViews, List<AngleCalibrationView> backViews, ScannerModel parameters)
        {
            var insideData = AngleCalibrationDataExtensions.ParseDataToMatrices(frontViews, backViews);
            if (insideData.Front.NumRows() == 0) throw new CalibrationSolverException("no data found in inside front data set.");

            parameters.Tc = insideData.Front.GetCol(3).Average();

            var insideFlipSolver = new InsideFlipSolver(insideData, AngleCalType.InsertionPointCheck);
            var lateralInsertionSolver = new LateralInsertionSolver(insideData.ConvertData(false));
            var angularDistSolver = new AngularDistSolver(insideData.ConvertData(true), AngleCalType.InsertionPointCheck);

            var frontCalibrationList = new CalibrationSolver[]
            {
                insideFlipSolver,
            };

            var insideCalibrationList = new CalibrationSolver[]
            {
                lateralInsertionSolver,
                angularDistSolver,
            };

            // angularDistSolver is also in the inside list, so it gets a second outlier pass on
            // its own.
            var outerInsideCalibrationList = new CalibrationSolver[]
            {
                angularDistSolver,
            };


            var allCalibrationList = frontCalibrationList.Concat(insideCalibrationList).ToArray();

            #region Solve
            // The flip solver is solved without the throwing limit, then retried with outlier
            // removal until it returns true; nothing else is re-solved between attempts.
            frontCalibrationList.SolveList(parameters, false);
            foreach (var frontCalibration in frontCalibrationList)
            {
                while (true)
                {
                    if (!frontCalibration.Solve(parameters, true))
                    {
                        continue;
                    }
                    break;
                }
            }
            
            insideCalibrationList.SolveListWithOutliers(parameters);
            outerInsideCalibrationList.SolveListWithOutliers(parameters);

            // throwOnMaxIterationsThreshold false lets this joint pass end without an exception
            // after 50 unsuccessful passes.
            allCalibrationList.SolveList(parameters, false);
            var poseSolverResults = PoseSolver.SolvePose(insideData, parameters, true);
            
            var frontDistAnalyzer = new DistAnalyzer(new FrontData(insideData.Front, insideData.Info,insideData.Valid), "Front");
            var backDistAnalyzer = new DistAnalyzer(new FrontData(insideData.Back, insideData.Info,insideData.Valid), "Back");
            allCalibrationList = allCalibrationList.Concat(new[] { frontDistAnalyzer, backDistAnalyzer }).ToArray();
            
            #endregion

            var results = allCalibrationList.GetResults(parameters).Concat(poseSolverResults.Item1.Results).Concat(poseSolverResults.Item2.Results).ToArray();

            return new AngleCalibrationResults(results, (poseSolverResults.Item1.Distance3dErrors, poseSolverResults.Item1.SphericalErrors));
        }
        #endregion


        #region Private methods

        private static (string item, double result)[] GetResults(this CalibrationSolver[] solvers, ScannerModel parameters)
        {
            var results = new List<(string item, double result)>();
            foreach (var solver in solvers)
                results.AddRange(solver.Results(parameters).ToList());

            return results.ToArray();
        }

        /// <summary>
        /// Aggregate enumerates every element, so each pass calls Solve on all solvers even after a
        /// false. The method returns at the first pass where all returned true; an empty array
        /// returns at once because the seed is true.
        /// </summary>
        private static void SolveList(this CalibrationSolver[] solvers, ScannerModel parameters, bool throwOnMaxIterationsThreshold = true)
        {
            // Hard-Coded Repetition Count
            for (int i = 0; i < 50; i++)
            {
                // Accumulate all results using bitwise AND
                var allSolved = solvers
                    .Select(solver => solver.Solve(parameters, false))
                    .Aggregate(true, (current, res) => current & res);

                if (allSolved)
                    return;
            }

            if (throwOnMaxIterationsThreshold)
                throw new CalibrationSolverException("Failed to solve in loop.");
        }

        /// <summary>
        /// After a joint solve, each solver in order is retried with outlier removal. Every false
        /// result re-solves the whole list before the same solver is retried, so later solvers see
        /// parameters refit after earlier rejections. Each re-solve can throw after 50 passes.
        /// </summary>
        private static void SolveListWithOutliers(this CalibrationSolver[] solvers, ScannerModel parameters)
        {
            solvers.SolveList(parameters);
            foreach (var solver in solvers)
            {
                while (true)
                {
                    if (!solver.Solve(parameters, true))
                    {
                        solvers.SolveList(parameters);
                        continue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Finds the two targets farthest apart by DistanceTo in the first view, then returns the
        /// view where AngleTo between those same positions is smallest. Strict comparisons keep the
        /// earlier pair or view on ties. Positions taken from the first view index every view, so
        /// it needs at least two targets and all views must keep the same target order. A best
        /// angle of 10 degrees or more throws.
        /// </summary>
        private static int FbpEndOnViewIndex(this List<AngleCalibrationView> views)
        {
            var indexedTargets = views[0].Targets.AllPairsIndexed();

            var (view1, view2) = (-1, -1);
            var maxAzElDiff = double.NegativeInfinity;
            foreach (var elm in indexedTargets)
            {
                var diff = new AzElRange(elm.Item1.Item2.AzElRg).DistanceTo(new AzElRange(elm.Item2.Item2.AzElRg));
                
                if (diff <= maxAzElDiff) continue;
                maxAzElDiff = diff;
                (view1, view2) = (elm.Item1.Item1, elm.Item2.Item1);
            }

            var idx = -1;
            var minAngleDiff = double.PositiveInfinity;
            for (var i = 0; i < views.Count; i++)
            {
                var angleDiff = new AzElRange(views[i].Targets[view1].AzElRg).AngleTo(new AzElRange(views[i].Targets[view2].AzElRg));
                
                if (angleDiff >= minAngleDiff) continue;
                
                minAngleDiff = angleDiff;
                idx = i;
            }

            if (minAngleDiff >= Angle.D2R(10))
            {
                throw new CalibrationSolverException("unable to find end on view.");
            }
            return idx;
        }

        /// <summary>
        /// Yields each unordered pair once, lower index first: three targets give (0,1), (0,2) and
        /// (1,2), and fewer than two give none.
        /// </summary>
        private static IEnumerable<((int, AngleCalibrationData), (int, AngleCalibrationData))> AllPairsIndexed(
            this IEnumerable<AngleCalibrationData> targets)
        {
            var indexedTargets = targets.Select((v, i) => new { Index = i, Target = v }).ToArray();

            foreach (var e in indexedTargets)
            foreach (var e2 in indexedTargets.Skip(e.Index + 1))
                yield return ((e.Index, e.Target), (e2.Index, e2.Target));
        }


        #endregion
    }
}
