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
    /// Lower and upper focus limits, sent as two doubles in that order, 16 bytes in all.
    /// </summary>
    class TxnClrFocusLimits : Txn, ITxnClrFocusLimits
    {
        private const int c_nBinarySize = 16;

        private double _rMinLimit;
        private double _rMaxLimit;

        public TxnClrFocusLimits() { }
        public TxnClrFocusLimits(ClrCode code) { this.ClrCode = code; }

        public double MinLimit { get { return _rMinLimit; } set { _rMinLimit = value; } }
        public double MaxLimit { get { return _rMaxLimit; } set { _rMaxLimit = value; } }

        /// <summary>
        /// MinLimit must stay first; the receiver reads the two values by position.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(MinLimit);
            bp.PackDouble(MaxLimit);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            MinLimit = bu.UnpackDouble();
            MaxLimit = bu.UnpackDouble();
        }
    }
}
