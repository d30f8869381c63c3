/*
 * Holds the execution state of one pose: its alignment and measurement target results, the
 * measured alignment result, and optional reordered copies of both target lists. Most accessors
 * take LockObj, and the setters shown here, apart from Name's, call ThrowIfFrozen, so changes
 * after Freeze raise an exception. The first constructor builds one target result per pose target,
 * while the second adopts supplied results and reparents them. Readers of the optimized lists get
 * the plain lists until an optimized list is assigned, and that assignment is how
 * OptimizeTargetListTask's output replaces the original order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AlbeNex.LR.Common;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Represents the execution state of a <see cref="Pose"/>
    /// </summary>
    [XmlSerializableAs(typeof(PoseResultSerializer.PoseResultSerialFormSlim))]
    partial class PoseResult : Result, IHasGuid, IHasLRName
    {
        #region Constructors

        public PoseResult() : this(null, null) { }

        /// <summary>
        /// The base lists are created here and never replaced; their setters clear and refill them
        /// in place.
        /// </summary>
        private ObservableFreezableCollection<TargetResult> _alignmentTargetResults = new ObservableFreezableCollection<TargetResult>();
        private ObservableFreezableCollection<TargetResult> _measurementTargetResults = new ObservableFreezableCollection<TargetResult>();

        /// <summary>
        /// These stay null until an optimized order is assigned. While they are null, the getters
        /// fall back to the base lists.
        /// </summary>
        ObservableFreezableCollection<TargetResult> _measurementTargetResultsOptimized;
        ObservableFreezableCollection<TargetResult> _alignmentTargetResultsOptimized;

        /// <summary>
        /// With no pose, both lists stay empty, LRName stays null and LRGuid stays Guid.Empty. With
        /// a pose, target results are generated in the pose's own target order.
        /// </summary>
        public PoseResult(RefOrId<Pose> pose = null, MeasurementPlanResult mpResult = null)
            : base(mpResult)
        {
            lock (LockObj)
            {
                MeasuredAlignment = new AlignmentResult(this);
                Pose = pose ?? new RefOrId<Pose>();
                MeasurementPlanResult = mpResult ?? new RefOrId<MeasurementPlanResult>();
                Guid = Guid.NewGuid();

                // Auto-populate result tree with target results
                if (Pose.HasRef)
                {
                    LRName = Pose.Ref.LRName;
                    LRGuid = Pose.Ref.LRGuid;

                    // The Cast means every item in the pose's target lists must implement ITarget,
                    // or enumeration throws.
                    foreach (ITarget target in Pose.Ref.AlignmentTargets.Cast<ITarget>())
                    {
                        _alignmentTargetResults.Add(TargetResultFactory.Generate(target, this));
                    }
                    foreach (ITarget target in Pose.Ref.MeasurementTargets.Cast<ITarget>())
                    {
                        _measurementTargetResults.Add(TargetResultFactory.Generate(target, this));
                    }
                }
            }
        }

        /// <summary>
        /// Both result sequences must be non-null. Each supplied result gets this object as Parent
        /// and PoseResult before it is added, replacing whatever those properties held.
        /// </summary>
        public PoseResult(RefOrId<Pose> pose, RefOrId<MeasurementPlanResult> mpResult, IEnumerable<TargetResult> alignmentTargetResults, IEnumerable<TargetResult> measurementTargetResults)
            : base(mpResult)
        {
            lock (LockObj)
            {
                MeasuredAlignment = new AlignmentResult(this);
                Pose = pose ?? new RefOrId<Pose>();
                MeasurementPlanResult = mpResult ?? new RefOrId<MeasurementPlanResult>();
                Guid = Guid.NewGuid();
                foreach (var tr in alignmentTargetResults)
                {
                    tr.Parent = this;
                    tr.PoseResult = this;
                    _alignmentTargetResults.Add(tr);
                }
                foreach (var tr in measurementTargetResults)
                {
                    tr.Parent = this;
                    tr.PoseResult = this;
                    _measurementTargetResults.Add(tr);
                }
            }
        }
        #endregion

        #region Result Members

        public override IEnumerable<Result> Children
        {
            get
            {
                lock (LockObj)
                {
                    // Order is alignment results, then measurement results, then MeasuredAlignment
                    // last. The optimized lists are not included.
                    return _alignmentTargetResults.Concat(_measurementTargetResults).Concat(new Result[] { MeasuredAlignment });
                }
            }
        }

        #endregion

        #region Members

        public RefOrId<MeasurementPlanResult> MeasurementPlanResult
        {
            get { lock (LockObj) { return _mpr; } }
            private set { lock (LockObj) { ThrowIfFrozen(); _mpr = value; } }
        }


        public RefOrId<Pose> Pose
        {
            get { lock (LockObj) { return _pose; } }
            private set { lock (LockObj) { ThrowIfFrozen(); _pose = value; } }
        }


        public IEnumerable<TargetResult> AlignmentTargetResults
        {
            // Unlike MeasurementTargetResults, this returns the live collection rather than a
            // read-only view.
            get { lock (LockObj) { return _alignmentTargetResults; } }
            private set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    // Assigning null leaves the list empty rather than null.
                    _alignmentTargetResults.Clear();
                    if (value != null)
                        foreach (TargetResult v in value)
                            _alignmentTargetResults.Add(v);
                }
            }
        }

        [Browsable(false)]
        public bool IsOptimizedAlignmentTargetListAvailable { get { return _alignmentTargetResultsOptimized != null; } }
        [Browsable(false)]
        public IEnumerable<TargetResult> AlignmentTargetResultsOptimized
        {
            // Example: before OptimizeTargetListTask runs, enumerating this gives the same results
            // in the same order as AlignmentTargetResults.
            get { lock (LockObj) { return (_alignmentTargetResultsOptimized == null) ? _alignmentTargetResults.AsReadOnlyCollection() : _alignmentTargetResultsOptimized.AsReadOnlyCollection(); } }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    if (value == null) { _alignmentTargetResultsOptimized = null; }
                    else
                    {
                        if (_alignmentTargetResultsOptimized == null) { _alignmentTargetResultsOptimized = new ObservableFreezableCollection<TargetResult>(); }
                        // The existing collection is reused, so clearing first stops a second
                        // assignment from appending to the first. An empty sequence gives an empty
                        // optimized list that still counts as available.
                        _alignmentTargetResultsOptimized.Clear();
                        foreach (TargetResult tr in value) { _alignmentTargetResultsOptimized.Add(tr); }
                    }
                }
            }
        }

        public IEnumerable<TargetResult> MeasurementTargetResults
        {
            get { lock (LockObj) { return _measurementTargetResults.AsReadOnlyCollection(); } }
            private set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _measurementTargetResults.Clear();
                    if (value != null)
                        foreach (TargetResult v in value)
                            _measurementTargetResults.Add(v);
                }
            }
        }

        [Browsable(false)]
        public bool IsOptimizedMeasurementTargetListAvailable { get { return _measurementTargetResultsOptimized != null; } }
        [Browsable(false)]
        public IEnumerable<TargetResult> MeasurementTargetResultsOptimized
        {
            get { lock (LockObj) { return (_measurementTargetResultsOptimized == null) ? _measurementTargetResults.AsReadOnlyCollection() : _measurementTargetResultsOptimized.AsReadOnlyCollection(); } }
            set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    if (value == null) { _measurementTargetResultsOptimized = null; }
                    else
                    {
                        if (_measurementTargetResultsOptimized == null) { _measurementTargetResultsOptimized = new ObservableFreezableCollection<TargetResult>(); }
                        _measurementTargetResultsOptimized.Clear();
                        foreach (TargetResult tr in value) { _measurementTargetResultsOptimized.Add(tr); }
                    }
                }
            }
        }

        public override string Name
        {
            // While Pose has a Ref, the pose's name is returned, and a value written through the
            // setter is not seen.
            get { lock (LockObj) { return Pose.HasRef ? Pose.Ref.Name : base.Name; } }
            set { base.Name = value; }
        }

        public AlignmentResult MeasuredAlignment
        {
            get { lock (LockObj) { return _ar; } }
            private set { lock (LockObj) { ThrowIfFrozen(); _ar = value; } }
        }

        public String LRName
        {
            get { return _nameLR; }
            set
            {
                ThrowIfFrozen();
                _nameLR = value;
            }
        }

        public Guid LRGuid
        {
            get { return _guidLR; }
            set
            {
                ThrowIfFrozen();
                _guidLR = value;
            }
        }
        #endregion

        #region IFreezable Members

        /// <summary>
        /// Freezes the base state and both base target lists. The optimized collections are not
        /// frozen themselves; their setters reject changes through ThrowIfFrozen.
        /// </summary>
        public override void Freeze()
        {
            lock (LockObj)
            {
                base.Freeze();
                _alignmentTargetResults.Freeze();
                _measurementTargetResults.Freeze();
            }
        }

        #endregion

        public override void AppendLog(string message, ResultLogSeverity severity = ResultLogSeverity.Info, Exception ex = null, DateTime time = default(DateTime), string Pose = "", string LR = "")
        {
            // The Pose and LR arguments are ignored. The pose's own name and LRName are always
            // used, or empty strings when Pose has no Ref.
            base.AppendLog(message, severity, ex, time, this.Pose.HasRef ? this.Pose.Ref.Name : "", this.Pose.HasRef ? this.Pose.Ref.LRName : "");
        }

        /// <summary>
        /// These are public fields, so writes made directly to them do not go through the
        /// ThrowIfFrozen check in the LRGuid and LRName setters.
        /// </summary>
        public Guid _guidLR = Guid.Empty;
        private RefOrId<MeasurementPlanResult> _mpr;
        private RefOrId<Pose> _pose;
        private AlignmentResult _ar;
        public String _nameLR;
    }
}
