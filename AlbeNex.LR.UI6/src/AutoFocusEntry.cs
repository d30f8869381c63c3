namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// an internal class to hold one entry of the AutoFocus table.
    /// </summary>
    class AutoFocusEntry
    {
        /// <summary>
        /// Plain holder; every field starts at zero until it is filled.
        /// </summary>
        public float fMaxRange;
        public int nRegionCheck;
        public int nLOPri;
        public int nSideLOPri;
        public int nLOSec;
        public int nSideLOSec;
        public int nAmbiguityLO;
    }
}
