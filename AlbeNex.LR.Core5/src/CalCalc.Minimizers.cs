// The FFC/FBB minimisers CalCalc calls. One source for both generations: AlbeNex.LR.Core6 compiles this
// file too, with CORE6 defined, into its own CalCalc.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
        // Mapper terms each minimiser fits. The front-sight/back-sight (FSBS) sets hold the terms
        // whose effect differs between the two faces; the inner-ball pair (axy) sets hold the
        // axis tilts and the harmonics a face change does not show. Harmonic k of dA1/dA3 is
        // dA1_ak/dA1_bk, of the Az scale dAz_kAzS/C, of dA2 dA2_ak/bk, of El dEl_kAzS/C.
        static readonly string[] FSBS_QC = { "dD1", "dA1", "dA3", "dA2", "dAz_AzS", "dAz_AzC", "dEl_2AzS", "dEl_2AzC", "dEl_ElS" };
        static readonly string[] FSBS_3 = FSBS_QC.Concat(Harm("dA1_a", "dA1_b", 2)).Concat(Harm("dA3_a", "dA3_b", 2)).Concat(Harm("dAz_", "AzS", "dAz_", "AzC", 3)).ToArray();
        static readonly string[] FSBS_6 = FSBS_3.Concat(Harm("dA1_a", "dA1_b", 4, 6)).Concat(Harm("dA3_a", "dA3_b", 4, 6)).Concat(Harm("dAz_", "AzS", "dAz_", "AzC", 5))
            .Concat(Harm("dEl_", "AzS", "dEl_", "AzC", 4, 6)).ToArray();
        static readonly string[] FSBS_9 = FSBS_6.Concat(Harm("dA1_a", "dA1_b", 8)).Concat(Harm("dA3_a", "dA3_b", 8)).Concat(Harm("dAz_", "AzS", "dAz_", "AzC", 7, 9))
            .Concat(Harm("dEl_", "AzS", "dEl_", "AzC", 8)).ToArray();
        static readonly string[] AXY = { "dAx", "dAy" };
        static readonly string[] AXY_123 = AXY.Concat(Harm("dA1_a", "dA1_b", 1, 3)).Concat(Harm("dA3_a", "dA3_b", 1, 3)).Concat(Harm("dAz_", "AzS", "dAz_", "AzC", 2)).ToArray();
        static readonly string[] AXY_6 = AXY_123.Concat(Harm("dA1_a", "dA1_b", 5)).Concat(Harm("dA3_a", "dA3_b", 5)).Concat(Harm("dAz_", "AzS", "dAz_", "AzC", 4, 6))
            .Concat(Harm("dA2_a", "dA2_b", 3, 5)).ToArray();
        static readonly string[] AXY_9 = AXY_6.Concat(Harm("dA1_a", "dA1_b", 7, 9)).Concat(Harm("dA3_a", "dA3_b", 7, 9)).Concat(Harm("dAz_", "AzS", "dAz_", "AzC", 8))
            .Concat(Harm("dA2_a", "dA2_b", 7, 9)).ToArray();
        static readonly string[] FBB_IB = { "dB_minus", "dA_minus", "dD_minus" };

        static IEnumerable<string> Harm(string a, string b, params int[] orders)
        {
            return orders.SelectMany(k => new[] { a + k, b + k });
        }

        static IEnumerable<string> Harm(string a, string aEnd, string b, string bEnd, params int[] orders)
        {
            return orders.SelectMany(k => new[] { a + (k == 1 ? "" : k.ToString()) + aEnd, b + (k == 1 ? "" : k.ToString()) + bEnd });
        }

        int CalculateFFCFSBS(ICalDriveFileMeasurement[] pVec_f, ICalDriveFileMeasurement[] pVec_b, ITMapper piMap, CompOut pCompOut, int nFlagClassify, int nHarmonics)
        {
            return FitFSBS(pVec_f, pVec_b, piMap, pCompOut, nFlagClassify, nHarmonics != 0 ? FSBS_3 : FSBS_QC);
        }

        int CalculateFFCFSBS6(ICalDriveFileMeasurement[] pVec_f, ICalDriveFileMeasurement[] pVec_b, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
        {
            return FitFSBS(pVec_f, pVec_b, piMap, pCompOut, nFlagClassify, FSBS_6);
        }

        int CalculateFFCFSBS9(ICalDriveFileMeasurement[] pVec_f, ICalDriveFileMeasurement[] pVec_b, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
        {
            return FitFSBS(pVec_f, pVec_b, piMap, pCompOut, nFlagClassify, FSBS_9);
        }

        int CalculateFFCaxy123(ICalDriveFileMeasurement[] pVecIn, int nCountBalls, int nCountViews, int[] pnAzIB, ITMapper piMap, CompOut pCompOut, int nFlagClassify, int nHarmonics)
        {
            return FitAxy(pVecIn, nCountBalls, nCountViews, pnAzIB, piMap, pCompOut, nFlagClassify, nHarmonics != 0 ? AXY_123 : AXY);
        }

        int CalculateFFC6axy123(ICalDriveFileMeasurement[] pVecIn, int nCountBalls, int nCountViews, int[] pnAzIB, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
        {
            return FitAxy(pVecIn, nCountBalls, nCountViews, pnAzIB, piMap, pCompOut, nFlagClassify, AXY_6);
        }

        int CalculateFFC9axy123(ICalDriveFileMeasurement[] pVecIn, int nCountBalls, int nCountViews, int[] pnAzIB, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
        {
            return FitAxy(pVecIn, nCountBalls, nCountViews, pnAzIB, piMap, pCompOut, nFlagClassify, AXY_9);
        }

        /// Fits the FSBS terms so the calibrated front and back sight of each pair coincide. The
        /// codes follow CalculateQCFSBSa: 3 too few pairs, 1 worst pair set to confidence 50
        /// (nFlagClassify 0), 2 a term still moved (nFlagClassify != 0), 0 otherwise.
        int FitFSBS(ICalDriveFileMeasurement[] pVec_f, ICalDriveFileMeasurement[] pVec_b, ITMapper piMap, CompOut pCompOut, int nFlagClassify, string[] terms)
        {
            TMapper map = piMap as TMapper;
            if (FSBSResiduals(pVec_f, pVec_b, map).Count < 3 * 10)
                return 3;
            bool moved = StepTerms(map, terms, m => FSBSResiduals(pVec_f, pVec_b, m));

            double dStdR = 0, dStdAz = 0, dStdEl = 0, dMaxDist = -100.0;
            int nUsed = 0, nIGap = 0;
            for (int i = 0; i < pVec_f.Length; i++)
            {
                if (!(pVec_f[i].Confidence > 50) || !(pVec_b[i].Confidence > 50)) continue;
                nUsed++;
                ICalDriveFileMeasurement pF = new CalDriveFileMeasurement(pVec_f[i]);
                pF.Calibrate(map);
                ICalDriveFileMeasurement pB = new CalDriveFileMeasurement(pVec_b[i]);
                pB.Calibrate(map);
                dStdR += (pF.Range - pB.Range) * (pF.Range - pB.Range);
                dStdAz += (pF.Az - pB.Az) * (pF.Az - pB.Az);
                dStdEl += (pF.El - pB.El) * (pF.El - pB.El);
                double dDist = pF.Point.Distance(pB.Point);
                if (dDist > dMaxDist)
                {
                    dMaxDist = dDist;
                    nIGap = i;
                }
            }
            pCompOut.m_dStdR_fb = Math.Sqrt(dStdR / (nUsed - 1));
            pCompOut.m_dStdAz_fb = R2D * Math.Sqrt(dStdAz / (nUsed - 1));
            pCompOut.m_dStdEl_fb = R2D * Math.Sqrt(dStdEl / (nUsed - 1));
            if (nFlagClassify == 0 && (pCompOut.m_dStdR_fb > 1.27E-05 || pCompOut.m_dStdAz_fb > R2D * DANTH / 2 || pCompOut.m_dStdEl_fb > R2D * DANTH / 2))
            {
                pVec_f[nIGap].Confidence = 50;
                pVec_b[nIGap].Confidence = 50;
                return 1;
            }
            return nFlagClassify != 0 && moved ? 2 : 0;
        }

        /// Fits the axy terms so every inner-ball distance stays the same in all views. The codes
        /// follow CalculateQC_axy: 26 when a term moved, plus 21 when (nFlagClassify 0, more than
        /// 70% of the readings used) the worst pair of readings was set to confidence 50.
        int FitAxy(ICalDriveFileMeasurement[] pVecIn, int nCountBalls, int nCountViews, int[] pnAzIB, ITMapper piMap, CompOut pCompOut, int nFlagClassify, string[] terms)
        {
            TMapper map = piMap as TMapper;
            int errorcode = StepTerms(map, terms, m => InterballResiduals(pVecIn, nCountBalls, nCountViews, pnAzIB, m, null)) ? 26 : 0;
            var used = new List<int>();
            List<double> res = InterballResiduals(pVecIn, nCountBalls, nCountViews, pnAzIB, map, used);
            int worst = 0;
            for (int i = 1; i < res.Count; i++)
                if (Math.Abs(res[i]) > Math.Abs(res[worst])) worst = i;
            pCompOut.m_dStdaxay = Math.Sqrt(res.Sum(r => r * r) / (res.Count - 1));
            int nIB = pnAzIB.Count(p => p == 0);
            if (nFlagClassify == 0 && res.Count > (int)(0.7 * nIB * nCountViews) && pCompOut.m_dStdaxay > 1.27E-05)
            {
                pVecIn[used[2 * worst]].Confidence = 50;
                pVecIn[used[2 * worst + 1]].Confidence = 50;
                errorcode += 21;
            }
            return errorcode;
        }

        /// FBBIB = the ball-bar inner balls: fits the minus terms, as CalculateFCKIB does, but
        /// against each ball pair's mean distance over the views instead of the end-on view.
        /// Codes as CalculateFCKIB: 2 terms moved (nFlagClassify != 0), 1 worst pair excluded.
        int CalculateFBBIB(ICalDriveFileMeasurement[] pVec, ITMapper piMap, int nCountBalls, int nCountViews, CompOut pCompOut, int nFlagClassify)
        {
            TMapper map = piMap as TMapper;
            bool moved = StepTerms(map, FBB_IB, m => InterballResiduals(pVec, nCountBalls, nCountViews, null, m, null));
            var used = new List<int>();
            List<double> res = InterballResiduals(pVec, nCountBalls, nCountViews, null, map, used);
            int worst = 0;
            for (int i = 1; i < res.Count; i++)
                if (Math.Abs(res[i]) > Math.Abs(res[worst])) worst = i;
            pCompOut.m_dStdFBBIB = Math.Sqrt(res.Sum(r => r * r) / (res.Count - 1));
            if (nFlagClassify == 0 && pCompOut.m_dStdFBBIB > 1.27e-05)
            {
                pVec[used[2 * worst]].Confidence = 50.0;
                pVec[used[2 * worst + 1]].Confidence = 50.0;
                return 1;
            }
            return nFlagClassify != 0 && moved ? 2 : 0;
        }

        /// X, Y and Z differences of the calibrated front and back sight of each used pair.
        static List<double> FSBSResiduals(ICalDriveFileMeasurement[] pVec_f, ICalDriveFileMeasurement[] pVec_b, TMapper map)
        {
            var res = new List<double>();
            for (int i = 0; i < pVec_f.Length; i++)
            {
                if (!(pVec_f[i].Confidence > 50) || !(pVec_b[i].Confidence > 50)) continue;
                ICalDriveFileMeasurement pF = new CalDriveFileMeasurement(pVec_f[i]);
                pF.Calibrate(map);
                ICalDriveFileMeasurement pB = new CalDriveFileMeasurement(pVec_b[i]);
                pB.Calibrate(map);
                res.Add(pF.X - pB.X);
                res.Add(pF.Y - pB.Y);
                res.Add(pF.Z - pB.Z);
            }
            return res;
        }

        /// Ball b of view v sits at b + v*nCountBalls. For each ball pair (those with pnAzIB 0
        /// when pnAzIB is given) seen in more than 2 views, the distance in each view minus the
        /// pair's mean distance; used gets the two reading indices of each residual.
        static List<double> InterballResiduals(ICalDriveFileMeasurement[] pVec, int nCountBalls, int nCountViews, int[] pnAzIB, TMapper map, List<int> used)
        {
            var res = new List<double>();
            int ith = 0;
            for (int k = 0; k < nCountBalls; k++)
            {
                for (int h = k + 1; h < nCountBalls; h++, ith++)
                {
                    if (pnAzIB != null && pnAzIB[ith] != 0) continue;
                    var dist = new List<double>();
                    var idx = new List<int>();
                    for (int p = 0; p < nCountViews; p++)
                    {
                        int i1 = k + p * nCountBalls, i2 = h + p * nCountBalls;
                        if (i2 >= pVec.Length || !(pVec[i1].Confidence > 50) || !(pVec[i2].Confidence > 50)) continue;
                        ICalDriveFileMeasurement c1 = new CalDriveFileMeasurement(pVec[i1]);
                        c1.Calibrate(map);
                        ICalDriveFileMeasurement c2 = new CalDriveFileMeasurement(pVec[i2]);
                        c2.Calibrate(map);
                        dist.Add(c1.Point.Distance(c2.Point));
                        idx.Add(i1);
                        idx.Add(i2);
                    }
                    if (dist.Count < 3) continue;
                    double mean = dist.Average();
                    res.AddRange(dist.Select(d => d - mean));
                    if (used != null) used.AddRange(idx);
                }
            }
            return res;
        }

        /// One linearised least-squares step of the named mapper terms on the residuals, the
        /// derivatives taken through the mapper by a small change of each term. Returns whether
        /// a term moved by more than its tolerance (5.08E-07 for the distance terms dD*, else
        /// R2D*DANTH/50).
        static bool StepTerms(TMapper map, string[] terms, Func<TMapper, List<double>> residuals)
        {
            const double h = 1e-6;
            int n = terms.Length;
            FieldInfo[] fields = terms.Select(t => typeof(TMapper).GetField(t)).ToArray();
            List<double> r0 = residuals(map);
            if (r0.Count <= n)
                return false;
            var jac = new double[n][];
            for (int t = 0; t < n; t++)
            {
                double old = (double)fields[t].GetValue(map);
                fields[t].SetValue(map, old + h);
                List<double> r1 = residuals(map);
                fields[t].SetValue(map, old);
                jac[t] = new double[r0.Count];
                for (int i = 0; i < r0.Count; i++)
                    jac[t][i] = (r1[i] - r0[i]) / h;
            }
            var a = new double[n, n];
            var b = new double[n];
            var x = new double[n];
            double maxDiag = 0;
            for (int t = 0; t < n; t++)
            {
                for (int s = 0; s < n; s++)
                    for (int i = 0; i < r0.Count; i++)
                        a[t, s] += jac[t][i] * jac[s][i];
                for (int i = 0; i < r0.Count; i++)
                    b[t] -= jac[t][i] * r0[i];
                maxDiag = Math.Max(maxDiag, a[t, t]);
            }
            // A slight damping keeps terms the data cannot tell apart from taking the solve apart.
            for (int t = 0; t < n; t++)
                a[t, t] += 1e-10 * maxDiag + 1e-300;
            SysLinEq(a, b, x);
            bool moved = false;
            for (int t = 0; t < n; t++)
            {
                fields[t].SetValue(map, (double)fields[t].GetValue(map) + x[t]);
                if (Math.Abs(x[t]) > (terms[t].StartsWith("dD") ? 5.08E-07 : R2D * DANTH / 50))
                    moved = true;
            }
            return moved;
        }
    }
}
