using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Read head separation of one axis encoder: the axis asked for and the separation the
    /// instrument reports, both unsigned 32-bit values.
    /// </summary>
    internal class TxnClrReadHeadSeparation : Txn, ITxnClrReadHeadSeparation
    {
        public TxnClrReadHeadSeparation()
        {
            ClrCode = ClrCode.ClrGetReadHeadSeparation;
        }

        public uint Axis { get; set; }

        public uint Separation { get; set; }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackUInt(Axis);
            bp.PackUInt(Separation);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Axis = bu.UnpackUInt();
            Separation = bu.UnpackUInt();
        }
    }
}
