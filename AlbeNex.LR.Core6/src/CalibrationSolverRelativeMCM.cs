/*
 * Chooses, one parameter at a time, which calibration parameters to free in a Newton-Raphson
 * least-squares fit of measured drive points, and then hands back the fitted deltas. Solve turns
 * measurements with confidence above 50 into control points and picks parameters in rounds: it
 * frees each remaining candidate in turn alongside those already accepted, and keeps the one with
 * the lowest RMS while the RMS keeps falling and the value outweighs its uncertainty.
 * SolveSolution rebuilds the shared _solver on each call and updates _toSolve, _metric,
 * _lastMetric and _lastConditionNumber, which GetSolution, ControlPts and the metric properties
 * read, so those members are meaningful only after Solve. Progress from the inner solver is passed
 * on through CalibrationProgressEvent. Two static helpers give the percentage of points whose
 * distances agree within a three-sigma bound.
 */
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using System.Collections.Generic;
using System;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// Solver for relative backsite nest calibration.
    /// </summary>
    internal class CalibrationSolverRelativeMCM
    {
        #region Private Fields

        /// <summary>
        /// Drive files given to the constructor; a list index here is the disk number stored in
        /// each control point.
        /// </summary>
        private List<ICalDriveFile> _compensation = null;

        /// <summary>
        /// Replaced by every SolveSolution call, so it always belongs to the most recent solve;
        /// null until Solve has run.
        /// </summary>
        private CalibrationRelativeMCMNewtonRaphson     _solver             = null;
        /// <summary>
        /// Deltas from the most recent fit, one entry per free parameter, in the order used by
        /// SetDeltas and SetComputedValues.
        /// </summary>
        private AsiVectorN                              _toSolve            = null;
        /// <summary>
        /// Per-parameter uncertainty: the residual RMS times the square root of the matching
        /// diagonal entry of the inverse of JᵀJ.
        /// </summary>
        private AsiVectorN                              _metric             = null;
        /// <summary>
        /// Set only when a fit succeeds, so a failed or skipped solve leaves the previous value.
        /// </summary>
        private double                                  _lastMetric;
        private double                                  _lastConditionNumber;
  
        #endregion

        #region Events

        /// <summary>
        /// Event triggered to report progress while solving backsite.
        /// </summary>
        public event NewtonRaphsonSolverProgressEvent CalibrationProgressEvent;

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a CalibrationSolverRelativeMCM object.
        /// </summary>
        /// <param name="comp"></param>
        public CalibrationSolverRelativeMCM(List<ICalDriveFile> comp)
        {
            _compensation = comp;
        }

        /// <summary>
        /// Get the control points defined for this solver.
        /// </summary>
        public List<CalibrationRelativeMCMControlPt> ControlPts
        {
            // Reads through _solver, so it gives the control points of the last SolveSolution call
            // and fails if Solve has not run.
            get { return _solver.ControlPtList; }
        }


        /// <summary>
        /// The Newton-Raphson solver.
        /// </summary>
        internal CalibrationRelativeMCMNewtonRaphson Solver
        {
            get { return _solver; }
        }

        /// <summary>
        /// Last metric calculated during the solving process
        /// </summary>
        public double SolvingMetric
        {
            get { return _lastMetric; }
        }

        /// <summary>
        /// Last condition number calculated during the solving process
        /// </summary>
        public double SolvingConditionNumber
        {
            get { return _lastConditionNumber; }
        }



        /// <summary>
        /// After solving, this method sets the deltas in the optimization parameters.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public bool GetSolution(CalibrationRelativeMCMParameters parameters, TMapper cfgCompensation)
        {
            AsiTransformationMatrix mat = new AsiTransformationMatrix();
            // _toSolve holds the deltas of the most recent SolveSolution call, which in Solve is
            // the final fit with only the accepted parameters free.
            parameters.SetDeltas(_toSolve);
            parameters.LoadConfigWithDeltas(cfgCompensation);
            return true;
        }

        /// <summary>
        /// Solver used for relative and backsite compensation.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="orderSolved"></param>
        /// <param name="rms"></param>
        /// <param name="originalRMS"></param>
        /// <returns></returns>
        public bool Solve(CalibrationRelativeMCMParameters parameters, List<SolvingParameter> orderSolved, List<double> rms, out double originalRMS)
        {

            // Running total of residual rows handed to the Newton-Raphson solver, built up per
            // control point below.
            int nbEquations = 0;
            List<CalibrationRelativeMCMControlPt> controlPtList = new List<CalibrationRelativeMCMControlPt>();

            for (int diskNo = 0; diskNo < _compensation.Count; diskNo++)
            {
                // Confidence-filtered measurements of this disk; every control point of the disk
                // receives this list, and cnt indexes into it.
                List<ICalDriveFileMeasurement> measCol = new List<ICalDriveFileMeasurement>();
                foreach (ICalDriveFileMeasurement measurement in _compensation[diskNo].Measurements)
                {
                    //If confidence is < 50% remove row some
                    if (measurement.Confidence > 50)
                    {
                        measCol.Add(measurement);
                    }
                    
                }

                //If we remove all measurement don't add it!
                if (measCol.Count > 0)
                {
                    // Position of the measurement within measCol, whereas i is its position in the
                    // unfiltered list.
                    int cnt = 0;
                    for (int i = 0; i < _compensation[diskNo].Measurements.Count; i++)
                    {
                        //If confidence is < 50% skip point
                        if (_compensation[diskNo].Measurements[i].Confidence > 50)
                        {
                            // For a front-site measurement, find the back-site measurement with
                            // the same nominal point (within 1e-6); the loop does not run for
                            // other measurements, so frontIndex stays -1.
                            int frontIndex = -1;
                            // Counts only measurements that pass the filter, so frontIndex indexes
                            // measCol like cnt. Example: [back-site A 90%, B 30%, back-site C 80%]
                            // with C matching: A raises loopIndex to 1, B is skipped, C gives
                            // frontIndex 1, its place in measCol.
                            int loopIndex = 0;
                            for (int j = 0; _compensation[diskNo].Measurements[i].FrontSite && j < _compensation[diskNo].Measurements.Count; j++)
                            {
                                if (_compensation[diskNo].Measurements[j].Confidence > 50)
                                {
                                    if (_compensation[diskNo].Measurements[j].FrontSite == false)
                                    {
                                        if (_compensation[diskNo].Measurements[i].PointNom.Distance(_compensation[diskNo].Measurements[j].PointNom) < 0.000001)
                                        {
                                            frontIndex = loopIndex;
                                            break;
                                        }
                                    }
                                    loopIndex++;
                                }
                            }

                            //Update number of equations
                            if (frontIndex < 0)
                            {
                                nbEquations++;
                            }
                            else
                            {
                                nbEquations += 4;
                            }

                            controlPtList.Add(new CalibrationRelativeMCMControlPt(diskNo, i, cnt, frontIndex, measCol));

                            cnt++;
                        }
                        
          
                    }
                }



            }

            // Used only to take a Jacobian for the correlation matrix; it is built before the
            // ToBeSolved flags are cleared, so its columns follow the parameters flagged on entry.
            CalibrationRelativeMCMNewtonRaphson solver = new CalibrationRelativeMCMNewtonRaphson(nbEquations, parameters, controlPtList);
            AsiVectorN vec = new AsiVectorN(parameters.NbSolves());

            // Copies of the parameters flagged on entry; their order gives the row and column
            // indices of sqMult that Correlation looks up.
            SolvingParameterCollection toSolve = new SolvingParameterCollection();
            foreach (SolvingParameter sp in parameters.SolvingParameters)
            {
                if (sp.ToBeSolved == true)
                {
                    toSolve.Add(new SolvingParameter(sp));
                }
            }
            AsiMatrix matrix = solver.CalcJacobian(vec);
            // Scaling each column to unit length makes each entry of |JᵀJ| the absolute cosine
            // between two parameters' sensitivities, from 0 to 1. Columns (1,0) and (1,1)/√2 give
            // 0.707.
            for (int i = 0; i < matrix.NbCols; i++)
            {
                AsiVectorN col = matrix.ExtractCol(i);
                col = col.Unitize();
                matrix.AssignCol(i, col);
            }
            AsiMatrix sqMult = matrix.Transpose().Multiply(matrix);
            for (int i = 0; i < sqMult.NbRows; i++)
            {
                for (int j = 0; j < sqMult.NbCols; j++)
                {
                    sqMult[i, j] = Math.Abs(sqMult[i, j]);
                }
            }

            bool stop = false;

            // Obtained by two separate calls: remainings shrinks as candidates are accepted or
            // dropped, while toEvaluate only decides whether selection runs at all.
            SolvingParameterCollection toEvaluate = parameters.NonViewSolvingParameters(true);
            SolvingParameterCollection remainings = parameters.NonViewSolvingParameters(true);
            SolvingParameterCollection deletedSolved = new SolvingParameterCollection();
            // RMS of the last accepted candidate; starting at MaxValue, the first candidate only
            // has to pass the metric-factor test.
            double worst = double.MaxValue;

            // Clearing every flag means the baseline and each trial free only the parameters
            // chosen so far.
            foreach (SolvingParameter solvingParam in parameters.SolvingParameters)
            {
                solvingParam.ToBeSolved = false;
            }

            double minMetricFactor = 0;
            double lastRMS;
            // Baseline fit after clearing the flags; its RMS goes back to the caller as
            // originalRMS to compare with the values added to rms.
            SolveSolution(nbEquations, controlPtList, parameters, null, out minMetricFactor, out lastRMS);
            originalRMS = lastRMS;

            if (toEvaluate.Count > 0)
            {
                while (!stop)
                {
                    if (remainings.Count == 0)
                    {
                        // Final solve with only the accepted set free, as when no candidate wins.
                        SolveSolution(nbEquations, controlPtList, parameters, null, out double endMetricFactor, out double endRMS);
                        break;
                    }

                    // Both lists fill in the same order as remainings, so one index addresses a
                    // candidate in all three.
                    List<double> lastMetricFactor = new List<double>();
                    List<double> compfsbsrms = new List<double>();
                    deletedSolved.Clear();

                    foreach (SolvingParameter solvingParam in remainings)
                    {
                        // Each trial flags one candidate, solves, records its metric factor and
                        // RMS, snapshots the parameter with that trial's computed value and
                        // metric, and then unflags it.
                        parameters.SolvingParameters[solvingParam.ToString()].ToBeSolved = true;
                        SolvingParameter toSolving = parameters.SolvingParameters[solvingParam.ToString()];
                        double solvMetricFactor = 0;
                        double solvCompFSBSrms;
                        SolveSolution(nbEquations, controlPtList, parameters, toSolving, out solvMetricFactor, out solvCompFSBSrms);
                        lastMetricFactor.Add(solvMetricFactor);
                        compfsbsrms.Add(solvCompFSBSrms);
                        deletedSolved.Add(new SolvingParameter(parameters.SolvingParameters[solvingParam.ToString()]));
                        parameters.SolvingParameters[solvingParam.ToString()].ToBeSolved = false;
                    }

                    // Despite its name, ends up as the index of the lowest RMS; ties keep the
                    // earliest, so [0.4, 0.2, 0.2] gives 1.
                    int max = 0;

                    double min = compfsbsrms[0];
                    for (int i = 1; i < compfsbsrms.Count; i++)
                    {
                        if (compfsbsrms[i] < min)
                        {
                            min = compfsbsrms[i];
                            max = i;
                        }
                    }

                    // Accept only if the RMS is strictly lower than the last accepted one and the
                    // value exceeds its uncertainty: value 0.003 with metric 0.001 gives 3 and
                    // passes, 0.0005 gives 0.5 and ends the selection.
                    if (min < worst && lastMetricFactor[max] > 1)
                    {
                        orderSolved.Add(new SolvingParameter(deletedSolved[max]));
                        // The accepted parameter stays flagged, so later trials fit it together
                        // with each new candidate.
                        parameters.SolvingParameters[deletedSolved[max].ToString()].ToBeSolved = true;

                        remainings.RemoveAt(max);
                        rms.Add(min);
                        worst = min;

                        // Walks backwards so removals do not shift unvisited items; candidates
                        // whose absolute cosine with the accepted parameter exceeds 0.95 are
                        // dropped, since their Jacobian columns are almost parallel.
                        for (int i = remainings.Count - 1; i >= 0; i--)
                        {
                            SolvingParameter param = remainings[i];
                            if (Correlation(sqMult, toSolve, toSolve[deletedSolved[max].ToString()], toSolve[param.ToString()]) > 0.95)
                            {
                                remainings.Remove(param);
                            }
                        }

                    }
                    else
                    {
                        // On rejection, the loop ends after a fit with only the accepted set free,
                        // which leaves the solver fields that GetSolution reads.
                        stop = true;
                        double solvMetricFactor;
                        double solvCompFSBSrms;
                        SolveSolution(nbEquations, controlPtList, parameters, null, out solvMetricFactor, out solvCompFSBSrms);
                    }
                }
            }

            // Writes each accepted parameter's snapshot from its winning trial back into
            // parameters, replacing the values the final fit set.
            foreach (SolvingParameter solvingParam in orderSolved)
            {
                solvingParam.ToBeSolved = true;
                parameters.SolvingParameters[solvingParam.ToString()].BeginningValue = solvingParam.BeginningValue;
                parameters.SolvingParameters[solvingParam.ToString()].ComputedValue = solvingParam.ComputedValue;
                parameters.SolvingParameters[solvingParam.ToString()].Metric = solvingParam.Metric;
                parameters.SolvingParameters[solvingParam.ToString()].ToBeSolved = solvingParam.ToBeSolved;
            }
            return true;
        }
        #endregion





        #region Private Methods


        /// <summary>
        /// Calculate correlation between parameter(s)
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        private double Correlation(AsiMatrix matrix, SolvingParameterCollection collectionOrder, SolvingParameter p1, SolvingParameter p2)
        {
            double corr = 0.0;
            // Returns the cell of the absolute-cosine matrix at the two parameters' positions, or
            // 0 when a position is past its size.
            int indice1 = collectionOrder.IndexOf(p1);
            int indice2 = collectionOrder.IndexOf(p2);
            if (indice1 < matrix.NbRows && indice2 < matrix.NbCols)
            {
                corr = matrix[indice1, indice2];
            }
            return corr;
        }


        /// <summary>
        /// This method is used to calculate the solution, based on the parameters to solve and the control point list.
        /// </summary>
        /// <param name="nbEquations"></param>
        /// <param name="controlPtList"></param>
        /// <param name="parameters"></param>
        /// <param name="toSolve"></param>
        /// <param name="minMetricFactor"></param>
        /// <param name="RMS"></param>
        private void SolveSolution(int nbEquations, List<CalibrationRelativeMCMControlPt> controlPtList, CalibrationRelativeMCMParameters parameters, SolvingParameter toSolve, out double minMetricFactor, out double RMS)
        {
            int nbParam = parameters.NbSolves();
            _solver = new CalibrationRelativeMCMNewtonRaphson(nbEquations, parameters, controlPtList);
            // These MaxValue defaults remain when the fit is skipped or fails; minMetricFactor
            // also stays MaxValue when toSolve is null.
            minMetricFactor = double.MaxValue;
            RMS = double.MaxValue;
            // The fit runs only with at least one parameter and at least as many control points as
            // parameters.
            if (nbParam > 0 && controlPtList.Count >= nbParam)
            {
                foreach (SolvingParameter param in parameters.SolvingParameters)
                {
                    // Cleared first so a failed fit does not leave values from an earlier trial in
                    // the parameters.
                    param.Metric = 0.0;
                    param.ComputedValue = 0.0;
                }


                _solver.ProgressEvent += new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);
                _toSolve = new AsiVectorN(nbParam);

                if (_solver.Solve(ref _toSolve, 0, 1))
                {
                    _solver.CopyJToLastJ();
                    _solver.CopyFToLastF();
                    // Residual RMS with degrees-of-freedom correction, sqrt(|F|²/(m − n)): |F|² =
                    // 0.08 over 10 rows with 2 parameters gives sqrt(0.01) = 0.1.
                    _lastMetric = Math.Sqrt(_solver.LastF.LengthSquared() / (_solver.LastF.Dimension - nbParam));
                    _lastConditionNumber = _solver.LastConditionNumber;
                    AsiMatrix mat = _solver.LastJ;
                    AsiMatrix sqMult = mat.Transpose().Multiply(mat).Inverse();
                    _metric = new AsiVectorN(nbParam);
                    // Position of the trial parameter among the non-view parameters, used as its
                    // index into _toSolve and _metric.
                    int index = parameters.NonViewSolvingParameters(false).IndexOf(toSolve);
                    for (int i = 0; i < nbParam; i++)
                    {
                        // With _lastMetric 0.1 and a diagonal entry of 4 the metric is 0.2; a
                        // value of 0.5 then gives a metric factor of 2.5.
                        _metric[i] = _lastMetric * Math.Sqrt(sqMult[i, i]);
                        if (toSolve != null && i == index && _metric[i] > 0)
                        {
                            double metricFactor = Math.Abs((double)_toSolve[i] / _metric[i]);
                            if (metricFactor < minMetricFactor)
                            {
                                minMetricFactor = metricFactor;
                            }
                        }
                    }
                    parameters.SetMetrics(_metric);
                    parameters.SetComputedValues(_toSolve);
                }

                // Delegates of the same method and target compare equal, so this new delegate
                // removes the one added above.
                _solver.ProgressEvent -= new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);
            }

            // Read even when the fit was skipped, in which case it comes from the newly built,
            // unsolved solver.
            RMS = this.Solver.RMS();
        }

        private void _solver_ProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            FireProgressEvent(sender, e);
        }

        /// <summary>
        /// Utility function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FireProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            // Calls handlers one by one so a handler that throws is unsubscribed and its exception
            // dropped while the rest are still called.
            if (CalibrationProgressEvent != null)
            {
                Delegate[] itemsInvocationList = CalibrationProgressEvent.GetInvocationList();
                System.Collections.IEnumerator enumerator = itemsInvocationList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    NewtonRaphsonSolverProgressEvent ed = (NewtonRaphsonSolverProgressEvent)enumerator.Current;
                    try
                    {
                        ed(sender, e);
                    }
                    catch (Exception)
                    {
                        CalibrationProgressEvent -= ed;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Compute the confidence level on measurement points using CAA.
        /// </summary>
        /// <param name="cogNominal">COG nominals</param>
        /// <param name="cogMeasured">COG measured</param>
        /// <param name="nominal">points nominals</param>
        /// <param name="measured">points measured</param>
        /// <returns>confidence level</returns>
        public static double ComputeConfidence(AsiPoint3DCollection cogNominal, AsiPoint3DCollection cogMeasured, AsiPoint3DCollection nominal, AsiPoint3DCollection measured)
        {
            // Counts pairs where the measured centre-to-point distance matches the nominal one
            // within three times a spread that grows with the squared nominal distances of both
            // points from the origin; all collections are indexed up to cogNominal.Count.
            int pointInError = 0, pointInSuccess = 0;
            AsiPoint3D origin = new AsiPoint3D(0, 0, 0);
            for (int i = 0; i < cogNominal.Count; i++)
            {
                double O1_C = origin.Distance(cogNominal[i]);
                double O1_P = origin.Distance(nominal[i]);
                double Sigma_distance_Nominale = 3 * Math.Sqrt(1.1519236e-11 * (O1_C * O1_C + O1_P * O1_P) + 4.99849e-11);
                if (Math.Abs(cogMeasured[i].Distance(measured[i]) - cogNominal[i].Distance(nominal[i])) <= Sigma_distance_Nominale)
                {
                    pointInSuccess++;
                }
                else
                {
                    pointInError++;
                }
            }
            // Percentage within tolerance: 9 of 10 gives 90. Empty input gives 0/0, which is NaN.
            return (double)pointInSuccess / (double)(pointInSuccess + pointInError) * 100.0;
        }

        /// <summary>
        /// Compute the confidence level on frontsite and backsite points.
        /// </summary>
        /// <param name="frontsite">frontsite points</param>
        /// <param name="backsite">backsite points</param>
        /// <returns>confidence level</returns>
        public static double ComputeConfidenceFSBS(AsiPoint3DCollection frontsite, AsiPoint3DCollection backsite)
        {
            // Same count as ComputeConfidence, but it compares the front-site and back-site points
            // directly and the spread has no constant term.
            int pointInError = 0, pointInSuccess = 0;
            AsiPoint3D origin = new AsiPoint3D(0, 0, 0);
            for (int i = 0; i < frontsite.Count; i++)
            {
                double O1_CFS = origin.Distance(frontsite[i]);
                double O1_CBS = origin.Distance(backsite[i]);
                double Sigma_distance_FSBS = 3 * Math.Sqrt(1.1519236e-11 * (O1_CFS * O1_CFS + O1_CBS * O1_CBS));
                if (frontsite[i].Distance(backsite[i]) <= Sigma_distance_FSBS)
                {
                    pointInSuccess++;
                }
                else
                {
                    pointInError++;
                }
            }
            return (double)pointInSuccess / (double)(pointInSuccess + pointInError) * 100.0;
        }
    }



}
