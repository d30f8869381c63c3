/*
 * Shows each measured target of an automeasure session as one row of a read-only grid, and writes
 * the same rows into an XML report. The grid is bound to a private DataTable whose columns are
 * created once; rows are appended one by one as the session reports new measurements. The whole
 * row set is rebuilt when the session is loaded or reset, when the session or settings object is
 * replaced, or when the display format changes. Excluded targets stay in the table and are hidden
 * only through a row filter on the table's default view. Numbers are stored already converted to
 * user units, then turned into text at cell-formatting or serialization time.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Forms;

using System.Drawing.Drawing2D;
using System.Data;

using System.Xml;

using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    partial class MeasuredTargetsCtrl : UserControl, IHasMeasurementStatChartSettings, IXmlReportSerializable
    {
        public MeasuredTargetsCtrl()
        {
            InitializeComponent();

            dataGridView.DataSource = _dataTable;

            SetupDataTable();
        }

        /// <summary>
        /// Session is assigned before Settings, so the first rebuild uses
        /// DisplayFormat.TheInstance; the Settings setter then rebuilds again with the settings'
        /// own format.
        /// </summary>
        public MeasuredTargetsCtrl(AutomeasureSession session, MeasurementStatChartSettings settings)
        {
            InitializeComponent();

            // Binding comes before SetupDataTable because SetupDataTable looks up, hides and
            // aligns the grid columns that this binding generates.
            dataGridView.DataSource = _dataTable;

            SetupDataTable();
            
            Session = session;
            Settings = settings;
        }

        /// <summary>
        /// Setting both properties to null detaches the weak event handlers, so this control stops
        /// reacting to the session and settings once its handle is gone.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ClearTable();

            Session = null;
            Settings = null;

            base.OnHandleDestroyed(e);
        }

        #region Properties
        private AutomeasureSession _session = null;        
        /// <summary>
        /// Replacing the session moves the three data-event subscriptions from the old
        /// AutomeasureData to the new one, then refills the table from the new source; assigning
        /// the same instance again does nothing.
        /// </summary>
        public AutomeasureSession Session 
        {
            get { return _session; }
            set
            {
                if (_session == value)
                {
                    return;
                }

                if (_session != null)
                {
                    // WeakEventManager keeps only a weak reference to this control, so a
                    // long-lived session does not keep a discarded control alive.
                    WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(_session.AutomeasureData, "OnReset", new EventHandler<EventArgs>(AutomeasureData_OnLoadedOrReset));
                    WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(_session.AutomeasureData, "OnLoaded", new EventHandler<EventArgs>(AutomeasureData_OnLoadedOrReset));
                    WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(_session.AutomeasureData, "OnMeasurementAdded", new EventHandler<EventArgs>(AutomeasureData_OnMeasurementAdded));
                }

                // Rows are cleared before the switch so that no row from the old session stays in
                // the table while the new one is attached.
                ClearTable();

                _session = value;

                if (_session != null)
                {
                    WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(_session.AutomeasureData, "OnReset", new EventHandler<EventArgs>(AutomeasureData_OnLoadedOrReset));
                    WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(_session.AutomeasureData, "OnLoaded", new EventHandler<EventArgs>(AutomeasureData_OnLoadedOrReset));
                    WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(_session.AutomeasureData, "OnMeasurementAdded", new EventHandler<EventArgs>(AutomeasureData_OnMeasurementAdded));
                }

                RebuildTable();
            }
        }

        private MeasurementStatChartSettings _settings = null;
        /// <summary>
        /// Follows the same detach, clear, attach, rebuild order as Session, for the settings'
        /// property-change event.
        /// </summary>
        public MeasurementStatChartSettings Settings
        {
            get { return _settings; }
            set
            {
                if (_settings == value)
                {
                    return;
                }

                if (_settings != null)
                {
                    WeakEventManager<MeasurementStatChartSettings, System.ComponentModel.PropertyChangedEventArgs>.RemoveHandler(_settings, "OnPropertyChanged", new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(_settings_OnPropertyChanged));
                }

                ClearTable();

                _settings = value;

                if (_settings != null)
                {
                    WeakEventManager<MeasurementStatChartSettings, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(_settings, "OnPropertyChanged", new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(_settings_OnPropertyChanged));
                }

                RebuildTable();
            }
        }

        public System.Windows.Forms.DataVisualization.Charting.Chart Chart
        {
            get 
            {
                return null;
            }
        }
        #endregion   

        #region Event handling
        /// <summary>
        /// A change of units must rebuild the table, because rows hold values already converted by
        /// the old format; a change to the excluded list only needs the view filter refreshed.
        /// </summary>
        private void _settings_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DisplayFormat" || e.PropertyName == "IsGlobalDisplayFormat")
            {
                RebuildTable();
            }
            else if (e.PropertyName == "ExcludedTargets")
            {
                ApplyFilter();
            }
        }

        /// <summary>
        /// Appends just the measurements that are not in the table yet, instead of rebuilding every
        /// row.
        /// </summary>
        private void AutomeasureData_OnMeasurementAdded(object sender, EventArgs e)
        {
            AddNewMeasurements();
        }

        private void AutomeasureData_OnLoadedOrReset(object sender, EventArgs e)
        {
            RebuildTable();
        }        
        #endregion  
    
        #region Table management
        // remove all the rows but don't clear the columns because the columns have column name programmed into the signal
        private void ClearTable()
        {
            _dataTable.Rows.Clear();       
        }

        DataTable _dataTable = new DataTable();
        /// <summary>
        /// Every header is refreshed from the active format before the rows are refilled, so
        /// headers and values always use the same units; the filter is applied last, after the rows
        /// exist.
        /// </summary>
        private void RebuildTable()
        {
            ClearTable();            

            // set the headers to "in units"
            if (dataGridView.IsDisposed == false)
            {
                // Each header is the resource label followed by the trimmed unit suffix in
                // parentheses.
                dataGridView.Columns["Az"].HeaderText = Properties.Resources.Az + " (" + ActiveDisplayFormat.AngularUnitsSuffix.Trim() + ")";
                dataGridView.Columns["El"].HeaderText = Properties.Resources.El + " (" + ActiveDisplayFormat.AngularUnitsSuffix.Trim() + ")";
                dataGridView.Columns["Range"].HeaderText = Properties.Resources.Range + " (" + ActiveDisplayFormat.LinearUnitsSuffix.Trim() + ")";
                dataGridView.Columns["Diameter"].HeaderText = Properties.Resources.Diameter + " (" + ActiveDisplayFormat.LinearUnitsSuffix.Trim() + ")";
                // percent is not %, it is 0.95.  In other words, no units so no scaling.  Quality is the only column to use "percent" scale.
                dataGridView.Columns["Quality"].HeaderText = Properties.Resources.TargetQualityDisplayName;
                dataGridView.Columns["Time"].HeaderText = Properties.Resources.Time;
                dataGridView.Columns["ElapsedTime"].HeaderText = Properties.Resources.ElapsedTime;
            }

            AddNewMeasurements();
            ApplyFilter();
        }

        /// <summary>
        /// With two excluded targets the filter becomes "TargetGuid &lt;&gt; 'g1' AND TargetGuid
        /// &lt;&gt; 'g2'"; with no settings or an empty list the filter is an empty string, which
        /// shows every row.
        /// </summary>
        private void ApplyFilter()
        {
            StringBuilder sb = new StringBuilder();
            if (Settings != null)
            {
                foreach (Guid target in Settings.ExcludedTargets)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(" AND ");
                    }
                    sb.Append("TargetGuid <> '");
                    sb.Append(target.ToString());
                    sb.Append("'");
                }
            }

            (dataGridView.DataSource as DataTable).DefaultView.RowFilter = sb.ToString();
        }

        /// <summary>
        /// Falls back to the shared DisplayFormat.TheInstance when no settings are attached, so
        /// conversion and header code never has to check for null.
        /// </summary>
        private DisplayFormat ActiveDisplayFormat
        {
            get
            {
                if (Settings == null)                
                {
                    return DisplayFormat.TheInstance;
                }
                return Settings.ActiveDisplayFormat;
            }
        }

        /// <summary>
        /// The row count doubles as the index of the next measurement, so repeated calls only add
        /// what is missing, and this works only if rows are never removed one by one. Example: with
        /// 3 rows and MeasurementCount 5, measurements 3 and 4 are added with Number 4 and 5.
        /// </summary>
        private void AddNewMeasurements()
        {
            if (Session == null)            
            {
                return;
            }

            DisplayFormat df = ActiveDisplayFormat;

            // _dataTable contains the number of rows in the target stats data structure so use that as the starting place
            while (_dataTable.Rows.Count < Session.AutomeasureData.MeasurementCount)
            {
                // Read again on each pass because every Rows.Add below increases the count by one.
                int i = _dataTable.Rows.Count;

                // A null here stops the loop early; the next call retries from the same index,
                // because no row was added for it.
                MeasuredTarget target = Session.AutomeasureData.MeasurementAt(i);
                if (target == null)
                {                    
                    // no more targets to add but some we thought had been added aren't there yet
                    break;
                }

                // new measured target to add.  Add the row to the datatable
                DataRow newDataRow = _dataTable.NewRow();

                newDataRow["Number"] =  (i) + 1;
                newDataRow["Target"] = target.Nominal.Name;
                // The default enum value is shown as "TB" and every other target type as "MS".
                newDataRow["TargetType"] = (target.Nominal.TargetType == default(AutomeasureTargetType)) ? "TB" : "MS"; 
                // Converted to user units at insert time, which is why a display-format change has
                // to rebuild the table.
                newDataRow["Range"] = df.LinearUnitsToUserUnits(target.AERQ.Range);
                newDataRow["Az"] = df.AngularUnitsToUserUnits(target.AERQ.Az);
                newDataRow["El"] = df.AngularUnitsToUserUnits(target.AERQ.El);
                newDataRow["Quality"] = target.AERQ.Quality;
                // Radius is doubled here and then converted, so the column shows a diameter in
                // linear user units.
                newDataRow["Diameter"] = df.LinearUnitsToUserUnits(target.Radius * 2);
                newDataRow["Time"] = target.Time;
                // Measured from the run's StartTime, so it is the offset into the run rather than
                // a time of day.
                newDataRow["ElapsedTime"] = target.Time - Session.AutomeasureData.StartTime;

                // table uses this to exclude from stats
                newDataRow["TargetGuid"] = target.Nominal.Guid.ToString();

                _dataTable.Rows.Add(newDataRow);
            }
        }

        /// <summary>
        /// Columns are defined only here; ClearTable removes rows only, so the column names that
        /// RebuildTable and FormatValue look up stay valid.
        /// </summary>
        private void SetupDataTable()
        {
            _dataTable.Columns.Clear();

            _dataTable.Columns.Add(new DataColumn("Number", typeof(int)));
            _dataTable.Columns.Add(new DataColumn("Target", typeof(string)));
            _dataTable.Columns.Add(new DataColumn("TargetType", typeof(string)));
            _dataTable.Columns.Add(new DataColumn("Range", typeof(double)));
            _dataTable.Columns.Add(new DataColumn("Az", typeof(double)));
            _dataTable.Columns.Add(new DataColumn("El", typeof(double)));
            _dataTable.Columns.Add(new DataColumn("Quality", typeof(double)));
            _dataTable.Columns.Add(new DataColumn("Diameter", typeof(double)));
            _dataTable.Columns.Add(new DataColumn("Time", typeof(DateTime)));
            _dataTable.Columns.Add(new DataColumn("ElapsedTime", typeof(TimeSpan)));

            // not shown.  Used to exclude from stats
            _dataTable.Columns.Add(new DataColumn("TargetGuid", typeof(string)));
            // Mono's grid does not follow columns added to the table it is bound to: bind again.
            if (dataGridView.Columns["TargetGuid"] == null)
            {
                dataGridView.DataSource = null;
                dataGridView.DataSource = _dataTable;
            }

            // The guid column is needed only for the row filter, so it is hidden from the user.
            dataGridView.Columns["TargetGuid"].Visible = false;

            SetColumnAlignment("Number", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleCenter);
            SetColumnAlignment("Target", DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleLeft);
            SetColumnAlignment("TargetType", DataGridViewContentAlignment.MiddleLeft, DataGridViewContentAlignment.MiddleLeft);
            SetColumnAlignment("Range", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
            SetColumnAlignment("Az", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
            SetColumnAlignment("El", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
            SetColumnAlignment("Quality", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
            SetColumnAlignment("Diameter", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);            
            SetColumnAlignment("Time", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
            SetColumnAlignment("ElapsedTime", DataGridViewContentAlignment.MiddleCenter, DataGridViewContentAlignment.MiddleRight);
        }

        /// <summary>
        /// Looks the column up by name, so the name must match a DataColumn added above; an unknown
        /// name gives a null column and this call throws.
        /// </summary>
        private void SetColumnAlignment(string col, DataGridViewContentAlignment headerAlignment, DataGridViewContentAlignment cellAlignment)
        {
            dataGridView.Columns[col].HeaderCell.Style.Alignment = headerAlignment;
            dataGridView.Columns[col].DefaultCellStyle.Alignment = cellAlignment;
        }
        
        /// <summary>
        /// Setting FormattingApplied tells the grid to use the text from FormatValue as it is,
        /// without further formatting of the cell.
        /// </summary>
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridViewColumn col = dataGridView.Columns[e.ColumnIndex];

            // strings so no formatting required
            if (col.Name == "Number" || col.Name == "Target" || col.Name == "TargetType")
            {
                return;
            }            
            
            e.Value = FormatValue(e.Value, col.Name);
            e.FormattingApplied = true;
        }

        /// <summary>
        /// Returns "??" for an unknown column or when a numeric column holds a value that is not a
        /// double; Time and ElapsedTime return an empty string instead, for example when the cell
        /// holds DBNull.
        /// </summary>
        private string FormatValue(object val, string colName)
        {
            string rv = "??";

            switch (colName)
            {
                case "Az":
                case "El":                    
                    if (val != null && val is double)
                    {
                        // The value is already in user units, and the active format turns it into
                        // text.
                        rv = ActiveDisplayFormat.FormatAngleToString((double)val);
                    }
                    break;
                case "Range":
                case "Diameter":                    
                    if (val != null && val is double)
                    {
                        rv = ActiveDisplayFormat.FormatLinearToString((double)val);
                    }
                    break;
                case "Quality":
                    if (val != null && val is double)
                    {
                        // Quality has no units, so it is only rounded to two decimals: 0.9537
                        // becomes "0.95".
                        rv = ((double)val).ToString("F2");
                    }
                    break;
                case "Time":
                    if (val != null && val is DateTime)
                    {
                        // "T" is the current culture's long time pattern, so the date part is not
                        // shown.
                        rv = ((DateTime)val).ToString("T");
                    }
                    else
                    {
                        rv = "";
                    }
                    break;
                case "ElapsedTime":
                    if (val != null && val is TimeSpan)
                    {
                        // "hh" is the hours component, not the total hours, so a span of 1 day
                        // 2:03:04 shows as "02:03:04".
                        rv = ((TimeSpan)val).ToString(@"hh\:mm\:ss");                        
                    }
                    else
                    {
                        rv = "";
                    }
                    break;
            }

            return rv;
        }
        #endregion        

        #region Report serializing

        public int XmlSerializeVersion
        {
            get { return 1; }
        }

        public string XmlSerializeName
        {
            get { return "MeasuredTargetsCtrl"; }
        }

        /// <summary>
        /// Writes every row of _dataTable, not of the filtered view, so excluded targets are in the
        /// report too; ElapsedTime and the hidden guid are not written.
        /// </summary>
        public void XmlSerializeReport(ReportSerializationContext context)
        {
            XmlWriter writer = context.Writer;

            writer.WriteStartElement("ActualMeasurements");

            // list of measurements
            context.XmlSerializeValue("LinearUnitsAbbrev", ActiveDisplayFormat.LinearUnitsSuffix.Trim());
            // The unit abbreviations are written once, before the rows, because the Az, El, Range
            // and Diameter values below are formatted text without units.
            context.XmlSerializeValue("AngularUnitsAbbrev", ActiveDisplayFormat.AngularUnitsSuffix.Trim());
            foreach (DataRow row in _dataTable.Rows)
            {
                writer.WriteStartElement("MeasuredTarget");
                // Number, Target and TargetType are written as stored, because FormatValue would
                // return "??" for these column names.
                context.XmlSerializeValue("Num", row["Number"].ToString());
                context.XmlSerializeValue("TargetName", row["Target"].ToString());
                context.XmlSerializeValue("TargetType", row["TargetType"].ToString());
                context.XmlSerializeValue("Az", FormatValue(row["Az"], "Az"));
                context.XmlSerializeValue("El", FormatValue(row["El"], "El"));
                context.XmlSerializeValue("Range", FormatValue(row["Range"], "Range"));
                context.XmlSerializeValue("Diameter", FormatValue(row["Diameter"], "Diameter"));
                context.XmlSerializeValue("Quality", FormatValue(row["Quality"], "Quality"));
                context.XmlSerializeValue("Time", FormatValue(row["Time"], "Time"));
                writer.WriteEndElement();
            }

            // Closes the ActualMeasurements element opened at the start of this method, after the
            // last MeasuredTarget element.
            writer.WriteEndElement();
        }        
        #endregion
    }
}
