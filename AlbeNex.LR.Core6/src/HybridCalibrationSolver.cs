/*
 * Holds the machinery shared by both calibration fits: the working Parameters, the measurement
 * views, the cached Residuals with their RMS, and Calibrate, which applies the full error model to
 * one azimuth-elevation-range reading. Subclasses supply the solved names, how residuals are built
 * and the solve loop. Their GetResiduals calls Calibrate on cloned readings, and their
 * SolveParameters reads RMS, which refreshes Residuals through UpdateResiduals as a side effect.
 * Parameters must be set before RMS or GetVectorResiduals is read, because Calibrate does nothing
 * when it and its argument are both null.
 */
namespace AlbeNex.LR.Core6
{
    using AlbeNex.LR.Core;
    using AlbeNex.LR.MathLib;
    using System;
    using System.Collections.Generic;

    internal abstract class HybridCalibrationSolver
    {
        public abstract List<string> ToSolve { get; }

        public abstract List<double> GetResiduals(HybridMapper parameters);

        protected abstract void UpdateResiduals();

        public abstract void SolveParameters(ref TMapper parameters);

        public HybridMapper Parameters { get; protected set; }
        /// <summary>
        /// Counts the residuals from the last UpdateResiduals call rather than evaluating afresh.
        /// </summary>
        public int ResidualCount { get => Residuals.Count; }
        protected List<IRobotQuickCalMeasuredView> MeasurementViews { get; set; }
        protected List<double> Residuals { get; set; } = new List<double>();
  
        /// <summary>
        /// Standard error per solved term in ToSolve order, cleared and refilled by SolveParameters
        /// only after a fit that did not diverge and has more residuals than terms.
        /// </summary>
        protected List<double> QFactors { get; } = new List<double>();
        /// <summary>
        /// Every read re-evaluates the residuals with the current Parameters, so each access costs
        /// a full pass over the data; an empty residual list gives RMS 0.
        /// </summary>
        protected double RMS
        {
            get
            {
                UpdateResiduals();
                if (Residuals.Count == 0)
                {
                    return 0;
                }

                return Residuals.RootMeanSquare();
            }
        }

        /// <summary>
        /// Defaults to the current Parameters and packs the residual list into a vector for the
        /// matrix steps.
        /// </summary>
        protected AsiVectorN GetVectorResiduals(HybridMapper parameters = null)
        {
            if (parameters == null)
            {
                parameters = Parameters;
            }


            return new AsiVectorN(GetResiduals(parameters).ToArray());
        }

        /// <summary>
        /// Corrects one reading in place. If its elevation puts it on a different side than
        /// frontSight names, it is first mirrored: Az shifts by π (added when negative, subtracted
        /// otherwise) and El becomes −π − El. It is then corrected and mirrored back, so the model
        /// is always evaluated on the side frontSight names.
        /// </summary>
        protected void Calibrate(AzElRangeQuality aer, double headTemperature, bool frontSight, HybridMapper parameters = null)
        {
            if (parameters == null)
            {
                parameters = Parameters;
            }

            if (parameters == null)
            {
                return;
            }

            // sin(2G) equals cos(El), so a reading counts as front when cos(El) ≥ 0; e.g. El = 0.2
            // is front and El = −2.5 is back.
            double G = (Math.PI / 2 - aer.El) / 2;
            bool currentFront = (Math.Sin(2 * G) >= 0);
            bool calibrated = false;

            if (frontSight != currentFront)
            {
                aer.Az += ((aer.Az < 0) ? Math.PI : -Math.PI);
                aer.El = -Math.PI - aer.El;
                calibrated = true;
            }

            // Angular terms are stored in degrees and converted to radians here; the D terms, dX0,
            // dY0, the plus/minus polynomial terms other than dC_minus, and dTc are used as
            // stored.
            double dA1 = (Math.PI / 180.0) * parameters.dA1;
            double dA2 = (Math.PI / 180.0) * parameters.dA2;
            double dA3 = (Math.PI / 180.0) * parameters.dA3;
            double dAx = (Math.PI / 180.0) * parameters.dAx;
            double dAy = (Math.PI / 180.0) * parameters.dAy;

            double dA1_s = (Math.PI / 180.0) * parameters.dA1_s;
            double dA2_s = (Math.PI / 180.0) * parameters.dA2_s;
            double dA3_s = (Math.PI / 180.0) * parameters.dA3_s;
            double dAx_s = (Math.PI / 180.0) * parameters.dAx_s;
            double dAy_s = (Math.PI / 180.0) * parameters.dAy_s;

            double dD1 = parameters.dD1;
            double dD2 = parameters.dD2;
            double dD2_s = parameters.dD2_s;
            double dX0 = parameters.dX0;
            double dY0 = parameters.dY0;


            double dA1_a1 = (Math.PI / 180.0) * parameters.dA1_a1;
            double dA1_b1 = (Math.PI / 180.0) * parameters.dA1_b1;
            double dA1_a2 = (Math.PI / 180.0) * parameters.dA1_a2;
            double dA1_b2 = (Math.PI / 180.0) * parameters.dA1_b2;
            double dA1_a2_s = (Math.PI / 180.0) * parameters.dA1_a2_s;
            double dA1_b2_s = (Math.PI / 180.0) * parameters.dA1_b2_s;
            double dA1_a3 = (Math.PI / 180.0) * parameters.dA1_a3;
            double dA1_b3 = (Math.PI / 180.0) * parameters.dA1_b3;
            double dA1_a4 = (Math.PI / 180.0) * parameters.dA1_a4;
            double dA1_b4 = (Math.PI / 180.0) * parameters.dA1_b4;
            double dA1_a5 = (Math.PI / 180.0) * parameters.dA1_a5;
            double dA1_b5 = (Math.PI / 180.0) * parameters.dA1_b5;
            double dA1_a6 = (Math.PI / 180.0) * parameters.dA1_a6;
            double dA1_b6 = (Math.PI / 180.0) * parameters.dA1_b6;
            double dA1_a7 = (Math.PI / 180.0) * parameters.dA1_a7;
            double dA1_b7 = (Math.PI / 180.0) * parameters.dA1_b7;
            double dA1_a8 = (Math.PI / 180.0) * parameters.dA1_a8;
            double dA1_b8 = (Math.PI / 180.0) * parameters.dA1_b8;
            double dA1_a9 = (Math.PI / 180.0) * parameters.dA1_a9;
            double dA1_b9 = (Math.PI / 180.0) * parameters.dA1_b9;

            // These harmonic terms are held at zero, as are dD2_a2 and dD2_b2 below, so they drop
            // out of the sums.
            double dA2_a1 = 0;
            double dA2_b1 = 0;
            double dA2_a3 = (Math.PI / 180.0) * parameters.dA2_a3;
            double dA2_b3 = (Math.PI / 180.0) * parameters.dA2_b3;
            double dA2_a5 = (Math.PI / 180.0) * parameters.dA2_a5;
            double dA2_b5 = (Math.PI / 180.0) * parameters.dA2_b5;
            double dA2_a7 = (Math.PI / 180.0) * parameters.dA2_a7;
            double dA2_b7 = (Math.PI / 180.0) * parameters.dA2_b7;
            double dA2_a9 = (Math.PI / 180.0) * parameters.dA2_a9;
            double dA2_b9 = (Math.PI / 180.0) * parameters.dA2_b9;

            double dA3_a1 = (Math.PI / 180.0) * parameters.dA3_a1;
            double dA3_b1 = (Math.PI / 180.0) * parameters.dA3_b1;
            double dA3_a2 = (Math.PI / 180.0) * parameters.dA3_a2;
            double dA3_b2 = (Math.PI / 180.0) * parameters.dA3_b2;
            double dA3_a2_s = (Math.PI / 180.0) * parameters.dA3_a2_s;
            double dA3_b2_s = (Math.PI / 180.0) * parameters.dA3_b2_s;
            double dA3_a3 = (Math.PI / 180.0) * parameters.dA3_a3;
            double dA3_b3 = (Math.PI / 180.0) * parameters.dA3_b3;
            double dA3_a4 = (Math.PI / 180.0) * parameters.dA3_a4;
            double dA3_b4 = (Math.PI / 180.0) * parameters.dA3_b4;
            double dA3_a5 = (Math.PI / 180.0) * parameters.dA3_a5;
            double dA3_b5 = (Math.PI / 180.0) * parameters.dA3_b5;
            double dA3_a6 = (Math.PI / 180.0) * parameters.dA3_a6;
            double dA3_b6 = (Math.PI / 180.0) * parameters.dA3_b6;
            double dA3_a7 = (Math.PI / 180.0) * parameters.dA3_a7;
            double dA3_b7 = (Math.PI / 180.0) * parameters.dA3_b7;
            double dA3_a8 = (Math.PI / 180.0) * parameters.dA3_a8;
            double dA3_b8 = (Math.PI / 180.0) * parameters.dA3_b8;
            double dA3_a9 = (Math.PI / 180.0) * parameters.dA3_a9;
            double dA3_b9 = (Math.PI / 180.0) * parameters.dA3_b9;

            double dD2_a1 = parameters.dD2_a1;
            double dD2_b1 = parameters.dD2_b1;
            double dD2_a2 = 0;
            double dD2_b2 = 0;

            double dAz_AzC = (Math.PI / 180.0) * parameters.dAz_AzC;
            double dAz_AzS = (Math.PI / 180.0) * parameters.dAz_AzS;
            double dAz_AzC_s = (Math.PI / 180.0) * parameters.dAz_AzC_s;
            double dAz_AzS_s = (Math.PI / 180.0) * parameters.dAz_AzS_s;
            double dAz_2AzC = (Math.PI / 180.0) * parameters.dAz_2AzC;
            double dAz_2AzS = (Math.PI / 180.0) * parameters.dAz_2AzS;
            double dAz_3AzS = (Math.PI / 180.0) * parameters.dAz_3AzS;
            double dAz_3AzC = (Math.PI / 180.0) * parameters.dAz_3AzC;
            double dAz_4AzS = (Math.PI / 180.0) * parameters.dAz_4AzS;
            double dAz_4AzC = (Math.PI / 180.0) * parameters.dAz_4AzC;
            double dAz_5AzS = (Math.PI / 180.0) * parameters.dAz_5AzS;
            double dAz_5AzC = (Math.PI / 180.0) * parameters.dAz_5AzC;
            double dAz_6AzS = (Math.PI / 180.0) * parameters.dAz_6AzS;
            double dAz_6AzC = (Math.PI / 180.0) * parameters.dAz_6AzC;
            double dAz_7AzS = (Math.PI / 180.0) * parameters.dAz_7AzS;
            double dAz_7AzC = (Math.PI / 180.0) * parameters.dAz_7AzC;
            double dAz_8AzS = (Math.PI / 180.0) * parameters.dAz_8AzS;
            double dAz_8AzC = (Math.PI / 180.0) * parameters.dAz_8AzC;
            double dAz_9AzS = (Math.PI / 180.0) * parameters.dAz_9AzS;
            double dAz_9AzC = (Math.PI / 180.0) * parameters.dAz_9AzC;

            double dEl_2AzC = (Math.PI / 180.0) * parameters.dEl_2AzC;
            double dEl_2AzS = (Math.PI / 180.0) * parameters.dEl_2AzS;
            double dEl_2AzC_s = (Math.PI / 180.0) * parameters.dEl_2AzC_s;
            double dEl_2AzS_s = (Math.PI / 180.0) * parameters.dEl_2AzS_s;
            double dEl_4AzC = (Math.PI / 180.0) * parameters.dEl_4AzC;
            double dEl_4AzS = (Math.PI / 180.0) * parameters.dEl_4AzS;
            double dEl_6AzC = (Math.PI / 180.0) * parameters.dEl_6AzC;
            double dEl_6AzS = (Math.PI / 180.0) * parameters.dEl_6AzS;
            double dEl_8AzC = (Math.PI / 180.0) * parameters.dEl_8AzC;
            double dEl_8AzS = (Math.PI / 180.0) * parameters.dEl_8AzS;
            double dEl_ElS = (Math.PI / 180.0) * parameters.dEl_ElS;
            double dEl_ElC = (Math.PI / 180.0) * parameters.dEl_ElC;
            double dEl_ElS_s = (Math.PI / 180.0) * parameters.dEl_ElS_s;
            double dEl_ElC_s = (Math.PI / 180.0) * parameters.dEl_ElC_s;

            double dA_plus = parameters.dA_plus;
            double dB_plus = parameters.dB_plus;
            double dD_plus = parameters.dD_plus;
            double dA_minus = parameters.dA_minus;
            double dB_minus = parameters.dB_minus;
            double dC_minus = (Math.PI / 180.0) * parameters.dC_minus;
            double dD_minus = parameters.dD_minus;

            // dH is the head temperature converted from Celsius to Fahrenheit minus dTc; e.g. 20
            // °C with dTc 68 gives 0, and every _s temperature term vanishes.
            double dH = (9.0 / 5) * headTemperature + 32 - parameters.dTc;

            double r = aer.Range;
            // A non-positive or NaN range stops here with no range or angle correction applied,
            // since the r divisions below need a positive range.
            if (!(r > 0))
            {
                return;
            }

            double A = aer.Az;
            double G2 = (Math.PI / 2 - aer.El) / 2;
            // alpha is El folded onto the front side: unchanged when cos(El) ≥ 0, otherwise −π −
            // El. ga below is +1 or −1 by the same test and flips the sign of the minus-polynomial
            // terms.
            double alpha = Math.Cos(aer.El) >= 0 ? aer.El : -Math.PI - aer.El;
            // The cos_kA variables are computed with Math.Sin and the sin_kA variables with
            // Math.Cos, and likewise cosG, sinG and cos2G from G2; the sums below use them exactly
            // as named here.
            double cos_A = Math.Sin(A);
            double sin_A = Math.Cos(A);
            double cos2A = Math.Sin(2 * A);
            double sin2A = Math.Cos(2 * A);
            double cos3A = Math.Sin(3 * A);
            double sin3A = Math.Cos(3 * A);
            double cos4A = Math.Sin(4 * A);
            double sin4A = Math.Cos(4 * A);
            double cos5A = Math.Sin(5 * A);
            double sin5A = Math.Cos(5 * A);
            double cos6A = Math.Sin(6 * A);
            double sin6A = Math.Cos(6 * A);
            double cosG = Math.Sin(G2);
            double sinG = Math.Cos(G2);
            double cos2G = Math.Sin(2 * G2);
            double cos7A = Math.Sin(7 * A);
            double sin7A = Math.Cos(7 * A);
            double cos8A = Math.Sin(8 * A);
            double sin8A = Math.Cos(8 * A);
            double cos9A = Math.Sin(9 * A);
            double sin9A = Math.Cos(9 * A);


            // dX0 and dY0 enter the tilt terms divided by range, so their effect shrinks with
            // distance; e.g. dX0 = 0.01 at r = 10 adds 0.001 to dAy_mag.
            double dAy_mag = dAy + dAy_s * dH + dX0 / r;
            double dAx_mag = dAx + dAx_s * dH - dY0 / r;
            int ga = cos2G >= 0 ? 1 : -1;
            double dD2_mag = dD2 + dD2_s * dH + (dD2_a1 * cos_A + dD2_b1 * sin_A) + (dD2_a2 * cos2A + dD2_b2 * sin2A);
            double dA1_mag = dA1 + dA1_s * dH + dA1_a1 * cos_A + dA1_b1 * sin_A + dA1_a3 * cos3A + dA1_b3 * sin3A + (dA1_a2 + dA1_a2_s * dH) * cos2A + (dA1_b2 + dA1_b2_s * dH) * sin2A + dA1_a4 * cos4A + dA1_b4 * sin4A + dA1_a5 * cos5A + dA1_b5 * sin5A + dA1_a6 * cos6A + dA1_b6 * sin6A + dA1_a7 * cos7A + dA1_b7 * sin7A + dA1_a8 * cos8A + dA1_b8 * sin8A + dA1_a9 * cos9A + dA1_b9 * sin9A;
            double dA2_mag = dA2 + dA2_s * dH + dA2_a1 * cos_A + dA2_b1 * sin_A + dA2_a3 * cos3A + dA2_b3 * sin3A + dA2_a5 * cos5A + dA2_b5 * sin5A + dA2_a7 * cos7A + dA2_b7 * sin7A + dA2_a9 * cos9A + dA2_b9 * sin9A;
            double dA3_mag = dA3 + dA3_s * dH + dA3_a1 * cos_A + dA3_b1 * sin_A + dA3_a3 * cos3A + dA3_b3 * sin3A + (dA3_a2 + dA3_a2_s * dH) * cos2A + (dA3_b2 + dA3_b2_s * dH) * sin2A + dA3_a4 * cos4A + dA3_b4 * sin4A + dA3_a5 * cos5A + dA3_b5 * sin5A + dA3_a6 * cos6A + dA3_b6 * sin6A + dA3_a7 * cos7A + dA3_b7 * sin7A + dA3_a8 * cos8A + dA3_b8 * sin8A + dA3_a9 * cos9A + dA3_b9 * sin9A;
            // delR, delA and delE are the range, azimuth and elevation corrections. delA divides
            // by cos2G, which equals cos(El), so readings near El = ±π/2 get very large azimuth
            // corrections.
            double delR = dD1 * cos2G + dD2_mag * (2 * cosG - 1);
            double delA = (-2 * dA1_mag * cosG * cosG + 2 * dA3_mag * cosG - dAy_mag * cos_A + dAx_mag * sin_A) / cos2G - ((dAz_AzS + dAz_AzS_s * dH) * cos_A + (dAz_AzC + dAz_AzC_s * dH) * sin_A) - (dAz_3AzS * cos3A + dAz_3AzC * sin3A) + (dAz_2AzS * cos2A + dAz_2AzC * sin2A) + (dAz_4AzS * cos4A + dAz_4AzC * sin4A) - (dAz_5AzS * cos5A + dAz_5AzC * sin5A) + (dAz_6AzS * cos6A + dAz_6AzC * sin6A) - dAz_7AzS * cos7A - dAz_7AzC * sin7A + dAz_8AzS * cos8A + dAz_8AzC * sin8A - dAz_9AzS * cos9A - dAz_9AzC * sin9A;
            double delE = -2 * dA2_mag - 2 * dD1 * sinG * sinG / r - 2 * dD2_mag * sinG / r + dAy_mag * sin_A + dAx_mag * cos_A - (dEl_2AzS + dEl_2AzS_s * dH) * cos2A - (dEl_2AzC + dEl_2AzC_s * dH) * sin2A - dEl_4AzS * cos4A - dEl_4AzC * sin4A - dEl_6AzS * cos6A - dEl_6AzC * sin6A - dEl_8AzS * cos8A - dEl_8AzC * sin8A - (dEl_ElS + dEl_ElS_s * dH) * cosG - (dEl_ElC + dEl_ElC_s * dH) * sinG - dA_plus * alpha * alpha - dB_plus * alpha - dD_plus * alpha * alpha * alpha - ga * (dA_minus * alpha * alpha + dB_minus * alpha + dC_minus + dD_minus * alpha * alpha * alpha);

            aer.Range = r + delR;
            aer.Az = A + delA;
            // π/2 − 2·G2 is the incoming El, so this adds delE to it.
            aer.El = Math.PI / 2 - 2 * G2 + delE;

            // Undoes the mirror from the start so the reading is returned on its original side.
            if (calibrated)
            {
                aer.Az += ((aer.Az < 0) ? Math.PI : -Math.PI);
                aer.El = -Math.PI - aer.El;
            }
        }
    }
}
