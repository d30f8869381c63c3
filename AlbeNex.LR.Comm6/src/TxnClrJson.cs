/*
 * JSON transaction whose CLR code the caller chooses: the main data is empty and the text travels
 * in the auxiliary block as UTF-8 followed by one terminating byte.
 */
using System.Text;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Provide a JSON encoded describe command.
    /// </summary>
    internal class TxnClrJson : Txn, ITxnClrJson
    {
        public TxnClrJson(ClrCode clrCode)
        {
            ClrCode = clrCode;
        }

        public TxnClrJson(ClrCode clrCode, string json) : this(clrCode)
        {
            Json = json;
        }

        #region ITxnClrJson Members

        public string Json
        {
            // The setter and getter both pass through string.Copy.
            get { return string.Copy(_json); }
            set { _json = string.Copy(value); }
        }

        #endregion

        #region Member Variables

        private string _json = "";

        #endregion

        #region Txn Overrides

        internal override void PackMainData(IBytePacker bp)
        {
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
        }

        internal override int AuxDataSize
        {
            get
            {
                // Counts UTF-8 bytes, not characters: "{\"a\":1}" is 7 bytes, giving 8 with the
                // terminator, and each non-ASCII character adds more.
                int nLength = UTF8Encoding.UTF8.GetByteCount(_json) + 1; // +1 for null terminator
                return nLength;
            }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            bp.PackUTF8String(_json, AuxDataSize);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // Reads the full auxiliary size reported for the message.
            _json = bu.UnpackUTF8String(nAuxSize);
        }

        #endregion
    }
}
