using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{/// <summary> Command for sending CLR internal errors </summary>
    /// <summary>
    /// Carries an error code and a string of at most 100 characters.
    /// </summary>
    internal class TxnError : Txn, ITxnError
    {
        const int MAX_STRING_LEN = 100; // max buffer size
        const int c_nBinarySize = 104;

        ClrError _ErrorCode = ClrError.Unknown;
        string _ErrorString = "";

        // constructor
        public TxnError() { }
        public TxnError(ClrError code, string str)
        {
            ErrorCode = code;
            ErrorString = str;
        }
        /// <summary> Error code field </summary>
        public ClrError ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }
        /// <summary> Error string field </summary>
        public string ErrorString
        {
            get { return _ErrorString; }
            set { _ErrorString = value; }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            // The code is negated on send, matching the sign flip on receive, so a round trip
            // restores the original value.
            bp.PackEnum(-(int)ErrorCode);
            // The string is packed into a 100-length field. How longer strings are cut or padded
            // depends on PackString.
            bp.PackString(ErrorString, MAX_STRING_LEN);
        }
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            ErrorCode = (ClrError)(-bu.UnpackInt());    // CLR sends negative
            ErrorString = bu.UnpackString(MAX_STRING_LEN);
        }
        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            // no aux data
        }
    }
}
