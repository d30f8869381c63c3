using System;
using System.Collections.Generic;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// A block of Doppler acceleration stream samples. The main block holds the sample count and
    /// the flags of the streams present; the auxiliary block holds Count doubles for each flagged
    /// stream, streams in ascending flag order.
    /// </summary>
    internal class TxnClrDopplerAccelerationStreamData : Txn, ITxnClrDopplerAccelerationStreamData
    {
        private readonly Dictionary<DopplerAccelerationStreamFlags, List<double>> _streams =
            new Dictionary<DopplerAccelerationStreamFlags, List<double>>();

        public TxnClrDopplerAccelerationStreamData()
        {
            ClrCode = ClrCode.ClrDopplerAccelerationStreamData;
        }

        public int Count { get; set; }

        public DopplerAccelerationStreamFlags StreamFlags { get; set; }

        public Dictionary<DopplerAccelerationStreamFlags, List<double>> Streams { get { return _streams; } }

        private IEnumerable<DopplerAccelerationStreamFlags> FlaggedStreams()
        {
            foreach (DopplerAccelerationStreamFlags flag in Enum.GetValues(typeof(DopplerAccelerationStreamFlags)))
            {
                if ((StreamFlags & flag) == flag)
                    yield return flag;
            }
        }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackInt(Count);
            bp.PackEnum((int)StreamFlags);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Count = bu.UnpackInt();
            StreamFlags = (DopplerAccelerationStreamFlags)bu.UnpackEnum();
        }

        internal override int AuxDataSize
        {
            get
            {
                int n = 0;
                foreach (var flag in FlaggedStreams())
                    n++;
                return n * Count * sizeof(double);
            }
        }

        internal override void PackAuxData(IBytePacker bp)
        {
            foreach (var flag in FlaggedStreams())
            {
                List<double> values;
                _streams.TryGetValue(flag, out values);
                // A stream that is flagged but shorter than Count is padded with NaN.
                for (int i = 0; i < Count; i++)
                    bp.PackDouble(values != null && i < values.Count ? values[i] : double.NaN);
            }
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            _streams.Clear();
            foreach (var flag in FlaggedStreams())
            {
                var values = new List<double>(Count);
                for (int i = 0; i < Count; i++)
                    values.Add(bu.UnpackDouble());
                _streams[flag] = values;
            }
        }
    }
}
