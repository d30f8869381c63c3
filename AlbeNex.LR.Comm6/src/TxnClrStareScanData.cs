using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    ///  Stare scan data command from CLR
    /// </summary>
    internal class TxnClrStareScanData : TxnUnknown, ITxnClrStareScanData
    {
        //*** member variables ***
        const int c_nStareScanDataSize = 32;
        /// <summary>
        /// Null means the message carries no scan points, and then the aux block is empty.
        /// </summary>
        private AzElRangeQuality[] _ScanData;
        /// <summary>
        /// list of AzElRangeQuality estimate locations.
        /// </summary>
        public AzElRangeQuality[] ScanData
        {
            get { return _ScanData; }
            set { _ScanData = value; }
        }

        // Aux data methods
        public override byte[] AuxData
        {
            // Raw aux bytes are not exposed; the points travel only through ScanData.
            get { return null; }
            set { }
        }
        internal override int AuxDataSize
        {
            get
            {
                // Each point takes 32 bytes, i.e. four doubles. For example, 10 points give 320
                // bytes.
                if (ScanData != null)
                    return ScanData.Length * c_nStareScanDataSize;

                return 0;
            }
        }
        internal override void PackAuxData(IBytePacker bp)
        {
            if (ScanData != null)
            {
                foreach (AzElRangeQuality aerqRaw in ScanData)
                {
                    aerqRaw.Pack(bp);
                }
            }
        }
        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // Integer division drops any partial trailing record. A 70-byte block yields 2 points,
            // and under 32 bytes yields null.
            int nStareScanDataSize = nAuxSize / c_nStareScanDataSize;
            if (nStareScanDataSize == 0)
            {
                ScanData = null;
                return;
            }

            ScanData = new AzElRangeQuality[nStareScanDataSize];
            for (int lp = 0; lp < nStareScanDataSize; ++lp)
            {
                ScanData[lp] = new AzElRangeQuality();
                int FailLocation = bu.Location;
                // Read order is Range, Az, El, Quality, matching the 32-byte record that
                // AzElRangeQuality.Pack writes.
                ScanData[lp].Range = bu.UnpackDouble();
                ScanData[lp].Az = bu.UnpackDouble();
                ScanData[lp].El = bu.UnpackDouble();
                ScanData[lp].Quality = bu.UnpackDouble();
            }
        }
    }
}
