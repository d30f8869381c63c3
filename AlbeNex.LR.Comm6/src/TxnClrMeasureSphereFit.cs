using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Sphere fit measurement: a scan path over the sphere plus the quality below which points are
    /// not used for the fit. The fitted centre comes back in Range1/Az1/El1 and the radius in Radius.
    /// </summary>
    internal class TxnClrMeasureSphereFit : TxnClrMeasureScanPath, ITxnClrMeasureSphereFit
    {
        public TxnClrMeasureSphereFit() : base(TargetType.SphereFit)
        {
        }

        public double QualityThreshold { get; set; }

        internal override void PackMainData(IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackDouble(QualityThreshold);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
            QualityThreshold = bu.UnpackDouble();
        }
    }
}
