using System;

using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm5;

namespace AlbeNex.LR.Comm5
{
	/// <summary>
	/// The ClrPosition transaction is used to move the system from one
	/// Azimuth and Elevation angle to another.  The range(?) specifies
	/// the speed to move the system, given as a percentage (0.0-1.0)
	/// of the maximum movement speed.  The tolerances specify the
	/// accuracy and timing required for the call to return.  The time
	/// tolerance specifies in microseconds how long, after the motions
	/// have reached it's target, that anything would take to stabilize.
	/// The front panel dialog prescribes time tolerance to be nominally
	/// 5.0 seconds.  The angle tolerance is also expressed in &pi;
	/// radians.
	/// The quiet flag removes noise in the position signals when
	/// enabled.  The wrap flag turns on use of memory when rotating
	/// beyond + or -&pi; radians, such that continuation of rotation
	/// is rotation another 360 degrees in the same direction.
	/// The out parameter postion is used to return the end position.
	/// </summary>
	class TxnClrPosition : Txn, ITxnClrPosition
	{
		private const int c_nBinarySize = 64;

		double _rRange, _rAz, _rEl, _rSpeed, _rTol;
		bool _bWrap, _bQuiet;
		Compensation _compensation;
		bool _bInhibitLens;
		bool _bIsHomed;
		bool _enbaleAuxData;
		double _qualityThresholdOnAutofocus = 5.0;

		/// <summary>
		/// default constructor required for transaction factory classes
		/// </summary>
		public TxnClrPosition()
		{
		}

		/// <summary>
		/// construct an empty clr position transaction
		/// </summary>
		/// <param name="code">transaction code</param>
		public TxnClrPosition(ClrCode code)
		{
			base.ClrCode = code;
			Init();
		}

		/// <summary>
		/// default all settings
		/// </summary>
		public void Init()
		{
			_rRange = _rAz = _rEl = 0.0;
			_rSpeed = _rTol = 0.0;
			_bWrap = _bQuiet = _bInhibitLens = false;
			_compensation = 0;
			_enbaleAuxData = false;
		}

		public void Set(double rA, double rE)
		{
			_rRange = 0.0;
			_rAz = rA;
			_rEl = rE;
		}

		public void Set(double rR, double rA, double rE)
		{
			_rRange = rR;
			_rAz = rA;
			_rEl = rE;
		}

		public void SetTol(double rAngTol, double rTimeTol)
		{
			_rTol = rTimeTol * 1e8 + Math.Floor(rAngTol * 1e8) * 1e8;
		}

		public double Range
		{
			get { return _rRange; }
			set { _rRange = value; }
		}

		public double Az
		{
			get { return _rAz; }
			set { _rAz = value; }
		}

		public double El
		{
			get { return _rEl; }
			set { _rEl = value; }
		}

		public double Speed
		{
			get { return _rSpeed; }
			set { _rSpeed = value; }
		}

		public double Tol
		{
			get { return _rTol; }
			set { _rTol = value; }
		}

		public bool Wrap
		{
			get { return _bWrap; }
			set { _bWrap = value; }
		}

		public bool Quiet
		{
			get { return _bQuiet; }
			set { _bQuiet = value; }
		}

		public Compensation Compensation
		{
			get { return _compensation; }
			set { _compensation = value; }
		}

		public bool InhibitLens
		{
			get { return _bInhibitLens; }
			set { _bInhibitLens = value; }
		}

		public bool IsHomed
		{
			get { return _bIsHomed; }
			set { _bIsHomed = value; }
		}

		public double QualityThresholdOnAutofocus
		{
			get { return _qualityThresholdOnAutofocus; }
			set { _qualityThresholdOnAutofocus = value; }
		}

		public bool EnableAuxData
		{
			set { _enbaleAuxData = value; }
		}

		#region IClrTransaction Members


		internal override void PackMainData(IBytePacker bp)
		{
			bp.PackDouble(Range);
			bp.PackDouble(Az);
			bp.PackDouble(El);
			bp.PackDouble(Speed);
			bp.PackDouble(Tol);
			bp.PackBOOL(Wrap);
			bp.PackBOOL(Quiet);
			bp.PackEnum((int)Compensation);
			bp.PackBOOL(InhibitLens);
			bp.PackBool(IsHomed);
		}

		internal override void UnpackMainData(IByteUnpacker bu)
		{
			Range = bu.UnpackDouble();
			Az = bu.UnpackDouble();
			El = bu.UnpackDouble();
			Speed = bu.UnpackDouble();
			Tol = bu.UnpackDouble();
			Wrap = bu.UnpackBOOL();
			Quiet = bu.UnpackBOOL();
			Compensation = (Compensation)bu.UnpackEnum();
			InhibitLens = bu.UnpackBOOL();
			IsHomed = bu.UnpackBool();
		}

		internal override int AuxDataSize
		{
			get
			{
				return _enbaleAuxData ? 8 : 0;
			}
		}

		internal override void PackAuxData(IBytePacker bp)
		{
			if (!_enbaleAuxData)
				return;

			bp.PackDouble(QualityThresholdOnAutofocus);
		}

		internal override void UnpackAuxData(IByteUnpacker bu, int nAuxSize)
		{
		}
		#endregion
	}
}
