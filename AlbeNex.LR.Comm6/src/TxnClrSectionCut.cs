using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
 
 
    /// <summary>
    /// Section-cut command: four azimuth/elevation/range triples followed by scan limits and
    /// quality settings, sent as one fixed main block.
    /// </summary>
    internal class TxnClrSectionCut : Txn, ITxnClrSectionCut
    {
        // members
        private const int c_nBinarySize = 128;

        /// <summary>
        /// The four triples start as empty objects, so packing a fresh command writes real fields
        /// rather than the null fallback zeros.
        /// </summary>
        AzElRange _aerPlaneNormal = new AzElRange();
        AzElRange _aerPlanePoint = new AzElRange();
        AzElRange _aerScanStart = new AzElRange();
        AzElRange _aerScanEnd = new AzElRange();
        double _dQualityThreshold;
        float _fSpare1;
        Compensation _compensation;
        float _fMoveIncrementDist;
        float _fChordHeightLimit;
        float _fMaxContigLowQual;
        int _nMaxPointsToMeasure;

        // constructor
        public TxnClrSectionCut()
        {
            ClrCode = ClrCode.SectionCut;
        }
        // properties
        public AzElRange PlaneNormal
        {
            get { return _aerPlaneNormal; }
            set { _aerPlaneNormal = value; }
        }
        public AzElRange PlanePoint
        {
            get { return _aerPlanePoint; }
            set { _aerPlanePoint = value; }
        }
        public AzElRange ScanStart
        {
            get { return _aerScanStart; }
            set { _aerScanStart = value; }
        }
        public AzElRange ScanEnd
        {
            get { return _aerScanEnd; }
            set { _aerScanEnd = value; }
        }
        public double QualityThreshold
        {
            get { return _dQualityThreshold; }
            set { _dQualityThreshold = value; }
        }
        public float Spare1
        {
            get { return _fSpare1; }
            set { _fSpare1 = value; }
        }
        public Compensation Compensation
        {
            get { return _compensation; }
            set { _compensation = value; }
        }
        public float MoveIncrementDist
        {
            get { return _fMoveIncrementDist; }
            set { _fMoveIncrementDist = value; }
        }
        public float ChordHeightLimit
        {
            get { return _fChordHeightLimit; }
            set { _fChordHeightLimit = value; }
        }
        public float MaxContigLowQual
        {
            get { return _fMaxContigLowQual; }
            set { _fMaxContigLowQual = value; }
        }
        public int MaxPointsToMeasure
        {
            get { return _nMaxPointsToMeasure; }
            set { _nMaxPointsToMeasure = value; }
        }
        /// <summary> Validate attributes </summary>
        /// <returns> Returns whether attributes are valid or not</returns>
        public bool Validate
        {
            // Returns false at the first failing field. Ranges and the scalar settings must be
            // non-negative and not NaN, while Az and El may be negative.
            get
            {
                // Validate attributes
                double dMaxDouble = Double.MaxValue;
                float fMaxFloat = float.MaxValue;
                int nMaxInt = int.MaxValue;

                // A null triple fails here before any of its fields are read, so the checks below
                // never dereference null.
                if (PlaneNormal == null) return false;
                if ((PlaneNormal.Range < 0) || (PlaneNormal.Range >= dMaxDouble) || Double.IsNaN(PlaneNormal.Range)) return false;
                // Nothing is below Double.MinValue, so this side never rejects; the MaxValue bound
                // still rejects positive infinity.
                if ((PlaneNormal.Az < Double.MinValue) || (PlaneNormal.Az >= dMaxDouble) || Double.IsNaN(PlaneNormal.Az)) return false;
                if ((PlaneNormal.El < Double.MinValue) || (PlaneNormal.El >= dMaxDouble) || Double.IsNaN(PlaneNormal.El)) return false;

                if (PlanePoint == null) return false;
                if ((PlanePoint.Range < 0) || (PlanePoint.Range >= dMaxDouble) || Double.IsNaN(PlanePoint.Range)) return false;
                if ((PlanePoint.Az < Double.MinValue) || (PlanePoint.Az >= dMaxDouble) || Double.IsNaN(PlanePoint.Az)) return false;
                if ((PlanePoint.El < Double.MinValue) || (PlanePoint.El >= dMaxDouble) || Double.IsNaN(PlanePoint.El)) return false;

                if (ScanStart == null) return false;
                if ((ScanStart.Range < 0) || (ScanStart.Range >= dMaxDouble) || Double.IsNaN(ScanStart.Range)) return false;
                if ((ScanStart.Az < Double.MinValue) || (ScanStart.Az >= dMaxDouble) || Double.IsNaN(ScanStart.Az)) return false;
                if ((ScanStart.El < Double.MinValue) || (ScanStart.El >= dMaxDouble) || Double.IsNaN(ScanStart.El)) return false;

                if (ScanEnd == null) return false;
                if ((ScanEnd.Range < 0) || (ScanEnd.Range >= dMaxDouble) || Double.IsNaN(ScanEnd.Range)) return false;
                if ((ScanEnd.Az < Double.MinValue) || (ScanEnd.Az >= dMaxDouble) || Double.IsNaN(ScanEnd.Az)) return false;
                if ((ScanEnd.El < Double.MinValue) || (ScanEnd.El >= dMaxDouble) || Double.IsNaN(ScanEnd.El)) return false;

                // Uses > rather than >= against MaxValue, so positive infinity passes here, unlike
                // the triple checks above.
                if ((QualityThreshold < 0) || (QualityThreshold > dMaxDouble) || Double.IsNaN(QualityThreshold)) return false;
                if ((MoveIncrementDist < 0) || (MoveIncrementDist > fMaxFloat) || Single.IsNaN(MoveIncrementDist)) return false;
                if ((ChordHeightLimit < 0) || (ChordHeightLimit > fMaxFloat) || Single.IsNaN(ChordHeightLimit)) return false;
                if ((MaxContigLowQual < 0) || (MaxContigLowQual > fMaxFloat) || Single.IsNaN(MaxContigLowQual)) return false;
                // An int can never exceed int.MaxValue, so only negative counts are rejected.
                if ((MaxPointsToMeasure < 0) || (MaxPointsToMeasure > nMaxInt)) return false;

                return true;
            }
        }
        // IByteConverter methods
        internal override void PackMainData(IBytePacker bp)
        {
            // Each triple goes out as Az, El, Range, and UnpackMainData must read it back in the
            // same order. A null triple is sent as three zeros rather than failing.
            bp.PackDouble((PlaneNormal != null) ? PlaneNormal.Az : 0.0);
            bp.PackDouble((PlaneNormal != null) ? PlaneNormal.El : 0.0);
            bp.PackDouble((PlaneNormal != null) ? PlaneNormal.Range : 0.0);

            bp.PackDouble((PlanePoint != null) ? PlanePoint.Az : 0.0);
            bp.PackDouble((PlanePoint != null) ? PlanePoint.El : 0.0);
            bp.PackDouble((PlanePoint != null) ? PlanePoint.Range : 0.0);

            bp.PackDouble((ScanStart != null) ? ScanStart.Az : 0.0);
            bp.PackDouble((ScanStart != null) ? ScanStart.El : 0.0);
            bp.PackDouble((ScanStart != null) ? ScanStart.Range : 0.0);

            bp.PackDouble((ScanEnd != null) ? ScanEnd.Az : 0.0);
            bp.PackDouble((ScanEnd != null) ? ScanEnd.El : 0.0);
            bp.PackDouble((ScanEnd != null) ? ScanEnd.Range : 0.0);

            bp.PackDouble(QualityThreshold);
            // Spare1 keeps its slot in the layout so the fields after it stay aligned, and it is
            // sent as whatever value it holds.
            bp.PackFloat(Spare1);
            bp.PackEnum((int)Compensation);
            bp.PackFloat(MoveIncrementDist);
            bp.PackFloat(ChordHeightLimit);
            bp.PackFloat(MaxContigLowQual);
            bp.PackInt(MaxPointsToMeasure);

        }
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // Fresh objects are created on every unpack, so references handed out before the
            // unpack are not changed by it.
            PlaneNormal = new AzElRange();
            PlanePoint = new AzElRange();
            ScanStart = new AzElRange();
            ScanEnd = new AzElRange();

            // The read order must match PackMainData field for field; any shift misreads every
            // value after it.
            PlaneNormal.Az = bu.UnpackDouble();
            PlaneNormal.El = bu.UnpackDouble();
            PlaneNormal.Range = bu.UnpackDouble();
            PlanePoint.Az = bu.UnpackDouble();
            PlanePoint.El = bu.UnpackDouble();
            PlanePoint.Range = bu.UnpackDouble();
            ScanStart.Az = bu.UnpackDouble();
            ScanStart.El = bu.UnpackDouble();
            ScanStart.Range = bu.UnpackDouble();
            ScanEnd.Az = bu.UnpackDouble();
            ScanEnd.El = bu.UnpackDouble();
            ScanEnd.Range = bu.UnpackDouble();
            QualityThreshold = bu.UnpackDouble();
            Spare1 = bu.UnpackFloat();
            Compensation = (Compensation)bu.UnpackEnum();
            MoveIncrementDist = bu.UnpackFloat();
            ChordHeightLimit = bu.UnpackFloat();
            MaxContigLowQual = bu.UnpackFloat();
            MaxPointsToMeasure = bu.UnpackInt();
        }
    }
}
