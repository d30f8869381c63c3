/*
 * Host name transaction for CLR_HOSTNAME: the name travels only in the auxiliary block as a fixed
 * 256-byte field, packed from and unpacked into _hostname.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

#pragma warning disable 0108, 0114

namespace AlbeNex.LR.Comm6
{
    internal class TxnClrHostName : TxnUnknown, ITxnClrHostName
    {
        #region Constants

        private const int MAXHOSTNAMELEN = 256;

        #endregion

        #region Constructor

        public TxnClrHostName()
        {
            ClrCode = ClrCode.CLR_HOSTNAME;
        }        
        #endregion

        #region ITxnClrHostName Members

        public string Hostname
        {
            get { return _hostname; }
            set { _hostname = value; }
        }

        #endregion

        #region Member Variables

        private string _hostname = string.Empty;

        #endregion

        #region Txn Overrides
        /// <summary>
        /// Fixed at 256 whatever the name's length, so pack and unpack agree on the field size.
        /// </summary>
        internal override int AuxDataSize
        {
            get { return MAXHOSTNAMELEN; }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            bp.PackString(_hostname,MAXHOSTNAMELEN);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            _hostname = bu.UnpackString(MAXHOSTNAMELEN);
        }
        #endregion
    }
}
