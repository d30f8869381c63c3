using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
    internal partial class CalCalc
    {
        /// <summary>
        /// With bUpdate true, front sights are paired with back sights into the output arrays. With
        /// bUpdate false, the existing arrays are used to cap input confidence at 50 where a pair
        /// was already excluded. Returns 1 when fewer than two SMR front sights are seen.
        /// </summary>
        int ClassifyFSBS(ICalDriveFileMeasurement[] pVec, ref ICalDriveFileMeasurement[] pVec_f, ref ICalDriveFileMeasurement[] pVec_b, bool bUpdate)
        {
            var vec_f = new List<ICalDriveFileMeasurement>();
            var vec_b = new List<ICalDriveFileMeasurement>();

            int nSize = pVec.Length;
            int i, k;
            int nCurFSBS = 0;
            int nPosind = 0;
            int bNf;
            // A back sight must lie within 1 degree in Az and El and 10 mm in range of its front
            // sight.
            double dAngleThres = D2R * 1.0; //  1.0 deg  error accounts for  elastic deformation and machining
            double dRangeThres = 0.01;    //  10 mm 


            if (bUpdate)
            {
                for (i = 0; i < nSize; i++)
                {
                    if (pVec[i].FrontSite && pVec[i].TargetType == TargetType.SMR)
                    {
                        bNf = 0;
                        vec_f.Add(new CalDriveFileMeasurement(pVec[i]));
                        for (k = nPosind; k < nSize; k++)
                        {
                            if (Math.Abs(pVec[i].Range - pVec[k].Range) < dRangeThres && Math.Abs(pVec[i].Az - pVec[k].Az) < dAngleThres &&
                                Math.Abs(pVec[i].El - pVec[k].El) < dAngleThres && pVec[k].TargetType == TargetType.SMR && pVec[k].FrontSite == false)
                            { // back site measurement
                                vec_b.Add(new CalDriveFileMeasurement(pVec[k]));
                                // The back-sight search starts after the last match, so each back
                                // sight pairs at most once and the pairs keep file order.
                                nPosind = k + 1;
                                bNf = 1;
                                break;
                            }

                        }
                        if (bNf == 0)
                        {//no back sites
                            // An unmatched front sight is copied into the back list so both arrays
                            // stay index-aligned. Confidence 18 keeps it below the >50 filter used
                            // in the fit.
                            vec_b.Add(new CalDriveFileMeasurement(pVec[i]));
                            vec_b[nCurFSBS].Confidence = 18.0;
                            vec_f[nCurFSBS].Confidence = 18.0;
                            pVec[i].Confidence = 18.0;

                        }
                        nCurFSBS++;
                    }
                }
                pVec_f = vec_f.ToArray();
                pVec_b = vec_b.ToArray();
            }
            if (!bUpdate)
            {
                int nNoOfClassified = 0;
                // This counts the run of front sights at the start of the list. The count is
                // used as the index offset from a front sight to its back sight.
                for (i = 0; i < nSize; i++)
                { //nNoOfClassified is the number of points which is not used
                    if (pVec[i].TargetType == TargetType.NULL || pVec[i].FrontSite == false)
                        break;
                    nNoOfClassified++;
                }
                for (i = 0; i < nSize; i++)
                {
                    if (pVec[i].TargetType == TargetType.SMR && pVec[i].FrontSite == true)
                    {
                        // When a pair was excluded earlier, the matching input points are held at
                        // 50 so later fits keep skipping them.
                        if (pVec_f[nCurFSBS].Confidence <= 50.0 && pVec[i].Confidence > 50.0)
                            pVec[i].Confidence = 50.0;//classified points must be used in calibration

                        if (pVec_b[nCurFSBS].Confidence <= 50.0 && pVec[i + nNoOfClassified].Confidence > 50.0)
                            pVec[i + nNoOfClassified].Confidence = 50.0;
                        nCurFSBS++;
                    }
                }

            }
            if (nCurFSBS < 2)
                return 1;//not enough FSBS found
            return 0;
        }

        int CalculateFBBFSBS(ICalDriveFileMeasurement[] pVec_f, ICalDriveFileMeasurement[] pVec_b, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
        {
            var iNoOfFSBS = pVec_f.Length;
            int i;
            int iUsedFSBS = 0;
            // Return codes are 0 for done, 1 for a pair excluded and rerun wanted, 2 for
            // correction data needed, and 3 for too few pairs.
            int nMadeEL = 0; //this number doubles as the "error code" for no zero point detected in maximum reading error.
            var tmapper = piMap as TMapper;
            ICalDriveFileMeasurement f_calpoint, b_calpoint;
            double dSumRange = 0;
            double[] mapOrig = new double[] { tmapper.dD1, tmapper.dA_plus, tmapper.dB_plus, tmapper.dD_plus, tmapper.dA2 };

            // dD1 is zeroed before calibrating so the pairs show the raw range offset, not one
            // already corrected.
            tmapper.dD1 = 0;

            for (i = 0; i < iNoOfFSBS; i++)
            {
                if (pVec_f[i].Confidence > 50.0 && pVec_b[i].Confidence > 50.0)
                {
                    iUsedFSBS++;
                    f_calpoint = new CalDriveFileMeasurement(pVec_f[i]);
                    f_calpoint.Calibrate(tmapper);
                    b_calpoint = new CalDriveFileMeasurement(pVec_b[i]);
                    b_calpoint.Calibrate(tmapper);
                    // Each pair adds minus half the front-minus-back range difference, scaled by
                    // 1/cos(El). For example, front 10.002, back 10.000 and El 0 give -0.001; the
                    // mean of these becomes dD1.
                    dSumRange = dSumRange + -0.5 * (f_calpoint.Range - b_calpoint.Range) / Math.Cos(f_calpoint.El);

                }
            }

            // With fewer than 10 usable pairs this returns 3. dD1 is then restored, and the other
            // terms and dEl_ElS keep their incoming values.
            if (iUsedFSBS < 10)
            {
                nMadeEL = 3;
                tmapper.dD1 = mapOrig[0];
                return nMadeEL;

            }
            tmapper.dD1 = dSumRange / iUsedFSBS;

            // These terms are zeroed so the elevation fit sees data without them. dA2 and dEl_ElS
            // are saved here and restored at the end, while the three plus terms keep the fitted
            // values.
            tmapper.dA_plus = 0;
            tmapper.dB_plus = 0;
            tmapper.dD_plus = 0;


            var dSumEl2 = tmapper.dA2;
            tmapper.dA2 = 0;

            var dSavedElS = tmapper.dEl_ElS;
            tmapper.dEl_ElS = 0;


            // calculating cosine coefficients 

            double sum_cosEl = 0.0;
            double sum_cosEl2 = 0.0;
            double sum_cosEl3 = 0.0;
            double sum_cosEl4 = 0.0;

            double sum_cosEl_R = 0.0;
            double sum_cosEl2_R = 0.0;
            double sum_cosEl3_R = 0.0;
            double sum_cosEl4_R = 0.0;

            double sum_cosEl2_cosEl3 = 0.0;
            double sum_cosEl3_cosEl3 = 0.0;

            double dDiffAngle;

            double dCosEl, dCosEl2, dCosEl3;

            double[,] aMat = new double[4, 4];
            double[] aVec = new double[4];
            double[] Calculated_xVec = new double[4] { 0, 0, 0, 0 };

            for (i = 0; i < iNoOfFSBS; i++)
            {
                if (pVec_f[i].Confidence > 50.0 && pVec_b[i].Confidence > 50.0)
                {
                    f_calpoint = new CalDriveFileMeasurement(pVec_f[i]);
                    f_calpoint.Calibrate(tmapper);
                    b_calpoint = new CalDriveFileMeasurement(pVec_b[i]);
                    b_calpoint.Calibrate(tmapper);
                    // Despite the cos names, this holds El itself. The fit is diff = x0 + x1*El +
                    // x2*El^2 + x3*El^3.
                    dCosEl = f_calpoint.El;
                    dCosEl2 = dCosEl * dCosEl;
                    dCosEl3 = dCosEl * dCosEl2;
                    dDiffAngle = f_calpoint.El - b_calpoint.El;
                    sum_cosEl = sum_cosEl + dCosEl;
                    sum_cosEl2 = sum_cosEl2 + dCosEl2;
                    sum_cosEl3 = sum_cosEl3 + dCosEl3;
                    sum_cosEl4 = sum_cosEl4 + (dCosEl * dCosEl3);
                    sum_cosEl2_cosEl3 = sum_cosEl2_cosEl3 + (dCosEl2 * dCosEl3);
                    sum_cosEl3_cosEl3 = sum_cosEl3_cosEl3 + (dCosEl3 * dCosEl3);
                    sum_cosEl_R = sum_cosEl_R + dDiffAngle;
                    sum_cosEl2_R = sum_cosEl2_R + (dCosEl * dDiffAngle);
                    sum_cosEl3_R = sum_cosEl3_R + (dCosEl2 * dDiffAngle);
                    sum_cosEl4_R = sum_cosEl4_R + (dCosEl3 * dDiffAngle);
                }
            }

            // calculate array

            aMat[0, 0] = 1.0;
            // These are the least-squares normal equations, divided by the pair count. The matrix
            // is symmetric, so the lower rows reuse the upper entries.
            aMat[0, 1] = sum_cosEl / iUsedFSBS;
            aMat[0, 2] = sum_cosEl2 / iUsedFSBS;
            aMat[0, 3] = sum_cosEl3 / iUsedFSBS;
            aVec[0] = sum_cosEl_R / iUsedFSBS;

            aMat[1, 0] = aMat[0, 1];
            aMat[1, 1] = aMat[0, 2];
            aMat[1, 2] = aMat[0, 3];
            aMat[1, 3] = sum_cosEl4 / iUsedFSBS;
            aVec[1] = sum_cosEl2_R / iUsedFSBS;

            aMat[2, 0] = aMat[0, 2];
            aMat[2, 1] = aMat[1, 2];
            aMat[2, 2] = aMat[1, 3];
            aMat[2, 3] = sum_cosEl2_cosEl3 / iUsedFSBS;
            aVec[2] = sum_cosEl3_R / iUsedFSBS;

            aMat[3, 0] = aMat[0, 3];
            aMat[3, 1] = aMat[1, 3];
            aMat[3, 2] = aMat[2, 3];
            aMat[3, 3] = sum_cosEl3_cosEl3 / iUsedFSBS;
            aVec[3] = sum_cosEl4_R / iUsedFSBS;

            // solve aMat*xVec=aVec


            SysLinEq(aMat, aVec, Calculated_xVec);
            // Only dA2 is converted to degrees. The other three stay in the solver's units.
            tmapper.dA2 = R2D * Calculated_xVec[0] / 4; //dividing by four based on the difference being twice of e
            tmapper.dB_plus = Calculated_xVec[1] / 2; //dividing by two based on the difference being twice of cos2e
            tmapper.dA_plus = Calculated_xVec[2] / 2;
            tmapper.dD_plus = Calculated_xVec[3] / 2;

            //end solution for ELS Max Reading Errors

            double dMaxReadingErr = -100.0;
            double sumRange_diff = 0.0;
            double sumAz_diff = 0.0;
            double sumEl_diff = 0.0;
            double dRange_diff, dAz_diff, dEl_diff;
            var jDMaxIndex = 0;

            var dNoOfUsedFSBS = 0;

            for (i = 0; i < iNoOfFSBS; i++)
            {
                if (pVec_f[i].Confidence > 50.0 && pVec_b[i].Confidence > 50.0)
                {
                    dNoOfUsedFSBS++;
                    f_calpoint = new CalDriveFileMeasurement(pVec_f[i]);
                    f_calpoint.Calibrate(tmapper);
                    b_calpoint = new CalDriveFileMeasurement(pVec_b[i]);
                    b_calpoint.Calibrate(tmapper);


                    dRange_diff = f_calpoint.Range - b_calpoint.Range;
                    sumRange_diff += dRange_diff * dRange_diff;

                    dAz_diff = f_calpoint.Az - b_calpoint.Az;
                    sumAz_diff += dAz_diff * dAz_diff;

                    dEl_diff = f_calpoint.El - b_calpoint.El;
                    sumEl_diff += dEl_diff * dEl_diff;

                    f_calpoint.Point.Distance(b_calpoint.Point);

                    if (Math.Abs(dEl_diff) > dMaxReadingErr)
                    {
                        dMaxReadingErr = Math.Abs(dEl_diff); //used for cosinue higher order condition
                        jDMaxIndex = i;//for noting the X,Y,Z for printout to the user.
                    }


                }
            }

            // This is a sample spread with n-1. At least 10 pairs reach this point, so the divisor
            // is never zero.
            pCompOut.m_dStdRFBB_fb = Math.Sqrt(sumRange_diff / (dNoOfUsedFSBS - 1));
            pCompOut.m_dStdAzFBB_fb = R2D * Math.Sqrt(sumAz_diff / (dNoOfUsedFSBS - 1));
            pCompOut.m_dStdElFBB_fb = R2D * Math.Sqrt(sumEl_diff / (dNoOfUsedFSBS - 1));


            // On the first pass, the pair with the largest elevation difference is set to
            // confidence 50, which fails the >50 filter on the next run. Returning 1 signals that
            // a rerun is wanted.
            if (nFlagClassify == 0 && pCompOut.m_dStdElFBB_fb > R2D * DANTH / 2.0)
            {
                pVec_f[jDMaxIndex].Confidence = 50.0; //exclude the FSBS with the highest error to see if we get better Corr-Mapper results.
                pVec_b[jDMaxIndex].Confidence = 50.0;
                nMadeEL = 1;

            }

            //revert changes and decide if we are confident that we don't need Maped\Corr data
            mapOrig[1] = Math.Abs(mapOrig[1] - tmapper.dA_plus);
            mapOrig[2] = Math.Abs(mapOrig[2] - tmapper.dB_plus);
            mapOrig[3] = Math.Abs(mapOrig[3] - tmapper.dD_plus);

            var dTotalChange = Math.Sqrt(mapOrig[1] * mapOrig[1] + mapOrig[2] * mapOrig[2] + mapOrig[3] * mapOrig[3]);
            // Only slots 1 to 3 of mapOrig are compared. When the classified pass moves the plus
            // terms by a root-sum-square above 1.308E-7, this returns 2, meaning correction data
            // is needed.
            if (nFlagClassify != 0 && dTotalChange > 1.308E-7)
                nMadeEL = 2;

            tmapper.dA2 = dSumEl2;
            tmapper.dEl_ElS = dSavedElS;

            return nMadeEL;
        }

    }
}
