/*
 * Solves for single calibration parameters of a TMapper (dEl_ElC, dC_minus, dX0 with dY0, and dD2)
 * from pairs of drive file measurements whose true lengths are expected to agree. Each solver
 * saves and zeroes its parameter. It then calibrates new CalDriveFileMeasurement objects built
 * from the inputs, and turns every pair into a squared length plus a first-order term in that
 * parameter. The fit is written back into the mapper and quality figures into CompOut.
 * Measurements with confidence 50 or below are ignored. When classification is off and the spread
 * is too large, a solver lowers the worst pair to exactly 50, so a later call runs without it.
 */
using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core6
{
    internal partial class CalCalc
    {
        /// Calculate the elevation correction based on drive file measurements
        private int Calculate_bEl(ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVecIn, int nCountViews,
            int nCountBalls, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
        {
            // Estimates dEl_ElC by comparing, for up to six ball pairs, the squared distance seen
            // in every view of pVecIn with the squared distance in pVecOut. It then recalibrates
            // with the new value to measure the spread and possibly drop the worst view pair.
            // Returns 0, 24 or 27.
            ICalDriveFileMeasurement first;
            ICalDriveFileMeasurement second;
            // piMap must be a TMapper: the as cast yields null otherwise, and the first field
            // access throws.
            TMapper mapper = piMap as TMapper;
            // The four ball numbers are 1-based in CompOut and become 0-based here. ballIndex[k]
            // is ball k's offset within one view of pVecIn, while pVecOut is indexed by k itself.
            int[] ballIndex = new int[4];
            ballIndex[0] = pCompOut.m_n1_d2 - 1;
            ballIndex[1] = pCompOut.m_n2_d2 - 1;
            ballIndex[2] = pCompOut.m_n1_cm - 1;
            ballIndex[3] = pCompOut.m_n2_cm - 1;
            int errorCode = 0;
            int sampleCount = 0;
            int pairCount = 0;
            int worstFirst = 0;
            int worstSecond = 0;
            double dx;
            double dy;
            double dz;
            double firstDerX;
            double firstDerY;
            double firstDerZ;
            double secondDerX;
            double secondDerY;
            double secondDerZ;
            double distanceDiff;
            double maxDeviation = -1000.0;
            double oldElC;
            // Sized 6 because four balls give at most C(4,2) = 6 pairs; squaredDiffs and
            // linearDiffs likewise allow one entry per pair and view.
            double[] refLinear = new double[6];
            double[] refSquared = new double[6];
            int maxSamples = nCountViews * 6;
            double[] squaredDiffs = new double[maxSamples];
            double[] linearDiffs = new double[maxSamples];
            // The correction is zeroed before any Calibrate call, so X, Y and Z come out without
            // it and the linear term is the change of squared distance per unit of correction.
            // oldElC is kept for the change check and the fallback.
            oldElC = mapper.dEl_ElC;
            mapper.dEl_ElC = 0.0;
            int ball1;
            for (ball1 = 0; ball1 < 4; ball1++)
            {
                for (int ball2 = ball1 + 1; ball2 < 4; ball2++)
                {
                    // A pair is used only if its pVecOut ranges differ by more than 3.0 and its
                    // first-view pVecIn elevations differ by more than 0.5 * PIo4. Both passes
                    // apply the same test, so pairCount indexes the same pairs in each.
                    if (Math.Abs(pVecOut[ball1].Range - pVecOut[ball2].Range) <= 3.0 ||
                        Math.Abs(pVecIn[ballIndex[ball1]].El - pVecIn[ballIndex[ball2]].El) <= 0.5 * PIo4) continue;
                    first = new CalDriveFileMeasurement(pVecOut[ball1]);
                    first.Calibrate(mapper);
                    second = new CalDriveFileMeasurement(pVecOut[ball2]);
                    second.Calibrate(mapper);
                    // Per-axis sensitivity terms of each point; the linear value below combines
                    // them into the first-order change of the pair's squared distance.
                    firstDerZ = first.Range * Math.Cos(first.Az) * Math.Sin(first.El) *
                                Math.Cos(PIo4 - first.El / 2.0);
                    firstDerX = -first.Range * Math.Sin(first.Az) * Math.Sin(first.El) *
                                Math.Cos(PIo4 - first.El / 2.0);
                    firstDerY = -first.Range * Math.Cos(first.El) * Math.Cos(PIo4 - first.El / 2.0);
                    secondDerZ = second.Range * Math.Cos(second.Az) * Math.Sin(second.El) *
                                 Math.Cos(PIo4 - second.El / 2.0);
                    secondDerX = -second.Range * Math.Sin(second.Az) * Math.Sin(second.El) *
                                 Math.Cos(PIo4 - second.El / 2.0);
                    secondDerY = -second.Range * Math.Cos(second.El) * Math.Cos(PIo4 - second.El / 2.0);
                    dx = first.X - second.X;
                    dy = first.Y - second.Y;
                    dz = first.Z - second.Z;
                    // Reference values for this pair, subtracted from every view so only
                    // differences from pVecOut enter the fit.
                    refSquared[pairCount] = dx * dx + dy * dy + dz * dz;
                    refLinear[pairCount] = 2.0 * dx * (firstDerX - secondDerX) + 2.0 * dy * (firstDerY - secondDerY) +
                                           2.0 * dz * (firstDerZ - secondDerZ);
                    for (int view = 0; view < nCountViews; view++)
                    {
                        // pVecIn holds nCountBalls entries per view, view after view; e.g.
                        // nCountBalls 8, view 2 and ball offset 3 give index 19.
                        int index1 = ballIndex[ball1] + view * nCountBalls;
                        int index2 = ballIndex[ball2] + view * nCountBalls;
                        // Views where either ball has confidence 50 or less are skipped, which is
                        // how measurements marked at the end of this method drop out of later
                        // calls.
                        if (pVecIn[index1].Confidence <= 50.0 || pVecIn[index2].Confidence <= 50.0) continue;
                        first = new CalDriveFileMeasurement(pVecIn[index1]);
                        first.Calibrate(mapper);
                        second = new CalDriveFileMeasurement(pVecIn[index2]);
                        second.Calibrate(mapper);
                        firstDerZ = first.Range * Math.Cos(first.Az) * Math.Sin(first.El) *
                                    Math.Cos(PIo4 - first.El / 2.0);
                        firstDerX = -first.Range * Math.Sin(first.Az) * Math.Sin(first.El) *
                                    Math.Cos(PIo4 - first.El / 2.0);
                        firstDerY = -first.Range * Math.Cos(first.El) * Math.Cos(PIo4 - first.El / 2.0);
                        secondDerZ = second.Range * Math.Cos(second.Az) * Math.Sin(second.El) *
                                     Math.Cos(PIo4 - second.El / 2.0);
                        secondDerX = -second.Range * Math.Sin(second.Az) * Math.Sin(second.El) *
                                     Math.Cos(PIo4 - second.El / 2.0);
                        secondDerY = -second.Range * Math.Cos(second.El) * Math.Cos(PIo4 - second.El / 2.0);
                        dx = first.X - second.X;
                        dy = first.Y - second.Y;
                        dz = first.Z - second.Z;
                        // Each sample is one equation squaredDiff + linearDiff·c ≈ 0 in the
                        // unknown correction c.
                        squaredDiffs[sampleCount] = dx * dx + dy * dy + dz * dz - refSquared[pairCount];
                        linearDiffs[sampleCount] = 2.0 * dx * (firstDerX - secondDerX) +
                                                   2.0 * dy * (firstDerY - secondDerY) +
                                                   2.0 * dz * (firstDerZ - secondDerZ) - refLinear[pairCount];
                        sampleCount++;
                    }

                    // pairCount advances for every accepted pair, even when all of its views were
                    // skipped.
                    pairCount++;
                }
            }

            // Number of second-pass samples that must be exceeded before an outlier may be
            // dropped; e.g. 3 pairs and 10 views give 3·7 − 1 = 20, and with fewer than 2 pairs it
            // is nCountViews − 3.
            int minSamples = pairCount * (nCountViews - 3) - 1;
            if (pairCount < 2)
            {
                minSamples = nCountViews - 3;
            }

            // The ratio of AverageProduct(squared, linear) to AverageProduct(linear, linear) is
            // the slope c that best fits squaredDiff + linearDiff·c = 0 over all samples; R2D
            // rescales it.
            double meanLinearSquared = AverageProduct(linearDiffs, linearDiffs, 0, sampleCount);
            if (sampleCount > 0 && meanLinearSquared > 0)
                mapper.dEl_ElC = -R2D * AverageProduct(squaredDiffs, linearDiffs, 0, sampleCount) /
                                 meanLinearSquared;
            else
            {
                // With no usable samples, or no spread in the linear terms, the prior value is put
                // back and 27 is returned, so the second pass runs with the old correction.
                mapper.dEl_ElC = oldElC;
                errorCode = 27;
            }
            // A jump of more than R2D * DANTH / 50 from the prior value is also flagged 27, but
            // the new value is kept.
            if (Math.Abs(mapper.dEl_ElC - oldElC) > R2D * DANTH / 50.0)
            {
                errorCode = 27;
            }

            // Second pass: every point is recalibrated with the new dEl_ElC, so both the reference
            // and per-view distances reflect the fitted correction.
            pCompOut.m_dStd_cm = 0.0;
            pairCount = 0;
            sampleCount = 0;
            for (ball1 = 0; ball1 < 4; ball1++)
            {
                for (int ball2 = ball1 + 1; ball2 < 4; ball2++)
                {
                    if (Math.Abs(pVecOut[ball1].Range - pVecOut[ball2].Range) <= 3.0 ||
                        Math.Abs(pVecIn[ballIndex[ball1]].El - pVecIn[ballIndex[ball2]].El) <= 0.5 * PIo4) continue;
                    first = new CalDriveFileMeasurement(pVecOut[ball1]);
                    first.Calibrate(mapper);
                    second = new CalDriveFileMeasurement(pVecOut[ball2]);
                    second.Calibrate(mapper);
                    dx = first.X - second.X;
                    dy = first.Y - second.Y;
                    dz = first.Z - second.Z;
                    refSquared[pairCount] = dx * dx + dy * dy + dz * dz;
                    for (int view = 0; view < nCountViews; view++)
                    {
                        int index1 = ballIndex[ball1] + view * nCountBalls;
                        int index2 = ballIndex[ball2] + view * nCountBalls;
                        if (pVecIn[index1].Confidence <= 50.0 || pVecIn[index2].Confidence <= 50.0) continue;
                        first = new CalDriveFileMeasurement(pVecIn[index1]);
                        first.Calibrate(mapper);
                        second = new CalDriveFileMeasurement(pVecIn[index2]);
                        second.Calibrate(mapper);
                        dx = first.X - second.X;
                        dy = first.Y - second.Y;
                        dz = first.Z - second.Z;
                        squaredDiffs[sampleCount] = dx * dx + dy * dy + dz * dz - refSquared[pairCount];
                        // Accumulates the squared difference of plain distances, not squared
                        // distances, for the standard deviation below.
                        distanceDiff = Math.Sqrt(dx * dx + dy * dy + dz * dz) - Math.Sqrt(refSquared[pairCount]);
                        pCompOut.m_dStd_cm += distanceDiff * distanceDiff;
                        // The worst view pair is the one with the largest absolute
                        // squared-distance difference. maxDeviation starts at −1000 so the first
                        // sample always wins, and worstFirst and worstSecond stay 0 when there are
                        // no samples.
                        if (Math.Abs(squaredDiffs[sampleCount]) > maxDeviation)
                        {
                            maxDeviation = Math.Abs(squaredDiffs[sampleCount]);
                            worstFirst = index1;
                            worstSecond = index2;
                        }

                        sampleCount++;
                    }

                    pairCount++;
                }
            }

            // Sample standard deviation of the distance differences, with n − 1 as divisor.
            pCompOut.m_dStd_cm = Math.Sqrt(pCompOut.m_dStd_cm / (sampleCount - 1));
            // An outlier is dropped only when classification is off, the spread exceeds 0.0000127,
            // no 27 was raised and there are more than minSamples samples. Setting confidence to
            // exactly 50 makes the > 50 tests skip both measurements next time.
            if (nFlagClassify == 0 && pCompOut.m_dStd_cm > 0.0000127 && errorCode == 0 &&
                sampleCount > minSamples)
            {
                errorCode += 24;
                pVecIn[worstFirst].Confidence = 50.0;
                pVecIn[worstSecond].Confidence = 50.0;
            }

            return errorCode;
        }

        /// Calculate c_minus based on drive file measurements
        private int Calculate_cm(ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVec_cm,
            ITMapper piMap, CompOut pCompOut, int nFlagClassify)
        {
            // Estimates dC_minus from pairs formed by consecutive entries (2k, 2k+1): pVecOut
            // supplies reference pairs and pVec_cm measured pairs, each used only if both
            // confidences exceed 50. Returns 0, 21, 24 or 27.
            var mapper = piMap as TMapper;
            int refCount = pVecOut.Length;
            int pairTotal = pVec_cm.Length / 2;
            int refPairs = 0;
            int pairs = 0;
            int errorCode = 0;
            double dx;
            double dy;
            double dz;
            double firstDerX;
            double firstDerY;
            double firstDerZ;
            double secondDerX;
            double secondDerY;
            double secondDerZ;
            // Sized by the full counts, although only refPairs and pairs entries are filled.
            var refLinear = new double[refCount];
            var refSquared = new double[refCount];
            var linear = new double[pairTotal];
            var squared = new double[pairTotal];
            var residuals = new double[pairTotal];
            double oldCMinus;
            oldCMinus = mapper.dC_minus;
            // Calibrating with dC_minus at zero makes linear the first-order change of squared
            // length per unit of dC_minus.
            mapper.dC_minus = 0.0;
            int index;
            // pVecOut must have even length, since index + 1 is read for every even index.
            for (index = 0; index < refCount; index += 2)
            {
                if (!(pVecOut[index].Confidence > 50.0) || !(pVecOut[index + 1].Confidence > 50.0)) continue;
                ICalDriveFileMeasurement first = new CalDriveFileMeasurement(pVecOut[index]);
                first.Calibrate(mapper);
                ICalDriveFileMeasurement second = new CalDriveFileMeasurement(pVecOut[index + 1]);
                second.Calibrate(mapper);
                // These sensitivity terms lack the Cos(PIo4 − El/2) factor used by Calculate_bEl.
                firstDerZ = first.Range * Math.Cos(first.Az) * Math.Sin(first.El);
                firstDerX = -first.Range * Math.Sin(first.Az) * Math.Sin(first.El);
                firstDerY = -first.Range * Math.Cos(first.El);
                secondDerZ = second.Range * Math.Cos(second.Az) * Math.Sin(second.El);
                secondDerX = -second.Range * Math.Sin(second.Az) * Math.Sin(second.El);
                secondDerY = -second.Range * Math.Cos(second.El);
                dx = first.X - second.X;
                dy = first.Y - second.Y;
                dz = first.Z - second.Z;
                refSquared[refPairs] = dx * dx + dy * dy + dz * dz;
                refLinear[refPairs] = 2.0 * dx * (firstDerX - secondDerX) + 2.0 * dy * (firstDerY - secondDerY) +
                                      2.0 * dz * (firstDerZ - secondDerZ);
                refPairs++;
            }

            for (index = 0; index < pairTotal; ++index)
            {
                if (!(pVec_cm[2 * index].Confidence > 50.0) ||
                    !(pVec_cm[(2 * index) + 1].Confidence > 50.0)) continue;
                ICalDriveFileMeasurement first = new CalDriveFileMeasurement(pVec_cm[2 * index]);
                first.Calibrate(mapper);
                ICalDriveFileMeasurement second = new CalDriveFileMeasurement(pVec_cm[(2 * index) + 1]);
                second.Calibrate(mapper);
                firstDerZ = first.Range * Math.Cos(first.Az) * Math.Sin(first.El);
                firstDerX = -first.Range * Math.Sin(first.Az) * Math.Sin(first.El);
                firstDerY = -first.Range * Math.Cos(first.El);
                secondDerZ = second.Range * Math.Cos(second.Az) * Math.Sin(second.El);
                secondDerX = -second.Range * Math.Sin(second.Az) * Math.Sin(second.El);
                secondDerY = -second.Range * Math.Cos(second.El);
                dx = first.X - second.X;
                dy = first.Y - second.Y;
                dz = first.Z - second.Z;
                squared[pairs] = dx * dx + dy * dy + dz * dz;
                linear[pairs] = 2.0 * dx * (firstDerX - secondDerX) + 2.0 * dy * (firstDerY - secondDerY) +
                                2.0 * dz * (firstDerZ - secondDerZ);
                pairs++;
            }

            // At least NEQMIN measured pairs are required; otherwise the method returns 21.
            if (pairs >= NEQMIN)
            {
                // Every reference pair is matched with every measured pair, giving refPairs ×
                // pairs estimates.
                int estimateCount = refPairs * pairs;
                double[] estimates = new double[estimateCount];
                int estimate = 0;
                for (index = 0; index < refPairs; ++index)
                {
                    for (int pair = 0; pair < pairs; pair++)
                    {
                        // Solves squared + linear·c = refSquared + refLinear·c for c, the value at
                        // which both pair lengths agree to first order. E.g. squared 100.2,
                        // refSquared 100, refLinear 0.5 and linear 0.1 give c = 0.2 / 0.4 = 0.5.
                        estimates[estimate] = (squared[pair] - refSquared[index]) / (refLinear[index] - linear[pair]);
                        estimate++;
                    }
                }

                // The mean of all estimates becomes dC_minus and their spread becomes m_dDcm, both
                // then multiplied by R2D. The worst index from this call is replaced by the next
                // MeanStdArray call.
                MeanStdArray(estimates, estimateCount, out var meanCMinus, out var std, out int worst);
                mapper.dC_minus = meanCMinus;
                pCompOut.m_dDcm = std;
                pCompOut.m_dDcm = R2D * pCompOut.m_dDcm;
                mapper.dC_minus = R2D * mapper.dC_minus;
                // Flags 27 when the value moves by more than R2D * DANTH / 50, keeping the new
                // value.
                if (Math.Abs(mapper.dC_minus - oldCMinus) > R2D * DANTH / 50.0)
                {
                    errorCode = 27;
                }

                for (index = 0; index < pairs; ++index)
                {
                    // Predicted squared length of each measured pair with the fitted value; D2R
                    // undoes the R2D scaling applied above.
                    residuals[index] = squared[index] + linear[index] * D2R * mapper.dC_minus;
                }

                MeanStdArray(residuals, pairs, out var meanSquared, out var std2, out worst);
                // Since a change in d² is about 2d times a change in d, dividing the spread by
                // 2·sqrt(mean d²) turns it into a spread in length.
                pCompOut.m_dStd_cm = std2 / (2.0 * Math.Sqrt(meanSquared));
                // Strictly more than NEQMIN pairs are needed so one can be removed. worst indexes
                // accepted pairs only, so the loop replays the same confidence test to find the
                // matching pVec_cm entries; this relies on confidences being unchanged since the
                // first pass.
                if (pairs > NEQMIN && nFlagClassify == 0 && pCompOut.m_dStd_cm > 0.0000127 && errorCode == 0)
                {
                    errorCode += 24;
                    estimateCount = 0;
                    for (index = 0; index < pairTotal; ++index)
                    {
                        if (!(pVec_cm[2 * index].Confidence > 50.0) ||
                            !(pVec_cm[(2 * index) + 1].Confidence > 50.0)) continue;
                        if (estimateCount == worst)
                        {
                            pVec_cm[2 * index].Confidence = 50.0;
                            pVec_cm[(2 * index) + 1].Confidence = 50.0;
                            break;
                        }

                        estimateCount++;
                    }
                }
            }
            else
            {
                errorCode = 21;
            }

            return errorCode;
        }

        /// Calculate x0 and y0 based on drive file measurements
        private int Calculate_x0y0(ICalDriveFileMeasurement[] pVec_x0y0, ITMapper piMap, CompOut pCompOut,
            int nFlagClassify)
        {
            // Estimates dX0 and dY0 together from pairs (2k, 2k+1) of pVec_x0y0 with no reference
            // set, choosing the values that make the linearized squared lengths of all accepted
            // pairs as equal as possible. Returns 0, 19, 22 or 25.
            var mapper = piMap as TMapper;
            int pairTotal = pVec_x0y0.Length / 2;
            int pairs = 0;
            int errorCode = 0;
            // Two unknowns are fitted, so two more pairs than NEQMIN are required.
            int minPairs = NEQMIN + 2;
            double oldX0;
            oldX0 = mapper.dX0;
            double oldY0;
            oldY0 = mapper.dY0;
            double sumX = 0.0;
            double sumY = 0.0;
            double sumXX = 0.0;
            double sumYY = 0.0;
            double sumXY = 0.0;
            double sumSquared = 0.0;
            double sumXSquared = 0.0;
            double sumYSquared = 0.0;
            var coefX = new double[pairTotal];
            var coefY = new double[pairTotal];
            var squared = new double[pairTotal];
            var residuals = new double[pairTotal];
            // Both offsets are zeroed before calibration, so coefX and coefY give the first-order
            // change of squared length per unit of dX0 and dY0.
            mapper.dX0 = 0.0;
            mapper.dY0 = 0.0;
            for (int i = 0; i < pairTotal; i++)
            {
                if (!(pVec_x0y0[2 * i].Confidence > 50.0) ||
                    !(pVec_x0y0[(2 * i) + 1].Confidence > 50.0)) continue;
                ICalDriveFileMeasurement first = new CalDriveFileMeasurement(pVec_x0y0[2 * i]);
                first.Calibrate(mapper);
                ICalDriveFileMeasurement second = new CalDriveFileMeasurement(pVec_x0y0[(2 * i) + 1]);
                second.Calibrate(mapper);
                double cosEl1 = Math.Cos(first.El);
                double sinEl1 = Math.Sin(first.El);
                double sinAz1 = Math.Sin(first.Az);
                double cosAz1 = Math.Cos(first.Az);
                double cosEl2 = Math.Cos(second.El);
                double sinEl2 = Math.Sin(second.El);
                double sinAz2 = Math.Sin(second.Az);
                double cosAz2 = Math.Cos(second.Az);
                // Per-axis sensitivities of a point's Z, X and Y to x0 and y0, built only from
                // that point's elevation and azimuth.
                double x0CoefZ1 = -sinEl1 * cosAz1 * cosAz1 + sinAz1 * sinAz1;
                double x0CoefX1 = (sinEl1 + 1.0) * sinAz1 * cosAz1;
                double x0CoefY1 = cosEl1 * cosAz1;
                double y0CoefZ1 = (sinEl1 + 1.0) * sinAz1 * cosAz1;
                double y0CoefX1 = -sinEl1 * sinAz1 * sinAz1 + cosAz1 * cosAz1;
                double y0CoefY1 = -cosEl1 * sinAz1;
                double x0CoefZ2 = -sinEl2 * cosAz2 * cosAz2 + sinAz2 * sinAz2;
                double x0CoefX2 = (sinEl2 + 1.0) * sinAz2 * cosAz2;
                double x0CoefY2 = cosEl2 * cosAz2;
                double y0CoefZ2 = (sinEl2 + 1.0) * sinAz2 * cosAz2;
                double y0CoefX2 = -sinEl2 * sinAz2 * sinAz2 + cosAz2 * cosAz2;
                double y0CoefY2 = -cosEl2 * sinAz2;
                double dx = first.X - second.X;
                double dy = first.Y - second.Y;
                double dz = first.Z - second.Z;
                squared[pairs] = dx * dx + dy * dy + dz * dz;
                coefX[pairs] = 2.0 * dx * (x0CoefX1 - x0CoefX2) + 2.0 * dy * (x0CoefY1 - x0CoefY2) +
                               2.0 * dz * (x0CoefZ1 - x0CoefZ2);
                coefY[pairs] = (2.0 * dx * (y0CoefX1 - y0CoefX2) + 2.0 * dy * (y0CoefY1 - y0CoefY2)) +
                               2.0 * dz * (y0CoefZ1 - y0CoefZ2);
                // Running sums for the 2×2 normal equations; dividing them by pairs below turns
                // them into means.
                sumX += coefX[pairs];
                sumY += coefY[pairs];
                sumXX += coefX[pairs] * coefX[pairs];
                sumYY += coefY[pairs] * coefY[pairs];
                sumXY += coefX[pairs] * coefY[pairs];
                sumSquared += squared[pairs];
                sumXSquared += coefX[pairs] * squared[pairs];
                sumYSquared += coefY[pairs] * squared[pairs];
                pairs++;
            }

            if (pairs >= minPairs)
            {
                sumX /= pairs;
                sumY /= pairs;
                sumXX /= pairs;
                sumYY /= pairs;
                sumXY /= pairs;
                sumSquared /= pairs;
                sumXSquared /= pairs;
                sumYSquared /= pairs;
                // These are negated variances and covariances, e.g. varX = mean(a)² − mean(a²) =
                // −Var(a); the signs cancel in Cramer's rule.
                double varX = (sumX * sumX) - sumXX;
                double varY = (sumY * sumY) - sumYY;
                double covXY = (sumX * sumY) - sumXY;
                double covXSquared = (sumX * sumSquared) - sumXSquared;
                double covYSquared = (sumY * sumSquared) - sumYSquared;
                // Cramer's rule on the equations that minimise the variance of s + dX0·a + dY0·b,
                // with a = coefX, b = coefY and s = squared. The equations are dX0·Var(a) +
                // dY0·Cov(a,b) = −Cov(a,s) and dX0·Cov(a,b) + dY0·Var(b) = −Cov(b,s).
                double determinant = (varX * varY) - (covXY * covXY);
                mapper.dX0 = ((covXY * covYSquared) - (covXSquared * varY)) / determinant;
                mapper.dY0 = ((covXY * covXSquared) - (covYSquared * varX)) / determinant;
                // Flags 25 if either offset moves by more than 5.08e-07 from its prior value; the
                // new values stay in the mapper.
                if (Math.Max(Math.Abs(mapper.dX0 - oldX0), Math.Abs(mapper.dY0 - oldY0)) > 5.08e-07)
                {
                    errorCode = 25;
                }

                // Each residual is minus the deviation of the pair's corrected squared length from
                // the mean, so their spread is what the fit leaves unexplained.
                for (int j = 0; j < pairs; j++)
                {
                    residuals[j] = sumSquared - squared[j] - mapper.dX0 * (coefX[j] - sumX) -
                       mapper.dY0 * (coefY[j] - sumY);
                }

                MeanStdArray(residuals, pairs, out var mean, out var std, out var worst);
                // The spread is scaled to length by 2·sqrt(mean squared length). m_dDx0y0 takes
                // the larger of the two per-axis figures, with sumXX and sumYY now holding mean
                // squares.
                pCompOut.m_dStdx0y0 = std / (2.0 * Math.Sqrt(sumSquared));
                pCompOut.m_dDx0y0 = 0.25 * Math.Max(std / Math.Sqrt(sumXX), std / Math.Sqrt(sumYY));
                // Strictly more than minPairs are needed to drop one. The worst pair is located by
                // replaying the confidence test and gets confidence 50, so later calls skip it.
                if (pairs > minPairs && nFlagClassify == 0 && pCompOut.m_dStdx0y0 > 0.0000127 && errorCode == 0)
                {
                    residuals[worst] = residuals[pairs - 1];
                    MeanStdArray(residuals, pairs - 1, out mean, out std, out int _);
                    errorCode += 22;
                    pairs = 0;
                    for (int k = 0; k < pairTotal; k++)
                    {
                        if (!(pVec_x0y0[2 * k].Confidence > 50.0) ||
                            !(pVec_x0y0[(2 * k) + 1].Confidence > 50.0)) continue;
                        if (pairs == worst)
                        {
                            pVec_x0y0[2 * k].Confidence = 50.0;
                            pVec_x0y0[(2 * k) + 1].Confidence = 50.0;
                            break;
                        }

                        pairs++;
                    }
                }
            }
            else
            {
                errorCode = 19;
            }

            return errorCode;
        }

        /// Calculate d2 based on drive file measurements
        private int Calculate_d2(ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVec_d2, ITMapper piMap,
            CompOut pCompOut, int nFlagClassify)
        {
            // Estimates dD2 in the same way Calculate_cm estimates dC_minus, using sensitivity
            // terms built from half-angle functions of elevation. Unlike that solver, the result
            // gets no R2D scaling and the change limit is 5.08e-07. Returns 0, 21, 24 or 27.
            var mapper = piMap as TMapper;
            int refCount = pVecOut.Length;
            int pairTotal = pVec_d2.Length / 2;
            int refPairs = 0;
            int pairs = 0;
            int errorCode = 0;
            double dx;
            double dy;
            double dz;
            double sinEl1;
            double cosHalf1;
            double sinHalf1;
            double sinAz1;
            double cosAz1;
            double sinEl2;
            double cosHalf2;
            double sinHalf2;
            double sinAz2;
            double cosAz2;
            double firstDerX;
            double firstDerY;
            double firstDerZ;
            double secondDerX;
            double secondDerY;
            double secondDerZ;
            var refLinear = new double[refCount];
            var refSquared = new double[refCount];
            var linear = new double[pairTotal];
            var squared = new double[pairTotal];
            var residuals = new double[pairTotal];
            double oldD2;
            oldD2 = mapper.dD2;
            // dD2 is zeroed so calibration excludes it, making linear the change of squared length
            // per unit of dD2.
            mapper.dD2 = 0.0;
            int index;
            for (index = 0; index < refCount; index += 2)
            {
                if (!(pVecOut[index].Confidence > 50.0) ||
                    !(pVecOut[index + 1].Confidence > 50.0)) continue;
                ICalDriveFileMeasurement first = new CalDriveFileMeasurement(pVecOut[index]);
                first.Calibrate(mapper);
                ICalDriveFileMeasurement second = new CalDriveFileMeasurement(pVecOut[index + 1]);
                second.Calibrate(mapper);
                sinEl1 = Math.Sin(first.El);
                cosHalf1 = Math.Cos(PIo4 - first.El / 2.0);
                sinHalf1 = Math.Sin(PIo4 - first.El / 2.0);
                sinAz1 = Math.Sin(first.Az);
                cosAz1 = Math.Cos(first.Az);
                sinEl2 = Math.Sin(second.El);
                cosHalf2 = Math.Cos(PIo4 - second.El / 2.0);
                sinHalf2 = Math.Sin(PIo4 - second.El / 2.0);
                sinAz2 = Math.Sin(second.Az);
                cosAz2 = Math.Cos(second.Az);
                // Sensitivity terms of a point to d2; unlike the angle solvers, they carry no
                // range factor.
                firstDerZ = 2.0 * cosHalf1 * (1.0 - sinHalf1) * cosAz1;
                firstDerX = -2.0 * cosHalf1 * (1.0 - sinHalf1) * sinAz1;
                firstDerY = -sinEl1 - 2.0 * sinHalf1;
                secondDerZ = 2.0 * cosHalf2 * (1.0 - sinHalf2) * cosAz2;
                secondDerX = -2.0 * cosHalf2 * (1.0 - sinHalf2) * sinAz2;
                secondDerY = -sinEl2 - 2.0 * sinHalf2;
                dx = first.X - second.X;
                dy = first.Y - second.Y;
                dz = first.Z - second.Z;
                refSquared[refPairs] = dx * dx + dy * dy + dz * dz;
                refLinear[refPairs] = 2.0 * dx * (firstDerX - secondDerX) + 2.0 * dy * (firstDerY - secondDerY) +
                                      2.0 * dz * (firstDerZ - secondDerZ);
                refPairs++;
            }

            for (index = 0; index < pairTotal; ++index)
            {
                if (!(pVec_d2[2 * index].Confidence > 50.0) ||
                    !(pVec_d2[(2 * index) + 1].Confidence > 50.0)) continue;
                ICalDriveFileMeasurement first = new CalDriveFileMeasurement(pVec_d2[2 * index]);
                first.Calibrate(mapper);
                ICalDriveFileMeasurement second = new CalDriveFileMeasurement(pVec_d2[(2 * index) + 1]);
                second.Calibrate(mapper);
                sinEl1 = Math.Sin(first.El);
                cosHalf1 = Math.Cos(PIo4 - first.El / 2.0);
                sinHalf1 = Math.Sin(PIo4 - first.El / 2.0);
                sinAz1 = Math.Sin(first.Az);
                cosAz1 = Math.Cos(first.Az);
                sinEl2 = Math.Sin(second.El);
                cosHalf2 = Math.Cos(PIo4 - second.El / 2.0);
                sinHalf2 = Math.Sin(PIo4 - second.El / 2.0);
                sinAz2 = Math.Sin(second.Az);
                cosAz2 = Math.Cos(second.Az);
                firstDerZ = 2.0 * cosHalf1 * (1.0 - sinHalf1) * cosAz1;
                firstDerX = -2.0 * cosHalf1 * (1.0 - sinHalf1) * sinAz1;
                firstDerY = -sinEl1 - 2.0 * sinHalf1;
                secondDerZ = 2.0 * cosHalf2 * (1.0 - sinHalf2) * cosAz2;
                secondDerX = -2.0 * cosHalf2 * (1.0 - sinHalf2) * sinAz2;
                secondDerY = -sinEl2 - 2.0 * sinHalf2;
                dx = first.X - second.X;
                dy = first.Y - second.Y;
                dz = first.Z - second.Z;
                squared[pairs] = dx * dx + dy * dy + dz * dz;
                linear[pairs] = 2.0 * dx * (firstDerX - secondDerX) + 2.0 * dy * (firstDerY - secondDerY) +
                                2.0 * dz * (firstDerZ - secondDerZ);
                pairs++;
            }

            if (pairs >= NEQMIN)
            {
                int estimateCount = refPairs * pairs;
                double[] estimates = new double[estimateCount];
                int estimate = 0;
                for (index = 0; index < refPairs; ++index)
                {
                    for (int pair = 0; pair < pairs; pair++)
                    {
                        // The same first-order crossing as for dC_minus: the d2 at which this
                        // measured pair's length matches the reference pair's.
                        estimates[estimate] = (squared[pair] - refSquared[index]) / (refLinear[index] - linear[pair]);
                        estimate++;
                    }
                }

                MeanStdArray(estimates, estimateCount, out var meanD2, out var std, out int worst);
                mapper.dD2 = meanD2;
                pCompOut.m_dDd2 = std;
                if (Math.Abs(mapper.dD2 - oldD2) > 5.08e-07)
                {
                    errorCode = 27;
                }

                for (index = 0; index < pairs; ++index)
                {
                    // Predicted squared length with the fitted dD2; no unit conversion is applied
                    // here.
                    residuals[index] = squared[index] + linear[index] * mapper.dD2;
                }

                MeanStdArray(residuals, pairs, out var meanSquared, out var std2, out worst);
                pCompOut.m_dStd2 = std2 / (2.0 * Math.Sqrt(meanSquared));
                // The outlier step mirrors Calculate_cm: more than NEQMIN pairs, a spread above
                // 0.0000127 and no earlier error. The worst accepted pair is found by replaying
                // the confidence filter.
                if (pairs > NEQMIN && nFlagClassify == 0 && pCompOut.m_dStd2 > 0.0000127 &&
                    errorCode == 0)
                {
                    errorCode += 24;
                    estimateCount = 0;
                    for (index = 0; index < pairTotal; ++index)
                    {
                        if (!(pVec_d2[2 * index].Confidence > 50.0) ||
                            !(pVec_d2[(2 * index) + 1].Confidence > 50.0)) continue;
                        if (estimateCount == worst)
                        {
                            pVec_d2[2 * index].Confidence = 50.0;
                            pVec_d2[(2 * index) + 1].Confidence = 50.0;
                            break;
                        }

                        estimateCount++;
                    }
                }
            }
            else
            {
                errorCode = 21;
            }

            return errorCode;
        }

        /// <summary>
        /// Returns through arr a new array holding the first nNewSize elements, which refer to the
        /// same objects. nNewSize must not exceed arr.Length, so this can only shrink an array or
        /// keep its size.
        /// </summary>
        private void ResizeArray(ref ICalDriveFileMeasurement[] arr, int nNewSize)
        {
            // The buffer is a CalDriveFileMeasurement[]; through array covariance, storing an
            // element of another ICalDriveFileMeasurement type throws ArrayTypeMismatchException.
            var buffer = new CalDriveFileMeasurement[nNewSize];
            ICalDriveFileMeasurement[] resized = buffer;
            for (int i = 0; i < nNewSize; i++)
            {
                resized[i] = arr[i];
            }

            arr = resized;
        }
    }
}
