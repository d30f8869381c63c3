using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Defines alignment process and measurements performed within a
    /// MeasurementPlan
    /// </summary>
    internal class Pose : IHasGuid, IHasName, IHasLRName, ICloneable, IFreezable
    {
        public Pose() : this(null, null, null, null) { }
        
        /// <summary>
        /// All setters run before any freeze, so no check here can fail. Defaults are a 0.001
        /// deviation limit, at least 3 alignment targets, and no point minimum.
        /// </summary>
        public Pose(string name = null,
                    IEnumerable<IAlignmentTarget> alignmentTargets = null,
                    IEnumerable<IMeasurementTarget> measurementTargets = null,
                    MeasurementPlan owner = null)
        {
            Name = name;
            LRName = string.Empty;
            Guid = Guid.NewGuid();
            NominalAlignment = Transform3D.Identity;
            MaxAllowableTargetDeviation = 0.001;
            MinAllowableAlignmentTargets = 3;
            MinAllowableAlignmentTargetPoints = 0;
            // This placeholder is replaced by owner at the end, even when owner is null.
            MeasurementPlan = new RefOrId<MeasurementPlan>();

            if (alignmentTargets != null)
                foreach (var target in alignmentTargets)
                    _alignmentTargets.Add(target);
            if (measurementTargets != null)
                foreach (var target in measurementTargets)
                    _measurementTargets.Add(target);
            MeasurementPlan = owner;
        }

        /// <summary>
        /// Non-public inherits parent(s)
        /// </summary>
        public object Clone()
        {
            IEnumerable<IAlignmentTarget> cloneAlignmentTargets =
                from t
                in _alignmentTargets
                select (IAlignmentTarget)t.Clone();

            IEnumerable<IMeasurementTarget> cloneMeasurementTargets =
                from t
                in _measurementTargets
                select (IMeasurementTarget)t.Clone();

            // The clone shares Guid, LR identity and owner plan with the source, and gets
            // independent clones of every target. The cast passes the owner back through RefOrId.
            Pose p = new Pose(Name, cloneAlignmentTargets, cloneMeasurementTargets, (MeasurementPlan)MeasurementPlan)
            {
                Guid = Guid,
                NominalAlignment = NominalAlignment,
                MaxAllowableTargetDeviation = MaxAllowableTargetDeviation,
                MinAllowableAlignmentTargets = MinAllowableAlignmentTargets,
                MinAllowableAlignmentTargetPoints = MinAllowableAlignmentTargetPoints,
                LRName = LRName,
                LRGuid = LRGuid,
                LRCalibration = LRCalibration
            };
            return p;
        }

        RefOrId<MeasurementPlan> _mp;
        /// <summary>
        /// The measurement plan
        /// </summary>
        public RefOrId<MeasurementPlan> MeasurementPlan
        {
            get { return _mp; }
            set
            {
                ThrowIfFrozen();
                _mp = value;
            }
        }

        string _name;
        /// <summary>
        /// Name of pose; user providded.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                ThrowIfFrozen();
                _name = value;
            }
        }

        public string _nameLR;
        /// <summary>
        /// Name used by LR engine
        /// </summary>
        public string LRName
        {
            get { return _nameLR; }
            set
            {
                ThrowIfFrozen();
                _nameLR = value;
            }
        }

        public Guid _guidLR = Guid.Empty;
        /// <summary>
        /// Guid of measurement plan used by LR engine
        /// </summary>
        public Guid LRGuid
        {
            get { return _guidLR; }
            set
            {
                ThrowIfFrozen();
                _guidLR = value;
            }
        }

        private ObservableFreezableCollection<IAlignmentTarget> _alignmentTargets = new ObservableFreezableCollection<IAlignmentTarget>();
        /// <summary>
        /// Targets used to align the individual part with the measurement system.
        /// </summary>
        public IList<IAlignmentTarget> AlignmentTargets
        {
            get { return _alignmentTargets; }
            private set
            {
                ThrowIfFrozen();
                _alignmentTargets.Clear();

                if (value != null)
                    foreach (var t in value)
                        _alignmentTargets.Add(t);
            }
        }

        private ObservableFreezableCollection<IMeasurementTarget> _measurementTargets = new ObservableFreezableCollection<IMeasurementTarget>();
        /// <summary>
        /// Targets to be measured on the part once it has been aligned.
        /// </summary>
        public IList<IMeasurementTarget> MeasurementTargets
        {
            get { return _measurementTargets; }
            private set
            {
                ThrowIfFrozen();
                _measurementTargets.Clear();

                if (value != null)
                    foreach (var t in value)
                        _measurementTargets.Add(t);
            }
        }

        /// <summary>
        /// Not serialized in JSON.
        /// 
        /// Because there is no way for the users to affect this value, there is no reason to serialize it ever.
        /// </summary>
        [JsonIgnore]
        public Guid Guid { get; private set; }

        private Transform3D _tfm;
        /// <summary>
        /// Nominal aligment transform
        /// </summary>
        public Transform3D NominalAlignment
        {
            get { return _tfm; }
            set
            {
                ThrowIfFrozen();
                _tfm = value;
            }
        }

        private double _maxAllowableTargetDeviation;
        /// <summary>
        /// Max acceptable deviation between targets for alignment
        /// </summary>
        public double MaxAllowableTargetDeviation
        {
            get { return _maxAllowableTargetDeviation; }
            set
            {
                ThrowIfFrozen();
                if (value < 0.0)
                    throw new ArgumentException("MaxAllowableTargetDeviation must be >= 0.0");
                _maxAllowableTargetDeviation = value;
            }
        }

        private int _minAllowableAlignmentTargets;
        /// <summary>
        /// Gets or sets the minimum number of alignment targets that must be measured.
        /// </summary>
        public int MinAllowableAlignmentTargets
        {
            get { return _minAllowableAlignmentTargets; }
            set
            {
                ThrowIfFrozen();
                // Zero disables the check. Otherwise at least 3 targets are required, so 1 and 2
                // are rejected while negatives pass.
                if (value > 0 && value < 3)
                    throw new ArgumentException("MinAllowableAlignmentTargets must be >= 3 or 0.");
                _minAllowableAlignmentTargets = value;
            }
        }

        private int _minAllowableAlignmentTargetPoints;
        /// <summary>
        /// Gets or sets the minimum number of alignment target points that must be measured.
        /// </summary>
        public int MinAllowableAlignmentTargetPoints
        {
            get { return _minAllowableAlignmentTargetPoints; }
            set
            {
                ThrowIfFrozen();
                if (value < 0)
                    throw new ArgumentException("MinAllowableAlignmentTargetPoints must be >= 0.");

                _minAllowableAlignmentTargetPoints = value;
            }
        }

        private string _cal;

        /// <summary>
        /// Name of calibration to be used.
        /// </summary>
        public string LRCalibration
        {
            get { return _cal; }
            set
            {
                ThrowIfFrozen();
                _cal = value;
            }
        }

        #region IFReezable

        private bool _isFrozen = false;
        /// <summary>
        /// Non public inherits parent
        /// </summary>
        [JsonIgnore]
        public bool IsFrozen
        {
            get { return _isFrozen; }
        }

        /// <summary>
        /// Non public inherits parent
        /// </summary>
        public void Freeze()
        {
            //freeze all child targets
            foreach (var at in AlignmentTargets)
                at.Freeze();
            foreach (var mt in MeasurementTargets)
                mt.Freeze();

            _alignmentTargets.Freeze();
            _measurementTargets.Freeze();

            _isFrozen = true;
        }

        /// <summary>
        /// Non public inherits parent
        /// </summary>
        protected void ThrowIfFrozen() { if (IsFrozen) throw new FrozenObjectException().Log(); }

        #endregion
    }
}
