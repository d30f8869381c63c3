using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{

    /// <summary>
    /// The laser intensity command carries one int clamped to the range 0 to 100.
    /// </summary>
    internal class TxnLaserIntensity : Txn, ITxnLaserIntensity
    {
        // constants
        const int c_nBinarySize = 4;

        // members
        int _nIntensity = 100;      // 0-100

        /// <summary>
        /// This constructor lets the same body be sent under another command code. Intensity keeps
        /// its default of 100.
        /// </summary>
        public TxnLaserIntensity(ClrCode code)
        {
            ClrCode = code;
        }
        public TxnLaserIntensity(int nIntensity)
        {
            ClrCode = ClrCode.LaserIntensity;
            Intensity = nIntensity;
        }
        public int Intensity
        {
            get { return _nIntensity; }
            // Out-of-range values are clamped, not rejected. For example, 150 becomes 100 and -5
            // becomes 0.
            set { _nIntensity = Math.Max(0, Math.Min(100, value)); }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackInt(Intensity);
        }
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // Received values pass through the same clamp as local ones.
            Intensity = bu.UnpackInt();
        }
    }
}
