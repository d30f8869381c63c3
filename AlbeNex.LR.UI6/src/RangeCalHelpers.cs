/*
 * Maps a CLR range measurement to the pair of LOs and the calibration region that cover it.
 * RangeToLO fills an AutoFocusInfo with fixed sampling constants plus the caller's reference-arm
 * and LO lengths. SetupAFTable then builds the region table for that LO count, and RangeToEntry
 * walks the table to find the first region whose upper bound holds the range. The chosen entry's
 * primary and secondary LO indices come back through ref parameters and are translated into a
 * RangeCalRegion value. The per-entry tables live in static fields that SetupAFTableVar overwrites
 * on every call, so SetupAFTable must run before RangeToEntry reads pInfo.AFTable.
 */
using System;
using System.Linq;
using AlbeNex.LR.UI;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI6
{
    //#########################################################################
    //#########################################################################
    internal class RangeCalHelpers : IRangeCalHelpers
    //#########################################################################
    //#########################################################################
    {
        #region Implementation of Interface IRangeCalHelpers
        /// <summary>
        /// Runs the static overload with a fresh AutoFocusInfo, so the table it builds is not
        /// returned to the caller; only the LO outputs and the region are.
        /// </summary>
        public RangeCalRegion RangeToLO(ITxnClrMeasure measurement, ref int nMainLO, ref int nSecondaryLO, double rRefLen, double[] arrLOLengths, int nNumLOs)
        {
            return RangeToLO(measurement, ref nMainLO, ref nSecondaryLO, rRefLen, arrLOLengths, new AutoFocusInfo(), nNumLOs);
        }
        #endregion

        //#########################################################################
        //#########################################################################
        #region Region Checking

        public static RangeCalRegion RangeToLO(ITxnClrMeasure measurement, ref int nMainLO, ref int nSecondaryLO, double rRefLen, double[] arrLOLengths, AutoFocusInfo afInfo, int nNumLOs)
        {
            //  Use the CLR measurement range to find the correct LO frequencies to set.
            //  This also tells us the region we're in, which is necessary for correct mapping.
            RangeCalRegion lpPeakRegion = RangeCalRegion.RCR_UNKNOWN;
            // These constants feed both table setup and RangeToEntry: a sample rate of 25 divided
            // by the decimation of 96 gives a bandwidth of about 0.26, which RangeToEntry later
            // halves and scales by fRefLen / fRefMix.
            afInfo.nNumLO = nNumLOs;
            afInfo.fSampleFreq = 25;
            afInfo.fBandWidth = afInfo.fSampleFreq / 96;
            afInfo.fRefMix = (float)measurement.RefArmMixFreq;
            afInfo.fRefLen = (float)rRefLen;
            afInfo.fExclusionFreq = .05F;
            afInfo.fDecimation = 96;
            bool bFound;
            for (int i = 0; i < nNumLOs; ++i)
            {
                // arrLOLengths must hold at least nNumLOs values; only the first nNumLOs are
                // copied into fLOLen.
                afInfo.fLOLen[i] = (float)arrLOLengths[i];
            }
            SetupAFTable(afInfo);
            // Decimation 96 matches fDecimation, so the decimation ratio in RangeToEntry is 1 and
            // the region-check correction is (25 / 96) / 2, about 0.130, scaled by fRefLen /
            // fRefMix.
            int nRegion = RangeToEntry((float)measurement.Range1, afInfo, 96);
            // On -1 the ref outputs keep the caller's values and the method returns RCR_UNKNOWN.
            if (nRegion != -1)
            {
                nMainLO = afInfo.AFTable[nRegion].nLOPri;
                nSecondaryLO = afInfo.AFTable[nRegion].nLOSec;
                bFound = true;
            }
            else
            {
                bFound = false;
            }
            if (bFound)
            {
                // Equal primary and secondary LOs mark a region served by one LO alone, and an
                // adjacent pair marks the band between two LOs. Pairs not listed here, and primary
                // LOs outside 0 to 5, leave the result as RCR_UNKNOWN. Example: with LOs at 8 and
                // 16, fRefLen equal to fRefMix and a range of 10, entry 3 is selected (primary 0,
                // secondary 1), giving RCR_0_TO_50.
                switch (nMainLO)
                {
                    case 0:
                        if (nSecondaryLO == nMainLO)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_50_TO_150;
                        }
                        else if (nSecondaryLO == 1)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_0_TO_50;
                        }
                        else
                        {
                            lpPeakRegion = RangeCalRegion.RCR_UNKNOWN;
                        }
                        break;
                    case 1:
                        if (nSecondaryLO == nMainLO)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_150_TO_250;
                        }
                        else if (nSecondaryLO == 0)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_0_TO_50;
                        }
                        else if (nSecondaryLO == 2)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_50_TO_100;
                        }
                        else
                        {
                            lpPeakRegion = RangeCalRegion.RCR_UNKNOWN;
                        }
                        break;
                    case 2:
                        if (nSecondaryLO == nMainLO)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_250_TO_350;
                        }
                        else if (nSecondaryLO == 1)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_50_TO_100;
                        }
                        else if (nSecondaryLO == 3)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_100_TO_150;
                        }
                        else
                        {
                            lpPeakRegion = RangeCalRegion.RCR_UNKNOWN;
                        }
                        break;
                    case 3:
                        if (nSecondaryLO == nMainLO)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_350_TO_450;
                        }
                        else if (nSecondaryLO == 2)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_100_TO_150;
                        }
                        else if (nSecondaryLO == 4)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_150_TO_200;
                        }
                        else
                        {
                            lpPeakRegion = RangeCalRegion.RCR_UNKNOWN;
                        }
                        break;
                    case 4:
                        if (nSecondaryLO == nMainLO)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_450_TO_550;
                        }
                        else if (nSecondaryLO == 3)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_150_TO_200;
                        }
                        else if (nSecondaryLO == 5)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_200_TO_250;
                        }
                        else
                        {
                            lpPeakRegion = RangeCalRegion.RCR_UNKNOWN;
                        }
                        break;
                    case 5:
                        if (nSecondaryLO == nMainLO)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_550_TO_650;
                        }
                        else if (nSecondaryLO == 4)
                        {
                            lpPeakRegion = RangeCalRegion.RCR_200_TO_250;
                        }
                        else
                        {
                            lpPeakRegion = RangeCalRegion.RCR_UNKNOWN;
                        }
                        break;
                }
            }
            return lpPeakRegion;
        }

        /************************************************************************/
        /*  Configure the AF Table for the given number of lengths.             */
        /************************************************************************/
        public static int SetupAFTable(AutoFocusInfo pInfo)
        {
            // This routine uses 
            //      pInfo->nNumLO
            //      pInfo->fRefMix
            //      pInfo->fExclusionFreq
            //      pInfo->fRefLen
            //      pInfo->fLOLen[n]

            // It sets
            //      pInfo->nNumAFEntry
            //      pInfo->AFTable[nIndex]

            SetupAFTableVar(pInfo);

            // Copies the static arrays filled by SetupAFTableVar into pInfo.AFTable entry by
            // entry; pInfo.AFTable must already hold at least nNumAFEntry elements.
            for (int j = 0; j < pInfo.nNumAFEntry; j++)
            {
                pInfo.AFTable[j].nRegionCheck = g_nRegionCheck[j];
                pInfo.AFTable[j].fMaxRange = g_fMaxRange[j];
                pInfo.AFTable[j].nLOPri = g_nLOPri[j];
                pInfo.AFTable[j].nLOSec = g_nLOSec[j];
                pInfo.AFTable[j].nSideLOPri = g_nSideLOPri[j];
                pInfo.AFTable[j].nSideLOSec = g_nSideLOSec[j];
                pInfo.AFTable[j].nAmbiguityLO = g_nAmbiguityLO[j];
            }

            return 0;
        }

        /************************************************************************/
        /* Take the range from the measurement and determine which entry this
        /* falls into. Return a failure if it is not a valid entry (-1). */
        /************************************************************************/
        public static int RangeToEntry(
            float fRange,				// [in]     Range of point.
            AutoFocusInfo pInfo,	// [in]     Pointer to structure containing all the LOs and an Auto-focus Table
            int nDecimation)		// [in] The Decimation mode we are using.
        // returns -1 if no valid entry, the value of the entry otherwise
        {
            // fBaseBand is half the bandwidth, scaled by the ratio of the stored decimation to the
            // requested one and then by fRefLen / fRefMix. With fDecimation 96, nDecimation 96,
            // fBandWidth 25/96 and a reference length equal to the mix frequency, it comes to
            // about 0.130.
            float fBaseBand = pInfo.fDecimation / (float)nDecimation * pInfo.fBandWidth / 2;
            fBaseBand *= pInfo.fRefLen / pInfo.fRefMix;

            // Try the position of the fRange in each region by adding in a correction factor of
            //  "Base Band" times the constant.
            // The correction is the positive correction if the next region is higher than this one, 
            // or the negative correction if the next region is lower than this one.
            int i = 0;
            // Each entry's nRegionCheck (-1, 0 or +1) shifts the range down by fBaseBand, leaves
            // it unchanged, or shifts it up before it is compared with that entry's fMaxRange.
            float fNewRange = fRange + (float)pInfo.AFTable[i].nRegionCheck * fBaseBand;
            // The search stops at the first entry whose shifted range does not exceed its
            // fMaxRange, and later entries are not examined. Example with LOs at 8 and 16 and
            // fBaseBand 0.130: a range of 10 gives 9.87, 10.13 and 9.87 for entries 0 to 2, all
            // above their bounds of 0.05, 7.95 and 8.05. At entry 3 it is compared unshifted
            // against 12, so 3 is returned.
            while (i < pInfo.nNumAFEntry && fNewRange > pInfo.AFTable[i].fMaxRange)
            {
                i++;
                fNewRange = fRange + (float)pInfo.AFTable[i].nRegionCheck * fBaseBand;
            }

            // Running past the last entry means the shifted range exceeded every bound, for
            // example 30 against a top bound of 24.025 with two LOs, so -1 is returned.
            if (i == pInfo.nNumAFEntry)
                return -1;

            return i;
        }

        /************************************************************************/
        /* Set up the areas of coverage for calcualting the range measurements
        /*  based on the number of LOs and their locations. 

        /*  For the table, we use static arrays to build areas then
        /*  copy them into the output array later.
        /*
        /*  Tables exist for 1, 2 and 6 LOs.  They are hard coded since we do
        /*  not have a rational way to extrapolate for more LOs.                 */
        /************************************************************************/
        private static int SetupAFTableVar(
            AutoFocusInfo pInfo)
        {
            // The non well defined area at the end of the max range.
            float ExcFreq = pInfo.fExclusionFreq;
            // The exclusion margin is scaled by fRefLen / fRefMix like the base band, so with 0.05
            // and equal values each LO bound is moved by 0.05.
            ExcFreq *= pInfo.fRefLen / pInfo.fRefMix;
            // Only 1, 2 and 6 LOs have tables; any other count leaves nNumAFEntry and the static
            // arrays as they were before the call.
            switch (pInfo.nNumLO)
            {
                // One LO gives a single entry whose bound ends ExcFreq short of that LO's length.
                case 1:
                    pInfo.nNumAFEntry = 1;
                    g_nRegionCheck = new int[1] { 1 };
                    g_nLOPri = new int[1] { 0 };
                    g_nLOSec = new int[1] { 0 };
                    g_nSideLOPri = new int[1] { -1 };
                    g_nSideLOSec = new int[1] { -1 };
                    g_nAmbiguityLO = new int[1] { 0 };
                    g_fMaxRange = new float[1] {
                        pInfo.fLOLen[0] - ExcFreq};
                    break;
                case 2:
                    // The seven arrays are parallel, so index j of each describes entry j. Bounds
                    // sit at minus and plus ExcFreq around each LO length, with a midpoint between
                    // the LOs and extrapolated ends such as 2 * L0 - L1. With LOs at 8 and 16 and
                    // ExcFreq 0.05 they run 0.05, 7.95, 8.05, 12, 15.95, 16.05, 23.95 and 24.025.
                    g_nRegionCheck = new int[8] { -1,  1, -1, 0, 1, -1, 1, 0 };
                    g_nLOPri = new int[8] { 0, 0, 1, 0, 1, 0, 1, 1 };
                    g_nLOSec = new int[8] { 0, 0, 1, 1, 0, 0, 1, 1 };
                    g_nSideLOPri = new int[8] { -1, -1, -1, 1, -1, 1, 1, 1 };
                    g_nSideLOSec = new int[8] { -1, -1, -1, -1, 1, 1, 1, 1 };
                    g_nAmbiguityLO = new int[8] { 0, -2, 0, 2, 1, 0, -1, 0 };
                    g_fMaxRange = new float[8] {
                        2 * pInfo.fLOLen[0] - pInfo.fLOLen[1] + ExcFreq,
                        pInfo.fLOLen[0] - ExcFreq,
                        pInfo.fLOLen[0] + ExcFreq,
                        (pInfo.fLOLen[0] + pInfo.fLOLen[1]) / 2,
                        pInfo.fLOLen[1] - ExcFreq,
                        pInfo.fLOLen[1] + ExcFreq,
                        2 * pInfo.fLOLen[1] - pInfo.fLOLen[0] - ExcFreq,
                        24 + ExcFreq / 2};
                    pInfo.nNumAFEntry = 8;
                    break;
                case 6:
                    // Same layout for six LOs: entries at minus and plus ExcFreq around each LO,
                    // midpoints between neighbours, extrapolated edges near LOs 0, 2, 3 and 5, and
                    // a final bound of 60.
                    g_nRegionCheck = new int[22] { -1, 1, -1, 0, 1, -1,  0, 1, -1,   1,  0, -1,   1, -1, 0, 1, -1, 0, 1, -1,  1,  0 };
                    g_nLOPri = new int[22] { 0, 0, 1, 0, 1, 2,  1, 2, 1,  2,  2,  3,  3,  4,  3, 4,  5,  4, 5,  4,  5,  5 };
                    g_nLOSec = new int[22] { 0, 0, 1, 1, 0, 0,  2, 1, 1,  1,  3,  2,  3,  4,  4, 3,  3,  5, 4,  4,  4,  5 };
                    g_nSideLOPri = new int[22] { -1, -1, -1, 1, -1, -1, 1, -1, 1,  1,  1,  -1, -1, -1, 1, -1, -1, 1, -1, 1, 1, 1 };
                    g_nSideLOSec = new int[22] { -1, -1, -1, -1, 1, 1, -1,  1,  1,  1,  -1,  1, -1, -1, -1, 1,  1, -1, 1,  1, 1, 1 };
                    g_nAmbiguityLO = new int[22] { -3, -2, -3, 2, 1, 1,  3,  2,  -1, -2, -1,  -6, -5, -6, 5, 4,  4, 6,  5,  -4, -5, -4 };
                    g_fMaxRange = new float[22] {
                        2 * pInfo.fLOLen[0] - pInfo.fLOLen[1] + ExcFreq,
                        pInfo.fLOLen[0] - ExcFreq,
                        pInfo.fLOLen[0] + ExcFreq,
                        (pInfo.fLOLen[0] + pInfo.fLOLen[1]) / 2,
                        pInfo.fLOLen[1] - ExcFreq,
                        pInfo.fLOLen[1] + ExcFreq,
                        (pInfo.fLOLen[1] + pInfo.fLOLen[2]) / 2,
                        pInfo.fLOLen[2] - ExcFreq,
                        pInfo.fLOLen[2] + ExcFreq,
                        2 * pInfo.fLOLen[2] - (pInfo.fLOLen[1] + ExcFreq),
                        (pInfo.fLOLen[2] + pInfo.fLOLen[3]) / 2,
                        2 * pInfo.fLOLen[3] - pInfo.fLOLen[4] + ExcFreq,
                        pInfo.fLOLen[3] - ExcFreq,
                        pInfo.fLOLen[3] + ExcFreq,
                        (pInfo.fLOLen[3] + pInfo.fLOLen[4]) / 2,
                        pInfo.fLOLen[4] - ExcFreq,
                        pInfo.fLOLen[4] + ExcFreq,
                        (pInfo.fLOLen[4] + pInfo.fLOLen[5]) / 2,
                        pInfo.fLOLen[5] - ExcFreq,
                        pInfo.fLOLen[5] + ExcFreq,
                        2 * pInfo.fLOLen[5] - (pInfo.fLOLen[4] + ExcFreq),
                        60};
                    pInfo.nNumAFEntry = 22;
                    break;
            }
            return 0;
        }

        #region Definitions for Configuration

        /// <summary>
        /// Shared by all calls. Each supported SetupAFTableVar call replaces them, so SetupAFTable
        /// reads the values of the latest setup; they stay null until the first supported call.
        /// </summary>
        private static int[] g_nRegionCheck = null;
        private static int[] g_nLOPri = null;
        private static int[] g_nLOSec = null;
        private static int[] g_nSideLOPri = null;
        private static int[] g_nSideLOSec = null;
        private static int[] g_nAmbiguityLO = null;
        private static float[] g_fMaxRange = null;

        #endregion

        #endregion
    }
}
