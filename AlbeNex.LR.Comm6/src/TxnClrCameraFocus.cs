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
    /// Message carrying the camera focus as one double, tagged by its constructor with the focus
    /// code.
    /// </summary>
    class TxnClrCameraFocus : Txn, ITxnClrCameraFocus
    {
        double _rCameraFocus;
        
        /// <summary>
        /// Eight bytes: the body is only the double CameraFocus.
        /// </summary>
        private const int c_nBinarySize = 8;

        public TxnClrCameraFocus()
        {
            ClrCode = ClrCode.CameraFocusV6Point6;
        }

        public double CameraFocus
        {
            get
            {
                return _rCameraFocus;
            }
            set
            {
                _rCameraFocus = value;
            }
        }

        // PackMainData packs the camera focus into the packet via bp.
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(CameraFocus);
        }

        // UnpackMainData unpacks the camera focus out of the packet via bu.
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // Reads the one double in the same position PackMainData writes it; keep both methods
            // matched.
            CameraFocus = bu.UnpackDouble();
        }
    }
}
