/*
 * Holds the settings of a blocked-beam check and writes them as one "information" XML element into
 * a writer the caller supplies. Properties only store values, except that Operator and Scanner
 * turn null into an empty string. Date can be set but not read back, and WriteXML emits only its
 * year, month and day.
 */
using System;
using System.Xml;

namespace AlbeNex.LR.ToolkitUI6
{
    class BlockedBeamCheckSettings
    {
        /// <summary>
        /// No property reaches this field, so the test_name element always carries this value.
        /// </summary>
        private string _testName = "BlockedBeam";
        private string _scanner = "";
        private string _operator = "";
        /// <summary>
        /// If Date is never set, this stays default(DateTime), and the XML gets year 1, month 1,
        /// day 1.
        /// </summary>
        private DateTime _testDateTime;
        private int _iterations = 5;
        private int _stacking = 32;
        private int _stareTimeSEC = 5;
        private int _randomCheckBandKHZ = 100;
        private int _qualThresholdDB = 35;

        public string Operator 
        { get { return _operator; } set { _operator = value == null ? string.Empty : value; } }
        public string Scanner 
        { get { return _scanner; } set { _scanner = value == null ? string.Empty : value; } }
        public DateTime Date { set { _testDateTime = value; } }
        /// <summary>
        /// Uses the current culture's short date format, unlike WriteXML, which writes the parts as
        /// separate numbers.
        /// </summary>
        public string DateToString { get { return _testDateTime.ToShortDateString(); } }
        public int Iterations { get { return _iterations; } set { _iterations = value; } }
        public int Stacking { get { return _stacking; } set {_stacking = value; } }
        public int StareTime { get { return _stareTimeSEC; } set { _stareTimeSEC = value; } }
        public int RandomCheckBand { get { return _randomCheckBandKHZ; } set { _randomCheckBandKHZ = value; } }
        public int QualThreshold { get { return _qualThresholdDB; } set { _qualThresholdDB = value; } }

        /// <summary>
        /// Opens and closes its own element, so it nests under whatever element the writer
        /// currently has open; the caller owns the writer and the document around it.
        /// </summary>
        public void WriteXML(XmlWriter xw)
        {
            xw.WriteStartElement("information");

            xw.WriteElementString("test_name", _testName);
            xw.WriteElementString("scanner_name", _scanner);
            xw.WriteElementString("operator_name", _operator);
            // The date is split into year, month and day children, so the time of day is never
            // written.
            xw.WriteStartElement("date");
            xw.WriteElementString("year", _testDateTime.Year.ToString());
            xw.WriteElementString("month", _testDateTime.Month.ToString());
            xw.WriteElementString("day", _testDateTime.Day.ToString());
            xw.WriteEndElement();
            xw.WriteElementString("iterations", _iterations.ToString());
            xw.WriteElementString("stacking", _stacking.ToString());
            xw.WriteElementString("stare_time_SEC", _stareTimeSEC.ToString());
            xw.WriteElementString("random_check_band_kHz", _randomCheckBandKHZ.ToString());
            xw.WriteElementString("qual_threshold_dB", _qualThresholdDB.ToString());

            xw.WriteEndElement();
        }
    }
}
