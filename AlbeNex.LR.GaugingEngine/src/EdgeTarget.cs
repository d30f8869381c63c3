/*
 * Edge measurement target that ties an EdgeFeature to a set of named scan settings. Most settings
 * are read and written through the base class's keyed measurement-settings store. Stacking is kept
 * in a private field instead, so CopyFrom carries it across by hand after the base copy.
 * CreateScanPath returns a fresh ScanPath paired with the configured point spacing.
 */
using System;
using System.Linq;

using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Registered under the API name Edge; the attributes bind it to EdgeFeature and name
    /// EdgeTargetResult as its result type.
    /// </summary>
    [GEAPITarget("Edge")]
    [MeasuresFeaturesOfType(typeof(EdgeFeature))]
    [TargetResultType(typeof(EdgeTargetResult))]
    internal class EdgeTarget : LibFelTargetT<EdgeFeature>
    {
        /// <summary>
        /// Chains to the feature constructor with a new EdgeFeature, so even a default-built target
        /// has a feature.
        /// </summary>
        public EdgeTarget()
            : this(new EdgeFeature())
        {
        }

        /// <summary>
        /// Defaults to 4 and sits outside the settings store that the other properties use.
        /// </summary>
        private int _stacking = 4;

        public EdgeTarget(EdgeFeature EdgeFeature) : base(EdgeFeature) { }
        /// <summary>
        /// Passes the source's feature to the base constructor, then runs CopyFrom to bring over
        /// the base state and Stacking.
        /// </summary>
        public EdgeTarget(EdgeTarget from) : base(from.Feature) { CopyFrom(from); }

        protected override void CopyFrom(Target<EdgeFeature> other)
        {
            base.CopyFrom(other);

            // The cast throws InvalidCastException if other is a Target<EdgeFeature> that is not
            // an EdgeTarget.
            EdgeTarget other_ = (EdgeTarget)other;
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
                // A frozen target rejects the change before the field is touched.
                this.ThrowIfFrozen();
                this._stacking = value;
            }
        }

        /// <summary>
        /// Exposed to the API as ScanPointSpacing but stored under the key PointSpacing;
        /// CreateScanPath wraps this value in a PointSpacing.
        /// </summary>
        [LinearValue]
        [GEAPIMeasurementSetting("ScanPointSpacing")]
        public double PointSpacing { get => GetMeasurementSettingsValue<double>("PointSpacing"); set => SetMeasurementSettingsValue<double>("PointSpacing", value); }

        /// <summary>
        /// The API name and the storage key differ: ScanQualityThreshold is kept under
        /// QualityThreshold.
        /// </summary>
        [GEAPIMeasurementSetting("ScanQualityThreshold")]
        public double ScanQualityThreshold { get => GetMeasurementSettingsValue<double>("QualityThreshold"); set => SetMeasurementSettingsValue<double>("QualityThreshold", value); }

        [GEAPIMeasurementSetting("ClearanceZone")]
        public double ClearanceZone { get => GetMeasurementSettingsValue<double>("ClearanceZone"); set => SetMeasurementSettingsValue("ClearanceZone", value); }

        [GEAPIMeasurementSetting("UseNominalOffset")]
        public bool UseNominalOffset { get => GetMeasurementSettingsValue<bool>("UseNominalOffset"); set => SetMeasurementSettingsValue("UseNominalOffset", value); }

        /// <summary>
        /// The setter stores the enum as its int value, while the getter asks the store for the
        /// enum type.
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
