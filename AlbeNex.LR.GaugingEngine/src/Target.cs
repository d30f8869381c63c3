/*
 * Base for targets that wrap one feature of type T and give it a Guid identity. Subclasses supply
 * MeasureAsync and may override CreateScanPath and CopyFrom. Freezing the target also freezes its
 * feature, after which ThrowIfFrozen blocks the Feature and Name setters and CopyFrom.
 */
using System;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.GaugingEngine
{
    abstract class Target<T> : ITarget
        where T : IFeature
    {
        protected Target(T feature)
        {
            Feature = feature;
            Guid = Guid.NewGuid();
        }


        #region Target Members

        public T Feature
        {
            get { return _feature; }
            private set { ThrowIfFrozen(); _feature = value; }
        }
        [JsonIgnore]
        public string Name
        {
            get { return Feature.Name;  }
            set {
                ThrowIfFrozen();
                var feature = Feature;
                // The name is stored on the feature itself. Once the target is frozen, the setter
                // throws before touching it.
                feature.Name = value;
            }
        }

        [JsonIgnore]
        public Guid Guid { get; internal set; }

        public virtual Tuple<ScanPath, PointSpacing> CreateScanPath()
        {
            // The default returns a pair holding two nulls.
            return Tuple.Create<ScanPath, PointSpacing>(null, null);
        }
        public virtual eScanPathReturnType ScanPathReturnType { get; set; }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Each concrete type needs a public constructor taking T. The feature is cloned,
            // CopyFrom copies subclass state onto the unfrozen clone, and the Guid is copied so
            // the clone keeps the original's identity.
            var t = Activator.CreateInstance(GetType(), (T)Feature.Clone()) as Target<T>;
            t.CopyFrom(this);
            t.Guid = Guid;
            return t;
        }

        protected virtual void CopyFrom(Target<T> other)
        {
            ThrowIfFrozen();
        }

        #endregion

        #region IFreezable Members

        [JsonIgnore]
        public bool IsFrozen { get { return _isFrozen; } }

        public void Freeze()
        {
            Feature.Freeze();
            _isFrozen = true;
        }

        public abstract int[] MeasureAsync(IClrController controller, ILRLock lck);

        IFeature ITarget.Feature { get { return _feature; } }

        private T _feature;
        private bool _isFrozen = false;

        protected void ThrowIfFrozen()
        {
            if (IsFrozen)
                throw new FrozenObjectException().Log();
        }

        #endregion
    }
}
