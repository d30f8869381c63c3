/*
 * Fits the focus model range = A/(stage - C) - B to paired range and stage samples and stores A,
 * B, C and the RMS range residual in public fields. Multiplying out gives range*stage = -B*stage +
 * C*range + (A + B*C), which is linear in three unknowns, so one SVD least-squares solve yields
 * all three.
 */
using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.ToolkitUI5.Lab_Tools
{
   internal class FocusConstants
   {
      public double A = double.NaN;
      public double B = double.NaN;
      public double C = double.NaN;
      public double RMS = double.NaN;

      /// <summary>
      /// Fit the focus model to the supplied data
      /// </summary>
      /// <param name="ranges">range array</param>
      /// <param name="stages">stage array</param>
      public void Fit(double[] ranges, double[] stages)
      {
         if (ranges.Length < 2)
         {
            MError.Throw("NotEnoughData");
         }

         try
         {
            AsiMatrix A_Matrix = new AsiMatrix(ranges.Length, 3);
            AsiVectorN   v_Q   = new AsiVectorN(3);

            AsiVectorN v_R = new AsiVectorN(ranges.Length);
            for (int i = 0; i < ranges.Length; i++)
            {
               A_Matrix[i, 0] = stages[i];
               A_Matrix[i, 1] = ranges[i];
               A_Matrix[i, 2] = 1;
               // Target is range*stage, so row i reads q0*stage + q1*range + q2 = range*stage.
               v_R[i] = ranges[i] * stages[i];
            }

            // Solve equations using generalized inverse
            double Error = 0;
            A_Matrix.SvdSolve(v_R, v_Q, ref Error);

            // interpret Q matrix
            this.A = v_Q[2] + (v_Q[0] * v_Q[1]);
            this.B = -v_Q[0];
            this.C =  v_Q[1];

            double ss = 0;
            for (int i = 0; i < ranges.Length; i++)
            {
               // Residual is measured in range units against the refitted hyperbola, not the
               // linear system.
               double dr = ranges[i] - (A/(stages[i] - C) - B);
               dr *= dr;
               ss += dr;
            }
            RMS = Math.Sqrt(ss/ranges.Length);
         }
         catch (Exception ex)
         {
            // Resets every output, so a failed fit never leaves values from an earlier fit.
            A = B = C = RMS = double.NaN;
            MError.Cascade("UnableToFitFocusConstants", ex);
         }
      }
   }
}
