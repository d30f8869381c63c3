using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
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

                    dKIB[nElm++] = MeasurementC1.Point.Distance(MeasurementC2.Point);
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
