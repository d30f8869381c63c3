using System;

using Core = AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.Comm5
{
	// binary data: 
	// Title								Type	Button	Value
	// MotionControlVersion					string	Query	Yes: query data
	// MotionControlParameters				int		Set		Yes: commit parameters (otherwise query)
	// MotionControlData					int
	//	MotionController						char	Toggle	Yes: azimuth, elevation, radius
	//	Step Size								double	Set		custom 
	//	Speed									double	Set		custom 
	//	Wait Time								int		Set		custom 
	//	Raster Copy (nudge)						btn				down: Start, up: Stop
	// MotionControlFile					string	File	Open: Yes, Save: No 
	class TxnClrMotionControlVersion : Txn, ITxnClrMotionControlVersion
	{
		public TxnClrMotionControlVersion()
		{
			this.ClrCode = AlbeNex.LR.Core.ClrCode.MotionControlVersion;
		}
		/// <summary>
		/// Create txn that can be sent to NPM or CLR
		/// </summary>
		/// <param name="major">modelled after the product version number e.g 4 digit number: 1.20.1105</param>
		/// <param name="minor"></param>
		/// <param name="year"></param>
		/// <param name="month"></param>
		/// <param name="day"></param>
		public TxnClrMotionControlVersion(int major, int minor,
			int year, int month, int day)
		{
			this.ClrCode = AlbeNex.LR.Core.ClrCode.MotionControlVersion;
			_major = major;
			_minor = minor;
			_year = year;
			_month = month;
			_day = day;
		}

		/// <summary>
		/// Create txn that can be sent to NPM or CLR
		/// </summary>
		/// <param name="version">version struct</param>
		public TxnClrMotionControlVersion( Core.MotionControlVersion version)
		{
			this.ClrCode = AlbeNex.LR.Core.ClrCode.MotionControlVersion;
			_major = version.Major;
			_minor = version.Minor;
			_year = version.Year;
			_month = version.Month;
			_day = version.Day;
		}

		public int Major
		{
			get { return _major; }
		}
		public int Minor
		{
			get { return _minor; }
		}
		public int Year
		{
			get { return _year; }
		}

		public int Month
		{
			get { return _month; }
		}

		public int Day
		{
			get { return _day; }
		}


		/// <summary>
		/// Human readable string of version information
		/// </summary>
		/// <returns>human readable string of version information</returns>
		public override string ToString()
		{
			// Each part is padded with zeros, so major 2, minor 3 gives "v02.03".
			return string.Format("v{0}.{1} ({2}-{3}-{4})",
				_major.ToString().PadLeft(2,'0'),
				_minor.ToString().PadLeft(2,'0'),
				_year.ToString().PadLeft(4,'0'),
				_month.ToString().PadLeft(2,'0'),
				_day.ToString().PadLeft(2,'0'));
		}

		public string ToStringShort()
		{
			return string.Format("v{0}.{1}",
				_major.ToString().PadLeft(2,'0'),
				_minor.ToString().PadLeft(2,'0'));
		}

		#region Private methods
		internal override void PackMainData(Core.IBytePacker bp)
		{
			try
			{

				// The DateTime constructor throws for an invalid date, and the catch below then
				// packs nothing for this message.
				DateTime date = new DateTime(_year, _month, _day);
				// Builds text of the form VER_MM.mm_;_MON_DD_YYYY, which is 23 characters, the
				// same as _maxLength.
				string data = "VER_" + _major.ToString("D2") + "." + _minor.ToString("D2") + "_;_" + date.ToString("MMM_dd_yyyy").ToUpper();

				// Pack it using one more byte for NULL terminator
				bp.PackString(data, _maxLength + 1);
			}
			catch
			{
			}
		}

		internal override void UnpackMainData(Core.IByteUnpacker bu)
		{
			// Fixed positions follow the packed layout: major at 4, minor at 7, month name at 12,
			// day at 16, year at 19.
			_data = bu.UnpackString(_maxLength);
			try
			{
				_major = Int32.Parse(_data.Substring(4, 2));
				_minor = Int32.Parse(_data.Substring(7, 2));
				_year = Int32.Parse(_data.Substring(19, 4));
				_day = Int32.Parse(_data.Substring(16, 2));
				// The month name is parsed with a fixed year added only to make a full date; only
				// its Month is kept.
				_month = DateTime.Parse(_data.Substring(12, 3) + "2010").Month;
			}
			catch
			{
			}
		}
		#endregion

		private string _data = null;
		/// <summary>
		/// Should correspond to the NPM 2.x phrase: VER_02.3_;_NOV_08_2011;_
		/// </summary>
		private int _maxLength = 23;
		private int _major = 0;
		private int _minor = 0;
		private int _year = 2000;
		private int _month = 1;
		private int _day = 1;
	}

	/// <summary>
	/// MotionControlParameters (int)
	/// Set int to non-zero commit all parameters.
	/// Only code holding Set value should commit parameters.
	/// </summary>
	class TxnClrMotionControlParameter : Txn, ITxnClrMotionControlParameter
	{
		public TxnClrMotionControlParameter()
		{
			this.ClrCode = AlbeNex.LR.Core.ClrCode.MotionControlParameters;
		}
		/// <summary>
		/// Non-zero int commits parameter changes
		/// </summary>
		/// <param name="commitParameters"></param>
		public TxnClrMotionControlParameter(bool commitParameters)
		{
			this.ClrCode = AlbeNex.LR.Core.ClrCode.MotionControlParameters;
			CommitParameters = commitParameters;
		}

		public bool CommitParameters
		{
			get { return _commitParameters; }
			set { _commitParameters = value; }
		}

		#region Private methods
		/// <summary>
		/// The commit flag is the only field sent; nothing is read back.
		/// </summary>
		internal override void PackMainData(Core.IBytePacker bp)
		{
			bp.PackBool(CommitParameters);
		}

		internal override void UnpackMainData(Core.IByteUnpacker bu)
		{
			// no data is passed back by NPM
		}
		#endregion

		private bool _commitParameters;
	}

	// MotionControlData 0x1138, 4408
	// int
	class TxnClrMotionData : Txn, ITxnClrMotionData
	{
		public TxnClrMotionData()
		{
			this.ClrCode = AlbeNex.LR.Core.ClrCode.MotionControlData;
		}
		public Core.AxisType Axis
		{
			get { return _axis; }
			set { _axis = value; }
		}
		public double Step
		{
			get { return _step; }
			set { _step = value; }
		}
		public double Speed
		{
			get { return _speed; }
			set { _speed = value; }
		}
		public int Time
		{
			get { return _time; }
			set { _time = value; }
		}

		#region Private methods
		/// <summary>
		/// Write to bp the current NPMTargetControlData state
		/// </summary>
		/// <param name="bp"></param>
		internal override void PackMainData(Core.IBytePacker bp)
		{
			// Layout: axis enum, step, speed, then wait time.
			bp.PackEnum((int)Axis);
			bp.PackDouble(Step);
			bp.PackDouble(Speed);
			bp.PackInt(Time);
		}

		/// <summary>
		/// Nothing should be unpacked on host side
		/// </summary>
		/// <param name="bu"></param>
		internal override void UnpackMainData(Core.IByteUnpacker bu)
		{
		}
		#endregion

		private Core.AxisType _axis;
		private double _step;
		private double _speed;
		private int _time;
	}

	// MotionControlFile		Controler gives a 13 characture File name	File Open
	class TxnClrMotionFile : Txn, ITxnClrMotionFile
	{
		public TxnClrMotionFile()
		{
			this.ClrCode = AlbeNex.LR.Core.ClrCode.MotionControlFile;
		}
		/// <summary>
		/// NPM 13-character file name (3.1.17 long file name support)
		/// </summary>
		public string FileName
		{
			// Both accessors use string.Copy, so the getter never returns null; setting null makes
			// string.Copy throw.
			get { return string.Copy(_file); }
			set { _file = string.Copy(value); }
		}

		#region Private methods
		/// <summary>
		/// Empty iaw Binary Ethernet Interface V3.2
		/// </summary>
		/// <param name="bp"></param>
		internal override void PackMainData(Core.IBytePacker bp)
		{
		}

		/// <summary>
		/// Empty
		/// </summary>
		/// <param name="bu"></param>
		internal override void UnpackMainData(Core.IByteUnpacker bu)
		{
		}

		/// <summary>
		/// Length of filename path string.
		/// </summary>
		internal override int AuxDataSize
		{
			// The file name plus one byte for the terminator: a 12-character name needs 13 bytes.
			get { return (_file.Length + 1); }
		}

		/// <summary>
		/// Copy of filename path string.
		/// </summary>
		/// <param name="bp"></param>
		internal override void PackAuxData(Core.IBytePacker bp)
		{
			bp.PackString(_file,AuxDataSize);
		}

		/// <summary>
		/// Reads the 13-character file name.
		/// </summary>
		/// <param name="bu"></param>
		/// <param name="nAuxSize"></param>
		internal override void UnpackAuxData(Core.IByteUnpacker bu, int nAuxSize)
		{
			// Reads a fixed 13 characters whatever nAuxSize is, so the packed and read lengths
			// agree only for 12-character names.
			_file = bu.UnpackString(13); // iaw Binary Ethernet Interface V3.2
		}
		#endregion
		string _file = "";
	}
}
