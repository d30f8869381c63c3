using System.Collections.Generic;

using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// General target for any LibFelFeature; it has no GEAPITarget name of its own.
    /// </summary>
    [MeasuresFeaturesOfType(typeof(LibFelFeature))]
    [TargetResultType(typeof(LibFelTargetResult))]
    internal class LibFelTarget : LibFelTargetT<LibFelFeature>
    {
        public LibFelTarget() { }
        public LibFelTarget(LibFelFeature feature) : base(feature) { }
        public LibFelTarget(LibFelTarget from) : base(from) { }

        /// <summary>
        /// Exposes the base settings dictionary publicly as read-only; the dictionary itself can
        /// still be changed.
        /// </summary>
        public new Dictionary<string, object> MeasurementSettings { get => base.MeasurementSettings; }

        /// <summary>
        /// Fills the settings from the feature's descriptor like the typed targets; a feature with
        /// no type (as read from JSON) has no descriptor, so only a frozen target is rejected.
        /// </summary>
        protected override void InitFromLibFel() { if (Feature.FeatureType != null) base.InitFromLibFel(); else this.ThrowIfFrozen(); }
    }
}
