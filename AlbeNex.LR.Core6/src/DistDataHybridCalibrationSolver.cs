/*
 * Fits four calibration terms (Ax, Ay, Az_2AzC, Az_2AzS) so that distances between calibrated
 * points in the same half of each view agree across all views. Each view's Measured list is split
 * into a front half and a back half. For every pair of points within one half, UpdateTruth
 * averages the calibrated distance over all views into a reference slot, and GetResiduals reports
 * each view's distance minus that reference. SolveParameters runs Gauss-Newton steps on those
 * residuals. GetResiduals also counts how many residuals fall within ComputeMPE, so Confidence can
 * report a percentage. UpdateTruth must run before GetResiduals, since residuals index into Truth.
 */
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.Core6
{
    internal class DistDataHybridCalibrationSolver : HybridCalibrationSolver
    {
        /// <summary>
        /// Chooses which branch of ComputeMPE applies; it starts as ISO10360 and is only set
        /// privately.
        /// </summary>
        public MpeMethod MpeMethod { get; private set; } = MpeMethod.ISO10360;

        /// <summary>
        /// Number of residuals whose scaled size was within ComputeMPE during the last GetResiduals
        /// call; reset to zero at the start of every call.
        /// </summary>
        private int WithinMpeCount { get; set; }

        public override List<string> ToSolve { get; } = new List<string>() { "Ax", "Ay", "Az_2AzC", "Az_2AzS" };

        /// <summary>
        /// Reference distance per pair slot, filled by UpdateTruth; slot k holds the mean of
        /// front-half pair k and back-half pair k over all views.
        /// </summary>
        private List<double> Truth { get; set; } = new List<double>();

        public DistDataHybridCalibrationSolver(List<IRobotQuickCalMeasuredView> calDriveFiles)
        {
            MeasurementViews = calDriveFiles;
        }

        public override void SolveParameters(ref TMapper parameters)
        {
            // Parameters is the working copy that Calibrate and the residual methods read, while
            // bestParams keeps the starting values so a diverging fit can be undone.
            Parameters = new HybridMapper(parameters);
            HybridMapper bestParams = new HybridMapper(parameters);

            // Truth is built once from the starting parameters and then held fixed through the
            // iterations, so every step is measured against the same reference distances.
            UpdateTruth();
            // Reading RMS recomputes the residuals with the current Parameters.
            double lastRMS = RMS;
            bool fromScratch = false;

            double[] varianceTerms = new double[ToSolve.Count];
            for (int iterate = 0; iterate < 10; iterate++)
            {
                AsiMatrix jacobian = JacobianHelper.CreateJacobian(this);
                AsiVectorN r = GetVectorResiduals();

                // M = (JᵀJ)⁻¹ and dx = −M·Jᵀ·r form the Gauss-Newton step, and dx is applied to
                // the ToSolve names by position; the diagonal of M is kept for the QFactors.
                AsiMatrix M = jacobian.Transpose().Multiply(jacobian).Inverse();
                AsiVectorN dx = M.ScalarMultiply(-1).Multiply(jacobian.Transpose()).Multiply(r);

                for (int i = 0; i < dx.Dimension; i++)
                {
                    Parameters.OffsetValue(ToSolve[i], dx[i]);
                }

                double currentRMS = RMS;
                // An RMS rise of more than 1e-7 counts as divergence: the loop stops before
                // storing variance terms and the starting values are restored below.
                if (currentRMS > lastRMS && Math.Abs(lastRMS - currentRMS) > 0.0000001)
                {
                    fromScratch = true;
                    break;
                }

                for (int i = 0; i < ToSolve.Count; i++)
                {
                    varianceTerms[i] = M[i, i];
                }

                // Stops once RMS changes by less than 1e-8 between steps; otherwise at most 10
                // steps run.
                if (Math.Abs(lastRMS - currentRMS) < 0.00000001)
                {
                    break;
                }
                lastRMS = currentRMS;
            }

            // On divergence only Parameters is reset, so the caller's parameters keep their
            // incoming values and QFactors is left as it was.
            if (fromScratch)
            {
                Parameters = bestParams;
            }
            else
            {
                // On success the fitted values are handed back through the ref argument.
                parameters = new TMapper(Parameters);

                QFactors.Clear();
                AsiVectorN finalResiduals = GetVectorResiduals();
                // QFactors are computed only with more residuals than solved terms; e.g. 30
                // residuals and 4 terms give 26 degrees of freedom, and each factor is
                // sqrt(rᵀr/26)·sqrt(M[i,i]) using M from the last step that passed the divergence
                // check.
                int DegreeOfFreedom = finalResiduals.Dimension - ToSolve.Count;
                if (DegreeOfFreedom > 0)
                {
                    AsiMatrix matrixR = new AsiMatrix(finalResiduals.Dimension, 1);
                    matrixR.AssignCol(0, finalResiduals);
                    double saMark = Math.Sqrt(matrixR.Transpose().Multiply(matrixR)[0, 0] / DegreeOfFreedom);
                    for (int index = 0; index < ToSolve.Count; index++)
                    {
                        QFactors.Add(saMark * Math.Sqrt(varianceTerms[index]));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds Truth and residuals from the given values and returns the share of residuals
        /// within ComputeMPE as a percentage; with no residuals the division is 0/0 and yields NaN.
        /// </summary>
        public double Confidence(TMapper parameters)
        {
            Parameters = new HybridMapper(parameters);
            UpdateTruth();
            UpdateResiduals();
            return ((double)WithinMpeCount / ResidualCount * 100.0);
        }

        private void UpdateTruth()
        {
            // Half of the first view's point count sets the half size for every view; e.g. 8
            // points give frontArm 4 and 4·3/2 = 6 pairs per half.
            int frontArm = MeasurementViews[0].Measured.Count / 2;
            int numPairPerArm = frontArm * (frontArm - 1) / 2;

            List<double>[] mpes = new List<double>[numPairPerArm];
            for (int i = 0; i < numPairPerArm; i++)
            {
                mpes[i] = new List<double>();
            }

            foreach (IRobotQuickCalMeasuredView calView in MeasurementViews)
            {
                // Calibrate writes its corrections into the entries it is given, so the work is
                // done on a Clone of each view rather than on MeasurementViews directly; points
                // with Quality 50 or less stay uncorrected and are left out of every pair.
                IRobotQuickCalMeasuredView tempView = (IRobotQuickCalMeasuredView)calView.Clone();
                List<AzElRangeQuality> aers = tempView.Measured;

                for (int i = 0; i < aers.Count; i++)
                {
                    if (aers[i].Quality > 50)
                    {
                        Calibrate(aers[i], tempView.Environment[ClrEnvironment.Temperature], i < frontArm);
                    }
                }

                int index = 0;
                for (int i = 0; i < aers.Count - 1; i++)
                {
                    for (int j = i + 1; j < aers.Count; j++)
                    {
                        // Only pairs within the same half are used. index advances even for a
                        // skipped low-quality pair so slots stay aligned, and it wraps to 0 after
                        // the front half; with 8 points, front pair (0,1) and back pair (4,5) both
                        // land in slot 0.
                        bool ifrontIsFront = i < frontArm;
                        bool jfrontIsFront = j < frontArm;

                        if (ifrontIsFront == jfrontIsFront)
                        {
                            if (aers[i].Quality > 50 && aers[j].Quality > 50)
                            {
                                mpes[index].Add(ComputeDistance(aers[i].ToAsiPoint3D(), aers[j].ToAsiPoint3D()));
                            }
                            index++;
                            if (index == numPairPerArm)
                            {
                                index = 0;
                            }
                        }
                    }
                }
            }

            Truth.Clear();
            for (int i = 0; i < mpes.Length; i++)
            {
                // A slot with no valid pair in any view gets 0, so residuals against it equal the
                // raw distance.
                if (mpes[i].Count == 0)
                {
                    Truth.Add(0);
                }
                else
                {
                    Truth.Add(mpes[i].Sum() / mpes[i].Count);
                }
            }
        }
    

        private double ComputeDistance(AsiPoint3D pt1, AsiPoint3D pt2)
        {
            return Math.Sqrt(Math.Pow(pt1.X - pt2.X, 2) + Math.Pow(pt1.Y - pt2.Y, 2) + Math.Pow(pt1.Z - pt2.Z, 2));
        }

        /// <summary>
        /// Builds a per-pair tolerance from each point's distance to the origin. ITCC uses the mean
        /// of the two radii, and ISO10360 also weights each radius by an angle toward the other
        /// point. Any other method gives 0, so only an exact match would count as within tolerance.
        /// </summary>
        private double ComputeMPE(AsiPoint3D pt1, AsiPoint3D pt2)
        {
            double L = 4.0;
            double alpha = 5.0;
            double L0 = 1.25;
            double beta = 3.4;
            double R1 = pt1.Distance(AsiPoint3D.Origin);
            double R2 = pt2.Distance(AsiPoint3D.Origin);

            if (MpeMethod == MpeMethod.ITCC)
            {
                double avgR = (R1 + R2) / 2;
                return L * Math.Sqrt(2 * Math.Pow(alpha + L0 * avgR, 2) + 2 * Math.Pow(beta * avgR, 2));
            }
            if (MpeMethod == MpeMethod.ISO10360)
            {
                AsiUnitVector3D v1 = new AsiUnitVector3D(pt1, AsiPoint3D.Origin);
                AsiUnitVector3D v2 = new AsiUnitVector3D(pt2, AsiPoint3D.Origin);
                // Dot products are clamped to [−1, 1] so rounding cannot push Acos out of its
                // domain; D1 and D2 are π/2 minus the angle between each point's unit vector and
                // the segment toward the other point.
                double D1 = (Math.PI / 2) - Math.Acos(Math.Max(-1.0, Math.Min(1.0, v1.Dot(new AsiUnitVector3D(AsiPoint3D.Origin, pt2 - pt1)))));
                double D2 = (Math.PI / 2) - Math.Acos(Math.Max(-1.0, Math.Min(1.0, v2.Dot(new AsiUnitVector3D(AsiPoint3D.Origin, pt1 - pt2)))));
                return L * Math.Sqrt(Math.Pow((alpha + L0 * R1) * Math.Sin(D1), 2) + Math.Pow((alpha + L0 * R2) * Math.Sin(D2), 2) +
                                     Math.Pow(beta * R1 * Math.Cos(D1), 2) + Math.Pow(beta * R2 * Math.Cos(D2), 2));
            }

            return 0;
        }

        protected override void UpdateResiduals()
        {
            Residuals = GetResiduals();
        }

        /// <summary>
        /// A null parameters argument makes Calibrate use the current Parameters. Residuals come
        /// view by view and pair by pair in the same order as UpdateTruth, which keeps each delta
        /// matched to its Truth slot.
        /// </summary>
        public override List<double> GetResiduals(HybridMapper parameters = null)
        {
            WithinMpeCount = 0;
            List<double> residuals = new List<double>();
            int frontArm = MeasurementViews[0].Measured.Count / 2;

            foreach (IRobotQuickCalMeasuredView calView in MeasurementViews)
            {
                IRobotQuickCalMeasuredView tempView = (IRobotQuickCalMeasuredView)calView.Clone();
                List<AzElRangeQuality> aers = tempView.Measured;

                for (int i = 0; i < aers.Count; i++)
                {
                    if (aers[i].Quality > 50)
                    {
                        Calibrate(aers[i], tempView.Environment[ClrEnvironment.Temperature], i < frontArm, parameters);
                    }
                }

                int index = 0;
                for (int i = 0; i < aers.Count - 1; i++)
                {
                    for (int j = i + 1; j < aers.Count; j++)
                    {
                        bool ifrontIsFront = i < frontArm;
                        bool jfrontIsFront = j < frontArm;

                        if (ifrontIsFront == jfrontIsFront)
                        {
                            if (aers[i].Quality > 50 && aers[j].Quality > 50)
                            {
                                double delta = ComputeDistance(aers[i].ToAsiPoint3D(), aers[j].ToAsiPoint3D()) - Truth[index];
                                residuals.Add(delta);
                                // The distance error is multiplied by 1,000,000 only for this
                                // comparison with ComputeMPE; the stored residual is unscaled.
                                if (Math.Abs(delta * 1000000) <= ComputeMPE(aers[i].ToAsiPoint3D(), aers[j].ToAsiPoint3D()))
                                {
                                    WithinMpeCount++;
                                }
                            }
                            index++;
                            // Wraps on Truth.Count, which equals the pairs per half computed in
                            // UpdateTruth.
                            if (index >= Truth.Count)
                            {
                                index = 0;
                            }
                        }
                    }
                }
            }

            return residuals;
        }
    }
}
