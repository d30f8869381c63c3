using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;
using System.Runtime.InteropServices;
using System.IO;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;
using Microsoft.Win32;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// conversion of the tooling ball types to the target types
    /// </summary>
    static class TBMeasurementTypeExtensions
    {
        /// <summary>
        /// the target type that belongs to the tooling ball type
        /// </summary>
        public static TargetType ToTargetType(this CalSettingsData.TBMeasurementType measurementType)
        {
            // Every type other than ShinyToolingBall, including undefined enum values cast in,
            // maps to Target314.
            if (measurementType != CalSettingsData.TBMeasurementType.ShinyToolingBall)
                return TargetType.Target314;
            return TargetType.Target100;
        }
    }

    /// <summary>
    /// class for the "Settings" portion of the calibration file data
    /// </summary>
    class CalSettingsData : CalData
    {
        #region Member Data

        /// <summary>
        /// internal version number of the actual data stored in this class
        /// </summary>
        /// <remarks>
        /// v2 contains additional data flags for data collection
        /// v3 contains a B89 reference length value
        /// </remarks>
        const int c_nVerNum = 3;

        #region construction prefix strings

        /// <summary>
        ///prefix for ALL files created for the quick cal sequence
        ///</summary>
        string _strFnamePrefix = "";

        #endregion

        #region CalSettings XML parameters

        /// <summary>
        /// enum of the type of calibration that will be done
        /// </summary>
        private CalType _calType = CalType.Quick;

        /// <summary>
        /// name of the drive file to use.  Will be a blank string if using direct entry of the inner view and direct distances
        /// </summary>
        private string _strDriveFile = "";

        /// <summary>
        ///name of the drive file to use for Fiber Bay to Fiber Bay based calibration.
        ///</summary>
        private string _strFBBDriveFile = "";

        /// <summary>
        /// name of the operator that is doing the Calibration
        /// </summary>
        private string _strOperatorName = "";

        /// <summary>
        /// unique serial name of the scanner being calibrated
        /// </summary>
        private string _strScannerName = "";

        /// <summary>
        /// output directory for the combination of the emb param file and calibration data file
        /// </summary>
        private string _strOutputDir = @"C:\";

        /// <summary>
        /// determines if a fiber bay trihedral read is done before or after the ifv read for a calibration with DC
        /// </summary>
        private bool _bDcSkipTrihedral = false;

        /// <summary>
        /// determines the number of views to be read during the ifv read for a calibration with DC
        /// </summary>
        private int _iDcNbViews = 9;

        #endregion CalSettings XML parameters

        /// <summary>
        /// Contents of the inner view drive file to use if the user has indicated that they want to do direct entry
        /// </summary>
        private CalDriveFile _driveFile;

        /// <summary>
        /// Contents of the FBBD drive file
        /// </summary>
        /// 
        private CalDriveFile _driveFileFBB;

        /// <summary>
        /// List of reference length measurements
        /// </summary>
        private List<ICalDriveFileMeasurement> _b89RefLenMeasurements;

        /// <summary>
        /// Tooling Ball type to use
        /// </summary>
        private TBMeasurementType _measurementType = 0;

        /// <summary>
        /// Verbose output?
        /// </summary>
        private bool _verbose = false;
        /// <summary>
        /// The name of the MCM being calibrated.
        /// </summary>
        public string McmName { get; set; } = string.Empty;
        #endregion Member Data

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public CalSettingsData(CalibrationData dataParent) : base(dataParent)
        {
            // Reset runs here so the operator name starts as the current Windows user and the
            // prefix starts empty.
            Reset();
        }

        #endregion Initialization

        #region Public Methods


        #region Get/Set Methods of each setting

        /// <summary>
        /// CharSet.Auto picks the Unicode GetUserNameW on the platform, matching the StringBuilder
        /// buffer below.
        /// </summary>
        [DllImport("Advapi32.dll", EntryPoint = "GetUserName", CharSet = CharSet.Auto)]
        static extern int GetUserName(StringBuilder strUname, ref int len);

        /// <summary>
        ///  obtains the user name of the current user logged into Windows.
        /// </summary>
        /// <returns></returns>
        static string WindowsUserName()
        {
            // Capacity 257 holds a 256-character name plus the terminating null.
            StringBuilder sbUname = new StringBuilder(257, 257);
            // On input this is the buffer size; the call overwrites it with the length actually
            // used.
            int nUnameLen = 256;

            // A zero return means failure, so the operator name falls back to an empty string
            // instead of throwing.
            if (GetUserName(sbUname, ref nUnameLen) != 0)
                return sbUname.ToString();
            else
                return "";
        }

        #endregion Get/Set Methods of each setting

        /// <summary>
        /// Reset back to the default values
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            _calType = CalType.Quick;

            _strDriveFile = "";
            // The operator defaults to the logged-in Windows account on every reset, not to an
            // empty string.
            _strOperatorName = WindowsUserName();
            _strScannerName = "";
            _driveFile = null;
            _bDcSkipTrihedral = false;
            _iDcNbViews = 9;
            // Clearing the prefix makes the next FileNamePrefix read stamp a fresh time, so later
            // files do not reuse an earlier run's names.
            _strFnamePrefix = "";
        }

        #endregion Public Methods

        #region Member Parameter Surfacing

        /// <summary>
        /// The type of tooling ball measurement.
        /// </summary>
        public TBMeasurementType TBType
        {
            get
            {
                return _measurementType;
            }
            set
            {
                _measurementType = value;
            }
        }

        /// <summary>
        /// Verbose output?
        /// </summary>
        public bool Verbose
        {
            get
            {
                return _verbose;
            }
            set
            {
                _verbose = value;
            }
        }

        /// <summary>
        /// the type of calibration to be run
        /// </summary>
        public CalType CalibrationType
        {
            get { return _calType; }
            set { _calType = value; }
        }

        /// <summary>
        /// The name of the drive file to use (so we can log)
        /// </summary>
        public string DriveFileName
        {
            get 
            {
                return _strDriveFile; 
            }
            set 
            { 
                _strDriveFile = value; 
            }
        }

        /// <summary>
        ///  The name of the drive file for Fiber Bay to Fiber Bay based calibration
        /// </summary>
        public string FBBDriveFileName
        {
            get 
            {
                return _strFBBDriveFile; 
            }
            set 
            { 
                _strFBBDriveFile = value; 
            }
        }

        /// <summary>
        /// name of the operator that is doing the Calibration
        /// </summary>
        public string OperatorName
        {
            get { return _strOperatorName; }
            set { _strOperatorName = value; }
        }

        /// <summary>
        /// The serial name of the scanner
        /// </summary>
        public string ScannerName
        {
            get { return _strScannerName; } 
            set { _strScannerName = value; } 
        }

        /// <summary>
        /// drive file object for use with a direct entry calibration
        /// </summary>
        public CalDriveFile DriveFile
        {
            get { return _driveFile; }
            set { _driveFile = value; }
        }
        /// <summary>
        /// CalDriveFile for Fiber Bay to Fiber Bay based calibration.
        /// </summary>
        public CalDriveFile FBBDriveFile
        {
            get { return _driveFileFBB; }
            set { _driveFileFBB = value; }
        }
        /// <summary>
        /// List of ReferenceLength Measurements
        /// </summary>
        public List<ICalDriveFileMeasurement> B89RefLenMeasurements
        {
            get { return _b89RefLenMeasurements; }
            set { _b89RefLenMeasurements = value; }
        }

        /// <summary>
        /// Initialize the measurement collections, if necessary
        /// </summary>
        public void InitializeMeasurementViews()
        {
            ParentData.Measurements.Init();
        }

        #region File saving location information

        /// <summary>
        /// string of the output directory to use
        /// </summary>
        public string OutputDir
        {
            get { return _strOutputDir; }
            set { _strOutputDir = value; }
        }

        /// <summary>
        /// string of the full file path for the emb param file
        /// </summary>
        public string EmbParamDeltaFile
        {
            // Reading any of these paths fixes FileNamePrefix on first use, so all files of one
            // run share the same timestamp; the output directory and scanner name are read fresh
            // each time.
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + "EmbParamDelta.txt"); }
        }


        /// <summary>
        /// string of the full file path for a quick calibration log file
        /// </summary>
        public string DataLogFile
        {
            // An empty ScannerName simply drops out, giving for example "Quick
            // Calibration_2024-01-05-09-03-07__Data.txt".
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + ScannerName + "_Data.txt"); }
        }

        /// <summary>
        /// String of the full file path for a quick calibration-with-endon-in log file
        /// </summary>
        public string RefLenEndOnDataLogFile
        {
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + ScannerName + "_RefLenEndOn.txt"); }
        }

        /// <summary>
        /// string of the full file path for the B89 log file
        /// </summary>
        public string B89LogFile
        {
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + "B89LogFile.txt"); }
        }

        /// <summary>
        /// string of the full file path for making it easier to paste into excel
        /// </summary>
        public string B89ExcelImportFile
        {
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + ScannerName + "_ExcelImport.txt"); }
        }

        /// <summary>
        /// string of the full file path for the backup data file
        /// </summary>
        public string BackupFile
        {
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + ScannerName + "_Backup.xml"); }
        }

        /// <summary>
        /// string of the full file path for the original saved EmbParam file
        /// </summary>
        public string EmbParamOrigFile
        {
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + ScannerName + "_EmbParamOrig.txt"); }
        }

        /// <summary>
        /// string of the full file path for the newly calculated EmbParam file
        /// </summary>
        public string EmbParamNewFile
        {
            get { return Path.Combine(_strOutputDir, this.FileNamePrefix + ScannerName + "_EmbParamNew.txt"); }
        }

        #endregion File saving location informaiton

        #region calibration flags

        /// <summary>
        /// determines the number of views to be read during the ifv read for a calibration with DC
        /// </summary>
        public int DataCollectionNbViews
        {
            get { return _iDcNbViews; }
            set { _iDcNbViews = value; }
        }

        /// <summary>
        /// determines if a fiber bay trihedral read is done before or after the ifv read for a calibration with DC
        /// </summary>
        public bool DataCollectionSkipTrihedral
        {
            get { return _bDcSkipTrihedral; }
            set { _bDcSkipTrihedral = value; }
        }

        /// <summary>
        /// The prefix is built once and cached until Reset; changing CalibrationType afterwards
        /// does not rename files already derived from it.
        /// </summary>
        private string FileNamePrefix
        {
            //prefix for naming files associated with the quick calibration that is uses the date as part
            //of the filename
            get
            {
                if (_strFnamePrefix == "")
                {
                    string strFnamePrefix = "";

                    // Types not listed in the switch get no text part and only the timestamp.
                    switch (CalibrationType)
                    {
                        case CalType.Quick:
                        case CalType.DataCollection:
                            strFnamePrefix = "Quick Calibration_";
                            break;
                        case CalType.Angle:
                            strFnamePrefix = "Angle_";
                            break;
                        case CalType.FactoryAngle:
                            strFnamePrefix = "Factory Angle Calibration_";
                            break;
                        case CalType.B89Verifiction:
                            strFnamePrefix = "B89Verification_";
                            break;
                        case CalType.B89LiteVerification:
                            strFnamePrefix = "B89LiteVerification_";
                            break;
                    }

                    //using now, always append the date motifer to the text
                    DateTime dtNow = DateTime.Now;

                    // The timestamp is zero-padded, for example 5 January at 9:03:07 gives
                    // "2024-01-05-09-03-07_", so names sort by time, with resolution of one
                    // second.
                    strFnamePrefix += string.Format("{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}_",
                        dtNow.Year, dtNow.Month, dtNow.Day, dtNow.Hour, dtNow.Minute, dtNow.Second);

                    _strFnamePrefix = strFnamePrefix;
                }

                return _strFnamePrefix;
            }
        }
        #endregion calibration flags

        /// <summary>
        /// This default stays until a version 3 or later file supplies its own value; Reset does
        /// not restore it.
        /// </summary>
        double _dB89ReferenceLength = 2.30; // default value for a normal B89 verification
        /// <summary>
        /// Measure of the separation between the 2 reflectors for the B89
        /// </summary>
        public double B89ReferenceLength
        {
            get
            {
                return _dB89ReferenceLength;
            }
            set
            {
                _dB89ReferenceLength = value;
            }
        }

        #region File Writing Section

        public void AppendEndOnRawDataLog(string filename)
        {
            // With no reference measurements nothing is written and the file is not created.
            if (_b89RefLenMeasurements == null)
                return;

            try
            {
                // Opens in append mode, so repeated calls add to the same log rather than
                // overwrite it.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(filename, true)) // true --> append
                {
                    // Minus one stands for no data set in the raw line; rows are numbered from 1.
                    int nDataSet = -1; //no data set concept in this context.
                    int i = 1;
                    foreach (ICalDriveFileMeasurement m in _b89RefLenMeasurements)
                    {
                        string strMeas = m.ToRawDataString(nDataSet, i++, true);
                        file.WriteLine(strMeas);
                    }

                }
            }
            catch (Exception)
            {
                // No action.
            }

        }

        /// <summary>
        /// Write the contents of the CalSettingsData to an xml file
        /// </summary>
        /// <param name="xw">XmlWriter</param>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalSettingsData");
            xw.WriteAttributeString("Version", Version.ToString());
            xw.WriteAttributeString("IsReadOnly", IsReadOnly.ToString());
            // The enum is stored by name, and reading parses the name, so renaming an enum member
            // breaks older files.
            xw.WriteAttributeString("CalType", _calType.ToString());
            xw.WriteAttributeString("DriveFileName", _strDriveFile);
            xw.WriteAttributeString("FBBDriveFileName", _strFBBDriveFile);
            xw.WriteAttributeString("OperatorName", _strOperatorName);
            xw.WriteAttributeString("ScannerName", _strScannerName);
            xw.WriteAttributeString("OutputDir", _strOutputDir);
            xw.WriteAttributeString("DataCollectionSkipTrihedral", this.DataCollectionSkipTrihedral.ToString());
            xw.WriteAttributeString("DataCollectionNbViews", this.DataCollectionNbViews.ToString());
            // The "R" format with invariant culture lets the double come back bit for bit
            // regardless of the machine's locale.
            xw.WriteAttributeString("B89ReferenceLength", _dB89ReferenceLength.ToString("R", CultureInfo.InvariantCulture));

            // Child elements are written in a fixed order, inner view, then FBB, then
            // measurements; XmlDeserialize checks for them only in that order.
            if (_driveFile != null)
            {
                xw.WriteStartElement("InnerViewDriveFile");
                _driveFile.XmlSerialize(xw);
                xw.WriteEndElement();
            }

            if (_driveFileFBB != null)
            {
                xw.WriteStartElement("FBBDriveFile");
                _driveFileFBB.XmlSerialize(xw);
                xw.WriteEndElement();
            }

            if (_b89RefLenMeasurements != null)
            {
                xw.WriteStartElement("B89ReferenceLengthMeasurements");
                // Entries are cast to CalDriveFileMeasurement, so any other
                // ICalDriveFileMeasurement in the list throws here.
                foreach (CalDriveFileMeasurement driveFileMeasurement in _b89RefLenMeasurements)
                {
                    driveFileMeasurement.XmlSerialize(xw, true);
                }

                xw.WriteEndElement();
            }

            xw.WriteEndElement();
        }


        /// <summary>
        ///read the file that was opened
        /// </summary>
        /// <param name="xr"></param>
        /// <exception cref="System.Exception"></exception>
        public override void XmlDeserialize(XmlReader xr)
        {
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalSettingsData")
                throw new Exception("Invalid XML Encountered in ClrCalSettingsData");

            // All version 1 attributes are read without checking they exist; when MoveToAttribute
            // fails the reader stays put and Value is read from the wrong node.
            xr.MoveToAttribute("Version");
            int nVer = Int32.Parse(xr.Value, CultureInfo.InvariantCulture);

            xr.MoveToAttribute("IsReadOnly");
            this.IsReadOnly = Boolean.Parse(xr.Value);

            xr.MoveToAttribute("CalType");
            _calType = (CalType)Enum.Parse(_calType.GetType(), xr.Value, true);

            xr.MoveToAttribute("DriveFileName");
            _strDriveFile = xr.Value;

            xr.MoveToAttribute("FBBDriveFileName");
            _strFBBDriveFile = xr.Value;

            xr.MoveToAttribute("OperatorName");
            _strOperatorName = xr.Value;

            xr.MoveToAttribute("ScannerName");
            _strScannerName = xr.Value;

            xr.MoveToAttribute("OutputDir");
            // The file's folder is kept aside because the registry value takes precedence and this
            // one is only a fallback.
            string strOutputDir = xr.Value; // Keep for later;  check against the user setting, etc.

            // The data collection flags exist from version 2 on; older files keep whatever values
            // the object already held.
            if (nVer > 1)
            {
                xr.MoveToAttribute("DataCollectionSkipTrihedral");
                this.DataCollectionSkipTrihedral = Boolean.Parse(xr.Value);
                xr.MoveToAttribute("DataCollectionNbViews");
                // Unlike the other numbers this one is parsed with the current culture.
                this.DataCollectionNbViews = Int32.Parse(xr.Value);
            }

            // The reference length was added in version 3, so older files keep the current
            // in-memory length.
            if (nVer > 2)
            {
                xr.MoveToAttribute("B89ReferenceLength");
                _dB89ReferenceLength = double.Parse(xr.Value, CultureInfo.InvariantCulture);
            }

            // Moves from the start element to its first child or, for an empty element, past it.
            xr.MoveToElement();
            bool bIsEmpty = xr.IsEmptyElement;
            xr.Read();

            // Each optional child is tested only in the written order; a child placed earlier in
            // the file than expected is not recognised.
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "InnerViewDriveFile")
            {
                // Steps inside the wrapper so the drive file sees its own element, then
                // ReadEndElement closes the wrapper.
                xr.Read();
                _driveFile = new CalDriveFile();
                _driveFile.XmlDeserialize(xr);
                xr.ReadEndElement();
            }

            // Optional FBBDrivFile
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "FBBDriveFile")
            {
                xr.Read();
                _driveFileFBB = new CalDriveFile();
                _driveFileFBB.XmlDeserialize(xr);
                xr.ReadEndElement();
            }

            // Parse the B89 Reference Length info
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "B89ReferenceLengthMeasurements")
            {
                xr.Read();
                // An existing list is cleared and reused, so a caller holding the same list sees
                // the loaded entries.
                if (_b89RefLenMeasurements == null)
                    _b89RefLenMeasurements = new List<ICalDriveFileMeasurement>();
                else
                    _b89RefLenMeasurements.Clear();

                // Each measurement's own XmlDeserialize must advance the reader, otherwise this
                // loop never ends.
                while (xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalDriveFileMeasurement")
                {
                    CalDriveFileMeasurement cdfm = new CalDriveFileMeasurement();
                    cdfm.XmlDeserialize(xr);
                    _b89RefLenMeasurements.Add(cdfm);
                }
                xr.ReadEndElement();
            }

            // Closes the settings element when it had children.
            if (!bIsEmpty)
                xr.ReadEndElement();

            // CreateSubKey opens the key, creating it if needed, so loading the file can leave an
            // empty key in the user's registry.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR\Calibration");
            if (key != null)
            {
                // A registry folder, when present, replaces the folder stored in the file.
                Object regObj = key.GetValue("OutputDir");
                if (regObj != null)
                {
                    _strOutputDir = (string)regObj;
                }
                else
                    _strOutputDir = strOutputDir;
            }
            else
                _strOutputDir = strOutputDir;

            // An empty or missing folder falls back first to the file's folder, then to C:\, so
            // OutputDir always ends up set.
            if (_strOutputDir == null || _strOutputDir == "" || !Directory.Exists(_strOutputDir))
            {
                // When the registry and file name the same missing folder there is no point
                // testing it twice, so C:\ is used at once.
                if (!strOutputDir.Equals(_strOutputDir))
                {
                    _strOutputDir = strOutputDir;

                    if (_strOutputDir == null || _strOutputDir == "" || !Directory.Exists(_strOutputDir))
                        _strOutputDir = @"C:\";
                }
                else
                    _strOutputDir = @"C:\";
            }
        }

        #endregion File Writing Section

        /// <summary>
        /// indicates the version number of this Settings data object
        /// </summary>
        public override int Version
        {
            get { return c_nVerNum; }
        }

        /// <summary>
        ///  determines if the calibration should skip the validation checks
        /// </summary>
        /// <returns></returns>
        public bool BypassQuickCompValidationChecks
        {
            get
            {
                bool bBypass = false;

                // The bypass is read from the registry each time the property is read, so a change
                // applies without reloading.
                RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\AlbeNex\LR\Calibration");
                if (key != null)
                {
                    Object regObj = key.GetValue("BypassQuickCompValidationChecks");
                    if (regObj != null)
                    {
                        // Only a string value equal to "true", in any case, turns the bypass on; a
                        // value of any other type makes the cast give null and throws.
                        bBypass = ((regObj as string).ToLower() == "true");
                    }
                }

                // The bypass applies only to Quick and DataCollection calibrations, whatever the
                // registry says.
                return bBypass
                    && (ParentData.Settings.CalibrationType == CalType.Quick || ParentData.Settings.CalibrationType == CalType.DataCollection);
            }
        }

        /// <summary>
        /// enum for the types of tooling balls available
        /// </summary>
        public enum TBMeasurementType
        {
            /// <summary>Shiny TB</summary>
            ShinyToolingBall = 0,

            /// <summary>Matte TB</summary>
            MatteToolingBall = 1,
        }

        #endregion Properties
    }
}
