using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Results of a measurement of a measurement plan, obtained via <see cref="MeasurementResultFactory.Generate(MeasurementPlan, IAPI)">MeasurementResultFactory.Generate(MeasurementPlan mp, IAPI api)</see>
    /// </summary>
    internal class MeasurementPlanResult : Result
    {
        /// <summary>
        /// Default constructor - for json deserialization
        /// </summary>
        public MeasurementPlanResult() : this(null) { }

        /// <summary>
        /// Constructs a <see cref="MeasurementPlanResult">MeasurementPlanResult</see>
        /// </summary>
        /// <param name="mp">Measurement plan that this result is for.</param>
        public MeasurementPlanResult(MeasurementPlan mp = null) : base(null)
        {
            lock (LockObj)
            {
                // Each new plan result gets a fresh Guid, including results built for
                // deserialization.
                Guid = Guid.NewGuid();
                if (mp != null)
                {
                    // A frozen plan is shared as it is. An unfrozen plan is cloned and the clone
                    // is frozen, so later edits to mp never reach this result.
                    if (mp.IsFrozen)
                    {
                        MeasurementPlan = mp;
                    }
                    else
                    {
                        MeasurementPlan = (MeasurementPlan)mp.Clone();
                        MeasurementPlan.Freeze();                        
                    }
                    
                    // create result objects for all poses. Note these objects are completely initialized but probably filled w/no valid data at this time
                    foreach (PoseResult pr in (from p in MeasurementPlan.Poses
                                               select new PoseResult(p, this)))
                    {
                        _poseResults.Add(pr);
                    }
                }
            }
        }

        /// <summary>
        /// Constructs a <see cref="MeasurementPlanResult">MeasurementPlanResult</see>
        /// </summary>
        /// <param name="mp">Measurement plan that this result is for.</param>
        /// <param name="poseResults">Optional enumeration of PoseResults used to populate the results in the constructor</param>
        public MeasurementPlanResult(MeasurementPlan mp, IEnumerable<PoseResult> poseResults) : base(null)
        {
            lock (LockObj)
            {
                Guid = Guid.NewGuid();
                if (mp == null)
                {
                    // The Guid is assigned before this check, but the object is unusable anyway
                    // because the constructor throws.
                    throw ExceptionHelper.Log(new ArgumentNullException("mp"));
                }
                if (mp.IsFrozen)
                {
                    MeasurementPlan = mp;
                }
                else
                {
                    MeasurementPlan = (MeasurementPlan)mp.Clone();
                    MeasurementPlan.Freeze();  
                }

                // A null poseResults throws NullReferenceException. The given pose results are
                // added without changing their Parent or checking them against the plan.
                foreach (var pr in poseResults)
                {
                    _poseResults.Add(pr);
                }
            }
        }

        /// <summary>
        /// Measurement plan that this result is for.
        /// </summary>
        public MeasurementPlan MeasurementPlan 
        {
            get
            {
                lock (LockObj)
                {
                    return _mp;
                }
            }
            private set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _mp = value;
                }
            }
        }
        private MeasurementPlan _mp;

        /// <summary>
        /// Enumeration of results of <see cref="PoseResult">PoseResults</see>
        /// </summary>
        public IEnumerable<PoseResult> PoseResults
        {
            get
            {
                lock (LockObj)
                {
                    if (IsFrozen)
                    {
                        // As with the log, the live collection is exposed only once it is frozen.
                        // Before that, callers receive a copy.
                        return _poseResults;
                    }
                    else
                    {
                        return new List<PoseResult>(_poseResults);
                    }
                }
            }
            private set
            {
                lock (LockObj)
                {
                    ThrowIfFrozen();
                    _poseResults.Clear();
                    if (value != null)
                    {
                        foreach (var p in value)
                        {
                            _poseResults.Add(p);
                        }
                    }
                }
            }
        }
        protected ObservableFreezableCollection<PoseResult> _poseResults = new ObservableFreezableCollection<PoseResult>();

        /// <summary>
        /// Appends a new Pose Result from a pose to the results 
        /// </summary>
        /// <param name="pose">Pose to append a result for</param>
        /// <returns>A new pose result for the pose</returns>
        public PoseResult AppendPoseResult(Pose pose)
        {
            // This check and the Add below are not made under LockObj, unlike the other mutators.
            ThrowIfFrozen();
            
            // The pose must match by Guid one of the plan's poses. Duplicates are allowed, so the
            // same pose can receive several results. A null pose throws NullReferenceException
            // here.
            if(!(from p in MeasurementPlan.Poses
                    select p.Guid).Contains(pose.Guid))
            {
                throw new Exception("Pose to append must be part of the original Measurement Plan");
            }

            PoseResult pr = new PoseResult(pose, this);
            _poseResults.Add(pr);
            return pr;
        }
        #region IHasName
        /// <summary>
        /// Gets or sets the name of the MeasurementPlanResult
        /// </summary>
        public override string Name 
        {
            get
            {
                lock (LockObj)
                {
                    // A name equal to the literal DefaultName is treated as unset, even when it
                    // was set explicitly.
                    if (base.Name != Result.DefaultName)
                    {
                        return base.Name;
                    }
                    else if (MeasurementPlan != null)
                    {
                        return MeasurementPlan.Name + " Result";
                    }
                    else
                    {
                        return "New Measurement Plan Result";
                    }
                }
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion

        #region Parent and Children
        /// <summary>
        /// Enumeration of all owned results (for measurement plan results, this is a list of  all <see cref="PoseResults">Pose Results</see>). Also see <see cref="Parent">Parent</see>.
        /// </summary>
        public override IEnumerable<Result> Children
        {
            get
            {
                lock (LockObj)
                {
                    // The query is deferred, so PoseResults is evaluated only when enumerated,
                    // after the lock has been released.
                    return from pr in PoseResults
                           select (Result)pr;
                }
            }
        }
        #endregion

    }
}
