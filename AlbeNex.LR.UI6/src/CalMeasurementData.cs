/*
 * Builds and holds the measurement views of one calibration session, choosing them by the
 * calibration type in the parent's settings, and moves their measurements in and out of
 * tab-separated raw data logs and XML. Init or InitInnerOuterViewsOnly must run after the settings
 * have become read-only. They fill the inner-view list and, for some types, a single outer view, a
 * drift check view and the FBB views, then raise OnViewsInitialized. The private Create methods
 * build each view from the settings' drive file, and the load methods rebuild views from logs laid
 * out the way the write methods produce them, with view number 0 marking outer-view rows.
 * XmlSerialize and XmlDeserialize must agree on element order: optional compensation config, inner
 * views, then optional outer, drift check and FBB views.
 */
using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI;

using AlbeNex.LR.UI6.Properties;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Gets ParentData from CalData; the view list properties return the fields themselves, so
    /// callers and the Create methods all change the same lists.
    /// </summary>
    class CalMeasurementData : CalData
    {
        /// <summary>
        /// Written as the Version attribute by XmlSerialize through the Version property.
        /// </summary>
        const int c_nVerNum = 1;
        internal const int NUM_QUICK_CAL_INNERVIEWS = 9; //8 directions +the first one use for RESET
        /// <summary>
        /// Angle inner views, not counting the extra validation view. The same value 12 is also the
        /// exact tab field count a raw data line must have in LoadRawData and LoadFBBData, and the
        /// number of two-face views in CreateB89Views.
        /// </summary>
        private const int NUM_ANGLE_CAL_INNERVIEWS = 12;
        /// <summary>
        /// Factory Angle inner views; CreateInnerViews adds one validation view on top, so the list
        /// ends with 19.
        /// </summary>
        private const int NUM_FACTORY_CAL_INNERVIEWS = 18;
        /// <summary>
        /// Passed to the CalMeasViewOuter constructor when an Angle outer view is created.
        /// </summary>
        private const int NUM_ANGLE_CAL_OUTERVIEW_MEASUREMENTS = 9;
        private const int NUM_FACTORY_CAL_OUTERVIEW_MEASUREMENTS = 9;
        /// <summary>
        /// Number of FBB views CreateFBBViews builds, and the range 1..3 of view numbers that
        /// LoadFBBData names from localized strings.
        /// </summary>
        private const int NUM_FACTORY_CAL_FBBVIEWS = 3;

        /// <summary>
        /// Null until set through CompensationCfg or an XML load; it is serialized only when
        /// non-null.
        /// </summary>
        private CfgCompensation _cfgCompensation = null;

        /// <summary>
        /// Starts true and goes back to true on Reset; persisted as an XML attribute.
        /// </summary>
        private bool _bWarnIfMeasuringBeforeChecksComplete = true;
        /// <summary>
        /// Inner views in creation order; when loading a raw log, list position plus one is the
        /// view number a row refers to.
        /// </summary>
        protected List<CalMeasViewInner> _listViewsInner = new List<CalMeasViewInner>();
        /// <summary>
        /// Stays null for calibration types without an outer view, so readers check OuterView for
        /// null first.
        /// </summary>
        protected CalMeasViewOuter _viewOuter = null;
        protected List<CalMeasViewFBB> _listViewsFBB = new List<CalMeasViewFBB>();
        /// <summary>
        /// Kept outside the inner-view list and flagged as unused in the calibration calculation,
        /// so WriteRawDataLog never writes it.
        /// </summary>
        protected CalMeasViewInner _viewDriftCheck = null;

        /// <summary>
        /// Raised at the end of Init, InitInnerOuterViewsOnly and InitFBBViews, but not when they
        /// return false early.
        /// </summary>
        public event EventHandler OnViewsInitialized;

        public CalMeasurementData(CalibrationData dataParent)
            : base(dataParent)
        {
        }

        /// <summary>
        /// Builds the views for the current calibration type, keeping those a restored session
        /// already has where their counts suffice. Returns false, building nothing and raising no
        /// event, while the settings are not read-only.
        /// </summary>
        public bool Init()
        {
            if (!ParentData.Settings.IsReadOnly)
            {
                return false;
            }

            CalType calType = ParentData.Settings.CalibrationType;
            switch (calType)
            {
                case CalType.Quick:
                    {
                        // Example: a session loaded with 8 inner views is cleared and rebuilt with
                        // 9, while one with 9 or more keeps its views and their measurements.
                        if (InnerViews.Count < NUM_QUICK_CAL_INNERVIEWS) //Quick Cal uses 8 targets per view.
                        {
                            InnerViews.Clear(); // If this is an upgraded
                            // session we'll have the wrong number of views.
                            CreateInnerViews(NUM_QUICK_CAL_INNERVIEWS);
                        }
                    }
                    break;
                case CalType.DataCollection:
                    {
                        // Data collection always rebuilds, so earlier inner views and their
                        // measurements are dropped on every call.
                        InnerViews.Clear();

                        // Remove Calibrated Trihedral from target positions if "Skip Trihedral" option is on.
                        CalDriveFile DriveFile_withoutTrihedral = ParentData.Settings.DriveFile;
                        // The skip flag is part of the loop condition, so with it off no
                        // measurement is visited. Walking backwards keeps RemoveAt from shifting
                        // entries that have not been checked yet.
                        for (int i = DriveFile_withoutTrihedral.Measurements.Count - 1; ParentData.Settings.DataCollectionSkipTrihedral && i >= 0; i--)
                        {
                            if (DriveFile_withoutTrihedral.Measurements[i].TargetType == TargetType.Trihedral)
                            {
                                DriveFile_withoutTrihedral.Measurements.RemoveAt(i);
                            }
                        }

                        // The view count comes from the settings rather than from a constant.
                        CreateInnerViews(ParentData.Settings.DataCollectionNbViews);
                    }
                    break;
                case CalType.Angle:
                    {
                        // The threshold also counts the validation view: after a first build the
                        // list holds 13, so a later Init keeps it.
                        if (InnerViews.Count < NUM_ANGLE_CAL_INNERVIEWS)
                        {
                            InnerViews.Clear(); // If this is an upgraded
                            // session we'll have the wrong number of views.
                            CreateInnerViews(NUM_ANGLE_CAL_INNERVIEWS);
                        }
                        // Outer and drift views are created only when missing, so the ones a
                        // restored session already holds survive a repeated Init.
                        if (OuterView == null)
                        {
                            CreateOuterView(NUM_ANGLE_CAL_OUTERVIEW_MEASUREMENTS);
                        }
                        if (DriftCheckView == null)
                        {
                            CreateDriftView();
                        }
                    }
                    break;
                case CalType.FactoryAngle:
                    {
                        if (InnerViews.Count < NUM_FACTORY_CAL_INNERVIEWS)
                        {
                            InnerViews.Clear(); // If this is an upgraded
                            // session we'll have the wrong number of views.
                            CreateInnerViews(NUM_FACTORY_CAL_INNERVIEWS);
                        }
                        if (OuterView == null)
                        {
                            CreateOuterView(NUM_FACTORY_CAL_OUTERVIEW_MEASUREMENTS);
                        }
                        if (DriftCheckView == null)
                        {
                            CreateDriftView();
                        }
                        // FBB views follow the same rule: fewer than 3 means clear and rebuild.
                        if (FBBViews.Count < NUM_FACTORY_CAL_FBBVIEWS)
                        {
                            FBBViews.Clear();
                            CreateFBBViews();
                        }
                    }
                    break;
                case CalType.B89Verifiction:
                    // B89 and MCM types always start from nothing. Every view kind is dropped, so
                    // none from another calibration type lingers, and only inner views are
                    // rebuilt.
                    InnerViews.Clear();
                    _viewOuter = null;
                    _listViewsFBB.Clear();
                    _viewDriftCheck = null;

                    CreateB89Views(false);
                    break;
                // Lite differs from the full B89 case only in the flag passed to CreateB89Views.
                case CalType.B89LiteVerification:
                    InnerViews.Clear();
                    _viewOuter = null;
                    _listViewsFBB.Clear();
                    _viewDriftCheck = null;

                    CreateB89Views(true);
                    break;
                case CalType.MCM:
                    InnerViews.Clear();
                    _viewOuter = null;
                    _listViewsFBB.Clear();
                    _viewDriftCheck = null;

                    // MCM uses a single inner view.
                    CreateMcmViews();
                    break;
                default:
                    break;

            }
            // Subscribers are notified once the read-only check has passed, whichever case ran,
            // including the default case where nothing changes.
            if (this.OnViewsInitialized != null)
            {
                this.OnViewsInitialized(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the views for the current type unconditionally, discarding any measurements
        /// they held, unlike Init, which keeps views whose counts suffice. FBB views are left alone
        /// except for the B89 types, where they are cleared. Types without a case here, MCM among
        /// them, change nothing but still raise the event.
        /// </summary>
        public bool InitInnerOuterViewsOnly()
        {
            if (!ParentData.Settings.IsReadOnly)
            {
                return false;
            }

            CalType calType = ParentData.Settings.CalibrationType;
            switch (calType)
            {
                case CalType.Quick:
                    InnerViews.Clear();
                    // Quick Cal uses 8 targets per view.
                    CreateInnerViews(NUM_QUICK_CAL_INNERVIEWS);
                    break;
                case CalType.DataCollection:
                    {
                        InnerViews.Clear();

                        // Remove Calibrated Trihedral from target positions if "Skip Trihedral" option is on.
                        CalDriveFile DriveFile_withoutTrihedral = ParentData.Settings.DriveFile;
                        for (int i = DriveFile_withoutTrihedral.Measurements.Count - 1; ParentData.Settings.DataCollectionSkipTrihedral && i >= 0; i--)
                        {
                            if (DriveFile_withoutTrihedral.Measurements[i].TargetType == TargetType.Trihedral)
                            {
                                DriveFile_withoutTrihedral.Measurements.RemoveAt(i);
                            }
                        }

                        CreateInnerViews(ParentData.Settings.DataCollectionNbViews);
                    }
                    break;
                case CalType.Angle:
                    InnerViews.Clear();
                    // Angle Cal uses 12 views
                    CreateInnerViews(NUM_ANGLE_CAL_INNERVIEWS);

                    _viewOuter = null;
                    CreateOuterView(NUM_ANGLE_CAL_OUTERVIEW_MEASUREMENTS);

                    _viewDriftCheck = null;
                    CreateDriftView();

                    break;
                // FBB views are not rebuilt here; InitFBBViews handles them separately.
                case CalType.FactoryAngle:
                    InnerViews.Clear();
                    CreateInnerViews(NUM_FACTORY_CAL_INNERVIEWS);

                    _viewOuter = null;
                    CreateOuterView(NUM_FACTORY_CAL_OUTERVIEW_MEASUREMENTS);

                    _viewDriftCheck = null;
                    CreateDriftView();

                    break;
                case CalType.B89Verifiction:
                    InnerViews.Clear();
                    _viewOuter = null;
                    _listViewsFBB.Clear();
                    _viewDriftCheck = null;

                    CreateB89Views(false);
                    break;
                case CalType.B89LiteVerification:
                    InnerViews.Clear();
                    _viewOuter = null;
                    _listViewsFBB.Clear();
                    _viewDriftCheck = null;

                    CreateB89Views(true);
                    break;
                default:
                    break;

            }
            if (this.OnViewsInitialized != null)
            {
                this.OnViewsInitialized(this, EventArgs.Empty);
            }

            return true;
        }
        //For File Transfer
        public bool InitFBBViews()
        {
            // Same read-only precondition as Init. FBB views are rebuilt only for Factory Angle;
            // for any other type the list is untouched, yet the event still fires.
            if (!ParentData.Settings.IsReadOnly)
            {
                return false;
            }

            if (ParentData.Settings.CalibrationType == CalType.FactoryAngle)
            {
                FBBViews.Clear();
                CreateFBBViews();
            }

            if (this.OnViewsInitialized != null)
            {
                this.OnViewsInitialized(this, EventArgs.Empty);
            }

            return true;
        }

        /// <summary>
        /// Returns the object to a fresh state: base data, compensation config and every view are
        /// dropped, and the warning flag goes back to true. Init must run again before any views
        /// exist.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            CompensationCfg = null;

            _bWarnIfMeasuringBeforeChecksComplete = true;
            _listViewsInner.Clear();
            _viewOuter = null; // There aren't always outer views.
            _listViewsFBB.Clear(); // There aren't always fbb views.
            _viewDriftCheck = null; // There aren't always drift check views.
        }

        /// <summary>
        /// Empties the measurements of each existing view but keeps the views themselves, then
        /// marks this data as editable again. Unlike Reset, the view structure stays in place.
        /// </summary>
        public void Clear()
        {
            foreach (CalMeasViewInner view in InnerViews)
            {
                view.Clear();
            }
            if (OuterView != null)
            {
                OuterView.Clear();
            }
            if (DriftCheckView != null)
            {
                DriftCheckView.Clear();
            }
            foreach (CalMeasViewFBB view in FBBViews)
            {
                view.Clear();
            }
            IsReadOnly = false;
        }

        public CfgCompensation CompensationCfg
        {
            get
            {
                return _cfgCompensation;
            }
            set
            {
                _cfgCompensation = value;
            }
        }

        /// <summary>
        /// Appends nQty inner views, numbered from 1 in their names, each built from the settings'
        /// drive file. For Angle and Factory Angle one more validation view follows, flagged as
        /// unused in the calibration calculation so WriteRawDataLog skips it. Example: Angle with
        /// nQty 12 leaves 13 views in the list. Callers clear the list first when they want a fresh
        /// set.
        /// </summary>
        private void CreateInnerViews(int nQty)
        {
            for (int n = 0; n < nQty; ++n)
            {
                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                view.Name = Properties.Resources.InnerView + " " + (n + 1).ToString();
                view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.NotB89, true, true);
                this.InnerViews.Add(view);
            }
            if (ParentData.Settings.CalibrationType == CalType.FactoryAngle || ParentData.Settings.CalibrationType == CalType.Angle)
            {
                CalMeasViewInner validationView = new CalMeasViewInner(this.ParentData);
                validationView.Name = Properties.Resources.ValidationInnerView;
                validationView.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.NotB89, true, true);
                validationView.UnusedViewInCalibrationCalculation = true;
                this.InnerViews.Add(validationView);
            }
        }

        /// <summary>
        /// Builds B89 verification inner views in a fixed order: horizontal, right diagonal, left
        /// diagonal and vertical distance views, then, unless lite, 12 two-face views. The full
        /// version gives 9+8+8+8+12 = 45 views, the lite one 8+8+8+8 = 32.
        /// </summary>
        private void CreateB89Views(bool lite)
        {
            // Horizontal Views
            for (int i = 0; i < NUM_QUICK_CAL_INNERVIEWS; ++i)
            {
                int targetView = i;

                // Ignore first one in Lite version
                if (lite)
                {
                    // Lite skips the first pass, and targetView shifts down so the names still
                    // start at 1; example: i = 1 becomes Horizontal 1.
                    if (i == 0)
                        continue;
                    targetView = i - 1;
                }

                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                view.Name = Resources.Horizontal + " " + (targetView + 1).ToString();
                view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.B89Distance, false, false);

                // Each distance view drops the entry at index 3 of what Init produced, then
                // appends copies of indices 1 and 2 twice, so Init must leave at least four
                // measurements. After the removal, indices 1 and 2 still hold the second and third
                // targets, and appending at the end does not move them, so the copies are second,
                // third, second, third.
                view.Targets.Measurements.RemoveAt(3);
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));

                InnerViews.Add(view);
            }

            // Right diagonal views
            for (int i = 1; i <= 8; i++)
            {
                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                view.Name = Resources.RightDiagonal + " " + (i).ToString();
                view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.B89Distance, false, false);

                // Same target reshaping as the horizontal views.
                view.Targets.Measurements.RemoveAt(3);
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));

                InnerViews.Add(view);
            }

            // Left diagonal Views
            for (int i = 1; i <= 8; i++)
            {
                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                view.Name = Resources.LeftDiagonal + " " + (i).ToString();
                view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.B89Distance, false, false);

                view.Targets.Measurements.RemoveAt(3);
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));

                InnerViews.Add(view);
            }

            // Vertical Views
            for (int i = 1; i <= 8; i++)
            {
                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                view.Name = Resources.Vertical + " " + (i).ToString();
                view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.B89Distance, false, false);

                view.Targets.Measurements.RemoveAt(3);
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));

                InnerViews.Add(view);
            }

            if (!lite)
            {
                // Two face views
                for (int i = 0; i < NUM_ANGLE_CAL_INNERVIEWS; ++i)
                {
                    CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                    view.Name = Resources.TwoFace + " " + (i + 1).ToString();
                    // Two-face views keep all of Init's targets and append two more copies of the
                    // entries at indices 1 through 6. This needs at least seven measurements after
                    // Init; since copies go to the end, those indices never shift.
                    view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.B89TwoFace, true, false);

                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[3]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[4]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[5]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[6]));

                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[1]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[2]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[3]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[4]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[5]));
                    view.Targets.Measurements.Add(new CalDriveFileMeasurement(view.Targets.Measurements[6]));

                    this.InnerViews.Add(view);
                }
            }
        }

        /// <summary>
        /// Builds the single inner view the MCM type uses and appends it to whatever the list
        /// holds; Init clears the list first.
        /// </summary>
        private void CreateMcmViews()
        {
            CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
            view.Name = Resources.MCM;
            view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.NotB89, true, false);
            this.InnerViews.Add(view);
        }


        public bool WarnIfMeasuringBeforeChecksComplete
        {
            get { return _bWarnIfMeasuringBeforeChecksComplete; }
            set { _bWarnIfMeasuringBeforeChecksComplete = value; }
        }

        /// <summary>
        /// True only when the parent's settings, linearization, self test and environment are all
        /// read-only.
        /// </summary>
        public bool AreChecksComplete
        {
            get
            {
                return ParentData.Settings.IsReadOnly && ParentData.Linearization.IsReadOnly
                    && ParentData.SelfTest.IsReadOnly && ParentData.Environment.IsReadOnly;
            }
        }

        /// <summary>
        /// Creates the single outer view, passing numMeasurements to its constructor, and replaces
        /// any previous one.
        /// </summary>
        private void CreateOuterView(int numMeasurements)
        {
            CalMeasViewOuter view = new CalMeasViewOuter(ParentData, numMeasurements);
            view.Name = Resources.OuterView;
            view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.NotB89, true, true);
            this._viewOuter = view;
        }

        /// <summary>
        /// Built from the same drive file as the inner views but stored apart and flagged as unused
        /// in the calibration calculation.
        /// </summary>
        private void CreateDriftView()
        {
            CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
            view.Name = Properties.Resources.DriftCheckView;
            view.Init(this.ParentData.Settings.DriveFile, CalMeasView.B89TestType.NotB89, true, true);
            view.UnusedViewInCalibrationCalculation = true;
            this._viewDriftCheck = view;
        }

        /// <summary>
        /// Appends three FBB views built from the separate FBB drive file, named with the localized
        /// strings FBBView1 to FBBView3.
        /// </summary>
        private void CreateFBBViews()
        {
            for (int n = 0; n < NUM_FACTORY_CAL_FBBVIEWS; ++n)
            {
                CalMeasViewFBB view = new CalMeasViewFBB(ParentData);
                view.Name = ClrUI.GetLocalStr("FBBView" + (n+1).ToString());
                view.Init(this.ParentData.Settings.FBBDriveFile, CalMeasView.B89TestType.NotB89, true, true);
                this.FBBViews.Add(view);
            }
        }

        public List<CalMeasViewInner> InnerViews
        {
            get { return _listViewsInner; }
        }

        public CalMeasViewOuter OuterView
        {
            get { return _viewOuter; }
        }

        public CalMeasViewInner DriftCheckView
        {
            get { return _viewDriftCheck; }
        }

        public List<CalMeasViewFBB> FBBViews
        {
            get { return _listViewsFBB; }
        }

        /// <summary>
        /// Rebuilds views from a tab-separated raw data log in the layout WriteRawDataLog writes.
        /// Lines that are empty, do not have exactly 12 fields, or whose first two fields are not
        /// integers are skipped, so the header line is ignored. A positive first field is a 1-based
        /// inner view number. Zero or a negative value marks an outer-view measurement, which is
        /// collected and arranged after the whole file is read.
        /// </summary>
        public override void LoadRawData(StreamReader sr, bool extendedInfo)
        {
            string strLine = "";
            List<ICalDriveFileMeasurement> outerMeasurements = new List<ICalDriveFileMeasurement>();
            while ((strLine = sr.ReadLine()) != null)
            {
                strLine = strLine.Trim();
                if (strLine.Length > 0)
                {
                    string[] strParsed = strLine.Split('\t');

                    int nViewNum = -1;
                    int nMeasurementNum = -1;
                    if ((strParsed.Length == NUM_ANGLE_CAL_INNERVIEWS) &&
                        int.TryParse(strParsed[0], out nViewNum) &&
                        int.TryParse(strParsed[1], out nMeasurementNum))
                    {
                        if (nViewNum > 0) // We have an inner view.
                        {
                            ICalDriveFileMeasurement measurement = new CalDriveFileMeasurement();
                            measurement.ParseFromRawData(strParsed, false); // we aren't interested in the extended info in the raw data file.
                            measurement.MeasurementComplete = true;

                            // Views are created on demand up to the needed number, so a log that
                            // mentions view 5 first creates views up to 5. New views are read-only
                            // and named by position; existing views are reused and the measurement
                            // is appended to them.
                            while (nViewNum > this.InnerViews.Count)
                            {
                                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                                view.IsReadOnly = true;
                                view.Name = Resources.InnerView + " " + (this.InnerViews.Count + 1).ToString();
                                this.InnerViews.Add(view);
                            }

                            // Target names are 1-based positions within the view.
                            measurement.TargetName = (InnerViews[nViewNum - 1].Targets.Measurements.Count + 1).ToString();
                            InnerViews[nViewNum - 1].Targets.Measurements.Add(measurement);
                        }
                        else
                        {
                            ICalDriveFileMeasurement measurement = new CalDriveFileMeasurement();
                            // Outer rows honour extendedInfo, unlike inner rows.
                            measurement.ParseFromRawData(strParsed, extendedInfo);
                            measurement.MeasurementComplete = true;
                            outerMeasurements.Add(measurement);
                        }
                    }
                }
            }
            if (outerMeasurements.Count > 0)
            {
                // WriteRawDataLog writes all side-1 pairs and then all side-2 pairs, so the
                // collected list is split in halves and regrouped into fours per position.
                // Example: 36 rows give nMid 9 and nLast 18. n = 0 takes rows 0, 1, 18 and 19 as
                // Tb 1-1a, 1-1b, 1-2a and 1-2b, and n = 8 takes rows 16, 17, 34 and 35. When the
                // row count is not a multiple of 4, some rows are not assigned.
                this._viewOuter = new CalMeasViewOuter(this.ParentData, outerMeasurements.Count / 4);
                OuterView.IsReadOnly = true;
                OuterView.Name = Resources.OuterView;
                int nMid = outerMeasurements.Count / 4;
                int nLast = outerMeasurements.Count / 2;
                for (int n = 0; n < nMid; n++)
                {
                    outerMeasurements[n * 2].TargetName = Resources.Tb + " " + (n + 1).ToString() + "-1a";
                    OuterView.Targets.Measurements.Add(outerMeasurements[n * 2]);
                    outerMeasurements[n * 2 + 1].TargetName = Resources.Tb + " " + (n + 1).ToString() + "-1b";
                    OuterView.Targets.Measurements.Add(outerMeasurements[n * 2 + 1]);
                    outerMeasurements[n * 2 + nLast].TargetName = Resources.Tb + " " + (n + 1).ToString() + "-2a";
                    OuterView.Targets.Measurements.Add(outerMeasurements[n * 2 + nLast]);
                    outerMeasurements[n * 2 + nLast + 1].TargetName = Resources.Tb + " " + (n + 1).ToString() + "-2b";
                    OuterView.Targets.Measurements.Add(outerMeasurements[n * 2 + nLast + 1]);
                }
            }


        }

        /// <summary>
        /// Replaces the FBB views from a tab-separated log in the layout WriteFBBRawDataLog writes.
        /// If any current FBB view is read-only the user is asked first, and answering No, the
        /// default button, returns with the views untouched. Lines are filtered as in LoadRawData,
        /// but each accepted row goes to the FBB view its first field names, and extended info is
        /// never parsed.
        /// </summary>
        public override void LoadFBBData(StreamReader sr)
        {
            string strLine = "";
            bool bFBBView = false;

            foreach (CalMeasViewFBB view in this.FBBViews)
            {
                if (view.IsReadOnly)
                {
                    bFBBView = true;
                    break;
                }
            }
            if (bFBBView)
            {
                if (DialogResult.No == MessageBox.Show(Resources.WarningFBBDataExists, Resources.CLRWarning, 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    return;
                }
            }
            // From here on the old views are gone, even if the file yields no rows.
            this.FBBViews.Clear();
            while ((strLine = sr.ReadLine()) != null)
            {
                strLine = strLine.Trim();
                if (strLine.Length > 0)
                {
                    string[] strParsed = strLine.Split('\t');

                    int nViewNum = -1;
                    int nMeasurementNum = -1;
                    if ((strParsed.Length == NUM_ANGLE_CAL_INNERVIEWS) &&
                        int.TryParse(strParsed[0], out nViewNum) &&
                        int.TryParse(strParsed[1], out nMeasurementNum))
                    {

                        ICalDriveFileMeasurement measurement = new CalDriveFileMeasurement();
                        measurement.ParseFromRawData(strParsed, false); // we aren't interested in the extended info in the raw data file.
                        measurement.MeasurementComplete = true;

                        while (nViewNum > this.FBBViews.Count)
                        {
                            CalMeasViewFBB view = new CalMeasViewFBB(this.ParentData);
                            view.IsReadOnly = true;
                            // View numbers 1 to 3 take their name from nViewNum using the same
                            // localized strings as CreateFBBViews; other views are named by
                            // position.
                            if (nViewNum >= 1 && nViewNum <= NUM_FACTORY_CAL_FBBVIEWS)
                            {
                                view.Name = ClrUI.GetLocalStr("FBBView" + nViewNum.ToString());
                            }
                            else
                            {
                                view.Name = Resources.FBBView + " " + (this.FBBViews.Count + 1).ToString();
                            }
                            this.FBBViews.Add(view);
                        }

                        measurement.TargetName = (FBBViews[nViewNum - 1].Targets.Measurements.Count + 1).ToString();
                        FBBViews[nViewNum - 1].Targets.Measurements.Add(measurement);
                    }
                }
            }
        }

        /// <summary>
        /// Writes inner-view measurements and then outer-view pairs to a tab-separated log that
        /// LoadRawData can read back. View numbers count only views actually written, so skipped
        /// validation views leave no gaps, and target numbers count only rows written. Any
        /// exception, such as failing to open the file, is caught and discarded, so the caller gets
        /// no sign of failure.
        /// </summary>
        public void WriteRawDataLog(string strFileName, bool extendedInfo)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(strFileName))
                {
                    if (!extendedInfo)
                    {
                        // The header's first two fields are not integers, which is how the loaders
                        // skip it.
                        sw.WriteLine("View\tTarget\tRadians\tAzimuth\t\tElevation\tRange\t\tQuality\t\tX\t\tY\t\tZ\t\tH_Temperature\t\tType\tTimestampUTC");
                    }
                    else
                    {
                        sw.WriteLine("View\tTarget\tRadians\tAzimuth\t\tElevation\tRange\t\tQuality\t\tX\t\tY\t\tZ\t\tH_Temperature\t\tType" +
                            "\tAirPressure\tAirTemperature\tTemperatureHead\tTemperatureLOOven" +
                            "\tHumidity\tInclinationPitch\tInclinationRoll\tTemperatureOuterOven" +
                            "\tIRLaserPD\tFiberLaserCurrent\tIRLaserCurrent\tIRLaserTEC" +
                            "\tInnerOvenTEC\tOuterOvenTEC\tFiberLaserPD\tTimestampUTC");
                    }
                    int nView = 1;
                    foreach (CalMeasViewInner view in this.InnerViews)
                    {
                        if (!view.UnusedViewInCalibrationCalculation)
                        {
                           int nTarget = 1;
                            foreach (ICalDriveFileMeasurement target in view.Targets.Measurements)
                            {
                                // Drift verification targets are never written, and for B89
                                // calibrations trihedral targets are left out entirely.
                                if (!target.DriftVerification && target.MeasurementComplete)
                                {
                                    if (isB89)
                                    {
                                        if (target.TargetType != TargetType.Trihedral)
                                        {
                                            sw.WriteLine(target.ToRawDataString(nView, nTarget++, extendedInfo));
                                        }
                                    }
                                    else
                                    {
                                        sw.WriteLine(target.ToRawDataString(nView, nTarget++, extendedInfo));
                                    }
                                }
                                //Add "not available" if not measured
                                else if (isB89 && !target.MeasurementComplete && target.TargetType != TargetType.Trihedral)
                                {
                                    // For B89, an unmeasured non-trihedral target still takes a
                                    // target number and gets a placeholder row of #N/A values,
                                    // with extra #N/A fields when extendedInfo is set, so
                                    // numbering matches the target list. Outside B89, unmeasured
                                    // targets are skipped without using a number.
                                    sw.Write(String.Format
                                            ("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}\t{10}\t{11}\t",
                                            nView, nTarget++, 1, "#N/A", "#N/A", "#N/A", "#N/A", "#N/A", "#N/A", "#N/A", "#N/A", 100));
                                    if (extendedInfo)
                                    {
                                        sw.Write("#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t#N/A\t");
                                    }
                                    sw.WriteLine("#N/A");
                                }
                            }
                            // Incremented only for views that were written.
                            nView++;
                        }
                    }
                    // Outer rows always carry view number 0, which LoadRawData treats as outer,
                    // and never include extended info. Measurements sit in groups of four starting
                    // at each name beginning with Tb. The first pass writes the first two of each
                    // group and the second pass the last two, so all side-1 pairs precede all
                    // side-2 pairs. A pair is written only when neither measurement is a drift
                    // verification, and other entries are stepped over one at a time.
                    if (OuterView != null)
                    {
                        int nVal = 0;
                        int nTargetLeft = 1;
                        while (nVal < OuterView.Targets.Measurements.Count)
                        {
                            if (OuterView.Targets.Measurements[nVal].TargetName.StartsWith("Tb"))
                            {
                                // Each Tb-named entry must be followed by a full group, so that
                                // index B here and indices C and D below lie within the list.
                                int A = nVal;
                                int B = nVal + 1;
                                if (!OuterView.Targets.Measurements[A].DriftVerification &&
                                    !OuterView.Targets.Measurements[B].DriftVerification)
                                {
                                    sw.WriteLine(OuterView.Targets.Measurements[A].ToRawDataString(0, nTargetLeft++, false));
                                    sw.WriteLine(OuterView.Targets.Measurements[B].ToRawDataString(0, nTargetLeft++, false));
                                }
                                nVal += 4;
                            }
                            else
                            {
                                nVal++;
                            }
                        }
                        nVal = 0;
                        // Right-side numbering restarts at 1, so both sides use matching target
                        // numbers.
                        int nTargetRight = 1;
                        while (nVal < OuterView.Targets.Measurements.Count)
                        {
                            if (OuterView.Targets.Measurements[nVal].TargetName.StartsWith("Tb"))
                            {
                                int C = nVal + 2;
                                int D = nVal + 3;
                                if (!OuterView.Targets.Measurements[C].DriftVerification &&
                                    !OuterView.Targets.Measurements[D].DriftVerification)
                                {
                                    sw.WriteLine(OuterView.Targets.Measurements[C].ToRawDataString(0, nTargetRight++, false));
                                    sw.WriteLine(OuterView.Targets.Measurements[D].ToRawDataString(0, nTargetRight++, false));
                                }
                                nVal += 4;
                            }
                            else
                            {
                                nVal++;
                            }
                        }
                    }
                    sw.Close();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Writes every FBB view not flagged as unused to a tab-separated log without extended
        /// info, skipping drift verification targets; view and target numbers count only what is
        /// written. Unlike WriteRawDataLog, incomplete measurements are not filtered out.
        /// Exceptions are caught and discarded here as well.
        /// </summary>
        public void WriteFBBRawDataLog(string strFileName)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(strFileName))
                {
                    
                        sw.WriteLine("View\tTarget\tRadians\tAzimuth\t\tElevation\tRange\t\tQuality\t\tX\t\tY\t\tZ\t\tH_Temperature\t\tType");
                    
                    int nView = 1;

                    foreach (CalMeasViewFBB view in this.FBBViews)
                    {
                        if (!view.UnusedViewInCalibrationCalculation)
                        {
                            int nTarget = 1;
                            foreach (ICalDriveFileMeasurement target in view.Targets.Measurements)
                            {
                                if (!target.DriftVerification)
                                {
                                    sw.WriteLine(target.ToRawDataString(nView, nTarget++, false));
                                }
                            }
                            nView++;
                        }
                    }
                    sw.Close();
                }
            }
            catch (Exception)
            {

            }
        }

        public void WriteEmbParmFile(string strFileName)
        {
        }

        /// <summary>
        /// Writes one ClrCalMeasurementData element with version, read-only state and warning flag
        /// as attributes, then its children in the order XmlDeserialize expects. InnerViews is
        /// always written, even when empty. CompensationCfg, OuterView and DriftCheckView appear
        /// only when set, and FBBViews only when the list is not empty.
        /// </summary>
        public override void XmlSerialize(XmlWriter xw)
        {
            xw.WriteStartElement("ClrCalMeasurementData");
            xw.WriteAttributeString("Version", Version.ToString());
            xw.WriteAttributeString("IsReadOnly", IsReadOnly.ToString());
            xw.WriteAttributeString("WarnIfMeasuringBeforeChecksComplete", WarnIfMeasuringBeforeChecksComplete.ToString());

            if (this.CompensationCfg != null)
            {
                xw.WriteStartElement("CompensationCfg");
                this.CompensationCfg.XmlSerialize(xw);
                xw.WriteEndElement();
            }

            xw.WriteStartElement("InnerViews");
            foreach (CalMeasViewInner view in this.InnerViews)
            {
                view.XmlSerialize(xw);
            }
            xw.WriteEndElement();

            if (this.OuterView != null)
            {
                xw.WriteStartElement("OuterView");
                OuterView.XmlSerialize(xw);
                xw.WriteEndElement();
            }

            if (this.DriftCheckView != null)
            {
                xw.WriteStartElement("DriftCheckView");
                DriftCheckView.XmlSerialize(xw);
                xw.WriteEndElement();
            }
            
            if (this.FBBViews.Count > 0)
            {
                xw.WriteStartElement("FBBViews");
                foreach (CalMeasViewFBB view in FBBViews)
                {
                    view.XmlSerialize(xw);
                }
                xw.WriteEndElement();
            }
            
            xw.WriteEndElement();
        }

        /// <summary>
        /// Reads the element written by XmlSerialize, with the reader positioned on its start
        /// element. Attributes are read by name, and an unparsable value throws. Children must come
        /// in serialized order, and an InnerViews element is required. Inner views are appended to
        /// the current list, while FBB views are cleared first. The outer and drift check views
        /// replace their fields only when their elements are present.
        /// </summary>
        public override void XmlDeserialize(XmlReader xr)
        {
            
            if (xr.NodeType != XmlNodeType.Element || xr.Name != "ClrCalMeasurementData")
            {
                throw new Exception("Invalid XML Encountered in ClrCalMeasurementData");
            }

            xr.MoveToAttribute("Version");
            // Parsed with the invariant culture; a non-integer value throws.
            int nFileVer = int.Parse(xr.Value, System.Globalization.CultureInfo.InvariantCulture);

            xr.MoveToAttribute("IsReadOnly");
            this.IsReadOnly = bool.Parse(xr.Value);

            xr.MoveToAttribute("WarnIfMeasuringBeforeChecksComplete");
            this.WarnIfMeasuringBeforeChecksComplete = bool.Parse(xr.Value);

            // Moves past the start element to its first child.
            xr.Read();

            if (xr.NodeType == XmlNodeType.Element && xr.Name == "CompensationCfg")
            {
                xr.Read();
                // An existing config is reused and filled from the XML; otherwise a new one is
                // created with CalibrationLimitsVersion.
                if (this.CompensationCfg == null)
                {
                    this.CompensationCfg = new CfgCompensation(CfgCompensation.CalibrationLimitsVersion);
                }
                this.CompensationCfg.XmlDeserialize(xr);
                xr.ReadEndElement();
            }

            if (xr.NodeType != XmlNodeType.Element || xr.Name != "InnerViews")
            {
                throw new Exception("Invalid XML Encountered in ClrCalMeasurementData");
            }

            xr.Read();
            // Relies on each view's XmlDeserialize consuming its own element, which moves the
            // reader to the next sibling for the loop test.
            while (xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalMeasViewInner")
            {
                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                view.XmlDeserialize(xr);
                this.InnerViews.Add(view);
            }
            xr.ReadEndElement();
            
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "OuterView")
            {
                xr.Read();
                // Constructed with 0 measurements; its contents come from the XML.
                CalMeasViewOuter view = new CalMeasViewOuter(this.ParentData, 0);
                view.XmlDeserialize(xr);
                this._viewOuter = view;
                xr.ReadEndElement();
            }

            if (xr.NodeType == XmlNodeType.Element && xr.Name == "DriftCheckView")
            {
                xr.Read();
                CalMeasViewInner view = new CalMeasViewInner(this.ParentData);
                view.XmlDeserialize(xr);
                this._viewDriftCheck = view;
                xr.ReadEndElement();
            }
            
            FBBViews.Clear();
            if (xr.NodeType == XmlNodeType.Element && xr.Name == "FBBViews")
            {
                xr.Read();
                if (xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalMeasViewFBB")
                {
                    while (xr.NodeType == XmlNodeType.Element && xr.Name == "ClrCalMeasViewFBB")
                    {
                        CalMeasViewFBB fbbView = new CalMeasViewFBB(this.ParentData);
                        fbbView.XmlDeserialize(xr);
                        this.FBBViews.Add(fbbView);
                    }
                    xr.ReadEndElement();
                }
            }
            
            // Closes ClrCalMeasurementData unless the reader sits on an empty element.
            if (!xr.IsEmptyElement)
            {
                xr.ReadEndElement();
            }

        }

        public override int Version
        {
            get
            {
                return c_nVerNum;
            }
        }

        /// <summary>
        /// True for both the full and the lite B89 verification types; WriteRawDataLog uses it to
        /// drop trihedral targets and write placeholder rows.
        /// </summary>
        public bool isB89
        {
            get
            {
                return this.ParentData.Settings.CalibrationType == CalType.B89Verifiction ||
                    this.ParentData.Settings.CalibrationType == CalType.B89LiteVerification;
            }
        }

    }
}
