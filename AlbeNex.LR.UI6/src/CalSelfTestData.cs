using System;
using System.Xml;
using System.Globalization;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// class for the self test data portion of the calibration file data
    /// </summary>
    class CalSelfTestData : CalData
    {
        #region Member Data

        /// <summary>
        /// internal version number of the actual data stored in this class
        /// </summary>
        const int c_nVerNum = 1;

        /// <summary>
        /// flag to see if the Self Test was run at all
        /// </summary>
        public bool SelfTestRan;

        /// <summary>
        /// time of the last run of the Self Test
        /// </summary>
        public DateTime TimeSelfTest = DateTime.Now;

        #endregion Member Data

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public CalSelfTestData(CalibrationData dataParent) : base(dataParent)
        {
        }


        #endregion Initialization

        #region Public Methods

        /// <summary>
        /// Write the contents of the CalSelfTestData to an xml file
        /// </summary>
        /// <param name="xw">XmlWriter</param>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalSelfTestData");
            // The element is written empty with only attributes, so the reader's single Read after
            // the attributes steps past it.
            xw.WriteAttributeString("Version", Version.ToString());
            xw.WriteAttributeString("IsReadOnly", IsReadOnly.ToString());
            xw.WriteAttributeString("SelfTestRan", SelfTestRan.ToString());
            // Time is stored as raw ticks in invariant digits so it round-trips exactly;
            // DateTime.Kind is not kept, so a reloaded value comes back as Unspecified.
            xw.WriteAttributeString("Time", TimeSelfTest.Ticks.ToString());
            xw.WriteEndElement();
        }


        /// <summary>
        /// Read xml to initialize CalSelfTestData
        /// </summary>
        /// <param name="xr">XmlReader object</param>
        /// <exception cref="System.Exception"></exception>
        public override void XmlDeserialize(XmlReader xr)
        {
            // The reader must already sit on this element; any other node throws before attributes
            // are touched.
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalSelfTestData")
                throw new Exception("Invalid XML Encountered in ClrCalSelfTestData");
            xr.MoveToAttribute("Version");
            // The stored version is parsed, so a malformed value still throws, but nothing here
            // branches on it yet.
            int nVer = Int32.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("IsReadOnly");
            IsReadOnly = Boolean.Parse(xr.Value);
            xr.MoveToAttribute("SelfTestRan");
            SelfTestRan = Boolean.Parse(xr.Value);
            xr.MoveToAttribute("Time");
            // Ticks are taken as the file wrote them; a value outside the DateTime range throws.
            TimeSelfTest = new DateTime(Int64.Parse(xr.Value, CultureInfo.InvariantCulture));
            // A single Read moves past the empty element, which is only correct because
            // XmlSerialize never writes child content.
            xr.Read();
        }
            #endregion Public Methods

        #region Properties

        /// <summary>
        /// the version number of this data type
        /// </summary>
        public override int Version
        {
            get { return c_nVerNum; }
        }

        #endregion
    }
}
