using System;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
#if COMM5
using AlbeNex.LR.Core5;
#else
using AlbeNex.LR.Core6;
#endif

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Scan data record. A single point travels in the main data block, while several points travel
    /// as 128-byte slots in the extra data.
    /// </summary>
    class TxnClrScanData : TxnUnknown, ITxnClrScanData
    {
        private int _scanLineIndex = -1;

        private AzElRangeVectorQuality[] _data;

        public AzElRangeVectorQuality[] ScanData { get { return _data; } set { _data = value; } }
        public int ScanLineIndex { get { return _scanLineIndex; } set { _scanLineIndex = value; } }

        /// <summary>
        /// Always null and ignores writes; points go through PackAuxData rather than a raw byte
        /// array.
        /// </summary>
        public override byte[] AuxData { get { return null; } set { } }

        internal override void PackMainData(IBytePacker bp)
        {
            // With exactly one point the measurement fills the main block. Zero, null or several
            // points send only the scan line index here.
            if (ScanData != null && ScanData.Length == 1)
            {
                TxnClrMeasure l_clrMeasure = new TxnClrMeasure();

                l_clrMeasure.Range1 = ScanData[0].Point.Range;
                l_clrMeasure.Az1 = ScanData[0].Point.Az;
                l_clrMeasure.El1 = ScanData[0].Point.El;
                l_clrMeasure.Range2 = ScanData[0].Point2.Range;
                l_clrMeasure.Az2 = ScanData[0].Point2.Az;
                l_clrMeasure.El2 = ScanData[0].Point2.El;
                l_clrMeasure.Quality = ScanData[0].Quality;

                int fill = bp.Location;
                l_clrMeasure.PackMainData(bp);
                // Pads the measurement out to a fixed 128-byte slot from wherever it started, so
                // the reader can skip by whole slots.
                bp.PackZeros((fill + 128 - bp.Location));
            }
            else
            {
                bp.PackInt(ScanLineIndex);
            }
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // The same 128 bytes are read twice below: once as a measurement and once, from the
            // start, as the scan line index. Which reading holds depends on how the sender packed
            // it.
            byte[] b = bu.UnpackBytes(128);

            ByteUnpacker bu2 = new ByteUnpacker(b);

            TxnClrMeasure l_clrMeasure = new TxnClrMeasure();

            l_clrMeasure.UnpackMainData(bu2);

            ScanData = new AzElRangeVectorQuality[1];
            ScanData[0] = new AzElRangeVectorQuality();

            ScanData[0].Point.Range = l_clrMeasure.Range1;
            ScanData[0].Point.Az = l_clrMeasure.Az1;
            ScanData[0].Point.El = l_clrMeasure.El1;
            ScanData[0].Point2.Range = l_clrMeasure.Range2;
            ScanData[0].Point2.Az = l_clrMeasure.Az2;
            ScanData[0].Point2.El = l_clrMeasure.El2;
            ScanData[0].Quality = l_clrMeasure.Quality;

            bu2.Close();

            bu2 = new ByteUnpacker(b);
            // Takes the first four bytes of the block, which on the single-point layout are the
            // leading bytes of Range1.
            ScanLineIndex = bu2.UnpackInt();
            bu2.Close();
        }

        internal override int AuxDataSize
        {
            get
            {
                // A single point has no extra data, since it already sits in the main block; for
                // example, 5 points give 5 * 128 = 640 bytes.
                if (ScanData != null && ScanData.Length != 1)
                {
                    return ScanData.Length * 128;
                }
                else
                {
                    return 0;
                }
            }
        }
        internal override void PackAuxData(IBytePacker bp)
        {
            if (ScanData != null && ScanData.Length > 1)
            {
                TxnClrMeasure l_txnClrMeasure = new TxnClrMeasure();

                foreach (AzElRangeVectorQuality data in ScanData)
                {
                    l_txnClrMeasure.Range1 = data.Point.Range;
                    l_txnClrMeasure.Az1 = data.Point.Az;
                    l_txnClrMeasure.El1 = data.Point.El;
                    l_txnClrMeasure.Range2 = data.Point2.Range;
                    l_txnClrMeasure.Az2 = data.Point2.Az;
                    l_txnClrMeasure.El2 = data.Point2.El;
                    l_txnClrMeasure.Quality = data.Quality;

                    int fill = bp.Location;
                    l_txnClrMeasure.PackMainData(bp);
                    bp.PackZeros((fill + 128 - bp.Location));
                }
            }
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // A size that is not a multiple of 128 drops the trailing partial slot; for example,
            // 300 bytes give 2 points.
            int nNum = nAuxSize / 128;
            if (nNum > 0)
            {
                ScanData = new AzElRangeVectorQuality[nNum];
                TxnClrMeasure l_txnClrMeasure = new TxnClrMeasure();
                for (int i = 0; i < nNum; i++)
                {
                    ScanData[i] = new AzElRangeVectorQuality();
                    int fill = bu.Location;
                    l_txnClrMeasure.UnpackMainData(bu);
                    // Skips the padding so that the next point starts exactly 128 bytes after this
                    // one.
                    bu.UnpackZeros((fill + 128 - bu.Location));

                    ScanData[i].Point.Range = l_txnClrMeasure.Range1;
                    ScanData[i].Point.Az = l_txnClrMeasure.Az1;
                    ScanData[i].Point.El = l_txnClrMeasure.El1;
                    ScanData[i].Point2.Range = l_txnClrMeasure.Range2;
                    ScanData[i].Point2.Az = l_txnClrMeasure.Az2;
                    ScanData[i].Point2.El = l_txnClrMeasure.El2;
                    ScanData[i].Quality = l_txnClrMeasure.Quality;
                }
            }
            else
            {
                // With no extra data the index is reset to -1, even though UnpackMainData already
                // set it from the main block.
                ScanLineIndex = -1;
            }
        }

    }
}
