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
    /// Status record for a linearization run: current deviation and iteration, in-tolerance count,
    /// worst deviation, validity flag and a status text.
    /// </summary>
    class TxnClrLinearization : Txn, ITxnClrLinearization
    {
        private const int MAX_STRING_LEN = 100;
        private const int c_nBinarySize = 112;

        private float _curDev;
        private int _curIter;
        private int _curInTol;
        private float _maxDev;
        private bool _bValid;
        private string _status = "";

        public float CurDeviation { get { return _curDev; } set { _curDev = value; } }
        public int CurIteration { get { return _curIter; } set { _curIter = value; } }
        public int CurInTol { get { return _curInTol; } set { _curInTol = value; } }
        public float CurMaxDeviation { get { return _maxDev; } set { _maxDev = value; } }
        public bool ValidLin { get { return _bValid; } set { _bValid = value; } }

        public string Status { get { return _status; } set { _status = value; } }
        /// <summary>
        /// Field order here must match UnpackMainData exactly; the receiver reads the fields back
        /// by position.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackFloat(CurDeviation);
            bp.PackInt(CurIteration);
            bp.PackInt(CurInTol);
            bp.PackFloat(CurMaxDeviation);
            bp.PackBOOL(ValidLin);
            // The status text is packed against a fixed limit of MAX_STRING_LEN, so a change to
            // that constant changes the layout on both sides.
            bp.PackString(Status, MAX_STRING_LEN);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            CurDeviation = bu.UnpackFloat();
            CurIteration = bu.UnpackInt();
            CurInTol = bu.UnpackInt();
            CurMaxDeviation = bu.UnpackFloat();
            ValidLin = bu.UnpackBOOL();
            Status = bu.UnpackString(MAX_STRING_LEN);
        }
    }
}
