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
    /// Free disk space on the instrument's embedded computer, in percent.
    /// </summary>
    internal class TxnClrEmbeddedDiskSpace : Txn, ITxnClrEmbeddedDiskSpace
    {
        public TxnClrEmbeddedDiskSpace()
        {
            ClrCode = ClrCode.ClrEmbeddedDiskSpace;
        }

        public double PercentDiskSpaceRemaining { get; set; }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(PercentDiskSpaceRemaining);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            PercentDiskSpaceRemaining = bu.UnpackDouble();
        }
    }
}
