/*
 * Calibrates a set of solving parameters against the measurements in the compensation drive files,
 * using a Newton–Raphson least-squares solver. Solve turns every confident measurement into a
 * control point and runs a forward stepwise selection: each round it re-solves with every
 * remaining candidate parameter added in turn, keeps the one with the lowest RMS, and drops
 * candidates strongly coupled to it. SolveSolution does each solve and stores the solution vector,
 * the residual metric and the condition number in shared fields. GetSolution reads that stored
 * vector, so it needs a prior Solve. Two static helpers score and write residuals against an error
 * bound that grows with distance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlbeNex.LR.Common.Console;
using AlbeNex.LR.Common.Utils;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// the calibration based on a numerical solving of the compensation maps set
    /// </summary>
    internal class CalibrationSolver
    {
        #region Variables
        /// <summary>
        /// Compensation files whose measurements become control points; the index of each file in
        /// this list is passed to its control points.
        /// </summary>
        private List<CalDriveFile> _compensation;

        /// <summary>
        /// Rebuilt on every SolveSolution call, so ControlPts and Solver are null until the first
        /// solve and then reflect only the latest one.
        /// </summary>
        private CalibrationNewtonRaphson _solver;

        /// <summary>
        /// Unknowns from the most recent successful solve; GetSolution pushes them back into the
        /// parameters as deltas.
        /// </summary>
        private AsiVectorN _toSolve;
        /// <summary>
        /// Per-unknown standard error from the latest solve, in the same order as _toSolve.
        /// </summary>
        private AsiVectorN _metric;

        /// <summary>
        /// Residual standard deviation sqrt(SSR / (residuals − unknowns)) of the latest successful
        /// solve.
        /// </summary>
        private double _lastMetric;
        private double _lastConditionNumber;
        #endregion

        /// <summary>
        /// Creation and init of calibration
        /// </summary>
        /// <param name="comp"></param>
        public CalibrationSolver(List<CalDriveFile> comp)
        {
            // Keeps the caller's list itself, so later changes to it affect Solve.
            _compensation = comp;
        }

        #region Properties
        /// <summary>
        /// Get the list of control points 
        /// </summary>
        public List<CalibrationControlPt> ControlPts { get { return _solver.ControlPtList; } }

        /// <summary>
        /// Get the solving system to solve
        /// </summary>
        internal CalibrationNewtonRaphson Solver { get { return _solver; } }

        /// <summary>
        /// Get the last solving metric 
        /// </summary>
        public double SolvingMetric { get { return _lastMetric; } }

        /// <summary>
        /// Get the last condition number
        /// </summary>
        public double SolvingConditionNumber { get { return _lastConditionNumber; } }
        #endregion

        #region Events
        /// <summary>
        /// Event triggered on solving progress
        /// </summary>
        public event NewtonRaphsonSolverProgressEvent CalibrationProgressEvent;
        #endregion

        #region Public Methods

        /// <summary>
        /// Get the solution of the system
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="cfgCompensation"></param>
        /// <returns>True if solving suceed and false otherwise</returns>
        public bool GetSolution(CalibrationParameters parameters, TMapper cfgCompensation)
        {
            // Uses _toSolve from the last SolveSolution, so Solve must run first; the result is
            // always true.
            AsiTransformationMatrix RTMaterial = new AsiTransformationMatrix();
            parameters.SetDeltas(_toSolve);
            parameters.LoadConfigWithDeltas(0, cfgCompensation, RTMaterial);
            return true;
        }

        /// <summary>
        /// Go through all the solving order and update every time if parameter according to metric calculation
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="orderSolved"></param>
        /// <param name="rms"></param>
        /// <param name="originalRMS"></param>
        /// <returns></returns>
        public bool Solve(CalibrationParameters parameters, List<SolvingParameter> orderSolved, List<double> rms, out double originalRMS)
        {
            //Add all control point to solve
            List<CalibrationControlPt> controlPtList = new List<CalibrationControlPt>();
            // Each control point records the index of its file so the solver can tell which
            // compensation map it belongs to.
            for (int iIndexCompensation = 0; iIndexCompensation < _compensation.Count; iIndexCompensation++)
            {
                foreach (ICalDriveFileMeasurement curMeasure in _compensation[iIndexCompensation].Measurements)
                {
                    // Only measurements with Confidence strictly above 50 take part; the rest are
                    // ignored.
                    if (50 < curMeasure.Confidence)
                        controlPtList.Add(new CalibrationControlPt(iIndexCompensation, curMeasure, curMeasure.PointNom));
                }
            }

            // This solver only provides the Jacobian for the correlation test; the solves
            // themselves go through SolveSolution.
            CalibrationNewtonRaphson solver = new CalibrationNewtonRaphson(controlPtList.Count * 3, parameters, controlPtList);
            // A vector of NbSolves zeros, so the Jacobian is evaluated at zero deltas.
            AsiVectorN toSolve = new AsiVectorN(parameters.NbSolves());
            SolvingParameterCollection toSolveParameterList = new SolvingParameterCollection();
            // Column order of the Jacobian as the Correlation lookup reads it: the parameters
            // flagged ToBeSolved when Solve starts.
            foreach (SolvingParameter p in parameters.SolvingParameters)
            {
                if (p.ToBeSolved) toSolveParameterList.Add(p);
            }
            // One row per residual (three per control point), one column per unknown.
            AsiMatrix J = solver.CalcJacobian(toSolve);

            //unitize J column
            for (int colJ = 0; colJ < J.NbCols; colJ++)
            {
                // Scaling each column to unit length makes JᵀJ hold the cosines between columns,
                // so each entry lies in [−1, 1].
                AsiVectorN columnVectJ = J.ExtractCol(colJ);
                columnVectJ = columnVectJ.Unitize();
                J.AssignCol(colJ, columnVectJ);
            }

            AsiMatrix JT_J = J.Transpose().Multiply(J);

            //Lets take the absolute value of the correlations
            for (int row = 0; row < JT_J.NbRows; row++)
            {
                for (int col = 0; col < JT_J.NbCols; col++)
                {
                    // Only the strength of coupling matters, so the sign is dropped and entries
                    // fall in [0, 1].
                    JT_J[row, col] = Math.Abs(JT_J[row, col]);
                }
            }

            //First step, solve for all possible parameters
            bool finish = false;
            // collectionOrder is used to switch the ToBeSolved flags; notFreeOrder is the
            // shrinking list of candidates still open for selection.
            SolvingParameterCollection collectionOrder = parameters.NonViewSolvingParameters();//Need to list of parameter to solve with their correlation
            SolvingParameterCollection notFreeOrder = parameters.NonViewSolvingParameters();//Current parameter in solving
            SolvingParameterCollection previousSolvedParams = new SolvingParameterCollection();
            // Holds the RMS of the last accepted parameter; a candidate is accepted only if it
            // lowers it further. It starts at MaxValue so the first round can pass.
            double maxCorrelation = Double.MaxValue;

            // Baseline solve with every non-view parameter switched off; its RMS is returned as
            // originalRMS, and view parameters keep whatever flags they had.
            foreach (SolvingParameter p in collectionOrder) { p.ToBeSolved = false; }
            SolveSolution(controlPtList, parameters, null, out double minMetricFactor, out originalRMS);
            foreach (SolvingParameter p in collectionOrder) { p.ToBeSolved = true; }

            while (!finish)
            {
                // With no candidates left, re-solve once with exactly the accepted set so the
                // stored results match it.
                if (notFreeOrder.Count <= 0)
                {
                    foreach (SolvingParameter p in collectionOrder) { p.ToBeSolved = previousSolvedParams.Contains(p); }
                    SolveSolution(controlPtList, parameters, null, out double minMetricFactor2, out double originalRMS2);
                    break;
                }

                //For each solving parameter, we find the one that provide the smallest RMS
                foreach (SolvingParameter p in collectionOrder)
                {
                    // Each round starts from the accepted set alone; candidates are then added one
                    // at a time.
                    if (!previousSolvedParams.Contains(p))
                        p.ToBeSolved = false;
                    else
                        p.ToBeSolved = true;
                }

                List<double> minFactorList = new List<double>();
                List<double> rmsList = new List<double>();

                // Each candidate is solved with the accepted set and switched off again, so these
                // trials never stack.
                foreach (SolvingParameter p in notFreeOrder)
                {
                    p.ToBeSolved = true;
                    SolveSolution(controlPtList, parameters, p, out double currminMetricFactor, out double currRms);
                    minFactorList.Add(currminMetricFactor);
                    rmsList.Add(currRms);
                    p.ToBeSolved = false;
                }

                int minRMSIndex = 0;
                double factor_minRMS = rmsList[0];

                // Ties keep the earliest candidate, because only a strictly smaller RMS replaces
                // the current minimum.
                for (int i = 1; i < rmsList.Count; i++)
                {
                    if (rmsList[i] < factor_minRMS)
                    {
                        factor_minRMS = rmsList[i];
                        minRMSIndex = i;
                    }
                }

                //Choice of the solving parameter: 
                //correspond to the parameter which gives the minimum RMS and that with this new setting, the factor is over 1
                if (factor_minRMS < maxCorrelation && minFactorList[minRMSIndex] > 1)
                {
                    // Accepted when its RMS beats the previous accepted RMS and its estimate
                    // exceeds one standard error (factor > 1). A failed solve gives MaxValue for
                    // both, so it can never win.
                    SolvingParameter bestMinimum = notFreeOrder[minRMSIndex];
                    orderSolved.Add(bestMinimum);
                    rms.Add(factor_minRMS);
                    previousSolvedParams.Add(notFreeOrder[minRMSIndex]);
                    notFreeOrder.RemoveAt(minRMSIndex);
                    maxCorrelation = factor_minRMS;

                    //Eliminate all coupled parameter for speed
                    for (int i = notFreeOrder.Count - 1; i >= 0; i--)
                    {
                        // Walks backwards so removals don't shift the indices still to be visited;
                        // candidates with |cos| above 0.95 to the chosen column are dropped. Pairs
                        // missing from the lookup read as 0 and stay.
                        SolvingParameter p = notFreeOrder[i];
                        if (Correlation(JT_J, toSolveParameterList, bestMinimum, p) > 0.95) notFreeOrder.Remove(p);
                    }
                }
                else
                {
                    // No improvement: the flags already hold just the accepted set, so this final
                    // solve leaves results for it.
                    finish = true;
                    SolveSolution(controlPtList, parameters, null, out double minMetricFactor1, out double originalRMS1);
                }
            }

            return true;
        }

        /// <summary>
        /// Write the files that returns the residuals after compensation.
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="truth"></param>
        /// <param name="measured"></param>
        /// <param name="folder"></param>
        public static void WriteResiduals(AsiPoint3DCollection origin, AsiPoint3DCollection truth, AsiPoint3DCollection measured, string folder)
        {
            // Any exception, including a bad folder, is swallowed, leaving the file missing or
            // incomplete with no error raised.
            try
            {
                string filename = Path.Combine(folder, "Residuals.txt");
                List<List<string>> lines = new List<List<string>>();
                // One header row plus one row per target; origin and measured must have at least
                // truth.Count points.
                for (int i = 0; i < truth.Count + 1; i++) { lines.Add(new List<string>()); }
                lines[0].Add("Target"); lines[0].Add("Res[um]"); lines[0].Add("MPE[um]"); lines[0].Add("Pct[%]");

                // The first half is labelled _fs and the rest _bs, numbered from 1 in each half;
                // with 5 targets, split is 2, giving tb1_fs, tb2_fs and tb1_bs to tb3_bs.
                int split = truth.Count / 2;
                for (int i = 0; i < truth.Count; i++)
                {
                    double distErrorMPE = origin[i].Distance(truth[i]);
                    // The permitted error grows with the origin-to-truth distance; at distance 0
                    // it reduces to 1.5e-05.
                    double distMPE = Math.Sqrt(2 * Math.Pow(1.02e-05 * distErrorMPE, 2) + Math.Pow(1.5e-05 + 3.75e-06 * distErrorMPE, 2));

                    double measuredError = truth[i].Distance(measured[i]);

                    lines[i + 1].Add((i < split) ? $"tb{i + 1}_fs" : $"tb{i - split + 1}_bs"); //"ID"
                    // Values are multiplied by 1e6 to match the um headers; Pct above 100 means
                    // the residual exceeds the bound.
                    lines[i + 1].Add($"{1e6 * measuredError:F2}");   //"Res[um]"
                    lines[i + 1].Add($"{1e6 * distMPE:F2}");      //"MPE[um]"
                    lines[i + 1].Add($"{100 * measuredError / distMPE:F2}"); //"Pct[%]"
                }
                List<string> oneStr = new List<string>();
                foreach (List<string> line in lines)
                {
                    oneStr.Add(string.Join(",", line));
                }
                File.WriteAllLines(filename, oneStr);
            }
            catch { }
        }

        /// <summary>
        /// Computes the confidence of the calibration as the percentage of the number of points inside MPE
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="truth"></param>
        /// <param name="measured"></param>
        /// <returns></returns>
        public static double ComputeConfidence(AsiPoint3DCollection origin, AsiPoint3DCollection truth, AsiPoint3DCollection measured)
        {
            double conf = 0;

            // Uses the same bound as WriteResiduals; a residual exactly equal to the bound counts
            // as inside.
            int nbFail = 0;
            int nbOK = 0;
            for (int i = 0; i < truth.Count; i++)
            {
                double distErrorMPE = origin[i].Distance(truth[i]);
                double distMPE = Math.Sqrt(2 * Math.Pow(1.02e-05 * distErrorMPE, 2) + Math.Pow(1.5e-05 + 3.75e-06 * distErrorMPE, 2));

                double measuredError = truth[i].Distance(measured[i]);
                if (measuredError <= distMPE) { nbOK++; } else { nbFail++; }
            }
            // An empty set returns 0 rather than dividing by zero; for example 8 of 10 inside
            // gives 80.
            if (truth.Count > 0)
            {
                conf = nbOK / (double)(nbOK + nbFail) * 100;
            }

            return conf;
        }


        #endregion

        #region Private Methods
        private double Correlation(AsiMatrix matrix, SolvingParameterCollection collectionOrder, SolvingParameter p1, SolvingParameter p2)
        {
            double corr = 0;
            // Looks up both parameters' positions in the given list; if either is absent or
            // outside the matrix it returns 0, which never counts as coupled.
            int p1Index = collectionOrder.IndexOf(p1);
            int p2Index = collectionOrder.IndexOf(p2);
            if (p1Index >= 0 && p2Index >= 0 && p1Index < matrix.NbRows && p2Index < matrix.NbCols)
            {
                corr = matrix[p1Index, p2Index];
            }
            return corr;
        }


        private void SolveSolution(List<CalibrationControlPt> controlPtList, CalibrationParameters parameters, SolvingParameter toSolve, out double minMetricFactor, out double RMS)
        {
            //Solver here
            int nbSolves = parameters.NbSolves();
            // A fresh solver each call, so earlier results are overwritten; outputs stay at
            // MaxValue if the solve is skipped or fails.
            _solver = new CalibrationNewtonRaphson(controlPtList.Count * 3, parameters, controlPtList);
            minMetricFactor = double.MaxValue;
            RMS = double.MaxValue;

            // Needs at least one unknown and at least as many residuals (three per control point)
            // as unknowns.
            if (nbSolves > 0 && controlPtList.Count * 3 >= nbSolves)
            {
                foreach (SolvingParameter p in parameters.SolvingParameters)
                {
                    // Clears every parameter's previous metric and value so stale numbers don't
                    // survive a failed solve.
                    p.Metric = 0;
                    p.ComputedValue = 0;
                }

                // Forwards solver progress to CalibrationProgressEvent while this solve runs.
                _solver.ProgressEvent += new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);

                _toSolve = new AsiVectorN(nbSolves);

                // Starts from zero deltas each time.
                if (_solver.Solve(ref _toSolve, 0, 1))
                {
                    //Back up values for further use
                    _solver.CopyJToLastJ();
                    _solver.CopyFToLastF();

                    // Example: 10 control points give 30 residuals; with 6 unknowns and SSR 0.024,
                    // the metric is sqrt(0.024/24) ≈ 0.0316.
                    _lastMetric = Math.Sqrt(_solver.LastF.LengthSquared() / (_solver.LastF.Dimension - nbSolves));
                    _lastConditionNumber = _solver.LastConditionNumber;

                    AsiMatrix A = _solver.LastJ;
                    // The diagonal of (AᵀA)⁻¹ scaled by the residual deviation gives each
                    // unknown's standard error.
                    AsiMatrix M = A.Transpose().Multiply(A).Inverse();

                    _metric = new AsiVectorN(nbSolves);

                    SolvingParameterCollection nonViewParams = parameters.NonViewSolvingParameters();
                    // The code takes the non-view unknowns to sit at the end of the vector; with 5
                    // unknowns and 3 non-view parameters, a candidate at non-view index 1 maps to
                    // entry 3.
                    int baseIndex = nbSolves - nonViewParams.Count;
                    int nonViewToSolveIndex = nonViewParams.IndexOf(toSolve);

                    for (int i = 0; i < nbSolves; i++)
                    {
                        _metric[i] = _lastMetric * Math.Sqrt(M[i, i]);
                        if (toSolve != null && i == nonViewToSolveIndex + baseIndex && _metric[i] > 0)
                        {
                            // Ratio of the estimate to its standard error; only the candidate's
                            // own entry is scored, so a null candidate leaves the factor at
                            // MaxValue.
                            double currfactor = Math.Abs(_toSolve[i] / _metric[i]);
                            if (currfactor < minMetricFactor) minMetricFactor = currfactor;
                        }
                    }

                    parameters.SetMetrics(_metric);
                    parameters.SetComputedValues(_toSolve);
                    // Solver is the _solver just built, so this RMS belongs to this solve.
                    RMS = Solver.RMS();
                }
                // A new delegate for the same method and target compares equal, so this removes
                // the subscription added above.
                _solver.ProgressEvent -= new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);
            }
        }

        /// <summary>
        /// Function to throw event to cancel solve event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _solver_ProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            // Relays the solver's progress to subscribers of this class.
            this.FireProgressEvent(sender, e);
        }

        /// <summary>
        /// handles the progress event 
        /// </summary>        
        private void FireProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            if (CalibrationProgressEvent != null)
            {
                // Iterating a snapshot of the invocation list lets a throwing handler be
                // unsubscribed without stopping the others from running.
                Delegate[] invkList = CalibrationProgressEvent.GetInvocationList();

                foreach (NewtonRaphsonSolverProgressEvent handler in invkList)
                {
                    try
                    {
                        handler(sender, e);
                    }
                    catch (Exception)
                    {
                        // If the handler throws an exception, assume it's a dead client
                        // and unsubscribe him
                        CalibrationProgressEvent -= handler;
                    }
                }
            }
        }
        #endregion
    }
}
