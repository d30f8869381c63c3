/*
 * Computes the rigid alignment transform that maps measured alignment-target locations onto their
 * nominal locations, by repeated least-squares fitting. Successful target results are paired with
 * nominal targets by Guid. Matte-sphere results with too few final fit points are dropped first.
 * The remaining pairs are then fitted, and after each fit the included target with the worst
 * residual is excluded, until every included residual is within the allowed deviation or too few
 * targets remain. On success the transform, RMS and per-target info are stored and the target
 * results are moved by the measured transform. On failure they are moved by the nominal alignment
 * and an error is set. Either way, every unfrozen result is then frozen and reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.API;
using AlbeNex.LR.GaugingEngine.GeomTools;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Calculate alignment transform
    /// </summary>
    internal class CalculateTransformTask : Task
    {
        /// <summary>
        /// The base task receives the pose's measurement plan result, the pose result itself and a
        /// display name; everything below reads and writes through PoseResult.
        /// </summary>
        public CalculateTransformTask(PoseResult poseResult)
            : base(poseResult.MeasurementPlanResult, poseResult, "Calculate Transform")
        {}


        #region Task Overrides

        protected override void PerformExecute()
        {
            // This failure text is what the closing notification carries if PreconditionCheck
            // fails, because only the success and failure branches replace it.
            var message = "Calculation of transform failed";
            // When it fails, PreconditionCheck has already set the error on MeasuredAlignment, so
            // only the final notification runs.
            if (PreconditionCheck())
            {
                // Without alignment targets the nominal alignment is used as the measured transform
                if (PoseResult.AlignmentTargetResults.Count() == 0)
                {
                    // With no targets the nominal matrix is taken as the result and RMS is
                    // reported as zero.
                    PoseResult.MeasuredAlignment.MeasuredTransform = new Transform3D(PoseResult.Pose.Ref.NominalAlignment.Matrix);
                    PoseResult.MeasuredAlignment.RMS = 0.0;
                    PoseResult.MeasuredAlignment.SetSuccess();
                    NotifyTaskProgress(new GENotificationEventArgs(PoseResult.MeasuredAlignment));
                    // This return skips the freeze loop and the closing TaskProgress notification
                    // at the end of the method.
                    return;
                }

                // Build the list of measurements that can be used to construct the transformation.
                // Start with the measured alignment targets results and match them up with the
                // nominal locations. 
                var targets = PoseResult.AlignmentTargetResults
                    .Where(atr => atr.Success == true)
                    .Join(PoseResult.Pose.Ref.AlignmentTargets, atr => atr.Target.Guid, tr => tr.Guid, (atr, tr) => new CandidateMeasurement(atr, ((ILocationResult)atr).Location, tr.Location))
                    .ToList();

                // targets holds only successful results that found a nominal target with the same
                // Guid, because Join is an inner join. Each candidate starts included, with a
                // residual of double.MaxValue. maxError limits each target's residual, and
                // minTargetCount limits how many points a fit may use.
                double maxError = PoseResult.Pose.Ref.MaxAllowableTargetDeviation;
                int minTargetCount = PoseResult.Pose.Ref.MinAllowableAlignmentTargets;
                int minTargetPointCount = PoseResult.Pose.Ref.MinAllowableAlignmentTargetPoints;
                // metric stays at MaxValue unless a fit converges, and it is only stored on
                // success.
                double metric = double.MaxValue;
                var measuredTransform = new AsiTransformationMatrix();
                // The fit fills this six-element vector by ref; nothing below reads it.
                var errors = new AsiVectorN(6);
                var done = false;
                var success = false;
                // Declared outside the loop so the last fitted instance can be handed to
                // StoreMeasurementResults.
                AsiLeastSquaresTransformation tfm;

                // Step 0
                //
                MatteSphereTargetResult mstr;
                // Step 0 filters before any fit. For example, with minTargetPointCount 20, a matte
                // sphere with 15 final fit points is excluded. Results of other types are never
                // excluded here.
                foreach (var m in targets)
                {
                    mstr = (m.Measurement as MatteSphereTargetResult);
                    if (mstr != null)
                    {
                        if (mstr.FinalFitcount < minTargetPointCount)
                        {
                            m.Included = false;
                            ResultLog($"{$"Excluding feature '{mstr.Name}' Final Fit Points ({mstr.FinalFitcount}) < {minTargetPointCount}"}",
                                ResultLogSeverity.Warn);
                        }
                    }
                }

                tfm = new AsiLeastSquaresTransformation();
                while(!done)
                {
                    // Step 1 - While tfm is not satisfactory
                    //
                    tfm = new AsiLeastSquaresTransformation();
                    foreach(var t in targets.Where(t => t.Included == true))
                    {
                        // The measured point goes first and the nominal point second, so the
                        // generated transform maps measured coordinates to nominal ones.
                        tfm.AddControlPoint(t.Measured.ToInternalPoint(), t.Nominal.ToInternalPoint());
                    }
                    // This can trigger on the first pass if Step 0 excluded too many targets; the
                    // break leaves success false.
                    if (tfm.NumControlPts < minTargetCount)
                    {
                        ResultLog(string.Format("Failed to find a transform with at least {0} measurements all with deviation <= {1:F6}", minTargetCount, maxError), ResultLogSeverity.Warn);
                        success = false;
                        done = true;
                        break;
                    }

                    // Step 2 - Calculate Transformation
                    //
                    ResultLog(string.Format("Calculating transform with {0} (of {1}) locations", tfm.NumControlPts, targets.Count), ResultLogSeverity.Info);
                    // On success, measuredTransform is filled by ref with the fitted matrix.
                    if (tfm.GenerateTransformationFromMeasuredToControl(ref measuredTransform, ref errors))
                    {
                        // Step 3 - When tfm is ok, break
                        //
                        metric = tfm.Metric;
                        var measuredToNominalTransform = new Transform3D(measuredTransform);
                        foreach (var t in targets)
                        {
                            // Residuals are recomputed for every candidate, excluded ones
                            // included, as the distance from the nominal point to the transformed
                            // measured point. Only included targets are compared below.
                            t.Residual = (t.Nominal - measuredToNominalTransform.Multiply(t.Measured)).Norm();
                        }
                        DebugLogErrors(targets);

                        // The worst target is the included target with the largest residual; on a
                        // tie, the first in list order wins.
                        var worst = FindIncludedTargetWithWorstResidual(targets);

                        // Example with maxError 0.05 and residuals 0.01, 0.03 and 0.08: the worst
                        // is 0.08, which exceeds 0.05, so that target is dropped and the fit is
                        // repeated.
                        if (worst.Residual <= maxError)
                        {
                            ResultLog(string.Format("Success! Accepting transform with {0} locations and an RMS of {1:F6}", tfm.NumControlPts, metric), ResultLogSeverity.Info);
                            ResultLog(string.Format(" (Maximum deviation was {0:F6} at target {1})", worst.Residual, worst.Measurement.Name), ResultLogSeverity.Info);
                            success = true;
                            done = true;
                            break;
                        }
                        else
                        {
                            ResultLog(string.Format("Transform maximum deviation of {0:F6} on target was higher than threshold of {1:F6}", metric, maxError), ResultLogSeverity.Warn);
                            // Example with minTargetCount 3: with 4 control points, 3 >= 3, so the
                            // worst target is excluded and the loop runs again; with 3 points the
                            // task fails. Each pass drops exactly one target, so the loop ends.
                            if (tfm.NumControlPts - 1 >= minTargetCount)
                            {
                                worst.Included = false;
                                ResultLog(string.Format("Excluding feature '{0}' and retrying calculation.", worst.Measurement.Name), ResultLogSeverity.Warn);
                                // Let it try another calculation with one less point
                                done = false;
                            }
                            else
                            {
                                ResultLog(string.Format("Failed to find a transform with at least {0} measurements all with deviation <= {1:F6}", minTargetCount, maxError), ResultLogSeverity.Warn);
                                success = false;
                                done = true;
                            }
                        }

                    }
                    else
                    {
                        // A non-converging fit ends the loop at once, without trying to exclude a
                        // target.
                        ResultLog(string.Format("Transform calculation failed to converge."), ResultLogSeverity.Error);
                        success = false;
                        done = true;
                    }
                }

                if (success)//step 4 - store results
                {
                    // The stored transform wraps the matrix from the last accepted fit, and its
                    // RMS is that fit's metric.
                    PoseResult.MeasuredAlignment.MeasuredTransform = new Transform3D(measuredTransform);
                    PoseResult.MeasuredAlignment.RMS = metric;
                    // Runs after MeasuredTransform is set, because StoreMeasurementResults
                    // measures distances with it.
                    StoreMeasurementResults(PoseResult.MeasuredAlignment, targets, tfm);
                    PoseResult.MeasuredAlignment.SetSuccess();

                    // Update (from alignment coordinates into measured coordinates) whatever alignment target results we have
                    foreach (var atr in PoseResult.AlignmentTargetResults)
                    {
                        atr.Transform(PoseResult.MeasuredAlignment.MeasuredTransform);
                    }
                    message = "Transform calculated successfully.";
                }
                else
                {
                    // Keep locations in nominal alignment frame
                    foreach (var atr in PoseResult.AlignmentTargetResults)
                    {
                        atr.Transform(PoseResult.Pose.Ref.NominalAlignment);
                    }
                    PoseResult.MeasuredAlignment.SetError(@"Calculation of the transformation failed to converge. (Alignment target results are still in LR coordinate frame.)", true, true);
                    message = PoseResult.MeasuredAlignment.ErrorMessage;
                }

                // After either success or failure, freeze whatever results we have.
                foreach(var atr in PoseResult.AlignmentTargetResults.Where(tr => !tr.IsFrozen))
                {
                    // Already-frozen results are skipped; each newly frozen result is announced in
                    // its own notification.
                    atr.Freeze();
                    NotifyTaskProgress(new GENotificationEventArgs(atr));                            
                }
            }
            // Sent on every path that reaches here, including a failed precondition check, with
            // the message chosen above.
            NotifyTaskProgress(new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.TaskProgress, PoseResult.MeasuredAlignment, message));
        }
        #endregion

        /// <summary>
        /// Scans only included candidates, using a strict comparison; it returns null when none are
        /// included.
        /// </summary>
        private CandidateMeasurement FindIncludedTargetWithWorstResidual(List<CandidateMeasurement> targets)
        {
            double max = double.NegativeInfinity;
            CandidateMeasurement worst = null;
            foreach(var t in targets.Where(tt => tt.Included == true))
            {
                if (t.Residual > max)
                {
                    worst = t;
                    max = t.Residual;
                }
            }
            return worst;
        }

        /// <summary>
        /// Builds one info per candidate, excluded ones included, recording its Included flag and
        /// its distance under the stored transform; the list replaces any earlier Measurements.
        /// </summary>
        private void StoreMeasurementResults(AlignmentResult measuredAlignment, List<CandidateMeasurement> targets, AsiLeastSquaresTransformation tfm)
        {
            List<AlignmentResultTargetInfo> infos = new List<AlignmentResultTargetInfo>();
            foreach (var t in targets)
            {
                var dist = (t.Nominal - measuredAlignment.MeasuredTransform.Multiply(t.Measured)).Norm();
                var atrInfo = new AlignmentResultTargetInfo(t.Measurement, t.Included, dist);
                infos.Add(atrInfo);
            }

            measuredAlignment.Measurements = infos;
        }

        /// <summary>
        /// Writes one debug line per included candidate, using the residuals from the latest fit.
        /// </summary>
        private void DebugLogErrors(List<CandidateMeasurement> targets)
        {
            foreach(var t in targets.Where(tt => tt.Included == true))
            {
                ResultLog($"Measurement '{t.Measurement.Name}' has error {t.Residual:F6}", ResultLogSeverity.Debug);
            }
        }

        /// <summary>
        /// Finds the control point with the largest error magnitude reported by tfm, then returns
        /// the included candidate at the same position. This matches because control points are
        /// added in the order of the included candidates.
        /// </summary>
        private CandidateMeasurement FindWorst(List<CandidateMeasurement> targets, AsiLeastSquaresTransformation tfm)
        {
            int worstTargetIndex = 0;
            double worstError = double.MinValue;
            for (int i = 0; i < tfm.NumControlPts; i++)
            {
                double errorMag = 0.0;
                tfm.GetPointErrorMag(i, ref errorMag);
                if (errorMag > worstError)
                {
                    worstError = errorMag;
                    worstTargetIndex = i;
                }
            }
            // Mark the worst for Exclusion
            return targets.Where(t => t.Included == true).Skip(worstTargetIndex).First();
        }


        /// <summary>
        /// Each check is tried in order; the first that fails sets an error on MeasuredAlignment
        /// and returns false.
        /// </summary>
        private bool PreconditionCheck()
        {
            if (this.PoseResult == null)
            {
                PoseResult.MeasuredAlignment.SetError(@"PoseResult is null. Invalid MeasurementPlanResult", true, true);
                return false;
            }
            if (!PoseResult.Pose.HasRef)
            {
                PoseResult.MeasuredAlignment.SetError(@"PoseResult does not have a Pose. Invalid MeasurementPlanResult", true, true);
                return false;
            }
            // Every nominal target must have exactly one result slot, so the counts must match.
            if (PoseResult.AlignmentTargetResults.Count() != PoseResult.Pose.Ref.AlignmentTargets.Count())
            {
                PoseResult.MeasuredAlignment.SetError(@"Number of alignment target results differs from number of alignment targets. Invalid MeasurementPlanResult", true, true);
                return false;
            }

            // Zero results passes and takes the nominal-alignment path. Otherwise at least three
            // must succeed: for example, 5 results with 2 successes fail.
            if (PoseResult.AlignmentTargetResults.Count() > 0 &&
                PoseResult.AlignmentTargetResults.Count(r => r.Success == true) < 3)
            {
                PoseResult.MeasuredAlignment.SetError(@"Cannot calculate transform with < 3 successfully measured alignment targets", true, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pairs one target result with its measured and nominal points; the fitting loop changes
        /// Included and Residual on each pass.
        /// </summary>
        class CandidateMeasurement
        {
            public CandidateMeasurement(TargetResult measurement, Point3D measured, Point3D nominal)
            {
                this.Measurement = measurement;
                this.Measured = measured;
                this.Nominal = nominal;

                // Residual stays at MaxValue until the first converged fit computes it.
                this.Residual = double.MaxValue;
                this.Included = true;
            }

            public TargetResult Measurement { get; set; }
            public Point3D Measured { get; set; }
            public Point3D Nominal { get; set; }
            public double Residual { get; set; }
            public bool Included { get; set; }
        }
    }
}
