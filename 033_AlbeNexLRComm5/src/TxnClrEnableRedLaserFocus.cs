using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;

namespace AlbeNex.LR.Comm5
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
