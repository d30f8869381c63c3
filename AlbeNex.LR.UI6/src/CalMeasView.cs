using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// This class is used to group all of the measurements associated with a grid calibration.  It is nominally coupled
    /// with a particular view.  There is a version of this for within a volume calibration as well as for the outside of a volume calibration
    /// </summary>
    class CalMeasView : CalData
    {
        protected CalDriveFile _driveFile = null;
        private bool _bUnusedViewInCalibrationCalculation = false;
        protected string _strName = "";
        internal enum B89TestType
        {
            NotB89,
            NotB89Test = NotB89,
            B89Distance,
            B89TwoFace
        }
        private B89TestType _testType = B89TestType.NotB89;
        private List<CalDriveFile> _failedMeasurements = new List<CalDriveFile>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="calData"></param>
        public CalMeasView(CalibrationData calData) : base(calData)
        {
            // Init is virtual, so a derived override runs here before the derived constructor
            // body. Field initializers have already run, so CalMeasViewOuter still sees its
            // default count of 9. With a null template, that override builds no targets.
            Init(null,B89TestType.NotB89, true, true);
        }

        /// <summary>
        /// Accessor for the B89 Test type
        /// </summary>
        public  B89TestType B89Test
        {
            get { return _testType; }
        }
        
        /// <summary>
        /// Initialize the measurement view from a drive file template.  Please note that this function WILL reset the drive file of "df" to this instance.
        /// </summary>
        /// <param name="df">The drive file to copy</param>
        public virtual void Init(CalDriveFile df,B89TestType type, bool includeBacksite, bool includeDrift)
        {
            _testType = type;
            _driveFile = new CalDriveFile(df);
            Targets.Reset();
            _failedMeasurements.Clear();
        }
        
        /// <summary>
        /// Accessor for the drive file.
        /// </summary>
        public virtual CalDriveFile Targets
        {
            get { return _driveFile; }
        }

        /// <summary>
        /// Clear all measurements and mark then as not measured.
        /// </summary>
        public virtual void Clear()
        {
            foreach (ICalDriveFileMeasurement target in _driveFile.Measurements)
            {
                target.Reset();
            }
            IsReadOnly = false;
            _failedMeasurements.Clear();
        }

        /// <summary>
        /// This function is called when a measurement is stored as a failed measurement.  
        /// Currently, there is a List<CalDriveFile> that keeps all drive files that associated with failed measurements which is unused at this point.
        /// The reason for keeping this in place is that if we ever decide not to clobber prior failures in a calibration, then we'll just need to replace the List with Stack<>.
        /// </summary>
        public void PushMeasurementAsFailed()
        {
            // A clone is stored rather than the live drive file. The list is emptied by Init and
            // Clear.
            _failedMeasurements.Add(_driveFile.Clone() as CalDriveFile);
        }

        /// <summary>
        /// This signals whether of not the view is to be used in a bore-sight calibration.
        /// </summary>
        public bool UnusedViewInCalibrationCalculation
        {
            get { return _bUnusedViewInCalibrationCalculation; }
            set { _bUnusedViewInCalibrationCalculation = value; }
        }

        /// <summary>
        /// A descriptive name of the view.
        /// </summary>
        public string Name
        {
            get { return _strName; }
            set { _strName = value; }
        }
        
        /// <summary>
        /// Whether or not the measurement is complete
        /// </summary>
        public virtual bool MeasurementComplete
        {
            get
            {
                foreach (ICalDriveFileMeasurement target in Targets.Measurements)
                {
                    // An empty target list counts as complete.
                    if (!target.MeasurementComplete) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// This function adds all calibration data to the given XmlWriter
        /// </summary>
        /// <param name="xw">The XmlWriter to use to store the calibration data</param>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalMeasView");
            xw.WriteAttributeString("Version", this.Version.ToString());
            xw.WriteAttributeString("Name", this.Name);
            xw.WriteAttributeString("UnusedViewInCalibrationCalculation", this.UnusedViewInCalibrationCalculation.ToString());
            // The enum is stored by its integer value, so reordering B89TestType changes the
            // meaning of saved files.
            xw.WriteAttributeString("B89Test", ((int)this.B89Test).ToString());


            // When Targets is null, no ClrCalDriveFile element is written. The reader treats it as
            // optional.
            if (Targets!=null) Targets.XmlSerialize(xw);
            xw.WriteStartElement("FailedMeasurements");
            foreach (CalDriveFile df in _failedMeasurements)
            {
                df.XmlSerialize(xw);
            }
            xw.WriteEndElement(); //FailedMeasurements
            xw.WriteEndElement(); //ClrCalMeasView
        }
        
        
        /// <summary>
        /// This function reads a calibration from the given XmlReader
        /// </summary>
        /// <param name="xr"></param>
        public override void XmlDeserialize(System.Xml.XmlReader xr)
        {
            // Check to see if this is ClrCalMeasView
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalMeasView")
            {
                throw new System.Exception("Invalid XML Encountered in ClrCalMeasView");
            }
            xr.MoveToAttribute("Version");
            int nVersion = Int32.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture);
            xr.MoveToAttribute("Name");
            Name = xr.Value;
            // UnusedViewInCalibrationCalculation exists only from version 2 and B89Test only from
            // version 3. Older files keep the field defaults.
            if (nVersion > 1)
            {
                xr.MoveToAttribute("UnusedViewInCalibrationCalculation");
                UnusedViewInCalibrationCalculation = Boolean.Parse(xr.Value);
            }
            if (nVersion > 2)
            {
                xr.MoveToAttribute("B89Test");
                // The cast accepts any integer, including values with no matching enum member.
                _testType = (B89TestType)Int32.Parse(xr.Value);
            }

            // This advances past the start tag even though the reader is on an attribute node.
            xr.Read();
            if (xr.NodeType == XmlNodeType.Element)
            {
                if (xr.Name == "ClrCalDriveFile")
                {
                    _driveFile = new CalDriveFile();
                    _driveFile.XmlDeserialize(xr);
                    // A fully measured view loads as read-only. Clear makes it writable again.
                    if (_driveFile.MeasurementComplete)
                    {
                        IsReadOnly = true;
                    }
                }
            }

            // This assumes the drive file reader stops on the element that follows it.
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "FailedMeasurements")
            {
                xr.Read();   //Read the <FailedMeasurements> tag
                // With no failures, XmlWriter emits a self-closing FailedMeasurements element. The
                // Read above then steps past it, and there is no end tag to consume.
                // ReadEndElement is only reached after at least one child has been read.
                if (xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalDriveFile")
                {
                    while (xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalDriveFile")
                    {
                        CalDriveFile df = new CalDriveFile();
                        df.XmlDeserialize(xr);
                        // Entries are appended to whatever the list already holds. The list is not
                        // cleared first.
                        _failedMeasurements.Add(df);
                    }
                    xr.ReadEndElement();
                }
            }

            xr.ReadEndElement();
        }
        public override int Version { get { return c_nVerNumBase; } }
        private const int c_nVerNumBase = 3;
    }


    /// <summary>
    /// This class is used to group all of the measurements associated with a frame filter bundle calibration.  
    /// </summary>
    class CalMeasViewFBB : CalMeasView
    {
        private AsiPlane _mirrorPlane = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="calData"></param>
        public CalMeasViewFBB(CalibrationData calData)
            :base(calData)
        {
        }

        private bool _bMirror = false;
        public bool Mirror
        {
            get { return _bMirror; }
            // Assigning Mirror always discards the plane, even when the value is unchanged.
            set { _bMirror = value; _mirrorPlane = null; }
        }

        public AsiPlane MirrorPlane
        {
            get { return _mirrorPlane; }
            set { _mirrorPlane = value; }
        }

        /// <summary>
        /// Initialize the measurement view from a drive file template.  Please note that this function WILL reset the drive file of "df" to this instance.
        /// </summary>
        /// <param name="df">The drive file to copy</param>
        public override void Init(CalDriveFile df,B89TestType type, bool includeBacksite, bool includeDrift)
        {
            base.Init(df,type, includeBacksite, includeDrift);
            if (Targets != null)
            {
                // Skip any constellations
                int i = 0;
                for (i = 0; i < Targets.Measurements.Count; ++i)
                {
                    if (Targets.Measurements[i].TargetType == AlbeNex.LR.Core.TargetType.Constellation)
                    {
                        // The post-decrement re-examines the element that shifts into slot i, so
                        // consecutive constellations are all removed.
                        Targets.Measurements.RemoveAt(i--);
                    }
                }
                // The count is fixed before appending, so back-sight copies are not visited again
                // and copied twice.
                int nStart = Targets.Measurements.Count;
                if (includeBacksite)
                {
                    // Back site all the reference measurements, only
                    for (i = 0; i < nStart; ++i)
                    {
                        // Only sphere targets get a back-sight copy, appended at the end. For
                        // example, spheres A and B with another target C give A, B, C, A', B'.
                        if (Targets.Measurements[i].TargetType.IsSphereTarget())
                        {
                            ICalDriveFileMeasurement other = new CalDriveFileMeasurement(Targets.Measurements[i]);
                            Targets.Measurements[i].FrontSite = true;
                            other.FrontSite = false;
                            Targets.Measurements.Add(other);
                        }
                    }
                }
                if (includeDrift)
                {
                    // Add a drift verification measurement
                    // Copy the first calibration measurement
                    for (i = 0; i < Targets.Measurements.Count; ++i)
                    {
                        if (Targets.Measurements[i].TargetType.IsSphereTarget()) break;
                    }
                    if (i < Targets.Measurements.Count)
                    {
                        ICalDriveFileMeasurement other = new CalDriveFileMeasurement(Targets.Measurements[i]);
                        other.DriveFile = _driveFile;
                        other.TargetType = Targets.Measurements[i].TargetType;
                        other.DriftVerification = true;
                        other.TargetName = Properties.Resources.DriftTb;
                        Targets.Measurements.Add(other);
                    }
                }
                Targets.Reset();
            }
        }


        /// <summary>
        /// Whether or not the measurement is complete
        /// </summary>
        public override bool MeasurementComplete
        {
            get
            {
                foreach (ICalDriveFileMeasurement target in Targets.Measurements)
                {
                    if (!target.MeasurementComplete) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// This function adds all calibration data to the given XmlWriter
        /// </summary>
        /// <param name="xw">The XmlWriter to use to store the calibration data</param>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalMeasViewFBB");
            xw.WriteAttributeString("Version", this.Version.ToString());
            
            base.XmlSerialize(xw);
            xw.WriteEndElement(); //ClrCalMeasViewFBB
        }
        
        
        /// <summary>
        /// This function reads a calibration from the given XmlReader
        /// </summary>
        /// <param name="xr"></param>
        public override void XmlDeserialize(XmlReader xr)
        {
            // Check to see if this is ClrCalMeasViewFBB
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalMeasViewFBB")
            {
                throw new System.Exception("Invalid XML Encountered in ClrCalMeasViewFBB");
            }
            xr.MoveToAttribute("Version");
            Int32.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture);

            // This moves onto the nested ClrCalMeasView element, which base.XmlDeserialize
            // requires as the current node.
            xr.Read();

            base.XmlDeserialize(xr);

            xr.ReadEndElement();
        }

        /// <summary>
        /// This declaration hides CalData's Version and does not override it. As a result, the
        /// inner ClrCalMeasView element still records 3, which its version checks on reload depend
        /// on. Making this an override would write 1 there and skip the UnusedView and B89Test
        /// attributes when loading.
        /// </summary>
        public int Version { get { return c_nVerNum; } }
        private const int c_nVerNum = 1;
    }

    /// <summary>
    /// This class is used to group all of the measurements associated with an outside calibration.  It is nominally coupled with a particular view.
    /// </summary>
    class CalMeasViewOuter : CalMeasView
    {
        private CalDriveFile _dfOrig = null;
        private int _numMeasurements = 9;
        private int _nLockDownCount = 0;
        
        public int LockDownCount { get { return _nLockDownCount; } }

        public ICalDriveFileMeasurement[] LockDownTargets
        {
            get
            {
                // Lock-down targets are always the first LockDownCount entries of Targets.
                ICalDriveFileMeasurement[] ret = new CalDriveFileMeasurement[LockDownCount];
                for (int i = 0; i < LockDownCount; ++i) ret[i] = Targets.Measurements[i];
                return ret;
            }
        }

        //Returns the orginal set of targets - WITHOUT the Lock Down Targets and in a Nx1 configuration!
        public ICalDriveFileMeasurement[] InnerViewTargets
        {
            get { return _dfOrig.Measurements.ToArray(); }
        }

        public CalMeasViewOuter(CalibrationData calData, int numMeasurements)
            : base(calData)
        {
            _numMeasurements = numMeasurements;
        }

        /// <summary>
        /// Initialize the measurement view from a drive file template.  Please note that this function WILL reset the drive file of "df" to this instance.
        /// </summary>
        /// <param name="df">The drive file to copy</param>
        public override void Init(CalDriveFile df, B89TestType type, bool includeBacksite, bool includeDrift)
        {
            _dfOrig = new CalDriveFile(df);
            _driveFile = new CalDriveFile(df);

            if (df != null)
            {
                // Only the first four template entries are kept as lock-down targets, and fewer if
                // the template is shorter. For example, six entries become four through
                // RemoveRange(4, 2).
                if (_driveFile.Measurements.Count > 4)
                {
                    _driveFile.Measurements.RemoveRange(4, _driveFile.Measurements.Count - 4);
                }
                
                foreach (var df_measurement in _driveFile.Measurements)
                {
                    df_measurement.TargetName = Properties.Resources.LockDown + " " + df_measurement.TargetName;
                }

                _nLockDownCount = _driveFile.Measurements.Count;

                // Layout: the lock-down entries come first. Each pass then adds four targets, plus
                // one validation entry when includeDrift is set, and a single drift entry ends the
                // list.
                for (int i = 0; i < _numMeasurements; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        int index = i * 4 + j;
                        ICalDriveFileMeasurement cfdm = new CalDriveFileMeasurement();
                        cfdm.DriveFile = _driveFile;
                        cfdm.TargetType = AlbeNex.LR.Core.TargetType.UserDefined;
                        cfdm.FrontSite = true;
                        // For index = i*4 + j: row = i + 1, col = j/2 + 1, and the suffix is a for
                        // even j and b for odd j. For example, i = 2 and j = 3 give index 11 and
                        // "3-2b"; the first group reads 1-1a, 1-1b, 1-2a, 1-2b.
                        int row = index / 4 + 1;
                        int col = (index / 2) % 2 + 1;
                        int posOrNeg = index % 2;
                        cfdm.TargetName = Properties.Resources.Tb + " " + row.ToString() + "-" + col.ToString() + (posOrNeg == 0 ? "a" : "b");
                        Targets.Measurements.Add(cfdm);
                    }
                    if (includeDrift)
                    {
                        int valFileNumber = i + 1;
                        ICalDriveFileMeasurement cfdm = new CalDriveFileMeasurement();
                        cfdm.DriveFile = _driveFile;
                        cfdm.TargetType = AlbeNex.LR.Core.TargetType.UserDefined;
                        cfdm.FrontSite = true;
                        cfdm.DriftVerification = true;
                        cfdm.TargetName = Properties.Resources.ValidationTb + " " + valFileNumber.ToString();
                        Targets.Measurements.Add(cfdm);
                    }
                }
                if (includeDrift)
                {
                    ICalDriveFileMeasurement cfdm = new CalDriveFileMeasurement();
                    cfdm.DriveFile = _driveFile;
                    cfdm.TargetType = AlbeNex.LR.Core.TargetType.UserDefined;
                    cfdm.FrontSite = true;
                    cfdm.DriftVerification = true;
                    cfdm.TargetName = Properties.Resources.DriftTb;
                    Targets.Measurements.Add(cfdm);
                }
                Targets.Reset();
            }
        }

        /// <summary>
        /// Assign the measurements of the "original" (bore-sight) drive file designated by pair1, pair2 and validationTb as being the measurements associated with the measurements and validation for the outside calibration.
        /// </summary>
        public void InitializeTargetsFromPairs(int[] pair1, int[] pair2, int validationTb)
        {
            for (int i = 0; i < _numMeasurements; ++i)
            {
                //INB-25 Initialize targets correctly. Remembering, the Target/Measurement is a reference and not a value.
                var lockDown1 = Targets.Measurements[i * 5 + _nLockDownCount].TargetName;
                var lockDown2 = Targets.Measurements[i * 5 + 1 + _nLockDownCount].TargetName;
                var lockDown3 = Targets.Measurements[i * 5 + 2 + _nLockDownCount].TargetName;
                var lockDown4 = Targets.Measurements[i * 5 + 3 + _nLockDownCount].TargetName;
                var lockDownVal = Targets.Measurements[i * 5 + 4 + _nLockDownCount].TargetName;

                // Every group copies the same template entries. pair1 and pair2 need at least two
                // elements each, and all indices must fall within the original template.
                Targets.Measurements[i * 5 + _nLockDownCount].CopyFrom(_dfOrig.Measurements[pair1[0]]);
                Targets.Measurements[i * 5 + 1 + _nLockDownCount].CopyFrom(_dfOrig.Measurements[pair1[1]]);
                Targets.Measurements[i * 5 + 2 + _nLockDownCount].CopyFrom(_dfOrig.Measurements[pair2[0]]);
                Targets.Measurements[i * 5 + 3 + _nLockDownCount].CopyFrom(_dfOrig.Measurements[pair2[1]]);
                Targets.Measurements[i * 5 + 4 + _nLockDownCount].CopyFrom(_dfOrig.Measurements[validationTb]);
                // This is set after CopyFrom so the copied value cannot replace it.
                Targets.Measurements[i * 5 + 4 + _nLockDownCount].DriftVerification = true;

                Targets.Measurements[i * 5 + _nLockDownCount].TargetName = lockDown1;
                Targets.Measurements[i * 5 + 1 + _nLockDownCount].TargetName = lockDown2;
                Targets.Measurements[i * 5 + 2 + _nLockDownCount].TargetName = lockDown3;
                Targets.Measurements[i * 5 + 3 + _nLockDownCount].TargetName = lockDown4;
                Targets.Measurements[i * 5 + 4 + _nLockDownCount].TargetName = lockDownVal;
            }
            //(Drift Verification)--> Stash this name off to recover it later....
            var name = Targets.Measurements[Targets.Measurements.Count - 1].TargetName;
            // The final drift entry repeats the first target of each group, pair1[0].
            Targets.Measurements[Targets.Measurements.Count - 1].CopyFrom(_dfOrig.Measurements[pair1[0]]);
            Targets.Measurements[Targets.Measurements.Count - 1].DriftVerification = true;

            //Recover the name
            Targets.Measurements[Targets.Measurements.Count - 1].TargetName = name;
            // Lock-down entries are neither rebound nor reset. Only the entries added by Init are.
            for (int i = _nLockDownCount; i < Targets.Measurements.Count; ++i)
            {
                Targets.Measurements[i].DriveFile = Targets;
                Targets.Measurements[i].Reset();
            }
        }

        /// <summary>
        /// This function adds all calibration data to the given XmlWriter
        /// </summary>
        /// <param name="xw">The XmlWriter to use to store the calibration data</param>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalMeasViewOuter");
            xw.WriteAttributeString("Version", this.Version.ToString());
            xw.WriteAttributeString("NumMeasurements", _numMeasurements.ToString());

            // LockDownCount is read back from this attribute and is not recomputed from the
            // targets.
            xw.WriteAttributeString("LockDownCount", LockDownCount.ToString()); 
            base.XmlSerialize(xw);
            xw.WriteEndElement(); //ClrCalMeasViewOuter
        }
        
        
        /// <summary>
        /// This function reads a calibration from the given XmlReader
        /// </summary>
        /// <param name="xr"></param>
        public override void XmlDeserialize(XmlReader xr)
        {
            // Check to see if this is ClrCalMeasViewOuter
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalMeasViewOuter")
            {
                throw new System.Exception("Invalid XML Encountered in ClrCalMeasViewOuter");
            }
            xr.MoveToAttribute("Version");
            Int32.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture);
            xr.MoveToAttribute("NumMeasurements");
            _numMeasurements = Int32.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture);
            xr.MoveToAttribute("LockDownCount");
            _nLockDownCount = Int32.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture);

            // This moves onto the nested ClrCalMeasView element, which base.XmlDeserialize
            // requires as the current node.
            xr.Read();

            base.XmlDeserialize(xr);

            xr.ReadEndElement();
        }
        
        /// <summary>
        /// This hides the base Version rather than overriding it, so the nested ClrCalMeasView
        /// element keeps recording 3.
        /// </summary>
        public int Version { get { return c_nVerNum; } }
        private const int c_nVerNum = 1;
    }
}
