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
    /// Camera auto focus switch: sent to enable or disable it, and returned with the state in force.
    /// </summary>
    internal class TxnClrCameraAutoFocus : Txn, ITxnClrCameraAutoFocus
    {
        public TxnClrCameraAutoFocus()
        {
            ClrCode = ClrCode.ClrGetAutoFocus;
        }

        public TxnClrCameraAutoFocus(bool enable) : this()
        {
            AutoFocusEnabled = enable;
        }

        public bool AutoFocusEnabled { get; set; }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackBOOL(AutoFocusEnabled);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            AutoFocusEnabled = bu.UnpackBOOL();
        }
    }
}
