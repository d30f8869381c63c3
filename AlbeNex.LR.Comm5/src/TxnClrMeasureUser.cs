using System;
using AlbeNex.LR.Core;
using Txns = AlbeNex.LR.Comm;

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
	/// Return user target clr measure
	/// </summary>
	class TxnClrMeasureUser : TxnClrMeasure, Txns.ITxnClrMeasureUser
	{
		public TxnClrMeasureUser()
		{
		}

		public TxnClrMeasureUser(ClrCode code, TargetType targType)
			: base(code, targType)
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

        private double _Tolerance;
        private double _SearchRadius;
        private int _Stacking;
        private int _MaxIter;

		#region Protected methods

		/// <summary>
		/// Subclass fields follow the 96 base bytes: 96 + 8 + 8 + 4 + 4 = 120, within the 128-byte
		/// packer.
		/// </summary>
		internal override void PackMainData(Core.IBytePacker bp)
		{
			base.PackMainData(bp);
			bp.PackDouble(this.Tolerance);
			bp.PackDouble(this.SearchRadius);
			bp.PackInt(this.Stacking);
			bp.PackInt(this.MaxIter);
		}

		/// <summary>
		/// Base fields are read first so the stream position matches the order used when packing.
		/// </summary>
		internal override void UnpackMainData(Core.IByteUnpacker bu)
		{
			base.UnpackMainData(bu);
			this.Tolerance = bu.UnpackDouble();
			this.SearchRadius = bu.UnpackDouble();
			this.Stacking = bu.UnpackInt();
			this.MaxIter = bu.UnpackInt();
		}
		#endregion

	}
}
