using System;
using AlbeNex.LR.Core;
using Txns = AlbeNex.LR.Comm;
using Core = AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm5
{
	/*
	"NPM Binary Ethernet Interface DN 00279-001 REV D"

		Binary Data:
			Offset	Size	Recv'd Data	# of Pages	NPM Description:
			20	8	Range - Range	2	Range
			28	8	Azimuth - Azimuth 1	4	Az1
			36	8	Elevation - Elevation 1	6	El1
			44	8	Range2 - Range 2	10	Range2 (0.0 if none)
			52	8	Azimuth2 - Azimuth 2	12	Az2 (0.0 if none)
			60	8	Elevation2 - Elevation 2	14	El2 (0.0 if none)
			68	8	Radius - Radius (Hard Point)	8	Fitted Radius
			76	8	Quality - Quality 1	0	Quality
			84	8	Frequency - Frequency	18	Fringe Frequency
			92	4	LO - Lock Out Mask	38	Lock Out Mask
			96	4	TargetType - Target Type	16	TargetType
			100	8	RefArmMixFreq - Reference Arm Mix Frequency	20	Ref Arm Mix Frequency
			108	4	Compensation - CompensationType	1	CompensationType
	*/

	// Subclasses - TxnClrMeasureUser
	//				TxnClrMeasureRetroReflector
	//				TxnClrMeasureSpiral
	//				TxnClrMeasureUserPatternMetrology
	//				TxnClrMeasurePatternMetrology
	//				TxnClrMeasureTape

	/// <summary>
	/// Clr measure transaction on Npm 
	/// </summary>
	class TxnClrMeasure : Txn, Txns.ITxnClrMeasure
	{
		/// <summary>
		/// Offset of the target type counted from the start of this main data: nine doubles and the
		/// lock out int, 9 * 8 + 4 = 76.
		/// </summary>
		public const int c_nOffsetTargetType = 76;
		public const int c_nMaxBinarySize = 128;

        #region Construction
		public TxnClrMeasure()
		{
			Init();
		}

		public TxnClrMeasure(ClrCode code)
		{
			Init();
			this.ClrCode = code;
		}
	
		public TxnClrMeasure(ClrCode code, TargetType targType )
		{
			// member variable initialization
			Init();
	
			this.ClrCode = code;
			this.TargetType = targType;
		}
	
		/// <summary>
		/// Virtual so subclasses can reset their own fields too; it is called from every base
		/// constructor, so an override runs before the subclass constructor body.
		/// </summary>
		public virtual void Init()
		{
			_rRange1		= 0.0;
			_rAz1		= 0.0;
			_rEl1		= 0.0;
			_rRange2		= 0.0;
			_rAz2		= 0.0;
			_rEl2		= 0.0;
			_rRadius		= 0.0;
			_rQuality	= 0.0;
			_rFrequency	= 0.0;
	
			// Minus one here and for the target type marks "not set", which keeps these apart from
			// real mask and enum values.
			_nLO		= -1;
			_tgtType		= (TargetType)(-1);
			_rRefArmMixFreq = 0.0;
			_compensation	= Compensation.Off;
		}

        #endregion

		#region properties

		public virtual double Range1
		{
			get { return _rRange1; }
			set { _rRange1 = value; }
		}
			
		public virtual double Az1
		{
			get { return _rAz1; }
			set { _rAz1 = value; }
		}
			
		public virtual double El1
		{
			get { return _rEl1; }
			set { _rEl1 = value; }
		}

		public virtual double Range2
		{
			get { return _rRange2; }
			set { _rRange2 = value; }
		}

		public virtual double Az2
		{
			get { return _rAz2; }
			set { _rAz2 = value; }
		}

		public virtual double El2
		{
			get { return _rEl2; }
			set { _rEl2 = value; }
		}

		public double Radius
		{
			get { return _rRadius; }
			set { _rRadius = value; }
		}

		public double Quality
		{
			get { return _rQuality; }
			set { _rQuality = value; }
		}
		public double Frequency
		{
			get { return _rFrequency; }
			set { _rFrequency = value; }
		}
		public Compensation Compensation
		{
			get { return _compensation; }
			set { _compensation = value; }
		}

		public int LO
		{
			get { return _nLO; }
			set { _nLO = value; }
		}

		public TargetType TargetType
		{
			get { return _tgtType; }
			set { _tgtType = value; }
		}

		public double RefArmMixFreq
		{
			get { return _rRefArmMixFreq; }
			set { _rRefArmMixFreq = value; }
		}

		private float _fTimeStamp;

		/// <summary>
		/// Time since last measurement, in milliseconds
		/// </summary>
		public float TimeStamp
		{
			get { return _fTimeStamp; }
			set { _fTimeStamp = value; }
		}

		#endregion

        #region member data

		/// <summary>
		/// measured range
		/// </summary>
		private double _rRange1;

		/// <summary>
		/// fine angle
		/// </summary>
		private double _rAz1;

		/// <summary>
		/// fine polar angle
		/// </summary>
		private double _rEl1;

		/// <summary>
		/// range
		/// </summary>
		private double _rRange2;

		/// <summary>
		/// fine azimuth angle
		/// </summary>
		private double _rAz2;

		/// <summary>
		/// fine polar angle
		/// </summary>
		private double _rEl2;

		/// <summary>
		/// target radius
		/// </summary>
		private double _rRadius;

		/// <summary>
		/// quality factor
		/// </summary>
		private double _rQuality;

		/// <summary>
		/// frequency
		/// </summary>
		private double _rFrequency;

		/// <summary>
		/// Included lock out flags
		/// </summary>
		private int _nLO;
		/// <summary>
		/// target type
		/// </summary>
		private TargetType _tgtType;
		/// <summary>
		/// CNx mix frequency
		/// </summary>
		private double _rRefArmMixFreq;
		/// <summary>
		/// thermal compensation type
		/// </summary>
		private Compensation _compensation;

        #endregion

		#region Protected methods

		/// <summary>
		/// Get main data size for clr measure transaction
		/// </summary>
		internal const int c_nBinarySize = 96;

		/// <summary>
		/// Field order defines the wire layout and must match UnpackMainData exactly: nine doubles,
		/// the mask, target type, mix frequency, compensation, then time stamp.
		/// </summary>
		internal override void PackMainData(Core.IBytePacker bp)
		{
			bp.PackDouble(this.Range1);
			bp.PackDouble(this.Az1);
			bp.PackDouble(this.El1);
			bp.PackDouble(this.Range2);
			bp.PackDouble(this.Az2);
			bp.PackDouble(this.El2);
			bp.PackDouble(this.Radius);
			bp.PackDouble(this.Quality);
			bp.PackDouble(this.Frequency);
			bp.PackInt(this.LO);
			bp.PackEnum((int)this.TargetType);
			bp.PackDouble(this.RefArmMixFreq);
			bp.PackEnum((int)this.Compensation);
			// With the time stamp the layout is 9*8 + 4 + 4 + 8 + 4 + 4 = 96 bytes, which equals
			// c_nBinarySize; subclasses append their fields after it.
			bp.PackFloat(this.TimeStamp);
		}

		/// <summary>
		/// Reads fields in the same order PackMainData writes them; any change must be made in both
		/// places.
		/// </summary>
		internal override void UnpackMainData(Core.IByteUnpacker bu)
		{
			this.Range1 = bu.UnpackDouble();
			this.Az1 = bu.UnpackDouble();
			this.El1 = bu.UnpackDouble();
			this.Range2 = bu.UnpackDouble();
			this.Az2 = bu.UnpackDouble();
			this.El2 = bu.UnpackDouble();
			this.Radius = bu.UnpackDouble();
			this.Quality = bu.UnpackDouble();
			this.Frequency = bu.UnpackDouble();
			this.LO = bu.UnpackInt();
			this.TargetType = (TargetType)bu.UnpackEnum();
			this.RefArmMixFreq = bu.UnpackDouble();
			this.Compensation = (Compensation)bu.UnpackEnum();
			this.TimeStamp = bu.UnpackFloat();
		}
		#endregion

	}
}
