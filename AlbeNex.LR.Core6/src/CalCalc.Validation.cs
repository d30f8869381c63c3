/*
 * Grades a finished calibration and selects the measurement pairs used to test it, with every
 * result passed through a CompOut object. FinalValidate turns the spread statistics held in
 * CompOut into an integer confidence. Before the last checks it calibrates copies of the input and
 * lets StdInterball add interball spreads, computed from measurements grouped behind View records.
 * The pair pickers record indices that later steps read, so EvaluateOutside or SelectPair_d2cm
 * must set m_n1_d2 and m_n2_d2 before EvaluateExtraOutside or EvaluateInside runs.
 * AverageVectorArray and RefineVectorArray treat a Confidence above 50 as the mark of a usable
 * measurement, so setting it to exactly 50 drops one.
 */
using System;
using System.Diagnostics;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AzElRange = AlbeNex.LR.MathLib.AzElRange;

namespace AlbeNex.LR.Core6 {

  internal partial class CalCalc {

    /// <summary>
    /// Builds the confidence by walking a chain of spread checks whose number grows with nFCQC,
    /// then stores it in m_nConf. Each check has a lower threshold L and an upper one. Above the
    /// upper one the score drops to nConfLow, or loses one if it is already there. Otherwise, while
    /// the score is above nConfLow, it gains nDelta - floor(nDelta*(s-L)/L) - 1, or the full nDelta
    /// when s &lt;= L. Once the score is at or below nConfLow, no later check can raise it. Trace
    /// output is written only when nOut is 0.
    /// </summary>
    void FinalValidate(ICalDriveFileMeasurement[] pVector, int nCountViews, ITMapper pMap, CompOut pCompOut, int nFCQC, int nOut)
    {
      int nCount = pVector.Length; // total number of measurements including views
      // The score starts at 50; nConfLow is the level a failing check forces it to, and nDelta is
      // the most a passing check can add.
      int nConf = 50, nConfLow = 12, nDelta = 10;

      // Lower thresholds: du for the interball, x0y0 and axay spreads, whose upper limit is
      // 50.8e-6 (four times du); dt for the range and outside spreads, capped by DRTH; dp for the
      // angle spreads after scaling by R2D, capped by 2*R2D*DANTH.
      double du = 12.7e-6,
             dt = 6.35e-6,
             dp = 3.27e-6;

      // Any other nFCQC keeps 10. When every check passes at or below its lower threshold, the
      // score ends at 100 in modes 0 and 3 (5 or 10 checks of 10 or 5) and at 98 in modes 1 and 2
      // (8 checks of 6, or 12 checks of 4).
      if (nFCQC == 1) nDelta = 6;
      if (nFCQC == 2) nDelta = 4;
      if (nFCQC == 3) nDelta = 5;

      if (nOut == 0 && nFCQC == 3) Trace.WriteLine(" EXP COMP OUTPUT: ");
      if (nOut == 0 && nFCQC == 2) Trace.WriteLine(" COMP COMP OUTPUT: ");
      if (nOut == 0 && nFCQC == 1) Trace.WriteLine(" FULL COMP OUTPUT: ");
      if (nOut == 0 && nFCQC == 0) Trace.WriteLine(" QUICK COMP OUTPUT: ");

			// Range spread check; unlike the later checks it resets to nConfLow outright instead
			// of decrementing. Example with nDelta 10: a std of 9.525e-6 gives (9.525-6.35)/6.35 =
			// 0.5, so 10 - 5 - 1 = 4 is added and the score becomes 54.
			if( pCompOut.m_dStdR_fb > DRTH ) // 25.4 microns
				nConf =  nConfLow; 
			else if( pCompOut.m_dStdR_fb > dt ) 
				nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdR_fb-dt)/dt) - 1;
			else 
				nConf += nDelta;
			if( nOut==0 )
				Trace.WriteLine( string.Format(" FSBS: std(R)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStdR_fb, 1e6*dt, 1e6*DRTH));

			// Above the upper limit the azimuth spread fails: a score at or below nConfLow loses
			// one point, otherwise it is cut to nConfLow, which also skips the addition below.
			if( pCompOut.m_dStdAz_fb > 2*R2D*DANTH  ) // 2*6.54 microns arcsec
			{
				if( nConf <= nConfLow )   nConf--;// might help to avoid penalty for 2 balls and min distance
				else
					nConf =  nConfLow;
			}
			// The added amount turns negative once the spread is far enough over the lower
			// threshold; with nDelta 10, a spread of 3*R2D*dp adds 10 - 20 - 1 = -11.
			if( nConf > nConfLow )
			{
				if( pCompOut.m_dStdAz_fb > R2D*dp ) 
					nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdAz_fb - R2D*dp)/(R2D*dp)) - 1;
				else    
					nConf += nDelta;
			}
			if( nOut==0 )
				Trace.WriteLine( string.Format(" FSBS: std(Az)  = {0:R}; LTH = {1:R}; UTH = {2:R} (mdeg)", 1000*pCompOut.m_dStdAz_fb, 1000*R2D*dp, 2000*R2D*DANTH));

			// The elevation spread is scored exactly like azimuth.
			if( pCompOut.m_dStdEl_fb > 2*R2D*DANTH )
			{
				if( nConf <= nConfLow )  nConf--;// might help to avoid penalty for 2 balls and min distance
				else
					nConf =  nConfLow;
			}
			if( nConf > nConfLow )
			{
				if( pCompOut.m_dStdEl_fb > R2D*dp )
					nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdEl_fb - R2D*dp)/(R2D*dp)) - 1;
				else
					nConf += nDelta;
			}
			if( nOut==0 )
				Trace.WriteLine( string.Format(" FSBS: std(El)  = {0:R}; LTH = {1:R}; UTH = {2:R} (mdeg)", 1000*pCompOut.m_dStdEl_fb, 1000*R2D*dp, 2000*R2D*DANTH));


			// The x0y0 spread is scored in every mode except 0.
			if( nFCQC!=0 )
			{
				// for FC and EC
				if( pCompOut.m_dStdx0y0 > 50.8e-6  )   // 50.8 microns
				{
					if( nConf <= nConfLow )    nConf--;// might help to avoid penalty for max distance and angle between balls in one frequency set
    			else
    				nConf =  nConfLow;
				}
				if( nConf > nConfLow )
				{
					if( pCompOut.m_dStdx0y0 > du ) 
						nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdx0y0 - du)/du) - 1;
          else
    				nConf += nDelta;
				}
				if( nOut==0 )
					Trace.WriteLine( string.Format(" std(IB_x0y0)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStdx0y0, 1e6*du, 2e6*DRTH));
			}

			// The axay spread is scored in all modes, on the du scale.
			if( pCompOut.m_dStdaxay > 50.8e-6  )  // 50.8 microns
			{
				if( nConf <= nConfLow )    nConf--; // might help to avoid penalty for max distance and angle between balls in one frequency set
        else
    			nConf =  nConfLow; 
			}
			if( nConf > nConfLow )
			{
				if( pCompOut.m_dStdaxay > du ) 
					nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdaxay - du)/du) - 1;
				else
					nConf += nDelta;
			}
			if( nOut==0 )
				Trace.WriteLine( string.Format(" std(IB_axay)  = {0:R}; LTH = {1:R}; UTH = {2:R}", 1e6*pCompOut.m_dStdaxay, 1e6*du, 2e6*DRTH));

			// calibrate input data
      ICalDriveFileMeasurement[] pVec = new CalDriveFileMeasurement[nCount];
			// Calibrate is called on new copies rather than on pVector's entries, so the interball
			// statistics below work on calibrated points.
			for (int i = 0; i < nCount; i++)
			{
        pVec[i] = new CalDriveFileMeasurement(pVector[i]);
        pVec[i].Calibrate(pMap);
			}

			//// define parameters of FS IB distribution
			StdInterball(pVec, nCountViews, true,  pCompOut, 0 );
			// The four calls fill the front and back interball spreads, first over all data
			// (cutoff -50) and then only over confidence above 80; of these, only the filtered
			// front result m_dStdInside_f_out is scored below.
			StdInterball(pVec, nCountViews, false, pCompOut, 0 );

			//// define parameters of FS IB distribution after ABGand others uncertain points are excluded
			StdInterball(pVec, nCountViews, true,  pCompOut, 1 );
			StdInterball(pVec, nCountViews, false, pCompOut, 1 );


			// If no front pair had at least three usable views, StdInterball leaves this field as
			// it was before the call.
			if( pCompOut.m_dStdInside_f_out > 50.8e-6 )  // 50.8 microns
			{
				if( nConf <= nConfLow )	 nConf--; // might help to avoid penalty for angle between balls and distance
				else
					nConf =  nConfLow;
			}
			if( nConf > nConfLow )
			{
				if( pCompOut.m_dStdInside_f_out > du )
					nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdInside_f_out - du)/du) - 1;
				else
					nConf += nDelta;
			}
			if( nOut==0 )
				Trace.WriteLine( string.Format("std(FS IB)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStdInside_f_out, 1e6*du, 2e6*DRTH));

			// Modes 1 to 3 add the inside (m_dStd2) and outside spread checks; the outside one
			// uses the dt scale and the DRTH limit, like the range check.
			if( nFCQC >= 1 ) // for FC and EC
			{
				if( pCompOut.m_dStd2 > 50.8e-6 ) // 50.8 microns
				{
					if( nConf <= nConfLow )	 nConf--;
					else
						nConf =  nConfLow;
				}
				if( nConf > nConfLow )
				{
					if( pCompOut.m_dStd2 > du )
						nConf += nDelta - (int)(nDelta*(pCompOut.m_dStd2 - du)/du) - 1;
					else
						nConf += nDelta;
				}
				if( nOut==0 ) 
					Trace.WriteLine( string.Format("std(IN)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStd2, 1e6*du, 2e6*DRTH));

				if( pCompOut.m_dStdOutside > DRTH ) // 25.4 microns
				{
					if( nConf <= nConfLow )	 nConf--;
					else
						nConf =  nConfLow;
				}
				if( nConf > nConfLow )
				{
					if( pCompOut.m_dStdOutside > dt )
						nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdOutside - dt)/dt) - 1;
					else
						nConf += nDelta;
				}
				if( nOut==0 ) 
					Trace.WriteLine( string.Format(" std(OUT)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStdOutside, 1e6*dt, 1e6*DRTH));
			}// nFCQC 1 for FC and EC


			// Modes 2 and 3 add the extra inside and outside spreads; only mode 2 goes on to the
			// FBB elevation and interball checks.
			if( nFCQC >= 2 ) 	// extra measurements are included
			{
				if( pCompOut.m_dStd_cm > 50.8e-6 ) // 50.8 microns
				{
					if( nConf <= nConfLow )  nConf--;
					else
						nConf =  nConfLow;
				}
				if( nConf > nConfLow )
				{
					if( pCompOut.m_dStd_cm > du )
						nConf += nDelta - (int)(nDelta*(pCompOut.m_dStd_cm - du)/du) - 1;
					else
						nConf +=nDelta;
				}
				if( nOut==0 ) 
					Trace.WriteLine( string.Format(" std(ExtraIN) = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStd_cm, 1e6*du, 2e6*DRTH));

				if( pCompOut.m_dStdExtraOutside > DRTH ) // 25.4
				{
					if( nConf <= nConfLow )  nConf--;
					else
						nConf =  nConfLow;
				}
				if( nConf > nConfLow )
				{
          if( pCompOut.m_dStdExtraOutside > dt )
						nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdExtraOutside-dt)/dt) - 1;
					else
						nConf += nDelta;
				}
				if( nOut==0 ) 
					Trace.WriteLine( string.Format("std(ExtraOUT)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStdExtraOutside, 1e6*dt, 1e6*DRTH));
				if( nFCQC==2 )
				{
					if( pCompOut.m_dStdElFBB_fb > 2*R2D*DANTH ) // 2*6.54 microns arcsec
					{
						if( nConf <= nConfLow )				nConf--;// might help to avoid penalty for 2 balls and min distance
						else
							nConf =  nConfLow;
					}
					if( nConf > nConfLow )
					{
						if( pCompOut.m_dStdElFBB_fb > R2D*dp )
							nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdElFBB_fb - R2D*dp)/(R2D*dp)) - 1;
						else
							nConf += nDelta;
					}
					if( nOut==0 )
						Trace.WriteLine( string.Format(" FBB FSBS: std(El)  = {0:R}; LTH = {1:R}; UTH = {2:R} (mdeg)", 1000*pCompOut.m_dStdElFBB_fb, 1000*R2D*dp, 2000*R2D*DANTH));

					if( pCompOut.m_dStdFBBIB > 50.8e-6 ) // 50.8 microns
					{
						if( nConf <= nConfLow )		nConf--;
						else
							nConf =  nConfLow;
					}
					if( nConf > nConfLow )
					{
						if( pCompOut.m_dStdFBBIB > du )
							nConf += nDelta - (int)(nDelta*(pCompOut.m_dStdFBBIB - du)/du) - 1;
						else
							nConf += nDelta;
					}
					if( nOut==0 )
						Trace.WriteLine( string.Format(" std(FBB IB)  = {0:R}; LTH = {1:R}; UTH = {2:R} (micron)", 1e6*pCompOut.m_dStdFBBIB, 1e6*du, 2e6*DRTH));
				}// nFCQC 2
			}// nFCQC >= 2 for FC and EC


      // The score is stored as is, even when decrements have taken it below nConfLow.
      pCompOut.m_nConf = nConf;

			if( nOut == 0 ) Trace.WriteLine( string.Format(" CONFIDENCE = {0}", pCompOut.m_nConf));    
    }

    /// <summary>
    /// Solves the n+1 linear equations, with n the upper bound of x, by elimination without
    /// pivoting. a is indexed [unknown, equation]: a[i,k] is the coefficient of x[i] in equation k.
    /// Both a and b are overwritten, and every diagonal a[m,m] met on the way must be nonzero.
    /// </summary>
    public static void SysLinEq(double[,] a, double[] b, double[] x)
    {
      // solution of linear equations by elimination
      int n = x.GetUpperBound(0);
      int m, i, j, k;
      double d;

      // From the last equation upward, equation m removes x[m] from each earlier equation j by
      // subtracting a[m,j]/a[m,m] times it, so that equation k afterwards involves only
      // x[0]..x[k]. The entries a[m,j] are left in place because the substitution never reads
      // them.
      for (m = n; m > 0; m--)					// go down rows
      {
        for (j = 0; j < m; j++)              // make zeros for columns
        {
          b[j] -= a[m,j] * b[m] / a[m,m];    // correct 
          for (k = 0; k < m; k++)				// down this one
            a[k,j] -= a[m,j] * a[k,m] / a[m,m];	// correct
        }
      }

      // Equation 0 now holds only x[0], and each later x[k] subtracts the known terms of equation
      // k. Example: 2x0 + x1 = 5 and x0 + 3x1 = 10 reduce equation 0 to 1.667x0 = 1.667, so x0 = 1
      // and x1 = (10 - 1)/3 = 3.
      x[0] = b[0] / a[0,0];						// solve for first variable
      for (k = 1; k <= n; k++)
      {											// fill in each x, work up
        d = 0.0;
        for (i = 0; i < k; i++)				// sumations accumulate
          d += x[i] * a[i,k];

        x[k] = (b[k] - d) / a[k,k];			// solve
      }
    }

    /// <summary>
    /// Measures how steady the distance between each pair of sphere targets on one site stays
    /// across views, and stores the mean of those per-pair standard deviations in CompOut. The
    /// array is read as consecutive groups of n = nCount/nCountViews entries, each starting with a
    /// View record followed by its targets in a fixed order. Returns 29 when no pair had enough
    /// data, else 0.
    /// </summary>
    int StdInterball(ICalDriveFileMeasurement[] pVecIn, int nCountViews,  bool bFrontSite, CompOut pCompOut, int nFlagUpdate )
    {
			int      nCount = pVecIn.Length ; // total number of measurements including views
			int      i, j,  n1, n2, n, n_out;
			double   dSum=0, d2, dd;
			int      nConf=0, nFlag=0;
			int      nd=0;
      // n_dev is the confidence cutoff: -50 on the first pass, and 80 when nFlagUpdate is positive
      // so that only high-confidence measurements count; the fields ending in _out receive the
      // second pass.
      int      n_dev = -50;
      double[] dArrIn = new double[nCountViews];
      
      if( nFlagUpdate > 0 ) n_dev = 80; // change input IB distribution based on only high confidence data
    
			// Example: 12 entries over 3 views give n = 4, groups starting at 0, 4 and 8, and
			// target pairs (1,2), (1,3) and (2,3).
			n = nCount/nCountViews;

			for(n1 = 1; n1 < n ; n1++)
			{	 
				for(n2 = (n1+1) ;  n2 < n ;  n2 ++ )
				{
					// Whether a pair qualifies is decided from the first group's entries only.
					if(  ( pVecIn[n1].TargetType.IsSphereTarget())  &&  (pVecIn[n1].FrontSite == bFrontSite)  &&  
						( pVecIn[n2].TargetType.IsSphereTarget()) &&  (pVecIn[n2].FrontSite == bFrontSite) )
					{	
						j = 0;
						for(i = 0; i< nCount; i++ )
						{
							// Each View record starts a group, and target k of that view sits at
							// its index plus k. Both members must pass the cutoff, so j never
							// exceeds the number of views, which is the size of dArrIn.
							if( pVecIn[i].TargetType == TargetType.View && pVecIn[i+n1].Confidence > n_dev && pVecIn[i+n2].Confidence > n_dev )
							{
								dArrIn[j] = pVecIn[i+n1].Point.Distance(pVecIn[i+n2].Point);					
								j++;
							}
						}
						// A pair needs at least three distances to count; its sample standard
						// deviation is added to dSum, and nd counts such pairs.
						if( j > 2 )
						{
							MeanStdArray( dArrIn, j,  out d2, out dd, out n_out);
							nd++;dSum += dd;
						}
					}//target IB
				}//view
			}// view

			// nFlag counts the sphere measurements on this site above the cutoff, across all
			// views.
			if(nd>0)
			{
				for (i = 0; i < nCount; i ++ )
					if(pVecIn[i].TargetType.IsSphereTarget()  && pVecIn[i].FrontSite == bFrontSite  &&  pVecIn[i].Confidence > n_dev )
						nFlag ++;
				dSum /= nd;
				// Each combination of site and pass writes its own average and count; nothing is
				// written when no pair qualified.
				if(bFrontSite && nFlagUpdate == 0) { pCompOut.m_dStdInside_f = dSum; pCompOut.m_n_f = nFlag; }
				if( !bFrontSite&& nFlagUpdate == 0)  { pCompOut.m_dStdInside_b = dSum; pCompOut.m_n_b = nFlag;}
						 
				if(bFrontSite && nFlagUpdate > 0) { pCompOut.m_dStdInside_f_out = dSum; pCompOut.m_n_f_out = nFlag; }
				if( !bFrontSite&& nFlagUpdate > 0)  { pCompOut.m_dStdInside_b_out = dSum; pCompOut.m_n_b_out = nFlag;}
			}
			else
				nConf = 29;

			return nConf;

    }

    /// <summary>
    /// Returns the mean, the sample standard deviation (dividing by nCount-1) and the index of the
    /// value farthest from the mean, the first one on ties; returns 1 with zeroed outputs when
    /// nCount is below 1, else 0. Example: 1, 2, 4 give mean 7/3, squared deviations summing to
    /// 42/9, std sqrt(21/9) ≈ 1.53 and index 2.
    /// </summary>
    int MeanStdArray(double[] pdArray, int nCount, out double pdArrayMean, out double pdArrayStd, out int pnOut)
    {
			// deltaMax starts negative so that the first element always becomes the first farthest
			// candidate.
			double dWeight = 0, dWeightSum = 0, delta = 0, deltaMax = -1000.0;
			pdArrayMean = pdArrayStd = 0;
			pnOut = 0;

			if(nCount < 1) return 1;

			for(int i = 0; i < nCount; i++ )
				dWeightSum += pdArray[i];
			dWeightSum /= (double)nCount;

			for(int i = 0; i < nCount; i++ )
			{
				delta = Math.Abs(dWeightSum - pdArray[i]);
				dWeight += delta*delta;
				if(delta > deltaMax)
				{
					deltaMax = delta;
					pnOut = i;
				}
			}
			dWeight = Math.Sqrt(Math.Abs(dWeight/(double)(nCount-1)));

			pdArrayMean = dWeightSum;
			pdArrayStd = dWeight;

			return 0;
	  }

    /// <summary>
    /// Returns the angle in radians between the two position vectors, from their dot product
    /// divided by the product of their Range values. The cosine is clamped to [-1, 1] so that
    /// rounding cannot push Acos outside its domain and return NaN.
    /// </summary>
    static double InterVectorAngle( ICalDriveFileMeasurement Vec1, ICalDriveFileMeasurement Vec2)
    { 
      return Math.Acos(Math.Max(-1.0, Math.Min(1.0, (Vec1.Point.X * Vec2.Point.X + Vec1.Point.Y * Vec2.Point.Y +	Vec1.Point.Z * Vec2.Point.Z) / (Vec1.Range * Vec2.Range))));
    }

    /// <summary>
    /// Averages each ball's repeated measurements into pVec_av[i], where round j of ball i sits at
    /// i + j*nCountBalls. It then writes into d_stdBP[i] the spread of the accepted points around
    /// that average. Only measurements with Confidence above 50 are used, and Range, Az, El and
    /// Temperature are averaged one by one. Returns how many balls had no accepted measurement.
    /// </summary>
    int AverageVectorArray( ICalDriveFileMeasurement[] pVec_av, ICalDriveFileMeasurement[] pVec, int nCountBalls,int nCountMeas, double[] d_stdBP)
    {
      int nRet=0;
      int i,j,n;
      int n_av = 0;

      for(i=0; i<nCountBalls; i++)
      { 
        // Each average starts from a copy of the ball's first-round entry so that its other
        // properties carry over; the averaged fields are zeroed, and Confidence 99 marks the
        // average as usable.
        pVec_av[i] = new CalDriveFileMeasurement(pVec[i]);
				pVec_av[i].Range = 0;
				pVec_av[i].Az = 0;
				pVec_av[i].El = 0;
				pVec_av[i].Confidence = 99;
				pVec_av[i].Temperature = 0;
				n_av = 0;
				for(j = 0; j < nCountMeas; j++)
				{ 
					n = i + j * nCountBalls;
					if( pVec[n].Confidence > 50)
					{    
						pVec_av[i].Range += pVec[n].Range;
						pVec_av[i].Az    += pVec[n].Az;
						pVec_av[i].El    += pVec[n].El;
						pVec_av[i].Temperature += pVec[n].Temperature;
						n_av ++;
					}
				}
		
				if		( n_av > 0 )
				{
					pVec_av[i].Range /= n_av;
					pVec_av[i].Az    /= n_av;
					pVec_av[i].El    /= n_av;
					pVec_av[i].Temperature /= n_av;
				}
				else
				{
					// A ball with no accepted measurement gets Confidence 1, so the second pass
					// skips it.
					nRet ++;
					pVec_av[i].Confidence = 1;
				}
      }
			// In the second pass the average point is rebuilt from the averaged angles and range,
			// and each accepted measurement's Point is recomputed from its AER before its squared
			// distance is summed.
			for( i=0; i < nCountBalls; i++ )
			{ 
				d_stdBP[i] = 0;
				if	( pVec_av[i].Confidence > 50 )
				{
					// convert to point3d = result of average az, el, range
          pVec_av[i].Point = pVec_av[i].AER.ToAsiPoint3D();
				
          n_av = 0;
					for(j=0; j < nCountMeas ; j++)
					{ 
						n = i + j * nCountBalls;
						if( pVec[n].Confidence > 50 )
						{ 
							n_av ++;
              pVec[n].Point = pVec[n].AER.ToAsiPoint3D();

							double t1 = pVec_av[i].X - pVec[n].X;
							double t2 = pVec_av[i].Y - pVec[n].Y;
							double t3 = pVec_av[i].Z - pVec[n].Z;
							d_stdBP[i] += t1*t1 + t2*t2 + t3*t3;
						}
					}
				}
				// This is a sample standard deviation over the accepted count minus one; e.g.
				// three points, each 3e-6 from the average, give sqrt(3*9e-12/2) ≈ 3.67e-6.
				d_stdBP[i] = Math.Sqrt(d_stdBP[i]/(n_av-1));
			}
			return nRet;
	  }

		/// <summary>
		/// For each ball whose spread exceeds 6.35e-6, drops the accepted measurement farthest from
		/// the average by setting its Confidence to 50, which fails the strict above-50 tests. It
		/// then recomputes the averages and spreads if anything was dropped. Returns the number of
		/// balls that lost a measurement, at most one per ball per call.
		/// </summary>
		int RefineVectorArray( ICalDriveFileMeasurement[] pVec_av, ICalDriveFileMeasurement[] pVec, int nCountBalls, int nCountMeas, double[] d_stdBP)
    {
			int i, j,n; 
      int n_out=0;
			int nRet = 0;

			for(i = 0; i < nCountBalls; i++)
			{
				if( d_stdBP[i] > 6.35e-6) // reject measurement with maximal deviation
				{
					// dDist starts negative so that the first accepted measurement is always taken
					// as the candidate.
					double dDist = -100.0;
					for(j=0; j < nCountMeas ; j++)
					{ 
						n = i + j * nCountBalls;
						if( pVec[n].Confidence > 50.0 )
						{
              double tmpo = pVec[n].Point.Distance(pVec_av[i].Point);
							if( tmpo > dDist )
							{
								dDist = tmpo; n_out = n;
							}
						}
					}
					pVec[n_out].Confidence = 50;
					nRet ++;
				}
			}
	
			if( nRet > 0 )
				AverageVectorArray( pVec_av, pVec, nCountBalls, nCountMeas, d_stdBP);

			return nRet;
		}

    /// <summary>
    /// Searches all pairs of non-View measurements for the pair whose directions are closest while
    /// still lying more than DROUTH apart. Returns 2 if no pair is within DANOUTH in angle and 1 if
    /// some are but none is far enough apart. Returns 0 once such a pair is found, with its indices
    /// written to m_n1_d2 and m_n2_d2.
    /// </summary>
    public static int EvaluateOutside(ICalDriveFileMeasurement[] pVecNom, AsiABGTransformationMatrix pParms, CompOut pCompOut)
    {
      int n = pVecNom.Length;
      int  i, j;
      int  nRet = 2;  // device  does not have a good unique calibration pair of outside targets.
      double dd;	 // difference of distances
      double dMin = 10000; // min angle difference

      // The work is done on copies; when pParms is given, each copy gets its nominal point mapped
      // through pParms and a matching Az, El and Range.
      ICalDriveFileMeasurement[] pVec = new CalDriveFileMeasurement[n];
			for( i = 0; i < n; i++ )
			{
        pVec[i] = new CalDriveFileMeasurement(pVecNom[i]);
				if( pParms != null )
				{
          pVec[i].Point = pParms.Multiply(pVecNom[i].PointNom);
          pVec[i].AER = AzElRange.FromPoint(pVec[i].Point);
				}
			}

			for( i = 0; i < n ; i++ ) // 1 Outside Sphere measurement
			{
				for( j = i+1 ; j < n ; j++ ) // 2 measurement
				{
					if(	pVec[i].TargetType != TargetType.View &&  pVec[j].TargetType != TargetType.View)
					{      
            double dAngle = InterVectorAngle(pVec[i], pVec[j]);
						dd    = pVec[i].Point.Distance(pVec[j].Point);
						if( Math.Abs(dAngle) < DANOUTH )
						{
							// Once a qualifying pair has set 0, later close pairs must not demote
							// the result back to 1.
							if(nRet != 0 )  nRet = 1; // device have at least one measurement with the angular difference less then tolerance
							// Among qualifying pairs the smallest angle wins, and on ties the
							// strict test keeps the earlier pair.
							if( dd > DROUTH && Math.Abs(dAngle) < dMin )
							{
								nRet = 0;
								dMin = Math.Abs(dAngle);
								pCompOut.m_n1_d2 = i;pCompOut.m_n2_d2 = j;
							}
						}
					}
				}
			}
			return nRet;
    }

    /// <summary>
    /// Chooses an extra pair of non-View measurements near the azimuth of the outside pair already
    /// stored in m_n1_d2 and m_n2_d2, which must be valid indices into pVecNom. Both members must
    /// lie within 0.17455 rad of that pair's mean azimuth, be more than 3 apart and not be part of
    /// the outside pair. The pair with the smallest dRange goes to m_n1_cm and m_n2_cm. Returns 202
    /// if none qualifies, 0 if the best dRange is below -DANOUTH, else 1.
    /// </summary>
    public static int EvaluateExtraOutside(ICalDriveFileMeasurement[] pVecNom, AsiABGTransformationMatrix pParms, CompOut pCompOut, int nFlagEFC_FFC)
    {
      int n = pVecNom.Length;
			int  i, j;
      int  nRet = 202;  // device  does not have a good unique calibration pair of extra outside targets.
			double dd;	 // difference of distances
			double dMin = 10000; // min angle difference
			double dAzEx;

      ICalDriveFileMeasurement[] pVec = new CalDriveFileMeasurement[n];
			for( i = 0; i < n; i++ )
			{
        pVec[i] = new CalDriveFileMeasurement(pVecNom[i]); // extra measurement
				if( pParms != null )
				{
          pVec[i].Point = pParms.Multiply(pVecNom[i].PointNom);
          pVec[i].AER = AzElRange.FromPoint(pVec[i].Point);
				}
			}
			dAzEx = 0.5*(pVec[pCompOut.m_n1_d2].Az + pVec[pCompOut.m_n2_d2].Az);

			for( i = 0; i < n ; i++ ) // 1 measurement
			{
				for( j = i+1 ; j < n ; j++ ) // 2 measurement
				{
					if( pVec[i].TargetType != TargetType.View &&  pVec[j].TargetType != TargetType.View
								&&  i != pCompOut.m_n1_d2  && i != pCompOut.m_n2_d2 && j != pCompOut.m_n1_d2 && j != pCompOut.m_n2_d2)
					{      
						double dAngle = Math.Abs(pVec[i].Az - dAzEx);
						double dAngle1 = Math.Abs(pVec[j].Az - dAzEx);
						dd    = pVec[i].Point.Distance(pVec[j].Point);

						if( dAngle < 0.17455  && dAngle1 < 0.17455 && dd > 3 ) // 10 degree in rad
						{
							// check range
							double dRange = 0.5*(pVec[i].El + (double)(1 - 2*nFlagEFC_FFC)*pVec[j].El);
							// dRange is built from elevations: with nFlagEFC_FFC 0 it is their
							// mean, and with 1 it is half their difference, forced non-positive.
							// Example: elevations 0.3 and 0.1 give 0.2 for flag 0 and -0.1 for
							// flag 1.
							if(nFlagEFC_FFC == 1 && dRange > 0.0 ) // EFC should have negative DRange
								dRange *= -1.0;

							if( dRange < dMin )
							{
								nRet = 1;
								dMin = dRange;
								pCompOut.m_n1_cm = i; pCompOut.m_n2_cm = j;
							}
						}
					}
				}
			}

			if( dMin < -DANOUTH ) nRet = 0;

			return nRet;
    }


    // SelectPair_d2cm chooses appropriate measurements from the Outside Spheres.
    // 1) Output: It calculates distance statistics with respect to the average
    // 2) Output: It finds the pair of balls in the measurements whose distance matches the average
    public int SelectPair_d2cm(ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVecIn, CompOut pCompOut, bool bExtra)
    {  
      // pStat collects the distances of the consecutive pairs (0,1), (2,3), ... of pVecOut, so
      // pVecOut must have an even length; their standard deviation is stored as the outside or
      // extra outside spread, depending on bExtra.
      AsiStat pStat = new AsiStat();


       for( int i=0 ; i<pVecOut.Length ; i+=2 )
       {
				pStat.AddValue( pVecOut[i].Point.Distance(pVecOut[i+1].Point) );
       }

			double dMean = pStat.Mean;
			if( !bExtra )
        pCompOut.m_dStdOutside = pStat.StandardDeviation;
			else
        pCompOut.m_dStdExtraOutside = pStat.StandardDeviation;
	
			double dAngle = Math.PI*210.0/180.0; // 210 degree in rad
			double dAngle1 = Math.PI*150.0/180.0;// 150 degree in rad
			double dDelta = 0.004;
			int nCount = 0, nFirst = 0, nSecond=0;

			// Only indices 1 through Length/2 of pVecIn are searched. A pair matches when its
			// distance is within 0.004 of the mean and its azimuth difference lies strictly
			// between 150 and 210 degrees.
			for(int i= 1; i < pVecIn.Length/2+1; i ++ )
			{
				for(int j = i+1; j < pVecIn.Length/2+1; j++ )
				{
					double dd = pVecIn[i].Point.Distance(pVecIn[j].Point);
					double dAngle2 = Math.Abs(pVecIn[i].Az - pVecIn[j].Az);
					if(	Math.Abs(dd-dMean) < dDelta && dAngle2 < dAngle && dAngle2 > dAngle1 )
					{
							nSecond = j; nFirst = i; 
							nCount ++;
					}
				}
			}
			
			// Indices are stored only for a unique match; with several matches, nFirst and nSecond
			// hold the last one and are discarded.
			if( nCount == 1 )
			{
				if( !bExtra)
				{
					pCompOut.m_n1_d2 = nFirst;pCompOut.m_n2_d2 = nSecond;
				}
				else
				{
					pCompOut.m_n1_cm = nFirst; pCompOut.m_n2_cm = nSecond;
				}
			}

			// Returns 0 for a unique match, -1 for none, and otherwise the number of matches
			// beyond the first.
			return nCount - 1;
    }
    
    /// <summary>
    /// For the outside pair in m_n1_d2 and m_n2_d2, mapped through pParms when given, rates how
    /// strongly the pair's separation responds to a model parameter. Returns 5 when the resulting
    /// m_dDd2_model exceeds DRTH, else 0.
    /// </summary>
    int EvaluateInside(ICalDriveFileMeasurement[] pVecNom, AsiABGTransformationMatrix pParms, CompOut pCompOut)
    {
      int nRet = 0;  
      int i;

      double[] pfx = new double[2];
			double[] pfy = new double[2];
			double[] pfz = new double[2];
			double phi, mue, dAZ,sf,sm, db, dSum, dd;

      ICalDriveFileMeasurement[] pVec = new CalDriveFileMeasurement[2];
      {
        pVec[0] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n1_d2]);
        pVec[1] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n2_d2]);
      }
			if( pParms != null )
      {
        pVec[0].Point = pParms.Multiply(pVecNom[pCompOut.m_n1_d2].PointNom);
        pVec[0].AER = AzElRange.FromPoint(pVec[0].Point);
        pVec[1].Point = pParms.Multiply(pVecNom[pCompOut.m_n2_d2].PointNom);
        pVec[1].AER = AzElRange.FromPoint(pVec[1].Point);
      }

			// For each point, pfx, pfy and pfz are closed-form functions of its Az and El, built
			// from sine and cosine terms of PIo4 - El/2.
			for( i = 0; i < 2; i++ )
			{
				sm   = Math.Sin( PIo4 - pVec[i].El/2.0 );
				phi  = Math.Cos(PIo4 - pVec[i].El/2.0);   mue = Math.Sin( pVec[i].El );
				dAZ  = Math.Sin( pVec[i].Az );
				db   = Math.Cos( pVec[i].Az );
				sf   = phi * (1 - sm );

				pfx[i] = -2.0 * dAZ * sf;
				pfy[i] = -mue - 2 * sm;
				pfz[i] =  2.0 * db * sf;
			}

			// dSum has the form 2·(P0 − P1)·(f0 − f1), which is the rate of change of the squared
			// separation when f holds each point's shift per unit of the parameter.
			dSum = 2.0 * (pVec[0].X - pVec[1].X)*(pfx[0] - pfx[1]) + 2.0 * (pVec[0].Y - pVec[1].Y)*(pfy[0] - pfy[1]) + 
						 2.0 * (pVec[0].Z - pVec[1].Z)*(pfz[0] - pfz[1]);
      dd = pVec[0].Point.Distance(pVec[1].Point);
			// The value grows as dSum shrinks, so a pair whose separation barely reacts gets a
			// large value; e.g. dd = 2 and dSum = 4 give DRTH/2, which passes.
			pCompOut.m_dDd2_model = Math.Abs( dd * DRTH / dSum);

			if( pCompOut.m_dDd2_model > DRTH ) nRet = 5;

     return nRet;
  	}

    /// <summary>
    /// Picks, among the first nCount measurements, the non-View pair within DANOUTH in azimuth that
    /// maximizes |ΔRange·sin ΔEl| and records it in m_n1_x0y0 and m_n2_x0y0. It then rates how well
    /// that pair responds to two further parameters. Returns 6 when no pair qualifies, 0 when
    /// m_dDx0y0_model is below DRTH, and 7 otherwise.
    /// </summary>
    public  int Evaluate_x0y0(ICalDriveFileMeasurement[] pVecNom, int nCount, AsiABGTransformationMatrix pParms, CompOut pCompOut)
    {
      int  i, j;
			int  nRet=6;  // device  does not have a good set of calibration parameters.
			double d1, dMax = -100;

      double[] pfx = new double[2];
			double[] pfy = new double[2];
			double[] pfz = new double[2];
			double[] px0 = new double[2];
			double[] py0 = new double[2];
			double[] pz0 = new double[2];
			double co, si, daz, db, dd;
			double sum_dal, sum_dbe;

      ICalDriveFileMeasurement[] pVec = new CalDriveFileMeasurement[nCount];
      for (i = 0; i < nCount; i++)
      {
        pVec[i] = new CalDriveFileMeasurement(pVecNom[i]);
        if (pParms != null)
        {
          pVec[i].Point = pParms.Multiply(pVecNom[i].PointNom);
          pVec[i].AER = AzElRange.FromPoint(pVec[i].Point);
        }
      }

			for( i = 0; i < nCount ; i++ ) // 1 measurement
			{
				for( j = i+1 ; j < nCount ; j++ ) // 2 measurement
				{
					if(	pVec[i].TargetType != TargetType.View &&  pVec[j].TargetType != TargetType.View )
					{      
						// Example: ranges 2 and 1.5 with elevations 0.5 rad apart give |0.5·sin
						// 0.5| ≈ 0.24.
						d1 = Math.Abs((pVec[i].Range - pVec[j].Range)*Math.Sin( pVec[i].El - pVec[j].El));
						// dMax starts at -100 so the first pair within the azimuth limit is always
						// taken; the strict test keeps the earlier pair on ties.
						if(Math.Abs( pVec[i].Az - pVec[j].Az) < DANOUTH && d1 > dMax)
						{
							nRet = 7; dMax = d1;
							pCompOut.m_n1_x0y0 = i; pCompOut.m_n2_x0y0 = j;
						}
					}
				}
			}

			if( nRet == 7)
			{
        ICalDriveFileMeasurement[] pVecN = new CalDriveFileMeasurement[2];
        {
          pVecN[0] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n1_x0y0]);
          pVecN[1] = new CalDriveFileMeasurement(pVecNom[pCompOut.m_n2_x0y0]);
        }
				if( pParms != null )
				{
					pVecN[0].Point = pParms.Multiply(pVecNom[pCompOut.m_n1_x0y0].PointNom);
					pVecN[0].AER = AzElRange.FromPoint(pVecN[0].Point);
					pVecN[1].Point = pParms.Multiply(pVecNom[pCompOut.m_n2_x0y0].PointNom);
					pVecN[1].AER = AzElRange.FromPoint(pVecN[1].Point);
				}
				
				// For each of the two points, the terms that feed sum_dal and sum_dbe are
				// closed-form functions of its Az and El.
				for( i = 0; i < 2 ; i ++ )
				{
					co = Math.Cos(pVecN[i].El);
					si = Math.Sin(pVecN[i].El);
					daz = Math.Sin(pVecN[i].Az);
					db = Math.Cos(pVecN[i].Az);
					
					pfx[i] = (-si*db*db + daz*daz);
					px0[i] = ((si+1)*daz*db);
					py0[i] = co*db;
					
					pfy[i] = ((si+1)*daz*db);
					pfz[i] = (-si*daz*daz + db*db);
					pz0[i] = -co*daz;
				}

				// Each sum pairs the coordinate differences with differences of those terms, in
				// the same 2·(P0 − P1)·(f0 − f1) form that EvaluateInside uses.
				sum_dal = 2.0 * (pVecN[0].X - pVecN[1].X)*(px0[0] - px0[1]) + 2.0 * (pVecN[0].Y - pVecN[1].Y)*(py0[0] - py0[1]) + 
									2.0 * (pVecN[0].Z - pVecN[1].Z)*(pfx[0] - pfx[1]);
				sum_dbe = 2.0 * (pVecN[0].X - pVecN[1].X)*(pfz[0] - pfz[1]) + 2.0 * (pVecN[0].Y - pVecN[1].Y)*(pz0[0] - pz0[1]) + 
									2.0 * (pVecN[0].Z - pVecN[1].Z)*(pfy[0] - pfy[1]);

				dd = pVecN[0].Point.Distance(pVecN[1].Point);
				  
				// The two sums are combined as a vector length, so the pair passes only when its
				// combined response is large enough; e.g. dd = 2 with sums 3 and 4 gives 0.25·2/5
				// = 0.1·DRTH, which passes.
				pCompOut.m_dDx0y0_model = 0.25* dd * DRTH /  Math.Sqrt(sum_dal*sum_dal + sum_dbe*sum_dbe);
				if( pCompOut.m_dDx0y0_model < DRTH ) nRet = 0;
			}

			return nRet;
    }
  }
}
