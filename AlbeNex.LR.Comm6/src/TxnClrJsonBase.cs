/*
 * Abstract base for JSON transactions whose subclasses set the CLR code: the main data is empty
 * and the text travels in the auxiliary block through the plain string packer.
 */
using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;


namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Base class for JSON encoded CLR messages
    /// </summary>
    internal abstract class TxnClrJsonBase : Txn, ITxnClrJson
    {
        protected TxnClrJsonBase()
        {
            
        }

        protected TxnClrJsonBase(string json) : this()
        {
            Json = json;
        }

        #region ITxnClrJson Members

        public string Json
        {
            get { return String.Copy(_json); }
            set { _json = String.Copy(value); }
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
            // Sized by character count plus one terminator, so "{}" gives 3; unlike TxnClrJson
            // this is not a UTF-8 byte count.
            get { return _json.Length + 1; }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            bp.PackString(_json, AuxDataSize);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // Reads the full auxiliary size reported for the message.
            _json = bu.UnpackString(nAuxSize);
        }

        #endregion
    }
}
