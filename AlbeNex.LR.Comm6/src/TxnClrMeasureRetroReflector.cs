using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary>
    /// Measure Spherical Retroreflector.
    /// </summary>
    internal class TxnClrMeasureRetroReflector :
        TxnClrMeasure,
        ITxnClrMeasureRetroReflector
    {
        double _Tolerance; //: Tolerance of measurement
        double _SearchRadius;//: NOT USED - old version compatibility - search for better connection, monochromatic version
        int _Stacking;//: how many measurements to be performed
        int _MaxIter; //: how many iterations to be perform
        bool _IsSpherical; //: spherical or cats eye retroreflector 

        /// <summary> 
        /// Constructor.. 
        /// </summary> 
        public TxnClrMeasureRetroReflector()
            : base(ClrCode.MEASURE_RETROREFLECTOR,
                TargetType.RETROREFLECTOR)
        {
        }


        /// <summary> 
        /// Tolerance of measurement.
        /// </summary> 
        public double Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }

        /// <summary> 
        /// NOT USED - old version of CLR compatibility - search for better connection, monochromatic version.  * 
        /// </summary> 
        public double SearchRadius
        {
            get { return _SearchRadius; }
            set { _SearchRadius = value; }
        }

        /// <summary> 
        /// How many measurements to be performed. 
        /// </summary> 
        public int Stacking
        {
            get { return _Stacking; }
            set { _Stacking = value; }
        }

        /// <summary> 
        /// How many iterations to be perform. 
        /// </summary> 
        public int MaxIter
        {
            get { return _MaxIter; }
            set { _MaxIter = value; }
        }


        /// <summary> 
        /// Spherical retroreflector when true, CatsEye when false. 
        /// </summary> 
        public bool IsSpherical
        {
            get { return _IsSpherical; }
            set { _IsSpherical = value; }
        }

        /// <summary>
        /// Main data is the base measure fields followed by two doubles and two ints, in this
        /// order; UnpackMainData must read them back in the same order or every later field shifts.
        /// </summary>
        internal override void PackMainData(IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackDouble(Tolerance);
            bp.PackDouble(SearchRadius);
            bp.PackInt(Stacking);
            bp.PackInt(MaxIter);
        }

        internal override void UnpackMainData(IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
            Tolerance = bu.UnpackDouble();
            SearchRadius = bu.UnpackDouble();
            Stacking = bu.UnpackInt();
            MaxIter = bu.UnpackInt();
        }

        /// <summary>
        /// Four bytes because IsSpherical travels as a BOOL in the auxiliary block, not as a
        /// one-byte bool in the main data.
        /// </summary>
        internal override int AuxDataSize
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Only IsSpherical goes in the auxiliary block; its size must agree with AuxDataSize.
        /// </summary>
        internal override void PackAuxData(IBytePacker bp)
        {
            bp.PackBOOL(IsSpherical);
        }

        /// <summary>
        /// nAuxSize is ignored; exactly one BOOL is always read.
        /// </summary>
        internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
        {
            IsSpherical = bu.UnpackBOOL();
        }
    }
}
