/*
 * Home command transaction: it carries CLR_HOME and one result code, packed into the main data as
 * a 32-bit unsigned value and read back the same way, starting as HOME_SUCCEEDED until set or
 * unpacked.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;



namespace AlbeNex.LR.Comm6
{
    internal class TxnClrHome : Txn, ITxnClrHome
    {
        #region Constants

        private const int c_nBinarySize = 4;

        #endregion

        #region Constructor

        public TxnClrHome()
        {
            ClrCode = ClrCode.CLR_HOME;
            ResultCode = HomeResultCode.HOME_SUCCEEDED;
        }
        #endregion

        #region ITxnClrHome Members

        public HomeResultCode ResultCode { get; set; }        
        #endregion

        #region Txn Overrides
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackUInt((uint)ResultCode);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            ResultCode = (HomeResultCode)bu.UnpackUInt();
        }
        #endregion
    }
}
