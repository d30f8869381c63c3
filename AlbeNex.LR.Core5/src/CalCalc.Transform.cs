using System;
using System.Collections.Generic;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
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

            if (ResPoints.Count == 0)
                return;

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
