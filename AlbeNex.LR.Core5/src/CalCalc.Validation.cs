/*
 * Scores a calibration comparison and picks the measurement pairs that the comparison uses.
 * FinalValidate reads spread statistics already stored in a CompOut and turns them into an integer
 * confidence. It first recalibrates copies of the measurements through the map and has
 * StdInterball fill in the inside-ball spreads. EvaluateOutside, SelectPair_d2cm,
 * EvaluateExtraOutside and Evaluate_x0y0 search index pairs and store them in CompOut;
 * EvaluateExtraOutside and EvaluateInside read the pair held in m_n1_d2/m_n2_d2, so that pair must
 * be chosen first. MeanStdArray, AverageVectorArray and RefineVectorArray average repeated
 * per-ball measurements and remove the farthest outlier, and SysLinEq solves a small linear system
 * in place.
 */
using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
namespace AlbeNex.LR.Core5
{
	partial class CalCalc
	{
        /// <summary>
        /// evaluates comparison between nominal calibration and reference values
        /// </summary>
        /// <param name="pVector">measured values</param>
        /// <param name="nCountViews">number of views</param>
        /// <param name="pMap">drive file map</param>
        /// <param name="pCompOut">comparison results</param>
        /// <param name="nFCQC">comparison mode</param>
        /// <param name="nOut">0: write trace output</param>
        private void FinalValidate (ICalDriveFileMeasurement[] pVector, int nCountViews, ITMapper pMap, CompOut pCompOut, 
            int nFCQC, int nOut)
        {
            // nCountPoints only sizes the recalibrated copy array built further down.
            int nCountPoints = pVector.Length;
            // nConf starts at 50. A check can raise it only while it is above mConfTH (12). Once
            // any statistic passes its upper limit, the score is pinned at 12, and from then on
            // each further failing check lowers it by one; it can never rise again.
            int nConf = 50;
            int mConfTH = 12;
            int nDeltaConf = 10;
            // Length thresholds are traced multiplied by 1e6 with a micron label. Angle thresholds
            // are scaled by R2D and traced multiplied by 1000 as mdeg. DRTH0 is the lower limit
            // for ball-distance spreads, and DstdRTH is the lower limit for the radial and
            // outside-pair spreads.
            double DRTH0 = 1.27e-05;
            double DstdRTH = 6.35e-06;
            double DstdAngleTH = 3.27e-06;

            // nDeltaConf is the largest gain a single check can give: 10 in mode 0 or any value
            // not listed here, 6 in mode 1, 4 in mode 2 and 5 in mode 3.
            if (nFCQC == 1)
                nDeltaConf = 6;
            if (nFCQC == 2)
                nDeltaConf = 4;
            if (nFCQC == 3)
                nDeltaConf = 5;

            // A header and each statistic line below are traced only when nOut is 0; tracing never
            // changes the score.
            if ((nOut == 0) && (nFCQC == 3))
                System.Diagnostics.Trace.WriteLine(" EXP COMP OUTPUT: ");

            if ((nOut == 0) && (nFCQC == 2))
                System.Diagnostics.Trace.WriteLine(" COMP COMP OUTPUT: ");

            if ((nOut == 0) && (nFCQC == 1))
                System.Diagnostics.Trace.WriteLine(" FULL COMP OUTPUT: ");

            if ((nOut == 0) && (nFCQC == 0))
                System.Diagnostics.Trace.WriteLine(" QUICK COMP OUTPUT: ");

            // SBS checks
            if (pCompOut.m_dStdR_fb > DRTH)
                nConf = mConfTH;
            else if (pCompOut.m_dStdR_fb > DstdRTH)
                nConf = nConf +
                        nDeltaConf -
                        (int)(nDeltaConf * (pCompOut.m_dStdR_fb - DstdRTH) / DstdRTH) - 1;
            else
                nConf = nConf +
                        nDeltaConf;

            // The radial check above differs from the others: exceeding DRTH sets nConf straight
            // to 12 with no extra decrement, because nConf is still 50 at that point.
            if (nOut == 0)
                System.Diagnostics.Trace.WriteLine(string.Format(" FSBS: std(R)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStdR_fb, 1e6 * DstdRTH, 1e6 * DRTH));

            // The upper limit for angle spreads is 2*R2D*DANTH. Above it, a score still over 12
            // drops to 12, and a score already at or below 12 loses one.
            if (pCompOut.m_dStdAz_fb > 2 * R2D * DANTH)
            {
                if (nConf <= mConfTH)
                    nConf--;
                else
                    nConf = mConfTH;
            }

            // Between the two limits, the gain is nDeltaConf - (int)(nDeltaConf*(v-L)/L) - 1,
            // where L is the lower limit. Example: with nDeltaConf 6 and v = 1.5L, 6*0.5 = 3 and
            // the gain is 2. At v = 2L the gain is -1, so values further above L pull the score
            // down.
            if (nConf > mConfTH)
            {
                if (pCompOut.m_dStdAz_fb > R2D * DstdAngleTH)
                    nConf = nConf +
                            nDeltaConf -
                            (int)(nDeltaConf * (pCompOut.m_dStdAz_fb - R2D * DstdAngleTH) / (R2D * DstdAngleTH)) - 1;
                else
                    nConf = nConf +
                            nDeltaConf;
            }
            if (nOut == 0)
                System.Diagnostics.Trace.WriteLine(string.Format(" FSBS: std(Az)  = {0:R}; LTH = {1:R}; UTH = {2:R} (mdeg)", 1000 * pCompOut.m_dStdAz_fb, 1000 * R2D * DstdAngleTH, 2000 * R2D * DANTH));

            // The elevation spread follows the same two-step rule as azimuth, with the same
            // limits.
            if (pCompOut.m_dStdEl_fb > 2 * R2D * DANTH)
            {
                if (nConf <= mConfTH)
                    nConf--;
                else
                    nConf = mConfTH;
            }

            if (nConf > mConfTH)
            {
                if (pCompOut.m_dStdEl_fb > R2D * DstdAngleTH)
                    nConf = nConf +
                            nDeltaConf -
                            (int)(nDeltaConf * (pCompOut.m_dStdEl_fb - R2D * DstdAngleTH) / (R2D * DstdAngleTH)) - 1;
                else
                    nConf = nConf +
                            nDeltaConf;
            }
            if (nOut == 0)
                System.Diagnostics.Trace.WriteLine(string.Format(" FSBS: std(El)  = {0:R}; LTH = {1:R}; UTH = {2:R} (mdeg)", 1000 * pCompOut.m_dStdEl_fb, 1000 * R2D * DstdAngleTH, 2000 * R2D * DANTH));


            //IB checks
            if (nFCQC != 0)
            {
                // The x0y0 check runs only in modes other than 0. Its upper limit is 2*DRTH and
                // its lower limit is DRTH0.
                if (pCompOut.m_dStdx0y0 > 2 * DRTH)
                {
                    if (nConf <= mConfTH)
                        nConf--;
                    else
                        nConf = mConfTH;
                }
                if (nConf > mConfTH)
                {
                    if (pCompOut.m_dStdx0y0 > DRTH0)
                        nConf = nConf +
                                nDeltaConf -
                                (int)(nDeltaConf * (pCompOut.m_dStdx0y0 - DRTH0) / DRTH0) - 1;
                    else
                        nConf = nConf +
                                nDeltaConf;
                }
                if (nOut == 0)
                    System.Diagnostics.Trace.WriteLine(string.Format(" std(IB_x0y0)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStdx0y0, 1e6 * DRTH0, 1e6 * 2 * DRTH));
            }
            // The axay check runs in every mode, quick mode included, with the same limits as
            // x0y0.
            if (pCompOut.m_dStdaxay > 2 * DRTH)
            {
                if (nConf <= mConfTH)
                    nConf--;
                else
                    nConf = mConfTH;
            }

            if (nConf > mConfTH)
            {
                if (pCompOut.m_dStdaxay > DRTH0)
                    nConf = nConf +
                            nDeltaConf -
                            (int)(nDeltaConf * (pCompOut.m_dStdaxay - DRTH0) / DRTH0) - 1;
                else
                    nConf = nConf +
                            nDeltaConf;
            }
            if (nOut == 0)
                System.Diagnostics.Trace.WriteLine(string.Format(" std(IB_axay)  = {0:R}; LTH = {1:R}; UTH = {2:R}", 1e6 * pCompOut.m_dStdaxay, 1e6 * DRTH0, 1e6 * 2 * DRTH));

            //fit check new
            ICalDriveFileMeasurement[] pVecSBE = new CalDriveFileMeasurement[nCountPoints];

            // Each new measurement built from pVector is calibrated with pMap; the StdInterball
            // calls read their Point and Confidence values.
            for (int i = 0; i < nCountPoints; i++)
            {
                pVecSBE[i] = new CalDriveFileMeasurement(pVector[i]);
                pVecSBE[i].Calibrate(pMap);
            }

            // FS IB
            StdInterball(pVecSBE, nCountViews, true, pCompOut, 0);

            //BS IB
            StdInterball(pVecSBE, nCountViews, false, pCompOut, 0);

            // The two calls above use flag 0, which admits any confidence above -50 and fills
            // m_dStdInside_f/_b. Flag 1 raises the cutoff to 80 and fills the _out fields. Only
            // the return code of the front-site flag-1 call is kept.
            int nRetInsideFOut = StdInterball(pVecSBE, nCountViews, true, pCompOut, 1);

            StdInterball(pVecSBE, nCountViews, false, pCompOut, 1);

            // If that call returned 29 (no offset pair had three usable views), both FS IB scoring
            // steps are skipped. m_dStdInside_f_out keeps its earlier value, and the trace below
            // still prints it.
            if ((nRetInsideFOut == 0) && (pCompOut.m_dStdInside_f_out > 2 * DRTH))
            {
                if (nConf <= mConfTH)
                    nConf--;
                else
                    nConf = mConfTH;
            }

            if ((nRetInsideFOut == 0) && (nConf > mConfTH))
            {
                if (pCompOut.m_dStdInside_f_out > DRTH0)
                    nConf = nConf +
                            nDeltaConf -
                            (int)(nDeltaConf * (pCompOut.m_dStdInside_f_out - DRTH0) / DRTH0) - 1;
                else
                    nConf = nConf +
                            nDeltaConf;
            }
            if (nOut == 0)
                System.Diagnostics.Trace.WriteLine(string.Format("std(FS IB)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStdInside_f_out, 1e6 * DRTH0, 1e6 * 2 * DRTH));

            // Modes 1 and up add the inside spread m_dStd2 and the outside-pair spread
            // m_dStdOutside; SelectPair_d2cm is one writer of the latter.
            if (nFCQC >= 1)
            {
                if (pCompOut.m_dStd2 > 2 * DRTH)
                {
                    if (nConf <= mConfTH)
                        nConf--;
                    else
                        nConf = mConfTH;
                }

                if (nConf > mConfTH)
                {
                    if (pCompOut.m_dStd2 > DRTH0)
                        nConf = nConf +
                                nDeltaConf -
                                (int)(nDeltaConf * (pCompOut.m_dStd2 - DRTH0) / DRTH0) - 1;
                    else
                        nConf = nConf +
                                nDeltaConf;
                }
                if (nOut == 0)
                    System.Diagnostics.Trace.WriteLine(string.Format("std(IN)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStd2, 1e6 * DRTH0, 1e6 * 2 * DRTH));

                // The outside-pair check uses DRTH as its upper limit (not doubled) and DstdRTH as
                // its lower limit, like the radial check.
                if (pCompOut.m_dStdOutside > DRTH)
                {
                    if (nConf <= mConfTH)
                        nConf--;
                    else
                        nConf = mConfTH;
                }

                if (nConf > mConfTH)
                {
                    if (pCompOut.m_dStdOutside > DstdRTH)
                        nConf = nConf +
                                nDeltaConf -
                                (int)(nDeltaConf * (pCompOut.m_dStdOutside - DstdRTH) / DstdRTH) - 1;
                    else
                        nConf = nConf +
                                nDeltaConf;
                }
                if (nOut == 0)
                    System.Diagnostics.Trace.WriteLine(string.Format(" std(OUT)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStdOutside, 1e6 * DstdRTH, 1e6 * DRTH));
            }

            // Modes 2 and higher add the extra inside and extra outside spreads.
            if (nFCQC >= 2)
            {
                if (pCompOut.m_dStd_cm > 2 * DRTH)
                {
                    if (nConf <= mConfTH)
                        nConf--;
                    else
                        nConf = mConfTH;
                }
                if (nConf > mConfTH)
                {
                    if (pCompOut.m_dStd_cm > DRTH0)
                        nConf = nConf +
                                nDeltaConf -
                                (int)(nDeltaConf * (pCompOut.m_dStd_cm - DRTH0) / DRTH0) - 1;
                    else
                        nConf = nConf +
                                nDeltaConf;
                }
                if (nOut == 0)
                    System.Diagnostics.Trace.WriteLine(string.Format(" std(ExtraIN) = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStd_cm, 1e6 * DRTH0, 1e6 * 2 * DRTH));

                if (pCompOut.m_dStdExtraOutside > DRTH)
                {
                    if (nConf <= mConfTH)
                        nConf--;
                    else
                        nConf = mConfTH;
                }

                if (nConf > mConfTH)
                {
                    if (pCompOut.m_dStdExtraOutside > DstdRTH)
                        nConf = nConf +
                                nDeltaConf -
                                (int)(nDeltaConf * (pCompOut.m_dStdExtraOutside - DstdRTH) / DstdRTH) - 1;
                    else
                        nConf = nConf +
                                nDeltaConf;
                }
                if (nOut == 0)
                    System.Diagnostics.Trace.WriteLine(string.Format("std(ExtraOUT)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStdExtraOutside, 1e6 * DstdRTH, 1e6 * DRTH));

                // The FBB elevation and FBB IB checks run only in mode 2, not in mode 3.
                if (nFCQC == 2)
                {
                    if (pCompOut.m_dStdElFBB_fb > 2 * R2D * DANTH)
                    {
                        if (nConf <= mConfTH)
                            nConf--;
                        else
                            nConf = mConfTH;
                    }

                    if (nConf > mConfTH)
                    {
                        if (pCompOut.m_dStdElFBB_fb > R2D * DstdAngleTH)
                            nConf = nConf +
                                    nDeltaConf -
                                    (int)(nDeltaConf * (pCompOut.m_dStdElFBB_fb - R2D * DstdAngleTH) / (R2D * DstdAngleTH)) - 1;
                        else
                            nConf = nConf +
                                    nDeltaConf;
                    }
                    if (nOut == 0)
                        System.Diagnostics.Trace.WriteLine(string.Format(" FBB FSBS: std(El)  = {0:R}; LTH = {1:R}; UTH = {2:R} (mdeg)", 1000 * pCompOut.m_dStdElFBB_fb, 1000 * R2D * DstdAngleTH, 2000 * R2D * DANTH));

                    if (pCompOut.m_dStdFBBIB > 2 * DRTH)
                    {
                        if (nConf <= mConfTH)
                            nConf--;
                        else
                            nConf = mConfTH;
                    }

                    if (nConf > mConfTH)
                    {
                        if (pCompOut.m_dStdFBBIB > DRTH0)
                            nConf = nConf +
                                    nDeltaConf -
                                    (int)(nDeltaConf * (pCompOut.m_dStdFBBIB - DRTH0) / DRTH0) - 1;
                        else
                            nConf = nConf +
                                    nDeltaConf;
                    }

                    if (nOut == 0)
                        System.Diagnostics.Trace.WriteLine(string.Format(" std(FBB IB)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6 * pCompOut.m_dStdFBBIB, 1e6 * DRTH0, 1e6 * 2 * DRTH));
                }
            }

            // The score is written to CompOut once, after every enabled check, replacing any
            // earlier m_nConf.
            pCompOut.m_nConf = nConf;
            if (nOut == 0)
                System.Diagnostics.Trace.WriteLine(string.Format(" CONFIDENCE = {0}", pCompOut.m_nConf));

            return;
        }



        /// <summary>
        /// Gauss solver
        /// </summary>
        /// <param name="a">matrix</param>
        /// <param name="b">vector</param>
        /// <param name="x">vector</param>
        static public void SysLinEq(double[,] a, double[] b, double[] x)
        {
            int i, j, k;
            // nDim comes from x.Length. a and b are overwritten. Equation j reads sum over i of
            // a[i,j]*x[i] = b[j]: the first index picks the unknown and the second picks the
            // equation.
            int nDim = x.Length;
            // reduced
            for (k = nDim - 1; k > 0; k--)
            {
                // Elimination runs backwards. For k from last down to 1, it subtracts
                // a[k,j]/a[k,k] times equation k from each earlier equation j, removing unknown k.
                // Afterwards equation j holds only unknowns 0..j. There is no row exchange, so
                // every a[k,k] reached must be nonzero; because the arithmetic is double, a zero
                // gives infinity or NaN rather than an exception.
                for (j = 0; j < k; j++)
                {
                    b[j] = b[j] - a[k, j] * b[k] / a[k, k];
                    for (i = 0; i < k; i++)
                    {
                        a[i, j] = a[i, j] - a[k, j] * a[i, k] / a[k, k];
                    }
                }
            }
            // Forward substitution over the lower-triangular system. Example: 2x0+x1=5 and
            // x0+3x1=10. Elimination gives b0 = 5-10/3 = 5/3 and a[0,0] = 2-1/3 = 5/3, so x0 = 1
            // and x1 = (10-1)/3 = 3.
            x[0] = b[0] / a[0, 0];
            for (j = 1; j <= nDim - 1; j++)
            {
                double temp = 0.0; ;
                for (i = 0; i < j; i++)
                {
                    temp += x[i] * a[i, j];
                }
                x[j] = (b[j] - temp) / a[j, j];
            }
        }


        /// <summary>
        /// standard deviation of interball distances
        /// </summary>
        /// <param name="pVecIn">measurements</param>
        /// <param name="nCountViews">number of views</param>
        /// <param name="bFrontSite">flag site</param>
        /// <param name="pCompOut">comparison results</param>
        /// <param name="nFlagUpdate"> 0:  comparison, nominal; 1:  confirmation, results in global parameters m_dStdInside_f_out</param>
        /// <returns>return code</returns>
        int StdInterball(ICalDriveFileMeasurement[] pVecIn, int nCountViews, bool bFrontSite, CompOut pCompOut, int nFlagUpdate)
        {
            int nCountPoints = pVecIn.Length;
            int retValue = 0;
            int nTotalInterball = 0;
            int i, j, k;
            // n is the number of entries per view block, with the remainder dropped. Example: 40
            // points and 4 views give n = 10 and ball offsets 1..9.
            int n = nCountPoints / nCountViews;
            // In comparison mode the cutoff of -50 admits practically every entry; in confirmation
            // mode (nFlagUpdate > 0) only confidence above 80 counts.
            int Conf_th = -50;
            int nTotalIn = 0;
            double mean = 0.0;
            double std, dArrayMean;
            // Interball holds one distance per view block. k advances once per accepted DriveFile
            // entry, so there must be no more such entries than nCountViews.
            double[] Interball = new double[nCountViews];
            if (nFlagUpdate > 0)
                Conf_th = 80;

            // Offsets i and j are positions inside a view block. Offset 0 is skipped. The type and
            // site of each offset are read from the first block only and applied to every block.
            for (i = 1; i < n; i++)
            {
                for (j = i + 1; j < n; j++)
                {
                    if (((pVecIn[i].TargetType == TargetType.SphereInside)) &&
                        (pVecIn[i].FrontSite == bFrontSite) &&
                        ((pVecIn[j].TargetType == TargetType.SphereInside)) &&
                        (pVecIn[j].FrontSite == bFrontSite)
                        )
                    {
                        k = 0;
                        for (int m = 0; m < nCountPoints; m++)
                        {
                            // Each DriveFile entry marks the start m of a block. The two balls are
                            // taken at m+i and m+j of that block, and both must pass the
                            // confidence cutoff.
                            if ((pVecIn[m].TargetType == TargetType.DriveFile) &&
                                (pVecIn[m + i].Confidence > Conf_th) &&
                                (pVecIn[m + j].Confidence > Conf_th))
                            {
                                Interball[k] = pVecIn[m + i].Point.Distance(pVecIn[m + j].Point);
                                k++;
                            }
                        }

                        // At least three blocks with both balls valid are needed. The sample std
                        // of this pair's distances across views is added to mean; MeanStdArray's
                        // mean and return code go unused.
                        if (k > 2)
                        {
                            MeanStdArray(Interball, k, out dArrayMean, out std, out int nStatRetVal);
                            nTotalInterball++;
                            mean += std;
                        }
                    }
                }
            }
            // mean ends up as the average over offset pairs of each pair's std. Example: two pairs
            // with stds 2e-6 and 4e-6 give 3e-6.
            if (nTotalInterball > 0)
            {
                // nTotalIn counts the inside-sphere entries of the chosen site above the cutoff
                // across the whole array, not per pair.
                for (int m = 0; m < nCountPoints; m++)
                {
                    if ((pVecIn[m].TargetType == TargetType.SphereInside) &&
                        (pVecIn[m].FrontSite == bFrontSite) &&
                        (pVecIn[m].Confidence > Conf_th))
                    {
                        nTotalIn++;
                    }
                }
                mean = mean / nTotalInterball;
                // The site flag and the update flag together choose which of the four std/count
                // field pairs receives the result.
                if (bFrontSite && (nFlagUpdate == 0))
                {
                    pCompOut.m_dStdInside_f = mean;
                    pCompOut.m_n_f = nTotalIn;
                }
                if (!bFrontSite && (nFlagUpdate == 0))
                {
                    pCompOut.m_dStdInside_b = mean;
                    pCompOut.m_n_b = nTotalIn;
                }

                if (bFrontSite && (nFlagUpdate > 0))
                {
                    pCompOut.m_dStdInside_f_out = mean;
                    pCompOut.m_n_f_out = nTotalIn;
                }
                if (!bFrontSite && (nFlagUpdate > 0))
                {
                    pCompOut.m_dStdInside_b_out = mean;
                    pCompOut.m_n_b_out = nTotalIn;
                }
            }
            else
                retValue = 29;

            // Returns 0 after storing, or 29 with CompOut untouched when no offset pair had more
            // than two usable views.
            return retValue;
        }




        /// <summary>
        /// Computes the mean, the sample standard deviation (dividing by nCount-1) and, in pnOut,
        /// the index farthest from the mean. Example: [1,2,6] gives mean 3, deviations 2, 1 and 3,
        /// squares summing to 14, 14/2 = 7, std about 2.6458, and pnOut 2. If nCount &lt; 1, it
        /// returns 1 with all outputs zero.
        /// </summary>
        private int MeanStdArray(double[] pdArray, int nCount, out double pdArrayMean, out double pdArrayStd, out int pnOut)
        {
            pdArrayMean = pdArrayStd = 0.0;
            pnOut = 0;
            double dSumX = 0;
            double b = 0;


            if (nCount < 1)
            {
                return 1;
            }

            for (int i = 0; i < nCount; i++)
            {
                dSumX += pdArray[i];
            }

            dSumX /= (double)nCount;
            double dVal;
            // Starting dMax at -1000 makes element 0 the first candidate; the strict > keeps the
            // earliest index on ties.
            double dMax = -1000;
            for (int i = 0; i < nCount; i++)
            {
                dVal = Math.Abs(dSumX - pdArray[i]);
                b += (dVal * dVal);

                if (dVal > dMax)
                {
                    dMax = dVal;
                    pnOut = i;
                }
            }

            b = Math.Sqrt(Math.Abs(b / (double)(nCount - 1)));
            pdArrayMean = dSumX;
            pdArrayStd = b;

            return 0;
        }


        /// <summary>
        /// calculates the angle between 2 vectors
        /// </summary>
        /// <param name="Vec1">first measurement</param>
        /// <param name="Vec2">second measurement</param>
        /// <returns>the angle in radians</returns>
        private static double InterVectorAngle(ICalDriveFileMeasurement Vec1, ICalDriveFileMeasurement Vec2)
        {
            // The cosine is the dot product of the two Points divided by the product of their
            // Range values, so it is correct only if Range equals each Point's length. Clamping to
            // [-1,1] stops rounding from making Acos return NaN. The result lies in 0..π.
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0,
                (((Vec1.Point.X * Vec2.Point.X) +
                  (Vec1.Point.Y * Vec2.Point.Y) +
                  (Vec1.Point.Z * Vec2.Point.Z)
                ) / (Vec1.Range * Vec2.Range)))));
        }



        /// <summary>
        /// calculates average vector array
        /// </summary>
        /// <param name="pVec_av">averaged array</param>
        /// <param name="pVec">input array</param>
        /// <param name="nCountBalls">ball count</param>
        /// <param name="nCountMeas">total count</param>
        /// <param name="d_stdBP">std for each ball</param>
        /// <returns>count of balls without valid measurements</returns>
        private int AverageVectorArray(ICalDriveFileMeasurement[] pVec_av, ICalDriveFileMeasurement[] pVec, int nCountBalls, int nCountMeas, double[] d_stdBP)
        {
            int retValue = 0;
            int i, j;
            int nCount = 0;

            // pVec is ordered repeat by repeat: ball i of repeat j sits at i + j*nCountBalls.
            // Example: with 5 balls, ball 3 of repeat 2 is at index 13.
            for (i = 0; i < nCountBalls; i++)
            {
                // Each average starts as a measurement built from repeat 0's entry. Range, Az, El
                // and Temperature are zeroed for summing, and Confidence 99 marks the average as
                // usable.
                pVec_av[i] = new CalDriveFileMeasurement(pVec[i]);
                pVec_av[i].Range = 0.0;
                pVec_av[i].Az = 0.0;
                pVec_av[i].El = 0.0;
                pVec_av[i].Confidence = 99.0;
                pVec_av[i].Temperature = 0.0;
                nCount = 0;

                for (j = 0; j < nCountMeas; j++)
                {
                    int I = i + j * nCountBalls;

                    // The test is strictly greater than 50, so an entry set to exactly 50 is left
                    // out; RefineVectorArray relies on this to drop outliers.
                    if (pVec[I].Confidence > 50.0)
                    {
                        pVec_av[i].Range += pVec[I].Range;
                        pVec_av[i].Az += pVec[I].Az;
                        pVec_av[i].El += pVec[I].El;
                        pVec_av[i].Temperature += pVec[I].Temperature;
                        nCount++;
                    }
                }

                // If a ball has no usable repeats, its averages stay at zero, its Confidence
                // becomes 1 so the second pass skips it, and it adds to the return count.
                if (nCount > 0)
                {
                    pVec_av[i].Range /= nCount;
                    pVec_av[i].Az /= nCount;
                    pVec_av[i].El /= nCount;
                    pVec_av[i].Temperature /= nCount;
                }
                else
                {
                    retValue++;
                    pVec_av[i].Confidence = 1.0;
                }

            }
            // The second pass rebuilds Point from AER for each usable average and for each usable
            // input entry, so the input Points are overwritten too.
            for (i = 0; i < nCountBalls; i++)
            {
                d_stdBP[i] = 0.0;
                if (pVec_av[i].Confidence > 50.0)
                {
                    pVec_av[i].Point = pVec_av[i].AER.ToAsiPoint3D();
                    nCount = 0;

                    for (j = 0; j < nCountMeas; j++)
                    {
                        int I = i + j * nCountBalls;

                        if (pVec[I].Confidence > 50.0)
                        {
                            nCount++;
                            pVec[I].Point = pVec[I].AER.ToAsiPoint3D();
                            double dc1 = pVec_av[i].X - pVec[I].X;
                            double dc2 = pVec_av[i].Y - pVec[I].Y;
                            double dc3 = pVec_av[i].Z - pVec[I].Z;
                            d_stdBP[i] += ((dc1 * dc1) + (dc2 * dc2) + (dc3 * dc3));
                        }
                    }
                }
                // d_stdBP is the RMS 3D distance of the usable repeats from their average,
                // dividing by count-1. Example: distances 1e-6, 2e-6 and 2e-6 give squares summing
                // to 9e-12, 9e-12/2 = 4.5e-12, and a result of about 2.12e-6.
                d_stdBP[i] = Math.Sqrt(d_stdBP[i] / (nCount - 1));
            }
            return retValue;
        }


        /// <summary>
        /// refines vector array
        /// </summary>
        /// <param name="pVec_av">averaged array</param>
        /// <param name="pVec">input array</param>
        /// <param name="nCountBalls">ball count</param>
        /// <param name="nCountMeas">total count</param>
        /// <param name="d_stdBP">std for each ball</param>
        /// <returns>number of balls averaged again</returns>
        private int RefineVectorArray(ICalDriveFileMeasurement[] pVec_av, ICalDriveFileMeasurement[] pVec, int nCountBalls, int nCountMeas, double[] d_stdBP)
        {
            int i, j;
            int nOut = 0;
            int nAverageAgain = 0;
            int nIndex = 0;
            double dTDSQ, dmax;

            for (i = 0; i < nCountBalls; i++)
            {
                // Only balls whose spread exceeds 6.35e-06 (the same value as DstdRTH in
                // FinalValidate) are refined, and each call removes at most one repeat per ball.
                if (d_stdBP[i] > 6.35e-06)
                {
                    dmax = -100.0;
                    for (j = 0; j < nCountMeas; j++)
                    {
                        nIndex = i + j * nCountBalls;
                        if (pVec[nIndex].Confidence > 50.0)
                        {
                            dTDSQ = pVec[nIndex].Point.Distance(pVec_av[i].Point);

                            if (dTDSQ > dmax)
                            {
                                dmax = dTDSQ;
                                nOut = nIndex;
                            }
                        }
                    }
                    // The farthest usable repeat gets Confidence 50, which fails the strict > 50
                    // test, so the next averaging leaves it out.
                    pVec[nOut].Confidence = 50.0;
                    nAverageAgain++;
                }
            }
            // A single re-averaging recomputes every ball's average and d_stdBP. A caller can call
            // again to peel off further outliers while the return value stays above 0.
            if (nAverageAgain > 0)
                AverageVectorArray(pVec_av, pVec, nCountBalls, nCountMeas, d_stdBP);

            return nAverageAgain;
        }







        /// <summary>
        /// selects the outside ball pair with the smallest angular separation
        /// </summary>
        /// <param name="pVecNom">input array</param>
        /// <param name="pParms">transformation parameters</param>
        /// <param name="pCompOut">comparison results</param>
        /// <returns>0 if a pair was selected, 1 if only close pairs were found, else 2</returns>
        public static int EvaluateOutside(ICalDriveFileMeasurement[] pVecNom, AsiABGTransformationMatrix pParms, CompOut pCompOut)
        {
            int nCountPoints = pVecNom.Length;
            int i, j;
            int retValue = 2;
            double dd;
            double dd2 = 10000.0;

            // Without pParms each copy keeps its own Point and AER. With pParms, Point is PointNom
            // transformed by the matrix, and AER is recomputed from that Point so the angle and
            // spread tests agree.
            ICalDriveFileMeasurement[] pVecSBE = new CalDriveFileMeasurement[nCountPoints];
            for (i = 0; i < nCountPoints; i++)
            {
                pVecSBE[i] = new CalDriveFileMeasurement(pVecNom[i]);
                if (pParms != null)
                {
                    pVecSBE[i].Point = pParms.Multiply(pVecNom[i].PointNom);
                    pVecSBE[i].AER = AzElRange.FromPoint(pVecSBE[i].Point);
                }
            }

            // Every unordered pair of non-DriveFile entries is examined once, so the work grows
            // with the square of the count.
            for (i = 0; i < nCountPoints; i++)
            {
                for (j = i + 1; j < nCountPoints; j++)
                {
                    if ((pVecSBE[i].TargetType != TargetType.DriveFile) &&
                        (pVecSBE[j].TargetType != TargetType.DriveFile))
                    {
                        dd = InterVectorAngle(pVecSBE[i], pVecSBE[j]);
                        double spread = pVecSBE[i].Point.Distance(pVecSBE[j].Point);

                        // retValue is 2 until some pair's angle is below DANOUTH, then 1. It
                        // becomes 0 once such a pair also spreads wider than DROUTH, and a later 1
                        // cannot undo that 0. Among pairs passing both tests, the smallest angle
                        // wins, and the strict < keeps the first pair on ties.
                        if (Math.Abs(dd) < DANOUTH)
                        {
                            if (retValue != 0)
                                retValue = 1;

                            if (spread > DROUTH)
                            {
                                if (Math.Abs(dd) < dd2)
                                {
                                    retValue = 0;
                                    dd2 = Math.Abs(dd);
                                    pCompOut.m_n1_d2 = i;
                                    pCompOut.m_n2_d2 = j;
                                }
                            }
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// selects the extra outside ball pair
        /// </summary>
        /// <param name="pVecNom">input array</param>
        /// <param name="pParms">transformation parameters</param>
        /// <param name="pCompOut">comparison results</param>
        /// <param name="nFlagEFC_FFC">pair selection mode flag</param>
        /// <returns>0 if a suitable pair was selected, else non zero</returns>
        public static int EvaluateExtraOutside (ICalDriveFileMeasurement[] pVecNom, AsiABGTransformationMatrix pParms,
            CompOut pCompOut, int nFlagEFC_FFC)
        {
            int nCountPoints = pVecNom.Length;
            int i, j;
            int retValue = 202;
            double dd;
            double dd2 = 10000.0;
            double dd2cm, daz1, daz2, daz;


            ICalDriveFileMeasurement[] pVecSBE = new CalDriveFileMeasurement[nCountPoints];
            for (i = 0; i < nCountPoints; i++)
            {
                pVecSBE[i] = new CalDriveFileMeasurement(pVecNom[i]);
                if (pParms != null)
                {
                    pVecSBE[i].Point = pParms.Multiply(pVecNom[i].PointNom);
                    pVecSBE[i].AER = AzElRange.FromPoint(pVecSBE[i].Point);
                }
            }

            // m_n1_d2 and m_n2_d2 must already hold valid indices, for example from
            // EvaluateOutside or SelectPair_d2cm; daz is the mean azimuth of that pair.
            daz = 0.5 * (pVecSBE[pCompOut.m_n1_d2].Az + pVecSBE[pCompOut.m_n2_d2].Az);
            for (i = 0; i < nCountPoints; i++)
            {
                for (j = i + 1; j < nCountPoints; j++)
                {
                    // Candidate pairs may not share either index with the stored pair.
                    if ((pVecSBE[i].TargetType != TargetType.DriveFile) &&
                        (pVecSBE[j].TargetType != TargetType.DriveFile) &&
                        (i != pCompOut.m_n1_d2) && (i != pCompOut.m_n2_d2) &&
                        (j != pCompOut.m_n1_d2) && (j != pCompOut.m_n2_d2))
                    {
                        daz1 = Math.Abs(pVecSBE[i].Az - daz);
                        daz2 = Math.Abs(pVecSBE[j].Az - daz);
                        dd2cm = pVecSBE[i].Point.Distance(pVecSBE[j].Point);

                        // Both azimuths must lie within 0.17455 of daz, in the units of Az, and
                        // the two Points must be more than 3.0 apart.
                        if ((daz1 < 0.17455) && (daz2 < 0.17455) && (dd2cm > 3.0))
                        {
                            // With flag 0, dd is the mean elevation. With flag 1, dd is half the
                            // elevation difference, made non-positive. Example: elevations 0.5 and
                            // 0.1 give 0.2, which is flipped to -0.2, so the pair with the largest
                            // difference scores lowest.
                            dd = 0.5 * (pVecSBE[i].El + (1 - 2 * nFlagEFC_FFC) * pVecSBE[j].El);
                            if ((nFlagEFC_FFC == 1) && (dd > 0.0))
                                dd = -1.0 * dd;

                            // The smallest dd wins. dd2 starts at 10000, so the first qualifying
                            // pair is always taken.
                            if (dd < dd2)
                            {
                                retValue = 1;
                                dd2 = dd;
                                pCompOut.m_n1_cm = i;
                                pCompOut.m_n2_cm = j;
                            }
                        }
                    }
                }
            }

            // Returns 202 if no pair qualified, 1 if a pair was stored but its dd is not below
            // -DANOUTH, and 0 if it is.
            if (dd2 < -DANOUTH)
            {
                retValue = 0;
            }
            return retValue;
        }
        public int SelectPair_d2cm(ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVecIn, CompOut pCompOut, bool bExtra)
        {
            AsiStat pStatOut = new AsiStat();
            // pVecOut is read in consecutive pairs (0,1), (2,3) and so on. Their mean length d is
            // the target for the search below, and their std goes to the outside or extra-outside
            // field depending on bExtra.
            for (int i = 0; i < pVecOut.Length; i += 2)
            {
                pStatOut.AddValue(pVecOut[i].Point.Distance(pVecOut[i + 1].Point));
            }
            double d = pStatOut.Mean;
            if (!bExtra)
                pCompOut.m_dStdOutside = pStatOut.StandardDeviation;
            else
                pCompOut.m_dStdExtraOutside = pStatOut.StandardDeviation;
            // da1TH = 3.5π/3, about 3.665, and da2TH = 2.5π/3, about 2.618. A candidate's absolute
            // azimuth difference must fall strictly between them.
            double da1TH = 3.5 * Math.PI * 60.0 / 180.0;
            double da2TH = 2.5 * Math.PI * 60.0 / 180.0;
            double dTH = 0.004; // lengths matching criterion

            int nCount = 0;
            int n2 = 0, n3 = 0;

            // Only indices 1 through Length/2 are searched. Example: a length of 20 covers indices
            // 1..10.
            for (int i = 1; i < pVecIn.Length / 2 + 1; i++) // do not count 1st view
            {
                for (int j = i + 1; j < pVecIn.Length / 2 + 1; j++)
                {
                    double dd2 = pVecIn[i].Point.Distance(pVecIn[j].Point);
                    double daz = Math.Abs(pVecIn[i].Az - pVecIn[j].Az);

                    // A pair qualifies when its distance is within 0.004 of d and its azimuth
                    // difference is in range. n2 and n3 keep the last qualifying pair.
                    if ((Math.Abs(dd2 - d) < dTH) && (daz < da1TH) && (daz > da2TH))
                    {
                        n2 = i; n3 = j;
                        nCount++;
                    }
                }
            }

            // Returns -1 for no match, 0 for exactly one, and the excess count for several.
            // Indices are stored only when the match is unique.
            int retValue = nCount - 1;

            if (retValue == 0)
            {
                //1 pair found
                if (!bExtra)
                {
                    pCompOut.m_n1_d2 = n2;
                    pCompOut.m_n2_d2 = n3;
                }
                else
                {
                    pCompOut.m_n1_cm = n2;
                    pCompOut.m_n2_cm = n3;
                }

            }
            return retValue;
        }

        /// <summary>
        /// Uses the pair at m_n1_d2/m_n2_d2. Returns 5 when the modelled value m_dDd2_model exceeds
        /// DRTH, otherwise 0; the model is stored either way.
        /// </summary>
        private int EvaluateInside(ICalDriveFileMeasurement[] pVecNom, AsiABGTransformationMatrix pParms, CompOut pCompOut)
        {
            int retValue = 0;

            int i;
            double[] m_dvf = new double[2];
            double[] m_dvf1 = new double[2];
            double[] m_dvf2 = new double[2];
            double szf1, snf1, cst, sr, cr;
            ICalDriveFileMeasurement[] pVecSBE = new CalDriveFileMeasurement[2];
            pVecSBE[0] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n1_d2]);
            pVecSBE[1] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n2_d2]);
            if (pParms != null)
            {
                pVecSBE[0].Point = pParms.Multiply(pVecNom[pCompOut.m_n1_d2].PointNom);
                pVecSBE[0].AER = AzElRange.FromPoint(pVecSBE[0].Point);
                pVecSBE[1].Point = pParms.Multiply(pVecNom[pCompOut.m_n2_d2].PointNom);
                pVecSBE[1].AER = AzElRange.FromPoint(pVecSBE[1].Point);
            }
            for (i = 0; i < 2; i++)
            {
                // Per point, terms are built from half the elevation offset against PIo4 and from
                // the sine and cosine of Az, then combined below with the coordinate differences.
                snf1 = Math.Sin(PIo4 - pVecSBE[i].El / 2.0);
                szf1 = Math.Cos(PIo4 - pVecSBE[i].El / 2.0);

                cst = Math.Sin(pVecSBE[i].El);
                sr = Math.Sin(pVecSBE[i].Az);
                cr = Math.Cos(pVecSBE[i].Az);

                m_dvf[i] = -2.0 * szf1 * (1.0 - snf1) * sr;
                m_dvf1[i] = -cst - 2.0 * snf1;
                m_dvf2[i] = 2.0 * szf1 * (1.0 - snf1) * cr;
            }
            // dFb pairs the X difference with m_dvf, the Y difference with m_dvf1 and the Z
            // difference with m_dvf2.
            double dFb = 2.0 * (pVecSBE[0].X - pVecSBE[1].X) * (m_dvf[0] - m_dvf[1]) + 2.0 * (pVecSBE[0].Y - pVecSBE[1].Y) * (m_dvf1[0] - m_dvf1[1]) + 2.0 * (pVecSBE[0].Z - pVecSBE[1].Z) * (m_dvf2[0] - m_dvf2[1]);
            double ddd2 = pVecSBE[0].Point.Distance(pVecSBE[1].Point);
            // The model is |distance*DRTH/dFb|, so a smaller dFb gives a larger model value.
            // Example: distance 2 and dFb -4 give 0.5*DRTH, which is not above DRTH, so the result
            // is 0.
            pCompOut.m_dDd2_model = Math.Abs(ddd2 * DRTH / dFb);
            if (pCompOut.m_dDd2_model > DRTH)
            {
                retValue = 5;
            }
            return retValue;
        }


        /// <summary>
        /// Only the first nCount entries are used. Returns 6 if no pair qualifies, 7 if a pair is
        /// stored but its model is not below DRTH, and 0 otherwise.
        /// </summary>
        public int Evaluate_x0y0(ICalDriveFileMeasurement[] pVecNom, int nCount, AsiABGTransformationMatrix pParms, CompOut pCompOut)
        {
            int i, j;
            int retValue = 6;
            double dd;
            double dddd3 = -100.0;
            double[] m_dvfx13 = new double[2];
            double[] m_dvfx23 = new double[2];
            double[] m_dvfx33 = new double[2];
            double[] m_dvfy13 = new double[2];
            double[] m_dvfy23 = new double[2];
            double[] m_dvfy33 = new double[2];
            double cst, snt, snr, csr;
            double ddF1, ddF2;

            ICalDriveFileMeasurement[] pVecSBE = new CalDriveFileMeasurement[nCount];
            ICalDriveFileMeasurement[] pVecSBEt = new CalDriveFileMeasurement[2];

            for (i = 0; i < nCount; i++)
            {
                pVecSBE[i] = new CalDriveFileMeasurement(pVecNom[i]);
                if (pParms != null)
                {
                    pVecSBE[i].Point = pParms.Multiply(pVecNom[i].PointNom);
                    pVecSBE[i].AER = AzElRange.FromPoint(pVecSBE[i].Point);
                }
            }

            for (i = 0; i < nCount; i++)
            {
                for (j = i + 1; j < nCount; j++)
                {
                    if ((pVecSBE[i].TargetType != TargetType.DriveFile) &&
                        (pVecSBE[j].TargetType != TargetType.DriveFile))
                    {
                        // dd = |ΔRange*sin(ΔEl)| is never negative, so the starting value of -100
                        // lets the first pair within DANOUTH azimuth be taken. Larger dd then
                        // replaces it, and the first pair wins on ties.
                        dd = Math.Abs((pVecSBE[i].Range - pVecSBE[j].Range) * Math.Sin(pVecSBE[i].El - pVecSBE[j].El));
                        double daz = Math.Abs(pVecSBE[i].Az - pVecSBE[j].Az);

                        if ((daz < DANOUTH) && (dd > dddd3))
                        {

                            retValue = 7;
                            dddd3 = dd;
                            pCompOut.m_n1_x0y0 = i;
                            pCompOut.m_n2_x0y0 = j;
                        }
                    }
                }
            }

            if (retValue == 7)
            {

                // The two stored entries are rebuilt, and transformed again if pParms is given,
                // before the model is evaluated.
                pVecSBEt[0] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n1_x0y0]);
                pVecSBEt[1] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n2_x0y0]);
                if (pParms != null)
                {
                    pVecSBEt[0].Point = pParms.Multiply(pVecNom[pCompOut.m_n1_x0y0].PointNom);
                    pVecSBEt[0].AER = AzElRange.FromPoint(pVecSBEt[0].Point);
                    pVecSBEt[1].Point = pParms.Multiply(pVecNom[pCompOut.m_n2_x0y0].PointNom);
                    pVecSBEt[1].AER = AzElRange.FromPoint(pVecSBEt[1].Point);
                }
                for (i = 0; i < 2; i++)
                {
                    cst = Math.Cos(pVecSBEt[i].El);
                    snt = Math.Sin(pVecSBEt[i].El);

                    snr = Math.Sin(pVecSBEt[i].Az);
                    csr = Math.Cos(pVecSBEt[i].Az);

                    // From each point's elevation and azimuth sines and cosines, an x-set and a
                    // y-set of three terms are built.
                    m_dvfx13[i] = -snt * csr * csr + snr * snr;
                    m_dvfx23[i] = (snt + 1.0) * snr * csr;
                    m_dvfx33[i] = cst * csr;

                    m_dvfy13[i] = (snt + 1.0) * snr * csr;
                    m_dvfy23[i] = -snt * snr * snr + csr * csr;
                    m_dvfy33[i] = -cst * snr;
                }

                // Both sums pair the X difference with the *23 term, the Y difference with the *33
                // term and the Z difference with the *13 term.
                ddF1 = 2.0 * (pVecSBEt[0].X - pVecSBEt[1].X) * (m_dvfx23[0] - m_dvfx23[1]) + 2.0 * (pVecSBEt[0].Y - pVecSBEt[1].Y) * (m_dvfx33[0] - m_dvfx33[1]) + 2.0 * (pVecSBEt[0].Z - pVecSBEt[1].Z) * (m_dvfx13[0] - m_dvfx13[1]);
                ddF2 = 2.0 * (pVecSBEt[0].X - pVecSBEt[1].X) * (m_dvfy23[0] - m_dvfy23[1]) + 2.0 * (pVecSBEt[0].Y - pVecSBEt[1].Y) * (m_dvfy33[0] - m_dvfy33[1]) + 2.0 * (pVecSBEt[0].Z - pVecSBEt[1].Z) * (m_dvfy13[0] - m_dvfy13[1]);
                double ddd2 = pVecSBEt[0].Point.Distance(pVecSBEt[1].Point);
                // The model is 0.25*distance*DRTH/sqrt(F1²+F2²). Example: distance 0.5 with F1 = 3
                // and F2 = 4 gives 0.025*DRTH, which is below DRTH, so the result is 0.
                pCompOut.m_dDx0y0_model = (0.25 * ddd2 * DRTH / Math.Sqrt(ddF1 * ddF1 + ddF2 * ddF2));
                if (pCompOut.m_dDx0y0_model < DRTH)
                {
                    retValue = 0;
                }
            }

            return retValue;
        }
    }
}
