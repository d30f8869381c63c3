using System;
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
    /// Readings of the external environment probes 0 to 7. A probe that is not fitted reads NaN.
    /// </summary>
    internal class TxnClrExtProbes : Txn, ITxnClrExtProbes
    {
        internal const int c_nProbeCount = 8;

        private readonly double[] _values = new double[c_nProbeCount];

        public TxnClrExtProbes()
        {
            ClrCode = ClrCode.ClrGetExternalProbes;
            for (int i = 0; i < c_nProbeCount; i++)
                _values[i] = double.NaN;
        }

        /// <summary>Value of probe nWhich; NaN for a probe outside 0..7.</summary>
        public double ExtProbeValue(int nWhich)
        {
            if (nWhich < 0 || nWhich >= c_nProbeCount)
                return double.NaN;
            return _values[nWhich];
        }

        internal override void PackMainData(IBytePacker bp)
        {
            foreach (double r in _values)
                bp.PackDouble(r);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            for (int i = 0; i < c_nProbeCount; i++)
                _values[i] = bu.UnpackDouble();
        }
    }
}
