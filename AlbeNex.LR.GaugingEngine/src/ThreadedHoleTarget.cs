/*
 * Threaded-hole measurement target that pairs a ThreadedHoleFeature with its scan settings. It
 * shares the stud target's setting set: axis and radius fix flags, point and line spacing, quality
 * threshold and IDC mode, all kept in the base keyed store. Stacking is the one setting in a
 * private field, so CopyFrom copies it by hand. CreateScanPath returns a new ScanPath and the
 * configured point spacing.
 */
using System;

using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Exposed to the API as ThreadedHole, measuring ThreadedHoleFeature and returning
    /// ThreadedHoleTargetResult.
    /// </summary>
    [GEAPITarget("ThreadedHole")]
    [MeasuresFeaturesOfType(typeof(ThreadedHoleFeature))]
    [TargetResultType(typeof(ThreadedHoleTargetResult))]
    internal class ThreadedHoleTarget : LibFelTargetT<ThreadedHoleFeature>
    {
        /// <summary>
        /// Gives the base a new ThreadedHoleFeature so no target is built without one.
        /// </summary>
        public ThreadedHoleTarget()
            : this(new ThreadedHoleFeature()) {}

        /// <summary>
        /// Defaults to 4 for every new target.
        /// </summary>
        private int _stacking = 4;

        public ThreadedHoleTarget(ThreadedHoleFeature ThreadedHoleFeature) : base(ThreadedHoleFeature) { }
        /// <summary>
        /// Passes the source's feature to the base constructor, then CopyFrom copies the base state
        /// and Stacking.
        /// </summary>
        public ThreadedHoleTarget(ThreadedHoleTarget from) : base(from.Feature) { CopyFrom(from); }

        protected override void CopyFrom(Target<ThreadedHoleFeature> other)
        {
            base.CopyFrom(other);

            // Throws InvalidCastException if other is not a ThreadedHoleTarget.
            ThreadedHoleTarget other_ = (ThreadedHoleTarget)other;
            this.Stacking = other_.Stacking;
        }

        /// <summary>
        /// Both flags are stored under keys equal to their API names.
        /// </summary>
        [GEAPIMeasurementSetting("FixAxis")]
        public bool FixAxis { get => GetMeasurementSettingsValue<bool>("FixAxis"); set => SetMeasurementSettingsValue<bool>("FixAxis", value); }

        [GEAPIMeasurementSetting("FixRadius")]
        public bool FixRadius { get => GetMeasurementSettingsValue<bool>("FixRadius"); set => SetMeasurementSettingsValue<bool>("FixRadius", value); }

        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking
        {
            get
            {
                return this._stacking;
            }

            set
            {
                // Any write to a frozen target raises here.
                this.ThrowIfFrozen();
                this._stacking = value;
            }
        }

        /// <summary>
        /// Exposed as ScanPointSpacing but stored under PointSpacing.
        /// </summary>
        [LinearValue]
        [GEAPIMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get => GetMeasurementSettingsValue<double>("PointSpacing"); set => SetMeasurementSettingsValue<double>("PointSpacing", value); }

        /// <summary>
        /// Exposed as ScanLineSpacing but stored under LineSpacing, and it is not used when
        /// building the scan path.
        /// </summary>
        [LinearValue]
        [GEAPIMeasurementSetting("ScanLineSpacing")]
        public double LineSpacing { get => GetMeasurementSettingsValue<double>("LineSpacing"); set => SetMeasurementSettingsValue<double>("LineSpacing", value); }

        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold { get => GetMeasurementSettingsValue<double>("QualityThreshold"); set => SetMeasurementSettingsValue<double>("QualityThreshold", value); }

        /// <summary>
        /// The setter stores the enum as its integer value, while the getter asks the store for
        /// EnhancedMeasurementMode.
        /// </summary>
        [GEAPIMeasurementSetting("IDCMethod")]
        public EnhancedMeasurementMode IDCMethod { get => GetMeasurementSettingsValue<EnhancedMeasurementMode>("IDCMethod"); set => SetMeasurementSettingsValue("IDCMethod", (int) value); }

        public override int[] MeasureAsync(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException();
        }

        public TargetResult MeasureLegacy(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException().Log();
        }

        public override Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            var path = new ScanPath();

            return new Tuple<ScanPath, PointSpacing>(path, new PointSpacing(PointSpacing));
        }
    }
}
