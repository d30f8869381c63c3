using System;
using System.IO;
using System.Linq;
using System.Xml;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.Globalization;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// CLR Calibration Data that is serialized to XML
    /// </summary>
    internal class CalibrationData
    {
        #region Data

        /// <summary>
        /// Settings Data for Calibration
        /// </summary>
        private CalSettingsData _settings;

        /// <summary>
        /// Linearization Data for Calibration
        /// </summary>
        private CalLinearizationData _linearization;

        /// <summary>
        /// Self Test Data for Calibration
        /// </summary>
        private CalSelfTestData _selftest;

        /// <summary>
        /// Starting Environment Data for Calibration
        /// </summary>
        private CalEnvironmentData _environment;

        /// <summary>
        /// Measurement Data for Calibration
        /// </summary>
        private CalMeasurementData _measurements;

        /// <summary>
        /// Ending Environment Data for Calibration
        /// </summary>
        private CalEnvironmentData _environmentEnding;

        /// <summary>
        /// Calculation Data for Calibration
        /// </summary>
        private CalCalculationData _calculations;

        /// <summary>
        /// List of CalData
        /// </summary>
        private CalData[] _steps;

        /// <summary>
        /// Version number for this CalibrationData, used for serialization
        /// </summary>
        private const int c_nVerNum = 1;

        #endregion
        #region Construction, Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public CalibrationData()
        {
            // Each step object gets this instance as its owner. Both environment steps are the
            // same type and are told apart only by their position in _steps.
            _settings = new CalSettingsData(this);
            _linearization = new CalLinearizationData(this);
            _selftest = new CalSelfTestData(this);
            _environment = new CalEnvironmentData(this);
            _measurements = new CalMeasurementData(this);
            _environmentEnding = new CalEnvironmentData(this);
            _calculations = new CalCalculationData(this);

            // Order matters. XmlSerialize writes and XmlDeserialize reads the steps in this array
            // order, so a saved file only loads if the order is unchanged. It matches the
            // CalibrationStep Order values 1 to 7.
            _steps = new CalData[]{
                    _settings,
                    _linearization,
                    _selftest,
                    _environment,
                    _measurements,
                    _environmentEnding,
                    _calculations};
        }

        #endregion

        #region Public Methods - Operations

        /// <summary>
        /// Whether CalibrationData is empty
        /// </summary>
        public bool Empty
        {
            get
            {
                // Data counts as non-empty once any step has been committed (IsReadOnly). A
                // calibration with all steps uncommitted is Empty.
                foreach (CalData data in _steps)
                {
                    if (data.IsReadOnly)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Reset CalibrationData
        /// </summary>
        public void Reset()
        {
            foreach (CalData data in _steps)
            {
                data.Reset();
            }
        }

        /// <summary>
        /// Load raw data on disk
        /// </summary>
        /// <param name="strFile"></param>
        public void LoadRawData(string strFile)
        {
            FileStream f = new FileStream(strFile, FileMode.Open);
            try
            {
                // Every step parses the whole file on its own, so the stream is rewound before
                // each step.
                foreach (CalData data in _steps)
                {
                    f.Seek(0, SeekOrigin.Begin);

                    // A new reader per step discards the previous reader's buffered data.
                    // Disposing a reader here would also close f for the following steps.
                    StreamReader sr = new StreamReader(f);
                    data.LoadRawData(sr, false);
                }
            }
            finally
            {
                f.Close();
                f.Dispose();
            }
        }

        /// <summary>
        /// Write raw data and CalSettings Data to the specified file
        /// </summary>
        /// <param name="filename">Path to DataLog output file</param>
        public void WriteRawDataLog(string filename)
        {
            CalMeasurementData calMeasData = null;
            CalSettingsData calSettingsData = null;
            // Steps are located by type, so the result does not depend on their position in
            // _steps.
            foreach (CalData data in _steps)
            {
                if (data is CalMeasurementData)
                    calMeasData = (CalMeasurementData)data;
                if (data is CalSettingsData)
                    calSettingsData = (CalSettingsData)data;
            }

            if (null != calMeasData)
            {
                // Only the measurement step writes the log. Settings data is appended only in B89
                // mode and only when a settings step exists.
                calMeasData.WriteRawDataLog(filename, calMeasData.isB89);
                if (calMeasData.isB89 && calSettingsData != null)
                    calSettingsData.AppendEndOnRawDataLog(filename);
            }
        }

        /// <summary>
        /// Write SMR rawdata import file
        /// </summary>
        /// <returns></returns>
        public bool WriteExcelImport()
        {
            string sRefLenEndOnFile = Settings.RefLenEndOnDataLogFile;
            string sDataLogFile = Settings.DataLogFile;
            string sExcelFile = Settings.B89ExcelImportFile;
            try
            {
                using (StreamReader srRefLenEnd = new StreamReader(sRefLenEndOnFile))
                {
                    using (StreamReader srData = new StreamReader(sDataLogFile))
                    {
                        using (StreamWriter swExcel = new StreamWriter(sExcelFile))
                        {
                            string s;
                            while ((s = srData.ReadLine()) != null)
                            {
                                swExcel.WriteLine(s);
                            }
                            int count = 0;
                            while ((s = srRefLenEnd.ReadLine()) != null)
                            {
                                if (count > 0)
                                    swExcel.WriteLine(s);
                                count++;
                            }
                        }
                    }
                }
            }
            catch
            {
                // On any failure, such as a missing input file, the import file is written from
                // the raw data log instead, and no exception leaves this method.
                WriteRawDataLog(sExcelFile);
            }

            // Returns true on both paths, including the fallback.
            return true;
        }

        /// <summary>
        /// Load CLR Extraction data into Cal Data for FrontSite, BackSite, Drift
        /// </summary>
        /// <param name="strFile"></param>
        public void LoadFBBData(string strFile)
        {
            FileStream f = new FileStream(strFile, FileMode.Open);
            try
            {
                foreach (CalData data in _steps)
                {
                    f.Seek(0, SeekOrigin.Begin);

                    StreamReader sr = new StreamReader(f);
                    data.LoadFBBData(sr);
                }
            }
            finally
            {
                f.Close();
                f.Dispose();
            }
        }

        /// <summary>
        /// Name of the last successfully completed backup
        /// </summary>
        public string LastBackupFileName
        {
            get
            {
                // CreateSubKey opens the key, or creates it if it is absent. Returns "" when the
                // value is missing or is not a string.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR\Calibration");
                if (null != key)
                {
                    object o = key.GetValue("LastBackupName");
                    if (null != o && o is string)
                        return (string)o;
                }
                return "";
            }
        }

        /// <summary>
        /// Back up the Calibration Data
        /// </summary>
        public void Backup()
        {
            // Backups are made only after the Settings step has been committed.
            if (Settings.IsReadOnly)
            {
                try
                {
                    string strFilename = Settings.BackupFile;
                    XmlExport(strFilename);

                    // The registry name is recorded only after XmlExport returns, so it names a
                    // file whose export finished.
                    RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR\Calibration");
                    if (null != key)
                    {
                        key.SetValue("LastBackupName", strFilename);
                        key.Close();
                    }
                }
                catch (Exception x)
                {
                    // Backup failures are only traced and never reach the caller.
                    Trace.WriteLine(string.Format("Cal Data Backup Failed: {0}", x.Message));
                }
            }
        }

        /// <summary>
        /// Serializes Calibration Data to an XML file
        /// </summary>
        /// <param name="strFileName">Full path to the XML file</param>
        public void XmlExport(string strFileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.NewLineChars = "\r\n";
            // Each attribute is written on its own line.
            settings.NewLineOnAttributes = true;

            XmlWriter xw = XmlWriter.Create(strFileName, settings);
            try
            {
                xw.WriteStartDocument();
                XmlSerialize(xw);
                xw.WriteEndDocument();
            }
            finally
            {
                // Runs even when serialization throws, so the file handle is released.
                xw.Flush();
                xw.Close();
            }
        }

        /// <summary>
        /// Deserializes Calibration Data from an XML file
        /// </summary>
        /// <param name="strFileName">Full path to the XML file</param>
        public void XmlImport(string strFileName)
        {
            // Clears all steps first, so no previous calibration state survives a partial or
            // rejected load.
            Reset();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            XmlReader xr = XmlReader.Create(strFileName, settings);
            try
            {
                // Moves past the XML declaration to the root element, which XmlDeserialize expects
                // to be current.
                xr.IsStartElement();
                XmlDeserialize(xr);
            }
            finally
            {
                xr.Close();
            }
        }

        #endregion
        #region XmlSerialization

        /// <summary>
        /// Serializes this Cal Data to the specified Xml Stream
        /// </summary>
        /// <param name="xw">XmlWriter for serialization</param>
        public void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalibrationData");
            xw.WriteAttributeString("Version", this.VersionNumber.ToString());
            foreach (CalData data in _steps)
            {
                data.XmlSerialize(xw);
            }
            xw.WriteEndElement(); // ClrCalibrationData
        }

        /// <summary>
        /// Deserializes this Cal Data from the specified Xml Stream
        /// </summary>
        /// <param name="xr">XmlReader for deserialization</param>
        public void XmlDeserialize(XmlReader xr)
        {
            // A wrong root element shows a message and returns without reading. When called from
            // XmlImport, the data stays reset.
            if (xr.NodeType != XmlNodeType.Element ||
                xr.Name != "ClrCalibrationData")
            {
                MessageBox.Show(
                    Properties.Resources.InvalidXMLFile,
                    Properties.Resources.CLR,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }

            xr.MoveToAttribute("Version");
            int nVersion = int.Parse(xr.Value, NumberStyles.Integer, CultureInfo.InvariantCulture);

            // Leaves the Version attribute and moves to the first child element. IgnoreWhitespace
            // ensures that this is an element node.
            xr.Read();
            // Each step consumes its own element, in _steps order.
            foreach (CalData data in _steps)
            {
                data.XmlDeserialize(xr);
            }
            xr.ReadEndElement();// ClrCalibrationData
        }

        /// <summary>
        /// Returns the xml version number of the current Clr Calibration XML
        /// </summary>
        public int VersionNumber
        {
            get { return c_nVerNum; }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get Settings Data
        /// </summary>
        [CalibrationStep(1, typeof(CalSettingsCtrl), "Settings")]
        public CalSettingsData Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// Get Linearization Data
        /// </summary>
        [CalibrationStep(2, typeof(CalLinearizationCtrl), "Linearization")]
        public CalLinearizationData Linearization
        {
            get { return _linearization; }
        }

        /// <summary>
        /// Get SelfTest Data
        /// </summary>
        [CalibrationStep(3, typeof(CalSelfTestCtrl), "SelfTest")]
        public CalSelfTestData SelfTest
        {
            get { return _selftest; }
        }

        /// <summary>
        /// Get Environment Data
        /// </summary>
        [CalibrationStep(4, typeof(CalEnvironmentCtrl), "Environment")]
        public CalEnvironmentData Environment
        {
            get { return _environment; }
        }

        /// <summary>
        /// Get Measurement Data
        /// </summary>
        [CalibrationStep(5, typeof(CalMeasurementCtrl), "Measurements")]
        public CalMeasurementData Measurements
        {
            get { return _measurements; }
        }

        /// <summary>
        /// Get Ending Environment Data
        /// </summary>
        [CalibrationStep(6, typeof(CalEnvironmentCtrl), "EndingEnvironment")]
        public CalEnvironmentData EndingEnvironment
        {
            get { return _environmentEnding; }
        }

        /// <summary>
        /// Get Calculation Data
        /// </summary>
        [CalibrationStep(7, typeof(CalCalculationCtrl), "Calculations")]
        public CalCalculationData Calculations
        {
            get { return _calculations; }
        }

        #endregion
    }

    /// <summary>
    /// Attribute for storing the element data: Order, NameID, ControlType and CalData.
    /// </summary>
    internal class CalibrationStepAttribute : System.Attribute, IComparable<CalibrationStepAttribute>
    {
        public int Order;
        public Type ControlType;
        public string NameID;
        public CalData Data;

        /// <summary>
        /// Constructor for CalibrationStepAttribute
        /// </summary>
        /// <param name="nOrder">Ordering element</param>
        /// <param name="ctrlType">Type descriptor for the associated control</param>
        /// <param name="strNameID">String element</param>
        public CalibrationStepAttribute(int nOrder, Type ctrlType, string strNameID)
            : base()
        {
            Order = nOrder;
            ControlType = ctrlType;
            NameID = strNameID;
        }

        /// <summary>
        /// Interface required to sort the elements
        /// </summary>
        /// <param name="other">Comparison object</param>
        /// <returns>integer value representing Order element</returns>
        public int CompareTo(CalibrationStepAttribute other)
        {
            // Sorting by Order alone puts the steps in wizard order, 1 to 7.
            return this.Order.CompareTo(other.Order);
        }
    }
}
