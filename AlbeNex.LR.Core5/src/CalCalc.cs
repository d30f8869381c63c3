/*
 * Iteratively adjusts an ITMapper from calibration drive-file measurements and reports the outcome
 * as an integer status, with pMap and the CompOut object carried through every calculator call as
 * shared state. FullFullComp counts targets and views, screens the ball data with
 * AcceptFlyingAllViews and the input with AcceptViews, and splits the measurements into front-site
 * and back-site sets. It then runs front/back passes in standard, six-view and nine-view modes,
 * pairs the measurements, and runs a joint solve over the x0y0, ball, FFC, d2 and cm or bEl
 * groups, followed by one convergence loop per group. QuickCompInsertion follows the same outline
 * for data without ball measurements, using only the QC calculators. Calculator calls with a final
 * flag of 1 are summed and repeated until the sum reaches 0, while calls with flag 0 act as a test
 * whose result decides whether another round is needed.
 */
using System;





using AlbeNex.LR.Core;



namespace AlbeNex.LR.Core5

{
    partial class CalCalc

    {

        /// <summary>
        /// Of these four constants, only DANTH is read in the code here: FullFullComp multiplies it
        /// by R2D and compares both m_dStdAz_fb and m_dStdEl_fb of pCompOut against the product to
        /// decide whether a sixonly run may stop after its first pass.
        /// </summary>
        const double DANTH = 6.54e-6;

        const double DANOUTH = 0.3491; // should be 20 degrees

        //constants for queries after first on view adjust

        const double DRTH = 2.54e-5;

        const double DROUTH = 4.0;



        //for FBSB Comp

        public int FullFullComp(AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecIn, AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecOut, AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecExtraOut, AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecFBB, int nCountBallsFBB, AlbeNex.LR.Core.ITMapper pMap, CompOut pCompOut, int nFBB_CK, bool sixonly)

        {

            // FullFullComp returns 0 on success, -1 when the solve finishes but pMap.Valid() is
            // false, or the nonzero status of the first stage that fails. nFBB_CK selects the ball
            // data: 0 runs CalculateFBBIB on pFBBFS, 1 runs CalculateFCKIB on vecFBCK, and 2 skips
            // every ball step and uses Calculate_bEl in place of Calculate_cm.
            int nCountIn = pVecIn.Length;

            // A null pVecFBB gives a count of 0. With nFBB_CK other than 2, the ball arrays are
            // still read directly below, so null works only in mode 2.
            int nCountFBB = (pVecFBB != null) ? pVecFBB.Length : 0;



            int nif;



            int nerr = 0;

            int niter = 0;

            int jiter = 0;

            // Caps the adjustment loops. Loops that test niter++ < ITERS before their work run at
            // most 50 rounds. Loops that test niter++ > ITERS after their work run at most 52.
            int ITERS = 50;

            int nerrIt;



            int i;

            // memory allocations

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecFS = null;

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecBS = null;

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecFSc = null;



            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pFBBFS = null;

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pFBBBS = null;

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] vecFBCK = null;



            // Declared as the interface array but created as CalDriveFileMeasurement[], so storing
            // any other implementation in it throws ArrayTypeMismatchException. Its four slots are
            // handed to ClassifyOutside and later read by Calculate_bEl.
            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecBSs = new CalDriveFileMeasurement[4];







            //preliminary numbers

            int nCountTargets = 0;

            int nCountFrontViews = 0;

            int nBallsPerView = 0;

            int nViewsFC;

            int nev;



            // number of views

            for (i = 0; i < nCountIn; i++)

            {

                // nCountTargets counts every SPHERE entry in the whole input, not only those of
                // one view.
                if (pVecIn[i].TargetType == TargetType.SPHERE)

                {

                    nCountTargets++;

                }

            }



            double dgap;



            // Mode 2 skips this whole block. nBallsPerView then stays 0, and pFBBFS, pFBBBS and
            // vecFBCK stay null. Every later use of them first checks nFBB_CK.
            if (nFBB_CK != 2)

            {

                // Example: 120 ball entries with 6 balls give 120 / 12 = 10, the same formula
                // AcceptFlyingAllViews uses for its view count.
                nBallsPerView = nCountFBB / (2 * nCountBallsFBB); // number of balls per view

                dgap = 0.0;

                // This overwrites nerr with the ball screening status. Any nonzero result,
                // including 4 when an elevation gap is found, keeps the main while loop from
                // running. The call also sets pCompOut.m_nEndOnView, which is read below, except
                // when it returns 1 early; that leaves the previous value in place.
                nerr = AcceptFlyingAllViews(pVecFBB, nCountBallsFBB, ref dgap, pCompOut);





                // classify fbb

                ClassifyFSBS(pVecFBB, ref pFBBFS, ref pFBBBS, true);



                // vecFBCK is built once here from the front-site ball entries. It is the input to
                // CalculateFCKIB in mode 1 and is not passed to the later ClassifyFSBS calls.
                vecFBCK = new CalDriveFileMeasurement[pFBBFS.Length];

                for (i = 0; i < pFBBFS.Length; i++)

                {

                    vecFBCK[i] = new CalDriveFileMeasurement(pFBBFS[i]);

                    // The block of nCountBallsFBB entries belonging to the end-on view gets a
                    // back-site Confidence of exactly 50.0, which the > 50.0 tests in this file do
                    // not pass. With m_nEndOnView = 2 and 6 balls, indices 12 to 17 are set. A
                    // -100 marker matches no index.
                    if (i >= nCountBallsFBB * pCompOut.m_nEndOnView && i < nCountBallsFBB * (pCompOut.m_nEndOnView + 1))

                    {

                        pFBBBS[i].Confidence = 50.0;

                    }



                }

            }



            // NEQMIN, a class member, is set from the sphere count. Ten targets give 10 - 3 = 7.
            // Eight targets would give 5, which is below 6, so NEQMIN takes the full 8.
            NEQMIN = nCountTargets - 3; if (NEQMIN < 6) NEQMIN = nCountTargets;



            // Scanning starts at index 1 and stops at the first SPHERE, so nCountFrontViews counts
            // the front-site reaction holes that come before the first sphere, excluding entry 0.
            for (i = 1; i < nCountIn; i++)

            {

                if ((pVecIn[i].TargetType == TargetType.REACTIONHOLE) && pVecIn[i].FrontSite)

                {

                    nCountFrontViews++;

                }

                if (pVecIn[i].TargetType == TargetType.SPHERE)

                {

                    break;

                }

            }



            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecHP = null;//for double checking

            // Both arrays get 2 * nCountTargets slots and are passed by ref to ClassifyPairs,
            // which may fill or replace them.
            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecIPHP1 = new CalDriveFileMeasurement[2 * nCountTargets];//IP version of same

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecHP2 = new CalDriveFileMeasurement[2 * nCountTargets];// rest of holes for double checking

            // There is one slot for each unordered pair of front views: 8 views give 8 * 7 / 2 =
            // 28 slots, and 0 or 1 view gives an empty array. ClassifyIBPairs fills it for the
            // axy123 calculators.
            int[] ijijc = new int[nCountFrontViews * (nCountFrontViews - 1) / 2];



            // Eight azimuth sectors are checked. A missing sector adds 9 plus its index, so an
            // empty sector 0 adds 9 and an empty sector 7 adds 16 on top of the ball status.
            nerr += AcceptViews(pVecIn, 9, 8); // for viewing 8 direction 



            ClassifyFSBS(pVecIn, ref pVecFS, ref pVecBS, true);

            // pVecFSc is built from this first front-site classification and is never passed to
            // the later ClassifyFSBS calls. It is read only by Calculate_bEl.
            pVecFSc = new CalDriveFileMeasurement[pVecFS.Length];

            for (i = 0; i < pVecFS.Length; i++)

            {

                pVecFSc[i] = new CalDriveFileMeasurement(pVecFS[i]);

            }



            // nsixview 0 selects the six-view calculators, and nviewingcode 0 selects the
            // nine-view ones; otherwise the standard ones run. nViewsFC becomes 1 after the first
            // pass.
            int nsixview = 1;

            nViewsFC = 0;



            int nviewingcode = 1;

            // Every path through this loop ends in a break, so it runs at most once and serves as
            // a common exit point for the failing stages.
            while (nerr == 0)

            {

                // With sixonly false, three passes run: standard, then six-view, then nine-view.
                // They leave nviewingcode at 0, so all later stages use the nine-view calculators.
                // With sixonly true, a standard pass runs, then a six-view pass unless the early
                // stop below triggers, and the later stages use whichever mode was last chosen.
                while ((!sixonly && nviewingcode == 1) || (sixonly && nsixview == 1))

                {

                    if (nViewsFC == 1) // change the views after ar first go through

                    {

                        // Because && binds tighter than ||, this reads (sixonly && Az below limit
                        // && El below limit) || (nsixview == 0 && sixonly).
                        if (sixonly && pCompOut.m_dStdAz_fb < R2D * DANTH && pCompOut.m_dStdEl_fb < R2D * DANTH || nsixview == 0 && sixonly != false)

                        {

                            break;

                        }

                        else if (nsixview == 1)

                        {

                            nsixview = 0;// when nsixview is 0 it is six views being run

                        }

                        else if (nsixview == 0)

                        {

                            nsixview = 1;

                            nviewingcode = 0;

                        }



                        // Later passes reclassify both the ball data and the input, and the end-on
                        // block is marked again after the reclassification, as after the first
                        // one.
                        if (nFBB_CK != 2)

                        {

                            ClassifyFSBS(pVecFBB, ref pFBBFS, ref pFBBBS, true);

                            for (i = 0; i < pFBBFS.Length; i++)

                            {

                                if (i >= nCountBallsFBB * pCompOut.m_nEndOnView && i < nCountBallsFBB * (pCompOut.m_nEndOnView + 1))

                                {

                                    pFBBBS[i].Confidence = 50.0;

                                }

                            }

                        }

                        ClassifyFSBS(pVecIn, ref pVecFS, ref pVecBS, true);

                    }



                    nif = 1;

                    // Warm-up: the ball and input front/back adjustments are summed and repeated
                    // until they return 0 together or 50 tries are used. Mode 2 skips this loop.
                    while (nif != 0 && jiter++ < ITERS && nFBB_CK != 2)

                    {

                        nif = CalculateFBBFSBS(pFBBFS, pFBBBS, pMap, pCompOut, 1);

                        if (nviewingcode == 0)

                        {

                            nif += CalculateFFCFSBS9(pVecFS, pVecBS, pMap, pCompOut, 1);

                        }

                        else if (nsixview == 0)

                        {

                            nif += CalculateFFCFSBS6(pVecFS, pVecBS, pMap, pCompOut, 1);

                        }

                        else

                        {

                            nif += CalculateFFCFSBS(pVecFS, pVecBS, pMap, pCompOut, 1,1);

                        }

                    }



                    jiter = 0;

                    niter = 0;

                    // main loop start here

                    nev = 1;



                    // The bound scales with the ball data: 6 balls and 10 views allow 0.1 * 60 = 6
                    // test rounds. niter is not reset inside, so all rounds share one budget of 50
                    // adjustment steps. The adjustment still runs in the round whose test returned
                    // 0.
                    while (nev == 1 && jiter++ < 0.1 * nCountBallsFBB * nBallsPerView && nFBB_CK != 2)

                    {

                        nev = CalculateFBBFSBS(pFBBFS, pFBBBS, pMap, pCompOut, 0);

                        // move in small steps here

                        nif = 1;

                        while (nif != 0 && niter++ < ITERS)

                        {

                            nif = CalculateFBBFSBS(pFBBFS, pFBBBS, pMap, pCompOut, 1);

                            if (nviewingcode == 0)

                            {

                                nif += CalculateFFCFSBS9(pVecFS, pVecBS, pMap, pCompOut, 1);

                            }

                            else if (nsixview == 0)

                            {

                                nif += CalculateFFCFSBS6(pVecFS, pVecBS, pMap, pCompOut, 1);

                            }

                            else

                            {

                                nif += CalculateFFCFSBS(pVecFS, pVecBS, pMap, pCompOut, 1,1);

                            }

                        }



                    }



                    jiter = 0;

                    niter = 0;

                    nev = 1;



                    // Example: 20 targets and 8 front views allow 0.05 * 160 = 8 rounds. A product
                    // of 10 gives a bound of 0.5, which still allows exactly one round, and a
                    // product of 0 allows none. In mode 2 the inner adjustment is skipped, so only
                    // the tests run.
                    while (nev == 1 && jiter++ < 0.05 * nCountTargets * nCountFrontViews)// want rms <0.0005

                    {

                        if (nviewingcode == 0)

                        {

                            nev = CalculateFFCFSBS9(pVecFS, pVecBS, pMap, pCompOut, 0);

                        }

                        else if (nsixview == 0)

                        {

                            nev = CalculateFFCFSBS6(pVecFS, pVecBS, pMap, pCompOut, 0);

                        }

                        else

                        {

                            nev = CalculateFFCFSBS(pVecFS, pVecBS, pMap, pCompOut, 0,1);

                        }



                        nif = 1;

                        while (nif != 0 && niter++ < ITERS && nFBB_CK != 2)

                        {

                            nif = CalculateFBBFSBS(pFBBFS, pFBBBS, pMap, pCompOut, 1);

                            if (nviewingcode == 0)

                            {

                                nif += CalculateFFCFSBS9(pVecFS, pVecBS, pMap, pCompOut, 1);

                            }

                            else if (nsixview == 0)

                            {

                                nif += CalculateFFCFSBS6(pVecFS, pVecBS, pMap, pCompOut, 1);

                            }

                            else

                            {

                                nif += CalculateFFCFSBS(pVecFS, pVecBS, pMap, pCompOut, 1, 1);

                            }

                        }



                    }



                    // After the first pass, the next loop entry reclassifies the data and switches
                    // mode.
                    nViewsFC = 1;



                } // end test loop



                // Each pairing failure breaks out with the returned code plus an offset of 0, 1, 2
                // or 3, depending on the stage that failed.
                nerr = ClassifyPairs(pVecIn, ref pVecHP, pCompOut.m_n1_x0y0, pCompOut.m_n2_x0y0, 1);

                if (nerr > 0) break;



                nerr = ClassifyIBPairs(pVecFS, ijijc, nCountFrontViews);

                if (nerr > 0)

                {

                    nerr++;

                    break; // Front site indexing fails

                }



                nerr = ClassifyPairs(pVecIn, ref pVecIPHP1, pCompOut.m_n1_d2, pCompOut.m_n2_d2, 1);

                if (nerr > 0)

                {

                    nerr += 2;

                    break; // blind hole problem

                }



                // Use redundant alignment procedures for cm parameter



                nerr = ClassifyPairs(pVecIn, ref pVecHP2, pCompOut.m_n1_cm, pCompOut.m_n2_cm, 1);

                if (nerr > 0)

                {

                    nerr += 3;

                    break; // not enough axial data

                }



                // A ClassifyOutside failure is fatal only in mode 2. Otherwise it is overwritten
                // by the -50 below.
                nerr = ClassifyOutside(pVecOut, pVecExtraOut, pVecBSs);

                if (nerr > 0 && nFBB_CK == 2) break; // bEl uses pVecBSs



                niter = 0;

                // -50 only forces entry into the loop. This joint solve works directly on pMap and
                // repeats until the summed groups return 0 or 52 rounds pass. Only a positive
                // leftover aborts at the check after the loop.
                nerr = -50;

                while (nerr != 0)

                {

                    nerr = Calculate_x0y0(pVecHP, pMap, pCompOut, 1);

                    // Exactly one ball group runs in modes 0 and 1, and none in mode 2.
                    if (nFBB_CK == 0)

                    {

                        nerr += CalculateFBBIB(pFBBFS, pMap, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                    }

                    if (nFBB_CK == 1)

                    {

                        nerr += CalculateFCKIB(vecFBCK, pMap, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                    }

                    if (nviewingcode == 0)

                    {

                        nerr += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pCompOut, 1);

                    }

                    else if (nsixview == 0)

                    {

                        nerr += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pCompOut, 1);

                    }

                    else

                    {

                        nerr += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pCompOut, 1, 1);

                    }

                    nerr += Calculate_d2(pVecOut, pVecIPHP1, pMap, pCompOut, 1);

                    // Mode 2 solves bEl from the outside back-site data and the saved front-site
                    // snapshot. The other modes solve cm from the extra outside data and the cm
                    // pairs.
                    if (nFBB_CK == 2)

                    {

                        nerr += Calculate_bEl(pVecBSs, pVecFSc, nCountTargets, nCountFrontViews, pMap, pCompOut, 1);

                    }

                    else

                    {

                        nerr += Calculate_cm(pVecExtraOut, pVecHP2, pMap, pCompOut, 1);

                    }



                    if (niter++ > ITERS) break;

                }

                if (nerr > 0) break; // failure



                // check convergence here

                while (Calculate_x0y0(pVecHP, pMap, pCompOut, 0) > 0)

                {

                    // In each correction round, the joint solve runs on mp, built from pMap.
                    // pMap.CopyFrom(mp) is called only if the solve does not end positive; a
                    // positive end leaves pMap unchanged and stops these rounds. The FBB, FFC, d2,
                    // cm and bEl loops below use the same pattern.
                    niter = 0;

                    nerrIt = -50;

                    TMapper mp = new TMapper(pMap);

                    while (nerrIt != 0)

                    {

                        nerrIt = Calculate_x0y0(pVecHP, mp, pCompOut, 1);

                        if (nFBB_CK == 0)

                        {

                            nerrIt += CalculateFBBIB(pFBBFS, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nFBB_CK == 1)

                        {

                            nerrIt += CalculateFCKIB(vecFBCK, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nviewingcode == 0)

                        {

                            nerrIt += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else if (nsixview == 0)

                        {

                            nerrIt += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1, 1);

                        }

                        nerrIt += Calculate_d2(pVecOut, pVecIPHP1, mp, pCompOut, 1);

                        if (nFBB_CK == 2)

                        {

                            nerrIt += Calculate_bEl(pVecBSs, pVecFSc, nCountTargets, nCountFrontViews, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += Calculate_cm(pVecExtraOut, pVecHP2, mp, pCompOut, 1);

                        }

                        if (niter++ > ITERS) break;



                    }

                    // Breaking before CopyFrom discards this round's adjustments to mp.
                    if (nerrIt > 0) break;

                    pMap.CopyFrom(mp);

                } // end while



                // FBB iterations

                niter = 0;

                // niter is set to 0 once, above this loop, not per round, so all rounds share one
                // 52-step budget. Once it is used up, each later solve runs a single pass.
                jiter = 0;

                nev = 1;

                // The bound is 0.05 * balls * views, so 6 balls and 10 views allow 3 rounds. Mode
                // 2 never enters this loop.
                while (nev == 1 && jiter++ < 0.05 * nCountBallsFBB * nBallsPerView && nFBB_CK != 2)

                {

                    if (nFBB_CK == 0)

                    {

                        nev = CalculateFBBIB(pFBBFS, pMap, nCountBallsFBB, nBallsPerView, pCompOut, 0);

                    }

                    if (nFBB_CK == 1)

                    {

                        nev = CalculateFCKIB(vecFBCK, pMap, nCountBallsFBB, nBallsPerView, pCompOut, 0);

                    }

                    // Neither ball test runs when nFBB_CK is outside 0 and 1, and nev stays 1.
                    if (nev == 0) break;



                    nerrIt = -50;

                    TMapper mp = new TMapper(pMap);

                    while (nerrIt != 0)

                    {

                        nerrIt = Calculate_x0y0(pVecHP, mp, pCompOut, 1);

                        if (nFBB_CK == 0)

                        {

                            nerrIt += CalculateFBBIB(pFBBFS, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nFBB_CK == 1)

                        {

                            nerrIt += CalculateFCKIB(vecFBCK, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nviewingcode == 0)

                        {

                            nerrIt += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else if (nsixview == 0)

                        {

                            nerrIt += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1, 1);

                        }

                        nerrIt += Calculate_d2(pVecOut, pVecIPHP1, mp, pCompOut, 1);

                        // Calculate_cm is called unconditionally here because this loop requires
                        // nFBB_CK != 2.
                        nerrIt += Calculate_cm(pVecExtraOut, pVecHP2, mp, pCompOut, 1);

                        if (niter++ > ITERS) break;

                    }

                    if (nerrIt > 0) break;



                    pMap.CopyFrom(mp);

                } // end while



                //testing FFC

                while (true)

                {

                    if (nviewingcode == 0)

                    {

                        // The FFC test runs on pMap with flag 0. A result of 0 ends the FFC
                        // rounds, and anything else triggers another guarded correction.
                        nif = CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pCompOut, 0);

                    }

                    else if (nsixview == 0)

                    {

                        nif = CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pCompOut, 0);

                    }

                    else

                    {

                        nif = CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pCompOut, 0,1);

                    }

                    if (nif == 0) break;



                    niter = 0;

                    nerrIt = -50;

                    TMapper mp = new TMapper(pMap);

                    while (nerrIt != 0)

                    {

                        nerrIt = Calculate_x0y0(pVecHP, mp, pCompOut, 1);

                        if (nFBB_CK == 0)

                        {

                            nerrIt += CalculateFBBIB(pFBBFS, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nFBB_CK == 1)

                        {

                            nerrIt += CalculateFCKIB(vecFBCK, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nviewingcode == 0)

                        {

                            nerrIt += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else if (nsixview == 0)

                        {

                            nerrIt += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1, 1);

                        }

                        nerrIt += Calculate_d2(pVecOut, pVecIPHP1, mp, pCompOut, 1);

                        if (nFBB_CK == 2)

                        {

                            nerrIt += Calculate_bEl(pVecBSs, pVecFSc, nCountTargets, nCountFrontViews, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += Calculate_cm(pVecExtraOut, pVecHP2, mp, pCompOut, 1);

                        }

                        if (niter++ > ITERS) break;

                    }

                    if (nerrIt > 0) break;

                    pMap.CopyFrom(mp);

                }



                while (true)

                {

                    // Unlike the other tests, any result of 0 or less ends the d2 rounds.
                    nif = Calculate_d2(pVecOut, pVecIPHP1, pMap, pCompOut, 0);

                    if (nif <= 0) break;



                    niter = 0;

                    nerrIt = -50;

                    TMapper mp = new TMapper(pMap);

                    while (nerrIt != 0)

                    {

                        nerrIt = Calculate_x0y0(pVecHP, mp, pCompOut, 1);

                        if (nFBB_CK == 0)

                        {

                            nerrIt += CalculateFBBIB(pFBBFS, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nFBB_CK == 1)

                        {

                            nerrIt += CalculateFCKIB(vecFBCK, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nviewingcode == 0)

                        {

                            nerrIt += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else if (nsixview == 0)

                        {

                            nerrIt += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1, 1);

                        }

                        nerrIt += Calculate_d2(pVecOut, pVecIPHP1, mp, pCompOut, 1);

                        if (nFBB_CK == 2)

                        {

                            nerrIt += Calculate_bEl(pVecBSs, pVecFSc, nCountTargets, nCountFrontViews, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += Calculate_cm(pVecExtraOut, pVecHP2, mp, pCompOut, 1);

                        }

                        if (niter++ > ITERS) break;

                    }

                    if (nerrIt > 0) break;

                    pMap.CopyFrom(mp);

                }



                // nev is set to 1 here and not changed inside the cm or bEl loops, so those loops
                // end only through their break statements.
                nev = 1;

                while (nev > 0 && nFBB_CK != 2)

                {

                    // The cm rounds run only outside mode 2 and stop as soon as the cm test
                    // returns 0.
                    if (Calculate_cm(pVecExtraOut, pVecHP2, pMap, pCompOut, 0) == 0) break;



                    niter = 0;

                    nerrIt = -50;

                    TMapper mp = new TMapper(pMap);

                    while (nerrIt != 0)

                    {

                        nerrIt = Calculate_x0y0(pVecHP, mp, pCompOut, 1);

                        if (nFBB_CK == 0)

                        {

                            nerrIt += CalculateFBBIB(pFBBFS, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nFBB_CK == 1)

                        {

                            nerrIt += CalculateFCKIB(vecFBCK, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nviewingcode == 0)

                        {

                            nerrIt += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else if (nsixview == 0)

                        {

                            nerrIt += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1, 1);

                        }

                        nerrIt += Calculate_d2(pVecOut, pVecIPHP1, mp, pCompOut, 1);

                        nerrIt += Calculate_cm(pVecExtraOut, pVecHP2, mp, pCompOut, 1);

                        if (niter++ > ITERS) break;

                    }

                    if (nerrIt > 0) break;

                    pMap.CopyFrom(mp);

                }



                // The bEl rounds run only in mode 2. The cm loop above is skipped in that mode, so
                // nev is still 1 here.
                while (nev > 0 && nFBB_CK == 2)

                {

                    if (Calculate_bEl(pVecBSs, pVecFSc, nCountTargets, nCountFrontViews, pMap, pCompOut, 0) == 0) break;



                    niter = 0;

                    nerrIt = -50;

                    TMapper mp = new TMapper(pMap);

                    while (nerrIt != 0)

                    {

                        nerrIt = Calculate_x0y0(pVecHP, mp, pCompOut, 1);

                        if (nFBB_CK == 0)

                        {

                            nerrIt += CalculateFBBIB(pFBBFS, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nFBB_CK == 1)

                        {

                            nerrIt += CalculateFCKIB(vecFBCK, mp, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                        }

                        if (nviewingcode == 0)

                        {

                            nerrIt += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else if (nsixview == 0)

                        {

                            nerrIt += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1);

                        }

                        else

                        {

                            nerrIt += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, mp, pCompOut, 1, 1);

                        }

                        nerrIt += Calculate_d2(pVecOut, pVecIPHP1, mp, pCompOut, 1);

                        nerrIt += Calculate_bEl(pVecBSs, pVecFSc, nCountTargets, nCountFrontViews, mp, pCompOut, 1);

                        if (niter++ > ITERS) break;

                    }

                    if (nerrIt > 0) break;

                    pMap.CopyFrom(mp);

                }



                // 100 only forces entry into the loop. The final loop repeats the front/back
                // adjustments together with the full joint solve on pReallyGood for up to 51
                // rounds. Any nonzero leftover, positive or negative, becomes the returned status,
                // and pMap is then left unchanged.
                nif = 100;

                niter = 0;



                TMapper pReallyGood = new TMapper(pMap);

                while (nif != 0)

                {

                    if (nFBB_CK == 2)

                    {

                        // Mode 2 starts the sum at 0 because it has no ball front/back step.
                        nif = 0;

                    }

                    else

                    {

                        nif = CalculateFBBFSBS(pFBBFS, pFBBBS, pReallyGood, pCompOut, 1);

                    }



                    if (nviewingcode == 0)

                    {

                        nif += CalculateFFCFSBS9(pVecFS, pVecBS, pReallyGood, pCompOut, 1);

                    }

                    else if (nsixview == 0)

                    {

                        nif += CalculateFFCFSBS6(pVecFS, pVecBS, pReallyGood, pCompOut, 1);

                    }

                    else

                    {

                        nif += CalculateFFCFSBS(pVecFS, pVecBS, pReallyGood, pCompOut, 1,1);

                    }



                    nif += Calculate_x0y0(pVecHP, pReallyGood, pCompOut, 1);

                    if (nFBB_CK == 0)

                    {

                        nif += CalculateFBBIB(pFBBFS, pReallyGood, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                    }

                    if (nFBB_CK == 1)

                    {

                        nif += CalculateFCKIB(vecFBCK, pReallyGood, nCountBallsFBB, nBallsPerView, pCompOut, 1);

                    }

                    if (nviewingcode == 0)

                    {

                        nif += CalculateFFC9axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pReallyGood, pCompOut, 1);

                    }

                    else if (nsixview == 0)

                    {

                        nif += CalculateFFC6axy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pReallyGood, pCompOut, 1);

                    }

                    else

                    {

                        nif += CalculateFFCaxy123(pVecFS, nCountFrontViews, nCountTargets, ijijc, pReallyGood, pCompOut, 1, 1);

                    }

                    nif += Calculate_d2(pVecOut, pVecIPHP1, pReallyGood, pCompOut, 1);

                    if (nFBB_CK == 2)

                    {

                        nif += Calculate_bEl(pVecBSs, pVecFSc, nCountTargets, nCountFrontViews, pReallyGood, pCompOut, 1);

                    }

                    else

                    {

                        nif += Calculate_cm(pVecExtraOut, pVecHP2, pReallyGood, pCompOut, 1);

                    }

                    niter++;

                    if (niter > ITERS) break;

                }

                if (nif != 0)

                {

                    nerr = nif;

                    break;

                }

                pMap.CopyFrom(pReallyGood); // this is a brutal way of ensuring valid readings



                // Reclassification with false and 0 flags happens only after pMap is settled.
                // FinalValidate receives nFBB_CK + 1, so modes 0, 1 and 2 pass 1, 2 and 3.
                ClassifyFSBS(pVecIn, ref pVecFS, ref pVecBS, false); //final classification

                ClassifyPairs(pVecIn, ref pVecHP, pCompOut.m_n1_x0y0, pCompOut.m_n2_x0y0, 0);

                ClassifyPairs(pVecIn, ref pVecIPHP1, pCompOut.m_n1_d2, pCompOut.m_n2_d2, 0);

                ClassifyPairs(pVecIn, ref pVecHP2, pCompOut.m_n1_cm, pCompOut.m_n2_cm, 0);

                FinalValidate(pVecIn, nCountTargets, pMap, pCompOut, nFBB_CK + 1, 1);

                break;

            } // end while



            // The map is checked only when no stage reported an error. A nonzero status is
            // returned as is.
            if (nerr == 0)

            {

                nerr = pMap.Valid() ? 0 : -1; // prevents avg values being output in error conditions

            }



            return nerr;

        }



        //for  QC insertion only significant difference is FBB/B is replaced by native hole config

        public int QuickCompInsertion(AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVec, AlbeNex.LR.Core.ITMapper pMap, CompOut pQCOut)

        {

            // QuickCompInsertion returns 0 on convergence, 7 plus the first empty sector from
            // AcceptViews, the ClassifyIBPairs code, or the leftover sum of the last joint round.
            // Unlike FullFullComp, it does not call pMap.Valid().
            int nCountIn = pVec.Length;

            int i;

            int nerr = 0;

            int niter = 0;

            int jiter = 0;

            int ITERS = 50;





            // memory allocations

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecFS = null;

            AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecBS = null;





            //preliminary numbers

            int nCountTargets = 0;

            int nCountFrontViews = 0;



            // number of views

            for (i = 0; i < nCountIn; i++)

            {

                // Spheres are counted over the whole input; a count of 0 triggers the fallback
                // further down.
                if (pVec[i].TargetType == TargetType.SPHERE)

                {

                    nCountTargets++;

                }

            }



            // As in FullFullComp, counting starts at index 1 and stops at the first SPHERE.
            for (i = 1; i < nCountIn; i++)

            {

                if ((pVec[i].TargetType == TargetType.REACTIONHOLE) && pVec[i].FrontSite)

                {

                    nCountFrontViews++;

                }

                if (pVec[i].TargetType == TargetType.SPHERE)

                {

                    break;

                }

            }



            String stdName;

            int twc;

            // The fallback applies only when the input has entries but no spheres. It derives both
            // counts from the first entry.
            if ((nCountTargets == 0) && nCountIn > 0)

            {



                if (pVec[0].DriveFile != null) // if no drive file then do old procedure

                {

                    // Example: a drive file with 16 measurements gives 8 front views, and 96
                    // inputs then give 96 / 16 = 6 targets.
                    nCountFrontViews = pVec[0].DriveFile.Measurements.Count / 2;

                    nCountTargets = (nCountIn) / (nCountFrontViews * 2);

                }

                else

                {

                    // Without a drive file, nCountTargets becomes the number of front-site entries
                    // that share the first entry's TargetName. For example, 8 matches and 96
                    // inputs give nCountFrontViews = 96 / 16 = 6.
                    stdName = pVec[0].TargetName;

                    for (twc = 0; twc < nCountIn; twc++)

                    {

                        if (pVec[twc].FrontSite && pVec[twc].TargetName == stdName) nCountTargets++;

                    }



                    nCountFrontViews = nCountIn / (nCountTargets * 2);

                }

            }



            int[] ijijc = new int[nCountFrontViews * (nCountFrontViews - 1) / 2];



            // The sector count here is nCountTargets, and a missing sector is reported as 7 plus
            // its index. With no spheres, AcceptViews samples the input at a fixed stride instead.
            nerr = AcceptViews(pVec, 7, nCountTargets);





            ClassifyFSBS(pVec, ref pVecFS, ref pVecBS, true);



            //first round only let the targets move

            CalculateQCFSBSa(pVecFS, pVecBS, pMap, pQCOut, 1);



            while (nerr == 0)

            {



                ITERS = 50;

                // loop through dirty corrections



                jiter = 0;

                // The loop body is empty; the flag-0 call in the condition does the work. It is
                // evaluated before the counter, so 6 targets and 8 views (bound 4.8) allow five
                // counted rounds plus one extra call.
                while (CalculateQCFSBSa(pVecFS, pVecBS, pMap, pQCOut, 0) == 1 && jiter++ < 0.1 * nCountTargets * nCountFrontViews)

                {

                    // allow huge number of rough iterations as fast convergence is possible

                }





                // Its failure code is returned unchanged, without the offset FullFullComp adds.
                nerr = ClassifyIBPairs(pVecFS, ijijc, nCountFrontViews);

                if (nerr > 0) break; // Front site indexing fails



                // set axis to new position



                CalculateQC_axy(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pQCOut, 1);

                while (CalculateQC_axy(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pQCOut, 0) > 0) ;



                // The axis step above runs once with flag 1, then its flag-0 test repeats with an
                // empty body and no round limit until it returns 0 or less. Here, 100 only forces
                // entry into the joint loop.
                niter = 100;

                while (niter != 0)

                {

                    niter = 0;

                    niter += CalculateQCFSBSa(pVecFS, pVecBS, pMap, pQCOut, 1);

                    niter += CalculateQC_axy(pVecFS, nCountFrontViews, nCountTargets, ijijc, pMap, pQCOut, 1);

                    // jiter is not reset after the rough loop, so this loop stops once that
                    // carried count plus its own rounds exceeds 50.
                    jiter++;

                    if (jiter > ITERS) break;

                }

                // check for convergence

                nerr = niter;



                ClassifyFSBS(pVec, ref pVecFS, ref pVecBS, false);//final classification

                // The closing flags are 0 and 0 here, where FullFullComp passes the ball mode plus
                // one and 1.
                FinalValidate(pVec, nCountTargets, pMap, pQCOut, 0,0);

                break;

            } // end while



            return nerr;

        }



        // checks that every view direction holds at least one target

        int AcceptViews(AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVec, int nFlag_0, int nSep)

        {

            int nCountIn = pVec.Length;

            int i, j;

            int count = 0;



            double Pie;



            double az1, az2;



            // Each azimuth sector is widened by 5.0 * D2R on both sides, so neighbouring sectors
            // overlap and a target near a border counts in both.
            double ALIMIT = 5.0 * D2R;







            // Pie is the sector width: with nSep = 8 it is pi / 4.
            Pie = 2 * Math.PI / nSep;



            int[] V = new int[nSep];

            for (i = 0; i < nSep; i++)

            {

                V[i] = 0;

            }



            //there should be N targets per view



            bool bSphere = false;



            i = 0;

            // The scan stops at the first SPHERE. If none is found, the stride path below is used
            // instead.
            while ((!bSphere) && i < nCountIn)

            {

                bSphere = pVec[i].TargetType == TargetType.SPHERE;

                i++;

            }



            if (bSphere)

            {

                for (i = 0; i < nCountIn; i++)

                {

                    // In the sphere path, only SPHERE entries with Confidence above 50.0 are
                    // binned.
                    if (pVec[i].Confidence > 50.0)

                    {

                        // count the targets



                        if (pVec[i].TargetType == TargetType.SPHERE)



                        {

                            for (j = 0; j < nSep; j++)

                            {

                                // For nSep = 8, sector 0 spans from -pi - ALIMIT to -3pi/4 +
                                // ALIMIT. Both bounds are strict, and the sectors together cover
                                // the range from -pi to pi.
                                az1 = -Math.PI - ALIMIT + j * Pie;

                                az2 = -Math.PI + ALIMIT + (j + 1) * Pie;



                                if (pVec[i].Az > az1 && pVec[i].Az < az2)

                                {

                                    V[j]++;

                                }

                            }

                        }

                    }

                }

            }

            else

            {

                // Example: 96 entries with nSep = 6 give a stride of 16, so entries 0, 16, 32, 48,
                // 64 and 80 are tested.
                int nIncr = nCountIn / nSep;





                for (i = 0; i < nCountIn; i += nIncr)

                {

                    if (pVec[i].Confidence > 50.0)

                    {

                        // count the targets

                        for (j = 0; j < nSep; j++)

                        {

                            az1 = -Math.PI - ALIMIT + j * Pie;

                            az2 = -Math.PI + ALIMIT + (j + 1) * Pie;



                            if (pVec[i].Az > az1 && pVec[i].Az < az2)

                            {

                                V[j]++;

                            }

                        }

                    }

                }

            }



            //count views and check for missing ones

            int nc = 0;

            // Only the first empty sector is reported, and 0 means every sector has at least one
            // hit.
            while (nc < nSep)

            {

                if (V[nc] == 0)

                {

                    // Example: FullFullComp passes nFlag_0 = 9, so an empty sector 3 returns 12.
                    count = nFlag_0 + nc;

                    break;

                }

                nc++;

            }



            return count;

        }



        // returns a status code; pdElGap receives the elevation gap in degrees

        int AcceptFlyingAllViews(AlbeNex.LR.Core.ICalDriveFileMeasurement[] pVecFCK, int nCountBalls, ref double pdElGap, CompOut pCompOut)

        {



            // AcceptFlyingAllViews returns 0 when the ball views pass. It returns 1 for too few
            // views, 5 when no view is close enough to end-on, 2 or 3 when the elevations do not
            // reach far enough, and 4 when an elevation gap is found and written to pdElGap. All
            // non-end-on views must contribute exactly nCountBalls front-site reaction holes.
            int nCountIn = pVecFCK.Length;

            int i, j;

            int i1;

            int ifirst = 0;

            int isecond = 0;

            int ngo = 0;

            int nview = 0;

            int nball = 0;

            int nR = 0;



            // Each view holds 2 * nCountBalls entries, so 6 balls and 120 entries give 10 views.
            int nViews = nCountIn / (2 * nCountBalls); // number of views



            // At least 3 views are required, or 7 when there are fewer than 3 balls. For example,
            // 2 balls in 24 entries give 6 views, which returns 1.
            int NViews = 3;

            if (nCountBalls < NViews) NViews = 7;

            if (nViews < NViews)

            {

                nR = 1;

                return nR;

            }



            // more elegant would be to sort by azimuth



            double dellFBMax = -100.0; // initial value

            double delt;



            double dmel = 100.0; // some large number

            double delta;

            // Within the first view block, this finds the two confident front-site reaction holes
            // that are farthest apart. If no pair qualifies, both indices stay 0.
            for (i = 0; i < 2 * nCountBalls; i++)

            {

                for (j = i + 1; j < 2 * nCountBalls; j++)

                {

                    if (pVecFCK[i].TargetType == TargetType.REACTIONHOLE && pVecFCK[i].FrontSite && pVecFCK[j].TargetType == TargetType.REACTIONHOLE && pVecFCK[j].FrontSite && pVecFCK[i].Confidence > 50.0 && pVecFCK[j].Confidence > 50.0)

                    {

                        delt = pVecFCK[i].Point.Distance(pVecFCK[j].Point);

                        if (delt > dellFBMax)

                        {

                            dellFBMax = delt; ifirst = i; isecond = j;

                        }

                    }

                }

            }



            // -100 stays in place when no end-on view qualifies and the method returns 5.
            pCompOut.m_nEndOnView = -100;



            for (i1 = 0; i1 < nViews; i1++)

            {

                // The same ball pair is located in every view block. With 6 balls, view 3 and
                // ifirst = 1, the index is 3 * 12 + 1 = 37.
                i = i1 * 2 * nCountBalls + ifirst; // front only

                j = i1 * 2 * nCountBalls + isecond; // front only

                delta = InterVectorAngle(pVecFCK[i], pVecFCK[j]);

                if (delta < dmel && pVecFCK[i].Confidence > 50.0 && pVecFCK[j].Confidence > 50.0)

                {

                    dmel = delta;

                    ngo = i1;

                }

            }



            // The view whose pair shows the smallest inter-vector angle is taken as the end-on
            // view, but only if that angle is below 0.17455.
            if (dmel < 0.17455)

            {

                pCompOut.m_nEndOnView = ngo;

            }

            else

            {

                nR = 5;

                return nR;

            }

            // One min/max slot is kept per view other than the end-on one; the starting values of
            // 100 and -100 are overwritten by the first hole of each view.
            double[] All = new double[nViews - 1];

            double[] Alu = new double[nViews - 1];



            for (j = 0; j < nViews - 1; j++)

            {

                All[j] = 100.0;

                Alu[j] = -100.0;

            }



            // Every nCountBalls front-site holes outside the end-on block close one view and move
            // on to the next slot.
            for (i = 0; i < nCountIn; i++)

            {

                if (pVecFCK[i].TargetType == TargetType.REACTIONHOLE && pVecFCK[i].FrontSite && (i < ngo * 2 * nCountBalls || i >= (ngo + 1) * 2 * nCountBalls))

                {

                    if (pVecFCK[i].El > Alu[nview]) Alu[nview] = pVecFCK[i].El;

                    if (pVecFCK[i].El < All[nview]) All[nview] = pVecFCK[i].El;

                    nball++;

                    if (nball == nCountBalls)

                    {

                        nball = 0; nview++;

                    }



                }

            }



            // sort



            int nsmall = 10;

            // A bubble sort orders the views by their lowest elevation and moves each view's
            // highest elevation along with it. 10 only forces entry; the sort stops after a pass
            // with no swaps.
            while (nsmall != 0)

            {

                nsmall = 0;

                for (j = 1; j < nViews - 1; j++)

                {

                    if (All[j - 1] > All[j])

                    {

                        double temp = All[j]; All[j] = All[j - 1]; All[j - 1] = temp;

                        temp = Alu[j]; Alu[j] = Alu[j - 1]; Alu[j - 1] = temp;

                        nsmall++;

                    }

                }

            }



            // 2 means even the lowest view's minimum elevation stays above -0.6982.
            if (All[0] > -0.6982) nR = 2;

            // 3 is set only if 2 was not, using the maximum elevation of the view whose minimum
            // sorts last.
            if (Alu[nViews - 2] < 0.6982 && nR == 0) nR = 3;



            // find gap here



            if (nR == 0)

            {

                for (j = 1; j < nViews - 1; j++)

                {

                    // Example: if the previous view's maximum is 0.2 and this view's minimum is
                    // 0.5, the difference of 0.3 exceeds 0.17455, so pdElGap becomes R2D times
                    // 0.35 and the method returns 4.
                    if (All[j] > Alu[j - 1] + 0.17455)

                    {

                        pdElGap = R2D * (All[j] + Alu[j - 1]) / 2.0; nR = 4;

                        break;

                    }

                }

            }



            return nR;

        }

    }

}
