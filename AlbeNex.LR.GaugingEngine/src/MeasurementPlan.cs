using AlbeNex.LR.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Class that contains Poses that each contain alignment and measurements for a particular part
    /// </summary>
    internal class MeasurementPlan : IHasGuid, IHasName, ICloneable, IFreezable
    {
        public MeasurementPlan() : this(null, null) { }

        /// <summary>
        /// Subscribing before adding poses makes each supplied pose get this plan as its owner.
        /// </summary>
        public MeasurementPlan(string name, IEnumerable<Pose> poses)
        {
            _poses.CollectionChanged += _poses_CollectionChanged;
            Guid = Guid.NewGuid();
            Name = name;

            if (poses != null)
                foreach (var p in poses)
                    Poses.Add(p);
        }

        /// <summary>
        /// Non-public inherits parent(s)
        /// </summary>
        public object Clone()
        {
            // The clone keeps the same Guid, so it identifies as the same plan. The cloned poses
            // are re-owned by the clone through the collection handler.
            MeasurementPlan m = new MeasurementPlan(Name, null)
            {
                Guid = Guid
            };
            foreach (var p in from p in _poses select (Pose)p.Clone())
                m.Poses.Add(p);
            return m;
        }

        /// <summary>
        /// Every collection change is rejected once frozen. Added poses are pointed back at this
        /// plan, while removed poses keep their old owner.
        /// </summary>
        private void _poses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ThrowIfFrozen();

            if (e.NewItems != null)
            {
                foreach (Pose pose in e.NewItems)
                    pose.MeasurementPlan = this;
            }
        }

        /// <summary>
        /// Not serialized in JSON.
        /// 
        /// Because there is no way for the users to affect this value, there is no reason to serialize it ever.
        /// </summary>
        [JsonIgnore]
        public Guid Guid { get; private set; }

        private string _name;

        /// <summary>
        /// A userful name for the measurement plan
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

        private ObservableFreezableCollection<Pose> _poses = new ObservableFreezableCollection<Pose>();

        /// <summary>
        /// Poses to measure
        /// </summary>
        public IList<Pose> Poses
        {
            get { return _poses; }
            set
            {
                ThrowIfFrozen();
                // The list object is kept and refilled, so the change handler stays attached and
                // new poses are re-owned.
                _poses.Clear();

                if (value != null)
                    foreach (var p in value)
                        _poses.Add(p);
            }
        }

        #region IFreezable

        private bool _isFrozen = false;
        /// <summary>
        /// Non public inherited by sub objects
        /// </summary>
        [JsonIgnore]
        public bool IsFrozen
        {
            get { return _isFrozen; }
        }

        /// <summary>
        /// Non public inherited by sub objects
        /// </summary>
        public void Freeze()
        {
            //freeze all child poses
            foreach (var p in Poses)
                p.Freeze();

            _poses.Freeze();
            _isFrozen = true;
        }

        /// <summary>
        /// Non public inherited by sub objects
        /// </summary>
        protected void ThrowIfFrozen() { if (IsFrozen) throw new FrozenObjectException().Log(); }

        #endregion

    }
}
