/*
 * Shows per-target statistics for an automeasure session in a read-only grid, one row per enabled,
 * non-excluded measurement plan target. Setting Session or Settings swaps weak event subscriptions
 * and then calls RebuildTable. RebuildTable clears everything, relabels the headers with a units
 * suffix, and adds a row for each target through AddTargetSeries. AddTargetSeries subscribes to
 * that target's AMStat, so UpdateRow refreshes the row whenever a value is added or the stat is
 * reset. Values are stored in the DataTable already scaled to user units, and both the grid's
 * CellFormatting and the XML report render them through FormatValue.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using AlbeNex.LR.AutomeasureTKPlugIn.Properties;
using AlbeNex.LR.Core;
using System.Data;
using System.Linq;
using System.Xml;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    internal partial class MeasurementStatTableCtrl : UserControl, IXmlReportSerializable
    {
        #region Private Members

        /// <summary>
        /// May be null; the Settings getter then substitutes a fresh default instance.
        /// </summary>
        private MeasurementStatChartSettings _settings;
        private AutomeasureSession _session;

        /// <summary>
        /// Its keys are exactly the AMStat objects that AddTargetSeries has subscribed to;
        /// ClearTable unsubscribes them and empties the dictionary together with the table rows, so
        /// the two stay in step.
        /// </summary>
        private readonly Dictionary<AMStat, RowInfo> _statToSeries = new Dictionary<AMStat, RowInfo>();
        /// <summary>
        /// Bound to the grid; SetupDataTable fixes its seven columns once, and later rebuilds only
        /// replace rows.
        /// </summary>
        private readonly DataTable _dataTable = new DataTable();

        #endregion // Private Members

        #region Public  Methods

        public MeasurementStatTableCtrl()
        {
            InitializeComponent();

            // Bound before any columns exist; SetupDataTable rebinds if the grid did not pick up
            // the columns added afterwards.
            dataGridView.DataSource = _dataTable;
            dataGridView.CellFormatting += DataGridView_CellFormatting;

            // Must run before any rebuild, because RebuildTable and the alignment code look up
            // grid columns by name and would get null otherwise.
            SetupDataTable();
        }

        /// <summary>
        /// Detaching here unregisters every weak handler. Session is cleared first, so the
        /// RebuildTable triggered by the Settings setter stops at its null-session check and leaves
        /// the table empty.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ClearTable();
            Session = null;
            Settings = null;
            base.OnHandleDestroyed(e);
        }

        public AutomeasureSession Session
        {
            get
            {
                return _session;
            }
            set
            {
                // Assigning the same instance again is a no-op: no unsubscribe, no clear, no
                // rebuild.
                if (ReferenceEquals(_session, value)) { return; }

                // The old session's data is unsubscribed before the swap so that its load or reset
                // events no longer rebuild this table.
                if (_session != null)
                {
                    // Removing the events
                    WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(
                        _session.AutomeasureData, 
                        "OnReset", 
                        AutomeasureData_OnLoadedOrReset);
                    WeakEventManager<AutomeasureRunData, EventArgs>.RemoveHandler(
                        _session.AutomeasureData, 
                        "OnLoaded",
                        AutomeasureData_OnLoadedOrReset);
                }

                ClearTable();
                _session = value;

                if (_session != null)
                {
                    // Registering the events
                    WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(
                        _session.AutomeasureData,
                        "OnReset",
                        AutomeasureData_OnLoadedOrReset);
                    WeakEventManager<AutomeasureRunData, EventArgs>.AddHandler(
                        _session.AutomeasureData,
                        "OnLoaded",
                        AutomeasureData_OnLoadedOrReset);
                }

                // Runs even when value is null; RebuildTable then only clears, leaving an empty
                // table.
                RebuildTable();
            }
        }

        /// <summary>
        /// Settings for the graph.
        /// </summary>
        public MeasurementStatChartSettings Settings
        {
            // Never returns null. When nothing is set, each call returns a new default instance,
            // so changes made to that instance are neither kept nor observed.
            get
            {
                if (_settings == null)
                {
                    return new MeasurementStatChartSettings();
                }
                else
                {
                    return _settings;
                }
            }
            set
            {
                // A repeated assignment of the same object keeps the existing subscription and
                // skips the rebuild.
                if (ReferenceEquals(_settings, value)) { return; }

                // The handler is unsubscribed from the outgoing settings so that their later
                // changes stop triggering rebuilds of this table.
                if (_settings != null)
                {
                    // removing the event to the registered handler
                    WeakEventManager<MeasurementStatChartSettings, System.ComponentModel.PropertyChangedEventArgs>.RemoveHandler(_settings, 
                        "OnPropertyChanged",
                        _settings_OnPropertyChanged);
                }

                ClearTable();

                _settings = value;

                if (_settings != null)
                {
                    // registering the event to the handler
                    WeakEventManager<MeasurementStatChartSettings, System.ComponentModel.PropertyChangedEventArgs>.AddHandler(_settings, 
                        "OnPropertyChanged",
                        _settings_OnPropertyChanged);
                }

                // The statistics field, exclusions and units come from the settings, so the rows
                // and headers are rebuilt after every swap.
                RebuildTable();
            }
        }
        #endregion // Public Methods

        #region Private Methods

        /// <summary>
        /// Handler for when a setting has changed.
        /// </summary>
        /// <param name="sender">who sent the event</param>
        /// <param name="e">setting that has changed</param>
        private void _settings_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //This table is built from the settings, so rebuild it whenever settings change
            RebuildTable();
        }

        /// <summary>
        /// A load or a reset of the run data rebuilds every row from the measurement plan, rather
        /// than updating rows one at a time.
        /// </summary>
        private void AutomeasureData_OnLoadedOrReset(object sender, EventArgs e)
        {
            RebuildTable();
        }

        /// <summary>
        /// Always starts from an empty table and empty subscriptions, so calling it repeatedly
        /// never duplicates rows or handlers.
        /// </summary>
        private void RebuildTable()
        {
            ClearTable();
            if (Session == null) { return; }

            // The suffix is computed once and appended to the five value headers; Target and
            // Number keep their plain captions.
            string unitsSuffix = UnitsSuffix;

            // Header relabeling is skipped once the grid is disposed, but rows are still added to
            // the DataTable.
            if (!this.dataGridView.IsDisposed)
            {
                this.dataGridView.Columns["Target"].HeaderText =
                    Resources.Target;
                this.dataGridView.Columns["Number"].HeaderText =
                    Resources.Number;
                this.dataGridView.Columns["Mean"].HeaderText =
                    Resources.Mean + unitsSuffix;
                this.dataGridView.Columns["StandardDeviation"].HeaderText =
                    Resources.StandardDeviation + unitsSuffix;
                this.dataGridView.Columns["Min"].HeaderText =
                    Resources.Min + unitsSuffix;
                this.dataGridView.Columns["Max"].HeaderText =
                    Resources.Max + unitsSuffix;
                this.dataGridView.Columns["Range"].HeaderText =
                    Resources.Range + unitsSuffix;
            }

            // Add new
            foreach (MeasurementPlanTarget mpt in Session.AutomeasureData.MeasurementPlan)
            {
                AddTargetSeries(mpt);
            }
        }

        /// <summary>
        /// Adds at most one row for a plan target and wires it to live statistics.
        /// </summary>
        private void AddTargetSeries(MeasurementPlanTarget t)
        {
            // Disabled targets get no row and no subscription at all.
            if (!t.Enabled)
            {
                return;
            }

            if ((Settings != null) && Settings.IsTargetExcluded(t))
            {
                return;
            }

            // One AMStat per target for the currently selected statistics field; its value-added
            // and reset events drive UpdateRow.
            AMStat stat = Session.AutomeasureData.StatisticsFor(t, Settings.StatisticsField);
            WeakEventManager<AMStat, AMStatValueAddedEventArgs>.AddHandler(stat, "OnValueAdded", Stat_OnValueAdded);
            WeakEventManager<AMStat, EventArgs>.AddHandler(stat, "OnReset", Stat_OnReset);

            DataRow row = _dataTable.NewRow();

            // The conversion factor is captured at row creation, so a different factor only takes
            // effect after the table is rebuilt.
            RowInfo rowInfo = new RowInfo(row, stat, CalcUnitsConversionFactor());
            // Dictionary.Add throws if StatisticsFor returns an AMStat that is already tracked for
            // another row.
            _statToSeries.Add(stat, rowInfo);

            rowInfo.Row["Target"] = t.Name;

            // The values are filled in before the row is added, so the row enters the table
            // already complete.
            UpdateRow(rowInfo);

            _dataTable.Rows.Add(row);
        }


        private void Stat_OnReset(object sender, EventArgs e)
        {
            // Events from stats that are no longer tracked, for example after a ClearTable, are
            // ignored.
            if (!_statToSeries.ContainsKey(sender as AMStat)) { return; }

            RowInfo rowInfo = _statToSeries[sender as AMStat];
            UpdateRow(rowInfo);
        }

        private void Stat_OnValueAdded(object sender, AMStatValueAddedEventArgs e)
        {
            if (!_statToSeries.ContainsKey(sender as AMStat)) { return; }

            AMStat stat = sender as AMStat;
            RowInfo rowInfo = _statToSeries[stat];
            UpdateRow(rowInfo);
        }

        /// <summary>
        /// Number holds the raw count, and the other five cells are multiplied by the row's factor.
        /// With a factor of 1000, a mean of 0.0125 is stored as 12.5, and the deviation and range
        /// scale the same way because the conversion is linear.
        /// </summary>
        private void UpdateRow(RowInfo rowInfo)
        {
            rowInfo.Row["Number"] = rowInfo.Stats.Count;
            rowInfo.Row["Mean"] = rowInfo.ConvertToUserUnits(rowInfo.Stats.Mean);
            rowInfo.Row["StandardDeviation"] = rowInfo.ConvertToUserUnits(rowInfo.Stats.StandardDeviation);
            rowInfo.Row["Min"] = rowInfo.ConvertToUserUnits(rowInfo.Stats.Min);
            rowInfo.Row["Max"] = rowInfo.ConvertToUserUnits(rowInfo.Stats.Max);
            rowInfo.Row["Range"] = rowInfo.ConvertToUserUnits(rowInfo.Stats.Range);
        }

        /// <summary>
        /// Rows are cleared first; the dictionary is emptied only after the loop, since a
        /// Dictionary cannot be modified while its keys are being enumerated.
        /// </summary>
        private void ClearTable()
        {
            _dataTable.Rows.Clear();

            foreach (AMStat stats in _statToSeries.Keys)
            {
                WeakEventManager<AMStat, AMStatValueAddedEventArgs>.RemoveHandler(stats, "OnValueAdded", Stat_OnValueAdded);
                WeakEventManager<AMStat, EventArgs>.RemoveHandler(stats, "OnReset", Stat_OnReset);
            }
            _statToSeries.Clear();
        }

        /// <summary>
        /// The column types matter elsewhere: the five Double columns are the only ones
        /// CellFormatting rewrites, and the report casts those cells to double.
        /// </summary>
        private void SetupDataTable()
        {
            _dataTable.Columns.Clear();

            // Include the column for targets
            DataColumn column = new DataColumn
            {
                DataType = System.Type.GetType("System.String"),
                ColumnName = "Target",
                AutoIncrement = false,
                Caption = Resources.Target,
                ReadOnly = true,
                Unique = false
            };
            _dataTable.Columns.Add(column);

            // Include the column for observations
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = "Number";
            column.AutoIncrement = false;
            column.Caption = Resources.Number;
            column.ReadOnly = false;
            column.Unique = false;
            _dataTable.Columns.Add(column);

            // Include the column for mean
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "Mean";
            column.AutoIncrement = false;
            column.Caption = Resources.Mean;
            column.ReadOnly = false;
            column.Unique = false;
            _dataTable.Columns.Add(column);

            // Include the column for standard deviation
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "StandardDeviation";
            column.AutoIncrement = false;
            column.Caption = Resources.StandardDeviation;
            column.ReadOnly = false;
            column.Unique = false;
            _dataTable.Columns.Add(column);

            // Include the column for min
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "Min";
            column.AutoIncrement = false;
            column.Caption = Resources.Min;
            column.ReadOnly = false;
            column.Unique = false;
            _dataTable.Columns.Add(column);

            // Include the column for max
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "Max";
            column.AutoIncrement = false;
            column.Caption = Resources.Max;
            column.ReadOnly = false;
            column.Unique = false;
            _dataTable.Columns.Add(column);

            // Include the column for Range
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "Range";
            column.AutoIncrement = false;
            column.Caption = Resources.Range;
            column.ReadOnly = false;
            column.Unique = false;
            _dataTable.Columns.Add(column);

            // Format the datagrid view
            // Mono's grid does not follow columns added to the table it is bound to: bind again.
            if (dataGridView.Columns["Target"] == null)
            {
                dataGridView.DataSource = null;
                dataGridView.DataSource = _dataTable;
            }

            // The Target column is left-aligned, Number is centered, and the five value cells are
            // right-aligned under centered headers.
            dataGridView.Columns["Target"].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleLeft;

            dataGridView.Columns["Number"].HeaderCell.Style.Alignment
                = DataGridViewContentAlignment.MiddleCenter;
            dataGridView.Columns["Number"].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleCenter;

            dataGridView.Columns["Mean"].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            dataGridView.Columns["Mean"].HeaderCell.Style.Alignment
                = DataGridViewContentAlignment.MiddleCenter;
            
            dataGridView.Columns["StandardDeviation"].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            dataGridView.Columns["StandardDeviation"].HeaderCell.Style.Alignment
                = DataGridViewContentAlignment.MiddleCenter;
            
            dataGridView.Columns["Min"].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            dataGridView.Columns["Min"].HeaderCell.Style.Alignment
                = DataGridViewContentAlignment.MiddleCenter;
            
            dataGridView.Columns["Max"].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            dataGridView.Columns["Max"].HeaderCell.Style.Alignment
                = DataGridViewContentAlignment.MiddleCenter;
           
            dataGridView.Columns["Range"].DefaultCellStyle.Alignment
                = DataGridViewContentAlignment.MiddleRight;
            dataGridView.Columns["Range"].HeaderCell.Style.Alignment
                = DataGridViewContentAlignment.MiddleCenter;
        }

        /// <summary>
        /// Wraps the trimmed angular or linear suffix in parentheses with a leading space so it can
        /// be appended directly to a header caption; any other field gets an empty string and
        /// unchanged headers.
        /// </summary>
        private string UnitsSuffix
        {
            get
            {
                if (Settings == null) { return ""; }

                switch (Settings.StatisticsField)
                {
                    case StatisticsField.Azimuth:
                    case StatisticsField.Elevation:
                        return " (" + Settings.ActiveDisplayFormat.AngularUnitsSuffix.Trim() + ")";

                    case StatisticsField.Range:
                    case StatisticsField.CartesianDistance:
                    case StatisticsField.Radius:

                        return " (" + Settings.ActiveDisplayFormat.LinearUnitsSuffix.Trim() + ")";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Only cells in double-typed columns are replaced with formatted text; Target and Number
        /// keep the grid's default rendering.
        /// </summary>
        void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (dataGridView.Columns[e.ColumnIndex].ValueType == typeof(double))
            {
                e.Value = FormatValue((double)e.Value);
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Uses the same field switch as UnitsSuffix, so the text always matches the header units.
        /// Fields outside the switch use two decimals, so 3.14159 becomes "3.14".
        /// </summary>
        string FormatValue(double d)
        {
            switch (Settings.StatisticsField)
            {
                case StatisticsField.Azimuth:
                case StatisticsField.Elevation:

                    return Settings.ActiveDisplayFormat.FormatAngleToString(d);

                case StatisticsField.Range:
                case StatisticsField.CartesianDistance:
                case StatisticsField.Radius:

                    return Settings.ActiveDisplayFormat.FormatLinearToString(d);
                default:
                    return d.ToString("F2");
            }
        }

        /// <summary>
        /// Picks the multiplier stored in RowInfo: the angular factor for azimuth and elevation,
        /// the linear factor for range, Cartesian distance and radius, and 1.0 for anything else.
        /// </summary>
        private double CalcUnitsConversionFactor()
        {
            double factor = 1.0;
            if (Settings != null)
            {
                var df = Settings.ActiveDisplayFormat;

                switch (Settings.StatisticsField)
                {
                    case StatisticsField.Azimuth:
                    case StatisticsField.Elevation:
                        factor = df.AngularConversionToUserUnits;
                        break;

                    case StatisticsField.Range:
                    case StatisticsField.CartesianDistance:
                    case StatisticsField.Radius:
                        factor = df.LinearConversionToUserUnits;
                        break;

                    default:
                        factor = 1.0;
                        break;
                }
            }
            return factor;
        }
        /// <summary>
        /// Chooses a factor from the units of the selected environment series: pressure uses the
        /// pressure conversion, and every case grouped with default yields 1.0.
        /// </summary>
        private double CalcEnvUnitsConversionFactor()
        {
            double factor = 1.0;
            if (Settings != null)
            {
                var df = Settings.ActiveDisplayFormat;

                switch (EnvironmentEnumHelper.GetUnits(Settings.EnvironmentSeries))
                {
                    case ClrEnvironmentUnit.Temperature:
                        factor = df.AngularConversionToUserUnits;
                        break;
                    case ClrEnvironmentUnit.Pressure:
                    
                        factor = df.PressureConversionToUserUnits;
                        break;

                    case ClrEnvironmentUnit.Humidity:
                    case ClrEnvironmentUnit.CO2:
                    case ClrEnvironmentUnit.Voc:
                    case ClrEnvironmentUnit.IAQ:
                    case ClrEnvironmentUnit.Temperature_ULow:
                    case ClrEnvironmentUnit.Temperature_UHigh:
                    case ClrEnvironmentUnit.Temperature_Profile:
                    case ClrEnvironmentUnit.Unknown:
                    default:
                        factor = 1.0;
                        break;
                }
            }
            return factor;
        }

        #endregion // Private Methods
        #region IXmlReportSerializable Members

        /// <summary>
        /// The report element name is "Chart" at format version 1.
        /// </summary>
        public int XmlSerializeVersion
        {
            get { return 1; }
        }

        public string XmlSerializeName
        {
            get { return "Chart"; }
        }

        /// <summary>
        /// Writes one Statistics element containing the units abbreviation and one TargetStatistics
        /// child per table row, in table order, with each numeric value formatted exactly as the
        /// grid displays it.
        /// </summary>
        public void XmlSerializeReport(ReportSerializationContext context)
        {
            XmlWriter writer = context.Writer;

            writer.WriteStartElement("Statistics");

            // The abbreviation is the same parenthesized string that is appended to the headers,
            // and it is empty for fields that have no units.
            context.XmlSerializeValue("UnitsAbbrev", UnitsSuffix);

            // DataTable.Rows enumerates as object, hence the cast to DataRow below.
            foreach (var row in _dataTable.Rows)
            {
                DataRow r = row as DataRow;
                writer.WriteStartElement("TargetStatistics");
                context.XmlSerializeValue("TargetName", r["Target"].ToString());
                context.XmlSerializeValue("Count", r["Number"].ToString());
                context.XmlSerializeValue("Mean", FormatValue((double)r["Mean"]));
                context.XmlSerializeValue("StandardDeviation", FormatValue((double)r["StandardDeviation"]));
                context.XmlSerializeValue("Min", FormatValue((double)r["Min"]));
                context.XmlSerializeValue("Max", FormatValue((double)r["Max"]));
                context.XmlSerializeValue("Range", FormatValue((double)r["Range"]));
                // Closes each TargetStatistics element so that the children of the Statistics
                // element stay balanced.
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        #endregion // IXmlReportSerializable Members
        #region Private class RowInfo
        /// <summary>
        /// Ties a table row to the AMStat that feeds it and to the function UpdateRow uses to scale
        /// that stat's values.
        /// </summary>
        private class RowInfo
        {
            #region Public Data Members

            public DataRow Row { get; set; }
            public AMStat Stats { get; set; }
            /// <summary>
            /// A field rather than a property, assigned once by either constructor.
            /// </summary>
            public Func<double, double> ConvertToUserUnits;

            #endregion

            #region Constructor

            public RowInfo(DataRow row, AMStat stat, double conversionFactor)
            {
                Row = row;
                Stats = stat;

                // The lambda captures the factor, so the row keeps the scale that was in effect
                // when it was created.
                ConvertToUserUnits = (double v) => { return (v * conversionFactor); };
            }

            public RowInfo(DataRow row, AMStat stat, bool toFahrenheit)
            {
                Row = row;
                Stats = stat;

                // Converts Celsius to Fahrenheit only when the flag is set; otherwise values pass
                // through unchanged.
                ConvertToUserUnits = (double v) => { return toFahrenheit ? DisplayFormat.CelsiusToFahrenheit(v) : v; };
            }
            #endregion // Constructor
        }
        #endregion // Private class RowInfo
    }
}
