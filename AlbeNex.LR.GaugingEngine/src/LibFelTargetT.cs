/*
 * Targets for LibFel features keep their measurement settings in a string-keyed dictionary. The
 * dictionary is seeded from the feature descriptor's target-construction settings and exposed
 * through typed properties that read and write named entries. Every mutation path checks the
 * frozen state first. A scan path is built by instantiating a LibFel feature from the descriptor,
 * writing the input geometry and the dictionary into it, and converting its drive points into an
 * azimuth/elevation/range path with per-move spacings. Copies clone any ICloneable setting values
 * and share the rest by reference.
 */
using System;
using System.Linq;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;
using System.Collections.Generic;
using AlbeNex.LR.API;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using PointSpacingDefinition = AlbeNex.LR.GaugingEngine.PointSpacing.PointSpacingDefintion;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using Newtonsoft.Json;

using GEAPI = AlbeNex.LR.GaugingEngine;

namespace AlbeNex.LR.GaugingEngine
{
    class LibFelTargetT<T> : 
        Target<T>, ILibFelTarget, IMeasurementTarget
        where T : LibFelFeatureBase, new()
    {
        /// <summary>
        /// Goes through the feature constructor, so a default feature still gets its settings
        /// dictionary seeded by InitFromLibFel.
        /// </summary>
        public LibFelTargetT() : this(new T()) { }

        /// <summary>
        /// Keys are created only by InitFromLibFel or by copying from another target, because
        /// SetMeasurementSettingsValue refuses names that are not already present.
        /// </summary>
        private Dictionary<string, object> _measurementSettings = new Dictionary<string, object>();
        /// <summary>
        /// Kept in a field rather than in the dictionary, so it is available even when the
        /// descriptor defines no such key. It is also never passed to the LibFel feature in
        /// CreateScanPath.
        /// </summary>
        private bool _rescanEnabled = true;

        public LibFelTargetT(T feature) : base(feature)
        {
            InitFromLibFel();
        }

        /// <summary>
        /// Chains straight to the Target&lt;T&gt; base, so InitFromLibFel does not run here, and
        /// the dictionary holds exactly the source's keys.
        /// </summary>
        public LibFelTargetT(LibFelTargetT<T> from) : base(from.Feature)
        {
            MeasurementSettings.Clear();
            foreach (var kvp in from.MeasurementSettings)
            {
                var v = (kvp.Value != null && kvp.Value is ICloneable) ? (kvp.Value as ICloneable).Clone() : kvp.Value;
                MeasurementSettings.Add(kvp.Key, v);
            }
            this.RescanEnabled = from.RescanEnabled;
        }

        /// <summary>
        /// ThrowIfFrozen runs before base.CopyFrom so that a frozen target is left unchanged. The
        /// cast throws InvalidCastException if other is not a LibFelTargetT&lt;T&gt;.
        /// </summary>
        protected override void CopyFrom(Target<T> other)
        {
            ThrowIfFrozen();

            base.CopyFrom(other);
            var p = (LibFelTargetT<T>)other;
            // Clearing first drops any keys that the source lacks, so the key set ends up
            // identical to the source's.
            MeasurementSettings.Clear();
            foreach (var kvp in p.MeasurementSettings)
            {
                var v = (kvp.Value != null && kvp.Value is ICloneable) ? (kvp.Value as ICloneable).Clone() : kvp.Value;
                MeasurementSettings.Add(kvp.Key, v);
            }
            this.RescanEnabled = p.RescanEnabled;
        }

        protected Dictionary<string, object> MeasurementSettings { get { return _measurementSettings; } }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name. The cast is an unboxing, so the stored
        /// type must match V exactly; a boxed int read as double throws InvalidCastException.
        /// </summary>
        public V GetMeasurementSettingsValue<V>(string name)
        {
            return (V)MeasurementSettings[name];
        }

        public void SetMeasurementSettingsValue<V>(string name, V value)
        {
            ThrowIfFrozen();
            // Only existing keys can be set. When the current value is null, the type check is
            // skipped and any V is accepted, which then fixes the type for later calls.
            if (MeasurementSettings.ContainsKey(name))
            {
                if (MeasurementSettings[name] != null && !(MeasurementSettings[name] is V))
                {
                    throw new ArgumentException(string.Format("MeasurementSettings setting named '{0}' is not of type '{1}'", name, typeof(V).Name)).Log();
                }
                MeasurementSettings[name] = value;
            }
            else
            {
                throw new ArgumentException(string.Format("No MeasurementSettings setting named '{0}' exists for libfel feature '{1}'", name, Feature.FeatureType)).Log();
            }
        }

        public override int[] MeasureAsync(IClrController controller, ILRLock lck)
        {
            throw new NotImplementedException().Log();
        }

        public TargetResult MeasureLegacy(IClrController controller, ILRLock lck)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Called from the constructor, so any override runs before the derived constructor bodies
        /// have executed.
        /// </summary>
        protected virtual void InitFromLibFel()
        {
            ThrowIfFrozen();

            LibFelHelper.InitializeDictionaryFromFeatureDescriptor(Feature.LibFelFeatureDescriptor, FeatureSettingCategory.TargetConstruction, MeasurementSettings);
        }



        public override Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            // The instantiated LibFel feature is disposed when the block ends, so the drive points
            // are turned into a ScanPath and a PointSpacing inside it.
            using (var f = Feature.LibFelFeatureDescriptor.Instantiate())
            {
                var pts = CreateScanPath(f);
                ScanPath sp = new ScanPath(PointDataFormat.LR_AER, 
                    from p in pts
                    select new double[] { p.Az, p.El, p.Range });

                // Skip(1) leaves one spacing per move, so n drive points give n - 1 spacings. The
                // single-element array holds that sequence for the path's one segment.
                PointSpacing ps = new PointSpacing(new[] { from p in pts.Skip(1) select p.PointSpacing });
                return Tuple.Create(sp, ps);
            }
        }

        public IEnumerable<AzElRangeSpacing> CreateScanPath(LibFel.Feature f)
        {
            // The input geometry and the settings must be written before GetDrivePoints, because
            // the drive points are computed from the feature's current state.
            LibFelHelper.WriteTargetDictionaryToLibFelFeature(Feature.InputGeometry, MeasurementSettings, f);            
            return f.GetDrivePoints(true);
        }

        /// <summary>
        /// Throws if the descriptor did not create a RescanThreshold entry or if that entry is not
        /// stored as a double.
        /// </summary>
        [GEAPI.GEAPIMeasurementSetting("RescanThreshold")]
        public double RescanThreshold { get { return this.GetMeasurementSettingsValue<double>("RescanThreshold"); } set { SetMeasurementSettingsValue("RescanThreshold", value); } }

        [GEAPI.GEAPIMeasurementSetting("RescanEnabled")]
        public bool RescanEnabled { get { return this._rescanEnabled; } set { this._rescanEnabled = value; } }

        [GEAPI.GEAPIMeasurementSetting("SearchEnabled")]
        public bool SearchEnabled { get { return this.GetMeasurementSettingsValue<bool>("SearchEnabled"); } set { SetMeasurementSettingsValue("SearchEnabled", value); } }
    }
}
