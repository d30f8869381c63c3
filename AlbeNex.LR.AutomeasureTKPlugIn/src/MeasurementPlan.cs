using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// One target of a measurement plan: its type, nominal location (azimuth, elevation, range in
    /// radians and metres), quality, ball radius, matte-sphere settings and whether the run measures
    /// it. Changes are reported through PropertyChanged.
    /// </summary>
    internal class MeasurementPlanTarget : ICloneable, IXmlSerializable, IXmlReportSerializable
    {
        private string _name = string.Empty;
        private AutomeasureTargetType _targetType = AutomeasureTargetType.ToolingBall;
        private double _azimuth;
        private double _elevation;
        private double _range;
        private double _quality;
        private double _radius;
        private double _qualityThreshold;
        private int _stacking = 1;
        private bool _enabled = true;

        public MeasurementPlanTarget()
        {
            Guid = Guid.NewGuid();
        }

        public MeasurementPlanTarget(MeasurementPlanTarget other)
        {
            CopyFrom(other);
            Guid = other.Guid;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Guid Guid { get; private set; }

        public string Name { get { return _name; } set { Set(ref _name, value ?? string.Empty, "Name"); } }
        public AutomeasureTargetType TargetType { get { return _targetType; } set { Set(ref _targetType, value, "TargetType"); } }
        public double Azimuth { get { return _azimuth; } set { Set(ref _azimuth, value, "Azimuth"); } }
        public double Elevation { get { return _elevation; } set { Set(ref _elevation, value, "Elevation"); } }
        public double Range { get { return _range; } set { Set(ref _range, value, "Range"); } }
        public double Quality { get { return _quality; } set { Set(ref _quality, value, "Quality"); } }
        public double Radius { get { return _radius; } set { Set(ref _radius, value, "Radius"); } }
        public double QualityThreshold { get { return _qualityThreshold; } set { Set(ref _qualityThreshold, value, "QualityThreshold"); } }
        public int Stacking { get { return _stacking; } set { Set(ref _stacking, value, "Stacking"); } }
        public bool Enabled { get { return _enabled; } set { Set(ref _enabled, value, "Enabled"); } }

        /// <summary>
        /// The nominal location; setting it sets azimuth, elevation and range.
        /// </summary>
        public AzElRange AER
        {
            get { return new AzElRange(Azimuth, Elevation, Range); }
            set
            {
                Azimuth = value.Az;
                Elevation = value.El;
                Range = value.Range;
            }
        }

        /// <summary>
        /// A copy with a new Guid; backSight gives the same point seen with the head flipped over
        /// the zenith (azimuth + PI, elevation PI - el).
        /// </summary>
        public MeasurementPlanTarget Duplicate(bool backSight)
        {
            var copy = new MeasurementPlanTarget();
            copy.CopyFrom(this);
            copy.Name = string.Empty;
            if (backSight)
            {
                double az = Azimuth + Math.PI;
                while (az > Math.PI) az -= 2 * Math.PI;
                copy.Azimuth = az;
                copy.Elevation = Math.PI - Elevation;
            }
            return copy;
        }

        public void CopyFrom(MeasurementPlanTarget other)
        {
            Name = other.Name;
            TargetType = other.TargetType;
            Azimuth = other.Azimuth;
            Elevation = other.Elevation;
            Range = other.Range;
            Quality = other.Quality;
            Radius = other.Radius;
            QualityThreshold = other.QualityThreshold;
            Stacking = other.Stacking;
            Enabled = other.Enabled;
        }

        public object Clone()
        {
            return new MeasurementPlanTarget(this);
        }

        private void Set<T>(ref T field, T value, string name)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "MeasurementPlanTarget"; } }

        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            WriteValues(context.Writer, false);
            context.XmlSerializeValue("Guid", Guid);
            context.XmlSerializeConclusion();
        }

        public void XmlSerializeReport(ReportSerializationContext context)
        {
            context.XmlReportSerializePreamble(this);
            WriteValues(context.Writer, true);
            context.XmlReportSerializeConclusion();
        }

        private void WriteValues(XmlWriter w, bool report)
        {
            w.WriteAttributeString("Name", Name);
            w.WriteAttributeString("TargetType", report ? TargetTypePrefix.For(TargetType) : TargetType.ToString());
            w.WriteAttributeString("Azimuth", XmlConvert.ToString(Azimuth));
            w.WriteAttributeString("Elevation", XmlConvert.ToString(Elevation));
            w.WriteAttributeString("Range", XmlConvert.ToString(Range));
            w.WriteAttributeString("Quality", XmlConvert.ToString(Quality));
            w.WriteAttributeString("Radius", XmlConvert.ToString(Radius));
            w.WriteAttributeString("QualityThreshold", XmlConvert.ToString(QualityThreshold));
            w.WriteAttributeString("Stacking", XmlConvert.ToString(Stacking));
            w.WriteAttributeString("Enabled", XmlConvert.ToString(Enabled));
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            Name = context.XmlDeserializeValue("Name", "");
            TargetType = context.XmlDeserializeValue("TargetType", AutomeasureTargetType.ToolingBall);
            Azimuth = context.XmlDeserializeValue("Azimuth", 0.0);
            Elevation = context.XmlDeserializeValue("Elevation", 0.0);
            Range = context.XmlDeserializeValue("Range", 0.0);
            Quality = context.XmlDeserializeValue("Quality", 0.0);
            Radius = context.XmlDeserializeValue("Radius", 0.0);
            QualityThreshold = context.XmlDeserializeValue("QualityThreshold", 0.0);
            Stacking = context.XmlDeserializeValue("Stacking", 1);
            Enabled = context.XmlDeserializeValue("Enabled", true);
            Guid = context.XmlDeserializeValue("Guid", Guid.NewGuid());
            context.XmlDeserializeConclusion();
        }
        #endregion XmlSerialization
    }

    /// <summary>
    /// The ordered targets to measure and the scale bars assigned between pairs of them. It keeps
    /// the file it was loaded from or saved to (Filename, IsUnnamed) and whether it changed since
    /// (Dirty), and reports changes of the list (CollectionChanged), of a target
    /// (TargetPropertyChanged, NewValue is the target) and of Dirty/Filename (PropertyChanged).
    /// </summary>
    internal class MeasurementPlan : IEnumerable<MeasurementPlanTarget>, ICloneable, IXmlSerializable, IXmlReportSerializable
    {
        private readonly List<MeasurementPlanTarget> _targets = new List<MeasurementPlanTarget>();
        private readonly List<ScaleBarAssignment> _scaleBars = new List<ScaleBarAssignment>();
        private string _filename;
        private bool _dirty;

        public MeasurementPlan()
        {
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event EventHandler<TargetPropertyChangedEventArgs> TargetPropertyChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public int Count { get { return _targets.Count; } }

        public MeasurementPlanTarget this[int index] { get { return _targets[index]; } }

        /// <summary>
        /// The target with that Guid, null when the plan has none.
        /// </summary>
        public MeasurementPlanTarget this[Guid guid] { get { return _targets.FirstOrDefault(t => t.Guid == guid); } }

        public IList<ScaleBarAssignment> ScaleBarAssignments { get { return _scaleBars.AsReadOnly(); } }

        public string Filename
        {
            get { return _filename; }
            private set
            {
                if (_filename == value) return;
                _filename = value;
                FirePropertyChanged("Filename");
            }
        }

        public bool IsUnnamed { get { return string.IsNullOrEmpty(Filename); } }

        public bool Dirty
        {
            get { return _dirty; }
            private set
            {
                if (_dirty == value) return;
                _dirty = value;
                FirePropertyChanged("Dirty");
            }
        }

        public int IndexOf(MeasurementPlanTarget target)
        {
            return _targets.IndexOf(target);
        }

        /// <summary>
        /// Adds the target at the end; a target without a name gets the next free "T" number.
        /// </summary>
        public void Add(MeasurementPlanTarget target)
        {
            Insert(_targets.Count, target);
        }

        public void Insert(int index, MeasurementPlanTarget target)
        {
            if (target == null) MError.Throw("InvalidArgument");
            if (string.IsNullOrEmpty(target.Name))
            {
                target.Name = NextFreeName();
            }
            _targets.Insert(index, target);
            target.PropertyChanged += Target_PropertyChanged;
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, target, index));
        }

        /// <summary>
        /// Removes the target and the scale bars assigned to it.
        /// </summary>
        public void RemoveAt(int index)
        {
            MeasurementPlanTarget target = _targets[index];
            _scaleBars.RemoveAll(sb => sb.Target1 == target || sb.Target2 == target);
            _targets.RemoveAt(index);
            target.PropertyChanged -= Target_PropertyChanged;
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, target, index));
        }

        public void Clear()
        {
            ClearContent();
            Filename = null;
            Dirty = false;
        }

        private void ClearContent()
        {
            foreach (var t in _targets)
            {
                t.PropertyChanged -= Target_PropertyChanged;
            }
            _targets.Clear();
            _scaleBars.Clear();
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Two different targets of this plan that have no scale bar of that definition yet, and
        /// neither of them holds that definition's bar already.
        /// </summary>
        public bool IsCandidateScaleBar(MeasurementPlanTarget t1, MeasurementPlanTarget t2, ScaleBarDefinition sbd)
        {
            if (t1 == null || t2 == null || t1 == t2 || sbd == null) return false;
            if (!_targets.Contains(t1) || !_targets.Contains(t2)) return false;
            return !_scaleBars.Any(sb => sb.SameDefinition(sbd) && (sb.Target1 == t1 || sb.Target2 == t1 || sb.Target1 == t2 || sb.Target2 == t2));
        }

        public ScaleBarAssignment[] GetScaleBarsFor(MeasurementPlanTarget target)
        {
            return _scaleBars.Where(sb => sb.Target1 == target || sb.Target2 == target).ToArray();
        }

        public ScaleBarAssignment AddScaleBar(ScaleBarDefinition sbd, MeasurementPlanTarget t1, MeasurementPlanTarget t2)
        {
            var sba = new ScaleBarAssignment(t1, t2, sbd);
            _scaleBars.Add(sba);
            Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            return sba;
        }

        public void RemoveScaleBar(ScaleBarAssignment sba)
        {
            if (_scaleBars.Remove(sba))
            {
                Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public void CopyFrom(MeasurementPlan other)
        {
            foreach (var t in _targets)
            {
                t.PropertyChanged -= Target_PropertyChanged;
            }
            _targets.Clear();
            _scaleBars.Clear();
            var map = new Dictionary<MeasurementPlanTarget, MeasurementPlanTarget>();
            foreach (var t in other._targets)
            {
                var copy = new MeasurementPlanTarget(t);
                map[t] = copy;
                copy.PropertyChanged += Target_PropertyChanged;
                _targets.Add(copy);
            }
            foreach (var sb in other._scaleBars)
            {
                _scaleBars.Add(new ScaleBarAssignment(map[sb.Target1], map[sb.Target2], sb));
            }
            _filename = other._filename;
            _dirty = other._dirty;
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            FirePropertyChanged("Filename");
            FirePropertyChanged("Dirty");
        }

        public object Clone()
        {
            var copy = new MeasurementPlan();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>
        /// Saves to the file (null: the file it came from) and takes that name.
        /// </summary>
        public void Save(string filename)
        {
            string f = filename ?? Filename;
            if (string.IsNullOrEmpty(f)) MError.Throw("No file name for the measurement plan");
            var s = new XmlWriterSettings { Indent = true };
            using (XmlWriter w = XmlWriter.Create(f, s))
            {
                XmlSerialize(new SerializationContext(w));
            }
            Filename = f;
            Dirty = false;
        }

        public void Load(string filename)
        {
            var s = new XmlReaderSettings { IgnoreWhitespace = true };
            using (XmlReader r = XmlReader.Create(filename, s))
            {
                if (!r.IsStartElement(XmlSerializeName)) MError.Throw("Xml file did not contain a measurement plan.");
                XmlDeserialize(new SerializationContext(r));
            }
            Filename = filename;
            Dirty = false;
        }

        private string NextFreeName()
        {
            int n = 1;
            while (_targets.Any(t => t.Name == "T" + n)) n++;
            return "T" + n;
        }

        private void Target_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dirty = true;
            TargetPropertyChanged?.Invoke(this, new TargetPropertyChangedEventArgs(e.PropertyName, sender));
        }

        private void Changed(NotifyCollectionChangedEventArgs e)
        {
            Dirty = true;
            CollectionChanged?.Invoke(this, e);
        }

        private void FirePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public IEnumerator<MeasurementPlanTarget> GetEnumerator()
        {
            return _targets.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #region XmlSerialization
        public int XmlSerializeVersion { get { return 1; } }
        public string XmlSerializeName { get { return "MeasurementPlan"; } }

        public void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            context.XmlSerializeCollection("Targets", _targets);
            context.XmlSerializeCollection("ScaleBarAssignments", _scaleBars);
            context.XmlSerializeConclusion();
        }

        public void XmlSerializeReport(ReportSerializationContext context)
        {
            context.XmlReportSerializePreamble(this);
            context.XmlSerializeReportCollection("Targets", _targets);
            context.XmlSerializeReportCollection("ScaleBarAssignments", _scaleBars);
            context.XmlReportSerializeConclusion();
        }

        public void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            var targets = new List<MeasurementPlanTarget>();
            context.XmlDeserializeCollection("Targets", targets);
            foreach (var t in _targets)
            {
                t.PropertyChanged -= Target_PropertyChanged;
            }
            _targets.Clear();
            _scaleBars.Clear();
            foreach (var t in targets)
            {
                t.PropertyChanged += Target_PropertyChanged;
                _targets.Add(t);
            }
            // The scale bars find their targets through the plan in the context.
            var inner = new SerializationContext(context, "MeasurementPlan", this);
            var scaleBars = new List<ScaleBarAssignment>();
            inner.XmlDeserializeCollection("ScaleBarAssignments", scaleBars);
            _scaleBars.AddRange(scaleBars);
            context.XmlDeserializeConclusion();
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        #endregion XmlSerialization
    }

    /// <summary>
    /// A scale bar: the colours of its two ends and its calibrated length (metres).
    /// </summary>
    internal class ScaleBarDefinition : IEquatable<ScaleBarDefinition>, IXmlSerializable, IXmlReportSerializable
    {
        public ScaleBarDefinition()
        {
            Color1 = Color.Red;
            Color2 = Color.Green;
            Length = 1.0;
            Guid = Guid.NewGuid();
        }

        public ScaleBarDefinition(Color color1, Color color2, double length)
        {
            Color1 = color1;
            Color2 = color2;
            Length = length;
            Guid = Guid.NewGuid();
        }

        public ScaleBarDefinition(ScaleBarDefinition other)
        {
            Color1 = other.Color1;
            Color2 = other.Color2;
            Length = other.Length;
            Guid = other.Guid;
        }

        public Color Color1 { get; set; }
        public Color Color2 { get; set; }
        public double Length { get; set; }
        public Guid Guid { get; private set; }

        /// <summary>
        /// The same colours and length.
        /// </summary>
        public bool SameDefinition(ScaleBarDefinition other)
        {
            return other != null && Color1.ToArgb() == other.Color1.ToArgb() && Color2.ToArgb() == other.Color2.ToArgb()
                && Math.Abs(Length - other.Length) < 1e-9;
        }

        public bool Equals(ScaleBarDefinition other)
        {
            return SameDefinition(other);
        }

        public override string ToString()
        {
            DisplayFormat df = DisplayFormat.TheInstance;
            return string.Format("{0}-{1} {2}{3}", ColorName(Color1), ColorName(Color2),
                df.FormatLinearToString(df.LinearUnitsToUserUnits(Length)), df.LinearUnitsSuffix);
        }

        private static string ColorName(Color c)
        {
            return c.IsNamedColor ? c.Name : ColorTranslator.ToHtml(c);
        }

        #region XmlSerialization
        int IXmlSerializableBase.XmlSerializeVersion { get { return 1; } }
        string IXmlSerializableBase.XmlSerializeName { get { return "ScaleBarDefinition"; } }

        public virtual void XmlSerialize(SerializationContext context)
        {
            context.XmlSerializePreamble(this);
            context.XmlSerializeValue("Color1", ColorTranslator.ToHtml(Color1));
            context.XmlSerializeValue("Color2", ColorTranslator.ToHtml(Color2));
            context.XmlSerializeValue("Length", Length);
            context.XmlSerializeValue("DefinitionGuid", Guid);
            context.XmlSerializeConclusion();
        }

        public virtual void XmlSerializeReport(ReportSerializationContext context)
        {
            context.XmlReportSerializePreamble(this);
            context.XmlSerializeValue("Color1", ColorName(Color1));
            context.XmlSerializeValue("Color2", ColorName(Color2));
            DisplayFormat df = DisplayFormat.TheInstance;
            context.XmlSerializeValue("Length", df.FormatLinearToString(df.LinearUnitsToUserUnits(Length)) + df.LinearUnitsSuffix);
            context.XmlReportSerializeConclusion();
        }

        public virtual void XmlDeserialize(SerializationContext context)
        {
            context.XmlDeserializePreamble(this);
            Color1 = ColorTranslator.FromHtml(context.XmlDeserializeValue("Color1", "Red"));
            Color2 = ColorTranslator.FromHtml(context.XmlDeserializeValue("Color2", "Green"));
            Length = context.XmlDeserializeValue("Length", 1.0);
            Guid = context.XmlDeserializeValue("DefinitionGuid", Guid.NewGuid());
            context.XmlDeserializeConclusion();
        }
        #endregion XmlSerialization
    }
}
