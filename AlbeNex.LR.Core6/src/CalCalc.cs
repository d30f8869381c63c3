using System;
using System.ComponentModel;
using System.Linq;

using AlbeNex.LR.MathLib;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

using AlbeNex.LR.Common;

namespace AlbeNex.LR.Core6
{
    // Disabling the following warnings regarding the use of XML comments
    // those are leftovers of doxygen comments from the original C code
#pragma warning disable 1587

    internal partial class CalCalc
    {

        /// <summary>
        /// Gets or sets a value indicating whether to bypass the quick calibration data validation checks.
        /// </summary>
        public bool BypassQuickCompValidationChecks { get; set; }

        const double DANTH = 6.54E-6;
        const double DRTH = (2.54E-5);
        const double DANOUTH = 0.3491;
        const double DROUTH = 4.0;

        /// <summary>
        /// Performs the full calibration composition. 
        /// This is the main C# version of the original Composition.c script.
        /// Additional, explanatory comments from the original C script, kept
        /// for reference:
        /// 
        /// We cannot rely on particular order of the measurement files provided, i.e. 
        /// the order in which we get the files for input and input/extra output is unknown.
        /// So every file (sorted vector entries) must be checked for its contents and characteristics.
        /// It is, however assumed(or required), that the "pVecIn" vector contains 29 measurement entries
        /// (files) i.e : 
        /// 16 - points "on ball" measurement(in following order: lower - right - front 6 positions)
        /// 6 - points in IB volume measurement(bubble guide)
        /// 6 - points in OB volume measurement(bubble guide)
        /// 1 - index target measurement
        /// In case the index target is not available, the composition reverts to a"six - only"(or 9 for Bubble guide)calibration.
        /// 
        /// It is also assumed that the "9 - range" files - ONLY - are in the input vector 
        /// (sorted vector of size 13)i.e.containing :
        /// 8 - points measurement(four lower positions first followed by four upper positions)
        /// 1 - point "on target" measurements
        /// 4 - side positions measurement
        /// 
        /// It is further assumed that in the output file to be two(sorted vector of size 2)
        /// 1 - x0y0 calibration position measurement
        /// 1 - d2 measurement o
        /// 
        /// pVecIn = new CalDriveFileMeasurement[29];
        /// pVecOut = new CalDriveFileMeasurement[1];
        /// pVecExtraOut = new CalDriveFileMeasurement[2];
        /// </summary>
        /// <param name="pVecIn">The p vector in.</param>
        /// <param name="pVecOut">The p vector out.</param>
        /// <param name="pVecExtraOut">The p vector extra out.</param>
        /// <param name="pVecFBB">The p vector FBB.</param>
        /// <param name="nCountBallsFBB">The n count balls FBB.</param>
        /// <param name="pMap">The p map.</param>
        /// <param name="pCompOut">The p comp out.</param>
        /// <param name="nFBB_CK">The n FBB_ CK.</param>
        /// <param name="sixonly">if set to <c>true</c> [sixonly].</param>
        /// <returns></returns>
        public int FullFullComp(ICalDriveFileMeasurement[] pVecIn, ICalDriveFileMeasurement[] pVecOut, ICalDriveFileMeasurement[] pVecExtraOut, ICalDriveFileMeasurement[] pVecFBB, int nCountBallsFBB, ITMapper pMap, CompOut pCompOut, int nFBB_CK, bool sixonly)
        {
            int i;
            int j = 0, k;
            int n_el;
            int nCount = 0;
            int nSubCount;
            int nMaxIter = 50;

            // pVecOut and pVecExtraOut must be non-null; only pVecFBB may be null, and only when
            // nFBB_CK is eIBFSBSType, since otherwise it is passed on without a check.
            int NCOUNTBALLSIN = pVecIn.Length;
            int NCOUNTPOINTSOUT = pVecOut.Length;
            int NCOUNTPOINTSFBBCKIN = pVecFBB != null ? pVecFBB.Length : 0;
            int NCOUNTPOINTSFBBCKINOUT = pVecExtraOut.Length;

            int NEQ_BUBBLE = 0; // was NCOUNTEQUATORUSBALLS  != ITE16

            ICalDriveFileMeasurement[] vIBOB = new CalDriveFileMeasurement[4];
            ICalDriveFileMeasurement[] vFSBS6 = null;
            ICalDriveFileMeasurement[] vFSBS = null;
            ICalDriveFileMeasurement[] vFSBSCopy = null;
            ICalDriveFileMeasurement[] vIB = null;
            ICalDriveFileMeasurement[] vFBBFSBS6 = null;
            ICalDriveFileMeasurement[] vFBBFSBS9 = null;
            ICalDriveFileMeasurement[] vPairsd2 = null;
            ICalDriveFileMeasurement[] vPairsx0y0 = null;
            ICalDriveFileMeasurement[] vPairsOB = null;

            int[] paIBPairs = null;

            int nGradIter = 0;
            int nCountOpt = 0;
            int ibscount = 0;

            for (i = 0; i < NCOUNTBALLSIN; i++)
            {
                if (pVecIn[i].TargetType == TargetType.eTargetCenter)
                    NEQ_BUBBLE++;
            }

            if (nFBB_CK != (int)CKType.eIBFSBSType)
            {
                // With nCountBallsFBB = 16 and 128 FBB files, ibscount is 4 positions;
                // nCountBallsFBB must be nonzero on this path or the division throws.
                ibscount = NCOUNTPOINTSFBBCKIN / (2 * nCountBallsFBB);

                double check2 = 0;
                // The acceptance result seeds nCount; any nonzero value skips the whole
                // optimisation through EXIT_FIRST after classification.
                nCount = AcceptFlyingAllViews(pVecFBB, nCountBallsFBB, ref check2, pCompOut);

                ClassifyFSBS(pVecFBB, ref vFBBFSBS6, ref vIB, true);
                // vFBBFSBS9 keeps copies taken before any confidence change, for the FCK
                // minimisations, while vIB entries of the end-on view are reduced to confidence
                // 50.
                vFBBFSBS9 = new CalDriveFileMeasurement[vFBBFSBS6.Length];
                for (i = 0; i < vFBBFSBS6.Length; i++)
                {
                    vFBBFSBS9[i] = new CalDriveFileMeasurement(vFBBFSBS6[i]);
                    // Uses m_nEndOnView as set by AcceptFlyingAllViews; when acceptance failed
                    // early it can be -100 or stale, but nCount is then nonzero and the result is
                    // not used.
                    if ((i >= nCountBallsFBB * pCompOut.m_nEndOnView) &&
                            (i < nCountBallsFBB * (pCompOut.m_nEndOnView + 1)))
                        vIB[i].Confidence = 50;
                }
            }

            // NEQMIN drops three center views only if at least 6 remain; for example 9 gives 6,
            // while 8 keeps 8.
            NEQMIN = NEQ_BUBBLE - 3;

            if (NEQMIN < 6)
                NEQMIN = NEQ_BUBBLE;

            int nCountBallsIn = 0;
            // Counting starts at index 1 and stops at the first center target, so nCountBallsIn
            // counts front-site spheres before it; paIBPairs holds one slot per unordered pair, 16
            // balls giving 120.
            for (i = 1; i < NCOUNTBALLSIN; i++)
            {
                if (pVecIn[i].TargetType.IsSphereTarget() && pVecIn[i].FrontSite)
                    nCountBallsIn++;
                if (pVecIn[i].TargetType == TargetType.eTargetCenter)
                    break;
            }

            vPairsx0y0 = null;
            vPairsd2 = new CalDriveFileMeasurement[2 * NEQ_BUBBLE];
            vPairsOB = new CalDriveFileMeasurement[2 * NEQ_BUBBLE];
            paIBPairs = new int[nCountBallsIn * (nCountBallsIn - 1) / 2];

            /*
			// Optimization part 
			// Minimize current error by simplex optimization with s.c. FC errors included
			// then scale and rotate the error direction to K_direction
			*/

            nCount += AcceptViews(pVecIn, 9, 8);
            ClassifyFSBS(pVecIn, ref vFSBS6, ref vFSBS, true);

            // vFSBSCopy keeps the classification from before the loop's reclassification, for
            // Calculate_bEl.
            vFSBSCopy = new CalDriveFileMeasurement[vFSBS6.Length];
            for (i = 0; i < vFSBS6.Length; i++)
                vFSBSCopy[i] = new CalDriveFileMeasurement(vFSBS6[i]);

            // nChangeOut and nChange69 select the minimiser variant: both 1 means the default set,
            // nChangeOut 0 the six-position set, nChange69 0 the nine-position set.
            int nChangeOut = 1, nChangeIn = 0, nChange69 = 1;

            if (nCount != 0)
                goto EXIT_FIRST;

            for (; ; )
            {

                // On each later pass the mode toggles: the first toggle gives the six-position
                // variant, the second restores nChangeOut and switches to nine-position mode.
                // sixonly stops after the six pass, or earlier when both standard deviations are
                // below DANTH in degrees.
                if (nChangeIn == 1)
                {
                    if (sixonly && pCompOut.m_dStdAz_fb < R2D * DANTH
                        && pCompOut.m_dStdEl_fb < R2D * DANTH)
                        break;
                    if (nChangeOut == 0 && sixonly)
                        break;
                    if (nChangeOut == 1)
                        nChangeOut = 0;
                    else
                    {
                        nChangeOut = 1;
                        nChange69 = 0;
                    }

                    if (nFBB_CK != (int)CKType.eIBFSBSType)
                    {
                        ClassifyFSBS(pVecFBB, ref vFBBFSBS6, ref vIB, true);
                        for (i = 0; i < vFBBFSBS6.Length; i++)
                        {
                            if ((i >= nCountBallsFBB * pCompOut.m_nEndOnView) &&
                                    (i < nCountBallsFBB * (pCompOut.m_nEndOnView + 1)))
                                vIB[i].Confidence = 50;
                        }
                    }

                    ClassifyFSBS(pVecIn, ref vFSBS6, ref vFSBS, true);
                }		/*Conifia (nChangeIn == 1)*/

                // j is not reset before this loop, so gradient steps in later outer passes share
                // the 50-step budget with earlier ones.
                nGradIter = 1;
                // using the 9 files BubbleGuide obtains (fb_bg)
                while (nGradIter != 0 && j++ < nMaxIter && nFBB_CK != (int)CKType.eIBFSBSType)
                {
                    nGradIter = CalculateFBBFSBS(vFBBFSBS6, vIB, pMap, pCompOut, 1);
                    if (nChange69 == 0)
                        nGradIter += CalculateFFCFSBS9(vFSBS6, vFSBS, pMap, pCompOut, 1);
                    else if (nChangeOut == 0)
                        nGradIter += CalculateFFCFSBS6(vFSBS6, vFSBS, pMap, pCompOut, 1);
                    else
                        nGradIter += CalculateFFCFSBS(vFSBS6, vFSBS, pMap, pCompOut, 1, 1);
                }

                j = 0;
                k = 0;
                n_el = 1;
                // The element-wise loop is capped at 10% of the FBB point count; 16 balls times 4
                // positions allow 6 rounds. ibscount is 0 when nFBB_CK is eIBFSBSType.
                while (n_el == 1 && j++ < 0.1 * nCountBallsFBB * ibscount && nFBB_CK != (int)CKType.eIBFSBSType)
                {
                    n_el = CalculateFBBFSBS(vFBBFSBS6, vIB, pMap, pCompOut, 0);
                    nGradIter = 1;
                    while (nGradIter != 0 && k++ < nMaxIter)
                    {
                        nGradIter = CalculateFBBFSBS(vFBBFSBS6, vIB, pMap, pCompOut, 1);
                        if (nChange69 == 0)
                            nGradIter += CalculateFFCFSBS9(vFSBS6, vFSBS, pMap, pCompOut, 1);
                        else if (nChangeOut == 0)
                            nGradIter += CalculateFFCFSBS6(vFSBS6, vFSBS, pMap, pCompOut, 1);
                        else
                            nGradIter += CalculateFFCFSBS(vFSBS6, vFSBS, pMap, pCompOut, 1, 1);
                    }
                }
                j = 0;
                k = 0;
                n_el = 1;
                while (n_el == 1 && j++ < 0.05 * NEQ_BUBBLE * nCountBallsIn)
                {

                    if (nChange69 == 0)
                        n_el = CalculateFFCFSBS9(vFSBS6, vFSBS, pMap, pCompOut, 0);
                    else if (nChangeOut == 0)
                        n_el = CalculateFFCFSBS6(vFSBS6, vFSBS, pMap, pCompOut, 0);
                    else
                        n_el = CalculateFFCFSBS(vFSBS6, vFSBS, pMap, pCompOut, 0, 1);

                    nGradIter = 1;
                    while (nGradIter != 0 && k++ < nMaxIter && nFBB_CK != (int)CKType.eIBFSBSType)
                    {
                        nGradIter = CalculateFBBFSBS(vFBBFSBS6, vIB, pMap, pCompOut, 1);
                        if (nChange69 == 0)
                            nGradIter += CalculateFFCFSBS9(vFSBS6, vFSBS, pMap, pCompOut, 1);
                        else if (nChangeOut == 0)
                            nGradIter += CalculateFFCFSBS6(vFSBS6, vFSBS, pMap, pCompOut, 1);
                        else
                            nGradIter += CalculateFFCFSBS(vFSBS6, vFSBS, pMap, pCompOut, 1, 1);
                    }
                }
                nChangeIn = 1;
                // Non-sixonly runs loop until nine-position mode is reached; sixonly runs stop
                // after the six-position pass.
                if ((!sixonly && nChange69 == 1) || (sixonly && nChangeOut == 1))
                    continue;
                break;
            }

            // Each classification failure is offset so the caller can tell them apart: the x0y0
            // count is returned as is, IB pairs add 1, d2 adds 2 and cm adds 3.
            nCount = ClassifyPairs(pVecIn, ref vPairsx0y0, pCompOut.m_n1_x0y0, pCompOut.m_n2_x0y0, 1);
            if (nCount > 0)
                goto EXIT_FIRST;

            nCount = ClassifyIBPairs(vFSBS6, paIBPairs, nCountBallsIn);
            if (nCount > 0)
            {
                nCount++;
                goto EXIT_FIRST;
            }
            nCount = ClassifyPairs(pVecIn, ref vPairsd2, pCompOut.m_n1_d2, pCompOut.m_n2_d2, 1);
            if (nCount > 0)
            {
                nCount += 2;
                goto EXIT_FIRST;
            }
            nCount = ClassifyPairs(pVecIn, ref vPairsOB, pCompOut.m_n1_cm, pCompOut.m_n2_cm, 1);
            if (nCount > 0)
            {
                nCount += 3;
                goto EXIT_FIRST;
            }

            // This result is checked only when the bEl minimisation uses vIBOB; otherwise it is
            // overwritten just below.
            nCount = ClassifyOutside(pVecOut, pVecExtraOut, vIBOB);
            if (nCount > 0 && nFBB_CK == (int)CKType.eIBFSBSType)
                goto EXIT_FIRST;

            j = 0;
            // The start value -50 only forces the first pass; the loop ends when every minimiser
            // reports no change, or after 52 passes.
            nCount = -50;
            /* Calibration iterations of the minimizops */
            while (nCount != 0)
            {
                nCount = Calculate_x0y0(vPairsx0y0, pMap, pCompOut, 1);
                if (nFBB_CK == (int)CKType.eFBType)
                    nCount += CalculateFBBIB(vFBBFSBS6, pMap, nCountBallsFBB, ibscount, pCompOut, 1);

                if (nFBB_CK == (int)CKType.eFCKType)
                    nCount += CalculateFCKIB(vFBBFSBS9, pMap, nCountBallsFBB, ibscount, pCompOut, 1);

                if (nChange69 == 0)
                    nCount += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pCompOut, 1);
                else if (nChangeOut == 0)
                    nCount += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pCompOut, 1);
                else
                    nCount += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pCompOut, 1, 1);

                nCount += Calculate_d2(pVecOut, vPairsd2, pMap, pCompOut, 1);

                if (nFBB_CK == (int)CKType.eIBFSBSType)
                    nCount += Calculate_bEl(vIBOB, vFSBSCopy, NEQ_BUBBLE, nCountBallsIn, pMap, pCompOut, 1);
                else
                    nCount += Calculate_cm(pVecExtraOut, vPairsOB, pMap, pCompOut, 1);

                if (j++ > nMaxIter)
                    break;
            }

            if (nCount > 0)
                goto EXIT_FIRST;

            // Each refinement runs on a copy of the map and is copied back only when the joint
            // minimisation settles to 0, so a failed attempt leaves pMap as it was.
            while (Calculate_x0y0(vPairsx0y0, pMap, pCompOut, 0) > 0)
            {
                j = 0;
                nSubCount = -50;
                ITMapper tmap = new TMapper(pMap);
                /* Calibration iterations of the minimizops */
                while (nSubCount != 0)
                {
                    nSubCount = Calculate_x0y0(vPairsx0y0, tmap, pCompOut, 1);
                    if (nFBB_CK == (int)CKType.eFBType)
                        nSubCount += CalculateFBBIB(vFBBFSBS6, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eFCKType)
                        nSubCount += CalculateFCKIB(vFBBFSBS9, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nChange69 == 0)
                        nSubCount += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else if (nChangeOut == 0)
                        nSubCount += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else
                        nSubCount += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1, 1);

                    nSubCount += Calculate_d2(pVecOut, vPairsd2, tmap, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eIBFSBSType)
                        nSubCount += Calculate_bEl(vIBOB, vFSBSCopy, NEQ_BUBBLE, nCountBallsIn, tmap, pCompOut, 1);
                    else
                        nSubCount += Calculate_cm(pVecExtraOut, vPairsOB, tmap, pCompOut, 1);

                    if (j++ > nMaxIter)
                        break;
                }
                if (nSubCount > 0)
                    break;

                pMap.CopyFrom(tmap);
            }
            j = 0;
            k = 0;
            n_el = 1;
            // k is not reset inside this loop, so all sub-minimisations here share one iteration
            // budget of about 50 steps.
            while (n_el == 1 && j++ < 0.05 * nCountBallsFBB * ibscount && nFBB_CK != (int)CKType.eIBFSBSType)
            {

                if (nFBB_CK == (int)CKType.eFBType)
                    n_el = CalculateFBBIB(vFBBFSBS6, pMap, nCountBallsFBB, ibscount, pCompOut, 0);

                if (nFBB_CK == (int)CKType.eFCKType)
                    n_el = CalculateFCKIB(vFBBFSBS9, pMap, nCountBallsFBB, ibscount, pCompOut, 0);

                if (n_el == 0)
                    break;

                nSubCount = -50;
                ITMapper pSpMap = new TMapper(pMap);
                while (nSubCount != 0)
                {
                    /* Calibration iterations of the minimizops */
                    nSubCount = Calculate_x0y0(vPairsx0y0, pSpMap, pCompOut, 1);
                    if (nFBB_CK == (int)CKType.eFBType)
                        nSubCount += CalculateFBBIB(vFBBFSBS6, pSpMap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eFCKType)
                        nSubCount += CalculateFCKIB(vFBBFSBS9, pSpMap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nChange69 == 0)
                        nSubCount += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSpMap, pCompOut, 1);
                    else if (nChangeOut == 0)
                        nSubCount += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSpMap, pCompOut, 1);
                    else
                        nSubCount += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSpMap, pCompOut, 1, 1);

                    nSubCount += Calculate_d2(pVecOut, vPairsd2, pSpMap, pCompOut, 1);
                    nSubCount += Calculate_cm(pVecExtraOut, vPairsOB, pSpMap, pCompOut, 1);

                    if (k++ > nMaxIter)
                        break;
                }

                if (nSubCount > 0)
                    break;

                pMap.CopyFrom(pSpMap);
            }

            n_el = 1;
            // n_el is never changed inside this loop; it ends only through a break, when the
            // element step reports 0 or the sub-minimisation fails.
            while (n_el == 1)
            {
                if (
                    !(
                        nChange69 == 0 ?
                            CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pCompOut, 0) != 0 :
                             nChangeOut == 0 ?
                                CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pCompOut, 0) != 0 :
                                    CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pCompOut, 0, 1) != 0
                    )
                )
                    break;

                j = 0;
                nSubCount = -50;
                ITMapper pSpMap = new TMapper(pMap);
                while (nSubCount != 0)
                {
                    /* Calibration iterations of the minimizops */
                    nSubCount = Calculate_x0y0(vPairsx0y0, pSpMap, pCompOut, 1);
                    if (nFBB_CK == (int)CKType.eFBType)
                        nSubCount += CalculateFBBIB(vFBBFSBS6, pSpMap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eFCKType)
                        nSubCount += CalculateFCKIB(vFBBFSBS9, pSpMap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nChange69 == 0)
                        nSubCount += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSpMap, pCompOut, 1);
                    else if (nChangeOut == 0)
                        nSubCount += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSpMap, pCompOut, 1);
                    else
                        nSubCount += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSpMap, pCompOut, 1, 1);

                    nSubCount += Calculate_d2(pVecOut, vPairsd2, pSpMap, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eIBFSBSType)
                        nSubCount += Calculate_bEl(vIBOB, vFSBSCopy, NEQ_BUBBLE, nCountBallsIn, pSpMap, pCompOut, 1);
                    else
                        nSubCount += Calculate_cm(pVecExtraOut, vPairsOB, pSpMap, pCompOut, 1);

                    if (j++ > nMaxIter)
                        break;
                }

                if (nSubCount > 0)
                    break;

                pMap.CopyFrom(pSpMap);
            }

            while (Calculate_d2(pVecOut, vPairsd2, pMap, pCompOut, 0) > 0)
            {
                j = 0;
                nSubCount = -50;
                ITMapper tmap = new TMapper(pMap);
                while (nSubCount != 0)
                {
                    /* Calibration iterations of the minimizops */
                    nSubCount = Calculate_x0y0(vPairsx0y0, tmap, pCompOut, 1);
                    if (nFBB_CK == (int)CKType.eFBType)
                        nSubCount += CalculateFBBIB(vFBBFSBS6, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eFCKType)
                        nSubCount += CalculateFCKIB(vFBBFSBS9, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nChange69 == 0)
                        nSubCount += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else if (nChangeOut == 0)
                        nSubCount += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else
                        nSubCount += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1, 1);

                    nSubCount += Calculate_d2(pVecOut, vPairsd2, tmap, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eIBFSBSType)
                        nSubCount += Calculate_bEl(vIBOB, vFSBSCopy, NEQ_BUBBLE, nCountBallsIn, tmap, pCompOut, 1);
                    else
                        nSubCount += Calculate_cm(pVecExtraOut, vPairsOB, tmap, pCompOut, 1);

                    if (j++ > nMaxIter)
                        break;
                }	/* while(nCount!=0) */
                if (nSubCount > 0)
                    break;

                pMap.CopyFrom(tmap);
            }	/* while(Calculate_d2(pVecOut,vPairsd2,pMap,pCompOut,0) > 0)	*/

            n_el = 1;
            while (n_el == 1 && nFBB_CK != (int)CKType.eIBFSBSType)
            {
                if (!(Calculate_cm(pVecExtraOut, vPairsOB, pMap, pCompOut, 0) != 0))
                    break;

                j = 0;
                nSubCount = -50;
                ITMapper tmap = new TMapper(pMap);
                while (nSubCount != 0)
                {
                    /* Calibration iterations of the minimizops */
                    nSubCount = Calculate_x0y0(vPairsx0y0, tmap, pCompOut, 1);
                    if (nFBB_CK == (int)CKType.eFBType)
                        nSubCount += CalculateFBBIB(vFBBFSBS6, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eFCKType)
                        nSubCount += CalculateFCKIB(vFBBFSBS9, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nChange69 == 0)
                        nSubCount += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else if (nChangeOut == 0)
                        nSubCount += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else
                        nSubCount += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1, 1);

                    nSubCount += Calculate_d2(pVecOut, vPairsd2, tmap, pCompOut, 1);
                    nSubCount += Calculate_cm(pVecExtraOut, vPairsOB, tmap, pCompOut, 1);

                    if (j++ > nMaxIter)
                        break;
                }	/* while(nCount!=0) */
                if (nSubCount > 0)
                    break;

                pMap.CopyFrom(tmap);
            } /* while(n_el==1)	*/

            // n_el is 1 here on every path, since the loop above only exits through a break.
            while (n_el == 1 && nFBB_CK == (int)CKType.eIBFSBSType)
            {
                if (!(Calculate_bEl(vIBOB, vFSBSCopy, NEQ_BUBBLE, nCountBallsIn, pMap, pCompOut, 0) != 0))
                    break;

                j = 0;
                nSubCount = -50;
                ITMapper tmap = new TMapper(pMap);
                while (nSubCount != 0)
                {
                    /* Calibration iterations of the minimizops */
                    nSubCount = Calculate_x0y0(vPairsx0y0, tmap, pCompOut, 1);
                    if (nFBB_CK == (int)CKType.eFBType)
                        nSubCount += CalculateFBBIB(vFBBFSBS6, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nFBB_CK == (int)CKType.eFCKType)
                        nSubCount += CalculateFCKIB(vFBBFSBS9, tmap, nCountBallsFBB, ibscount, pCompOut, 1);

                    if (nChange69 == 0)
                        nSubCount += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else if (nChangeOut == 0)
                        nSubCount += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1);
                    else
                        nSubCount += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, tmap, pCompOut, 1, 1);

                    nSubCount += Calculate_d2(pVecOut, vPairsd2, tmap, pCompOut, 1);
                    nSubCount += Calculate_bEl(vIBOB, vFSBSCopy, NEQ_BUBBLE, nCountBallsIn, tmap, pCompOut, 1);

                    if (j++ > nMaxIter)
                        break;
                } /* while(nCount!=0)	*/
                if (nSubCount > 0)
                    break;

                pMap.CopyFrom(tmap);
            }

            // The final joint pass works on pSubMap; if it does not settle within the limit the
            // method exits with a nonzero code and pMap keeps its last accepted state.
            nCountOpt = 100;
            nGradIter = 0;
            ITMapper pSubMap = new TMapper(pMap);
            while (nCountOpt != 0)
            {
                if (nFBB_CK == (int)CKType.eIBFSBSType)
                    nCountOpt = 0;
                else
                    nCountOpt = CalculateFBBFSBS(vFBBFSBS6, vIB, pSubMap, pCompOut, 1);

                if (nChange69 == 0)
                    nCountOpt += CalculateFFCFSBS9(vFSBS6, vFSBS, pSubMap, pCompOut, 1);
                else if (nChangeOut == 0)
                    nCountOpt += CalculateFFCFSBS6(vFSBS6, vFSBS, pSubMap, pCompOut, 1);
                else
                    nCountOpt += CalculateFFCFSBS(vFSBS6, vFSBS, pSubMap, pCompOut, 1, 1);

                nCountOpt += Calculate_x0y0(vPairsx0y0, pSubMap, pCompOut, 1);
                if (nFBB_CK == (int)CKType.eFBType)
                    nCountOpt += CalculateFBBIB(vFBBFSBS6, pSubMap, nCountBallsFBB, ibscount, pCompOut, 1);

                if (nFBB_CK == (int)CKType.eFCKType)
                    nCountOpt += CalculateFCKIB(vFBBFSBS9, pSubMap, nCountBallsFBB, ibscount, pCompOut, 1);

                if (nChange69 == 0)
                    nCountOpt += CalculateFFC9axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSubMap, pCompOut, 1);
                else if (nChangeOut == 0)
                    nCountOpt += CalculateFFC6axy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSubMap, pCompOut, 1);
                else
                    nCountOpt += CalculateFFCaxy123(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pSubMap, pCompOut, 1, 1);

                nCountOpt += Calculate_d2(pVecOut, vPairsd2, pSubMap, pCompOut, 1);
                if (nFBB_CK == (int)CKType.eIBFSBSType)
                    nCountOpt += Calculate_bEl(vIBOB, vFSBSCopy, NEQ_BUBBLE, nCountBallsIn, pSubMap, pCompOut, 1);
                else
                    nCountOpt += Calculate_cm(pVecExtraOut, vPairsOB, pSubMap, pCompOut, 1);
                if (++nGradIter > nMaxIter)
                    break;
            }

            if (nCountOpt != 0)
            {
                nCount = nCountOpt;
                goto EXIT_FIRST;
            }

            pMap.CopyFrom(pSubMap);

            // Classifying again with the final flag 0 before FinalValidate; nFBB_CK + 1 selects
            // the validation mode.
            ClassifyFSBS(pVecIn, ref vFSBS6, ref vFSBS, false);
            ClassifyPairs(pVecIn, ref vPairsx0y0, pCompOut.m_n1_x0y0, pCompOut.m_n2_x0y0, 0);
            ClassifyPairs(pVecIn, ref vPairsd2, pCompOut.m_n1_d2, pCompOut.m_n2_d2, 0);
            ClassifyPairs(pVecIn, ref vPairsOB, pCompOut.m_n1_cm, pCompOut.m_n2_cm, 0);
            FinalValidate(pVecIn, NEQ_BUBBLE, pMap, pCompOut, nFBB_CK + 1, 1);
            goto EXIT_FIRST;

        EXIT_FIRST:
            // some error? we should report it
            if (nCount == 0)
            {
                // A zero result still fails with -1 when the map reports itself invalid; nonzero
                // codes pass through unchanged.
                nCount = pMap.Valid() ? 0 : -1;
            }

            return nCount;
        }


        /// <summary>
        /// Performs the quick calibration insertion composition. 
        /// This is the main C# version of the original CompQCI.c script. Additional, explanatory comments from the original C script, kept
        /// for reference:
        /// 
        /// 
        /// QCI composition: in:  measurements already ACCEPTED, 16+6+6=28 (ecf9 sure from ?), out:  x0y0_on measurement;
        /// The optimization starts with the following sequence twice: center_or + axy+ ofs+ (pos+ sim)
        /// Then the pair 1_abc is classified by 1_05 x0y0_on
        /// and the FSBS6 by pos-center_or, to determine the calibration length axy and angle offset by
        /// the algorithm of 3fw  1_05 (standard algorithm changable by CompOut) so with 3 more iterations (5 total)....
        /// No FBB/FCK at this composition
        /// Assuming the index target was not accepted (flag = 0xC0000), the "axy sim" and "xxz xzy" are not applicable; 
        /// intead, the calibration follows with pos "center_or" +axy +OFS + "center_bub" sim;
        /// end_pos is calculated by unify (not same_pos) to reduce any offsets to x0y0
        /// 12-May-07 meeting: Instead of blind trial, the decision of y calcaxialdist vs center_or is to be made here
        /// </summary>
        /// <param name="pVec">The p vector.</param>
        /// <param name="pMap">The p map.</param>
        /// <param name="pQCOut">The p qc out.</param>
        /// <returns></returns>
        public int QuickCompInsertion(ICalDriveFileMeasurement[] pVec, ITMapper pMap, CompOut pQCOut)
        {
            int i;
            int k;
            int NCOUNTBALLSIN = pVec.Length;
            int nMaxIter = 50;
            int nWhileMax = 100;
            // NCOUNTPOINTSIN assumes two entries per point.
            int NCOUNTPOINTSIN = NCOUNTBALLSIN / 2;
            int nCountBallsIn = 0;


            ICalDriveFileMeasurement[] vFSBS6 = null;
            ICalDriveFileMeasurement[] vIB = null;
            int NEQ_BUBBLE = 0; // was NCOUNTEQUATORUSBALLS  != ITE16

            for (i = 0; i < NCOUNTBALLSIN; i++)
            {
                if (pVec[i].TargetType == TargetType.eTargetCenter)
                    NEQ_BUBBLE++;
            }

            nCountBallsIn = 0;
            for (i = 1; i < NCOUNTBALLSIN; i++)
            {
                if (pVec[i].TargetType.IsSphereTarget() && pVec[i].FrontSite)
                    nCountBallsIn++;
                if (pVec[i].TargetType == TargetType.eTargetCenter)
                    break;
            }

            // infer the number of sphere in-measurements
            // somehow dependent on DFM... the campaigns probably have this work fine.
            if (NEQ_BUBBLE == 0 && NCOUNTBALLSIN > 0)
            {
                if (pVec[0].DriveFile != null)
                {
                    nCountBallsIn = pVec[0].DriveFile.Measurements.Count / 2;
                    NEQ_BUBBLE = NCOUNTBALLSIN / (nCountBallsIn * 2);
                }
                else
                {
                    // infer the measurements count from the point labels...
                    String label = pVec[0].TargetName;
                    for (k = 0; k < NCOUNTBALLSIN; k++)
                    {
                        if (pVec[k].FrontSite && pVec[k].TargetName == label)
                        {
                            NEQ_BUBBLE++;
                        }
                    }

                    nCountBallsIn = NCOUNTBALLSIN / (NEQ_BUBBLE * 2);
                }
            }

            ///////////////////////////////////////////////////////////////////////////////////
            /// From QciFileRead.c
            /////////////////////////////////////////////////////////////////////////////////
            int NCOUNTPAIRS = nCountBallsIn * (nCountBallsIn - 1) / 2;
            int[] paIBPairs = new int[NCOUNTPAIRS];

            // Nine-position acceptance over NEQ_BUBBLE sectors returns 0 or 7 plus the index of
            // the first empty sector.
            int nCount6 = AcceptViews(pVec, 7, NEQ_BUBBLE);

            // BypassQuickCompValidationChecks relaxes the quick compensation validation checks. This should be used for debugging only.
            if (this.BypassQuickCompValidationChecks && (nCount6 != 0))
            {
                Common.LogManager.GetLogger().InfoFormat("AcceptViews returned {0}, BypassQuickCompValidationChecks is true", nCount6);
                nCount6 = 0; // reset error code
            }

            ClassifyFSBS(pVec, ref vFSBS6, ref vIB, true);

            // This first active step runs even when acceptance failed, so pMap can change before a
            // nonzero code is returned.
            CalculateQCFSBSa(vFSBS6, vIB, pMap, pQCOut, 1);

            // The body runs at most once and always ends with a break; while is used as a guarded
            // block.
            while (nCount6 == 0)
            {
                int j = 0;

                do
                {
                    if (CalculateQCFSBSa(vFSBS6, vIB, pMap, pQCOut, 0) != 1)
                        break;
                } while (j++ < 0.1 * NEQ_BUBBLE * nCountBallsIn);

                nCount6 = ClassifyIBPairs(vFSBS6, paIBPairs, nCountBallsIn);
                if (nCount6 > 0) break; // Front site indexing fails
                CalculateQC_axy(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pQCOut, 1);
                while (CalculateQC_axy(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pQCOut, 0) > 0) ;

                // j continues from the element-wise loop, so the joint minimisation gets the rest
                // of the 50-step budget, and its last remaining count becomes the returned code.
                while (nWhileMax != 0)
                {
                    nWhileMax = 0;
                    nWhileMax += CalculateQCFSBSa(vFSBS6, vIB, pMap, pQCOut, 1);
                    nWhileMax += CalculateQC_axy(vFSBS6, nCountBallsIn, NEQ_BUBBLE, paIBPairs, pMap, pQCOut, 1);

                    j++;
                    if (j > nMaxIter)
                        break;
                }
                nCount6 = nWhileMax;
                ClassifyFSBS(pVec, ref vFSBS6, ref vIB, false);
                FinalValidate(pVec, NEQ_BUBBLE, pMap, pQCOut, 0, 0);
                break;
            }
            return nCount6;
        }


        /// <summary>
        /// This is the main C# version of the AcceptViews.c script. 
        /// Performs the mesaurement file acceptance.
        /// Little descriptive notes from the original C script, kept
        /// for reference:
        /// 
        /// flag_0 determines order of the flags (PositionAcceptandoAlarm(6,0)ProcAlarm(7,0)SAlarm(8,0)ClassifyFlags
        /// MethDriveFlags::eSix: 6-position acceptance
        /// IdenCompDriveFlags::eIdenCompOptFlags: 9-position composition
        /// MethDriveFlags::eNine: 9-position acceptance
        /// IdenCompDriveFlags::eIdenCompQciFlags: qci composition
        ///
        /// nSep determines the spacing between angular positions for the acceptance
        /// 
        /// BUBBLE GUIDE vs 6-POSITION CHECK
        /// In case of the Bubble Guide composition, the nSep = 9, the first
        /// file(having 8_0 measurements in it) ALWAYS correspond to H+ partition
        /// (from the H+ to H-)(in fact, the logic is as follows : 
        /// If in the vector is prior to the index target, it is the H+), the
        /// rest of the angular positions - remain the same.However, 
        /// in case of any other type of calibrations, the first values will correspond to 
        /// different angular positions.This would not be a problem only if it is checked
        /// that all desired positions indeed appear in the correct order.
        /// A quick check is to see if all positions are repeated the number of times that
        /// corresponds to the(No_of_lenses/nSep) value, that might present a problem for
        /// files that are not evenly spaced(like '26 - position'), so additional
        /// algorithm is necessary for such case, if it ever appears...
        /// </summary>
        /// <param name="pVec">The p vector.</param>
        /// <param name="nFlag_0">The n flag_0.</param>
        /// <param name="nSep">The n sep.</param>
        /// <returns>less than zero in case of an error.</returns>
        private int AcceptViews(ICalDriveFileMeasurement[] pVec, int nFlag_0, int nSep)
        {
            // Returns 0 when every one of the nSep azimuth sectors holds at least one view with
            // confidence above 50, otherwise nFlag_0 plus the index of the first empty sector.
            int NFILES = pVec.Length;
            int NCOUNTOFFFILES = 0;
            int i, j;
            double dAngStep;
            // Each sector is widened by 5 degrees on both sides, so neighbouring sectors overlap
            // and one view can count in two of them; with nSep = 8 a sector spans 45 + 10 degrees.
            double dHalfSep = 5 * D2R;
            dAngStep = 2 * Math.PI / nSep;

            int[] nSepCount = new int[nSep];
            for (i = 0; i < nSep; i++)
                nSepCount[i] = 0;

            // When any center target is present, only center-target views are counted; otherwise
            // the views are sampled at a stride of NFILES / nSep, with at least 1.
            bool tgtn = false;
            i = 0;
            while (!tgtn && i < NFILES)
                tgtn = pVec[i++].TargetType == TargetType.eTargetCenter;

            double Az_low, Az_high;
            if (tgtn)
            {
                for (i = 0; i < NFILES; i++)
                {
                    if (pVec[i].Confidence > 50 && pVec[i].TargetType == TargetType.eTargetCenter)
                    {
                        for (j = 0; j < nSep; j++)
                        {
                            // Sectors start at -PI, so Az is expected in radians within about
                            // [-PI, PI); the bounds are strict, so a value exactly on a bound does
                            // not count.
                            Az_low = -Math.PI - dHalfSep + j * dAngStep;
                            Az_high = -Math.PI + dHalfSep + (j + 1) * dAngStep;
                            if (pVec[i].Az > Az_low && pVec[i].Az < Az_high)
                                nSepCount[j]++;
                        }
                    }
                }
            }
            else
            {
                int step = Math.Max(1, NFILES / nSep);
                for (i = 0; i < NFILES; i += step)
                {
                    if (pVec[i].Confidence > 50)
                    {
                        for (j = 0; j < nSep; j++)
                        {
                            Az_low = -Math.PI - dHalfSep + j * dAngStep;
                            Az_high = -Math.PI + dHalfSep + (j + 1) * dAngStep;
                            if (pVec[i].Az > Az_low && pVec[i].Az < Az_high)
                                nSepCount[j]++;
                        }
                    }
                }
            }   /* not an axis composition */

            for (j = 0; j < nSep; j++)
            {
                if (nSepCount[j] == 0)
                {
                    NCOUNTOFFFILES = nFlag_0 + j;
                    break;
                }
            }

            return NCOUNTOFFFILES;
        }


        /// <summary>
        /// main C# version of the AcceptFlyingAllViews.c script
        /// Performs the acceptance of measurements taken during calibration
        /// Description kept from C script for reference:
        /// 
        /// 14-March-07 -	sorted vector pVecFCK belongs to all FCK used in composition;
        /// pVecFCK = {{FBB(BubbleGuide + 9as)}(from H+ to H- along equator)
        ///				   , (BubbleGuide)
        ///				  n(1) set -	H+ rotation  eNumberOfFBBPoints
        ///				  n(2) set -	left rot	eNumberOfFBBPoints
        ///				  n(3) set -	right rot	 eNumberOfFBBPoints
        ///				  n(4) set -	H-rot		 eNumberOfFBBPoints
        ///
        /// We allow d_el!= 90 deg Balls positioned so that 
        /// | dElGap | < 10 deg
        /// this la__ has been checked and is in accordance with calibration laerator
        /// where r2 is minimum dist2 is between sphere D and P
        /// Note that each el-gap center may differ in el value 
        /// up to 10 deg from calibration laerator
        /// this is even more restrains as in IBHD but works for all cases
        /// At the moment we do not allow 2*nCountBalls<FCK<3*nCountBalls, nCountBalls
        /// nCountBalls must be defined w.r.t. HD (nCountBalls=16 for FL 50 system)
        /// </summary>
        /// <param name="pVecFCK">The p vec FCK.</param>
        /// <param name="nCountBalls">The n count balls.</param>
        /// <param name="pdElGap">The PD el gap.</param>
        /// <returns></returns>
        private int AcceptFlyingAllViews(ICalDriveFileMeasurement[] pVecFCK, int nCountBalls, ref double pdElGap, CompOut pCompOut)
        {
            // Returns 0 when the flying views are accepted, otherwise a code: 1 = too few angular
            // positions, 5 = no pair of views close enough in angle, 2 = the smallest upper
            // elevation is above -0.6982 rad, 3 = the largest lower elevation is below 0.6982 rad,
            // 4 = gap between neighbouring positions; pdElGap is written only for code 4.
            int FILESNUMBER = pVecFCK.Length;
            int i, n_el;
            int nv2 = 0, v1, v2 = 0, nv = 0, nvDest = 0;
            int nEndOnView = 0;
            int nCountOffFiles = 0;

            // Each angular position holds 2 * nCountBalls entries, so 64 files with 16 balls give
            // nv = 2; a partial trailing block is dropped by integer division.
            nv = FILESNUMBER / (2 * nCountBalls);	// 16 calibration positions

            // use at least 7 calibration position
            int nv_min = 3;
            // The minimum number of positions depends on nCountBalls: 3 positions normally, 7 when
            // fewer than 3 balls are measured per target.
            if (nCountBalls < 3)
                nv_min = 7;

            if (nv < nv_min)
            {
                nCountOffFiles = 1;		// use always at least 7 calibration position
                return nCountOffFiles;
            }

            /*
            //find target with maximum distance - should allways be [0gon] and so FILESNUMBER/2
            */
            double d2 = -100;			// search for max dist in target
            double check2;
            // Only the first position block (indices below 2 * nCountBalls) is searched, so the
            // pair found there fixes the in-block offsets nv2 and nvDest used for every later
            // position.
            for (v1 = 0; v1 < 2 * nCountBalls; v1++)
            {
                for (v2 = v1 + 1; v2 < 2 * nCountBalls; v2++)
                {
                    if ((pVecFCK[v1].TargetType.IsSphereTarget() && (pVecFCK[v1].FrontSite))
                            && (pVecFCK[v2].TargetType.IsSphereTarget() && (pVecFCK[v2].FrontSite))
                            && (pVecFCK[v1].Confidence > 50) && (pVecFCK[v2].Confidence > 50))
                    {
                        check2 = pVecFCK[v1].Point.Distance(pVecFCK[v2].Point);
                        if (check2 > d2)
                        {
                            d2 = check2;
                            nv2 = v1;   // idx first target around [0gon] that has max distance
                            nvDest = v2;	// idx dest
                        }
                    }
                }
            }
            // classify el points - first check, if for all targets the maximum distance
            //						in the same target around the same angular position

            double dCheck2 = 100;
            pCompOut.m_nEndOnView = -100;
            double dCheckdist;
            for (i = 0; i < nv; i++)
            {
                // The same in-block offsets are applied to each position i, so every block must
                // keep the same ordering as the first one.
                v1 = i * 2 * nCountBalls + nv2;                              // offset from Bn (= offset to Dn)
                v2 = i * 2 * nCountBalls + nvDest;   // 2*nCountBalls = 32  = 2*16 = 2Targets/Angular Position + Bubblegauge (16 points per target)

                // calculate the angle between the two target vectors
                dCheckdist = InterVectorAngle(pVecFCK[v1], pVecFCK[v2]);

                if ((dCheckdist < dCheck2) && (pVecFCK[v1].Confidence > 50) && (pVecFCK[v2].Confidence > 50))
                {
                    dCheck2 = dCheckdist;
                    nEndOnView = i;       // idx of target pair with the smallest angle

                }
            }
            // 0.17455 rad is about 10 degrees; the position whose pair forms the smallest angle
            // becomes the end-on view, and if no pair falls below that limit the data is rejected
            // with code 5.
            if (dCheck2 < 0.17455)
            {
                pCompOut.m_nEndOnView = nEndOnView;

            }
            else     // fixed targets oder so...
            {
                nCountOffFiles = 5;
                return nCountOffFiles;
            }

            /*
            // create vector with el-values for acceptance el-gap
            // nCountBalls = NCOUNTBALLSFCK
            */
            double[] dElMax = new double[nv - 1];
            // One min/max slot per non end-on position, so there are nv - 1 slots; with nv = 4 the
            // slots are 0..2.
            double[] dElMin = new double[nv - 1];

            for (i = 0; i < nv - 1; i++)
            {
                // Note that dElMax starts high and keeps the smallest elevation seen, while dElMin
                // starts low and keeps the largest, so the names are reversed relative to their
                // contents.
                dElMax[i] = 100;
                dElMin[i] = -100;
            }

            n_el = 0;                                       // counter for targets within minv- and maxel
            int iMinMaxcounter = 0;                         // counter for min and max eles per calibration position

            for (i = 0; i < FILESNUMBER; i++)               // [loop1] over all targets
            {
                if (pVecFCK[i].TargetType.IsSphereTarget() && (pVecFCK[i].FrontSite))   // are in sight to the lense (frontsite) and are spheretargets
                {
                    // Entries of the end-on block are skipped so they do not count toward the
                    // elevation ranges.
                    if ((!((i >= nEndOnView * 2 * nCountBalls) && (i < (nEndOnView + 1) * 2 * nCountBalls))))
                    {
                        if (pVecFCK[i].El > dElMin[iMinMaxcounter])     // if el of actual target is bigger than dElMin...
                            dElMin[iMinMaxcounter] = pVecFCK[i].El;     // rewrite dElMin to actual el
                        if (pVecFCK[i].El < dElMax[iMinMaxcounter])     // if el of actual target is smaller than dElMax...
                            dElMax[iMinMaxcounter] = pVecFCK[i].El;     // rewrite dElMax to actual el

                        n_el++;                                         // next target
                        // After every nCountBalls accepted sphere points the next slot is used;
                        // this relies on each non end-on block contributing exactly nCountBalls
                        // front-site sphere points, or iMinMaxcounter can run past nv - 2.
                        if (n_el == nCountBalls)                        //
                        {
                            n_el = 0;
                            iMinMaxcounter++;                           // next minel maxel
                        }
                    }
                }
            }                                                   // end loop1

            // today e not needed single target must be within calibration el {-40gon ... 40 gon}
            // here different fake nElGap checks are required!!! 16-03-2007
            int Sortver = 10;
            // This is a bubble sort on the lower bounds that swaps the paired upper bound along
            // with it, so each slot stays a matched min/max pair. It repeats until a pass makes no
            // swap.
            while (Sortver != 0)            // sort the vectors - as elevation values should be very close anyway, this won't influence the calibration a lot. Still, it's cleaner that way!
            {
                Sortver = 0;

                for (i = 1; i < nv - 1; i++)
                {
                    if (dElMax[i - 1] > dElMax[i])
                    {
                        double tmp = dElMax[i];
                        dElMax[i] = dElMax[i - 1];
                        dElMax[i - 1] = tmp;
                        tmp = dElMin[i];
                        dElMin[i] = dElMin[i - 1];
                        dElMin[i - 1] = tmp;
                        Sortver++;
                    }
                }
            }


            // select also mapper cnt meas

            if (dElMax[0] > -0.6982)
                nCountOffFiles = 2;

            // After sorting, index nv - 2 is the last slot. Codes 2 and 3 test that the combined
            // elevation coverage reaches past about -40 and +40 degrees (0.6982 rad).
            if ((dElMin[nv - 2] < 0.6982) && (nCountOffFiles == 0))
                nCountOffFiles = 3;

            //	check elgap
            if (nCountOffFiles == 0)
            {
                for (i = 1; i < nv - 1; i++)
                {
                    // If a position starts more than about 10 degrees above the previous
                    // position's upper extent, the gap midpoint is reported in degrees; for
                    // example 0.5 and 0.3 rad give R2D * 0.4, about 22.9.
                    if (dElMax[i] > dElMin[i - 1] + 0.17455)
                    {
                        pdElGap = R2D * (dElMax[i] + dElMin[i - 1]) / 2.0;
                        nCountOffFiles = 4;
                        break;
                    }
                }
            }

            return nCountOffFiles;
        }
    }
}
