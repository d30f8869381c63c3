using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using System.Windows;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    /// <summary>
    /// Message carrying the camera zoom as one double. The code set in the constructor tags it as a
    /// zoom message, so the receiver decodes its body as one double.
    /// </summary>
    class TxnClrCameraZoom : Txn, ITxnClrCameraZoom
    {
        double _rCameraZoom;
        
        /// <summary>
        /// Eight bytes, the size of the one double that PackMainData writes and UnpackMainData
        /// reads.
        /// </summary>
        private const int c_nBinarySize = 8;

        public TxnClrCameraZoom()
        {
            ClrCode = ClrCode.CameraZoomV6Point6;
        }

        public double CameraZoom
        {
            get
            {
                return _rCameraZoom;
            }
            set
            {
                _rCameraZoom = value;
            }
        }

        // PackMainData packs the camera zoom into the packet via bp.
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(CameraZoom);
        }

        // UnpackMainData unpacks the camera zoom out of the packet via bu.
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // Must read exactly what PackMainData wrote; adding fields means changing both methods
            // in step.
            CameraZoom = bu.UnpackDouble();
        }
    }
}
