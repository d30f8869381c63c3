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
    /// Asks the instrument to stop the transaction whose id is StopTID.
    /// </summary>
    class TxnStop : Txn
    {
        private int _StopTID;

        public int StopTID { get { return _StopTID; } set { _StopTID = value; } }

        public TxnStop()
        {
            this.ClrCode = ClrCode.Stop;
        }

        public TxnStop(int nStopTID)
        {
            this.ClrCode = ClrCode.Stop;
            this.StopTID = nStopTID;
        }

        /// <summary>
        /// The whole body is the single 4-byte id.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackInt(StopTID);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            StopTID = bu.UnpackInt();
        }

        private const int c_nBinarySize = 4;
    }
}
