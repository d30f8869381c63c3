/*
 * Fits a rigid transform, optionally with one uniform scale, that maps index-paired control points
 * onto measured points, then reports how well it fits for each parameter and each point. Callers
 * add point pairs, set FitWithScale, and call a Generate method. The solved parameters [tX, tY,
 * tZ, rX, rY, rZ, scale] and the RMS metric are kept in fields that Metric, StepCount and the
 * GetPointError queries read afterwards. Zero, one and two points are solved in closed form. Three
 * or more start from a guess averaged over point triples and are refined by
 * AsiTransformationSolver. When the control centroid lies more than a million times farther from
 * the origin than the measured one, the two sets swap roles for the solve and the result is
 * transposed back.
 */
using System;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.MathLib
{
    /// <summary>
    /// Holds both point lists and the last solution; every query reads whatever the most recent
    /// Generate call left in the fields.
    /// </summary>
    [Serializable]
    [Guid("261ECB2C-BB4D-4777-88CA-88ABBFAFD2A3")]
    internal class AsiLeastSquaresTransformation
    {
        // Find the transformation, equation relating measured to control
        public AsiLeastSquaresTransformation()
        {
            // Both collections start empty and grow together through AddControlPoint; _lastVector
            // starts with six entries, the no-scale layout, until a solve of three or more points
            // replaces it.
            _controlPts = new AsiPoint3DCollection();
            _measurePts = new AsiPoint3DCollection();
            _lastVector = new AsiVectorN(6);
        }

        /// <summary>
        /// Decides whether the fit has a seventh parameter, a uniform scale. Set it before solving,
        /// because the solve, CalcMetric and every GetPointError query read it to decide whether
        /// index 6 of the parameter vector is used.
        /// </summary>
        public bool FitWithScale
        {
            get { return _bFitWithScale; }
            set { _bFitWithScale = value; }
        }

        /// <summary>
        /// The measured point comes first and the control point second; both lists are appended
        /// together, so index i refers to the same physical point in each.
        /// </summary>
        public void AddControlPoint(AsiPoint3D measuredPt, AsiPoint3D controlCoordinate)
        {
            _controlPts.Add(controlCoordinate);
            _measurePts.Add(measuredPt);
        }

        /// <summary>
        /// Clears both lists and zeroes the metric and step count; _lastVector and FitWithScale
        /// keep their values.
        /// </summary>
        public void Reset()
        {
            _controlPts.Clear();
            _measurePts.Clear();
            _lastMetric = 0.0;
            _lastStepCount = 0;
        }

        // inverse transpose
        public bool GenerateTransformationFromMeasuredToControl(ref AsiTransformationMatrix t,
                                                                ref AsiVectorN metricData)
        {
            // The transform's Transpose is its full inverse, translation and scale included.
            bool bSwitchConstraint = GenerateTransformationFromControlToMeasured(ref t, ref metricData);
            // The value returned is the forward fit's success flag, and t is transposed even when
            // that fit failed.
            t = t.Transpose();
            return bSwitchConstraint;
        }

        public bool GenerateTransformationFromControlToMeasured(ref AsiTransformationMatrix t, ref AsiVectorN metricData)
        {
            bool bSwitchConstraint = false;
            AsiPoint3D currVec = new AsiPoint3D();
            AsiPoint3D controlVec = new AsiPoint3D();
            // Each centroid is built by adding every point divided by the count; with no points
            // the loop does nothing and both centroids stay at the origin.
            for (int i = 0; i < _controlPts.Count; ++i )
            {
                controlVec += _controlPts[i] / _controlPts.Count;
                currVec += _measurePts[i] / _controlPts.Count;
            }
            AsiPoint3D origin = new AsiPoint3D();
            double dControlDistFromOrigin = controlVec.Distance(origin);
            double dMeasuredDistFromOrigin = currVec.Distance(origin);
            // dTooBig is the control centroid's distance from the origin divided by the measured
            // centroid's; it stays 1 when the measured centroid is at the origin, so no swap
            // happens then.
            double dTooBig = 1.0;
            if (dMeasuredDistFromOrigin > 0.0)        // prevent divide by 0
            {
                dTooBig = dControlDistFromOrigin / dMeasuredDistFromOrigin;
            }

            // Example: a control centroid 2,000,000 from the origin and a measured centroid 1.5
            // away give a ratio of about 1.33e6, which is above 1e6, so the roles swap; a ratio of
            // exactly 1e6 does not swap.
            if (dTooBig > 1e6)
            {
                bSwitchConstraint = true;
            }

            AsiPoint3DCollection origControl = null;
            AsiPoint3DCollection origMeasure = null;
            // Only the field references are exchanged, so the internal solve, the solver built
            // inside it and CalcMetric all see the measured points as control points and the
            // control points as measured points.
            if (bSwitchConstraint)
            {
                // that way compute number will not overflow
                origControl = _controlPts;
                origMeasure = _measurePts;
                _controlPts = origMeasure;
                _measurePts = origControl;
            }

            // Zero, one and two points return from here without running the solver, so for those
            // counts the metric, step count, last vector and metricData keep their earlier values.
            bool suc = InternalGenerateTransformationFromControlToMeasured(ref t, ref metricData);

            if ( bSwitchConstraint )    // just be nice and undo the switch
            {
                // Restore both collections so later error queries index the caller's original
                // roles; the solved vector and metric are taken again from the inverted fit, while
                // metricData still describes the swapped fit.
                _controlPts = origControl;
                _measurePts = origMeasure;
                t = t.Transpose();          // opposite since inverted
                // Only a successful solve of three or more points produced a parameter vector, so
                // the rebuild is skipped otherwise. When scale is fitted, the seventh slot exists
                // because that solve allocated seven entries.
                if (suc && _controlPts.Count > 2)
                {
                    _lastVector[0] = t.Origin.X; _lastVector[1] = t.Origin.Y; _lastVector[2] = t.Origin.Z;
                    _lastVector[3] = t.Matrix.Rx; _lastVector[4] = t.Matrix.Ry; _lastVector[5] = t.Matrix.Rz;
                    if (_bFitWithScale)
                    {
                        _lastVector[6] = t.Matrix.Scale;
                    }
                    // The metric is recomputed against the restored roles, so Metric reports
                    // residuals of the direction the caller asked for.
                    _lastMetric = CalcMetric(ref _lastVector);
                }
            }

            return suc;
        }

        private bool InternalGenerateTransformationFromControlToMeasured(ref AsiTransformationMatrix t, ref AsiVectorN metricData)
        {
            // An empty set returns success without touching metricData or the stored metric.
            if (_controlPts.Count == 0)             // they asked for identity!
            {
                t = new AsiTransformationMatrix();      // results in identity transform matrix
                return true;
            }
            // One point fixes only a translation, taken as measured minus control; no rotation can
            // be recovered.
            if ( _controlPts.Count == 1 )           // super-simple, treat it as a place and point algo
            {
                AsiVector3D diff = new AsiVector3D(_controlPts[0], _measurePts[0]);
                // All rotation angles are zero, so every point is shifted by the same offset.
                t = new AsiTransformationMatrix(diff.I, diff.J, diff.K, 0,0,0);
                return true;
            }

            if (_controlPts.Count == 2)     // really only 6 dof are are good, not including place
            {
                // Each pair of points gives a unit direction plus a perpendicular from
                // PerpendicularVector, forming a frame. Only directions are used, so the spacing
                // of the two points is not fitted, and the roll about the line comes from
                // PerpendicularVector rather than from the data.
                AsiVector3D cntrlVec = new AsiVector3D(_controlPts[0], _controlPts[1]).ToUnitVector();
                AsiVector3D perpCntrlVec = cntrlVec.PerpendicularVector();
                AsiVector3D measVec = new AsiVector3D(_measurePts[0], _measurePts[1]).ToUnitVector();
                AsiVector3D perpMeasVec = measVec.PerpendicularVector();
                AsiVector3D unitX = new AsiVector3D(1,0,0);
                AsiVector3D unitY = new AsiVector3D(0,1,0);
                AsiTransformationMatrix transXCntrl = new AsiTransformationMatrix(-_controlPts[0],
                                                                                  unitX, unitY);
                AsiTransformationMatrix cntrlRot = (new AsiTransformationMatrix(AsiPoint3D.Origin, cntrlVec, perpCntrlVec)).Transpose();
                AsiTransformationMatrix measRot = (new AsiTransformationMatrix(AsiPoint3D.Origin, measVec, perpMeasVec));
                AsiTransformationMatrix transXMeas = new AsiTransformationMatrix(_measurePts[0], unitX, unitY);

                // The product combines an offset by the negated first control point, the
                // transposed control frame, the measured frame, and an offset to the first
                // measured point.
                t = transXMeas.Multiply(measRot.Multiply(cntrlRot.Multiply(transXCntrl)));

                return true;
            }
            // assume X=[ tX, tY, tZ, rX, rY, rZ]
            AsiVectorN x = new AsiVectorN(_bFitWithScale ? 7 : 6);

            // If every point triple is rejected inside GenerateGuess, x keeps its values as
            // allocated.
            GenerateGuess(ref x);   // good chance

            // These are cleared before solving, so a failed solve leaves Metric and StepCount at
            // zero while _lastVector keeps the previous solution.
            _lastMetric = 0.0;
            _lastStepCount = 0;

            AsiTransformationSolver solver = new AsiTransformationSolver(_controlPts, _measurePts, _bFitWithScale);
            // On failure, t and metricData are returned untouched.
            if ( !solver.Solve(ref x, 1, 1) )
            {
                return false;
            }

            // The final Jacobian is copied before LastJ is read; CalcMetricData builds the
            // parameter covariance from it.
            solver.CopyJToLastJ();

            _lastMetric = CalcMetric(ref x);
            _lastVector = x;
            _lastStepCount = solver.NumStepsToConverge;

            AsiMatrix jacobian = solver.LastJ;

            // metricData is replaced by a new vector sized to the parameter count rather than
            // filled in place.
            metricData = new AsiVectorN(_bFitWithScale ? 7 : 6);
            if (!CalcMetricData(jacobian, _lastMetric, ref metricData))
            {
                return false;
            }

            // t is updated in place, so the caller must pass an existing matrix; without scale
            // fitting, its current Scale is left as it was.
            t.Origin.XYZ(x[0], x[1], x[2]);
            t.Matrix.Rx = x[3]; t.Matrix.Ry = x[4]; t.Matrix.Rz = x[5];
            if (_bFitWithScale)
            {
                t.Matrix.Scale = x[6];
            }

            return true;
        }
        /// <summary>
        /// Forms the parameter covariance (JᵀJ)⁻¹ and scales the square root of each diagonal entry
        /// by the RMS residual, giving one spread per parameter. Example: a metric of 0.5 and a
        /// diagonal entry of 0.04 give 0.5 × 0.2 = 0.1. Returns false if metricData has fewer
        /// entries than the covariance has rows.
        /// </summary>
        public bool CalcMetricData(AsiMatrix jacobian, double lastMetric, ref AsiVectorN metricData)
        {
            AsiMatrix covar = (jacobian.Transpose().Multiply(jacobian)).Inverse();
            if (metricData.Dimension < covar.NbRows)
            {
                return false;
            }
            for (int i = 0; i < covar.NbRows; ++i)
            {
                metricData[i] = lastMetric * Math.Sqrt(covar[i, i]);
            }
            return true;
        }

        /// <summary>
        /// RMS residual distance of the last fit of three or more points; it is zero after Reset or
        /// after a failed solve.
        /// </summary>
        public double Metric
        {
            get { return _lastMetric; }
        }

        /// <summary>
        /// Iteration count the solver reported for the last successful fit of three or more points.
        /// </summary>
        public int StepCount
        {
            get { return _lastStepCount; }
        }

        public int NumControlPts
        {
            get {
                return _controlPts.Count;
            }
        }

        /// <summary>
        /// Rebuilds the transform from _lastVector and returns the distance between the measured
        /// point at index and its transformed control point. Returns false for an index at or past
        /// the count; a solve must come first, since only a solve refreshes the vector.
        /// </summary>
        public bool GetPointErrorMag(int index, ref double errorMagnitude)
        {
            if (index >= _controlPts.Count)
            {
                return false;
            }
            AsiPoint3D translation = new AsiPoint3D(_lastVector[0], _lastVector[1], _lastVector[2]);
            AsiRotationMatrix rotation = new AsiRotationMatrix(_lastVector[3], _lastVector[4], _lastVector[5]);
            if (_bFitWithScale)
            {
                rotation.Scale = _lastVector[6];
            }
            AsiPoint3D measPt = _measurePts[index];
            AsiPoint3D cntrlPt = _controlPts[index];
            errorMagnitude = measPt.Distance(rotation.Multiply(cntrlPt) + translation);
            return true;
        }
        /// <summary>
        /// Signed X residual, measured minus predicted: a measured X of 10.2 against a predicted
        /// 10.0 gives +0.2.
        /// </summary>
        public bool GetPointErrorX(int index, ref double errorMagnitude)
        {
            if (index >= _controlPts.Count)
            {
                return false;
            }
            AsiPoint3D translation = new AsiPoint3D(_lastVector[0], _lastVector[1], _lastVector[2]);
            AsiRotationMatrix rotation = new AsiRotationMatrix(_lastVector[3], _lastVector[4], _lastVector[5]);
            if (_bFitWithScale)
            {
                rotation.Scale = _lastVector[6];
            }
            AsiPoint3D measPt = _measurePts[index];
            AsiPoint3D cntrlPt = _controlPts[index];
            AsiPoint3D estMeasPt = rotation.Multiply(cntrlPt) + translation;
            errorMagnitude = measPt.X - estMeasPt.X;
            return true;
        }
        /// <summary>
        /// Same residual as GetPointErrorX, taken on the Y axis.
        /// </summary>
        public bool GetPointErrorY(int index, ref double errorMagnitude)
        {
            if (index >= _controlPts.Count)
            {
                return false;
            }
            AsiPoint3D translation = new AsiPoint3D(_lastVector[0], _lastVector[1], _lastVector[2]);
            AsiRotationMatrix rotation = new AsiRotationMatrix(_lastVector[3], _lastVector[4], _lastVector[5]);
            if (_bFitWithScale)
            {
                rotation.Scale = _lastVector[6];
            }
            AsiPoint3D measPt = _measurePts[index];
            AsiPoint3D cntrlPt = _controlPts[index];
            AsiPoint3D estMeasPt = rotation.Multiply(cntrlPt) + translation;
            errorMagnitude = measPt.Y - estMeasPt.Y;
            return true;
        }
        /// <summary>
        /// Same residual as GetPointErrorX, taken on the Z axis.
        /// </summary>
        public bool GetPointErrorZ(int index, ref double errorMagnitude)
        {
            if (index >= _controlPts.Count)
            {
                return false;
            }
            AsiPoint3D translation = new AsiPoint3D(_lastVector[0], _lastVector[1], _lastVector[2]);
            AsiRotationMatrix rotation = new AsiRotationMatrix(_lastVector[3], _lastVector[4], _lastVector[5]);
            if (_bFitWithScale)
            {
                rotation.Scale = _lastVector[6];
            }
            AsiPoint3D measPt = _measurePts[index];
            AsiPoint3D cntrlPt = _controlPts[index];
            AsiPoint3D estMeasPt = rotation.Multiply(cntrlPt) + translation;
            errorMagnitude = measPt.Z - estMeasPt.Z;
            return true;
        }

        /// <summary>
        /// Estimates scale from point spacing alone, independent of any fit: the average
        /// consecutive-point distance in the measured set divided by that in the control set. The
        /// nested loops count pair j,j+1 once for each i up to j, so later pairs weigh more; with
        /// three points, (0,1), (1,2) and (1,2) are summed and count is 3. At least two points are
        /// needed for count to be nonzero. Returns -1 when every control spacing is zero.
        /// </summary>
        public double GetScaleFactor()
        {
            double totalMeasDist = 0;
            double totalCntlDist = 0;
            int count = 0;
            for ( int i = 0, iLen = _controlPts.Count; i < iLen - 1; ++i)
            {
                for(int j = i; j < iLen - 1; ++j )
                {
                    totalMeasDist += _measurePts[j].Distance(_measurePts[j + 1]);
                    totalCntlDist += _controlPts[j].Distance(_controlPts[j + 1]);
                    ++count;
                }
            }
            totalMeasDist /= count;
            totalCntlDist /= count;
            if (totalCntlDist == 0)
            {
                return -1;
            }
            return totalMeasDist / totalCntlDist;
        }
        // private

        private double CalcMetric(ref AsiVectorN x)
        {
            AsiPoint3D translation = new AsiPoint3D(x[0], x[1], x[2]);
            AsiRotationMatrix rotation = new AsiRotationMatrix(x[3], x[4], x[5]);
            if (_bFitWithScale)
            {
                rotation.Scale = x[6];
            }
            double sumSqDist = 0;
            for (int i = 0; i < _measurePts.Count; ++i)
            {
                AsiPoint3D measPt = _measurePts[i];
                AsiPoint3D cntrlPt = _controlPts[i];
                double dist = measPt.Distance(rotation.Multiply(cntrlPt) + translation);
                sumSqDist += dist * dist;
            }
            return Math.Sqrt(sumSqDist / _measurePts.Count);
        }

        /// <summary>
        /// Builds a starting vector by averaging closed-form estimates from cyclic point triples
        /// (i, i+1, i+2 modulo the count), so each point starts one triple; with three points, the
        /// three triples are rotations of the same points.
        /// </summary>
        private void GenerateGuess(ref AsiVectorN x)
        {
            AsiPoint3D tGuess = new AsiPoint3D();
            double rXGuessCos = 0;
            double rXGuessSin = 0;
            double rYGuessCos = 0;
            double rYGuessSin = 0;
            double rZGuessCos = 0;
            double rZGuessSin = 0;
            double rSGuess = 0;
            int count = 0;
            // for all points, compute rotation and translation
            for (int i = 0; i < _measurePts.Count; ++i)
            {
                int ind0 = i;
                int ind1 = (i + 1) % _measurePts.Count;
                int ind2 = (i + 2) % _measurePts.Count;
                AsiPoint3D[] measPt = new AsiPoint3D[3];
                AsiPoint3D[] cntrlPt = new AsiPoint3D[3];
                measPt[0] = _measurePts[ind0];
                measPt[1] = _measurePts[ind1];
                measPt[2] = _measurePts[ind2];
                cntrlPt[0] = _controlPts[ind0];
                cntrlPt[1] = _controlPts[ind1];
                cntrlPt[2] = _controlPts[ind2];

                // get candidate rotation

                // assuming 3D space, as we are doing automotive alignment, it is all 3d on a car
                // get some truly orthogonal, and not too small lines in the measurement, if possible
                AsiVector3D measVecA = new AsiVector3D(measPt[0], measPt[1]);
                AsiVector3D measVecB = new AsiVector3D(measPt[0], measPt[2]);
                AsiVector3D measVecAA = new AsiVector3D(measPt[1], measPt[2]);
                AsiVector3D contrlVecA = new AsiVector3D(cntrlPt[0], cntrlPt[1]);
                AsiVector3D contrlVecB = new AsiVector3D(cntrlPt[0], cntrlPt[2]);
                AsiVector3D contrlVecAA = new AsiVector3D(cntrlPt[1], cntrlPt[2]);
                double measLenA = measVecA.Length();
                double measLenB = measVecB.Length();
                double measLenAA = measVecAA.Length();
                double contrlLenA = contrlVecA.Length();
                double contrlLenB = contrlVecB.Length();
                double contrlLenAA = contrlVecAA.Length();
                // A triple is skipped if any side in either set is shorter than
                // GUESS_PT_TOLERANCE.
                if ( measLenA < GUESS_PT_TOLERANCE ||
                     measLenB < GUESS_PT_TOLERANCE ||
                     measLenAA < GUESS_PT_TOLERANCE ||
                     contrlLenA < GUESS_PT_TOLERANCE ||
                     contrlLenB < GUESS_PT_TOLERANCE ||
                     contrlLenAA < GUESS_PT_TOLERANCE )
                {
                    continue;   // bad pick, try again with other guesses
                }
                // The clamp keeps rounding from pushing the cosine outside [-1, 1], where Acos
                // would return NaN.
                double measA = Math.Acos(Math.Max(-1.0, Math.Min(1.0, measVecA.Dot(measVecB) / (measLenA * measLenB))));
                double contrlA = Math.Acos(Math.Max(-1.0, Math.Min(1.0, contrlVecA.Dot(contrlVecB) / (contrlLenA * contrlLenB))));

                double invalidMin = GUESS_ANGLE_TOLERANCE;
                double invalidMax = (Math.PI - GUESS_ANGLE_TOLERANCE);
                // An angle at the first vertex within GUESS_ANGLE_TOLERANCE radians of 0 or π
                // marks a nearly collinear triple, which cannot fix a rotation, so that triple is
                // skipped.
                if (measA < invalidMin ||
                    measA > invalidMax ||
                    contrlA < invalidMin ||
                    contrlA > invalidMax)
                {
                    continue;       // pick again
                }

                AsiRotationMatrix rot = new AsiRotationMatrix();

                // Scale estimates are summed only when fitting with scale, and are divided by the
                // same count as the other terms.
                if (_bFitWithScale)
                {
                    rot.CreateFromPointsWithScale(measPt, cntrlPt);
                    rSGuess += rot.Scale;
                }
                else
                {
                    rot.CreateFromPoints(measPt, cntrlPt);
                }
                // The translation candidate carries the triple's first control point onto its
                // measured point under this triple's rotation.
                tGuess += measPt[0] - rot.Multiply(cntrlPt[0]);
                // Angles are summed as cosines and sines rather than directly, so values near the
                // ±π wrap-around average correctly.
                rXGuessCos += Math.Cos(rot.Rx);
                rXGuessSin += Math.Sin(rot.Rx);
                rYGuessCos += Math.Cos(rot.Ry);
                rYGuessSin += Math.Sin(rot.Ry);
                rZGuessCos += Math.Cos(rot.Rz);
                rZGuessSin += Math.Sin(rot.Rz);
                ++count;
        }
            // When every triple was rejected, count is 0 and x is left unchanged.
            if (count > 0)
            {
                tGuess /= (double)count;
                x[0] = tGuess.X;
                x[1] = tGuess.Y;
                x[2] = tGuess.Z;
                // Example: angles 3.1 and -3.1 give sines that cancel and cosines summing to about
                // -2, so Atan2 returns about π, where a plain mean would give 0.
                x[3] = Math.Atan2(rXGuessSin, rXGuessCos);   // circularly weighted mean
                x[4] = Math.Atan2(rYGuessSin, rYGuessCos);
                x[5] = Math.Atan2(rZGuessSin, rZGuessCos);
                if(_bFitWithScale)
                {
                    x[6] = rSGuess / count;
                }
            }
        }

        #region Data Members

        /// <summary>
        /// Shortest side length, in the points' units, that a triple may have and still count
        /// toward the guess.
        /// </summary>
        private static double GUESS_PT_TOLERANCE = 0.01;
        /// <summary>
        /// Angle limit in radians, the unit Acos returns, for rejecting nearly collinear triples;
        /// 0.002 rad is about 0.11 degrees.
        /// </summary>
        private static double GUESS_ANGLE_TOLERANCE = 0.002;
        private AsiPoint3DCollection _controlPts;
        private AsiPoint3DCollection _measurePts;
        private double _lastMetric;
        private int _lastStepCount;
        /// <summary>
        /// Parameter layout [tX, tY, tZ, rX, rY, rZ], plus the scale at index 6 when fitted; every
        /// GetPointError query reads it.
        /// </summary>
        private AsiVectorN _lastVector;
        private bool _bFitWithScale;

        #endregion
    }
}
