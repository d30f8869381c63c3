/*
 * Holds the data types of an automeasure session. MeasuredTarget records one measured location and
 * radius against its nominal plan target. MeasuredTargetStatistics accumulates
 * measured-minus-nominal deviations per statistics field, and chart settings configure how each
 * statistic is plotted. ReportGenerator turns report XML into HTML through an XSLT stylesheet,
 * ScaleBarAssignment ties a scale bar definition to two plan targets, and AutomeasurePreferences
 * persists plan control data to an XML file. Serialized types write plan targets as Guids. On load
 * they resolve those Guids only when the SerializationContext carries a "MeasurementPlan" value.
 */
namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using AlbeNex.LR.Comm;
    using AlbeNex.LR.Common;
    using AlbeNex.LR.Controller;
    using AlbeNex.LR.Core;
    using AlbeNex.LR.MathLib;
    using AlbeNex.LR.UI;

    /// <summary>
    /// One measurement of a plan target: the measured az/el/range/quality, the measured radius, the
    /// result code and a timestamp. Properties have private setters, so after construction they
    /// change only through XmlDeserialize.
    /// </summary>
    class MeasuredTarget : ICloneable, IXmlSerializable
    {
        public AzElRangeQuality AERQ { get; private set; }
        public double Radius { get; private set; }
        public MeasurementPlanTarget Nominal { get; private set; }

        public DateTime Time { get; private set; }

        public ClrError ResultCode { get; private set; }

        public Guid Guid { get; private set; }

        /// <summary>
        /// Throws through MError on a null location or nominal. The location is stored as the
        /// result of its Clone(), so the caller's object is not kept; the nominal target is kept by
        /// reference. Time is the local time of construction, and each instance gets a new Guid.
        /// </summary>
        public MeasuredTarget(AzElRangeQuality location, double radius, ClrError result, MeasurementPlanTarget nominal)
        {
            if (location == null || nominal == null)
            {
                MError.Throw("InvalidArg");
            }

            this.Time = DateTime.Now;
            this.AERQ = (AzElRangeQuality)location.Clone();
            this.Radius = radius;
            this.ResultCode = result;
            this.Nominal = nominal;
            this.Guid = Guid.NewGuid();
        }

        /// <summary>
        /// Keeps the source's Guid and Time, so a clone names the same measurement rather than a
        /// new one. AERQ is cloned and Nominal is shared.
        /// </summary>
        public MeasuredTarget(MeasuredTarget other)
        {
            this.AERQ = (AzElRangeQuality)other.AERQ.Clone();
            this.Radius = other.Radius;
            this.ResultCode = other.ResultCode;
            this.Time = other.Time;
            this.Nominal = other.Nominal;
            this.Guid = other.Guid;
        }

        /// <summary>
        /// Placeholder state for deserialization: NaN coordinates, NotFinished, no nominal and an
        /// empty Guid. XmlDeserialize then overwrites it.
        /// </summary>
        public MeasuredTarget()
        {
            this.Time = DateTime.Now;
            this.AERQ = new AzElRangeQuality(double.NaN, double.NaN, double.NaN, double.NaN);
            this.Radius = double.NaN;
            this.ResultCode = ClrError.NotFinished;
            this.Nominal = null;
            this.Guid = Guid.Empty;
        }

        public object Clone()
        {
            return new MeasuredTarget(this);
        }

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "MeasuredTarget"; } }
        /// <summary>
        /// Writes the AERQ as four separate values and the nominal only as its Guid, so Nominal
        /// must not be null here. Read-back rebuilds the link through the context's
        /// MeasurementPlan.
        /// </summary>
        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);

            context.XmlSerializeValue("Az", this.AERQ.Az);
            context.XmlSerializeValue("El", this.AERQ.El);
            context.XmlSerializeValue("Range", this.AERQ.Range);
            context.XmlSerializeValue("Quality", this.AERQ.Quality);
            context.XmlSerializeValue("Radius", this.Radius);
            context.XmlSerializeValue("ResultCode", this.ResultCode);
            context.XmlSerializeValue("NominalTarget", this.Nominal.Guid);
            context.XmlSerializeValue("Time", Time);
            context.XmlSerializeValue("Guid", Guid);
			
            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);

			// A new AERQ is built first because the four components below are assigned into it one
			// by one. Any value missing from the XML stays NaN.
			AERQ = new AzElRangeQuality(double.NaN, double.NaN, double.NaN, double.NaN);
            this.AERQ.Az = context.XmlDeserializeValue("Az", double.NaN);
            this.AERQ.El = context.XmlDeserializeValue("El", double.NaN);
            this.AERQ.Range = context.XmlDeserializeValue("Range", double.NaN);
            this.AERQ.Quality = context.XmlDeserializeValue("Quality", double.NaN);
            this.Radius = context.XmlDeserializeValue("Radius", double.NaN);
            this.ResultCode = context.XmlDeserializeValue("ResultCode", ClrError.NotFinished);
            Guid nominalTarget = context.XmlDeserializeValue("NominalTarget", Guid.Empty);
            this.Time = context.XmlDeserializeValue("Time", DateTime.MinValue);
            // Unlike the other fields, a missing Guid is not left empty but replaced by a fresh
            // random one.
            this.Guid = context.XmlDeserializeValue("Guid", Guid.NewGuid());

            // The nominal target is looked up by Guid in the plan held by the context. With no
            // plan in the context, Nominal stays null.
            MeasurementPlan mp = context.GetValue<MeasurementPlan>("MeasurementPlan", null);
            this.Nominal = mp != null ? mp[nominalTarget] : null;

            context.XmlDeserializeConclusion();
        }

        #endregion XmlSerialization
    }

    /// <summary>
    /// Running statistics for a set of measurements, with one AMStat per statistics field for which
    /// IsRawDataField() is true.
    /// </summary>
    class MeasuredTargetStatistics
    {
        private Dictionary<StatisticsField, AMStat> _stats = new Dictionary<StatisticsField, AMStat>();

        #region Public Access
        public MeasuredTargetStatistics()
        {
            // Only raw data fields get an entry. Reading any other field through the indexer
            // throws the Dictionary's KeyNotFoundException.
            foreach (StatisticsField sf in Enum.GetValues(typeof(StatisticsField)).Cast<StatisticsField>())
            {
                if (sf.IsRawDataField())
                {
                    _stats.Add(sf, new AMStat());
                }
            }
        }

        public void Reset()
        {
            foreach (StatisticsField sf in Enum.GetValues(typeof(StatisticsField)).Cast<StatisticsField>())
            {
                // Stats were added only for fields where IsRawDataField() is true, so only those
                // fields are reset here.
                if (sf.IsRawDataField()) { _stats[sf].Reset(); }
            }
        }

        /// <summary>
        /// Gives the AMStat of a raw data field directly, so callers can read the accumulated
        /// values or add to them.
        /// </summary>
        public AMStat this[StatisticsField field]
        {
            get
            {
                return _stats[field];
            }
        }

        /// <summary>
        /// Records deviations from the nominal target, stamped with the measurement time. Targets
        /// whose result is not Success are ignored, and the target's Nominal must be set.
        /// </summary>
        public void AddMeasurement(MeasuredTarget target)
        {
            // Only successful measurements are counted:
            if (target.ResultCode != ClrError.Success)
            {
                return;
            }
            
            // The nominal AER and quality are wrapped in the same type as the measurement, so both
            // points go through the same ToAsiPoint3D conversion.
            AzElRangeQuality ideal = new AzElRangeQuality(target.Nominal.AER, target.Nominal.Quality);
            AsiPoint3D idealCartesian = ideal.ToAsiPoint3D();
            AsiPoint3D measuredCartesian = target.AERQ.ToAsiPoint3D();

            // Each angular and range entry is measured minus nominal. For example, a measured Az
            // of 10.5 against a nominal 10.2 adds 0.3, and a measurement short of nominal gives a
            // negative value.
            this[StatisticsField.Azimuth].AddValue(target.Time, target.AERQ.Az - ideal.Az);
            this[StatisticsField.Elevation].AddValue(target.Time, target.AERQ.El - ideal.El);
            this[StatisticsField.Range].AddValue(target.Time, target.AERQ.Range - ideal.Range);
            // The Cartesian entry is a distance between the two points, so unlike the per-axis
            // entries it is never negative.
            this[StatisticsField.CartesianDistance].AddValue(target.Time, idealCartesian.Distance(measuredCartesian));
            // Quality is recorded as measured, not as a difference, while Radius is measured minus
            // nominal radius.
            this[StatisticsField.Quality].AddValue(target.Time, target.AERQ.Quality);
            this[StatisticsField.Radius].AddValue(target.Time, target.Radius - target.Nominal.Radius);
        }

        #endregion Public Access
    }

    /// <summary>
    /// Settings for one statistics chart: x-axis kind, title, plotted field, optional environment
    /// series, display format, excluded targets and image column count. Every setter that changes a
    /// value raises OnPropertyChanged, and setting an unchanged value raises nothing.
    /// </summary>
    class MeasurementStatChartSettings : ICloneable, IXmlSerializable
    {
        #region Public Interface
        public enum XAxisType
        {
            ElapsedTime,
            TimeOfDay,
            MeasurementNumber
        }

        /// <summary>
        /// CustomDisplayFormat is created before Reset runs, because Reset resets that object in
        /// place. Setting IsGlobalDisplayFormat to true also subscribes to the global format's
        /// change event.
        /// </summary>
        public MeasurementStatChartSettings()
        {
            CustomDisplayFormat = new DisplayFormat();
            IsGlobalDisplayFormat = true;
            this.Reset();
        }

        public MeasurementStatChartSettings(MeasurementStatChartSettings other)
        {
            // A copy starts with _useGlobalDisplayFormat false and CustomDisplayFormat null.
            // CopyFrom does not copy IsGlobalDisplayFormat, so it is copied here, and the clone
            // always gets a fresh clone of the source's custom format.
            this.CopyFrom(other);
            this.IsGlobalDisplayFormat = other.IsGlobalDisplayFormat;
        }

        
        /// <summary>
        /// Raised through FirePropChanged with the property name. The names do not always match the
        /// property: see ShowEnvironmentSeries and EnvironmentSeries.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler OnPropertyChanged;

        private XAxisType _xaxis;
        public XAxisType XAxis
        {
            get { return _xaxis; }
            set
            {
                if (_xaxis != value)
                {
                    _xaxis = value;
                    FirePropChanged("XAxis");
                }
            }
        }

        private string _title = "";
        public string Title { get { return _title; } set {
                if (_title != value)
                {
                    _title = value;
                    FirePropChanged("Title");
                }
            } }

        private StatisticsField _statField;
        public StatisticsField StatisticsField
        {
            get { return _statField; }
            set {
                if (_statField != value)
                {
                    _statField = value;
                    FirePropChanged("StatisticsField");
                }
            }
        }

        private bool _showEnvironmentSeries;
        public bool ShowEnvironmentSeries
        {
            get { return _showEnvironmentSeries; }
            set
            {
                if (_showEnvironmentSeries != value)
                {
                    _showEnvironmentSeries = value;
                    // Listeners receive "SecondaryYAxis" for this property, not
                    // "ShowEnvironmentSeries".
                    FirePropChanged("SecondaryYAxis");
                }
            }
        }

        private ClrEnvironment _environmentSeries = ClrEnvironment.Temperature;
        public ClrEnvironment EnvironmentSeries
        {
            get { return _environmentSeries; }
            set
            {
                if (_environmentSeries != value)
                {
                    _environmentSeries = value;
                    // Listeners receive "SecondaryYAxisSeries" for this property.
                    FirePropChanged("SecondaryYAxisSeries");
                }
            }
        }

        /// <summary>
        /// Starts false, so the constructor's assignment of true takes the change branch in
        /// IsGlobalDisplayFormat and subscribes to the global format.
        /// </summary>
        private bool _useGlobalDisplayFormat;

        /// <summary>
        /// Gets the display format to use, depeding on if the user
        /// has elected to use the global AlbeNex Toolkit setting,
        /// or has specified a specific display format for this one type
        /// of measurement.
        /// </summary>
        public DisplayFormat ActiveDisplayFormat
        {
            get
            {
                // Returns the shared DisplayFormat.TheInstance while the global flag is set;
                // otherwise it returns this chart's own format.
                return this.IsGlobalDisplayFormat ? DisplayFormat.TheInstance : this.CustomDisplayFormat;
            }
        }

        /// <summary>
        /// Backing field of CustomDisplayFormat. Whichever object it holds is the one subscribed to
        /// for change notifications.
        /// </summary>
        private DisplayFormat _df;
        /// <summary>
        /// The display format to use just for this one type of statistic.
        /// If instead the user has elected to use the global AlbeNex Toolkit
        /// display format setting, then this member will not be used.
        /// </summary>
        public DisplayFormat CustomDisplayFormat
        {
            get { return _df; }
            // Equality is by reference. On a real change the weak handler is moved from the old
            // format to the new one, so edits to the current custom format raise "DisplayFormat"
            // here. Because the handler is weak, the format does not keep this settings object
            // alive.
            private set
            {
                if (_df == value) { return; }
                if (_df != null)
                {
                    System.Windows.WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.RemoveHandler(_df, "DisplayFormatChanged", _df_DisplayFormatChanged);
                }
                _df = value;
                if (_df != null)
                {
                    System.Windows.WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.AddHandler(_df, "DisplayFormatChanged", _df_DisplayFormatChanged);
                }
                this.FirePropChanged("CustomDisplayFormat");
            }
        }

        private int _imageColumnCount = 3;
        public int ImageColumnCount
        {
            get { return _imageColumnCount; }
            set
            {
                // Clamps the value to the range 1 to 6 before comparing. For example, 0 becomes 1
                // and 9 becomes 6, and a clamped value equal to the current one raises no event.
                int newValue = Math.Min(value, 6);
                newValue = Math.Max(newValue, 1);
                if (newValue != _imageColumnCount)
                {
                    _imageColumnCount = newValue;
                    FirePropChanged("ImageColumnCount");
                }
            }
        }

        /// <summary>
        /// A null target counts as excluded.
        /// </summary>
        public bool IsTargetExcluded(MeasurementPlanTarget t)
        {
            if (t == null)
            {
                return true;
            }
            return this.IsTargetExcluded(t.Guid);
        }

        public bool IsTargetExcluded(Guid g)
        {
            // Linear search over the excluded Guid list.
            return _targetsToExclude.Contains(g);
        }

        public IReadOnlyCollection<Guid> ExcludedTargets
        {
            // A read-only wrapper over the live list, so later additions and removals show through
            // it.
            get { return _targetsToExclude.AsReadOnly(); }
        }

        public void ClearExcludedTargets()
        {
            _targetsToExclude.Clear();
            // Raises "ExcludedTargets" even when the list was already empty.
            FirePropChanged("ExcludedTargets");
        }

        public void AddExcludedTarget(MeasurementPlanTarget t)
        {
            if (t == null)
            {
                return;
            }
            // A null target is ignored.
            this.AddExcludedTarget(t.Guid);
        }

        public void AddExcludedTarget(Guid g)
        {
            // Duplicates are ignored without an event, which keeps the list free of repeats when
            // filled through this method.
            if (this.IsTargetExcluded(g))
            {
                return;
            }
            _targetsToExclude.Add(g);
            FirePropChanged("ExcludedTargets");
        }

        public void RemoveExcludedTarget(MeasurementPlanTarget t)
        {
            if (t == null)
            {
                return;
            }
            this.RemoveExcludedTarget(t.Guid);
        }

        public void RemoveExcludedTarget(Guid g)
        {
            // The event is raised only if the Guid was actually present and removed.
            if (_targetsToExclude.Remove(g))
            {
                FirePropChanged("ExcludedTargets");
            }
        }

        /// <summary>
        /// Shared handler for changes to either the custom format or the global instance, whichever
        /// IsGlobalDisplayFormat selects. Both surface as one "DisplayFormat" property change.
        /// </summary>
        private void _df_DisplayFormatChanged(object sender, DisplayFormatChangedEventArgs e)
        {
            FirePropChanged("DisplayFormat");
        }

        /// <summary>
        /// Gets or sets whether the global AlbeNex Toolkit
        /// display format setting should be used, or if a custom
        /// display format should be applied to this kind of statistic.
        /// </summary>
        public bool IsGlobalDisplayFormat
        {
            get { return _useGlobalDisplayFormat; }
            set
            {
                if (_useGlobalDisplayFormat != value)
                {
                    // The global subscription is dropped before the flag flips. Turning the flag
                    // on later then adds exactly one handler again, rather than stacking several.
                    if (_useGlobalDisplayFormat)
                    {// If we're listening to changes to the global setting, no longer do so:
                        System.Windows.WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.RemoveHandler(DisplayFormat.TheInstance, "DisplayFormatChanged", _df_DisplayFormatChanged);
                    }
                    _useGlobalDisplayFormat = value;
                    if (_useGlobalDisplayFormat)
                    {// Conversely, when we start using the global setting, listen to changes:
                        System.Windows.WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.AddHandler(DisplayFormat.TheInstance, "DisplayFormatChanged", _df_DisplayFormatChanged);
                    }
                    this.FirePropChanged("IsGlobalDisplayFormat");
                }
            }
        }

        /// <summary>
        /// Copies every setting except IsGlobalDisplayFormat, raising one event for each value that
        /// changes. The custom format is replaced by a clone of the source's format, which must not
        /// be null. Copying onto itself does nothing.
        /// </summary>
        public void CopyFrom(MeasurementStatChartSettings other)
        {
            if (this == other)
            {
                return;
            }

            this.XAxis = other.XAxis;
            this.Title = other.Title;
            this.StatisticsField = other.StatisticsField;
            this.EnvironmentSeries = other.EnvironmentSeries;
            this.ShowEnvironmentSeries = other.ShowEnvironmentSeries;
            this.CustomDisplayFormat = (DisplayFormat)other.CustomDisplayFormat.Clone();
            
            // The exclusion list is rebuilt through the public methods, so listeners see a clear
            // followed by one event per added Guid.
            this.ClearExcludedTargets();
            foreach (Guid g in other.ExcludedTargets)
            {
                this.AddExcludedTarget(g);
            }

            this.ImageColumnCount = other.ImageColumnCount;
        }

        /// <summary>
        /// Pushes settings into another instance. Unlike CopyFrom it copies IsGlobalDisplayFormat
        /// but leaves Title and StatisticsField unchanged. The custom format is copied into the
        /// target's existing object rather than replaced, so that object's subscription stays in
        /// place.
        /// </summary>
        public void ApplyTo(MeasurementStatChartSettings other)
        {
            if (this == other)
            {
                return;
            }
            other.XAxis = this.XAxis;
            other.EnvironmentSeries = this.EnvironmentSeries;
            other.ShowEnvironmentSeries = this.ShowEnvironmentSeries;
            other.IsGlobalDisplayFormat = this.IsGlobalDisplayFormat;
            other.CustomDisplayFormat.CopyFrom(this.CustomDisplayFormat);
            other.ClearExcludedTargets();
            foreach (Guid g in this.ExcludedTargets)
            {
                other.AddExcludedTarget(g);
            }
            other.ImageColumnCount = this.ImageColumnCount;
        } 

        /// <summary>
        /// Restores defaults for axis, title, field, custom format and column count. Excluded
        /// targets, the environment series settings and IsGlobalDisplayFormat keep their values.
        /// </summary>
        public void Reset()
        {
            XAxis = XAxisType.ElapsedTime;
            Title = Properties.Resources.CartesianVariation;
            StatisticsField = StatisticsField.CartesianDistance;
            this.CustomDisplayFormat.Reset();
            this.ImageColumnCount = 3;
        }
        #endregion Public Interface

        #region Private
        private void FirePropChanged(string prop)
        {
            if (this.OnPropertyChanged != null)
            {
                this.OnPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Guid list in insertion order.
        /// </summary>
        private List<Guid> _targetsToExclude = new List<Guid>();
        #endregion Private

        #region ICloneable Members

        public object Clone()
        {
            return new MeasurementStatChartSettings(this);
        }

        #endregion ICloneable Members

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "MeasurementStatChartSettings"; } }
        /// <summary>
        /// Element order is scalar values, then the custom DisplayFormat element, then
        /// ExcludedTargets with one Target element per Guid carried as an attribute. XmlDeserialize
        /// reads them in this same order.
        /// </summary>
        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);

            context.XmlSerializeValue("XAxis", this.XAxis);
            context.XmlSerializeValue("Title", this.Title);
            context.XmlSerializeValue("StatisticsField", this.StatisticsField);
            
            context.XmlSerializeValue("IsGlobalDisplayFormat", this.IsGlobalDisplayFormat);

            context.XmlSerializeValue("ShowEnvironmentSeries", this.ShowEnvironmentSeries);
            context.XmlSerializeValue("EnvironmentSeries", this.EnvironmentSeries);
            context.XmlSerializeValue("ImageColumnCount", this.ImageColumnCount);
            // The custom format is written even while the global format is in use, so a custom
            // setting survives a round trip.
            this.CustomDisplayFormat.XmlSerialize(context.Writer);

            XmlWriter w = context.Writer;
            w.WriteStartElement("ExcludedTargets");
            foreach (Guid g in this.ExcludedTargets)
            {
                w.WriteStartElement("Target");
                w.WriteAttributeString("Guid", g.ToString());
                w.WriteEndElement();
            }
            w.WriteEndElement();

            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            
            // Missing values fall back to defaults; a missing IsGlobalDisplayFormat means the
            // global format is used.
            this.XAxis = context.XmlDeserializeValue("XAxis", XAxisType.ElapsedTime);
            this.Title = context.XmlDeserializeValue("Title", "");
            this.StatisticsField = context.XmlDeserializeValue("StatisticsField", StatisticsField.CartesianDistance);
            
            this.IsGlobalDisplayFormat = context.XmlDeserializeValue("IsGlobalDisplayFormat", true);

            this.ShowEnvironmentSeries = context.XmlDeserializeValue("ShowEnvironmentSeries", false);
            this.EnvironmentSeries = context.XmlDeserializeValue("EnvironmentSeries", ClrEnvironment.Temperature);
            this.ImageColumnCount = context.XmlDeserializeValue("ImageColumnCount", 3);

            XmlReader r = context.Reader;
            // The reader is advanced one node and checked for a DisplayFormat element. When that
            // element is absent, the custom format keeps its current values.
            r.Read();
            if (r.NodeType == XmlNodeType.Element && r.Name == "DisplayFormat")
            {
                this.CustomDisplayFormat.XmlDeserialize(r);
            }

            // The list is cleared directly, so no "ExcludedTargets" event is raised during
            // deserialization.
            _targetsToExclude.Clear();
            // Now read in the list of excluded target guids, but only if its there:
            if (r.NodeType == XmlNodeType.Element && r.Name == "ExcludedTargets")
            {
                r.Read();
                while (r.NodeType == XmlNodeType.Element && r.Name == "Target")
                {
                    // Empty Guids are skipped rather than stored.
                    Guid t = context.XmlDeserializeValue("Guid", Guid.Empty);
                    if (t != Guid.Empty)
                    {
                        _targetsToExclude.Add(t);
                    }
                    r.Read();
                }
                if (_targetsToExclude.Count > 0)
                {
                    r.ReadEndElement();
                }
            }
            
            context.XmlDeserializeConclusion();
        }

        #endregion XmlSerialization
    }

    /// <summary>
    /// The chart list of the output viewer form, one MeasurementStatChartSettings per chart.
    /// </summary>
    class OutputViewerFormSettings : ICloneable, IXmlSerializable
    {
        public List<MeasurementStatChartSettings> Charts { get; private set; }

        #region Public Access
        public OutputViewerFormSettings()
        {
            this.Charts = new List<MeasurementStatChartSettings>();
        }

        /// <summary>
        /// Copies by cloning each chart, so the new instance shares no chart objects with the
        /// source.
        /// </summary>
        public OutputViewerFormSettings(OutputViewerFormSettings other)
        {
            this.Charts = new List<MeasurementStatChartSettings>();
            this.CopyFrom(other);
        }

        /// <summary>
        /// Existing charts are dropped, then each chart of the source is cloned in order.
        /// </summary>
        public void CopyFrom(OutputViewerFormSettings other)
        {
            this.Charts.Clear();
            foreach (MeasurementStatChartSettings chart in other.Charts)
            {
                this.Charts.Add((MeasurementStatChartSettings)chart.Clone());
            }
        }

        /// <summary>
        /// Builds one default chart per StatisticsField in enum order, skipping Quality and Radius,
        /// with each chart's settings coming from StatisticsFieldHelper.NewSettingsFor.
        /// </summary>
        public void Reset()
        {
            this.Charts.Clear();
            foreach (StatisticsField sf in Enum.GetValues(typeof(StatisticsField)).Cast<StatisticsField>())
            {
                if (sf == StatisticsField.Quality || sf == StatisticsField.Radius)
                {
                    continue;
                }
                this.Charts.Add(StatisticsFieldHelper.NewSettingsFor(sf));
            }
        }

        #endregion Public Access

        #region ICloneable Members

        public object Clone()
        {
            return new OutputViewerFormSettings(this);
        }

        #endregion ICloneable Members

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "OutputViewerFormSettings"; } }
        /// <summary>
        /// The chart list is written as one collection named "Charts" and read back under the same
        /// name.
        /// </summary>
        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            context.XmlSerializeCollection("Charts", this.Charts);
            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            // Charts are read into the existing list object, so code holding a reference to Charts
            // keeps seeing the loaded charts.
            context.XmlDeserializeCollection("Charts", this.Charts);
            context.XmlDeserializeConclusion();
        }

        #endregion XmlSerialization
    }

    /// <summary>
    /// Static helpers for report output: default locations, HTML generation through an XSLT
    /// stylesheet, opening the result, and exporting chart images.
    /// </summary>
    class ReportGenerator
    {
        #region Public API

        /// <summary>
        /// The directory into which this session's report(s) should be saved by default.
        /// </summary>
        public static string DefaultReportFolder
        {
            get
            {
                // Lives under the user's Personal folder. CreateDirectory does nothing when the
                // folder exists, so every read of this property ensures the folder is present.
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "AlbeNex\\Toolkit\\Automeasure2");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Names the report from the run's start time, or from now when no run data is given. The
        /// pattern is year, then month and day as two digits, an underscore, then hour, minute and
        /// second as two digits; a month of 3 is written as "03".
        /// </summary>
        public static string DefaultReportFilename(AutomeasureRunData data = null)
        {
            string filepath = DefaultReportFolder;
            DateTime asofDate = data != null ? data.StartTime : DateTime.Now;
            string filename = string.Format("AutomeasureReport_{0}{1:D2}{2:D2}_{3:D2}{4:D2}{5:D2}.html", asofDate.Year, asofDate.Month, asofDate.Day, asofDate.Hour, asofDate.Minute, asofDate.Second);
            return Path.Combine(filepath, filename);
        }

        /// <summary>
        /// Fixed file under local application data. Each Generate call overwrites it with the
        /// latest report XML.
        /// </summary>
        private static string InternalReportXmlFilename
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex\\Toolkit\\Automeasure2");
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "Report.xml");
            }
        }

        private AutomeasureRunData Data
        {
            get;
            set;
        }

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "AutomeasureReport"; } }

        #endregion XmlSerialization

        /// <summary>
        /// Hands the path to Process.Start, which opens the file with whatever program is
        /// associated with its type.
        /// </summary>
        public static void Open(string filename)
        {
            System.Diagnostics.Process.Start(filename);
        }

        /// <summary>
        /// First copies the whole input XML into Report.xml, then transforms the same stream into
        /// HTML. Because Position is reset to 0 before each use, the stream must be seekable. A
        /// null output name means DefaultReportFilename().
        /// </summary>
        public static void Generate(Stream streamXmlIn, string filenameHtmlOut)
        {
            using (var fs = new System.IO.FileStream(InternalReportXmlFilename, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                streamXmlIn.Position = 0;
                byte[] contents = new byte[streamXmlIn.Length];
                streamXmlIn.Read(contents, 0, contents.Length);
                fs.Write(contents, 0, contents.Length);
            }
            
            // The default name is built from the current time, since no run data is passed here.
            string filenameHtml = filenameHtmlOut == null ? DefaultReportFilename() : filenameHtmlOut;

            var cxslt = new System.Xml.Xsl.XslCompiledTransform();
            // The stylesheet comes from the embedded ReportStylesheet resource and is compiled
            // once for this call.
            using (Stream stream = GenerateStreamFromString(Properties.Resources.ReportStylesheet))
            {
                cxslt.Load(System.Xml.XmlReader.Create(stream));
            }
            // The second argument false makes StreamWriter overwrite an existing HTML file instead
            // of appending to it.
            using (var writer = new System.IO.StreamWriter(filenameHtml, false))
            {
                streamXmlIn.Position = 0;
                cxslt.Transform(System.Xml.XmlReader.Create(streamXmlIn), null, writer);
            }
        }

        /// <summary>
        /// Writes the string into a new MemoryStream using StreamWriter's default UTF-8 encoding
        /// and rewinds it to the start. The writer is flushed but not disposed, because disposing
        /// it would close the stream being returned.
        /// </summary>
        private static Stream GenerateStreamFromString(string s)
        {
            var stream = new System.IO.MemoryStream();
            var writer = new System.IO.StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Exports a chart at a requested pixel size without resizing the chart on screen. The
        /// chart is serialized, reloaded into a temporary chart of the given size, and that copy is
        /// saved to the output stream in the given format.
        /// </summary>
        public static void SaveChartImage(System.Windows.Forms.DataVisualization.Charting.Chart chart, System.Drawing.Size size, Stream outputStream, System.Windows.Forms.DataVisualization.Charting.ChartImageFormat chartFormat)
        {
            MemoryStream ms = new MemoryStream();
            System.Windows.Forms.DataVisualization.Charting.Chart temp = new System.Windows.Forms.DataVisualization.Charting.Chart();

            // Serialize the chart to the memory stream
            chart.Serializer.Save(ms);
            ms.Position = 0;

            // Reload the chart from the memory stream in a chart control
            // whose size will match the desired export image size
            temp.Serializer.Load(ms);
            temp.Width = size.Width;
            temp.Height = size.Height;

            // Save the image to wherever it's needed
            temp.SaveImage(outputStream, chartFormat);
        }
        #endregion Public API
    }

    /// <summary>
    /// A scale bar definition tied to two measurement plan targets, its two end points.
    /// </summary>
    class ScaleBarAssignment : ScaleBarDefinition,
        IEquatable<ScaleBarAssignment>, ICloneable, IXmlSerializable, IXmlReportSerializable
    {
        public MeasurementPlanTarget Target1 { get; set; } 
        public MeasurementPlanTarget Target2 { get; set; }

        /// <summary>
        /// Copies the definition through the base constructor and keeps both targets by reference.
        /// </summary>
        public ScaleBarAssignment(MeasurementPlanTarget t1, MeasurementPlanTarget t2, ScaleBarDefinition def):
            base(def)
        {
            this.Target1 = t1;
            this.Target2 = t2;
        }

        /// <summary>
        /// Empty instance for deserialization; both targets stay null until XmlDeserialize resolves
        /// them.
        /// </summary>
        public ScaleBarAssignment()
        {
            this.Target1 = null;
            this.Target2 = null;
        }

        /// <summary>
        /// Shares the same target objects with the source, while the base copy constructor handles
        /// the definition.
        /// </summary>
        public ScaleBarAssignment(ScaleBarAssignment other):
            base(other)
        {
            this.Target1 = other.Target1;
            this.Target2 = other.Target2;
        }

        public string DisplayName
        {
            get
            {
                // A missing target shows as "??", so an assignment with only its first target set
                // displays as "Name-??".
                return string.Format("{0}-{1}", this.Target1 != null ? this.Target1.Name : "??", this.Target2 != null ? this.Target2.Name : "??");
            }
        }

        /// <summary>
        /// Requires equal base definitions and the very same target objects, since targets are
        /// compared by reference and not by Guid.
        /// </summary>
        public bool Equals(ScaleBarAssignment other)
        {
            return base.Equals(other)
                && this.Target1 == other.Target1
                && this.Target2 == other.Target2;
        }

        #region ICloneable Members

        public object Clone()
        {
            return new ScaleBarAssignment(this);
        }

        #endregion ICloneable Members

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "ScaleBarAssignment"; } }
        /// <summary>
        /// Writes both target Guids, then the base definition inside this object's own preamble and
        /// conclusion. Both targets must be non-null.
        /// </summary>
        public override void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);

            context.XmlSerializeValue("Target1", this.Target1.Guid);
            context.XmlSerializeValue("Target2", this.Target2.Guid);
            base.XmlSerialize(context);

            context.XmlSerializeConclusion();
        }

        /// <summary>
        /// The report form writes target names instead of Guids, because the report needs readable
        /// names and is not loaded back.
        /// </summary>
        public override void XmlSerializeReport(ReportSerializationContext context)
        {
            context.XmlReportSerializePreamble(this);

            context.XmlSerializeValue("Target1", this.Target1.Name);
            context.XmlSerializeValue("Target2", this.Target2.Name);
            base.XmlSerializeReport(context);

            context.XmlReportSerializeConclusion();
        }

        /// <summary>
        /// Reads the Guids and the base definition, then closes the element before resolving
        /// targets. Resolution is a linear scan of the context's plan; if both Guids are equal,
        /// both ends get the same target.
        /// </summary>
        public override void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);

            Guid t1 = context.XmlDeserializeValue("Target1", Guid.Empty);
            Guid t2 = context.XmlDeserializeValue("Target2", Guid.Empty);
            base.XmlDeserialize(context);

            context.XmlDeserializeConclusion();

            // Both targets are cleared first, so a target from a previous state cannot survive a
            // failed lookup.
            this.Target1 = this.Target2 = null;
            MeasurementPlan mp = context.GetValue<MeasurementPlan>("MeasurementPlan", null);
            if (mp != null)
            {
                foreach (MeasurementPlanTarget t in mp)
                {
                    if (t.Guid == t1) { this.Target1 = t; }
                    if (t.Guid == t2) { this.Target2 = t; }
                }
            }

            // Throws when either Guid has no match, including when the context holds no plan at
            // all.
            if (this.Target1 == null || this.Target2 == null)
            {
                MError.Throw("Invalid scale bar assignment found in xml");
            }
        }

        #endregion XmlSerialization
    }

    /// <summary>
    /// User preferences for automeasure, currently wrapping only MeasurementPlanCtrlData, saved to
    /// and restored from an XML file.
    /// </summary>
    class AutomeasurePreferences : IXmlSerializable
    {
        public MeasurementPlanCtrlData MeasurementPlanCtrlData { get; private set; }

        public AutomeasurePreferences()
        {
            this.MeasurementPlanCtrlData = new MeasurementPlanCtrlData();
        }

        public void Initialize()
        {
            this.MeasurementPlanCtrlData.Initialize();
        }

        /// <summary>
        /// Preferences.xml under local application data, with the folder created on each read if
        /// needed.
        /// </summary>
        private string InternalBackupFilename
        {
            get
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AlbeNex\\Toolkit\\Automeasure2");
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "Preferences.xml");
            }
        }

        /// <summary>
        /// Without a filename it writes to the internal backup file. The writer indents its output
        /// and puts each attribute on its own line, and XmlWriter.Create overwrites an existing
        /// file.
        /// </summary>
        public void Save(string filename = null)
        {
            string f = filename == null ? this.InternalBackupFilename : filename;
            XmlWriterSettings s = new XmlWriterSettings();
            s.Indent = true;
            s.NewLineChars = "\r\n";
            s.NewLineOnAttributes = true;
            using (XmlWriter w = XmlWriter.Create(f, s))
            {
                this.XmlSerialize(new SerializationContext(w));
            }
        }

        /// <summary>
        /// A missing file is not an error: the data is initialized to defaults instead. A file
        /// whose first content node is not an element throws through MError.
        /// </summary>
        public void Restore(string filename = null)
        {
            string f = filename == null ? this.InternalBackupFilename : filename;
            if (File.Exists(f))
            {
                XmlReaderSettings s = new XmlReaderSettings();
                s.IgnoreWhitespace = true;
                using (XmlReader r = XmlReader.Create(f, s))
                {
                    // IsStartElement moves past the XML declaration and whitespace to the first
                    // content node before testing it, so deserialization starts at the root
                    // element.
                    if (r.IsStartElement())
                    {
                        this.XmlDeserialize(new SerializationContext(r));
                    }
                    else
                    {
                        MError.Throw("Xml file did not contain automeasure session content.");
                    }
                }
            }
            else
            {
                this.Initialize();
            }

        }

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "AutomeasurePreferences"; } }
        /// <summary>
        /// The plan control data is nested inside this object's own preamble and conclusion, and
        /// XmlDeserialize reads it back the same way.
        /// </summary>
        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);

            this.MeasurementPlanCtrlData.XmlSerialize(context);

            context.XmlSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);

            this.MeasurementPlanCtrlData.XmlDeserialize(context);

            context.XmlDeserializeConclusion();
        }

        #endregion XmlSerialization
    }
}
