/*
 * Measurement record holding two range, azimuth and elevation triples plus radius, quality,
 * frequency, LO, target type, reference arm mix frequency, compensation and a time stamp, packed
 * and unpacked in one fixed order. Each constructor runs Init before it applies any ClrCode or
 * TargetType argument. TxnClrScanData reuses this class to lay out each scan point in a 128-byte
 * slot.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;


namespace AlbeNex.LR.Comm6
{
    class TxnClrMeasure : Txn, ITxnClrMeasure
    {
#pragma warning disable
        /// <summary>
        /// Byte offset of TargetType in the packed layout, assuming 8-byte doubles and 4-byte ints:
        /// nine doubles give 72 bytes, and LO's 4 bytes bring it to 76.
        /// </summary>
        public const int c_nOffsetTargetType = 76;
        public const int c_nMaxBinarySize = c_nBinaryDataSize;
        /// <summary>
        /// Continuing from offset 76, TargetType adds 4, RefArmMixFreq 8, Compensation 4 and
        /// TimeStamp 4, which gives 96 and fits within c_nMaxBinarySize.
        /// </summary>
        internal const int c_nBinarySize = 96;
#pragma warning restore

        private double _rRange1, _rAz1, _rEl1;
        private double _rRange2, _rAz2, _rEl2;
        private double _rRadius;
        private double _rQuality;
        private double _rFrequency;
        private int _nLO;
        private TargetType _tgtType;
        private double _rRefArmMixFreq;
        private Compensation _compensation;
        private float _fTimeStamp;

        public TxnClrMeasure() { Init(); }
        public TxnClrMeasure(ClrCode code) { Init(); this.ClrCode = code; }
        public TxnClrMeasure(ClrCode code, TargetType targType) { Init(); ClrCode = code; TargetType = targType; }
        /// <summary>
        /// Sets LO and TargetType to -1 as unset values and the other fields to zero; _fTimeStamp
        /// is not reset here.
        /// </summary>
        public virtual void Init()
        {
            _rRange1 = _rAz1 = _rEl1 = 0;
            _rRange2 = _rAz2 = _rEl2 = 0;
            _rRadius = 0;
            _rQuality = 0;
            _rFrequency = 0;
            _nLO = -1;
            _tgtType = (TargetType)(-1);
            _rRefArmMixFreq = 0;
            _compensation = 0;
        }

        #region ITxnClrMeasure Members

        /// <summary>
        /// These properties are virtual, and packing reads them rather than the fields, so an
        /// override changes what goes on the wire.
        /// </summary>
        public virtual double Range1 { get { return _rRange1; } set { _rRange1 = value; } }
        public virtual double Az1 { get { return _rAz1; } set { _rAz1 = value; } }
        public virtual double El1 { get { return _rEl1; } set { _rEl1 = value; } }
        public virtual double Range2 { get { return _rRange2; } set { _rRange2 = value; } }
        public virtual double Az2 { get { return _rAz2; } set { _rAz2 = value; } }
        public virtual double El2 { get { return _rEl2; } set { _rEl2 = value; } }
        public double Radius { get { return _rRadius; } set { _rRadius = value; } }
        public double Quality { get { return _rQuality; } set { _rQuality = value; } }
        public double Frequency { get { return _rFrequency; } set { _rFrequency = value; } }
        public Compensation Compensation { get { return _compensation; } set { _compensation = value; } }
        public int LO { get { return _nLO; } set { _nLO = value; } }
        public TargetType TargetType { get { return _tgtType; } set { _tgtType = value; } }
        public double RefArmMixFreq { get { return _rRefArmMixFreq; } set { _rRefArmMixFreq = value; } }
        public float TimeStamp { get { return _fTimeStamp; } set { _fTimeStamp = value; } }
        #endregion

        /// <summary>
        /// Keep this order in step with UnpackMainData and with the offsets above, because the
        /// receiver reads the fields by position.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            bp.PackDouble(Range1);
            bp.PackDouble(Az1);
            bp.PackDouble(El1);
            bp.PackDouble(Range2);
            bp.PackDouble(Az2);
            bp.PackDouble(El2);
            bp.PackDouble(Radius);
            bp.PackDouble(Quality);
            bp.PackDouble(Frequency);
            bp.PackInt(LO);
            bp.PackEnum((int)TargetType);
            bp.PackDouble(RefArmMixFreq);
            bp.PackEnum((int)Compensation);
            bp.PackFloat(TimeStamp);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            Range1 = bu.UnpackDouble();
            Az1 = bu.UnpackDouble();
            El1 = bu.UnpackDouble();
            Range2 = bu.UnpackDouble();
            Az2 = bu.UnpackDouble();
            El2 = bu.UnpackDouble();
            Radius = bu.UnpackDouble();
            Quality = bu.UnpackDouble();
            Frequency = bu.UnpackDouble();
            LO = bu.UnpackInt();
            TargetType = (TargetType)bu.UnpackEnum();
            RefArmMixFreq = bu.UnpackDouble();
            Compensation = (Compensation)bu.UnpackEnum();
            TimeStamp = bu.UnpackFloat();
        }
    }
}
