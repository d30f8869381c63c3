using AlbeNex.LR.Core;
using System;
using System.Collections.Generic;
#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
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
				tMapperLocal.dD1 = currentinstrumentconst[0];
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
			int codeerror1 = codeerror;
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
			codeerror += codeerror1;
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
