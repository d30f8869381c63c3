/*
 * Stud measurement target that links a StudFeature to its scan settings. These include flags that
 * hold the axis or radius fixed, and separate point and line spacings. All of these go through the
 * base keyed store, while Stacking is kept in a private field that CopyFrom transfers.
 * CreateScanPath returns a new ScanPath with the configured point spacing.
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
    /// Registered as Stud for StudFeature, with StudTargetResult as its result type.
    /// </summary>
    [GEAPITarget("Stud")]
    [MeasuresFeaturesOfType(typeof(StudFeature))]
    [TargetResultType(typeof(StudTargetResult))]
    internal class StudTarget : LibFelTargetT<StudFeature>
    {
        /// <summary>
        /// Chains to the feature constructor with a new StudFeature.
        /// </summary>
        public StudTarget()
            : this(new StudFeature()) {}

        /// <summary>
        /// Starts at 4 and is held outside the settings store.
        /// </summary>
        private int _stacking = 4;

        public StudTarget(StudFeature StudFeature) : base(StudFeature) { }
        /// <summary>
        /// Passes the source's feature to the base constructor, then CopyFrom adds the base state
        /// and Stacking.
        /// </summary>
        public StudTarget(StudTarget from) : base(from.Feature) { CopyFrom(from); }

        protected override void CopyFrom(Target<StudFeature> other)
        {
            base.CopyFrom(other);

            // The cast throws InvalidCastException when other is a different Target<StudFeature>
            // type.
            StudTarget other_ = (StudTarget)other;
            this.Stacking = other_.Stacking;
        }

        /// <summary>
        /// Boolean flags kept under keys that match their API names, FixAxis and FixRadius.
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
                // Throws on a frozen target before storing the value.
                this.ThrowIfFrozen();
                this._stacking = value;
            }
        }

        /// <summary>
        /// Exposed as ScanPointSpacing, stored as PointSpacing; this is the value CreateScanPath
        /// returns.
        /// </summary>
        [LinearValue]
        [GEAPIMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get => GetMeasurementSettingsValue<double>("PointSpacing"); set => SetMeasurementSettingsValue<double>("PointSpacing", value); }

        /// <summary>
        /// Exposed as ScanLineSpacing and stored as LineSpacing; CreateScanPath does not read it.
        /// </summary>
        [LinearValue]
        [GEAPIMeasurementSetting("ScanLineSpacing")]
        public double LineSpacing { get => GetMeasurementSettingsValue<double>("LineSpacing"); set => SetMeasurementSettingsValue<double>("LineSpacing", value); }

        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold { get => GetMeasurementSettingsValue<double>("QualityThreshold"); set => SetMeasurementSettingsValue<double>("QualityThreshold", value); }

        /// <summary>
        /// The setter stores the enum as an int, and the getter converts it back through the
        /// generic read.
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
