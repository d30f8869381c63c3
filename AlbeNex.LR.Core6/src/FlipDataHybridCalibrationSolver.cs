/*
 * Fits nine calibration terms from matched reading pairs: in each view, point i of the front half
 * is paired with point i + frontArm of the back half. The first reading is calibrated as front
 * sight and the second as back sight. GetResiduals turns each pair into three residuals that
 * measure how far the two calibrated readings disagree. SolveParameters runs the same Gauss-Newton
 * loop as the distance solver, without any reference distances.
 */
namespace AlbeNex.LR.Core6
{
    using AlbeNex.LR.Core;
    using AlbeNex.LR.MathLib;
    using System;
    using System.Collections.Generic;

    internal class FlipDataHybridCalibrationSolver : HybridCalibrationSolver
    {
        public override List<string> ToSolve { get; } = new List<string>() { "A2", "A3", "D1", "Az_AzC", "Az_AzS", "El_2AzC", "El_2AzS", "Az_3AzS", "Az_3AzC" };
        
        public FlipDataHybridCalibrationSolver(List<IRobotQuickCalMeasuredView> calDriveFiles)
        {
            MeasurementViews = calDriveFiles;
        }

        public override void SolveParameters(ref TMapper parameters)
        {
            Parameters = new HybridMapper(parameters);
            HybridMapper bestParams = new HybridMapper(parameters);

            
            // No reference data is needed here, so the starting RMS comes straight from the
            // residuals.
            double lastRMS = RMS;
            bool fromScratch = false;

            double[] varianceTerms = new double[ToSolve.Count];
            for (int iterate = 0; iterate < 10; iterate++)
            {
                AsiMatrix jacobian = JacobianHelper.CreateJacobian(this);
                AsiVectorN r = GetVectorResiduals();//Residuals

                // Same step and stopping rules as the distance solver: stop on an RMS rise above
                // 1e-7, on a change below 1e-8, or after 10 steps.
                AsiMatrix M = jacobian.Transpose().Multiply(jacobian).Inverse();

                AsiVectorN dx = M.ScalarMultiply(-1).Multiply(jacobian.Transpose()).Multiply(r); 

                for (int i = 0; i < dx.Dimension; i++)
                {
                    Parameters.OffsetValue(ToSolve[i], dx[i]);   
                }

                double currentRMS = RMS;
                if (currentRMS > lastRMS && Math.Abs(lastRMS - currentRMS) > 0.0000001)
                {
                    fromScratch = true;
                    break;
                }

                for (int i = 0; i < ToSolve.Count; i++)
                {
                    varianceTerms[i] = M[i, i];
                }

                if (Math.Abs(lastRMS - currentRMS) < 0.00000001)
                {
                    break;
                }
                lastRMS = currentRMS;
            }

            // Divergence restores the starting Parameters and leaves the caller's values
            // untouched.
            if (fromScratch)
            {
                Parameters = bestParams;
            }
            else
            {
                parameters = new TMapper(Parameters);

                QFactors.Clear();
                AsiVectorN finalResiduals = GetVectorResiduals();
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

        protected override void UpdateResiduals()
        {
            Residuals = GetResiduals();
        }

        public override List<double> GetResiduals(HybridMapper parameters = null)
        {
            List<double> residuals = new List<double>();
            int frontArm = MeasurementViews[0].Measured.Count / 2;

            foreach (IRobotQuickCalMeasuredView calView in MeasurementViews)
            {
                IRobotQuickCalMeasuredView tempView = (IRobotQuickCalMeasuredView)calView.Clone();
                List<AzElRangeQuality> aers = tempView.Measured;

                for (int i = 0; i < frontArm; i++)
                {
                    // A pair is used only when both readings exceed Quality 50; otherwise neither
                    // reading is calibrated and no residuals are added.
                    if (aers[i].Quality > 50 && aers[i + frontArm].Quality > 50)
                    {
                        Calibrate(aers[i], tempView.Environment[ClrEnvironment.Temperature], true, parameters);
                        Calibrate(aers[i + frontArm], tempView.Environment[ClrEnvironment.Temperature], false, parameters);
                        // The three residuals are the range difference, the azimuth difference
                        // after removing a π offset, and the elevation against −El_back − π. The
                        // azimuth term is wrapped once into [−π, π]; e.g. front Az 0.1 and back Az
                        // 3.0 give 0.1 − 6.1416 = −6.0416, which becomes 0.2416.
                        residuals.Add(aers[i].Range - aers[i + frontArm].Range);
                        double delta = aers[i].Az - (aers[i + frontArm].Az + Math.PI);
                        residuals.Add(delta > Math.PI ? delta - (2 * Math.PI) : delta < -Math.PI ? delta + (2 * Math.PI) : delta);
                        residuals.Add(aers[i].El - (-aers[i + frontArm].El - Math.PI));
                    }
                }
            }

            return residuals;
        }
    }
}
