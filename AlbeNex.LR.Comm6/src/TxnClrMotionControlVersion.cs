using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm6
{
    /// <summary> 
    /// Implements the motion control version. 
    /// </summary> 
    internal class TxnClrMotionControlVersion :
        Txn,
        ITxnClrMotionControlVersion
    {
        // the data read from the motion controller
        string _data;
        // the major version number
        int _major;
        // the minor version number
        int _minor;
        // the maximum length of the data read fromthe motion controller
		private int _maxLength = 23;
        // the year of the firrmware load date
		private int _year = 2000;
        // the month of the firrmware load date
		private int _month = 1;
        // the day of the firrmware load date
		private int _day = 1;

        // the major version number, e.g., for firmware version 15.a, the major version number is 15
        public int Major => _major;

        // the minor version number, e.g., for firmware version 15.a, the minor version number is a
        public int Minor => _minor;

        // the year of the firrmware load date
        public int Year => _year;

        // the month of the firrmware load date
        public int Month => _month;

        // the day of the firrmware load date
        public int Day => _day;

        /// <summary> 
        /// Constructor. 
        /// </summary> 
        public TxnClrMotionControlVersion() 
        {
            ClrCode = ClrCode.MOTION_CONTROL_CLR_VERSION_GET;
        }

        /// <summary> 
        /// Constructor. 
        /// </summary> 
        /// <param name="major">the major version</param>
        /// <param name="minor">the minor version</param>
        /// <param name="year">the load year</param>
        /// <param name="month">the load month</param>
        /// <param name="day">the load day</param>
        public TxnClrMotionControlVersion(int major, int minor, int year, int month, int day)
        {
            ClrCode = ClrCode.MOTION_CONTROL_CLR_VERSION_GET;
            _major = major;
            _minor = minor;
            _year = year;
            _month = month;
            _day = day;
        }

        /// <summary> 
        /// Constructor. 
        /// </summary> 
        public TxnClrMotionControlVersion(MotionControlVersion version)
        {
            ClrCode = ClrCode.MOTION_CONTROL_CLR_VERSION_GET;
            _major = version.Major;
            _minor = version.Minor;
            _year = version.Year;
            _month = version.Month;
            _day = version.Day;
       }

		/// <summary> 
		/// Returns the firmware version.
		/// </summary> 
		/// <returns>the formatted string</returns>
        public override string ToString()
        {
            return string.Format(@"v{0}.{1} ({2}-{3}-{4})",
                _major.ToString().PadLeft(2, '0'),
                _minor.ToString().PadLeft(2, '0'),
                _year.ToString().PadLeft(4, '0'),
                _month.ToString().PadLeft(2, '0'),
                _day.ToString().PadLeft(2, '0'));
        }

		/// <summary> 
		/// Returns the firmware version in shortened format.
		/// </summary> 
		/// <returns>the short formatted string</returns>
		public string ToStringShort()
        {
            return string.Format(
                @"v{0}.{1}",
                _major.ToString().PadLeft(2, '0'),
                _minor.ToString().PadLeft(2, '0'));
        }

		/// <summary> 
		/// Serializes the firmware version.
		/// </summary> 
		/// <param name="bp">the pakcer</param>
        internal override void PackMainData(IBytePacker bp)
        {
            try
            {
                // An invalid year, month or day throws here, and the catch below then leaves the
                // packer untouched, so no version string is written.
                var date = new DateTime(_year, _month, _day);
                // With major 15, minor 3 and a date of 7 March 2012 this gives
                // "VER_15.03_;_MAR_07_2012", 23 characters, which is _maxLength.
                var data = string.Format(
                    @"VER_{0}.{1}_;_{2}",
                    _major.ToString("D2"),
                    _minor.ToString("D2"),
                    date.ToString("MMM_dd_yyyy").ToUpper());

                // The field is one byte longer than the text to leave room for a terminator.
                bp.PackString(data, _maxLength + 1);
            }
            catch
            {
            }
        }

        /// <summary> 
        /// Deserializes the firmware version.
		/// </summary> 
		/// <param name="bu">the unpacker</param>
        internal override void UnpackMainData(IByteUnpacker bu)
        {
            // The offsets below assume the layout written by PackMainData: major at 4, minor at 7,
            // month name at 12, day at 16, year at 19.
            _data = bu.UnpackString(_maxLength);

            // A short or malformed string throws, and the catch keeps whatever values were parsed
            // before the failure together with the earlier ones.
            try
            {
                _major = int.Parse(_data.Substring(4, 2));
                _minor = int.Parse(_data.Substring(7, 2));

                _year = int.Parse(_data.Substring(19, 4));
                _day = int.Parse(_data.Substring(16, 2));
                // A year is appended so DateTime.Parse can read the three-letter month name; only
                // the month is kept from the result.
                var month = _data.Substring(12, 3) + "2010";
                _month = DateTime.Parse(month).Month;
            }
            catch
            {
            }
        }
    }
}
