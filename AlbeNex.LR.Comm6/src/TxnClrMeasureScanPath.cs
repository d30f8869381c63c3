using System.Collections.Generic;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Measurement along a path of az/el/range points, each with the velocity to travel to it.
    /// The measurement block keeps the TxnClrMeasure layout (so the target type sits where
    /// TransactionParser peeks for it), then Doppler and stacking; the points travel in the
    /// auxiliary block as az, el, range, velocity per point.
    /// </summary>
    internal class TxnClrMeasureScanPath : TxnClrMeasure, ITxnClrMeasureScanPath
    {
        private readonly List<AzElRange> _points = new List<AzElRange>();
        private readonly List<double> _velocities = new List<double>();

        public TxnClrMeasureScanPath() : this(TargetType.ScanPath)
        {
        }

        protected TxnClrMeasureScanPath(TargetType targetType) : base(ClrCode.ClrMeasureSimple, targetType)
        {
        }

        public bool Doppler { get; set; }

        public int Stacking { get; set; }

        public int NumberOfPoints { get { return _points.Count; } }

        public void ClearPoints()
        {
            _points.Clear();
            _velocities.Clear();
        }

        public void AppendPoint(AzElRange aer, double velocity)
        {
            _points.Add(new AzElRange(aer));
            _velocities.Add(velocity);
        }

        public void InsertPoint(int index, AzElRange aer, double velocity)
        {
            _points.Insert(index, new AzElRange(aer));
            _velocities.Insert(index, velocity);
        }

        public void RemovePoint(int index)
        {
            _points.RemoveAt(index);
            _velocities.RemoveAt(index);
        }

        public void SetPoints(AzElRange[] points, double[] velocities)
        {
            ClearPoints();
            for (int i = 0; i < points.Length; i++)
                AppendPoint(points[i], velocities[i]);
        }

        public void SetPoint(int index, AzElRange aer, double velocity)
        {
            _points[index] = new AzElRange(aer);
            _velocities[index] = velocity;
        }

        public AzElRange GetPointAt(int index)
        {
            return new AzElRange(_points[index]);
        }

        public double GetVelocityAt(int index)
        {
            return _velocities[index];
        }

        internal override void PackMainData(IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackBOOL(Doppler);
            bp.PackInt(Stacking);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
            Doppler = bu.UnpackBOOL();
            Stacking = bu.UnpackInt();
        }

        internal override int AuxDataSize { get { return _points.Count * 4 * sizeof(double); } }

        internal override void PackAuxData(IBytePacker bp)
        {
            for (int i = 0; i < _points.Count; i++)
            {
                bp.PackDouble(_points[i].Az);
                bp.PackDouble(_points[i].El);
                bp.PackDouble(_points[i].Range);
                bp.PackDouble(_velocities[i]);
            }
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            ClearPoints();
            int n = nAuxSize / (4 * sizeof(double));
            for (int i = 0; i < n; i++)
            {
                double az = bu.UnpackDouble();
                double el = bu.UnpackDouble();
                double range = bu.UnpackDouble();
                _points.Add(new AzElRange(az, el, range));
                _velocities.Add(bu.UnpackDouble());
            }
        }
    }
}
