/*
 * Slot measurement target that links a SlotFeature to its scan settings. The per-arc and per-side
 * pass counts, clearance, spacing, quality threshold and IDC mode go through the base keyed
 * settings store. Stacking is a private field that CopyFrom copies after the base copy.
 * CreateScanPath pairs a new ScanPath with the configured point spacing.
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
    /// Registered under the API name Slot, measuring SlotFeature and reporting SlotTargetResult.
    /// </summary>
    [GEAPITarget("Slot")]
    [MeasuresFeaturesOfType(typeof(SlotFeature))]
    [TargetResultType(typeof(SlotTargetResult))]
    internal class SlotTarget : LibFelTargetT<SlotFeature>
    {
        /// <summary>
        /// Supplies a new SlotFeature so the base constructor always gets a feature.
        /// </summary>
        public SlotTarget()
            : this(new SlotFeature())
        {
        }

        /// <summary>
        /// Defaults to 4 and lives outside the settings store, so only CopyFrom carries it between
        /// instances.
        /// </summary>
        private int _stacking = 4;

        public SlotTarget(SlotFeature slotFeature) : base(slotFeature) { }
        /// <summary>
        /// Passes the source's feature to the base constructor, then CopyFrom copies the base state
        /// and Stacking.
        /// </summary>
        public SlotTarget(SlotTarget from) : base(from.Feature) { CopyFrom(from); }

        protected override void CopyFrom(Target<SlotFeature> other)
        {
            base.CopyFrom(other);

            // Throws InvalidCastException if other is not a SlotTarget.
            SlotTarget other_ = (SlotTarget)other;
            this.Stacking = other_.Stacking;
        }

        /// <summary>
        /// Unlike the edge and polygon targets, ClearanceZone here carries LinearValue; it is
        /// stored under its own name.
        /// </summary>
        [LinearValue]
        [GEAPIMeasurementSetting("ClearanceZone")]
        public double ClearanceZone { get => GetMeasurementSettingsValue<double>("ClearanceZone"); set => SetMeasurementSettingsValue("ClearanceZone", value); }

        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking
        {
            get
            {
                return this._stacking;
            }

            set
            {
                // Frozen targets reject the assignment.
                this.ThrowIfFrozen();
                this._stacking = value;
            }
        }

        [GEAPIMeasurementSetting("ScanPassesPerArc")]
        public int ScanPassesPerArc { get => GetMeasurementSettingsValue<int>("ScanPassesPerArc"); set => SetMeasurementSettingsValue("ScanPassesPerArc", value); }

        /// <summary>
        /// Stored under ScanPassesPerSide, the same key RectangleTarget uses for its ScansPerSide.
        /// </summary>
        [GEAPIMeasurementSetting("ScanPassesPerSide")]
        public int ScanPassesPerSide { get => GetMeasurementSettingsValue<int>("ScanPassesPerSide"); set => SetMeasurementSettingsValue("ScanPassesPerSide", value); }

        [LinearValue]
        [GEAPIMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get => GetMeasurementSettingsValue<double>("PointSpacing"); set => SetMeasurementSettingsValue<double>("PointSpacing", value); }

        /// <summary>
        /// Exposed as ScanQualityThreshold but kept under the key QualityThreshold.
        /// </summary>
        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold { get => GetMeasurementSettingsValue<double>("QualityThreshold"); set => SetMeasurementSettingsValue<double>("QualityThreshold", value); }

        /// <summary>
        /// The setter writes the enum's integer value into the store; the getter reads it back as
        /// the enum type.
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
