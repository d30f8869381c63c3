using System;

using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using Txns = AlbeNex.LR.Comm;

#if COMM5
namespace AlbeNex.LR.Comm5
#else
namespace AlbeNex.LR.Comm6
#endif
{
    // Comm6 has its own pattern-metrology and retro-reflector measures.
#if COMM5
    class TxnClrMeasurePatternMetrology : TxnClrMeasure, AlbeNex.LR.Comm.ITxnClrMeasurePatternMetrology
    {
        public TxnClrMeasurePatternMetrology()
        {
        }

        public TxnClrMeasurePatternMetrology(ClrCode code, TargetType targType)
            : base(code, targType)
        {
        }

        public int Stacking
        {
            get { return _Stacking; }
            set { _Stacking = value; }
        }

        public int PointsPerSegment
        {
            get { return _PointsPerSegment; }
            set { _PointsPerSegment = value; }
        }

        public double ShortSegmentLength
        {
            get { return _ShortSegmentLength; }
            set { _ShortSegmentLength = value; }
        }

        #region Protected methods
        /// <summary>
        /// Appends 4 + 4 + 8 bytes after the base, giving 112 bytes of main data.
        /// </summary>
        internal override void PackMainData(Core.IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackInt(Stacking);
            bp.PackInt(PointsPerSegment);
            bp.PackDouble(ShortSegmentLength);
        }

        internal override void UnpackMainData(Core.IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
			Stacking = bu.UnpackInt();
			PointsPerSegment = bu.UnpackInt();
            ShortSegmentLength = bu.UnpackDouble();
        }
        #endregion

        private int _Stacking;
		private int _PointsPerSegment;
		private double _ShortSegmentLength;
	}
#endif

	class TxnClrMeasureSpiral : TxnClrMeasure, AlbeNex.LR.Comm.ITxnClrMeasureSpiral
    {
        public TxnClrMeasureSpiral()
        {
        }

        public TxnClrMeasureSpiral(ClrCode code, TargetType targType)
            : base(code, targType)
        {
        }

        public int NumLines
        {
            get { return _NumLines; }
            set { _NumLines = value; }
        }

        public int TgtType
        {
            get { return _TgtType; }
            set { _TgtType = value; }
        }

        public int Stacking
        {
            get { return _Stacking; }
            set { _Stacking = value; }
        }

        public int NumPoints
        {
            get { return _NumPoints; }
            set { _NumPoints = value; }
        }

        public float LineSpacing
        {
            get { return _LineSpacing; }
            set { _LineSpacing = value; }
        }

        public float PointSpacing
        {
            get { return _PointSpacing; }
            set { _PointSpacing = value; }
        }

        public float RadialOffset
        {
            get { return _RadialOffset; }
            set { _RadialOffset = value; }
        }

        public float StartAngle
        {
            get { return _StartAngle; }
            set { _StartAngle = value; }
        }

        public float TermRadius
        {
            get { return _TermRadius; }
            set { _TermRadius = value; }
        }

        public bool IsScan
        {
            get { return _IsScan; }
            set { _IsScan = value; }
        }

        #region Protected methods
        /// <summary>
        /// Main data carries only the four ints; the float spacing values and the scan flag travel
        /// as auxiliary data.
        /// </summary>
        internal override void PackMainData(Core.IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackInt(NumLines);
			bp.PackInt(TgtType);
			bp.PackInt(Stacking);
			bp.PackInt(NumPoints);
        }

        internal override void UnpackMainData(Core.IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
            NumLines = bu.UnpackInt();
			TgtType = bu.UnpackInt();
			Stacking = bu.UnpackInt();
			NumPoints = bu.UnpackInt();
        }

		internal override int AuxDataSize
		{
			// Five floats and one BOOL, each four bytes: 6 * 4 = 24.
			get { return (6 * 4); }
		}

        internal override void PackAuxData(Core.IBytePacker bp)
        {
            bp.PackFloat(LineSpacing);
			bp.PackFloat(PointSpacing);
			bp.PackFloat(RadialOffset);
			bp.PackFloat(StartAngle);
			bp.PackFloat(TermRadius);
			// Packed with PackBOOL, counted as four bytes in AuxDataSize.
			bp.PackBOOL(IsScan);
        }
        
		/// <summary>
		/// The size argument is not used; the aux layout here is fixed.
		/// </summary>
		internal override void UnpackAuxData(Core.IByteUnpacker bu, int nAuxSize)
        {
			LineSpacing = bu.UnpackFloat();
			PointSpacing = bu.UnpackFloat();
			RadialOffset = bu.UnpackFloat();
			StartAngle = bu.UnpackFloat();
			TermRadius = bu.UnpackFloat();
			IsScan = bu.UnpackBOOL();
        }
        #endregion

        private int _NumLines;
        private int _TgtType;
        private int _Stacking;
        private int _NumPoints;
		private float _LineSpacing;
		private float _PointSpacing;
		private float _RadialOffset;
		private float _StartAngle;
		private float _TermRadius;
		private bool _IsScan;
	}

#if COMM5
	class TxnClrMeasureRetroReflector : TxnClrMeasure,AlbeNex.LR.Comm.ITxnClrMeasureRetroReflector
    {
        /// <summary>
        /// This constructor fixes the measure code and target type, so Clone, which uses it, always
        /// gives a clone with these two values.
        /// </summary>
        public TxnClrMeasureRetroReflector()
			: base(ClrCode.ControlMeasureRRF,TargetType.GEOSSA)
        {
        }

        public double Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }

        public double SearchRadius
        {
            get { return _SearchRadius; }
            set { _SearchRadius = value; }
        }

        public int Stacking
        {
            get { return _Stacking; }
            set { _Stacking = value; }
        }

        public int MaxIter
        {
            get { return _MaxIter; }
            set { _MaxIter = value; }
        }

        public bool IsSpherical
        {
            get { return _IsSpherical; }
            set { _IsSpherical = value; }
        }

        #region Protected methods
        /// <summary>
        /// Main data is 96 + 8 + 8 + 4 + 4 = 120 bytes, the same layout as the user target measure.
        /// </summary>
        internal override void PackMainData(Core.IBytePacker bp)
        {
            base.PackMainData(bp);
			bp.PackDouble(Tolerance);
			bp.PackDouble(SearchRadius);
			bp.PackInt(Stacking);
			bp.PackInt(MaxIter);
        }

        internal override void UnpackMainData(Core.IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
			Tolerance = bu.UnpackDouble();
			SearchRadius = bu.UnpackDouble();
			Stacking = bu.UnpackInt();
			MaxIter = bu.UnpackInt();
        }

		internal override int AuxDataSize
		{
			// A single BOOL, packed as four bytes.
			get { return 4; }
		}

		internal override void PackAuxData(Core.IBytePacker bp)
        {
            bp.PackBOOL(IsSpherical);
        }

 		internal override void UnpackAuxData(Core.IByteUnpacker bu, int nAuxSize)
        {
            IsSpherical = bu.UnpackBOOL();
        }
        #endregion

        private double _Tolerance;
        private double _SearchRadius;
        private int _Stacking;
        private int _MaxIter;
		private bool _IsSpherical;
    }
#endif

	class TxnClrMeasureTape : TxnClrMeasure, AlbeNex.LR.Comm.ITxnClrMeasureTape
    {
        public TxnClrMeasureTape()
        {
        }

        public TxnClrMeasureTape(ClrCode code, TargetType targType)
            : base(code, targType)
        {
        }

        public float Tolerance
        {
            get { return _Tolerance; }
            set { _Tolerance = value; }
        }

        public int Stacking
        {
            get { return _Stacking; }
            set { _Stacking = value; }
        }

        public float TapeWidth
        {
            get { return _TapeWidth; }
            set { _TapeWidth = value; }
        }

        public float TapeThickness
        {
            get { return _TapeThickness; }
            set { _TapeThickness = value; }
        }

        public float MaxSpacing
        {
            get { return _MaxSpacing; }
            set { _MaxSpacing = value; }
        }

        public float MinSpacing
        {
            get { return _MinSpacing; }
            set { _MinSpacing = value; }
        }

        public float MaxChordHeight
        {
            get { return _MaxChordHeight; }
            set { _MaxChordHeight = value; }
        }

        public int NumBsplinePoint
        {
            get { return _NumBsplinePoint; }
            set { _NumBsplinePoint = value; }
        }

		public AzElRange Start
        {
            get { return _Start; }
            set { _Start = value; }
        }

		public AzElRange End
        {
            get { return _End; }
            set { _End = value; }
        }

        #region Protected methods
        /// <summary>
        /// Appends 4 * 8 = 32 bytes, giving 128 bytes, the full capacity of the packer used by
        /// Clone.
        /// </summary>
        internal override void PackMainData(Core.IBytePacker bp)
        {
            base.PackMainData(bp);
            bp.PackFloat(Tolerance);
			bp.PackInt(Stacking);
			bp.PackFloat(TapeWidth);
			bp.PackFloat(TapeThickness);
			bp.PackFloat(MaxSpacing);
			bp.PackFloat(MinSpacing);
			bp.PackFloat(MaxChordHeight);
			bp.PackInt(NumBsplinePoint);
        }

        internal override void UnpackMainData(Core.IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
			Tolerance = bu.UnpackFloat();
			Stacking = bu.UnpackInt();
			TapeWidth = bu.UnpackFloat();
			TapeThickness = bu.UnpackFloat();
			MaxSpacing = bu.UnpackFloat();
			MinSpacing = bu.UnpackFloat();
			MaxChordHeight = bu.UnpackFloat();
			NumBsplinePoint = bu.UnpackInt();
        }

		internal override int AuxDataSize
		{
			// Range, Az and El of the start and end targets, six doubles: 6 * 8 = 48.
			get { return (6 * 8); }
		}
		/// <summary>
		/// Packs the Aux data (targets for building the Tape)
		/// Pack Range, Az, and El of the start and end targets
		/// </summary>
		/// <param name="bp"></param>
		internal override void PackAuxData(Core.IBytePacker bp)
        {
			// A missing start or end target is sent as zeros, so after a round trip it comes back
			// as a target at zero rather than null.
			double r1 = (Start != null) ? Start.Range : 0.0;
			double a1 = (Start != null) ? Start.Az : 0.0;
			double e1 = (Start != null) ? Start.El : 0.0;
			double r2 = (End != null) ? End.Range : 0.0;
			double a2 = (End != null) ? End.Az : 0.0;
			double e2 = (End != null) ? End.El : 0.0;
            bp.PackDouble(r1);
            bp.PackDouble(a1);
            bp.PackDouble(e1);
            bp.PackDouble(r2);
            bp.PackDouble(a2);
            bp.PackDouble(e2);
        }

        internal override void UnpackAuxData(Core.IByteUnpacker bu, int nAuxSize)
        {
			// Both targets are always created here, even when the packed values were all zero.
			Start = new AzElRange();
			End = new AzElRange();

			Start.Range = bu.UnpackDouble();
			Start.Az = bu.UnpackDouble();
			Start.El = bu.UnpackDouble();
			End.Range = bu.UnpackDouble();
			End.Az = bu.UnpackDouble();
			End.El = bu.UnpackDouble();
		}
        #endregion

        private float _Tolerance;
        private int _Stacking;
        private float _TapeWidth;
        private float _TapeThickness;
        private float _MaxSpacing; 
        private float _MinSpacing; 
        private float _MaxChordHeight;
        private int _NumBsplinePoint;
		private AzElRange _Start;
		private AzElRange _End;
    }

    class TxnClrMeasureUserPatternMetrology : TxnClrMeasure, AlbeNex.LR.Comm.ITxnClrMeasureUserPatternMetrology
    {
        public TxnClrMeasureUserPatternMetrology()
        {
        }

        public TxnClrMeasureUserPatternMetrology(ClrCode code, TargetType targType)
            : base(code, targType)
        {
        }

        public int Stacking
        {
            get { return _Stacking; }
            set { _Stacking = value; }
        }

        public int PointsPerSegment
        {
            get { return _PointsPerSegment; }
            set { _PointsPerSegment = value; }
        }

        public double ShortSegmentLength
        {
            get { return _ShortSegmentLength; }
            set { _ShortSegmentLength = value; }
        }

		public AzElRange[] Points
        {
            get { return _Points; }
            set { _Points = value; }
        }

        #region Protected methods
        internal override void PackMainData(Core.IBytePacker bp)
        {
            base.PackMainData(bp);
			bp.PackInt(Stacking);
			bp.PackInt(PointsPerSegment);
			bp.PackDouble(ShortSegmentLength);
        }

        internal override void UnpackMainData(Core.IByteUnpacker bu)
        {
            base.UnpackMainData(bu);
			Stacking = bu.UnpackInt();
			PointsPerSegment = bu.UnpackInt();
			ShortSegmentLength = bu.UnpackDouble();
		}

		internal override int AuxDataSize
		{
			get
			{
				// No points means no aux data, so Clone and IsDataEqual skip the aux step
				// altogether.
				if (Points == null)
					return 0;
				else
					return ((Points.Length * 8) + (Points.Length * 8) + (Points.Length * 8));
			}
		}

		/// <summary>
		/// Packs the Aux data (targets for building the NUC Array)
		/// Pack Range, Az, and El into individual double arrays
		/// </summary>
		/// <param name="bp"></param>
		internal override void PackAuxData(Core.IBytePacker bp)
		{
			// Data is laid out as three blocks, every Range, then every Az, then every El, and not
			// point by point; UnpackAuxData reads it back the same way.
			if (Points != null)
			{
				for (int i = 0; i < Points.Length; i++)
				{
					bp.PackDouble(Points[i].Range);
				}
				for (int i = 0; i < Points.Length; i++)
				{
					bp.PackDouble(Points[i].Az);
				}
				for (int i = 0; i < Points.Length; i++)
				{
					bp.PackDouble(Points[i].El);
				}
			}
		}

		internal override void UnpackAuxData(Core.IByteUnpacker bu, int nAuxSize)
		{
			// The point count comes from the size, 24 bytes per point: 120 / 24 = 5. Any remainder
			// bytes are ignored.
			int nPoints = nAuxSize / (8 + 8 + 8);
			if (nPoints > 0)
			{
				Points = new AzElRange[nPoints];
				for (int i = 0; i < nPoints; i++)
				{
					Points[i] = new AzElRange();
				}

				for (int i = 0; i < nPoints; i++)
				{
					Points[i].Range = bu.UnpackDouble();
				}
				for (int i = 0; i < nPoints; i++)
				{
					Points[i].Az = bu.UnpackDouble();
				}
				for (int i = 0; i < nPoints; i++)
				{
					Points[i].El = bu.UnpackDouble();
				}
			}
			else
			{
				// A zero size gives null points, matching AuxDataSize returning 0 for null.
				Points = null;
			}
		}

		#endregion

		private int _Stacking;
		private int _PointsPerSegment;
		private double _ShortSegmentLength;
		private AzElRange[] _Points;

	}



}
