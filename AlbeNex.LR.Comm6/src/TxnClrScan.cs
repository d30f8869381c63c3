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
    /// One scan line from (Range1, Az1, El1) to (Range2, Az2, El2) (ClrScan/ClrSimpleScan). The
    /// main block holds the end points, scan rate, point spacing (Freq),
    /// tracking and focus values, then the integer settings. The PVI inputs of a metrology scan
    /// travel as a fixed 24-byte auxiliary block.
    /// </summary>
    internal class TxnClrScan : Txn, ITxnClrScan
    {
        internal const int c_nAuxSize = 24;

        private readonly MeasureInputParmsPatternMetrology _pviParams = new MeasureInputParmsPatternMetrology();

        public TxnClrScan()
        {
            ClrCode = ClrCode.ClrScan;
            FirmwareVersion = new FirmwareVersion();
        }

        /// <summary>Scan line parsed under the firmware version the connection found.</summary>
        public TxnClrScan(FirmwareVersion firmwareVersion) : this()
        {
            FirmwareVersion = firmwareVersion;
        }

        public FirmwareVersion FirmwareVersion { get; private set; }

        public double Range1 { get; set; }
        public double Az1 { get; set; }
        public double El1 { get; set; }
        public double Range2 { get; set; }
        public double Az2 { get; set; }
        public double El2 { get; set; }

        /// <summary>Angular speed along the line (rad/s).</summary>
        public double ScanRate { get; set; }

        /// <summary>
        /// Points delivered per second: the instrument's 4000 points per second shared by the
        /// stacked samples, halved with Doppler (the same rate HostSim's scan paths use).
        /// </summary>
        public double DataRate
        {
            get { return 4000.0 / System.Math.Max(1, Stacking) / (Doppler ? 2.0 : 1.0); }
        }

        /// <summary>Point spacing of a metrology scan, or the noise floor of a reflection-noise-filtered scan.</summary>
        public double Freq { get; set; }

        public double TrackingValue { get; set; }
        public double FocusValue { get; set; }

        public ScanDataModel ScanType { get; set; }
        public TargetType TargetType { get; set; }
        public int Decimation { get; set; }
        public int Stacking { get; set; }
        public FilterType FilterType { get; set; }
        public int FilterValue { get; set; }
        public int Tracking { get; set; }
        public int Focus { get; set; }
        public bool Doppler { get; set; }
        public Compensation Compensation { get; set; }

        public MeasureInputParmsPatternMetrology PVIParams { get { return _pviParams; } }

        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(Range1);
            bp.PackDouble(Az1);
            bp.PackDouble(El1);
            bp.PackDouble(Range2);
            bp.PackDouble(Az2);
            bp.PackDouble(El2);
            bp.PackDouble(ScanRate);
            bp.PackDouble(Freq);
            bp.PackDouble(TrackingValue);
            bp.PackDouble(FocusValue);
            bp.PackEnum((int)ScanType);
            bp.PackEnum((int)TargetType);
            bp.PackInt(Decimation);
            bp.PackInt(Stacking);
            bp.PackEnum((int)FilterType);
            bp.PackInt(FilterValue);
            bp.PackInt(Tracking);
            bp.PackInt(Focus);
            bp.PackBOOL(Doppler);
            bp.PackEnum((int)Compensation);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Range1 = bu.UnpackDouble();
            Az1 = bu.UnpackDouble();
            El1 = bu.UnpackDouble();
            Range2 = bu.UnpackDouble();
            Az2 = bu.UnpackDouble();
            El2 = bu.UnpackDouble();
            ScanRate = bu.UnpackDouble();
            Freq = bu.UnpackDouble();
            TrackingValue = bu.UnpackDouble();
            FocusValue = bu.UnpackDouble();
            ScanType = (ScanDataModel)bu.UnpackEnum();
            TargetType = (TargetType)bu.UnpackEnum();
            Decimation = bu.UnpackInt();
            Stacking = bu.UnpackInt();
            FilterType = (FilterType)bu.UnpackEnum();
            FilterValue = bu.UnpackInt();
            Tracking = bu.UnpackInt();
            Focus = bu.UnpackInt();
            Doppler = bu.UnpackBOOL();
            Compensation = (Compensation)bu.UnpackEnum();
        }

        internal override int AuxDataSize { get { return c_nAuxSize; } }

        internal override void PackAuxData(IBytePacker bp)
        {
            bp.PackDouble(_pviParams.BoxDimension);
            bp.PackInt(_pviParams.Stacking);
            bp.PackInt(_pviParams.PointsPerSegment);
            bp.PackFloat(_pviParams.QualityThreshold);
            bp.PackZeros(4);
        }

        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            _pviParams.BoxDimension = bu.UnpackDouble();
            _pviParams.Stacking = bu.UnpackInt();
            _pviParams.PointsPerSegment = bu.UnpackInt();
            _pviParams.QualityThreshold = bu.UnpackFloat();
            bu.UnpackZeros(4);
        }
    }
}
