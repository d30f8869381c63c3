/*
 * Turns drive-file measurements with a confidence above 50 into calibration control points, then
 * picks calibration parameters by greedy forward selection. Starting from no non-view parameters,
 * each round adds each remaining candidate in turn to the accepted set, solves, and keeps the
 * candidate with the lowest RMS if it beats the last accepted RMS and its value-to-deviation ratio
 * exceeds 1. Candidates strongly correlated with the accepted one are then dropped. Every
 * SolveSolution call builds a new Newton-Raphson solver and overwrites the shared solution vector,
 * metric and condition number fields, so GetSolution and the read-only properties reflect the
 * latest solve. Progress from each solver is forwarded to CalibrationProgressEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using AlbeNex.LR;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;


namespace AlbeNex.LR.Core5
{
    // TLockCalibrationSolverClass
    internal class CalibrationSolver
    {
        /// <summary>
        /// Each drive file's position in this list is stored in every control point built from its
        /// measurements.
        /// </summary>
        private List<CalDriveFile> _compensation;

        private CalibrationNewtonRaphson _solver;

        /// <summary>
        /// Solution vector from the latest SolveSolution call that passed its size check;
        /// GetSolution reads it, so Solve must run first.
        /// </summary>
        private AsiVectorN _toSolve;
        private AsiVectorN _metric;
        private double _lastMetric;
        private double _lastConditionNumber;

        public event NewtonRaphsonSolverProgressEvent CalibrationProgressEvent;

        public CalibrationSolver(List<CalDriveFile> comp)
        {
            _compensation = comp;
        }

        /// <summary>
        /// Reads the solver built by the most recent SolveSolution call.
        /// </summary>
        public List<CalibrationControlPt> ControlPts
        {
            get
            {
                return _solver.ControlPtList;
            }
        }

        internal CalibrationNewtonRaphson Solver
        {
            get
            {
                return _solver;
            }
        }

        public double SolvingMetric
        {
            get
            {
                return _lastMetric;
            }
        }

        public double SolvingConditionNumber
        {
            get
            {
                return _lastConditionNumber;
            }
        }

        /// <summary>
        /// Writes the last solution vector into the parameters as deltas and loads the result into
        /// cfgCompensation; always returns true.
        /// </summary>
        public bool GetSolution(CalibrationParameters parameters, TMapper cfgCompensation)
        {
            AsiTransformationMatrix existingCumulativeMatrix = new AsiTransformationMatrix();
            parameters.SetDeltas(_toSolve);
            parameters.LoadConfigWithDeltas(0, cfgCompensation, existingCumulativeMatrix);
            return true;
        }

        public bool Solve(CalibrationParameters parameters, List<SolvingParameter> orderSolved, List<double> rms, out double originalRMS)
        {
            //build the CalDriveFile individual measurements into calibration control points
            List<CalibrationControlPt> controlPtList = new List<CalibrationControlPt>();
            for( int idx = 0; idx < _compensation.Count; idx++ )
            {
                foreach( CalDriveFileMeasurement calMeas in _compensation[idx].Measurements )
                {
                    // now get the confidence in the measurement
                    if( calMeas.Confidence > 50.0 ) // 50% confidence
                        controlPtList.Add( new CalibrationControlPt( idx, calMeas, calMeas.PointNom ) );
                }
            }
            // Three residual rows per control point, the same count SolveSolution checks against
            // the number of unknowns.
            CalibrationNewtonRaphson solver = new CalibrationNewtonRaphson(controlPtList.Count * 3, parameters, controlPtList);
            AsiVectorN toSolve = new AsiVectorN(parameters.NbSolves());

            SolvingParameterCollection toSolveCollection = new SolvingParameterCollection();
            foreach (SolvingParameter solvingParameter in parameters.SolvingParameters)
            {
                if (solvingParameter.ToBeSolved)
                {
                    toSolveCollection.Add(solvingParameter);
                }
            }
            // This Jacobian, over the parameters currently marked ToBeSolved, is only used to
            // build the correlation table below.
            AsiMatrix testJacobian = solver.CalcJacobian(toSolve); // this used normalized values, so I don't actually need them.
            // Unitizing each column makes each entry of J transposed times J the cosine between
            // two parameter columns, so after taking absolute values each entry lies between 0 and
            // 1; parallel columns give 1.0.
            for (int i = 0; i < testJacobian.NbCols; ++i)
            {
                AsiVectorN col = testJacobian.ExtractCol(i);
                col = col.Unitize();
                testJacobian.AssignCol(i, col);
            }
            AsiMatrix trans = testJacobian.Transpose();
            AsiMatrix temp = trans.Multiply(testJacobian);
            for (int i = 0; i < temp.NbRows; ++i)
            {
                for (int j = 0; j < temp.NbCols; ++j)
                {
                    temp[i, j] = Math.Abs(temp[i, j]);
                }
            }


            bool foundSolution = false;
            SolvingParameterCollection tempCollection = parameters.NonViewSolvingParameters();
            SolvingParameterCollection tempCollection2 = parameters.NonViewSolvingParameters();
            SolvingParameterCollection toAdd = new SolvingParameterCollection();
            // Lowest RMS accepted so far; a candidate must beat it to be added.
            double DoubleMax = Double.MaxValue;
            // Switching all non-view parameters off gives the baseline solve whose RMS is returned
            // as originalRMS.
            foreach (SolvingParameter param in tempCollection)
            {
                param.ToBeSolved = false;
            }

            double temp1;
            SolveSolution(controlPtList, parameters, null, out temp1, out originalRMS);
            foreach (SolvingParameter param in tempCollection)
            {
                param.ToBeSolved = true;
            }
            while (!foundSolution)
            {
                // With no candidates left, a final solve with only the accepted set leaves the
                // fields and parameter values matching that set.
                if (tempCollection2.Count <= 0)
                {
                    foreach (SolvingParameter param in tempCollection)
                    {
                        param.ToBeSolved = toAdd.Contains(param);
                    }
                    double metricFactorEnd;
                    double distEnd;
                    SolveSolution(controlPtList, parameters, null, out metricFactorEnd, out distEnd);
                    break;
                }
                // Resets the flags so only already accepted parameters are solved before each
                // trial.
                foreach (SolvingParameter param in tempCollection)
                {
                    param.ToBeSolved = toAdd.Contains(param);
                }
                List<double> testingValues = new List<double>();
                List<double> RMSes = new List<double>();
                // Each candidate is tried alone on top of the accepted set, then switched off
                // again so trials don't accumulate.
                foreach (SolvingParameter parameter in tempCollection2)
                {
                    parameter.ToBeSolved = true;
                    double temp2;
                    double dist2;
                    SolveSolution(controlPtList, parameters, parameter, out temp2, out dist2);
                    testingValues.Add(temp2);
                    RMSes.Add(dist2);
                    parameter.ToBeSolved = false;
                }
                // Picks the trial with the lowest RMS; on ties the earliest candidate wins.
                int min = 0;
                double rmsValue = RMSes[0];
                for (int count = 1; count < RMSes.Count; ++count)
                {
                    if (RMSes[count] < rmsValue)
                    {
                        rmsValue = RMSes[count];
                        min = count;
                    }
                }
                // Acceptance needs a strictly lower RMS and an estimate larger than its standard
                // deviation, e.g. value 0.3 with deviation 0.2 gives 1.5 and passes. A failed
                // solve leaves both at Double.MaxValue, so it is never accepted.
                if (rmsValue < DoubleMax && testingValues[min] > 1.0)
                {
                    SolvingParameter recordSolve = tempCollection2[min];
                    orderSolved.Add(recordSolve);
                    rms.Add(rmsValue);
                    toAdd.Add(tempCollection2[min]);
                    tempCollection2.RemoveAt(min);
                    DoubleMax = rmsValue;
                    // Runs backwards because entries are removed while looping.
                    for (int i = tempCollection2.Count - 1; i >= 0; --i)
                    {
                        SolvingParameter param = tempCollection2[i];
                        // Candidates whose Jacobian columns are nearly parallel to the newly
                        // accepted one (absolute cosine above 0.95) are discarded.
                        if (Correlation(temp, toSolveCollection, recordSolve, param) > 0.95)
                        {
                            tempCollection2.Remove(param);
                        }
                    }
                }
                else
                {
                    foundSolution = true;
                    double metricFactor = double.MaxValue;
                    double dist3;
                    // The trial loop left only accepted parameters flagged, so this solve restores
                    // the fields to the accepted solution.
                    SolveSolution(controlPtList, parameters, null, out metricFactor, out dist3);
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks up the absolute-cosine entry for two parameters by their positions in
        /// collectionOrder; positions beyond the matrix size give 0.
        /// </summary>
        private double Correlation(AsiMatrix matrix, SolvingParameterCollection collectionOrder, SolvingParameter p1, SolvingParameter p2)
        {
            double ret = 0.0;
            int d1 = collectionOrder.IndexOf(p1);
            int d2 = collectionOrder.IndexOf(p2);
            if (d1 < matrix.NbRows && d2 < matrix.NbCols)
            {
                ret = matrix[d1, d2];
            }
            return ret;
        }

        /// <summary>
        /// Outputs stay at Double.MaxValue when there are no unknowns, fewer residual rows than
        /// unknowns, or the solver reports failure.
        /// </summary>
        private void SolveSolution(List<CalibrationControlPt> controlPtList, CalibrationParameters parameters, SolvingParameter toSolve, out double minMetricFactor, out double RMS)
        {
            int nbSolves = parameters.NbSolves();
            _solver = new CalibrationNewtonRaphson(controlPtList.Count * 3, parameters, controlPtList);
            minMetricFactor = Double.MaxValue;
            RMS = Double.MaxValue;
            if (nbSolves > 0 && (controlPtList.Count * 3) >= nbSolves)
            {
                foreach (SolvingParameter solvingParameter in parameters.SolvingParameters)
                {
                    // Clears Metric and ComputedValue on every parameter so a failed solve does
                    // not leave values from an earlier trial.
                    solvingParameter.Metric = 0.0;
                    solvingParameter.ComputedValue = 0.0;
                }
                // Subscribed only for this solve and removed again after it.
                _solver.ProgressEvent += new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);
                _toSolve = new AsiVectorN(nbSolves);
                if (_solver.Solve(ref _toSolve, 0, 1))
                {
                    _solver.CopyJToLastJ();
                    _solver.CopyFToLastF();
                    // Residual standard error, the square root of the sum of squares over the
                    // degrees of freedom: 12 residuals, 4 unknowns and a sum of 0.08 give
                    // sqrt(0.08/8) = 0.1.
                    _lastMetric = Math.Sqrt(_solver.LastF.LengthSquared() / (_solver.LastF.Dimension - nbSolves));
                    _lastConditionNumber = _solver.LastConditionNumber;

                    //-- TLockCalibrationSolverClass::GetStandardDeviation()
                    AsiMatrix jaco = _solver.LastJ;
                    AsiMatrix jacoT = jaco.Transpose();
                    AsiMatrix jacoTJ = jacoT.Multiply(jaco);
                    // The inverse of J transposed times J is the covariance, so each parameter's
                    // standard deviation is the residual error times the square root of its
                    // diagonal entry.
                    AsiMatrix cov = jacoTJ.Inverse();
                    _metric = new AsiVectorN(nbSolves);
                    SolvingParameterCollection nonViewSolvingParameterCol = parameters.NonViewSolvingParameters();
                    // The trial candidate's slot in the solve vector is its index among non-view
                    // parameters plus nbSolves minus the non-view count.
                    int metricAdjust = (nbSolves - nonViewSolvingParameterCol.Count);
                    int indexOfToSolve = nonViewSolvingParameterCol.IndexOf(toSolve);
                    for (int i = 0; i < nbSolves; i++)
                    {
                        _metric[i] = (_lastMetric * Math.Sqrt(cov[i, i]));
                        if (toSolve != null && i == (indexOfToSolve + metricAdjust) && _metric[i] > 0.0)
                        {
                            // Only the trial candidate sets minMetricFactor, as the absolute ratio
                            // of its solved value to its standard deviation.
                            double temp = Math.Abs(_toSolve[i] / _metric[i]);
                            if (temp < minMetricFactor)
                                minMetricFactor = temp;

                        }
                    }
                    parameters.SetMetrics(_metric);
                    parameters.SetComputedValues(_toSolve);
                    RMS = Solver.RMS();
                }
                _solver.ProgressEvent -= new NewtonRaphsonSolverProgressEvent(_solver_ProgressEvent);

            }
        }

        private void _solver_ProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            FireProgressEvent(sender, e);
        }

        /// <summary>
        /// Each handler runs separately from a snapshot of the invocation list, so a handler that
        /// throws is unsubscribed and the rest still run.
        /// </summary>
        private void FireProgressEvent(AsiNewtonRaphsonSolver sender, AsiProgressEventArgs e)
        {
            if (CalibrationProgressEvent != null)
            {
                Delegate[] delegates = CalibrationProgressEvent.GetInvocationList();
                IEnumerator iter = delegates.GetEnumerator();
                while (iter.MoveNext())
                {
                    NewtonRaphsonSolverProgressEvent del = (NewtonRaphsonSolverProgressEvent)iter.Current;
                    try
                    {
                        del(sender, e);
                    }
                    catch (Exception)
                    {
                        CalibrationProgressEvent -= del;
                    }
                }
            }
        }

        //-- TLockCalibrationSolverClass::ComputeConfidence()
        public static double ComputeConfidence(AsiPoint3DCollection origin, AsiPoint3DCollection truth, AsiPoint3DCollection measured)
        {
            double confidence = 0.0;
            int failed = 0;
            int passed = 0;

            for (int i = 0; i < truth.Count; i++)
            {
                //-- Calculate expected consistency of l and L assuming error normal distribution
                double tL = origin[i].Distance(truth[i]);
                // The tolerance grows with the origin-to-truth distance; for a distance of 1 it is
                // about 0.0000237.
                double tau = Math.Sqrt(2.0 * Math.Pow(0.0000102 * tL, 2.0) + Math.Pow(0.000015 + (0.00000375 * tL), 2));
                //-- Check whether l matches L within expected tau
                double delta = truth[i].Distance(measured[i]);
                // A point passes when its measured position is within the tolerance of its true
                // position.
                if (delta <= tau)
                {
                    //-- Idea Worked
                    passed = passed + 1;
                }
                else
                {
                    //-- Idea Failed
                    failed = failed + 1;
                }
            }
            //-- Calculate confidence factor
            confidence = (((Double)passed) / (((Double)passed) + ((Double)failed))) * 100.0;
            // Percentage of passing points from 0 to 100; an empty truth collection gives 0/0,
            // which is NaN.
            return confidence;
        }
    }

}
