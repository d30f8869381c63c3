/*
 * Carries a status string as its whole main data. PackMainData and UnpackMainData write and read
 * it as a fixed 100-byte field.
 */
using AlbeNex.LR.Core;
using AlbeNex.LR.Core5;
using System.Diagnostics.CodeAnalysis;
using Core = AlbeNex.LR.Core;
using Comm = AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm5
{
    internal class TxnClrGenerateSR
     : Txn
     , Comm.ITxnClrGenerateSR
    {
        private const int MAX_STRING_LEN = 100;
        private const int c_nBinarySize = MAX_STRING_LEN;

        public TxnClrGenerateSR()
        {
        }

        #region ITxnClrGenerateSR interface

        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        #endregion ITxnClrGenerateSR interface

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackString(Status, MAX_STRING_LEN);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Status = bu.UnpackString(MAX_STRING_LEN);
        }

        #region members

        /// <summary>
        /// Defaults to empty, so an instance packed before Status is set sends an empty status, not
        /// null.
        /// </summary>
        private string _status = "";

        #endregion members
    }
}
