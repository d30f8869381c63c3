// The rest of CalCalc for generation 6: the classification routines, the FSBS/IB fits, the
// constants and TB_Transform/ResidualPoints are the same as in the generation-5 CalCalc
// (010_AlbeNexLRCore5 CalCalc.2/.3/.5/.7). The FFC/FBB minimisers are 010's CalCalc.Minimizers.cs,
// compiled into both assemblies (see the project file).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;


namespace AlbeNex.LR.Core6
{
    internal partial class CalCalc
    {
        /// The inner-ball set FullFullComp gets through nFBB_CK: FBB, FCK or none (IB FSBS only).
        enum CKType { eFBType = 0, eFCKType = 1, eIBFSBSType = 2 }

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
                // This counts the run of front sights that follows the first entry. The count is
                // used as the index offset from a front sight to its back sight.
                for (i = 1; i < nSize; i++)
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

            // With fewer than 10 usable pairs this returns 3. dD1 is then left at 0, and the other
            // terms and dEl_ElS keep their incoming values.
            if (iUsedFSBS < 10)
            {
                nMadeEL = 3;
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

                    ((GeomBase)f_calpoint.Point).Distance(b_calpoint.Point);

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


namespace AlbeNex.LR.Core6
{
    partial class CalCalc
    {
        // FCKIB = Fitted Constaints from KIB Values
        int CalculateFCKIB(ICalDriveFileMeasurement[] pVec, ITMapper piMap,
            int nCountBalls, int nCountViews, CompOut pCompOut, int nFlagClassify)
        {
            TMapper MapIn = piMap as TMapper;
            int k, h, p = 0, iRet = 0, nCountEq, nElm, nViewOffset1, nViewOffset2, iidxRemove = 0, iBall = 0;
            double[,] Ata = new double[3, 3];
            double[] A = new double[3], x = new double[3], DifPoints = new double[3];
            double dx, dy, dz;
            double sqelx2y2z2, SumResidual = 0, MaxResidual = -100;
            double dx1, dy1, dz1, dx2, dy2, dz2, dEl1, dEl2, dEl1Sq, dEl2Sq, dEl1Cu, dEl2Cu;

            ICalDriveFileMeasurement MeasurementC1, MeasurementC2;

            // One equation per ball pair per view. For example, 4 balls and 3 views give 4*3/2*3 =
            // 18 slots. Only the first nElm slots are filled.
            nCountEq = nCountBalls * (nCountBalls - 1) * nCountViews / 2;

            double[] dbZ = new double[nCountEq];
            double[] dbA = new double[nCountEq];
            double[] dSqKIBDif = new double[nCountEq];
            double[] dAlphaPrimDotZ = new double[nCountEq];
            double[] dsqvar = new double[nCountEq];
            double[] dResiduals = new double[nCountEq];
            double[] dsqelx2y2z2 = new double[nCountEq];
            double[] dKIB = new double[nCountBalls * (nCountBalls - 1) / 2];

            MapIn.dEl_ElC = 0.0;
            nElm = 0;
            for (k = 0; k < nCountBalls; k++)
            {
                // Reference distances come from the view m_nEndOnView, calibrated with the
                // coefficients still in place. They are stored in k<h pair order, which iBall
                // follows below.
                MeasurementC1 = new CalDriveFileMeasurement(pVec[nCountBalls * pCompOut.m_nEndOnView + k]);
                MeasurementC1.Calibrate(MapIn);

                for (h = k + 1; h < nCountBalls; h++)
                {
                    MeasurementC2 = new CalDriveFileMeasurement(pVec[nCountBalls * pCompOut.m_nEndOnView + h]);
                    MeasurementC2.Calibrate(MapIn);

                    dKIB[nElm++] = ((GeomBase)MeasurementC1.Point).Distance(MeasurementC2.Point);
                }
            }

            // Keep the current coefficients, then zero them. The measurements below are calibrated
            // without the correction, and the fitted values can later be compared with the old
            // ones.
            DifPoints[0] = MapIn.dA_minus;
            DifPoints[1] = MapIn.dB_minus;
            DifPoints[2] = MapIn.dD_minus;
            MapIn.dA_minus = 0.0;
            MapIn.dB_minus = 0.0;
            MapIn.dD_minus = 0.0;

            nElm = 0;
            for (k = 0; k < nCountBalls; k++)
                for (h = k + 1; h < nCountBalls; h++)
                {
                    for (p = 0; p < nCountViews; p++)
                    {
                        nViewOffset1 = k + p * nCountBalls;
                        nViewOffset2 = h + p * nCountBalls;

                        MeasurementC1 = new CalDriveFileMeasurement(pVec[nViewOffset1]);
                        MeasurementC1.Calibrate(MapIn);

                        MeasurementC2 = new CalDriveFileMeasurement(pVec[nViewOffset2]);
                        MeasurementC2.Calibrate(MapIn);

                        dz = MeasurementC1.Z - MeasurementC2.Z;
                        dx = MeasurementC1.X - MeasurementC2.X;
                        dy = MeasurementC1.Y - MeasurementC2.Y;

                        dEl1 = MeasurementC1.El;
                        dEl1Sq = dEl1 * dEl1;
                        dEl1Cu = dEl1 * dEl1Sq;

                        dEl2 = MeasurementC2.El;
                        dEl2Sq = dEl2 * dEl2;
                        dEl2Cu = dEl2 * dEl2Sq;

                        dx1 = -MeasurementC1.Range * Math.Cos(MeasurementC1.Az) * Math.Sin(MeasurementC1.El);
                        dx2 = -MeasurementC2.Range * Math.Cos(MeasurementC2.Az) * Math.Sin(MeasurementC2.El);
                        dy1 = MeasurementC1.Range * Math.Sin(MeasurementC1.Az) * Math.Sin(MeasurementC1.El);
                        dy2 = MeasurementC2.Range * Math.Sin(MeasurementC2.Az) * Math.Sin(MeasurementC2.El);
                        dz1 = MeasurementC1.Range * Math.Cos(MeasurementC1.El);
                        dz2 = MeasurementC2.Range * Math.Cos(MeasurementC2.El);


                        // A pair becomes an equation only if both confidences are above 50 and the
                        // elevations differ by more than 0.17455. The removal pass below repeats
                        // this test exactly, so the two loops count equations the same way.
                        // Setting confidence to 50 drops a pair from later runs, because the test
                        // is strict.
                        if ((pVec[nViewOffset1].Confidence > 50.0) && (pVec[nViewOffset2].Confidence > 50.0) &&
                                Math.Abs(pVec[nViewOffset1].El - pVec[nViewOffset2].El) > 0.17455)
                        {
                            dsqelx2y2z2[nElm] = dz * dz + dx * dx + dy * dy;

                            // Measured squared distance minus reference squared distance is the
                            // value the linear model explains.
                            dSqKIBDif[nElm] = dsqelx2y2z2[nElm] - dKIB[iBall] * dKIB[iBall];

                            // Each design column multiplies the point offsets by El, El² and El³
                            // respectively, one per coefficient.
                            dbZ[nElm] = 2.0 * dz * (dx1 * dEl1 - dx2 * dEl2) +
                                            2.0 * dx * (dy1 * dEl1 - dy2 * dEl2) +
                                            2.0 * dy * (dz1 * dEl1 - dz2 * dEl2);

                            dbA[nElm] = 2.0 * dz * (dx1 * dEl1Sq - dx2 * dEl2Sq) +
                                            2.0 * dx * (dy1 * dEl1Sq - dy2 * dEl2Sq) +
                                            2.0 * dy * (dz1 * dEl1Sq - dz2 * dEl2Sq);

                            dAlphaPrimDotZ[nElm] = 2.0 * dz * (dx1 * dEl1Cu - dx2 * dEl2Cu) +
                                                    2.0 * dx * (dy1 * dEl1Cu - dy2 * dEl2Cu) +
                                                    2.0 * dy * (dz1 * dEl1Cu - dz2 * dEl2Cu);

                            nElm++;
                        }
                    }
                    // iBall advances once per ball pair, not per view, so it indexes dKIB.
                    iBall++;
                }

            // Normal equations built from averaged products. The matrix is symmetric, so the lower
            // half is mirrored.
            Ata[0, 0] = AverageProduct(dbZ, dbZ, 0, nElm);
            Ata[0, 1] = AverageProduct(dbZ, dbA, 0, nElm);
            Ata[0, 2] = AverageProduct(dbZ, dAlphaPrimDotZ, 0, nElm);
            A[0] = AverageProduct(dbZ, dSqKIBDif, 0, nElm);
            Ata[1, 0] = Ata[0, 1];
            Ata[1, 1] = AverageProduct(dbA, dbA, 0, nElm);
            Ata[1, 2] = AverageProduct(dbA, dAlphaPrimDotZ, 0, nElm);
            A[1] = AverageProduct(dbA, dSqKIBDif, 0, nElm);

            Ata[2, 0] = Ata[0, 2];
            Ata[2, 1] = Ata[1, 2];
            Ata[2, 2] = AverageProduct(dAlphaPrimDotZ, dAlphaPrimDotZ, 0, nElm);
            A[2] = AverageProduct(dAlphaPrimDotZ, dSqKIBDif, 0, nElm);

            SysLinEq(Ata, A, x);
            // Note the mapping: x[0] goes to dB_minus (El term), x[1] to dA_minus (El² term), x[2]
            // to dD_minus (El³ term).
            MapIn.dA_minus = x[1];
            MapIn.dB_minus = x[0];
            MapIn.dD_minus = x[2];

            for (k = 0; k < nElm; k++)
            {
                // Uses the same coefficient-to-column pairing as the solve above.
                dsqvar[k] = dSqKIBDif[k] - MapIn.dB_minus * dbZ[k] - MapIn.dA_minus * dbA[k] - MapIn.dD_minus * dAlphaPrimDotZ[k];

                // Since d² − r² ≈ 2d·δ, dividing by 2d turns the squared-distance residual into a
                // distance residual.
                dResiduals[k] = dsqvar[k] / (2.0 * Math.Sqrt(dsqelx2y2z2[k]));

                SumResidual += dResiduals[k] * dResiduals[k];
                // MaxResidual starts negative, so the first equation always sets iidxRemove.
                if (Math.Abs(dResiduals[k]) > MaxResidual)
                {
                    MaxResidual = Math.Abs(dResiduals[k]);
                    iidxRemove = k;
                }
            }
            // Sample standard deviation with nElm − 1 degrees of freedom, so at least two accepted
            // equations are needed.
            pCompOut.m_dStdFBBIB = Math.Sqrt(SumResidual / (nElm - 1));

            DifPoints[0] -= MapIn.dA_minus;
            DifPoints[1] -= MapIn.dB_minus;
            DifPoints[2] -= MapIn.dD_minus;

            // Euclidean norm of the change between the previous and the newly fitted coefficients.
            sqelx2y2z2 = Math.Sqrt(DifPoints[0] * DifPoints[0] + DifPoints[1] * DifPoints[1] +
                                    DifPoints[2] * DifPoints[2]);

            // Classify mode only reports a moved reference point (return 2). It never removes
            // measurements.
            if (nFlagClassify != 0 && sqelx2y2z2 > 1.308e-07)
            {
                iRet = 2; // "WARNING: Detected possible reference point change for measurement "
            }

            // Outside classify mode, a poor fit marks the single worst pair for exclusion and
            // returns 1. Codes 1 and 2 cannot both be set in one call.
            if (nFlagClassify == 0 && pCompOut.m_dStdFBBIB > 1.27e-05)
            {
                iBall = 0;
                for (k = 0; k < nCountBalls; k++)
                    for (h = k + 1; h < nCountBalls; h++)
                    {                       
                        for (p = 0; p < nCountViews; p++)
                        {
                            nViewOffset1 = k + p * nCountBalls;
                            nViewOffset2 = h + p * nCountBalls;

                            if ((pVec[nViewOffset1].Confidence > 50.0) && (pVec[nViewOffset2].Confidence > 50.0) &&
                            Math.Abs(pVec[nViewOffset1].El - pVec[nViewOffset2].El) > 0.17455)
                            {
                                // iBall is reused here to count accepted equations in the same
                                // order as the fit loop, so it matches the residual index
                                // iidxRemove.
                                if (iBall == iidxRemove)
                                {
                                    pVec[nViewOffset1].Confidence = 50.0;
                                    pVec[nViewOffset2].Confidence = 50.0;
                                    iRet = 1; // WARNING: Removed measurement from analysis due to potentially erroneous data"
                                    iBall++;
                                    break;
                                }
                                iBall++;
                            }
                        }
                    }
            }
            return iRet;
        }
    }
}

namespace AlbeNex.LR.Core6
{
	internal partial class CalCalc
	{
		/// <summary>
		/// Fits the front/back calibration constants in three passes over the same readings. First
		/// it finds dD1 from range differences. Then it solves two 4x4 least-squares systems for
		/// the angle constants. Finally it measures the scatter left over. Returns 3 if fewer than
		/// 10 pairs qualify, 1 if the worst pair was downgraded, 2 if the constants moved beyond
		/// tolerance, and 0 otherwise.
		/// </summary>
		private int CalculateQCFSBSa(ICalDriveFileMeasurement[] pVec_f, ICalDriveFileMeasurement[] pVec_b, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
		{
			TMapper tMapperLocal = piMap as TMapper;
			int lLen = pVec_f.Length;
			int nCode = 0;
			int nUsedCnt = 0;
			int nUsedCnt1 = 0;
			double dPi4DivEl = 0;
			double dAvgDr_fb = 0;
			double[,] adMatrix_RazS = new double[4, 4];
			double[] adVector_RazS = new double[4];
			double[] adVectorRes_RazS = new double[4];
			double[,] adMatrix_El = new double[4, 4];
			double[] adVector_El = new double[4];
			double[] adVectorRes_El = new double[4];
			double[] adDr_fb = new double[lLen];
			double[] adDEl_fb = new double[lLen];
			double[] adSinAz = new double[lLen];
			double[] adCosAz = new double[lLen];
			double[] adSin2Az = new double[lLen];
			double[] adCos2Az = new double[lLen];
			double[] adTanElDiv2 = new double[lLen];
			double[] adSinElDiv2 = new double[lLen];
			double[] adCosElDiv2 = new double[lLen];
			ICalDriveFileMeasurement pF = null;
			ICalDriveFileMeasurement pB = null;
			// The incoming constants are saved so that, after the fit, the change in each one can
			// be measured against its old value.
			double[] currentinstrumentconst = new double[9];
			currentinstrumentconst[0] = tMapperLocal.dD1;
			currentinstrumentconst[1] = tMapperLocal.dA1;
			currentinstrumentconst[2] = tMapperLocal.dA3;
			currentinstrumentconst[3] = tMapperLocal.dA2;
			currentinstrumentconst[4] = tMapperLocal.dEl_ElS;
			currentinstrumentconst[5] = tMapperLocal.dEl_2AzS;
			currentinstrumentconst[6] = tMapperLocal.dEl_2AzC;
			currentinstrumentconst[7] = tMapperLocal.dAz_AzS;
			currentinstrumentconst[8] = tMapperLocal.dAz_AzC;
			// dD1 is zeroed so the first pass measures the raw front/back range difference. Each
			// pair adds half that difference divided by cos(El), with the sign flipped.
			tMapperLocal.dD1 = 0;
			for (int ii = 0; ii < lLen; ii++)
			{
				// Each pass applies the same test, with both faces above 50. That keeps the packed
				// arrays in the second pass and the counts in the third pass aligned.
				if (pVec_f[ii].Confidence > 50 && pVec_b[ii].Confidence > 50)
				{
					nUsedCnt++;
					pF = new CalDriveFileMeasurement(pVec_f[ii]);
					pF.Calibrate(tMapperLocal);
					pB = new CalDriveFileMeasurement(pVec_b[ii]);
					pB.Calibrate(tMapperLocal);
					dAvgDr_fb += -0.5 * (pF.Range - pB.Range) / Math.Cos(pF.El);
				}
			}
			if (nUsedCnt < 10)
			{
				nCode = 3;
			}
			else
			{
				tMapperLocal.dD1 = dAvgDr_fb / (double)nUsedCnt;
				// The angle constants are cleared so the second pass calibrates with only the new
				// dD1. The fit then yields whole values, not corrections on top of old ones.
				tMapperLocal.dA1 = 0;
				tMapperLocal.dA3 = 0;
				tMapperLocal.dAz_AzS = 0;
				tMapperLocal.dAz_AzC = 0;
				tMapperLocal.dA2 = 0;
				tMapperLocal.dEl_ElS = 0;
				tMapperLocal.dEl_2AzS = 0;
				tMapperLocal.dEl_2AzC = 0;
				nUsedCnt1 = 0;
				for (int ii = 0; ii < lLen; ii++)
				{
					if (pVec_f[ii].Confidence > 50 && pVec_b[ii].Confidence > 50)
					{
						pF = new CalDriveFileMeasurement(pVec_f[ii]);
						pF.Calibrate(tMapperLocal);
						pB = new CalDriveFileMeasurement(pVec_b[ii]);
						pB.Calibrate(tMapperLocal);
						// This is pi/4 - El/2. For example, El = 0 gives pi/4, so both its sine
						// and cosine are about 0.707 and its tangent is 1.
						dPi4DivEl = PIo4 - pF.El / 2;
						// This holds the azimuth difference, which is the right-hand side of the
						// first fit.
						adDr_fb[nUsedCnt1] = pF.Az - pB.Az;
						adSinAz[nUsedCnt1] = Math.Sin(pF.Az);
						adCosAz[nUsedCnt1] = Math.Cos(pF.Az);
						adSin2Az[nUsedCnt1] = Math.Sin(2 * pF.Az);
						adCos2Az[nUsedCnt1] = Math.Cos(2 * pF.Az);
						adDEl_fb[nUsedCnt1] = pF.El - pB.El;
						adSinElDiv2[nUsedCnt1] = Math.Sin(dPi4DivEl);
						adCosElDiv2[nUsedCnt1] = Math.Cos(dPi4DivEl);
						adTanElDiv2[nUsedCnt1] = adSinElDiv2[nUsedCnt1] / adCosElDiv2[nUsedCnt1];
						nUsedCnt1++;
					}
				}
				for (int ii = 0; ii < 4; ii++)
				{
					adVector_RazS[ii] = 0.0;
					adVector_El[ii] = 0.0;
					for (int tt = 0; tt < 4; tt++)
					{
						adMatrix_RazS[ii, tt] = 0.0;
						adMatrix_El[ii, tt] = 0.0;
					}
				}
				for (int nn = 0; nn < nUsedCnt1; nn++)
				{
					double[] dVectorTemp = new double[4];
					dVectorTemp[0] = adTanElDiv2[nn];
					dVectorTemp[1] = -1 / adCosElDiv2[nn];
					dVectorTemp[2] = adSinAz[nn];
					dVectorTemp[3] = adCosAz[nn];
					for (int ii = 0; ii < 4; ii++)
					{
						adVector_RazS[ii] += dVectorTemp[ii] * adDr_fb[nn];
						// Only the upper triangle is accumulated. The lower triangle is mirrored
						// in afterwards.
						for (int tt = 0; tt <= ii; tt++)
						{
							adMatrix_RazS[tt, ii] += dVectorTemp[tt] * dVectorTemp[ii];
						}
					}
					// In the elevation fit the first unknown has a constant coefficient of 1. So
					// row 0 holds plain sums of the other terms, and [0,0] is fixed to 1 after
					// averaging.
					adMatrix_El[0, 1] += adSin2Az[nn];
					adMatrix_El[0, 2] += adCos2Az[nn];
					adMatrix_El[0, 3] += adSinElDiv2[nn];
					adVector_El[0] += adDEl_fb[nn];
					adMatrix_El[1, 1] += adSin2Az[nn] * adSin2Az[nn];
					adMatrix_El[1, 2] += adSin2Az[nn] * adCos2Az[nn];
					adMatrix_El[1, 3] += adSin2Az[nn] * adSinElDiv2[nn];
					adVector_El[1] += adSin2Az[nn] * adDEl_fb[nn];
					adMatrix_El[2, 2] += adCos2Az[nn] * adCos2Az[nn];
					adMatrix_El[2, 3] += adCos2Az[nn] * adSinElDiv2[nn];
					adVector_El[2] += adCos2Az[nn] * adDEl_fb[nn];
					adMatrix_El[3, 3] += adSinElDiv2[nn] * adSinElDiv2[nn];
					adVector_El[3] += adSinElDiv2[nn] * adDEl_fb[nn];
				}
				for (int ii = 0; ii < 4; ii++)
				{
					// The right-hand side is divided by 2n while the matrix is divided by n. The
					// solved values therefore belong to half the front/back differences.
					adVector_RazS[ii] /= 2 * nUsedCnt1;
					adVector_El[ii] /= 2 * nUsedCnt1;
					for (int tt = ii; tt < 4; tt++)
					{
						adMatrix_RazS[ii, tt] /= nUsedCnt1;
						adMatrix_El[ii, tt] /= nUsedCnt1;
					}
				}
				// This is the average of 1 * 1 over n rows. It is set after the division so that
				// it is not divided again.
				adMatrix_El[0, 0] = 1.0;
				// The matrix is mirrored into a full symmetric matrix before it is solved.
				for (int ii = 0; ii < 4; ii++)
				{
					for (int tt = 0; tt < ii; tt++)
					{
						adMatrix_RazS[ii, tt] = adMatrix_RazS[tt, ii];
						adMatrix_El[ii, tt] = adMatrix_El[tt, ii];
					}
				}
				SysLinEq(adMatrix_RazS, adVector_RazS, adVectorRes_RazS);
				SysLinEq(adMatrix_El, adVector_El, adVectorRes_El);
				// The solutions are in radians and are stored in degrees. dA2 takes half of its
				// value, matching the 0.5 factor.
				tMapperLocal.dA1 = R2D * adVectorRes_RazS[0];
				tMapperLocal.dA3 = R2D * adVectorRes_RazS[1];
				tMapperLocal.dAz_AzS = R2D * adVectorRes_RazS[2];
				tMapperLocal.dAz_AzC = R2D * adVectorRes_RazS[3];
				tMapperLocal.dA2 = 0.5 * R2D * adVectorRes_El[0];
				tMapperLocal.dEl_2AzS = R2D * adVectorRes_El[1];
				tMapperLocal.dEl_2AzC = R2D * adVectorRes_El[2];
				tMapperLocal.dEl_ElS = R2D * adVectorRes_El[3];
				double dMaxDist = -100.0;
				double dStdR = 0;
				double dStdAz = 0;
				double dStdEl = 0;
				double dR;
				double dAz;
				double dEl;
				int nIGap = 0;
				nUsedCnt1 = 0;
				// The readings are calibrated again with the new constants. The worst pair is the
				// one whose front and back points lie furthest apart.
				for (int ii = 0; ii < lLen; ii++)
				{
					if (pVec_f[ii].Confidence > 50 && pVec_b[ii].Confidence > 50)
					{
						nUsedCnt1++;
						pF = new CalDriveFileMeasurement(pVec_f[ii]);
						pF.Calibrate(tMapperLocal);
						pB = new CalDriveFileMeasurement(pVec_b[ii]);
						pB.Calibrate(tMapperLocal);
						dR = pF.Range - pB.Range;
						dStdR += dR * dR;
						dAz = pF.Az - pB.Az;
						dStdAz += dAz * dAz;
						dEl = pF.El - pB.El;
						dStdEl += dEl * dEl;
						double dDist = pF.Point.Distance(pB.Point);
						if (dDist > dMaxDist)
						{
							dMaxDist = dDist;
							nIGap = ii;
						}
					}
				}
				// These are sample deviations, using n - 1.
				pCompOut.m_dStdR_fb = Math.Sqrt(dStdR / (double)(nUsedCnt1 - 1));
				pCompOut.m_dStdAz_fb = R2D * Math.Sqrt(dStdAz / (double)(nUsedCnt1 - 1));
				pCompOut.m_dStdEl_fb = R2D * Math.Sqrt(dStdEl / (double)(nUsedCnt1 - 1));
				// This applies only outside classify mode. Setting confidence to 50 removes the
				// worst pair from every later "> 50" test.
				if (nFlagClassify == 0 && (pCompOut.m_dStdR_fb > 1.27E-05 || pCompOut.m_dStdAz_fb > R2D * DANTH / 2 || pCompOut.m_dStdEl_fb > R2D * DANTH / 2))
				{
					pVec_f[nIGap].Confidence = 50;
					pVec_b[nIGap].Confidence = 50;
					nCode = 1;
				}
				// The saved array now holds the absolute change of each constant.
				currentinstrumentconst[0] = Math.Abs(currentinstrumentconst[0] - tMapperLocal.dD1);
				currentinstrumentconst[1] = Math.Abs(currentinstrumentconst[1] - tMapperLocal.dA1);
				currentinstrumentconst[2] = Math.Abs(currentinstrumentconst[2] - tMapperLocal.dA3);
				currentinstrumentconst[3] = Math.Abs(currentinstrumentconst[3] - tMapperLocal.dA2);
				currentinstrumentconst[4] = Math.Abs(currentinstrumentconst[4] - tMapperLocal.dEl_ElS);
				currentinstrumentconst[5] = Math.Abs(currentinstrumentconst[5] - tMapperLocal.dEl_2AzS);
				currentinstrumentconst[6] = Math.Abs(currentinstrumentconst[6] - tMapperLocal.dEl_2AzC);
				currentinstrumentconst[7] = Math.Abs(currentinstrumentconst[7] - tMapperLocal.dAz_AzS);
				currentinstrumentconst[8] = Math.Abs(currentinstrumentconst[8] - tMapperLocal.dAz_AzC);
				// In classify mode, a range change over 5.08E-07 or any angle change over
				// R2D*DANTH/50 returns 2.
				if (nFlagClassify != 0)
				{
					dMaxDist = currentinstrumentconst[0];
					double dMaxDistAngles = -100.0;
					for (int ii = 1; ii < 9; ii++)
					{
						if (currentinstrumentconst[ii] > dMaxDistAngles && ii != 13)
						{
							dMaxDistAngles = currentinstrumentconst[ii];
						}
					}
					if (dMaxDist > 5.08E-07 || dMaxDistAngles > R2D * DANTH / 50)
					{
						nCode = 2;
					}
				}
			}
			return nCode;
		}

		/// <summary>
		/// Marks each ball pair (ii &lt; tt) in order. A pair gets 0 when its azimuth separation,
		/// folded into 0..180 degrees, lies strictly between 25 and 115 degrees, and 1 otherwise.
		/// pnAzIB needs n(n-1)/2 entries. For example, 350 and 10 degrees fold to 20 degrees, which
		/// gives 1. Returns 0 when more than 24 pairs qualify and 20 otherwise.
		/// </summary>
		private int ClassifyIBPairs(ICalDriveFileMeasurement[] pVecIn, int[] pnAzIB, int nCountBalls)
		{
			int nClassifyIBPairs_output = 0;
			int nFlag = 0;
			int per = 20;
			double dDAz;
			double dMinAz = D2R * 25.0;
			double dMaxAz = D2R * 115.0;
			for (int ii = 0; ii < nCountBalls; ii++)
			{
				for (int tt = ii + 1; tt < nCountBalls; tt++)
				{
					dDAz = Math.Abs(pVecIn[ii].Az - pVecIn[tt].Az);
					if (dDAz > D2R * 180.0)
					{
						dDAz = Math.Abs(dDAz - D2R * 360.0);
					}
					if (dDAz > dMinAz && dDAz < dMaxAz)
					{
						pnAzIB[nClassifyIBPairs_output] = 0;
						nFlag++;
					}
					else
					{
						pnAzIB[nClassifyIBPairs_output] = 1;
					}
					nClassifyIBPairs_output++;
				}
			}
			if (nFlag > 24)
			{
				per = 0;
			}
			return per;
		}

		/// <summary>
		/// Fits dAx and dAy from how the squared ball-pair distance changes across views. The
		/// reading for ball b in view v sits at b + v*nCountBalls. ith must advance in the same
		/// pair order that ClassifyIBPairs used.
		/// </summary>
		private int CalculateQC_axy(ICalDriveFileMeasurement[] pVecIn, int nCountBalls, int nCountViews, int[] pnAzIB, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
		{
			TMapper tMapperLocal = piMap as TMapper;
			double dCos01;
			double dCos02;
			int ith = 0;
			int nUsedCnt = 0;
			int nUsedCnt1 = 0;
			int errorcode = 0;
			int iTheWorstOne = 0;
			int iTheWorstOne1 = 0;
			double[,] adMatrix_xy = new double[2, 2];
			double[] adVector_xy = new double[2];
			double[] adVectorRes_xy = new double[2];
			// This is an upper bound: every pair in every view.
			int nGlobalCount = nCountBalls * (nCountBalls - 1) * nCountViews / 2;
			double[] adDD_axy = new double[nGlobalCount];
			double[] adA_axy = new double[nGlobalCount];
			double[] adB_axy = new double[nGlobalCount];
			ICalDriveFileMeasurement pF;
			ICalDriveFileMeasurement pB;
			double dMaxDist = -100.0;
			double dStdc = 0;
			double dSin4Elf;
			double dSin4Elb;
			double dCos4Elf;
			double dCos4Elb;
			double dElf;
			double dElb;
			double ddcdAxZf;
			double ddcdAxZb;
			double ddcdAxXf;
			double ddcdAxXb;
			double ddcdAxYf;
			double ddcdAxYb;
			double ddcdAyZf;
			double ddcdAyZb;
			double ddcdAyXf;
			double ddcdAyXb;
			double ddcdAyYf;
			double ddcdAyYb;
			double dxf;
			double dyf;
			double dzf;
			double[] dAllCurrentConst = new double[2];
			dAllCurrentConst[0] = tMapperLocal.dAx;
			dAllCurrentConst[1] = tMapperLocal.dAy;
			// These are cleared so that the readings in the first pass are calibrated without
			// them.
			tMapperLocal.dAx = 0;
			tMapperLocal.dAy = 0;
			for (int ii = 0; ii < nCountBalls; ii++)
			{
				for (int tt = ii + 1; tt < nCountBalls; tt++)
				{
					if (pnAzIB[ith] == 0)
					{
						nUsedCnt = 0;
						for (int nn = 0; nn < nCountViews; nn++)
						{
							int iTargF = ii + nn * nCountBalls;
							int iTargB = tt + nn * nCountBalls;
							pF = new CalDriveFileMeasurement(pVecIn[iTargF]);
							pF.Calibrate(tMapperLocal);
							pB = new CalDriveFileMeasurement(pVecIn[iTargB]);
							pB.Calibrate(tMapperLocal);
							dElf = PIo4 - pF.El / 2;
							dElb = PIo4 - pB.El / 2;
							dCos01 = Math.Cos(dElf);
							dCos02 = Math.Cos(dElb);
							dSin4Elf = Math.Sin(2 * dElf);
							dSin4Elb = Math.Sin(2 * dElb);
							dCos4Elf = Math.Cos(2 * dElf);
							dCos4Elb = Math.Cos(2 * dElb);
							double sinazf = Math.Sin(pF.Az);
							double sinazb = Math.Sin(pB.Az);
							double cosazf = Math.Cos(pF.Az);
							double cosazb = Math.Cos(pB.Az);
							double sin2azf = Math.Sin(2 * pF.Az);
							double sin2azb = Math.Sin(2 * pB.Az);
							ddcdAxZf = -pF.Range * dCos01 * dCos01 * sin2azf;
							ddcdAxZb = -pB.Range * dCos02 * dCos02 * sin2azb;
							ddcdAxXf = pF.Range * (dCos4Elf * sinazf * sinazf - cosazf * cosazf);
							ddcdAxXb = pB.Range * (dCos4Elb * sinazb * sinazb - cosazb * cosazb);
							ddcdAxYf = pF.Range * dSin4Elf * sinazf;
							ddcdAxYb = pB.Range * dSin4Elb * sinazb;
							ddcdAyZf = -pF.Range * (dCos4Elf * cosazf * cosazf - sinazf * sinazf);
							ddcdAyZb = -pB.Range * (dCos4Elb * cosazb * cosazb - sinazb * sinazb);
							ddcdAyXf = pF.Range * dCos01 * dCos01 * sin2azf;
							ddcdAyXb = pB.Range * dCos02 * dCos02 * sin2azb;
							ddcdAyYf = pF.Range * dSin4Elf * cosazf;
							ddcdAyYb = pB.Range * dSin4Elb * cosazb;
							dzf = pF.Z - pB.Z;
							dxf = pF.X - pB.X;
							dyf = pF.Y - pB.Y;
							if (pF.Confidence > 50 && pB.Confidence > 50)
							{
								adDD_axy[nUsedCnt1] = dzf * dzf + dxf * dxf + dyf * dyf;
								adA_axy[nUsedCnt1] = 2 * (dzf * (ddcdAxZf - ddcdAxZb) + dxf * (ddcdAxXf - ddcdAxXb) + dyf * (ddcdAxYf - ddcdAxYb));
								adB_axy[nUsedCnt1] = 2 * (dzf * (ddcdAyZf - ddcdAyZb) + dxf * (ddcdAyXf - ddcdAyXb) + dyf * (ddcdAyYf - ddcdAyYb));
								nUsedCnt1++;
								nUsedCnt++;
							}
						}
						if (nUsedCnt > 2)
						{
							// nUsedCnt becomes the start of this pair's block. Each block is
							// centred on its own mean, so only the variation across views enters
							// the fit.
							nUsedCnt = nUsedCnt1 - nUsedCnt;
							double AvgDD_axy = Average(adDD_axy, nUsedCnt, nUsedCnt1);
							double AvgA_axy = Average(adA_axy, nUsedCnt, nUsedCnt1);
							double AvgB_axy = Average(adB_axy, nUsedCnt, nUsedCnt1);
							for (int nn = nUsedCnt; nn < nUsedCnt1; nn++)
							{
								adDD_axy[nn] -= AvgDD_axy;
								adA_axy[nn] -= AvgA_axy;
								adB_axy[nn] -= AvgB_axy;
							}
						}
						else
						{
							// A pair with 2 or fewer usable views is dropped by rewinding the
							// write index over its entries.
							nUsedCnt1 -= nUsedCnt;
						}
					}
					ith++;
				}
			}
			adMatrix_xy[0, 0] = AverageProduct(adA_axy, adA_axy, 0, nUsedCnt1);
			adMatrix_xy[0, 1] = AverageProduct(adA_axy, adB_axy, 0, nUsedCnt1);
			adVector_xy[0] = AverageProduct(adA_axy, adDD_axy, 0, nUsedCnt1);
			adMatrix_xy[1, 1] = AverageProduct(adB_axy, adB_axy, 0, nUsedCnt1);
			adVector_xy[1] = AverageProduct(adB_axy, adDD_axy, 0, nUsedCnt1);
			for (int ii = 0; ii < 2; ii++)
			{
				for (int tt = ii + 1; tt < 2; tt++)
				{
					adMatrix_xy[tt, ii] = adMatrix_xy[ii, tt];
				}
			}
			SysLinEq(adMatrix_xy, adVector_xy, adVectorRes_xy);
			// The sign is negated because of the direction in which the partial terms were built.
			tMapperLocal.dAx = -R2D * adVectorRes_xy[0];
			tMapperLocal.dAy = -R2D * adVectorRes_xy[1];
			dAllCurrentConst[0] = Math.Abs(dAllCurrentConst[0] - tMapperLocal.dAx);
			dAllCurrentConst[1] = Math.Abs(dAllCurrentConst[1] - tMapperLocal.dAy);
			double dMaxDistAngles = -100.0;
			for (int ii = 0; ii < 2; ii++)
			{
				if (dAllCurrentConst[ii] > dMaxDistAngles)
				{
					dMaxDistAngles = dAllCurrentConst[ii];
				}
			}
			// A change over R2D*DANTH/50 in either constant gives code 26.
			if (dMaxDistAngles > R2D * DANTH / 50)
			{
				errorcode = 26;
			}
			// Distances are recomputed with the new constants. dMaxDist runs across all pairs, so
			// iWorstPair is set only when this pair beats every earlier deviation.
			nUsedCnt1 = 0;
			ith = 0;
			int nIB = 0;
			for (int ii = 0; ii < nCountBalls; ii++)
			{
				for (int tt = ii + 1; tt < nCountBalls; tt++)
				{
					if (pnAzIB[ith] == 0)
					{
						nIB++;
						nUsedCnt = 0;
						for (int nn = 0; nn < nCountViews; nn++)
						{
							int iTargF = ii + nn * nCountBalls;
							int iTargB = tt + nn * nCountBalls;
							pF = new CalDriveFileMeasurement(pVecIn[iTargF]);
							pF.Calibrate(tMapperLocal);
							pB = new CalDriveFileMeasurement(pVecIn[iTargB]);
							pB.Calibrate(tMapperLocal);
							if (pVecIn[iTargF].Confidence > 50 && pVecIn[iTargB].Confidence > 50)
							{
								adDD_axy[nUsedCnt1] = pF.Point.Distance(pB.Point);
								nUsedCnt1++;
								nUsedCnt++;
							}
						}
						if (nUsedCnt > 2)
						{
							int iWorstPair = -1;
							nUsedCnt = nUsedCnt1 - nUsedCnt;
							double AvgDD_axy = Average(adDD_axy, nUsedCnt, nUsedCnt1);
							for (int nn = nUsedCnt; nn < nUsedCnt1; nn++)
							{
								adDD_axy[nn] -= AvgDD_axy;
								dStdc += adDD_axy[nn] * adDD_axy[nn];
								if (Math.Abs(adDD_axy[nn]) > dMaxDist)
								{
									dMaxDist = Math.Abs(adDD_axy[nn]);
									iWorstPair = nn;
								}
							}
							if (iWorstPair > -1)
							{
								// Maps the block index back to a view by counting only the usable
								// views of this pair.
								for (int nn = 0; nn < nCountViews; nn++)
								{
									int iTargF = ii + nn * nCountBalls;
									int iTargB = tt + nn * nCountBalls;
									if (pVecIn[iTargF].Confidence <= 50 || pVecIn[iTargB].Confidence <= 50)
									{
										continue;
									}
									if (iWorstPair == nUsedCnt)
									{
										iTheWorstOne = iTargF;
										iTheWorstOne1 = iTargB;
										break;
									}
									nUsedCnt++;
								}
							}
						}
						else
						{
							nUsedCnt1 -= nUsedCnt;
						}
					}
					ith++;
				}
			}
			pCompOut.m_dStdaxay = Math.Sqrt(dStdc / (double)(nUsedCnt1 - 1));
			// A downgrade happens only if more than 70% of the possible readings were used. For
			// example, 10 pairs with 4 views need more than 28. It adds 21 to any earlier code.
			if (nFlagClassify == 0 && nUsedCnt1 > (int)(0.7 * (double)nIB * (double)nCountViews) && pCompOut.m_dStdaxay > 1.27E-05)
			{
				pVecIn[iTheWorstOne].Confidence = 50;
				pVecIn[iTheWorstOne1].Confidence = 50;
				errorcode += 21;
			}
			return errorcode;
		}

		/// <summary>
		/// Finds a sphere reading followed at offsets n1 and n2 by front-site back targets. With
		/// nFlagUpdate 0, it lowers confidence by 50 where the matching entry of pVec_pairs is at
		/// most 50. This relies on pVec_pairs having the order that an earlier update call built.
		/// Otherwise it replaces pVec_pairs with copies. Returns 0 only when more than NEQMIN
		/// matches are found, and 19 otherwise.
		/// </summary>
		private int ClassifyPairs(ICalDriveFileMeasurement[] pVec, ref ICalDriveFileMeasurement[] pVec_pairs, int n1, int n2, int nFlagUpdate)
		{
			int howmany = pVec.Length;
			int iCount = 0;
			List<ICalDriveFileMeasurement> alist = new List<ICalDriveFileMeasurement>();
			int codeerror = 19;
			int ii;
			// The upper bound keeps ii + n2 inside the array.
			for (ii = 0; ii < howmany - n2; ii++)
			{
				if (pVec[ii].TargetType == TargetType.Sphere && pVec[ii + n1].TargetType == TargetType.Back && pVec[ii + n1].FrontSite && pVec[ii + n2].TargetType == TargetType.Back && pVec[ii + n2].FrontSite && pVec[ii + n1].Confidence > 50 && pVec[ii + n2].Confidence > 50)
				{
					if (nFlagUpdate == 0)
					{
						if (pVec_pairs[2 * iCount].Confidence <= 50 && pVec[ii + n1].Confidence > 50)
						{
							pVec[ii + n1].Confidence -= 50;
						}
						if (pVec_pairs[2 * iCount + 1].Confidence <= 50 && pVec[ii + n2].Confidence > 50)
						{
							pVec[ii + n2].Confidence -= 50;
						}
					}
					else
					{
						alist.Add(new CalDriveFileMeasurement(pVec[ii + n1]));
						alist.Add(new CalDriveFileMeasurement(pVec[ii + n2]));
					}
					iCount++;
				}
			}
			if (iCount > NEQMIN)
			{
				codeerror = 0;
			}
			if (nFlagUpdate > 0)
			{
				pVec_pairs = alist.ToArray();
			}
			return codeerror;
		}

		private int ClassifyOutside(ICalDriveFileMeasurement[] pVecOut1, ICalDriveFileMeasurement[] pVecOut2, ICalDriveFileMeasurement[] pVecOut)
		{
			int clen1 = pVecOut1.Length;
			int clen2 = pVecOut2.Length;
			int codeerror = 0;
			int countit = 0;
			double[] std = new double[2];
			ICalDriveFileMeasurement[] objporq = new CalDriveFileMeasurement[2];
			codeerror = AverageVectorArray(objporq, pVecOut1, 2, clen1 / 2, std);
			if (codeerror == 0)
			{
				// Refinement is capped at clen/2 - 4 rounds.
				while (RefineVectorArray(objporq, pVecOut1, 2, clen1 / 2, std) > 0 && countit < clen1 / 2 - 4)
				{
					countit++;
				}
				for (int i = 0; i < 2; i++)
				{
					if (std[i] > 1.27E-05)
					{
						codeerror += 10;
					}
				}
			}
			pVecOut[0] = new CalDriveFileMeasurement(objporq[0]);
			pVecOut[1] = new CalDriveFileMeasurement(objporq[1]);
			countit = 0;
			codeerror = AverageVectorArray(objporq, pVecOut2, 2, clen2 / 2, std);
			if (codeerror == 0)
			{
				while (RefineVectorArray(objporq, pVecOut2, 2, clen2 / 2, std) > 0 && countit < clen2 / 2 - 4)
				{
					countit++;
				}
				for (int i = 0; i < 2; i++)
				{
					if (std[i] > 1.27E-05)
					{
						codeerror += 11;
					}
				}
			}
			pVecOut[2] = new CalDriveFileMeasurement(objporq[0]);
			pVecOut[3] = new CalDriveFileMeasurement(objporq[1]);
			// Readings left at exactly 50 are restored to 60 so they count as usable again.
			for (int i = 0; i < clen1; i++)
			{
				if (pVecOut1[i].Confidence == 50.0)
				{
					pVecOut1[i].Confidence = 60.0;
				}
			}
			for (int i = 0; i < clen2; i++)
			{
				if (pVecOut2[i].Confidence == 50.0)
				{
					pVecOut2[i].Confidence = 60.0;
				}
			}
			return codeerror;
		}

		/// <summary>
		/// Averages the half-open range [nNi, nNf). An empty range gives NaN.
		/// </summary>
		private static double Average(double[] dArray, int nNi, int nNf)
		{
			double sum = 0.0;
			for (int ii = nNi; ii < nNf; ii++)
			{
				sum += dArray[ii];
			}
			return sum / (double)(nNf - nNi);
		}

		private static double AverageProduct(double[] dArray1, double[] dArray2, int nNi, int nNf)
		{
			double sum = 0.0;
			for (int ii = nNi; ii < nNf; ii++)
			{
				sum += dArray1[ii] * dArray2[ii];
			}
			return sum / (double)(nNf - nNi);
		}
	}
}


namespace AlbeNex.LR.Core6
{
    partial class CalCalc
    {
        static readonly double D2R = Math.PI / 180.0;
        static readonly double R2D = 180.0 / Math.PI;
        static readonly double PIo4 = 0.25 * Math.PI;

        int NEQMIN = 6;

        public static int TB_Transform(ICalDriveFileMeasurement[] pVecs, double[] pdWeight, int nCountMeas, AsiABGTransformationMatrix pParms, ITMapper pMap)
        {
            ICalDriveFileMeasurement[] VecIn = new ICalDriveFileMeasurement[3];
            ICalDriveFileMeasurement[] VecOut = new ICalDriveFileMeasurement[3];
            ICalDriveFileMeasurement[] pVecNomTr = new ICalDriveFileMeasurement[nCountMeas];
            ICalDriveFileMeasurement[] pVecNom = new ICalDriveFileMeasurement[nCountMeas];
            ICalDriveFileMeasurement[] pVecMeas = new ICalDriveFileMeasurement[nCountMeas];
            AsiABGTransformationMatrix ParmsBest = new AsiABGTransformationMatrix();

            int i, i1, i2, i3;
            int status = 0;
            int nStatus = 5;
            int nCount;

            double[,] dI = new double[3, 3];
            double[,] dJ = new double[3, 3];
            double[,] d = new double[3, 3];
            double db, da;

            int o = 0;
            double rmsBest = 1000;
            double dDx;

            // Vectorize
            for (i = 0; i < nCountMeas; i++)
            {
                pVecNom[i] = new CalDriveFileMeasurement(pVecs[i]);
                pVecNom[i].Point = new AsiPoint3D(pVecNom[i].PointNom);
                pVecNom[i].AER = AzElRange.FromPoint(pVecNom[i].Point);
                pVecMeas[i] = new CalDriveFileMeasurement(pVecs[i]);
                pVecMeas[i].Calibrate(pMap);
                if (pdWeight[i] > 0)
                    o++;
            }

            // At least three points with positive weight are needed to form one seed triple; zero
            // or negative weights exclude a point from seeding and from the RMS.
            if (o < 3)
            {
                nStatus = 4;
                return nStatus;
            }

            // Determine best transformation over all permutations (and the determine
            // best translation for each determined transformation)
            for (i1 = 0; i1 < nCountMeas; i1++)
            {
                if (pdWeight[i1] > 0)
                {
                    VecIn[0] = new CalDriveFileMeasurement(pVecNom[i1]);
                    VecOut[0] = new CalDriveFileMeasurement(pVecMeas[i1]);

                    for (i2 = i1 + 1; i2 < nCountMeas; i2++)
                    {
                        if (pdWeight[i2] > 0)
                        {
                            VecIn[1] = new CalDriveFileMeasurement(pVecNom[i2]);
                            VecOut[1] = new CalDriveFileMeasurement(pVecMeas[i2]);

                            for (i3 = i2 + 1; i3 < nCountMeas; i3++)
                            {
                                if (pdWeight[i3] > 0)
                                {
                                    VecIn[2] = new CalDriveFileMeasurement(pVecNom[i3]);
                                    VecOut[2] = new CalDriveFileMeasurement(pVecMeas[i3]);

                                    // Determine basis matrices
                                    nCount = BasisMatrix(VecIn, dI);
                                    // nCount and status hold the colinearity flags of the nominal
                                    // and measured triples, not counts.
                                    status = BasisMatrix(VecOut, dJ);

                                    // Determine transformation matrix
                                    for (i = 0; i < 3; i++)
                                    {
                                        for (o = 0; o < 3; o++)
                                        {
                                            d[i, o] = 0.0;
                                            for (int j = 0; j < 3; j++)
                                                d[i, o] += dJ[j, i] * dI[j, o];
                                        }
                                    }

                                    // d is the transpose of dJ times dI, so it rotates the nominal
                                    // triple's basis onto the measured triple's basis; the three
                                    // angles are read back from it, and Abs only guards tiny
                                    // negative rounding under the root.
                                    db = Math.Sqrt(Math.Abs(d[0, 0] * d[0, 0] + d[0, 1] * d[0, 1]));
                                    da = -d[0, 2];
                                    // Translation is set to zero here so the points rotated next
                                    // carry only the rotation; the origin is filled in from those
                                    // rotated points just below.
                                    pParms.SetTransform(0, 0, 0, Math.Atan2(d[1, 2], d[2, 2]), Math.Atan2(da, db), Math.Atan2(d[0, 1], d[0, 0]));

                                    for (i = 0; i < nCountMeas; i++)
                                    {
                                        pVecNomTr[i] = new CalDriveFileMeasurement(pVecNom[i]);
                                        pVecNomTr[i].Point = pParms.Multiply(pVecNom[i].Point);
                                        pVecNomTr[i].AER = AzElRange.FromPoint(pVecNomTr[i].Point);

                                    }

                                    // Determine translation
                                    pParms.Origin.X = ((pVecMeas[i1].X - pVecNomTr[i1].X) + (pVecMeas[i2].X - pVecNomTr[i2].X) + (pVecMeas[i3].X - pVecNomTr[i3].X)) / 3.0;
                                    pParms.Origin.Y = ((pVecMeas[i1].Y - pVecNomTr[i1].Y) + (pVecMeas[i2].Y - pVecNomTr[i2].Y) + (pVecMeas[i3].Y - pVecNomTr[i3].Y)) / 3.0;
                                    pParms.Origin.Z = ((pVecMeas[i1].Z - pVecNomTr[i1].Z) + (pVecMeas[i2].Z - pVecNomTr[i2].Z) + (pVecMeas[i3].Z - pVecNomTr[i3].Z)) / 3.0;

                                    // Points are transformed again because the first pass used the
                                    // rotation without translation; the RMS must see the full
                                    // transform.
                                    for (i = 0; i < nCountMeas; i++)
                                    {
                                        pVecNomTr[i] = new CalDriveFileMeasurement(pVecNom[i]);
                                        pVecNomTr[i].Point = pParms.Multiply(pVecNom[i].Point);
                                        pVecNomTr[i].AER = AzElRange.FromPoint(pVecNomTr[i].Point);
                                    }

                                    // Check this solution
                                    dDx = RMS_Transform(pVecMeas, pVecNomTr, pdWeight, nCountMeas);

                                    if (dDx < rmsBest)
                                    {
                                        rmsBest = dDx;
                                        ParmsBest.SetTransform(pParms);
                                        // nStatus becomes 0 only when a better triple has both
                                        // bases non-colinear; a best fit from a colinear triple
                                        // leaves it at 5, and ParmsBest is then never copied into
                                        // pParms.
                                        if (status + nCount == 0)
                                        {
                                            nStatus = 0;
                                        }

                                    }
                                }
                            } // for each station point (3rd)
                        } // (Wght2)
                    } // for each station point (2nd)
                } // (Wght1)
            } // for each station point (1st)

            // When no triple reached status 0, pParms still holds the last triple tried rather
            // than the best one, and that is the seed for refinement.
            if (nStatus == 0) // we found a nearly perfect transform
            {
                pParms.SetTransform(ParmsBest);
            }

            // Now determine transformation by minimizing differences using a best transformation as a starting point
            status = 0;
            // With exactly three points the seed is final; refinement also needs four weighted
            // points and returns 3 otherwise.
            if (nCountMeas > 3)
            {
                status = TB_UpdateTransform(pVecNom, pVecMeas, pdWeight, nCountMeas, pParms);

                for (i = 0; i < nCountMeas; i++)
                {
                    pVecNomTr[i] = new CalDriveFileMeasurement(pVecNom[i]);
                    pVecNomTr[i].Point = pParms.Multiply(pVecNom[i].Point);
                    pVecNomTr[i].AER = AzElRange.FromPoint(pVecNomTr[i].Point);

                }
                // Check this solution
                rmsBest = RMS_Transform(pVecMeas, pVecNomTr, pdWeight, nCountMeas);
            }

            // A seed failure (4 or 5) or too few points for refinement takes priority; otherwise
            // the refinement code (0, 1 or 2) is returned.
            if (nStatus > 0 || status == 3)
                return nStatus;
            else
                return status;

        }   // TB_Transform

        /// <returns>
        /// 0 = OK
        /// 1 = data problem (colinear)</returns>
        static private int BasisMatrix(ICalDriveFileMeasurement[] Vec, double[,] dBasisMatrix)
        {
            int i;
            int nStatus = 0;
            double dLength = 0, dLForm = 0, dX, dY, dZ;
            double[] dXS = new double[3];
            ICalDriveFileMeasurement[] VecE = new CalDriveFileMeasurement[3];

            // Make closing vectors
            for (i = 0; i < 3; i++)
            {
                VecE[i] = new CalDriveFileMeasurement(Vec[i]);
            }


            // calculate centroid
            dX = (VecE[0].X + VecE[1].X + VecE[2].X) / 3.0;
            dY = (VecE[0].Y + VecE[1].Y + VecE[2].Y) / 3.0;
            dZ = (VecE[0].Z + VecE[1].Z + VecE[2].Z) / 3.0;

            // Reduce coordinates
            for (i = 0; i < 3; i++)
            {
                VecE[i].X -= dX;
                VecE[i].Y -= dY;
                VecE[i].Z -= dZ;
                // dXS is each reduced point's distance from the centroid; if a point sits on the
                // centroid it is zero and the divisions below give NaN or infinity.
                dXS[i] = Math.Sqrt(Math.Abs(VecE[i].X * VecE[i].X + VecE[i].Y * VecE[i].Y + VecE[i].Z * VecE[i].Z));
            }

            //1. Basis vector
            dBasisMatrix[0, 0] = VecE[0].X / dXS[0];          
            dBasisMatrix[0, 1] = VecE[0].Y / dXS[0];
            dBasisMatrix[0, 2] = VecE[0].Z / dXS[0];

            //3. Basis vector
            dBasisMatrix[2, 0] = (VecE[0].Y * VecE[1].Z - VecE[0].Z * VecE[1].Y) / (dXS[0] * dXS[1]);
            dBasisMatrix[2, 1] = (VecE[0].Z * VecE[1].X - VecE[0].X * VecE[1].Z) / (dXS[0] * dXS[1]);
            dBasisMatrix[2, 2] = (VecE[0].X * VecE[1].Y - VecE[0].Y * VecE[1].X) / (dXS[0] * dXS[1]);

            // normalizing third vector
            dLength = Math.Sqrt(Math.Abs(dBasisMatrix[2, 0] * dBasisMatrix[2, 0] + dBasisMatrix[2, 1] * dBasisMatrix[2, 1]
                                              + dBasisMatrix[2, 2] * dBasisMatrix[2, 2]));
            // The angle between the first two reduced vectors; under 2 degrees the triple counts
            // as near colinear, though the basis is still built and returned.
            dLForm = Math.Abs(Math.Asin(dLength));
            if (dLForm < 2.0 * D2R)
            {
                nStatus = 1;  // colinear ?
            }
            for (i = 0; i < 3; i++)
            {
                dBasisMatrix[2, i] /= dLength;
            }

            // forming second vector
            dBasisMatrix[1, 0] = dBasisMatrix[2, 1] * dBasisMatrix[0, 2] - dBasisMatrix[2, 2] * dBasisMatrix[0, 1];
            dBasisMatrix[1, 1] = dBasisMatrix[2, 2] * dBasisMatrix[0, 0] - dBasisMatrix[2, 0] * dBasisMatrix[0, 2];
            dBasisMatrix[1, 2] = dBasisMatrix[2, 0] * dBasisMatrix[0, 1] - dBasisMatrix[2, 1] * dBasisMatrix[0, 0];

            return nStatus;

        } // BasisMatrix


        /// <returns>
        /// 0 = OK
        /// 1 = parameters diverge
        /// 2 = more than 30 iterations needed
        /// 3 = less than 4 target points with valid measurements
        /// </returns>
        static private int TB_UpdateTransform(ICalDriveFileMeasurement[] pVecNom, ICalDriveFileMeasurement[] pVecMeas,
                                double[] pdWeight, int nCountMeas, AsiABGTransformationMatrix pParms)
        {
            int i;
            int j;
            int nIter = 0;
            int nStatus = 0;
            int nIterMax = 30;
            int nValid = 0;

            double[,] pMatrix = new double[6, 6];
            double[] pVector = new double[6];
            double[] pVecX = new double[6];

            double rmsBest;
            double epsX1;
            double epsX2;
            double dAlpha, dBeta, dGamma;
            double dX, dY, dZ;
            double rmsNew;
            double dWsum = 0.0;

            AsiABGTransformationMatrix ParmsNew = new AsiABGTransformationMatrix();

            for (i = 0; i < nCountMeas; i++)
            {
                if (pdWeight[i] > 0)
                    nValid++;
            }

            if (nValid < 4)
            {
                nStatus = 3;
                return nStatus;
            }

            double[] dPX = new double[nCountMeas];
            double[] dPY = new double[nCountMeas];
            double[] dPZ = new double[nCountMeas];
            double[] dP11 = new double[nCountMeas];
            double[] dP12 = new double[nCountMeas];
            double[] dP13 = new double[nCountMeas];
            double[] dP21 = new double[nCountMeas];
            double[] dP22 = new double[nCountMeas];
            double[] dP23 = new double[nCountMeas];
            double[] dP31 = new double[nCountMeas];
            double[] dP32 = new double[nCountMeas];
            double[] dP33 = new double[nCountMeas];

            ICalDriveFileMeasurement[] pVecNomNew = new CalDriveFileMeasurement[nCountMeas];
            ICalDriveFileMeasurement[] pVecNomTr = new CalDriveFileMeasurement[nCountMeas];
            ICalDriveFileMeasurement[] pVecNomC = new CalDriveFileMeasurement[nCountMeas];

            for (i = 0; i < nCountMeas; i++)
            {
                pVecNomTr[i] = new CalDriveFileMeasurement(pVecNom[i]);
                pVecNomC[i] = new CalDriveFileMeasurement(pVecMeas[i]);
            }

            for (i = 0; i < nCountMeas; i++)
                dWsum += pdWeight[i];

            // Both step sizes start large so the loop runs at least once.
            epsX1 = 10000.0;
            epsX2 = 10000.0;

            // Begine iteration
            while (epsX1 > 1.0e-06 || epsX2 > 1.0e-06)
            {
                nIter++;

                for (i = 0; i < nCountMeas; i++)
                {
                    pVecNomNew[i] = new CalDriveFileMeasurement(pVecNomTr[i]);
                    pVecNomNew[i].Point = pParms.Multiply(pVecNomTr[i].Point);
                    pVecNomNew[i].AER = AzElRange.FromPoint(pVecNomNew[i].Point);
                }

                // RMS of the current transform, used to reject a step that makes the fit worse.
                rmsBest = RMS_Transform(pVecNomC, pVecNomNew, pdWeight, nCountMeas);

                // Assemble partial derivatives dP11... dP33, dPX, dPY, dPZ
                double cg = Math.Cos(pParms.Matrix.Gamma);
                double sg = Math.Sin(pParms.Matrix.Gamma);
                double cb = Math.Cos(pParms.Matrix.Beta);
                double sb = Math.Sin(pParms.Matrix.Beta);
                double ca = Math.Cos(pParms.Matrix.Alpha);
                double sa = Math.Sin(pParms.Matrix.Alpha);

                for (i = 0; i < nCountMeas; i++)
                {
                    dPX[i] = pVecNomNew[i].X - pVecNomC[i].X;
                    dPY[i] = pVecNomNew[i].Y - pVecNomC[i].Y;
                    dPZ[i] = pVecNomNew[i].Z - pVecNomC[i].Z;

                    dP11[i] = 0;
                    // Partial derivatives of the rotated point with respect to alpha, beta, gamma;
                    // dPij is the derivative of coordinate i by angle j, and alpha never affects X
                    // so dP11 is zero.
                    dP12[i] = -sb * cg * pVecNomTr[i].X - sb * sg * pVecNomTr[i].Y - cb * pVecNomTr[i].Z;
                    dP13[i] = -cb * sg * pVecNomTr[i].X + cb * cg * pVecNomTr[i].Y;

                    dP21[i] = (sa * sg + ca * sb * cg) * pVecNomTr[i].X + (-sa * cg + ca * sb * sg) * pVecNomTr[i].Y + ca * pVecNomTr[i].Z;
                    dP22[i] = sa * cb * cg * pVecNomTr[i].X + sa * cb * sg * pVecNomTr[i].Y - sa * sb * pVecNomTr[i].Z;
                    dP23[i] = (-ca * cg - sa * sb * sg) * pVecNomTr[i].X + (-ca * sg + sa * sb * cg) * pVecNomTr[i].Y;

                    dP31[i] = (ca * sg - sa * sb * cg) * pVecNomTr[i].X + (-ca * cg - sa * sb * sg) * pVecNomTr[i].Y - sa * cb * pVecNomTr[i].Z;
                    dP32[i] = ca * cb * cg * pVecNomTr[i].X + ca * cb * sg * pVecNomTr[i].Y - ca * sb * pVecNomTr[i].Z;
                    dP33[i] = (sa * cg - ca * sb * sg) * pVecNomTr[i].X + (sa * sg + ca * sb * cg) * pVecNomTr[i].Y;
                }

                // Assemble normal equation system
                for (i = 0; i < 6; i++)
                {
                    pVector[i] = 0.0;
                    for (int j1 = 0; j1 < 6; j1++)
                        pMatrix[i, j1] = 0.0;
                }
                for (i = 0; i < nCountMeas; i++)
                {
                    pVector[0] += (dPX[i] * dP11[i] + dPY[i] * dP21[i] + dPZ[i] * dP31[i]) * pdWeight[i];
                    pVector[1] += (dPX[i] * dP12[i] + dPY[i] * dP22[i] + dPZ[i] * dP32[i]) * pdWeight[i];
                    pVector[2] += (dPX[i] * dP13[i] + dPY[i] * dP23[i] + dPZ[i] * dP33[i]) * pdWeight[i];
                    pVector[3] += dPX[i] * pdWeight[i];
                    pVector[4] += dPY[i] * pdWeight[i];
                    pVector[5] += dPZ[i] * pdWeight[i];

                    pMatrix[0, 0] += (dP11[i] * dP11[i] + dP21[i] * dP21[i] + dP31[i] * dP31[i]) * pdWeight[i];
                    pMatrix[0, 1] += (dP11[i] * dP12[i] + dP21[i] * dP22[i] + dP31[i] * dP32[i]) * pdWeight[i];
                    pMatrix[0, 2] += (dP11[i] * dP13[i] + dP21[i] * dP23[i] + dP31[i] * dP33[i]) * pdWeight[i];
                    pMatrix[0, 3] += dP11[i] * pdWeight[i];
                    pMatrix[0, 4] += dP21[i] * pdWeight[i];
                    pMatrix[0, 5] += dP31[i] * pdWeight[i];

                    pMatrix[1, 1] += (dP12[i] * dP12[i] + dP22[i] * dP22[i] + dP32[i] * dP32[i]) * pdWeight[i];
                    pMatrix[1, 2] += (dP12[i] * dP13[i] + dP22[i] * dP23[i] + dP32[i] * dP33[i]) * pdWeight[i];
                    pMatrix[1, 3] += dP12[i] * pdWeight[i];
                    pMatrix[1, 4] += dP22[i] * pdWeight[i];
                    pMatrix[1, 5] += dP32[i] * pdWeight[i];

                    pMatrix[2, 2] += (dP13[i] * dP13[i] + dP23[i] * dP23[i] + dP33[i] * dP33[i]) * pdWeight[i];
                    pMatrix[2, 3] += dP13[i] * pdWeight[i];
                    pMatrix[2, 4] += dP23[i] * pdWeight[i];
                    pMatrix[2, 5] += dP33[i] * pdWeight[i];
                }
                // Sums are divided by total weight and the upper triangle is mirrored, so only the
                // upper half needs accumulating above.
                for (i = 0; i < 6; i++)
                {
                    pVector[i] /= dWsum;
                    for (j = 0; j <= i; j++)
                    {
                        pMatrix[j, i] /= dWsum;
                        pMatrix[i, j] = pMatrix[j, i];
                    }
                }


                // Translation derivatives are the identity, so after normalising by total weight
                // these diagonal terms are exactly 1.
                pMatrix[3, 3] = 1.0;
                pMatrix[4, 4] = 1.0;
                pMatrix[5, 5] = 1.0;

                SysLinEq(pMatrix, pVector, pVecX);

                epsX1 = Math.Sqrt(Math.Abs(pVecX[0] * pVecX[0] + pVecX[1] * pVecX[1] + pVecX[2] * pVecX[2]));
                epsX2 = Math.Sqrt(Math.Abs(pVecX[3] * pVecX[3] + pVecX[4] * pVecX[4] + pVecX[5] * pVecX[5]));

                // Apply solutions
                dAlpha = pParms.Matrix.Alpha - pVecX[0];
                dBeta = pParms.Matrix.Beta - pVecX[1];
                dGamma = pParms.Matrix.Gamma - pVecX[2];
                dX = pParms.Origin.X - pVecX[3];
                dY = pParms.Origin.Y - pVecX[4];
                dZ = pParms.Origin.Z - pVecX[5];

                ParmsNew.SetTransform(dX, dY, dZ, dAlpha, dBeta, dGamma);

                // evaluate new set
                for (i = 0; i < nCountMeas; i++)
                {
                    pVecNomNew[i] = new CalDriveFileMeasurement(pVecNomTr[i]);
                    pVecNomNew[i].Point = ParmsNew.Multiply(pVecNomTr[i].Point);
                    pVecNomNew[i].AER = AzElRange.FromPoint(pVecNomNew[i].Point);
                }
                rmsNew = RMS_Transform(pVecNomC, pVecNomNew, pdWeight, nCountMeas);
                // A step that raises RMS by more than 1e-6 is discarded and pParms keeps the
                // previous transform.
                if (rmsNew > rmsBest + 1.0e-06)
                {
                    nStatus = 1;
                    break;  // exit while loop
                }
                pParms.SetTransform(ParmsNew);
                // On reaching the limit the last step is already applied, so pParms holds the 30th
                // update.
                if (nIter == nIterMax)
                {
                    nStatus = 2;
                    break;
                }

            } // while

            return nStatus;

        } // TB_UpdateTransform

        /// <returns>
        /// RMS
        /// </returns>
        static private double RMS_Transform(ICalDriveFileMeasurement[] pVecMeas, ICalDriveFileMeasurement[] pVecNomTr, double[] pDWeight, int nCount)
        {
            double rms = 0.0;
            double dX, dY, dZ;
            double dWsum = 0.0;

            for (int i = 0; i < nCount; i++)
            {
                dWsum += pDWeight[i];
                dX = pVecMeas[i].X - pVecNomTr[i].X;
                dY = pVecMeas[i].Y - pVecNomTr[i].Y;
                dZ = pVecMeas[i].Z - pVecNomTr[i].Z;
                rms += (dX * dX + dY * dY + dZ * dZ) * pDWeight[i];
            }

            // Weighted RMS of 3D distances; a zero total weight divides by zero and yields NaN or
            // infinity.
            return rms = Math.Sqrt(Math.Abs(rms / dWsum));
        } // RMS_Transform

        public void ResidualPoints(List<ICalDriveFileMeasurement> inner, List<ICalDriveFileMeasurement> outer, List<ICalDriveFileMeasurement> outerextra, List<ICalDriveFileMeasurement> fbb, ITMapper Mapper, AsiPoint3DCollection origin, AsiPoint3DCollection truth, AsiPoint3DCollection measured)
        {
            List<List<ICalDriveFileMeasurement>> ResPoints;
            List<AsiTransformationMatrix> Transforms;

            ResPoints = new List<List<ICalDriveFileMeasurement>>();
            Transforms = new List<AsiTransformationMatrix>();

            // Inner points are split into groups, each group starting at a TipBall entry; points
            // before the first TipBall get their own group, and drift verification points are
            // skipped.
            if (inner != null)
            {
                if (inner.Count > 0 && inner[0].TargetType != TargetType.TipBall)
                {
                    ResPoints.Add(new List<ICalDriveFileMeasurement>());
                }
                for (int i = 0; i < inner.Count; i++)
                {
                    if (inner[i].TargetType == TargetType.TipBall)
                    {
                        ResPoints.Add(new List<ICalDriveFileMeasurement>());
                    }
                    else
                    {
                        if (inner[i].DriftVerification == false)
                            ResPoints[ResPoints.Count - 1].Add(inner[i]);
                    }
                }
            }


            foreach (List<ICalDriveFileMeasurement> targetside in ResPoints)
            {
                Transforms.Add(new AsiTransformationMatrix());
                foreach (ICalDriveFileMeasurement c in targetside)
                    c.Calibrate(true, Mapper);
            }

            AsiPoint3DCollection truths = new AsiPoint3DCollection();
            // The first group's calibrated points seed the truths, so every group is matched to
            // them by index and must have no more points than the first.
            for (int i = 0; i < ResPoints[0].Count; i++)
            {
                truths.Add(ResPoints[0][i].Point);
            }

            double e = 1;
            int c2 = 0;
            // Alternates fitting each group to the current truths and averaging the
            // inverse-transformed points into new truths, until no truth moves more than 0.000004
            // or after 200 passes.
            while (e > 0.000004 && c2 < 200)
            {
                c2++;

                for (int n = 0; n < ResPoints.Count; n++)
                {
                    AsiLeastSquaresTransformation transform = new AsiLeastSquaresTransformation();
                    for (int t = 0; t < ResPoints[n].Count; t++)
                    {
                        // Only points with confidence above 50 take part in fitting, averaging and
                        // output.
                        if (ResPoints[n][t].Confidence > 50)
                        {
                            transform.AddControlPoint(ResPoints[n][t].Point, truths[t]);
                        }
                    }

                    AsiTransformationMatrix t1 = Transforms[n];
                    // A rigid fit without scale, so averaging mapped points does not shrink or
                    // stretch the truths.
                    transform.FitWithScale = false;
                    AsiVectorN v1 = new AsiVectorN(6);
                    transform.GenerateTransformationFromMeasuredToControl(ref t1, ref v1);
                }

                AsiPoint3DCollection idealpts = new AsiPoint3DCollection();
                List<int> counts = new List<int>();
                for (int i = 0; i < ResPoints[0].Count; i++)
                {
                    idealpts.Add(new AsiPoint3D());
                    counts.Add(0);
                }

                for (int n = 0; n < ResPoints.Count; n++)
                {
                    for (int p = 0; p < ResPoints[n].Count; p++)
                    {
                        if (ResPoints[n][p].Confidence > 50)
                        {
                            AsiPoint3D pt = Transforms[n].InverseMultiply(ResPoints[n][p].Point);
                            idealpts[p] += pt;
                            counts[p]++;
                        }
                    }
                }

                e = 0;
                for (int t = 0; t < idealpts.Count; t++)
                {
                    // A truth with no confident point in any group has a count of zero and this
                    // division does not produce a usable point.
                    idealpts[t] /= counts[t];
                    double e1 = idealpts[t].Distance(truths[t]);
                    if (e1 > e)
                        e = e1;
                    truths[t] = idealpts[t];
                }
            }

            for (int n = 0; n < ResPoints.Count; n++)
            {
                for (int p = 0; p < ResPoints[n].Count; p++)
                {
                    if (ResPoints[n][p].Confidence > 50)
                    {
                        // Outputs are added only for confident points, so origin, truth and
                        // measured stay aligned by index.
                        AsiPoint3D pt = Transforms[n].InverseMultiply(ResPoints[n][p].Point);
                        origin.Add(Transforms[n].Origin.Clone() as AsiPoint3D);
                        truth.Add(truths[p].Clone() as AsiPoint3D);
                        measured.Add(pt);
                    }
                }
            }
        }
    }
}
