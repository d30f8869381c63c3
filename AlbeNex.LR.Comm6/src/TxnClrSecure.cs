using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Opaque secured payload; the bytes travel unchanged as the auxiliary block.
    /// </summary>
    internal class TxnClrSecure : Txn, ITxnClrSecure
    {
        private byte[] _payload = new byte[0];

        public TxnClrSecure()
        {
            ClrCode = ClrCode.ClrSecure;
        }

        public byte[] Payload
        {
            get { return _payload; }
            set { _payload = value ?? new byte[0]; }
        }

        internal override void PackMainData(IBytePacker bp) { }

        internal override void UnpackMainData(IByteUnpacker bu) { }

        internal override int AuxDataSize { get { return _payload.Length; } }

        internal override void PackAuxData(IBytePacker bp)
        {
            bp.PackBytes(_payload);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            _payload = bu.UnpackBytes(nAuxSize);
        }
    }
}
