/*
 * Estimates calibration corrections stored on a TMapper: an elevation term (dEl_ElC), dC_minus,
 * the offset pair dX0/dY0 and dD2. Each one compares the squared separations of pairs of ball
 * measurements. Each solver saves the mapper's current value and zeroes it. It then calibrates
 * every pair whose two measurements have Confidence above 50, fits the unknown linearly, writes
 * the result back into the mapper, and fills spread figures in CompOut. The integer result is a
 * status code, set when the new value differs from the saved one by more than a threshold or when
 * too few samples exist. When nFlagClassify is zero and the scatter exceeds a fixed limit, one
 * pair chosen by the fit has its Confidence lowered to 50, so the >50 test drops it on later
 * calls.
 */
using System;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Core5
{
  internal partial class CalCalc
  {
    #region Methods

    /// <summary>
    /// Fits dEl_ElC in two passes over the first four entries of pVecOut, which must hold at least
    /// four, and the matching balls in every view of pVecIn. Ball b of view k is pVecIn[(b-1) +
    /// k*nCountBalls]. Returns 0, 24 or 27.
    /// </summary>
    private int Calculate_bEl(
      ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVecIn, int nCountViews, int nCountBalls,
      ITMapper piMap, CompOut pCompOut, int nFlagClassify)
    {
      TMapper m = piMap as TMapper;
      // The CompOut fields are 1-based ball numbers, so 1 is subtracted. Slot i of idx corresponds
      // to reference point pVecOut[i].
      int[] idx = { pCompOut.m_n1_d2 - 1, pCompOut.m_n2_d2 - 1, pCompOut.m_n1_cm - 1, pCompOut.m_n2_cm - 1 };
      int ixeq = 0, nvxeq = 0, imax = 0, jmax = 0, nstat = 0, nsiz = 0, i, j, k;
      int n1_vx, n2_vx;
      double sze, sz1, sz2, svz, w;
      double x1, y1, z1, x2, y2, z2;
      // Four reference points give at most 6 pairs with i < j, hence 6 slots per pair array and 6
      // rows per view in x and y.
      double[] vz1 = new double[6];
      double[] vz2 = new double[6];
      double[] x = new double[nCountViews * 6];
      double[] y = new double[nCountViews * 6];
      // Starts negative so that the first |x| seen in the second pass is always recorded as the
      // maximum.
      double err = -1000;
      double elc0 = m.dEl_ElC;

      // Zeroed so that every Calibrate call in the first pass sees no elevation correction; elc0
      // is kept for the convergence test and as the fallback.
      m.dEl_ElC = 0;
      for (i = 0; i < 4; i++)
      {
        for (j = i + 1; j < 4; j++)
        {
          // Both passes apply this test to the same uncalibrated values, so they select the same
          // pairs in the same order and nvxeq indexes vz2 consistently.
          if (System.Math.Abs(pVecOut[i].Range - pVecOut[j].Range) > 3
              && System.Math.Abs(pVecIn[idx[i]].El - pVecIn[idx[j]].El) > PIo4 / 2)
          {
            CalDriveFileMeasurement pVal1 = new CalDriveFileMeasurement(pVecOut[i]);
            pVal1.Calibrate(m);
            CalDriveFileMeasurement pVal2 = new CalDriveFileMeasurement(pVecOut[j]);
            pVal2.Calibrate(m);

            // Each coordinate term is scaled by w = cos(PIo4 - El/2); x1..z2 form the coefficient
            // that the fit multiplies by the unknown correction.
            w = System.Math.Cos(PIo4 - pVal1.El / 2);
            x1 = pVal1.Range * System.Math.Cos(pVal1.Az) * System.Math.Sin(pVal1.El) * w;
            y1 = -pVal1.Range * System.Math.Sin(pVal1.Az) * System.Math.Sin(pVal1.El) * w;
            z1 = -pVal1.Range * System.Math.Cos(pVal1.El) * w;
            w = System.Math.Cos(PIo4 - pVal2.El / 2);
            x2 = pVal2.Range * System.Math.Cos(pVal2.Az) * System.Math.Sin(pVal2.El) * w;
            y2 = -pVal2.Range * System.Math.Sin(pVal2.Az) * System.Math.Sin(pVal2.El) * w;
            z2 = -pVal2.Range * System.Math.Cos(pVal2.El) * w;

            w = pVal1.X - pVal2.X;
            sz1 = pVal1.Y - pVal2.Y;
            sz2 = pVal1.Z - pVal2.Z;
            svz = w * w + sz1 * sz1 + sz2 * sz2;
            // Reference row: svz is the reference squared separation and vz1 its coefficient. The
            // X difference pairs with the y term, Y with z and Z with x, and sample rows use the
            // same pairing so the subtraction compares like terms.
            vz2[nvxeq] = svz;
            vz1[nvxeq] = 2 * w * (y1 - y2) + 2 * sz1 * (z1 - z2) + 2 * sz2 * (x1 - x2);

            for (k = 0; k < nCountViews; k++)
            {
              n1_vx = idx[i] + k * nCountBalls;
              n2_vx = idx[j] + k * nCountBalls;
              // Samples where either ball has Confidence 50 or below are skipped, so ixeq can be
              // smaller than nCountViews * nvxeq.
              if (pVecIn[n1_vx].Confidence > 50 && pVecIn[n2_vx].Confidence > 50)
              {
                pVal1 = new CalDriveFileMeasurement(pVecIn[n1_vx]);
                pVal1.Calibrate(m);
                pVal2 = new CalDriveFileMeasurement(pVecIn[n2_vx]);
                pVal2.Calibrate(m);

                w = System.Math.Cos(PIo4 - pVal1.El / 2);
                x1 = pVal1.Range * System.Math.Cos(pVal1.Az) * System.Math.Sin(pVal1.El) * w;
                y1 = -pVal1.Range * System.Math.Sin(pVal1.Az) * System.Math.Sin(pVal1.El) * w;
                z1 = -pVal1.Range * System.Math.Cos(pVal1.El) * w;
                w = System.Math.Cos(PIo4 - pVal2.El / 2);
                x2 = pVal2.Range * System.Math.Cos(pVal2.Az) * System.Math.Sin(pVal2.El) * w;
                y2 = -pVal2.Range * System.Math.Sin(pVal2.Az) * System.Math.Sin(pVal2.El) * w;
                z2 = -pVal2.Range * System.Math.Cos(pVal2.El) * w;

                w = pVal1.X - pVal2.X;
                sz1 = pVal1.Y - pVal2.Y;
                sz2 = pVal1.Z - pVal2.Z;
                sze = w * w + sz1 * sz1 + sz2 * sz2;
                // One equation per pair per view. The fit below assumes x ≈ -c*y, with c in
                // radians before the R2D conversion.
                x[ixeq] = sze - svz;
                y[ixeq] = 2 * w * (y1 - y2) + 2 * sz1 * (z1 - z2) + 2 * sz2 * (x1 - x2) - vz1[nvxeq];
                ixeq++;
              }
            }
            nvxeq++;
          }
        }
      }

      // nsiz is the sample count that must be exceeded before a pair can be demoted. For example,
      // nvxeq = 3 and nCountViews = 5 give 3*2 - 1 = 5, so at least 6 samples are needed. With
      // fewer than two pairs it is nCountViews - 3.
      nsiz = nvxeq * (nCountViews - 3) - 1;
      if (nvxeq < 2)
        nsiz = nCountViews - 3;
      // Least-squares slope through the origin: dEl_ElC = -R2D * mean(x*y) / mean(y*y), converted
      // from radians to degrees. For example, mean(x*y) = 2e-4 and mean(y*y) = 1e-2 give -R2D *
      // 0.02, about -1.146 degrees. When there are no samples, or mean(y*y) is zero, the previous
      // value is kept and the status marks it as not converged.
      double meanYY = AverageProduct(y, y, 0, ixeq);
      if (ixeq > 0 && meanYY > 0)
        m.dEl_ElC = -R2D * AverageProduct(x, y, 0, ixeq) / meanYY;
      else
      {
        m.dEl_ElC = elc0;
        nstat = 27;
      }
      // The step counts as converged only when it moves less than R2D*DANTH/50 degrees from the
      // value held on entry.
      if (System.Math.Abs(m.dEl_ElC - elc0) > R2D * DANTH / 50)
        nstat = 27;

      // Second pass: measurements are calibrated again with the newly fitted dEl_ElC to measure
      // how well the separations now agree.
      pCompOut.m_dStd_cm = 0;
      nvxeq = 0;
      ixeq = 0;
      for (i = 0; i < 4; i++)
      {
        for (j = i + 1; j < 4; j++)
        {
          if (System.Math.Abs(pVecOut[i].Range - pVecOut[j].Range) > 3
              && System.Math.Abs(pVecIn[idx[i]].El - pVecIn[idx[j]].El) > PIo4 / 2)
          {
            CalDriveFileMeasurement pVal1 = new CalDriveFileMeasurement(pVecOut[i]);
            pVal1.Calibrate(m);
            CalDriveFileMeasurement pVal2 = new CalDriveFileMeasurement(pVecOut[j]);
            pVal2.Calibrate(m);
            x1 = pVal1.X - pVal2.X;
            y1 = pVal1.Y - pVal2.Y;
            z1 = pVal1.Z - pVal2.Z;
            vz2[nvxeq] = x1 * x1 + y1 * y1 + z1 * z1;
            for (k = 0; k < nCountViews; k++)
            {
              n1_vx = idx[i] + k * nCountBalls;
              n2_vx = idx[j] + k * nCountBalls;
              if (pVecIn[n1_vx].Confidence > 50 && pVecIn[n2_vx].Confidence > 50)
              {
                pVal1 = new CalDriveFileMeasurement(pVecIn[n1_vx]);
                pVal1.Calibrate(m);
                pVal2 = new CalDriveFileMeasurement(pVecIn[n2_vx]);
                pVal2.Calibrate(m);

                x1 = pVal1.X - pVal2.X;
                y1 = pVal1.Y - pVal2.Y;
                z1 = pVal1.Z - pVal2.Z;
                // x now holds the squared-separation residual, while sze is the difference of the
                // plain separations used for the RMS in m_dStd_cm.
                x[ixeq] = x1 * x1 + y1 * y1 + z1 * z1 - vz2[nvxeq];
                sze = System.Math.Sqrt(x1 * x1 + y1 * y1 + z1 * z1) - System.Math.Sqrt(vz2[nvxeq]);
                pCompOut.m_dStd_cm += sze * sze;
                // imax and jmax are pVecIn indices of the pair with the largest |x|, which is the
                // pair demoted below.
                if (System.Math.Abs(x[ixeq]) > err)
                {
                  err = System.Math.Abs(x[ixeq]);
                  imax = n1_vx;
                  jmax = n2_vx;
                }
                ixeq++;
              }
            }
            nvxeq++;
          }
        }
      }
      // Sample standard deviation with ixeq - 1 in the denominator. For example, a summed square
      // of 8e-10 over 5 samples gives sqrt(2e-10), about 1.41e-5.
      pCompOut.m_dStd_cm = System.Math.Sqrt(pCompOut.m_dStd_cm / (ixeq - 1));

      // Demotion happens only when classification is allowed, the scatter is above the limit, the
      // fit converged, and there are more than nsiz samples. Both balls of the worst pair then
      // fall to Confidence 50.
      if (nFlagClassify == 0 && pCompOut.m_dStd_cm > 12.7e-06 && nstat == 0 && ixeq > nsiz)
      {
        nstat += 24;
        pVecIn[imax].Confidence = 50;
        pVecIn[jmax].Confidence = 50;
      }
      return nstat;
    }

    /// <summary>
    /// Fits dC_minus from reference pairs in pVecOut and measured pairs in pVec_cm, both laid out
    /// as consecutive entries (2i, 2i+1). Returns 0, 21 (fewer than NEQMIN confident measured
    /// pairs), 24 or 27.
    /// </summary>
    private int Calculate_cm(
      ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVec_cm, ITMapper piMap, CompOut pCompOut,
      int nFlagClassify)
    {
      TMapper m = piMap as TMapper;
      // pVecOut is read as (i, i+1), so its length must be even; in pVec_cm an odd trailing entry
      // is ignored.
      int nvxOut = pVecOut.Length;
      int nvx_cm = pVec_cm.Length / 2;
      int i, j;
      int ixeq = 0, nvxeq = 0;
      int nstat = 0;

      double Pvx, Pvy, Pvz, x, y, z, x2, y2, z2, vx;
      double[] vz1 = new double[nvxOut];
      double[] vz2 = new double[nvxOut];
      double[] xx = new double[nvx_cm];
      double[] yy = new double[nvx_cm];
      double[] z0 = new double[nvx_cm];

      double cm = m.dC_minus;
      // Zeroed so that calibration below excludes this term; cm keeps the previous value, in
      // degrees, for the convergence test.
      m.dC_minus = 0;
      for (i = 0; i < nvxOut; i += 2)
      {
        if (pVecOut[i].Confidence > 50 && pVecOut[i + 1].Confidence > 50)
        {
          CalDriveFileMeasurement pVal1 = new CalDriveFileMeasurement(pVecOut[i]);
          pVal1.Calibrate(m);
          CalDriveFileMeasurement pVal2 = new CalDriveFileMeasurement(pVecOut[i + 1]);
          pVal2.Calibrate(m);
          // Unlike the elevation fit, these coordinate terms carry no cos(PIo4 - El/2) weight.
          x = pVal1.Range * System.Math.Cos(pVal1.Az) * System.Math.Sin(pVal1.El);
          y = -pVal1.Range * System.Math.Sin(pVal1.Az) * System.Math.Sin(pVal1.El);
          z = -pVal1.Range * System.Math.Cos(pVal1.El);
          x2 = pVal2.Range * System.Math.Cos(pVal2.Az) * System.Math.Sin(pVal2.El);
          y2 = -pVal2.Range * System.Math.Sin(pVal2.Az) * System.Math.Sin(pVal2.El);
          z2 = -pVal2.Range * System.Math.Cos(pVal2.El);
          Pvx = pVal1.X - pVal2.X;
          Pvy = pVal1.Y - pVal2.Y;
          Pvz = pVal1.Z - pVal2.Z;
          vz2[nvxeq] = Pvx * Pvx + Pvy * Pvy + Pvz * Pvz;
          vz1[nvxeq] = 2 * Pvx * (y - y2) + 2 * Pvy * (z - z2) + 2 * Pvz * (x - x2);

          nvxeq++;
        }
      }

      for (i = 0; i < nvx_cm; i++)
      {
        if (pVec_cm[2 * i].Confidence > 50 && pVec_cm[2 * i + 1].Confidence > 50)
        {
          CalDriveFileMeasurement pVal1 = new CalDriveFileMeasurement(pVec_cm[2 * i]);
          pVal1.Calibrate(m);
          CalDriveFileMeasurement pVal2 = new CalDriveFileMeasurement(pVec_cm[2 * i + 1]);
          pVal2.Calibrate(m);
          x = pVal1.Range * System.Math.Cos(pVal1.Az) * System.Math.Sin(pVal1.El);
          y = -pVal1.Range * System.Math.Sin(pVal1.Az) * System.Math.Sin(pVal1.El);
          z = -pVal1.Range * System.Math.Cos(pVal1.El);
          x2 = pVal2.Range * System.Math.Cos(pVal2.Az) * System.Math.Sin(pVal2.El);
          y2 = -pVal2.Range * System.Math.Sin(pVal2.Az) * System.Math.Sin(pVal2.El);
          z2 = -pVal2.Range * System.Math.Cos(pVal2.El);
          Pvx = pVal1.X - pVal2.X;
          Pvy = pVal1.Y - pVal2.Y;
          Pvz = pVal1.Z - pVal2.Z;
          z0[ixeq] = Pvx * Pvx + Pvy * Pvy + Pvz * Pvz;
          xx[ixeq] = 2 * Pvx * (y - y2) + 2 * Pvy * (z - z2) + 2 * Pvz * (x - x2);
          ixeq++;
        }
      }

      if (ixeq >= NEQMIN)
      {
        int nx = nvxeq * ixeq;
        double[] vx0 = new double[nx];
        int ix = 0;
        for (i = 0; i < nvxeq; i++)
        {
          for (j = 0; j < ixeq; j++)
          {
            // Each reference/measured combination yields one estimate by solving z0 + xx*c = vz2 +
            // vz1*c. For example, z0 = 100.02, vz2 = 100, vz1 = 0.5 and xx = 0.3 give 0.02 / 0.2 =
            // 0.1 radians.
            vx0[ix] = (z0[j] - vz2[i]) / (vz1[i] - xx[j]);
            ix++;
          }
        }
        double mean, std;
        // The mean over all nvxeq*ixeq candidates becomes the correction, and their standard
        // deviation becomes m_dDcm.
        MeanStdArray(vx0, nx, out mean, out std, out j);
        m.dC_minus = mean;

        pCompOut.m_dDcm = std;
        pCompOut.m_dDcm = R2D * pCompOut.m_dDcm; // in deg
        // The result and its spread are stored in degrees, which is why the threshold is scaled by
        // R2D.
        m.dC_minus = R2D * m.dC_minus;
        vx = System.Math.Abs(m.dC_minus - cm);
        if (vx > R2D * DANTH / 50)
          nstat = 27;

        // Squared separations corrected by the new value; D2R converts the degree value back to
        // the radian scale of the candidates.
        for (i = 0; i < ixeq; i++)
          yy[i] = z0[i] + xx[i] * D2R * m.dC_minus;

        // The third out value is a sample index into yy; nvxeq is reused to hold it. Sample k is
        // the k-th confident measured pair.
        MeanStdArray(yy, ixeq, out mean, out std, out nvxeq);
        // Converts the spread of squared separations to a spread of separations through d(sqrt s)
        // = ds / (2 sqrt s). For example, mean 100 and std 0.2 give 0.2 / 20 = 0.01.
        pCompOut.m_dStd_cm = std / (2 * System.Math.Sqrt(mean));
        if (ixeq > NEQMIN && nFlagClassify == 0 && pCompOut.m_dStd_cm > 12.7e-06 && nstat == 0)
        {
          nstat += 24;
          ix = 0;
          for (i = 0; i < nvx_cm; i++)
          {
            if (pVec_cm[2 * i].Confidence > 50 && pVec_cm[2 * i + 1].Confidence > 50)
            {
              // Counts only confident pairs, matching how ixeq was built, so ix reaches nvxeq at
              // the pair that produced that sample.
              if (ix == nvxeq)
              {
                pVec_cm[2 * i].Confidence = 50;
                pVec_cm[2 * i + 1].Confidence = 50;
                break;
              }
              ix++;
            }
          }
        }
      }
      else
        nstat = 21;

      return nstat;
    }

    /// <summary>
    /// Fits the offsets dX0 and dY0 jointly from pairs in pVec_x0y0 by a two-variable linear
    /// regression. Returns 0, 19 (fewer than NEQMIN + 2 confident pairs), 22 or 25.
    /// </summary>
    private int Calculate_x0y0(
      ICalDriveFileMeasurement[] pVec_x0y0, ITMapper piMap, CompOut pCompOut, int nFlagClassify)
    {
      TMapper m = piMap as TMapper;
      int nvxx0y0 = pVec_x0y0.Length / 2;
      int i;
      int ixeq = 0;
      int nsta = 0;
      int ishift;
      int imax;
      double x0, y0, Pvx, Pvy, Pvz, cel1, sel1, saz1, caz1, cel2, sel2, saz2, caz2, mean0, std;
      double x1, y1, z1, x2, y2, z2, x3, y3, z3, x4, y4, z4;

      double SXW = 0, SYU = 0, SUU = 0, SVW = 0, SWU = 0, SSW = 0, SWW = 0, SUW = 0;
      double[] vu = new double[nvxx0y0];
      double[] vw = new double[nvxx0y0];
      double[] ss = new double[nvxx0y0];
      double[] yy = new double[nvxx0y0];

      // Two more samples than the single-parameter fits require, since two unknowns are solved.
      ishift = NEQMIN + 2;
      x0 = m.dX0;
      y0 = m.dY0;
      m.dX0 = 0;
      m.dY0 = 0;

      for (i = 0; i < nvxx0y0; i++)
      {
        if (pVec_x0y0[2 * i].Confidence > 50 && pVec_x0y0[2 * i + 1].Confidence > 50)
        {
          CalDriveFileMeasurement p2 = new CalDriveFileMeasurement(pVec_x0y0[2 * i]);
          p2.Calibrate(m);
          CalDriveFileMeasurement p3 = new CalDriveFileMeasurement(pVec_x0y0[2 * i + 1]);
          p3.Calibrate(m);

          cel1 = System.Math.Cos(p2.El);
          sel1 = System.Math.Sin(p2.El);
          saz1 = System.Math.Sin(p2.Az);
          caz1 = System.Math.Cos(p2.Az);
          cel2 = System.Math.Cos(p3.El);
          sel2 = System.Math.Sin(p3.El);
          saz2 = System.Math.Sin(p3.Az);
          caz2 = System.Math.Cos(p3.Az);
          // Per point, (x1, y1, z1) and (x3, y3, z3) are the coefficient vectors for dX0, and (x2,
          // y2, z2) and (x4, y4, z4) those for dY0.
          x1 = -sel1 * caz1 * caz1 + saz1 * saz1;
          y1 = (sel1 + 1) * saz1 * caz1;
          z1 = cel1 * caz1;
          x2 = (sel1 + 1) * saz1 * caz1;
          y2 = -sel1 * saz1 * saz1 + caz1 * caz1;
          z2 = -cel1 * saz1;
          x3 = -sel2 * caz2 * caz2 + saz2 * saz2;
          y3 = (sel2 + 1) * saz2 * caz2;
          z3 = cel2 * caz2;
          x4 = (sel2 + 1) * saz2 * caz2;
          y4 = -sel2 * saz2 * saz2 + caz2 * caz2;
          z4 = -cel2 * saz2;

          Pvx = p2.X - p3.X;
          Pvy = p2.Y - p3.Y;
          Pvz = p2.Z - p3.Z;
          ss[ixeq] = Pvx * Pvx + Pvy * Pvy + Pvz * Pvz;
          // ss is the squared separation, vu its coefficient for dX0 and vw for dY0, using the
          // same axis pairing as the other solvers.
          vu[ixeq] = 2 * Pvx * (y1 - y3) + 2 * Pvy * (z1 - z3) + 2 * Pvz * (x1 - x3);
          vw[ixeq] = 2 * Pvx * (y2 - y4) + 2 * Pvy * (z2 - z4) + 2 * Pvz * (x2 - x4);

          SXW += vu[ixeq];
          SYU += vw[ixeq];
          SUU += vu[ixeq] * vu[ixeq];
          SVW += vw[ixeq] * vw[ixeq];
          SWU += vu[ixeq] * vw[ixeq];
          SSW += ss[ixeq];
          SWW += vu[ixeq] * ss[ixeq];
          SUW += vw[ixeq] * ss[ixeq];
          ixeq++;
        }
      }

      if (ixeq >= ishift)
      {
        // After this division SXW and SYU are the means of vu and vw, SUU and SVW their mean
        // squares, SWU the mean of vu*vw, SSW the mean of ss, and SWW and SUW the means of vu*ss
        // and vw*ss.
        SXW /= ixeq;
        SYU /= ixeq;
        SUU /= ixeq;
        SVW /= ixeq;
        SWU /= ixeq;
        SSW /= ixeq;
        SWW /= ixeq;
        SUW /= ixeq;
        // Pvx, Pvy and Pvz are minus var(vu), var(vw) and cov(vu, vw); cel1 and sel1 are minus
        // cov(vu, ss) and cov(vw, ss). The model ss ≈ mean(ss) - dX0*(vu - mean) - dY0*(vw - mean)
        // is solved by Cramer's rule with determinant saz1; collinear vu and vw make saz1 zero and
        // the result infinite or NaN.
        Pvx = SXW * SXW - SUU;
        Pvy = SYU * SYU - SVW;
        Pvz = SXW * SYU - SWU;
        cel1 = SXW * SSW - SWW;
        sel1 = SYU * SSW - SUW;
        saz1 = Pvx * Pvy - Pvz * Pvz;
        m.dX0 = (Pvz * sel1 - cel1 * Pvy) / saz1;
        m.dY0 = (Pvz * cel1 - sel1 * Pvx) / saz1;

        // convergence of solution
        cel1 = System.Math.Max(System.Math.Abs(m.dX0 - x0), System.Math.Abs(m.dY0 - y0));
        // Non-convergence is judged on the larger of the two offset changes.
        if (cel1 > 5.08e-07)
          nsta = 25;

        // Residuals of the fitted model for each sample.
        for (i = 0; i < ixeq; i++)
          yy[i] = SSW - ss[i] - m.dX0 * (vu[i] - SXW) - m.dY0 * (vw[i] - SYU);

        MeanStdArray(yy, ixeq, out mean0, out std, out imax);
        // The squared-separation spread is converted to a separation spread with the mean ss, and
        // m_dDx0y0 is scaled by the smaller of the two coefficient RMS values.
        pCompOut.m_dStdx0y0 = std / (2 * System.Math.Sqrt(SSW));
        pCompOut.m_dDx0y0 = std / 4 * System.Math.Max(1 / System.Math.Sqrt(SUU), 1 / System.Math.Sqrt(SVW));
        // Uses the strict test ixeq > ishift, so demotion requires at least one sample beyond the
        // minimum.
        if (ixeq > ishift && nFlagClassify == 0 && pCompOut.m_dStdx0y0 > 12.7e-06 && nsta == 0)
        {
          yy[imax] = yy[ixeq - 1];
          MeanStdArray(yy, ixeq - 1, out mean0, out std, out i);
          nsta += 22;
          // ixeq is reused as a counter over confident pairs to locate sample imax.
          ixeq = 0;
          for (i = 0; i < nvxx0y0; i++)
          {
            if (pVec_x0y0[2 * i].Confidence > 50 && pVec_x0y0[2 * i + 1].Confidence > 50)
            {
              if (ixeq == imax)
              {
                pVec_x0y0[2 * i].Confidence = 50;
                pVec_x0y0[2 * i + 1].Confidence = 50;
                break;
              }
              ixeq++;
            }
          }
        }
      }
      else
        nsta = 19;

      return nsta;
    }

    /// <summary>
    /// Fits dD2 from reference pairs in pVecOut and measured pairs in pVec_d2, using the same
    /// candidate-averaging scheme as Calculate_cm but without unit conversion. Returns 0, 21, 24 or
    /// 27.
    /// </summary>
    private int Calculate_d2(
      ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVec_d2, ITMapper piMap, CompOut pCompOut,
      int nFlagClassify)
    {
      TMapper m = piMap as TMapper;
      int nvxOut = pVecOut.Length;
      int nvx_d2 = pVec_d2.Length / 2;
      int i, j;
      int ixeq = 0, nvxeq = 0;
      int nstat = 0;

      double PD2, xs, ys, x1, y1, z1, z2, sel1, cel1, cel2, sel2, c2, s2, saz1, saz2, caz1, caz2, vx, vy;
      double[] vz1 = new double[nvxOut];
      double[] vz2 = new double[nvxOut];
      double[] xx = new double[nvx_d2];
      double[] yy = new double[nvx_d2];
      double[] z0 = new double[nvx_d2];

      double cm = m.dD2;

      m.dD2 = 0;
      for (i = 0; i < nvxOut; i += 2)
      {
        if (pVecOut[i].Confidence > 50 && pVecOut[i + 1].Confidence > 50)
        {
          CalDriveFileMeasurement p2 = new CalDriveFileMeasurement(pVecOut[i]);
          p2.Calibrate(m);
          CalDriveFileMeasurement p3 = new CalDriveFileMeasurement(pVecOut[i + 1]);
          p3.Calibrate(m);

          // The variable names do not follow their contents: sel2 and cel1 hold sin(El) of p2 and
          // p3, while cel2/sel1 and c2/s2 hold the cosine and sine of PIo4 - El/2.
          sel2 = System.Math.Sin(p2.El);
          cel2 = System.Math.Cos(PIo4 - p2.El / 2);
          sel1 = System.Math.Sin(PIo4 - p2.El / 2);
          saz1 = System.Math.Sin(p2.Az);
          caz1 = System.Math.Cos(p2.Az);
          cel1 = System.Math.Sin(p3.El);
          c2 = System.Math.Cos(PIo4 - p3.El / 2);
          s2 = System.Math.Sin(PIo4 - p3.El / 2);
          saz2 = System.Math.Sin(p3.Az);
          caz2 = System.Math.Cos(p3.Az);

          ys = 2 * cel2 * (1 - sel1) * caz1;
          xs = -2 * cel2 * (1 - sel1) * saz1;
          z2 = -sel2 - 2 * sel1;
          z1 = 2 * c2 * (1 - s2) * caz2;
          y1 = -2 * c2 * (1 - s2) * saz2;
          x1 = -cel1 - 2 * s2;
          PD2 = p2.X - p3.X;
          vx = p2.Y - p3.Y;
          vy = p2.Z - p3.Z;
          vz2[nvxeq] = PD2 * PD2 + vx * vx + vy * vy;
          // Here the X difference pairs with xs - y1, Y with z2 - x1 and Z with ys - z1; measured
          // rows use the identical pairing.
          vz1[nvxeq] = 2 * PD2 * (xs - y1) + 2 * vx * (z2 - x1) + 2 * vy * (ys - z1);

          nvxeq++;
        }
      }

      for (i = 0; i < nvx_d2; i++)
      {
        if (pVec_d2[2 * i].Confidence > 50 && pVec_d2[2 * i + 1].Confidence > 50)
        {
          CalDriveFileMeasurement p2 = new CalDriveFileMeasurement(pVec_d2[2 * i]);
          p2.Calibrate(m);
          CalDriveFileMeasurement p3 = new CalDriveFileMeasurement(pVec_d2[2 * i + 1]);
          p3.Calibrate(m);

          sel2 = System.Math.Sin(p2.El);
          cel2 = System.Math.Cos(PIo4 - p2.El / 2);
          sel1 = System.Math.Sin(PIo4 - p2.El / 2);
          saz1 = System.Math.Sin(p2.Az);
          caz1 = System.Math.Cos(p2.Az);
          cel1 = System.Math.Sin(p3.El);
          c2 = System.Math.Cos(PIo4 - p3.El / 2);
          s2 = System.Math.Sin(PIo4 - p3.El / 2);
          saz2 = System.Math.Sin(p3.Az);
          caz2 = System.Math.Cos(p3.Az);

          ys = 2 * cel2 * (1 - sel1) * caz1;
          xs = -2 * cel2 * (1 - sel1) * saz1;
          z2 = -sel2 - 2 * sel1;
          z1 = 2 * c2 * (1 - s2) * caz2;
          y1 = -2 * c2 * (1 - s2) * saz2;
          x1 = -cel1 - 2 * s2;
          PD2 = p2.X - p3.X;
          vx = p2.Y - p3.Y;
          vy = p2.Z - p3.Z;
          z0[ixeq] = PD2 * PD2 + vx * vx + vy * vy;
          xx[ixeq] = 2 * PD2 * (xs - y1) + 2 * vx * (z2 - x1) + 2 * vy * (ys - z1);
          ixeq++;
        }
      }

      if (ixeq >= NEQMIN)
      {
        int nx = nvxeq * ixeq;
        double[] vx0 = new double[nx];
        int ix = 0;
        for (i = 0; i < nvxeq; i++)
        {
          for (j = 0; j < ixeq; j++)
          {
            // One estimate per reference/measured combination, from z0 + xx*d = vz2 + vz1*d.
            vx0[ix] = (z0[j] - vz2[i]) / (vz1[i] - xx[j]);
            ix++;
          }
        }
        double mean, std;
        MeanStdArray(vx0, nx, out mean, out std, out j);
        m.dD2 = mean;
        pCompOut.m_dDd2 = std;
        PD2 = System.Math.Abs(m.dD2 - cm);
        // dD2 stays in its native unit, so the convergence limit applies to it directly, with no
        // R2D factor.
        if (PD2 > 5.08e-07)
          nstat = 27;

        for (i = 0; i < ixeq; i++)
          yy[i] = z0[i] + xx[i] * m.dD2;

        MeanStdArray(yy, ixeq, out mean, out std, out nvxeq);
        pCompOut.m_dStd2 = std / (2 * System.Math.Sqrt(mean));
        if (ixeq > NEQMIN && nFlagClassify == 0 && pCompOut.m_dStd2 > 12.7e-06 && nstat == 0)
        {
          nstat += 24;
          ix = 0;
          for (i = 0; i < nvx_d2; i++)
          {
            if (pVec_d2[2 * i].Confidence > 50 && pVec_d2[2 * i + 1].Confidence > 50)
            {
              if (ix == nvxeq)
              {
                pVec_d2[2 * i].Confidence = 50;
                pVec_d2[2 * i + 1].Confidence = 50;
                break;
              }
              ix++;
            }
          }
        }
      }
      else
        nstat = 21;

      return nstat;
    }

    /// <summary>
    /// Truncates arr to its first nNewSize elements, which must not exceed arr.Length, and copies
    /// references so elements stay shared. The new array's runtime type is
    /// CalDriveFileMeasurement[], so any element of another ICalDriveFileMeasurement type throws
    /// ArrayTypeMismatchException.
    /// </summary>
    private void ResizeArray(ref ICalDriveFileMeasurement[] arr, int nNewSize)
    {
      ICalDriveFileMeasurement[] pTmp = new CalDriveFileMeasurement[nNewSize];
      for (int i = 0; i < nNewSize; i++)
        pTmp[i] = arr[i];
      arr = pTmp;
    }

    #endregion
  }
}
