/*
 * Rectangle measurement target that pairs a RectangleFeature with its scan settings. Every setting
 * except Stacking is read and written through the base class's keyed store. Stacking sits in a
 * private field that CopyFrom transfers after the base copy. CreateScanPath returns a new ScanPath
 * together with the configured point spacing.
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
    /// Registered as Rectangle for RectangleFeature, with RectangleTargetResult as its result type.
    /// </summary>
    [GEAPITarget("Rectangle")]
    [MeasuresFeaturesOfType(typeof(RectangleFeature))]
    [TargetResultType(typeof(RectangleTargetResult))]

    internal class RectangleTarget : LibFelTargetT<RectangleFeature>
    {
        /// <summary>
        /// Chains to the feature constructor with a fresh RectangleFeature, so the base always
        /// receives a feature.
        /// </summary>
        public RectangleTarget()
            : this(new RectangleFeature())
        {
        }

        /// <summary>
        /// New targets start at 4; copies take the source's value through CopyFrom.
        /// </summary>
        private int _stacking = 4;

        public RectangleTarget(RectangleFeature rectangleFeature) : base(rectangleFeature) { }
        /// <summary>
        /// Passes the source's feature to the base constructor, then CopyFrom brings over the base
        /// state and Stacking.
        /// </summary>
        public RectangleTarget(RectangleTarget from) : base(from.Feature) { CopyFrom(from); }

        protected override void CopyFrom(Target<RectangleFeature> other)
        {
            base.CopyFrom(other);

            // The cast throws InvalidCastException when other is not a RectangleTarget.
            RectangleTarget other_ = (RectangleTarget)other;
            this.Stacking = other_.Stacking;
        }

        [GEAPIMeasurementSetting("Stacking")]
        public int Stacking
        {
            get
            {
                return this._stacking;
            }

            set
            {
                // Raises once the target is frozen, before the value changes.
                this.ThrowIfFrozen();
                this._stacking = value;
            }
        }

        [LinearValue]
        [GEAPIMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get => GetMeasurementSettingsValue<double>("PointSpacing"); set => SetMeasurementSettingsValue<double>("PointSpacing", value); }

        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold { get => GetMeasurementSettingsValue<double>("QualityThreshold"); set => SetMeasurementSettingsValue<double>("QualityThreshold", value); }

        [GEAPIMeasurementSetting("ClearanceZone")]
        public double ClearanceZone { get => GetMeasurementSettingsValue<double>("ClearanceZone"); set => SetMeasurementSettingsValue("ClearanceZone", value); }

        /// <summary>
        /// The API name ScansPerSide maps to the storage key ScanPassesPerSide, unlike
        /// PolygonTarget, which stores it under ScansPerSide.
        /// </summary>
        [GEAPIMeasurementSetting("ScansPerSide")]
        public int ScansPerSide { get => GetMeasurementSettingsValue<int>("ScanPassesPerSide"); set => SetMeasurementSettingsValue("ScanPassesPerSide", value); }

        /// <summary>
        /// The setter stores the enum as an int, while the getter reads it back as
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
