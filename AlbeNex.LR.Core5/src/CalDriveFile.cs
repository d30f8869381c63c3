using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

#if CORE6
namespace AlbeNex.LR.Core6
#else
namespace AlbeNex.LR.Core5
#endif
{
    internal class CalDriveFile : ICalDriveFile, ICloneable
    {
        private const int c_nVerNum = 2;

        private int _nLineNum;
        private double _rConversion = 1;
        private AsiABGTransformationMatrix _transform = new AsiABGTransformationMatrix();
        private List<string> _arrColumns = new List<string>();
        private List<ICalDriveFileMeasurement> _arrMeasurements = new List<ICalDriveFileMeasurement>();

        public CalDriveFile()
        {
        }

        public CalDriveFile(CalDriveFile dfIn)
        {
            if (dfIn != null)
            {
                _nLineNum = dfIn._nLineNum;
                _rConversion = dfIn._rConversion;
                // The transform is copied rather than shared, so Reset or SetTransform on the copy
                // leaves the original untouched.
                _transform = new AsiABGTransformationMatrix(dfIn.Transform);

                foreach (string str in dfIn._arrColumns)
                {
                    _arrColumns.Add(str);
                }

                // Each copied measurement is pointed back at the new file so it never refers to
                // the source it was cloned from.
                foreach (CalDriveFileMeasurement cdfm in dfIn._arrMeasurements)
                {
                    CalDriveFileMeasurement newCDFM = new CalDriveFileMeasurement(cdfm);
                    newCDFM.DriveFile = this;
                    _arrMeasurements.Add(newCDFM);
                }
            }
        }


        public void Load(string strFileName)
        {
            // Everything is cleared before reading, but _rConversion and _transform keep their
            // previous values when the file lacks units or transform lines.
            _nLineNum = 0;
            _arrColumns.Clear();
            _arrMeasurements.Clear();

            using (StreamReader sr = new StreamReader(strFileName))
            {
                string strLine = "";
                while ((strLine = sr.ReadLine()) != null)
                {
                    // Counted before parsing so error messages report the 1-based number of the
                    // failing line.
                    _nLineNum++;
                    ParseLine(strLine);
                }
            }
        }

        public void Save(string strFileName)
        {
            StreamWriter sw = new StreamWriter(strFileName, false);

            // The units line always says meters while values are written without applying
            // _rConversion, so saved coordinates and ranges come out in internal units.
            sw.WriteLine(String.Format(CultureInfo.InvariantCulture, "transform = {0:R} {1:R} {2:R} {3:R} {4:R} {5:R}",
                _transform.Origin.X, _transform.Origin.Y, _transform.Origin.Z,
                _transform.Matrix.Alpha, _transform.Matrix.Beta, _transform.Matrix.Gamma));
            sw.WriteLine("units = meters");
            sw.WriteLine("columns = TargetName TargetType Confidence X Y Z Xnom Ynom Znom Range Az El SearchRadius");
            sw.WriteLine("*                  1           2         3 4 5 6    7    8    9    10 11 12           13");
            sw.WriteLine("*");
            sw.WriteLine("* TargetName Targ       Con           X           Y           Z        Xnom        Ynom        Znom      Range          Az          El SearchRad");
            sw.WriteLine("data = ascii");

            foreach (CalDriveFileMeasurement cdfm in Measurements)
            {
                string strTargetName, strTargetType, strConf, strX, strY, strZ, strRange, strAz, strEl, strSearch;

                // Fields are right-aligned to fixed widths, 32 for the name and 20 for the rest,
                // with F6 in invariant culture, so Load can split the line on spaces regardless of
                // the current locale.
                strTargetName = cdfm.TargetName.PadLeft(32, ' ');
                int nType = (int)cdfm.TargetType;
                strTargetType = nType.ToString().PadLeft(20, ' ');

                AsiPoint3D p = cdfm.AER.ToAsiPoint3D();
                // Positions are stored in instrument coordinates and written back through the
                // inverse transform, so the X, Y, Z columns are in the file's frame, the frame of
                // the transform header line.
                AsiPoint3D p1 = this.Transform.InverseMultiply(p);


                strX = String.Format(CultureInfo.InvariantCulture, "{0:F6}", p1.X).PadLeft(20, ' ');
                strY = String.Format(CultureInfo.InvariantCulture, "{0:F6}", p1.Y).PadLeft(20, ' ');
                strZ = String.Format(CultureInfo.InvariantCulture, "{0:F6}", p1.Z).PadLeft(20, ' ');

                strConf = String.Format(CultureInfo.InvariantCulture, "{0:F6}", cdfm.Confidence).PadLeft(20, ' ');
                strRange = String.Format(CultureInfo.InvariantCulture, "{0:F6}", cdfm.Range).PadLeft(20, ' ');
                // Angles are held in radians and written in degrees; pi/2 is written as 90.000000.
                strAz = String.Format(CultureInfo.InvariantCulture, "{0:F6}", cdfm.Az * 180 / Math.PI).PadLeft(20, ' ');
                strEl = String.Format(CultureInfo.InvariantCulture, "{0:F6}", cdfm.El * 180 / Math.PI).PadLeft(20, ' ');
                strSearch = String.Format(CultureInfo.InvariantCulture, "{0:F6}", cdfm.SearchRadius).PadLeft(20, ' ');

                // The same transformed X, Y, Z strings fill both the measured and the nominal
                // columns.
                sw.WriteLine(strTargetName + strTargetType + strConf + strX + strY + strZ + strX + strY + strZ + strRange + strAz + strEl + strSearch);
            }

            sw.WriteLine("trailer");
            sw.WriteLine("num lines = {0}", Measurements.Count);

            sw.Close();
        }

        public List<ICalDriveFileMeasurement> Measurements
        {
            get { return _arrMeasurements; }
        }

        /// <summary>
        /// Builds a new list on each call; removing items from it leaves the stored measurements
        /// unchanged.
        /// </summary>
        public List<ICalDriveFileMeasurement> MeasurementsMinusDrift
        {
            get
            {
                List<ICalDriveFileMeasurement> result = new List<ICalDriveFileMeasurement>();
                foreach (ICalDriveFileMeasurement cdfm in _arrMeasurements)
                {
                    if (!cdfm.DriftVerification)
                        result.Add(cdfm);
                }
                return result;
            }
        }

        public AsiABGTransformationMatrix Transform
        {
            get { return _transform; }
            set { _transform = value; }
        }

        public void Reset()
        {
            _transform.Reset();
            foreach (CalDriveFileMeasurement cdfm in Measurements)
            {
                cdfm.Reset();
            }
        }


        /// <summary>
        /// An empty target list counts as complete.
        /// </summary>
        public bool MeasurementComplete
        {
            get
            {
                foreach (CalDriveFileMeasurement cdfm in Measurements)
                {
                    if (!cdfm.MeasurementComplete)
                        return false;
                }
                return true;
            }
        }

        private void ParseLine(string str)
        {
            // Only the exact " = " spacing is stripped; "units=meters" or "units =  meters" keep
            // their equals sign or gain empty tokens and then fail the length checks in ParseUnits
            // or ParseTransform.
            string strTmp = str.Replace(" = ", " ");

            // Splitting on single characters leaves empty entries for repeated spaces or tabs, so
            // the keyword must be the first character run on the line; ParseMeasurement strips
            // those empty entries itself.
            string[] strLine = strTmp.Split(new char[] { ' ', '\t' });

            // Split always returns at least one element, so blank or whitespace-only lines are
            // skipped here before they reach the switch.
            if (strLine.Length == 0 || strTmp.Trim().Length == 0)
                return;

            switch (strLine[0].ToLower())
            {
                case "*":
                case "trailer":
                case "data":
                    break;

                case "units":
                    ParseUnits(strLine); break;
                case "transform":
                    ParseTransform(strLine); break;
                case "columns":
                    ParseColumns(strLine); break;
                case "num":
                    ParseNumLines(strLine); break;

                default:
                    ParseMeasurement(strLine); break;
            }
        }

        private void ParseUnits(string[] strs)
        {
            if (strs.Length != 2)
                throw new Exception(string.Format(AlbeNex.LR.Core.Properties.Resources.DriveFileErrorUnits, _nLineNum));

            switch (strs[1].ToLower())
            {
                case "meters":
                    // The stored factor is the reciprocal of the display conversion; for a unit
                    // whose display constant is 100 per metre, file values are multiplied by 0.01.
                    // It applies only to measurement lines after this one, since earlier lines
                    // were already converted.
                    _rConversion = 1 / AlbeNex.LR.Core.DisplayFormat.CONVERSION_METERS;
                    break;
                case "centimeters":
                    _rConversion = 1 / AlbeNex.LR.Core.DisplayFormat.CONVERSION_CENTIMETERS;
                    break;
                case "inches":
                    _rConversion = 1 / AlbeNex.LR.Core.DisplayFormat.CONVERSION_INCHES;
                    break;
                case "feet":
                    _rConversion = 1 / AlbeNex.LR.Core.DisplayFormat.CONVERSION_FEET;
                    break;
                default:
                    throw new Exception(string.Format(AlbeNex.LR.Core.Properties.Resources.DriveFileErrorUnitsUnknown, _nLineNum, strs[1]));
            }
        }

        private void ParseTransform(string[] strs)
        {
            // Extra tokens beyond the six values are ignored; a non-numeric value throws a
            // FormatException that carries no line number.
            if (strs.Length < 7)
            {
                throw new Exception(string.Format(AlbeNex.LR.Core.Properties.Resources.DriveFileErrorTransform, _nLineNum));
            }

            double[] arrTransform = new double[6];
            for (int i = 0; i < 6; i++)
            {
                arrTransform[i] = Double.Parse(strs[i + 1], CultureInfo.InvariantCulture);
            }

            _transform.SetTransform(arrTransform);
        }

        private void ParseColumns(string[] strs)
        {
            for (int i = 1; i < strs.Length; i++)
            {
                string strTmp = strs[i].Trim();

                if (strTmp.Length > 0)
                    _arrColumns.Add(strTmp);
            }
        }

        private void ParseNumLines(string[] strs)
        {
            return;
        }

        private void ParseMeasurement(string[] strs)
        {
            List<string> tmpStrs = new List<string>();
            for (int i = 0; i < strs.Length; i++)
            {
                if (strs[i].Length > 0)
                    tmpStrs.Add(strs[i]);
            }
            strs = tmpStrs.ToArray();

            // Exactly 13 non-empty fields are required, matching the 13 columns written by Save; a
            // target name containing a space splits into extra fields and is rejected here.
            if (strs.Length != 13)
            {
                throw new Exception(string.Format(AlbeNex.LR.Core.Properties.Resources.DriveFileErrorMeasurement, _nLineNum));
            }

            try
            {
                _arrMeasurements.Add(new CalDriveFileMeasurement(this, strs, _arrColumns, _rConversion));
            }
            catch (Exception)
            {
                throw new Exception(string.Format(AlbeNex.LR.Core.Properties.Resources.DriveFileErrorMeasurement, _nLineNum));
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            return new CalDriveFile(this);
        }

        #endregion

        #region IXmlSerialize Members

        public void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalDriveFile");
            xw.WriteAttributeString("Version", Version.ToString());
            xw.WriteAttributeString("LineNumber", _nLineNum.ToString());
            // "R" formatting round-trips each double exactly through the text attribute.
            xw.WriteAttributeString("Conversion", _rConversion.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("Transform-X", _transform.Origin.X.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("Transform-Y", _transform.Origin.Y.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("Transform-Z", _transform.Origin.Z.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("Transform-A", _transform.Matrix.Alpha.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("Transform-B", _transform.Matrix.Beta.ToString("R", CultureInfo.InvariantCulture));
            xw.WriteAttributeString("Transform-G", _transform.Matrix.Gamma.ToString("R", CultureInfo.InvariantCulture));

            xw.WriteStartElement("Columns");
            for (int i = 0; i < _arrColumns.Count; i++)
            {
                // Columns are stored as Col0, Col1, and so on, and XmlDeserialize stops at the
                // first missing index, so the numbering must stay unbroken.
                xw.WriteAttributeString(String.Format("Col{0}", i), _arrColumns[i]);
            }
            xw.WriteEndElement();

            xw.WriteStartElement("Measurements");
            foreach (CalDriveFileMeasurement cdfm in Measurements)
            {
                cdfm.XmlSerialize(xw, true);
            }
            xw.WriteEndElement();

            xw.WriteEndElement();
        }

        public void XmlDeserialize(XmlReader xr)
        {
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalDriveFile")
            {
                throw new Exception("Invalid XML Encountered in ClrCalDriveFile");
            }

            xr.MoveToAttribute("Version");
            // The version is parsed only to reject a malformed value; no version-dependent reading
            // follows.
            Int32.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("LineNumber");
            _nLineNum = Int32.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Conversion");
            _rConversion = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Transform-X");
            double x = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Transform-Y");
            double y = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Transform-Z");
            double z = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Transform-A");
            double a = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Transform-B");
            double b = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Transform-G");
            double g = Double.Parse(xr.Value, CultureInfo.InvariantCulture);
            _transform.SetTransform(x, y, z, a, b, g);

            // Moves past the ClrCalDriveFile start element to the Columns element; the two Read
            // calls assume Columns is written as an empty element with attributes only.
            xr.Read();

            _arrColumns.Clear();
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "Columns")
            {
                int i = 0;
                while (xr.MoveToAttribute(String.Format("Col{0}", i)))
                {
                    _arrColumns.Add(xr.Value);
                    i++;
                }
            }
            xr.Read();

            Measurements.Clear();
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "Measurements")
            {
                bool bEmpty = xr.IsEmptyElement;
                xr.Read();
                // Each measurement's XmlDeserialize is expected to consume its own element,
                // otherwise this loop would never advance.
                while (xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalDriveFileMeasurement")
                {
                    // Measurements read from XML are built without a back reference to this file,
                    // unlike those created by Load or the copy constructor.
                    CalDriveFileMeasurement cdfm = new CalDriveFileMeasurement();
                    cdfm.XmlDeserialize(xr);
                    Measurements.Add(cdfm);
                }
                if (!bEmpty)
                    xr.ReadEndElement();
            }

            xr.ReadEndElement();
        }

        #endregion

        #region ICalDriveFile Members

        public int Version
        {
            get { return c_nVerNum; }
        }

        public ICalDriveFileMeasurement NewMeasurement()
        {
            return new CalDriveFileMeasurement();
        }

        public ITMapper NewTMapper()
        {
            return new TMapper();
        }

        #endregion
    }
}
