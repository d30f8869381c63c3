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
    /// Multiplies the camera zoom by a factor (ClrCameraSetZoomFactor).
    /// </summary>
    internal class TxnClrCameraZoomFactor : Txn, ITxnClrCameraZoomFactor
    {
        public TxnClrCameraZoomFactor()
        {
            ClrCode = ClrCode.ClrCameraSetZoomFactor;
        }

        public TxnClrCameraZoomFactor(double factor) : this()
        {
            CameraZoomFactor = factor;
        }

        public double CameraZoomFactor { get; set; }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(CameraZoomFactor);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            CameraZoomFactor = bu.UnpackDouble();
        }
    }
}
