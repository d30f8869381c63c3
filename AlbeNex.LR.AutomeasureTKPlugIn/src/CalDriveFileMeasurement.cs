/*
 * Holds one target measurement: measured and nominal XYZ, azimuth/elevation/range, confidence,
 * search radius, temperature, and optional environment and laser readings. It moves data between
 * three formats: a 13-field column-keyed line read by Parse, a fixed-position tab-separated raw
 * line read by ParseFromRawData and written by ToRawDataString, and XML attributes handled by
 * XmlSerialize and XmlDeserialize. X, Y, Z, Xnom, Ynom, Znom, Az, El and Range have no storage of
 * their own; they read and write through the Point, PointNom and AER objects. Copying goes through
 * CopyFrom, which the copy constructor and Clone both use.
 */
namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    using System;
    using System.Globalization;
    using System.Text;
    using System.Xml;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.MathLib;
    using AlbeNex.LR.Core6;
    using Math = System.Math;

    /// <summary>This class represents a measurement taken on a Cal Drive File.</summary>
    internal class CalDriveFileMeasurement : System.ICloneable, IXmlSerializable, IXmlSerializableBase
    {
        /// <summary>
        /// Version number for XML serialize
        /// Note: Change this version number when the assumption of XML serialize and deserialize
        /// is changed such as an attribute is added or changed to be
        /// mandatory. The assumption is currently:
        /// version 0: MeasurementComplete, TargetName, TargetType, Confidence, X, Y, Z, Xnom, Ynom, Znom, Range, Az, El
        /// version 1: in addition to above, SearchRadius, Temperature, FrontSite
        /// version 2: in addition to above, DriftVerification
        /// version 3: in addition to above, MeasurementTime
        /// version 4: in addition to above, Temperature Environment (B89SignedError, AirPressure, TemperatureAir, TemperatureHead, TemperatureLOOven, Humidity, InclinationPitch, InclinationRoll, TemperatureOuterOven)
        ///                                  Laser IRLaserPD (fPD, mA, mA, %), FiberLaserCurrent, IRLaserCurrent, IRLaserTEC (%), InnerOvenTEC, OuterOvenTEC (%), FiberLaserPD (µW) during measurement
        /// </summary>
        private const int c_nVerNum = 4;

        /// <summary>The cal drive file that this measurement is on.</summary>
        private CalDriveFile _DriveFile;

        /// <summary>The point in space of the target.</summary>
        private AsiPoint3D _Point = new AsiPoint3D();

        /// <summary>The point in space ideally of the target.</summary>
        private AsiPoint3D _PointNom = new AsiPoint3D();

        /// <summary>The aer of the target center.</summary>
        private AzElRange _AER = new AzElRange();

        /// <summary>Value indicating whether the measurement is complete.</summary>
        private bool _MeasurementComplete;

        /// <summary>The target Name.</summary>
        private string _TargetName;

        /// <summary>The target Type.</summary>
        private TargetType _TargetType;

        /// <summary>The target confidence.</summary>
        private double _Confidence;

        /// <summary>Value indicating whether this measurement is from the front site.</summary>
        private bool _FrontSite = true;

        /// <summary>
        /// Search radius in the data's linear units; Parse scales it by rLinearConversion like the
        /// coordinates, and it is stored in XML from version 1 on.
        /// </summary>
        private double _SearchRadius;
        /// <summary>The track/laser tracker temperature during this measurement.</summary>
        private double _Temperature;
        /// <summary>
        /// Only stored and passed along; it is filled from XML version 2 and later and never set by
        /// either line parser.
        /// </summary>
        private bool _bDriftVerification;
        /// <summary>
        /// Starts as the local clock time at construction. CopyFrom and XML version 3 or later
        /// replace it; ToRawDataString turns it into Unix seconds.
        /// </summary>
        private DateTime _measurementTime = DateTime.Now;

        /// <summary>
        /// Environment block: filled from raw-data fields 12 to 19 when extended info is present,
        /// and written by both output methods only when extended info is requested. B89MPE and
        /// B89SignedError have no raw-data field and travel only through XML.
        /// </summary>
        private double _B89MPE;
        private double _B89SignedError;
        private double _AirPressure;
        private double _TemperatureAir;
        private double _TemperatureHead;
        private double _TemperatureLOOven;
        private double _Humidity;
        private double _InclinationPitch;
        private double _InclinationRoll;
        private double _TemperatureOuterOven;

        /// <summary>
        /// Laser block: raw-data fields 20 to 26, parsed straight into these fields by
        /// ParseFromRawData and written in the same order by ToRawDataString.
        /// </summary>
        private double _IRLaserPD;
        private double _FiberLaserCurrent;
        private double _IRLaserCurrent;
        private double _IRLaserTEC;
        private double _InnerOvenTEC;
        private double _OuterOvenTEC;
        private double _FiberLaserPD;

        /// <summary>Initializes a new instance of the <see cref="CalDriveFileMeasurement"/> class.</summary>
        public CalDriveFileMeasurement()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="CalDriveFileMeasurement"/> class.</summary>
        /// <param name="df">The drive file this mesurement is from.</param>
        /// <param name="strs">Strings from a parsed line from the CalDriveFile file.</param>
        /// <param name="arrColumns">Column headers.</param>
        /// <param name="rLinearConversion">The linear conversion for this data, if needed. The legacy m/ft to data's native m/ft conversion.</param>
        public CalDriveFileMeasurement(CalDriveFile df, string[] strs, System.Collections.Generic.List<string> arrColumns, double rLinearConversion)
        {
            this.DriveFile = df;
            // Parse throws if the line or header list is not exactly 13 entries, or if a number
            // fails to parse, so this constructor can throw too.
            this.Parse(strs, arrColumns, rLinearConversion);
        }

        /// <summary>Initializes a new instance of the <see cref="CalDriveFileMeasurement"/> class.</summary>
        /// <param name="dfmIn">The measurement to be copied.</param>
        public CalDriveFileMeasurement(CalDriveFileMeasurement dfmIn)
        {
            // The field initializers have already created this instance's own Point, PointNom and
            // AER, and CopyFrom writes the source's values into them.
            this.CopyFrom(dfmIn);
        }

        /// <summary>Copy contents of another CalDriveFileMeasurement into this one.</summary>
        /// <param name="dfmIn">The measurment to be copied.</param>
        public void CopyFrom(CalDriveFileMeasurement dfmIn)
        {
            // Only the DriveFile reference is taken as is, so the copy and the source point at the
            // same drive file.
            this.DriveFile = dfmIn.DriveFile;
            this.MeasurementComplete = dfmIn.MeasurementComplete;
            this.TargetName = dfmIn.TargetName;
            this.TargetType = dfmIn.TargetType;
            this.Confidence = dfmIn.Confidence;
            // These go through the coordinate setters into this instance's Point, PointNom and
            // AER; the source's objects are not assigned here.
            this.X = dfmIn.X;
            this.Y = dfmIn.Y;
            this.Z = dfmIn.Z;
            this.Xnom = dfmIn.Xnom;
            this.Ynom = dfmIn.Ynom;
            this.Znom = dfmIn.Znom;
            this.Range = dfmIn.Range;
            this.Az = dfmIn.Az;
            this.El = dfmIn.El;
            this.SearchRadius = dfmIn.SearchRadius;
            this.FrontSite = dfmIn.FrontSite;
            this.Temperature = dfmIn.Temperature;
            this.DriftVerification = dfmIn.DriftVerification;
            // Copies the backing field so the copy keeps the source's time instead of the
            // construction time set by the initializer.
            this._measurementTime = dfmIn._measurementTime;

            this.B89MPE = dfmIn.B89MPE;
            this.B89SignedError = dfmIn.B89SignedError;
            this.AirPressure = dfmIn.AirPressure;
            this.TemperatureAir = dfmIn.TemperatureAir;
            this.TemperatureHead = dfmIn.TemperatureHead;
            this.TemperatureLOOven = dfmIn.TemperatureLOOven;
            this.Humidity = dfmIn.Humidity;
            this.InclinationPitch = dfmIn.InclinationPitch;
            this.InclinationRoll = dfmIn.InclinationRoll;
            this.TemperatureOuterOven = dfmIn.TemperatureOuterOven;

            this.IRLaserPD = dfmIn.IRLaserPD;
            this.FiberLaserCurrent = dfmIn.FiberLaserCurrent;
            this.IRLaserCurrent = dfmIn.IRLaserCurrent;
            this.IRLaserTEC = dfmIn.IRLaserTEC;
            this.InnerOvenTEC = dfmIn.InnerOvenTEC;
            this.OuterOvenTEC = dfmIn.OuterOvenTEC;
            this.FiberLaserPD = dfmIn.FiberLaserPD;
        }

        /// <summary>Gets or sets the drive file.</summary>
        /// <value>The drive file.</value>
        public CalDriveFile DriveFile
        {
            get { return this._DriveFile; }

            set { this._DriveFile = value; }
        }

        /// <summary>Gets or sets a value indicating whether measurement complete.</summary>
        /// <value><c>true</c> if this measurement is complete; otherwise, <c>false</c>.</value>
        public bool MeasurementComplete
        {
            get { return this._MeasurementComplete; }

            set { this._MeasurementComplete = value; }
        }

        /// <summary>Gets or sets the target name.</summary>
        /// <value>The name of the target.</value>
        public string TargetName
        {
            get { return this._TargetName; }

            set { this._TargetName = value; }
        }

        /// <summary>Gets or sets the target type.</summary>
        /// <value>The type of the target.</value>
        public TargetType TargetType 
        { 
            get { return this._TargetType; } 
            set { this._TargetType = value; } 
        }

        /// <summary>Gets or sets the confidence.</summary>
        /// <value>The confidence.</value>
        public double Confidence
        {
            get { return this._Confidence; }

            set { this._Confidence = value; }
        }

        /// <summary>Gets or sets the x.</summary>
        /// <value>The x.</value>
        public double X
        {
            // Reads through Point on every access, so assigning a different Point object changes
            // what X, Y and Z report.
            get { return this.Point.X; }

            set 
            {
                this.Point.X = value;
            }
        }

        /// <summary>Gets or sets the y.</summary>
        /// <value>The y.</value>
        public double Y
        {
            get { return this.Point.Y; }

            set { this.Point.Y = value; }
        }

        /// <summary>Gets or sets the z.</summary>
        /// <value>The z.</value>
        public double Z
        {
            get { return this.Point.Z; }

            set { this.Point.Z = value; }
        }

        /// <summary>Gets or sets the x.</summary>
        /// <value>The x.</value>
        public double Xnom
        {
            // Same pattern as X, but backed by PointNom, the ideal position that Parse and XML can
            // fill but ParseFromRawData leaves as it is.
            get { return this.PointNom.X; }

            set { this.PointNom.X = value; }
        }

        /// <summary>Gets or sets the y.</summary>
        /// <value>The y.</value>
        public double Ynom
        {
            get { return this.PointNom.Y; }

            set { this.PointNom.Y = value; }
        }

        /// <summary>Gets or sets the z.</summary>
        /// <value>The z.</value>
        public double Znom
        {
            get { return this.PointNom.Z; }

            set { this.PointNom.Z = value; }
        }

        /// <summary>Gets or sets the range.</summary>
        /// <value>The range.</value>
        public double Range
        {
            // Backed by AER. Parse scales it by rLinearConversion, while ParseFromRawData stores
            // the raw value.
            get { return this.AER.Range; }

            set { this.AER.Range = value; }
        }

        /// <summary>Gets or sets the Az.</summary>
        /// <value>The Az.</value>
        public double Az
        {
            // Radians once stored: Parse converts from degrees, while ParseFromRawData and XML
            // store the value as read.
            get { return this.AER.Az; }

            set { this.AER.Az = value; }
        }

        /// <summary>Gets or sets the El.</summary>
        /// <value>The El.</value>
        public double El
        {
            get { return this.AER.El; }

            set { this.AER.El = value; }
        }

        /// <summary>Gets or sets the Search Radius for targets found during measurement.</summary>
        /// <value>Search Radius for targets found during measurement.</value>
        public double SearchRadius
        {
            get { return this._SearchRadius; }

            set { this._SearchRadius = value; }
        }

        /// <summary>Gets or sets the temperature during measurement of the target.</summary>
        /// <value>Temperature in Fahrenheit.</value>
        public double Temperature
        {
            get { return this._Temperature; }

            set { this._Temperature = value; }
        }

        /// <summary>Gets or sets a value indicating whether the measurement was made with the indicated tooling ball on the front site vs. the back site.</summary>
        /// <value>A value indicating whether on the front site.</value>
        public bool FrontSite
        {
            get { return this._FrontSite; }

            set { this._FrontSite = value; }
        }

        /// <summary>
        /// Flag carried in XML from version 2 on; it has no raw-data field.
        /// </summary>
        public bool DriftVerification
        {
            get { return _bDriftVerification; }
            set { _bDriftVerification = value; }
        }

        /// <summary>The measurement Time</summary>
        /// <value>The time the measurement was taken.</value>
        public DateTime MeasurementTime
        {
            get { return _measurementTime; }
            set { _measurementTime = value; }
        }

        /// <summary>
        /// Plain pass-through properties over the environment fields; XmlDeserialize sets them
        /// through these setters, and CopyFrom copies them one by one.
        /// </summary>
        public Double B89MPE { get { return _B89MPE; } set { _B89MPE = value; } }
        public Double B89SignedError { get { return _B89SignedError; } set { _B89SignedError = value; } }
        public Double AirPressure { get { return _AirPressure; } set { _AirPressure = value; } }
        public Double TemperatureAir { get { return _TemperatureAir; } set { _TemperatureAir = value; } }
        public Double TemperatureHead { get { return _TemperatureHead; } set { _TemperatureHead = value; } }
        public Double TemperatureLOOven { get { return _TemperatureLOOven; } set { _TemperatureLOOven = value; } }
        public Double Humidity { get { return _Humidity; } set { _Humidity = value; } }
        public Double InclinationPitch { get { return _InclinationPitch; } set { _InclinationPitch = value; } }
        public Double InclinationRoll { get { return _InclinationRoll; } set { _InclinationRoll = value; } }
        public Double TemperatureOuterOven { get { return _TemperatureOuterOven; } set { _TemperatureOuterOven = value; } }

        /// <summary>
        /// Pass-through properties over the laser fields; ParseFromRawData skips these setters and
        /// parses straight into the backing fields.
        /// </summary>
        public Double IRLaserPD { get { return _IRLaserPD; } set { _IRLaserPD = value; } }
        public Double FiberLaserCurrent { get { return _FiberLaserCurrent; } set { _FiberLaserCurrent = value; } }
        public Double IRLaserCurrent { get { return _IRLaserCurrent; } set { _IRLaserCurrent = value; } }
        public Double IRLaserTEC { get { return _IRLaserTEC; } set { _IRLaserTEC = value; } }
        public Double InnerOvenTEC { get { return _InnerOvenTEC; } set { _InnerOvenTEC = value; } }
        public Double OuterOvenTEC { get { return _OuterOvenTEC; } set { _OuterOvenTEC = value; } }
        public Double FiberLaserPD { get { return _FiberLaserPD; } set { _FiberLaserPD = value; } }

        /// <summary>Gets or sets the point in space of the target.</summary>
        /// <value>The point in space of the target geometric center.</value>
        public AsiPoint3D Point
        {
            get { return this._Point; }
            // Whatever object is assigned here becomes the storage for X, Y and Z, so sharing one
            // object between two measurements makes their coordinates move together.
            set { this._Point = value; }
        }

        /// <summary>Gets or sets the point in space ideally of the target.</summary>
        /// <value>The point in space ideally of the target geometric center.</value>
        public AsiPoint3D PointNom
        {
            get { return this._PointNom; }
            set { this._PointNom = value; }
        }

        /// <summary>Gets or sets the aer in space of the target.</summary>
        /// <value>The az,el,range in space of the target geometric center.</value>
        public AzElRange AER
        {
            get { return this._AER; }
            set { this._AER = value; }
        }

        /// <summary>Parse from string fields.</summary>
        /// <param name="strs">Strings from a parsed line from the CalDriveFile file.</param>
        /// <param name="arrColumns">Column headers names.</param>
        /// <param name="rLinearConversion">The linear conversion for this data, if needed. The legacy m/ft to data's native m/ft conversion.</param>
        public void Parse(string[] strs, System.Collections.Generic.List<string> arrColumns, double rLinearConversion)
        {
            // Both the values and the headers must number exactly 13, else a plain Exception is
            // thrown before any field is touched.
            if ((strs.Length != 13) || (arrColumns.Count != 13))
            {
                throw new System.Exception();
            }

            // Each value is paired with the header at the same index, so column order can vary.
            // Headers are matched exactly and case-sensitively, unmatched headers are skipped, and
            // if a header repeats, the later column wins.
            for (int i = 0; i < 13; i++)
            {
                switch (arrColumns[i])
                {
                    case "TargetName":
                        this.TargetName = strs[i];
                        break;
                    case "TargetType":
                        // The sign is dropped before the cast, so "-3" and "3" both give type 3.
                        this.TargetType = (TargetType)System.Math.Abs(int.Parse(strs[i]));
                        break;
                    case "Confidence":
                        // Confidence is unitless, so unlike the coordinates it is not multiplied
                        // by rLinearConversion.
                        this.Confidence = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "X":
                        // Linear values are multiplied into the data's native unit; with
                        // rLinearConversion 0.3048, a field of "10" is stored as 3.048.
                        this.X = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                    case "Y":
                        this.Y = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                    case "Z":
                        this.Z = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                    case "Xnom":
                        this.Xnom = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                    case "Ynom":
                        this.Ynom = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                    case "Znom":
                        this.Znom = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                    case "Range":
                        this.Range = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                    case "Az":
                        // Degrees to radians: a field of "90" becomes 90 × π / 180 ≈ 1.5708.
                        this.Az = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * System.Math.PI / 180;
                        break;
                    case "El":
                        this.El = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * System.Math.PI / 180;
                        break;
                    case "SearchRadius":
                        this.SearchRadius = double.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture) * rLinearConversion;
                        break;
                }
            }
        }

        /// <summary>
        /// Fills this measurement from one raw-data line and returns false instead of throwing when
        /// the line does not fit. Az, El and Range are taken as written, with no degree or unit
        /// conversion, and nominal values and search radius are left untouched.
        /// </summary>
        public bool ParseFromRawData(string[] strs, bool extendedInfo)
        {
            // The raw line must have exactly 12 fields, or 27 with extended info. Index 0 to 2
            // carry view, target and hit count, which this method does not read.
            if (strs.Length != (extendedInfo ? 27 : 12))
            {
                // A wrong field count is rejected before any field is written.
                return false;
            }

            int nTargetType = 0;
            // Az, El and Range are parsed straight into AER, so if a later field fails, the method
            // returns false with these already replaced (TryParse leaves 0 on failure). The rest
            // of this block goes into locals and reaches the instance only after everything
            // parses.
            if (!double.TryParse(strs[3], NumberStyles.Float, CultureInfo.InvariantCulture, out this.AER.Az) ||
                !double.TryParse(strs[4], NumberStyles.Float, CultureInfo.InvariantCulture, out this.AER.El) ||
                !double.TryParse(strs[5], NumberStyles.Float, CultureInfo.InvariantCulture, out this.AER.Range) ||
                !double.TryParse(strs[6], NumberStyles.Float, CultureInfo.InvariantCulture, out double rConfidence) ||
                !double.TryParse(strs[7], NumberStyles.Float, CultureInfo.InvariantCulture, out double rCoordinateX) ||
                !double.TryParse(strs[8], NumberStyles.Float, CultureInfo.InvariantCulture, out double rCoordinateY) ||
                !double.TryParse(strs[9], NumberStyles.Float, CultureInfo.InvariantCulture, out double rCoordinateZ) ||
                !double.TryParse(strs[10], NumberStyles.Float, CultureInfo.InvariantCulture, out double rTemperature) ||
                !int.TryParse(strs[11], NumberStyles.Float, CultureInfo.InvariantCulture, out nTargetType)
                )
            {
                return false;
            }
            if (extendedInfo)
            {
                // The extended readings are also parsed in place, so a failure here returns false
                // after AER and any earlier extended fields have been overwritten, while Point,
                // Confidence, Temperature and TargetType keep their old values.
                if (!double.TryParse(strs[12], NumberStyles.Float, CultureInfo.InvariantCulture, out this._AirPressure) ||
                    !double.TryParse(strs[13], NumberStyles.Float, CultureInfo.InvariantCulture, out this._TemperatureAir) ||
                    !double.TryParse(strs[14], NumberStyles.Float, CultureInfo.InvariantCulture, out this._TemperatureHead) ||
                    !double.TryParse(strs[15], NumberStyles.Float, CultureInfo.InvariantCulture, out this._TemperatureLOOven) ||
                    !double.TryParse(strs[16], NumberStyles.Float, CultureInfo.InvariantCulture, out this._Humidity) ||
                    !double.TryParse(strs[17], NumberStyles.Float, CultureInfo.InvariantCulture, out this._InclinationPitch) ||
                    !double.TryParse(strs[18], NumberStyles.Float, CultureInfo.InvariantCulture, out this._InclinationRoll) ||
                    !double.TryParse(strs[19], NumberStyles.Float, CultureInfo.InvariantCulture, out this._TemperatureOuterOven) ||

                    !double.TryParse(strs[20], NumberStyles.Float, CultureInfo.InvariantCulture, out this._IRLaserPD) ||
                    !double.TryParse(strs[21], NumberStyles.Float, CultureInfo.InvariantCulture, out this._FiberLaserCurrent) ||
                    !double.TryParse(strs[22], NumberStyles.Float, CultureInfo.InvariantCulture, out this._IRLaserCurrent) ||
                    !double.TryParse(strs[23], NumberStyles.Float, CultureInfo.InvariantCulture, out this._IRLaserTEC) ||
                    !double.TryParse(strs[24], NumberStyles.Float, CultureInfo.InvariantCulture, out this._InnerOvenTEC) ||
                    !double.TryParse(strs[25], NumberStyles.Float, CultureInfo.InvariantCulture, out this._OuterOvenTEC) ||
                    !double.TryParse(strs[26], NumberStyles.Float, CultureInfo.InvariantCulture, out this._FiberLaserPD)
                )
                {
                    return false;
                }
            }
            // The coordinates are written only once every field has parsed, so a rejected line
            // never changes Point.
            this.Point.XYZ(rCoordinateX, rCoordinateY, rCoordinateZ);

            this.Confidence = rConfidence;
            this.Temperature = rTemperature;
            // 200 is an encoding, not an enum value: it stands for SMR1_5_STRAIGHT measured on the
            // back site. ToRawDataString produces the same code, so the pair survives a round
            // trip. Any other number is cast to TargetType directly and counted as front site.
            if (nTargetType == 200)
            {
                this.TargetType = TargetType.SMR1_5_STRAIGHT;
                this.FrontSite = false;
            }
            else
            {
                this.TargetType = (TargetType)nTargetType;
                this.FrontSite = true;
            }
            // Reached only after a full successful parse; every early return leaves the completion
            // flag as it was.
            this._MeasurementComplete = true;

            return true;
        }

        /// <summary>
        /// Builds one tab-separated raw-data line in the field order ParseFromRawData reads: view,
        /// target, hit count, Az, El, Range, confidence, X, Y, Z, temperature, type, then 15
        /// extended fields if requested, then the Unix time. Every field, the last included, is
        /// followed by a tab.
        /// </summary>
        public string ToRawDataString(int nView, int nTarget, bool extendedInfo)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(nView.ToString());
            sb.Append("\t");
            sb.Append(nTarget.ToString());
            sb.Append("\t");
            // The hit count is always written as 1.
            sb.Append("1");  // hit count
            sb.Append("\t");

            // Works on local aer and point so the flip below does not reassign this instance's AER
            // or Point fields.
            AzElRange aer = new AzElRange(this._AER);
            AsiPoint3D point = new AsiPoint3D(this.Point);

            // sin(2 × rAngle) equals sin(π/2 − El), which is cos(El). With El = 0.5 rad it is
            // about 0.878, so there is no flip; with El = 2.0 rad it is about −0.416, so the flip
            // happens. Writing the test as !(… >= 0) also sends a NaN elevation into the flip
            // branch.
            double rAngle = (Math.PI / 2 - aer.El) / 2;
            if (!(Math.Sin(2 * rAngle) >= 0))     // >= PI : flipped
            {
                aer = aer.Flip();
                // After a flip, the written XYZ is recomputed from the flipped angles, not taken
                // from this.Point, so the coordinates match the angles on the line.
                point = aer.ToAsiPoint3D();
            }

            // "R" with the invariant culture writes a value that parses back to the same double
            // with a '.' decimal separator, which is what the invariant TryParse on the reading
            // side expects.
            sb.Append(aer.Az.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");
            sb.Append(aer.El.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");
            sb.Append(aer.Range.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");

            sb.Append(this.Confidence.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");
            sb.Append(point.X.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");
            sb.Append(point.Y.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");
            sb.Append(point.Z.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");
            sb.Append(Temperature.ToString("R", CultureInfo.InvariantCulture));
            sb.Append("\t");

            // Reverses the 200 decoding in ParseFromRawData: only a back-site SMR1_5_STRAIGHT is
            // written as 200, and every other combination is written as its enum number.
            int nTargetType = (int)this.TargetType;
            if (this.TargetType == TargetType.SMR1_5_STRAIGHT && !this.FrontSite)
            {
                nTargetType = 200;
            }

            sb.Append(nTargetType.ToString());
            sb.Append("\t");

            // The 15 extended values are written in the same order as raw-data indices 12 to 26.
            if (extendedInfo)
            {
                sb.Append(this._AirPressure.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._TemperatureAir.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._TemperatureHead.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._TemperatureLOOven.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._Humidity.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._InclinationPitch.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._InclinationRoll.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._TemperatureOuterOven.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");

                sb.Append(this._IRLaserPD.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._FiberLaserCurrent.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._IRLaserCurrent.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._IRLaserTEC.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._InnerOvenTEC.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._OuterOvenTEC.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
                sb.Append(this._FiberLaserPD.ToString("R", CultureInfo.InvariantCulture));
                sb.Append("\t");
            }

            // Time goes out as whole Unix seconds, so anything finer than a second is rounded off
            // in this format.
            sb.Append(ToUnixTime(this.MeasurementTime).ToString());
            sb.Append("\t");
            return sb.ToString();
        }

        /// <summary>Resets this instance.</summary>
        public void Reset()
        {
            // Only completion, confidence, and the measured XYZ and Az/El/Range are cleared; NaN
            // marks them as unmeasured. Nominal position, name, type, temperature and all readings
            // keep their values.
            this._MeasurementComplete = false;
            this._Confidence = 0;
            this.X = this.Y = this.Z = System.Double.NaN;
            this.Az = this.El = this.Range = System.Double.NaN;
        }

        /// <summary>Clones this object.</summary>
        public object Clone()
        {
            // Goes through CopyFrom, so the clone has its own coordinate objects but shares the
            // DriveFile reference.
            return new CalDriveFileMeasurement(this);
        }

        /// <summary>
        /// Gets the XML serialize version.
        /// </summary>
        public int XmlSerializeVersion
        {
            get
            {
                // Reported as the current version; XmlDeserialize compares the version it reads
                // against the thresholds 0 to 3 to decide which attributes must be present.
                return c_nVerNum;
            }
        }

        /// <summary>
        /// Gets the XML serialize name.
        /// </summary>
        public string XmlSerializeName
        {
            get
            {
                return "ClrCalDriveFileMeasurement";
            }
        }

        /// <summary>
        /// Serialize this measurement to XML.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        public void XmlSerialize(SerializationContext context)
        {
            // Extended readings are written only when the context carries ExtendedInfo = true;
            // when the key is missing, the default is false.
            bool bExtendedInfo = context.GetValue<bool>("ExtendedInfo", false);

            context.XmlSerializePreamble(this);
            XmlWriter writer = context.Writer;

            writer.WriteAttributeString("MeasurementComplete", this.MeasurementComplete.ToString());
            writer.WriteAttributeString("TargetName", this.TargetName);
            writer.WriteAttributeString("TargetType", this.TargetType.ToString());
            // "R" with invariant number format keeps the full double precision and a fixed decimal
            // separator, matching the invariant double.Parse in XmlDeserialize.
            writer.WriteAttributeString("Confidence", this.Confidence.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("X", this.Point.X.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("Y", this.Point.Y.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("Z", this.Point.Z.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("XNom", this.PointNom.X.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("YNom", this.PointNom.Y.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("ZNom", this.PointNom.Z.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("Az", this.AER.Az.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("El", this.AER.El.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("Range", this.AER.Range.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("SearchRadius", this.SearchRadius.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("Temperature", this.Temperature.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("FrontSite", this.FrontSite.ToString());
            writer.WriteAttributeString("DriftVerification", this.DriftVerification.ToString());
            // Stored as raw ticks, so the DateTimeKind is not kept; XmlDeserialize rebuilds the
            // time with Unspecified kind.
            writer.WriteAttributeString("MeasurementTime", this._measurementTime.Ticks.ToString());

            // The two B89 values are written on every call, outside the ExtendedInfo switch, and
            // are read back only when the stored version is above 3.
            writer.WriteAttributeString("B89MPE", this.B89MPE.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            writer.WriteAttributeString("B89SignedError", this.B89SignedError.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));

            if (bExtendedInfo)
            {
                writer.WriteAttributeString("AirPressure", this.AirPressure.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("TemperatureAir", this.TemperatureAir.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("TemperatureHead", this.TemperatureHead.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("TemperatureLOOven", this.TemperatureLOOven.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("Humidity", this.Humidity.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("InclinationPitch", this.InclinationPitch.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("InclinationRoll", this.InclinationRoll.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("TemperatureOuterOven", this.TemperatureOuterOven.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));

                writer.WriteAttributeString("IRLaserPD", this.IRLaserPD.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("FiberLaserCurrent", this._FiberLaserCurrent.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("IRLaserCurrent", this._IRLaserCurrent.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("IRLaserTEC", this._IRLaserTEC.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("InnerOvenTEC", this.InnerOvenTEC.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("OuterOvenTEC", this._OuterOvenTEC.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
                writer.WriteAttributeString("FiberLaserPD", this._FiberLaserPD.ToString("R", System.Globalization.NumberFormatInfo.InvariantInfo));
            }

            // Closes what XmlSerializePreamble opened; the attributes above must all be written
            // between these two calls.
            context.XmlSerializeConclusion();
        }

        /// <summary>
        /// Reads attributes in version order. The base set is always read, each later group only
        /// when the stored version passes its threshold, and the extended readings only if they are
        /// present.
        /// </summary>
        public void XmlDeserialize(SerializationContext context)
        {
            // nVer is the version stored with the element, which can be lower than c_nVerNum for
            // older data.
            int nVer = context.XmlDeserializePreamble(this);
            XmlReader reader = context.Reader;

            reader.MoveToAttribute("MeasurementComplete");
            this.MeasurementComplete = bool.Parse(reader.Value);
            reader.MoveToAttribute("TargetName");
            this.TargetName = reader.Value;
            reader.MoveToAttribute("TargetType");
            // The enum is parsed by name and ignores case, matching the TargetType.ToString() text
            // that XmlSerialize writes.
            this.TargetType = (TargetType)Enum.Parse(this.TargetType.GetType(), reader.Value, true);
            reader.MoveToAttribute("Confidence");
            this.Confidence = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("X");
            this.Point.X = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("Y");
            this.Point.Y = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("Z");
            this.Point.Z = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("XNom");
            this.PointNom.X = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("YNom");
            this.PointNom.Y = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("ZNom");
            this.PointNom.Z = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("Az");
            this.AER.Az = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("El");
            this.AER.El = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            reader.MoveToAttribute("Range");
            this.AER.Range = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            // Version 1 added SearchRadius, Temperature and FrontSite; for version 0 data these
            // keep their current values, and FrontSite defaults to true.
            if (nVer > 0)
            {
                reader.MoveToAttribute("SearchRadius");
                this.SearchRadius = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                reader.MoveToAttribute("Temperature");
                this.Temperature = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
                reader.MoveToAttribute("FrontSite");
                this.FrontSite = bool.Parse(reader.Value);
            }

            if (nVer > 1)
            {
                reader.MoveToAttribute("DriftVerification");
                this.DriftVerification = bool.Parse(reader.Value);
            }

            if (nVer > 2)
            {
                reader.MoveToAttribute("MeasurementTime");
                // The tick count becomes a DateTime with Unspecified kind, which ToUnixTime then
                // treats as local time when converting to UTC.
                this._measurementTime = new DateTime(long.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo));
            }

            if (nVer > 3)
            {
                reader.MoveToAttribute("B89MPE");
                this.B89MPE = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);

                reader.MoveToAttribute("B89SignedError");
                this.B89SignedError = double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo);
            }

            // Extended readings are optional whatever the version: MoveToAttribute returns false
            // when the attribute is absent, and the current value is kept. This matches
            // XmlSerialize leaving them out when ExtendedInfo is off.
            this.AirPressure = (reader.MoveToAttribute("AirPressure")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.AirPressure;
            this.TemperatureAir = (reader.MoveToAttribute("TemperatureAir")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.TemperatureAir;
            this.TemperatureHead = (reader.MoveToAttribute("TemperatureHead")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.TemperatureHead;
            this.TemperatureLOOven = (reader.MoveToAttribute("TemperatureLOOven")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.TemperatureLOOven;
            this.Humidity = (reader.MoveToAttribute("Humidity")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.Humidity;
            this.InclinationPitch = (reader.MoveToAttribute("InclinationPitch")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.InclinationPitch;
            this.InclinationRoll = (reader.MoveToAttribute("InclinationRoll")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.InclinationRoll;
            this.TemperatureOuterOven = (reader.MoveToAttribute("TemperatureOuterOven")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.TemperatureOuterOven;
            this.IRLaserPD = (reader.MoveToAttribute("IRLaserPD")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.IRLaserPD;
            this.FiberLaserCurrent = (reader.MoveToAttribute("FiberLaserCurrent")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.FiberLaserCurrent;
            this.IRLaserCurrent = (reader.MoveToAttribute("IRLaserCurrent")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.IRLaserCurrent;
            this.IRLaserTEC = (reader.MoveToAttribute("IRLaserTEC")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.IRLaserTEC;
            this.InnerOvenTEC = (reader.MoveToAttribute("InnerOvenTEC")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.InnerOvenTEC;
            this.OuterOvenTEC = (reader.MoveToAttribute("OuterOvenTEC")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.OuterOvenTEC;
            this.FiberLaserPD = (reader.MoveToAttribute("FiberLaserPD")) ? double.Parse(reader.Value, System.Globalization.NumberFormatInfo.InvariantInfo) : this.FiberLaserPD;

            // Closes what XmlDeserializePreamble opened, after all attribute reads.
            context.XmlDeserializeConclusion();
        }

        private long ToUnixTime(DateTime date)
        {
            // The epoch is in UTC, so MeasurementTime is converted to UTC before subtracting.
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Convert.ToInt64 rounds the seconds to the nearest whole number, with halves going to
            // the even neighbour: 1.5 s after the epoch gives 2, and 2.5 s also gives 2. A Local
            // or Unspecified time is first shifted to UTC by the machine's time zone.
            return Convert.ToInt64((date.ToUniversalTime() - epoch).TotalSeconds);
        }
    }
}
