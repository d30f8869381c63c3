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
    /// Switches focusing on the red (pointing) laser on or off.
    /// </summary>
    internal class TxnClrEnableRedLaserFocus : Txn, ITxnClrEnableRedLaserFocus
    {
        public TxnClrEnableRedLaserFocus()
        {
            ClrCode = ClrCode.ClrEnableRedLaserFocus;
        }

        public TxnClrEnableRedLaserFocus(bool enable) : this()
        {
            Enable = enable;
        }

        public bool Enable { get; set; }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackBOOL(Enable);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Enable = bu.UnpackBOOL();
        }
    }
}
