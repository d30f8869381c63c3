/*
 * Holds one AutoFocus table: per-LO lengths, reference, sampling and bandwidth values, constants
 * and a table of entries. Every array has the fixed size given by the constants, and the
 * constructor fills all 22 AFTable slots with new AutoFocusEntry objects so none is null.
 */
namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// an internal class to hold the AutoFocus table. 
    /// </summary>
    class AutoFocusInfo
    {
        public const int AF_MAX_LO = 6;
        public const int AF_MAX_TABLE = 22;
        public const int AF_MAX_CONST = 3;
        public const float AF_MAX_RANGE = 24.0f;

        public int nNumLO;
        public float[] fLOLen = new float[AF_MAX_LO];
        public float fRefLen;
        public float fRefMix;
        public float fSampleFreq;
        public float fDecimation;
        public float fBandWidth;
        public float fExclusionFreq;				//	 exclusion frequency for blending region
        public float[] fAFConst = new float[AF_MAX_CONST];
        public int nNumAFEntry;
        public AutoFocusEntry[] AFTable = new AutoFocusEntry[AF_MAX_TABLE];

        public AutoFocusInfo()
        {
            for (int cnt = 0; cnt < AF_MAX_TABLE; cnt++)
            {
                AFTable[cnt] = new AutoFocusEntry();
            }
        }
    }
}
