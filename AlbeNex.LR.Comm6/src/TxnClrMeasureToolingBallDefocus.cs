using System.Collections.Generic;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Tooling ball measured with a defocused beam: the range offset to defocus by and the number
    /// of samples asked for go in the main block after the TxnClrMeasure layout; the samples come
    /// back in the auxiliary block as range, az, el, quality each.
    /// </summary>
    internal class TxnClrMeasureToolingBallDefocus : TxnClrMeasure, ITxnClrMeasureToolingBallDefocus
    {
        private readonly List<AzElRangeQuality> _data = new List<AzElRangeQuality>();

        public TxnClrMeasureToolingBallDefocus() : base(ClrCode.ClrMeasureSimple, TargetType.ToolingBallDefocus)
        {
        }

        public double RangeOffset { get; set; }

        public uint SampleSize { get; set; }

        public List<AzElRangeQuality> Data { get { return _data; } }

        internal override void PackMainData(IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackDouble(RangeOffset);
            bp.PackUInt(SampleSize);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
            RangeOffset = bu.UnpackDouble();
            SampleSize = bu.UnpackUInt();
        }

        internal override int AuxDataSize { get { return _data.Count * 4 * sizeof(double); } }

        internal override void PackAuxData(IBytePacker bp)
        {
            foreach (AzElRangeQuality aerq in _data)
            {
                bp.PackDouble(aerq.Range);
                bp.PackDouble(aerq.Az);
                bp.PackDouble(aerq.El);
                bp.PackDouble(aerq.Quality);
            }
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            _data.Clear();
            int n = nAuxSize / (4 * sizeof(double));
            for (int i = 0; i < n; i++)
            {
                double range = bu.UnpackDouble();
                double az = bu.UnpackDouble();
                double el = bu.UnpackDouble();
                _data.Add(new AzElRangeQuality(range, az, el, bu.UnpackDouble()));
            }
        }
    }
}
