/*
 * Carries one status string, written and read as a fixed 100-byte string field in the main-data
 * block of the ClrTransaction frame.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    //NEVER REMOVE CLASS
    internal class TxnClrGenerateSR :
        Txn,
        ITxnClrGenerateSR
    {
        /// <summary>
        /// Holds an empty string until Status is set or unpacked.
        /// </summary>
        private string _status = "";
        private const int MAX_STRING_LEN = 100;

        private const int c_nBinarySize = MAX_STRING_LEN;

        public TxnClrGenerateSR()
        {
        }
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackString(Status, MAX_STRING_LEN);
        }


        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Status = bu.UnpackString(MAX_STRING_LEN);
        }

    }
}
