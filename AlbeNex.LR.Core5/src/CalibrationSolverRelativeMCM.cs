/*
 * Builds control points from the confident measurements of a list of drive files, then uses greedy
 * forward selection to choose which non-view calibration parameters a Newton-Raphson solver should
 * solve. Solve first measures how alike the parameters' Jacobian columns are. It then enables each
 * remaining candidate in turn, re-solves through SolveSolution, and keeps the candidate with the
 * lowest RMS while the RMS keeps falling and the candidate is significant. SolveSolution replaces
 * the shared solver on every call, and the solution vector and metrics whenever it can solve, so
 * these fields reflect the latest solve; GetSolution therefore has to follow Solve. Solver
 * progress is forwarded to subscribers, and two static helpers report the percentage of points
 * whose errors fall within a distance-dependent tolerance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using AlbeNex.LR.MathLib;



namespace AlbeNex.LR.Core5
{
    /// <summary>
    /// calibration solver to compute calibration based on drive file list.
    /// </summary>
    /// <seealso cref="T:System.Object"/>

    internal class CalibrationSolverRelativeMCM
    {

        #region members

        /// <summary>
        /// Drive files whose measurements become control points; the list reference is stored as
        /// given and read only when Solve runs.
        /// </summary>
        List<CalDriveFile> _compensation;
        /// <summary>
        /// Solver from the most recent SolveSolution call; it is null until Solve has run, so
        /// ControlPts throws before then.
        /// </summary>
        CalibrationRelativeMCMNewtonRaphson _solver;
        /// <summary>
        /// Solution vector of the latest successful SolveSolution; GetSolution passes it to the
        /// parameters as deltas.
        /// </summary>
        AsiVectorN _toSolve;
        /// <summary>
        /// Standard error of each solved parameter: the residual standard error times the square
        /// root of the matching diagonal entry of the inverse of JᵀJ.
        /// </summary>
        AsiVectorN _metric;
        /// <summary>
        /// Residual standard error of the last successful solve, using residual count minus
        /// parameter count as the degrees of freedom.
        /// </summary>
        double _lastMetric;
        double _lastConditionNumber;


        /// <summary>
        /// Raised for every progress report of the internal solver; any subscriber that throws is
        /// removed from the list.
        /// </summary>
        public event NewtonRaphsonSolverProgressEvent CalibrationProgressEvent = null;
        #endregion
        #region constructors
        public CalibrationSolverRelativeMCM(List<CalDriveFile> comp) 
        {
            _compensation = comp;
        }
        #endregion
        #region properties/accessors

        /// <summary>
        /// Gets the control points.
        /// </summary>
        /// <value>The control points.</value>
        public List<CalibrationRelativeMCMControlPt> ControlPts { get { return _solver.ControlPtList; } }
        /// <summary>
        /// Gets the non linear solver.
        /// </summary>
        /// <value>The solver.</value>
        internal CalibrationRelativeMCMNewtonRaphson Solver { get { return _solver; } }
        /// <summary>
        /// Gets the solving metric.
        /// </summary>
        /// <value>The solving metric.</value>
        public double SolvingMetric { get { return _lastMetric; } }
        /// <summary>
        /// Gets the solving condition number.
        /// </summary>
        /// <value>The solving condition number.</value>
        public double SolvingConditionNumber { get { return _lastConditionNumber; } }

        #endregion
        #region  methods

        /// <summary>
        /// Gets the solution calibration.
        /// </summary>
        /// <param name="parameters">The calibration parameters.</param>
        /// <param name="cfgCompensation">The compensation configuration to load with the deltas.</param>
        public bool GetSolution(CalibrationRelativeMCMParameters parameters, TMapper cfgCompensation)
        {

            // Loads the deltas of the latest solve into the given configuration, so Solve must
            // have run first; the method returns true in every case.
            AsiTransformationMatrix tr = new AsiTransformationMatrix();

            parameters.SetDeltas(_toSolve);
            parameters.LoadConfigWithDeltas(cfgCompensation);

            return true;
        }
        /// <summary>
        /// Solves the compensation list, selecting the order of the solved parameters.
        /// </summary>
        /// <param name="parameters">The calibration parameters.</param>
        /// <param name="orderSolved">Receives the parameters in the order they were selected.</param>
        /// <param name="rms">Receives the RMS reached at each selection.</param>
        /// <param name="originalRMS">The RMS without solving the non view parameters.</param>
        public bool Solve(CalibrationRelativeMCMParameters parameters, List<SolvingParameter> orderSolved, 
            List<double> rms, out double originalRMS)
        {
            // Only measurements with Confidence above 50 become control points; nbPoints totals
            // the equation count that sizes each solver.
            List<CalibrationRelativeMCMControlPt> controlPtList = new List<CalibrationRelativeMCMControlPt>();

            int nbPoints = 0;
            


       
            for (int j = 0; j < _compensation.Count; j++)
            {
                // Filtered copy of this file's confident measurements, shared by all of the file's
                // control points; idxFS and ctrPtIdx are positions in this list, while i is a
                // position in the unfiltered list.
                List<CalDriveFileMeasurement> measurements = new List<CalDriveFileMeasurement>();
                foreach (CalDriveFileMeasurement m in _compensation[j].Measurements)
                {
                    if (m.Confidence > 50)
                        measurements.Add(m);

                }
                if (measurements.Count > 0)
                {
                    
                    
                    int ctrPtIdx = 0;
                    
                   
                    // ctrPtIdx advances once per confident measurement, so it matches that
                    // measurement's index in the filtered list.
                    for (int i = 0; i < _compensation[j].Measurements.Count; i++)
                    {
                        if (_compensation[j].Measurements[i].Confidence > 50)
                        {
                            int idxFS = -1;
                            int ctrMeas = 0;

                            // The search runs only for front-site measurements. It looks for a
                            // confident back-site measurement with the same nominal point, within
                            // 1e-6, and counts confident measurements as it goes, so idxFS becomes
                            // the partner's index in the filtered list.
                            for (int k = 0; _compensation[j].Measurements[i].FrontSite && k < _compensation[j].Measurements.Count; k++)
                            {
                                if (_compensation[j].Measurements[k].Confidence > 50)
                                {

                                    if (!_compensation[j].Measurements[k].FrontSite &&
                                        _compensation[j].Measurements[i].PointNom.Distance(
                                        _compensation[j].Measurements[k].PointNom) < 0.000001)
                                    {
                                        idxFS = ctrMeas;
                                        break;
                                    }

                                    ctrMeas++;
                                }

                            }
                            // A paired front-site point contributes 4 equations and any other
                            // point contributes 1. Example: a front-site point at filtered index 0
                            // and its back-site partner at index 2 give idxFS = 2, and the pair
                            // adds 4 + 1 = 5.
                            nbPoints += idxFS >= 0 ? 4 : 1;
                            
                            controlPtList.Add(new CalibrationRelativeMCMControlPt(j, i, ctrPtIdx, idxFS, measurements));

                            ctrPtIdx++;
                        }
                    }
                }
            }
            {

                // This solver serves only to evaluate the Jacobian for the correlation test;
                // SolveSolution builds its own solvers.
                CalibrationRelativeMCMNewtonRaphson solver = new CalibrationRelativeMCMNewtonRaphson(
                    nbPoints, parameters, controlPtList);

                // The Jacobian is evaluated at zero deltas, meaning the nominal parameter values.
                AsiVectorN toSolve = new AsiVectorN(parameters.NbSolves());
                
                // Parameters currently flagged ToBeSolved, in collection order; Correlation uses
                // their positions as row and column indices of JTJ.
                SolvingParameterCollection solves = new SolvingParameterCollection();

                foreach (SolvingParameter s in parameters.SolvingParameters)
                    if (s.ToBeSolved)
                        solves.Add(s);



                // Each column is scaled to unit length so that entries of JᵀJ become cosines
                // between parameter columns, independent of parameter scale.
                AsiMatrix J = solver.CalcJacobian(toSolve);

                for (int i = 0; i < J.NbCols; i++)
                {
                    AsiVectorN v = J.ExtractCol(i);
                    v = v.Unitize();
                    J.AssignCol(i, v);
                }



                // Taking absolute values makes both parallel and anti-parallel columns score near
                // 1, meaning the two parameters affect the residuals in almost the same way.
                AsiMatrix JTranspose = J.Transpose();
                AsiMatrix JTJ = JTranspose.Multiply(J);
                for (int i = 0; i < JTJ.NbRows; i++)
                {
                    for (int j = 0; j < JTJ.NbCols; j++)
                    {
                        JTJ[i, j] = Math.Abs(JTJ[i, j]);
                    }
                }
                
                {
                    bool allFound = false;

                    SolvingParameterCollection solvesNonView = parameters.NonViewSolvingParameters();

                    SolvingParameterCollection toTest = parameters.NonViewSolvingParameters();

                    SolvingParameterCollection setSolved = new SolvingParameterCollection();


                    // Starting at Double.MaxValue lets the first candidate pass the RMS test, so
                    // only its significance can reject it.
                    double lastMinRMS = Double.MaxValue;

                    //test orders, select max Min
                    //keep order
                    //loop through until no RMS reduced

                    double rmsNoSolve;
                    

                    // All non-view parameters are disabled so the baseline solve fits only the
                    // others; its RMS is returned as originalRMS.
                    foreach (SolvingParameter s in solvesNonView)
                    {
                        s.ToBeSolved = false;
                    }

                    SolveSolution(nbPoints, controlPtList, parameters, null, out rmsNoSolve, out originalRMS);

                    if (solvesNonView.Count > 0)
                    {
                        foreach (SolvingParameter s in solvesNonView)
                        {
                            s.ToBeSolved = true;
                        }

                        // Each round tries every remaining candidate on top of the accepted set
                        // and keeps at most one. The loop ends when no candidate improves the fit
                        // or the pool is empty.
                        while (!allFound)
                        {
                            if (toTest.Count > 0)
                            {
                                // Resets the flags so that only previously accepted parameters are
                                // solved before each candidate is trial-added.
                                foreach (SolvingParameter s in solvesNonView)
                                {
                                    s.ToBeSolved = setSolved.Contains(s);
                                }
                                List<double> LS = new List<double>();
                                List<double> RMS = new List<double>();

                                // Each trial enables one candidate and records two values: ls, its
                                // computed value divided by its standard error, and the resulting
                                // RMS. The candidate is disabled again before the next trial.
                                foreach (SolvingParameter s in toTest)
                                {
                                    s.ToBeSolved = true;

                                    double ls, rmsValue;
                                    SolveSolution(nbPoints, controlPtList, parameters, s, out ls, out rmsValue);
                                    LS.Add(ls);
                                    RMS.Add(rmsValue);
                                    s.ToBeSolved = false;
                                }

                                // Finds the candidate with the lowest trial RMS; on ties the
                                // earlier candidate wins because the comparison is strict.
                                int nMixRMS = 0;
                                double dMixRMS = RMS[0];
                                for (int i = 1; i < RMS.Count; i++)
                                {
                                    if (RMS[i] < dMixRMS)
                                    {
                                        dMixRMS = RMS[i];

                                        nMixRMS = i;
                                    }
                                }
                                // A candidate is accepted only if it lowers the best RMS so far
                                // and its value exceeds its standard error. Example: baseline 0.50
                                // and trials A = 0.30, B = 0.42 accept A; a later round with B at
                                // 0.31 stops the selection.
                                if (dMixRMS < lastMinRMS && LS[nMixRMS] > 1.0)
                                {
                                    SolvingParameter setOrder = toTest[nMixRMS];
                                    orderSolved.Add(setOrder);
                                    rms.Add(dMixRMS);
                                    setSolved.Add(toTest[nMixRMS]);
                                    toTest.RemoveAt(nMixRMS);
                                    lastMinRMS = dMixRMS;
                                    
                                    // Walks the pool backwards so removals do not shift indices
                                    // still to be visited. Candidates whose JTJ entry with the
                                    // accepted parameter exceeds 0.95 are dropped as
                                    // indistinguishable from it.
                                    for (int i = toTest.Count - 1; i >= 0; i--)
                                    {
                                        SolvingParameter next = toTest[i];
                                        if (Correlation(JTJ, solves, setOrder, next) > 0.95)
                                        {
                                            toTest.Remove(next);
                                        }
                                    }



                                }
                                else
                                {
                                    // No candidate improved the fit. A final solve with only the
                                    // accepted set leaves _toSolve and the metrics for
                                    // GetSolution.
                                    allFound = true;//test remainder
                                    double ls, rmsValue;
                                    SolveSolution(nbPoints, controlPtList, parameters, null, out ls, out rmsValue);
                                }
                            }
                            else
                            {
                                // The pool is empty. Flags are set to the accepted set and solved
                                // once more, so the stored solution matches the reported
                                // selection.
                                allFound = true;
                                foreach (SolvingParameter s in solvesNonView)
                                {
                                    s.ToBeSolved = setSolved.Contains(s);
                                }
                                double ls, rmsValue;
                                SolveSolution(nbPoints, controlPtList, parameters, null, out ls, out rmsValue);
                            }
                        }
                    }


                    return true;
                }
                

            }

        }
        /// <summary>
        /// Gets the correlation of two parameters from the given matrix.
        /// </summary>
        /// <param name="matrix">The correlation matrix.</param>
        /// <param name="collectionOrder">The parameter order of the matrix.</param>
        /// <param name="p1">The first parameter.</param>
        /// <param name="p2">The second parameter.</param>
        double Correlation(AsiMatrix matrix, SolvingParameterCollection collectionOrder, 
            SolvingParameter p1, SolvingParameter p2)
        {
            // Reads the JTJ entry at the two parameters' positions in collectionOrder, and returns
            // 0 when either position lies beyond the matrix size.
            double dCorrel = 0;
            int idx1 = collectionOrder.IndexOf(p1);
            int idx2 = collectionOrder.IndexOf(p2);
            if (idx1 < matrix.NbRows && idx2 < matrix.NbCols)
            {
                dCorrel = matrix[idx1, idx2];

            }
            return dCorrel;
        }
        

        
        private void SolveSolution(int nbEquations,
            List<CalibrationRelativeMCMControlPt> controlPtList, 
            CalibrationRelativeMCMParameters parameters,
            SolvingParameter toSolve, 
            out double minMetricFactor,
            out double RMS)
        {
            // Npara counts the currently flagged parameters; the solve is skipped when there are
            // none or fewer control points than parameters. In that case both outputs stay at
            // Double.MaxValue until RMS is read.
            int Npara = parameters.NbSolves();
            _solver = new CalibrationRelativeMCMNewtonRaphson(nbEquations,
                parameters, controlPtList);

            minMetricFactor = Double.MaxValue;

            RMS  = Double.MaxValue;
            if (Npara > 0 && controlPtList.Count >= Npara)
            {
                foreach (SolvingParameter s in parameters.SolvingParameters)
                {
                    // Clears the metric and computed value of every parameter so that unsolved
                    // ones do not keep numbers from an earlier trial.
                    s.Metric = 0.0;
                    s.ComputedValue = 0.0;
                }
                // Subscribes to the new solver's progress so it reaches CalibrationProgressEvent;
                // the matching unsubscribe below works because delegates with the same target and
                // method compare equal.
                _solver.ProgressEvent += new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);

                _toSolve = new AsiVectorN(Npara);

                if (_solver.Solve(ref _toSolve, 0, 1))
                {
                    //then compute the metric
                    _solver.CopyJToLastJ();
                    _solver.CopyFToLastF();

                    // Residual standard error: for example, a squared residual length of 0.36 with
                    // 40 residuals and 4 parameters gives sqrt(0.36 / 36) = 0.1.
                    _lastMetric = Math.Sqrt(_solver.LastF.LengthSquared() /
                        (_solver.LastF.Dimension - Npara));
                    _lastConditionNumber = _solver.LastConditionNumber;

                    AsiMatrix J = _solver.LastJ;
                    AsiMatrix JT = J.Transpose();
                    AsiMatrix test = JT.Multiply(J);
                    // The inverse of JᵀJ scaled by the squared residual standard error is the
                    // parameter covariance; its diagonal yields each parameter's standard error
                    // below.
                    AsiMatrix result = test.Inverse();

                    _metric = new AsiVectorN(Npara);

                    SolvingParameterCollection solves =
                        parameters.NonViewSolvingParameters();

                    // For the tested parameter, the ratio of its computed value to its standard
                    // error is returned as minMetricFactor; a ratio above 1 means the value
                    // exceeds its uncertainty.
                    int idx = solves.IndexOf(toSolve);
                    for (int i = 0; i < Npara; i++)
                    {
                        _metric[i] = _lastMetric * Math.Sqrt(result[i, i]);

                        if (toSolve != null && i == idx && _metric[i] > 0)
                        {//find max param contribution
                            double loc = Math.Abs(_toSolve[i] / _metric[i]);
                            if (loc < minMetricFactor)
                            {
                                minMetricFactor = loc;
                            }
                        }
                    }

                    parameters.SetMetrics(_metric);
                    parameters.SetComputedValues(_toSolve);
                }


                _solver.ProgressEvent -= new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);
            }

            // The RMS is read from the solver built in this call, whether or not the solve ran or
            // succeeded.
            RMS = Solver.RMS();
        }
        /// <summary>
        /// Handles the ProgressEvent event of the solver.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.MathLib.AsiProgressEventArgs"/> instance containing the event data.</param>
        void _solver_ProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            FireProgressEvent(sender, e);
        }
        /// <summary>
        /// Fires the progress event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AlbeNex.LR.MathLib.AsiProgressEventArgs"/> instance containing the event data.</param>
        private void FireProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            if (CalibrationProgressEvent != null)
            {

                // Invokes subscribers one by one over a snapshot of the invocation list, so a
                // subscriber that throws can be removed without stopping the others.
                Delegate[] eventList = CalibrationProgressEvent.GetInvocationList();
                IEnumerator it = eventList.GetEnumerator();
                while (it.MoveNext())
                {

                    NewtonRaphsonSolverProgressEvent myEvent = (NewtonRaphsonSolverProgressEvent)it.Current;
                    try
                    {
                        myEvent(sender, e);
                    }
                    catch (Exception)
                    {
                        //We had an exception while firing the event so remove it from the list
                        CalibrationProgressEvent -= myEvent;
                    }
                }
            }


        }
        /// <summary>
        /// Computes the confidence.
        /// </summary>
        /// <param name="cogNominal">The cog nominal.</param>
        /// <param name="cogMeasured">The cog measured.</param>
        /// <param name="nominal">The nominal.</param>
        /// <param name="measured">The measured.</param>
        /// <returns>The percentage of points within the expected error.</returns>
        public static double ComputeConfidence(AsiPoint3DCollection cogNominal, AsiPoint3DCollection cogMeasured,
                            AsiPoint3DCollection nominal, AsiPoint3DCollection measured)
        {
            // Compares, point by point, the distance from each centre of gravity to its point
            // between measured and nominal data; all collections are indexed by the position in
            // cogNominal.
            double dPercentConfidence = 0;
            int nbConfPt = 0;
            int nbDeclared = 0;

            AsiPoint3D origin = new AsiPoint3D();
            for (int i = 0; i < cogNominal.Count; i++)
            {
                double distance = origin.Distance(cogNominal[i]);
                // Tolerance is three times a spread that grows with both points' distance from the
                // origin plus a constant term. With both distances zero it is 3 ×
                // sqrt(4.99849e-11) ≈ 2.12e-5.
                double dist0 = origin.Distance(nominal[i]);
                //compute delta
                double err = 3.0 * Math.Sqrt(
                    1.1519236e-11 * (distance * distance + dist0 * dist0) +
                    4.99849e-11);
                double actErr = Math.Abs(
                    cogMeasured[i].Distance(measured[i]) - cogNominal[i].Distance(nominal[i]));

                if (actErr <= err)
                {
                    nbDeclared++;
                }
                else
                {
                    nbConfPt++;
                }
            }
            // Percentage of points within tolerance; empty collections give 0/0, which is NaN.
            dPercentConfidence = (double)nbDeclared / (double)(nbDeclared + nbConfPt) * 100.0;
            return dPercentConfidence;
        }

        /// <summary>
        /// Checks each front-site point against its back-site counterpart at the same index, using
        /// a tolerance without a constant term, so a pair at the origin passes only when the points
        /// coincide exactly.
        /// </summary>
        public static double ComputeConfidenceFSBS(AsiPoint3DCollection frontsite,
                            AsiPoint3DCollection backsite)
        {
            double dPercentConfidence = 0;
            int nbConfPt = 0;
            int nbDeclared = 0;

            AsiPoint3D origin = new AsiPoint3D();
            for (int i = 0; i < frontsite.Count; i++)
            {
                double distance = origin.Distance(frontsite[i]);
                double dist0 = origin.Distance(backsite[i]);
                //compute delta
                double err = 3.0 * Math.Sqrt(
                    1.1519236e-11 * (distance * distance + dist0 * dist0));
                // The error is the direct distance between the two sightings of the same point.
                double actErr = frontsite[i].Distance(backsite[i]);

                if (actErr <= err)
                {
                    nbDeclared++;
                }
                else
                {
                    nbConfPt++;
                }
            }
            // Percentage of pairs within tolerance; empty input yields NaN.
            dPercentConfidence = (double)nbDeclared / (double)(nbDeclared + nbConfPt) * 100.0;
            return dPercentConfidence;

        }

    #endregion
    #region states

    #endregion

        #region private methods


        #endregion
    }
}
