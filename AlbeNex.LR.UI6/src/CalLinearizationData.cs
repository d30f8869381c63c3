using System;
using System.Xml;
using System.Globalization;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// class for the cal Linearization data
    /// </summary>
    class CalLinearizationData : CalData
    {
        #region Member Data

        /// <summary>
        /// internal version number of the actual data stored in this class
        /// </summary>
        const int c_nVerNum = 1;

        /// <summary>
        /// Linearity of the usable range of the laser tracker - in units of meters (not mm or m)
        /// </summary>
        private double _rLin = Double.NaN;

        /// <summary>
        /// time of the last Calculation of the linearity
        /// </summary>
        DateTime _tmLin = DateTime.Now;

        #endregion Member Data

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public CalLinearizationData(CalibrationData dataParent) : base(dataParent)
        {
        }

        /// <summary>
        /// Reset to default values.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _rLin = Double.NaN;
            _tmLin = DateTime.Now;
        }

        #endregion Initialization

        #region Properties

        /// <summary>
        /// linearity
        /// </summary>
        public double Linearity
        {
            get { return _rLin; }
            set { _rLin = value; }
        }

        /// <summary>
        /// time of the last linearity calculation
        /// </summary>
        public DateTime TimeOfLinearity
        {
            get { return _tmLin; }
            set { _tmLin = value; }
        }

        #region overrides

        /// <summary>
        /// the version number of this data type
        /// </summary>
        public override int Version
        {
            get { return c_nVerNum; }
        }

        #endregion overrides

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Write the contents of the CalLinearizationData to an xml file
        /// </summary>
        /// <param name="xw">XML writer</param>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalLinearizationData");
            xw.WriteAttributeString("Version", Version.ToString());
            xw.WriteAttributeString("IsReadOnly", IsReadOnly.ToString());
            // "R" with invariant culture makes the value round-trip exactly, including NaN when no
            // linearity was computed.
            xw.WriteAttributeString("Lin", Linearity.ToString("R", CultureInfo.InvariantCulture));
            // Ticks are written with no culture, but they are plain digits, so the invariant parse
            // on read accepts them.
            xw.WriteAttributeString("Time", TimeOfLinearity.Ticks.ToString());
            xw.WriteEndElement();
        }


        /// <summary>
        /// Read xml to initialize CalLinearizationData
        /// </summary>
        /// <param name="xr">XmlReader object</param>
        /// <exception cref="System.Exception"></exception>
        public override void XmlDeserialize(XmlReader xr)
        {
            // The reader must be on this element; anything else throws before any field changes.
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalLinearizationData")
                throw new Exception("Invalid XML Encountered in ClrCalLinearizationData");
            xr.MoveToAttribute("Version");
            int nVer = Int32.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("IsReadOnly");
            this.IsReadOnly = Boolean.Parse(xr.Value);
            xr.MoveToAttribute("Lin");
            // A stored NaN parses back as NaN, so "not yet computed" survives a save and load.
            this.Linearity = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Time");
            this.TimeOfLinearity = new DateTime(Int64.Parse(xr.Value, CultureInfo.InvariantCulture));
            // One Read passes the empty element, which holds because the writer adds no child
            // content.
            xr.Read();
        }

        #endregion Public Methods
    }
}
