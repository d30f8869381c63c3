using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;

namespace AlbeNex.LR.GaugingEngine
{


    /// <summary>
    /// Abstract base class for target results.
    /// </summary>
    /// <remarks>
    /// <see cref="TargetResult">TargetResults</see> store data produced by a measuremen of a target, for example a <see cref="Pose">Pose</see> can have multiple targets 
    /// and <see cref="PoseResult">PoseResults</see> will have one <see cref="TargetResult">TargetResult</see> per <see cref="ITarget">ITarget</see> in the pose. 
    /// Properties on target results are similar to those on the <see cref="ITarget">ITarget</see> - 
    /// but include dynamic geometry dictionaries that the FELs are free-form in populating - plus properties to relate measurements of the same target between multiple
    /// instances of the same measurement plan. In addition properties common to a meausrement plan, error warnings and the like are also included. Most importantly, all of this information
    /// is intended to be serialized and deserialized to and from a Json measurement file.
    /// <para>
    /// TargetResults have two main modes of operation - one is to aggregate results governed by the event structure provided by <see cref="Result">Result</see>. In that context
    /// <see cref="Parent">Parent</see> and <see cref="Children">Children</see> properties control object ownership and the <see cref="Success">ITarget</see> method can be used to place
    /// success or failure states along the object hierarchy (see <see cref="ITarget">ITarget</see> for more details). Note that all object instances must eventually be frozen - when that occurs any
    /// property setting will throw a <see cref="FrozenObjectException">FrozenObjectException</see>.
    /// </para>
    /// The other main mode of operation is using TargetResults as a standalone object to log results from measurements that did not originally
    /// come from the GaugingEngine. In this context, help is provided for cloning and copy operations. To facilitate programmatic load up of these objects from JSON, a 
    /// factory method is provided by <see cref="TargetResultFactory">TargetResultFactory.Generate(ITarget)</see>.
    /// </remarks>
    internal abstract class TargetResult : Result, IHasGuid, ICloneable
    {
        #region Constructors
        /// <summary>
        /// Standard constructor - needed for JSON support
        /// </summary>
        public TargetResult() : this(null, null) 
        { 
        
        }

        /// <summary>
        /// Constructs a target result
        /// </summary>
        /// <param name="target">Target that this result map to</param>
        /// <param name="parent">Pose result parent of this result</param>
        protected TargetResult(ITarget target, PoseResult parent) : base(parent)
        {
            lock (LockObj)
            {
                // A RefOrId wrapper is always created, even for a null target, so Target is never
                // null. Later assignments copy into this instance through AssignFrom.
                _target = new RefOrId<ITarget>(target);
                PoseResult = new RefOrId<PoseResult>(parent);
                ScanData = null;
                Guid = Guid.NewGuid();
            }
        }
        #endregion

        /// <summary>
        /// Target results own no other results
        /// </summary>
        public override IEnumerable<Result> Children
        {
            get
            {
                // A fresh empty array is returned, so a target result's SetSuccess checks only its
                // siblings and Freeze recurses no further.
                return new Result[0];
            }
        }

        #region IFreezable
        /// <summary>
        /// Copies properties from one instance to another
        /// </summary>
        /// <param name="tr">Values to copy from</param>
        public virtual void CopyValuesFrom(TargetResult tr)
        {
            // Nothing is copied into a frozen object. The success state is carried over through
            // SetSuccess and SetError, so copying onto a result whose state conflicts with the
            // source throws, and a successful copy can propagate success to the parent.
            ThrowIfFrozen();
            lock (LockObj)
            {
                // Timing works without locking cause we aren't ref returning objects
                Timing = tr.Timing;

                // Locks are taken in destination-then-source order; copying two results into each
                // other at the same time on two threads could deadlock.
                lock (tr.LockObj)
                {

                    if (tr.Success == true)
                    {
                        SetSuccess();
                    }
                    else if (tr.Success == false)
                    {
                        // Bubble is false, so copied errors stay on this result and do not reach
                        // the parent pose.
                        SetError(tr.ErrorMessage, false);
                    }
                    ScanData = tr.ScanData;
                }
            }
        }
        #endregion

        #region Target and Identification

        /// <summary>
        /// (optional) Pose result that owns this result.
        /// </summary>
        public RefOrId<PoseResult> PoseResult 
        {
            get
            {
                lock (LockObj)
                {
                    return _poseResult;
                }
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    if (value == null)
                    {
                        // Assigning null clears the existing reference in place instead of
                        // replacing the object, so PoseResult never becomes null.
                        _poseResult.Assign(null);
                    }
                    else
                    {
                        _poseResult = value;
                    }
                }
            }
        }
        private RefOrId<PoseResult> _poseResult;

        /// <summary>
        /// Gets or sets the name of the TargetResult. For targets with no override ('None') this will be the name of the target.
        /// </summary>
        public override String Name 
        {
            get
            {
                lock (LockObj)
                {
                    // When a target reference is present its name wins, so setting Name has no
                    // visible effect on such results.
                    return (Target.HasRef)? Target.Ref.Name : base.Name;
                }
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion

        #region ITarget Data
        /// <summary>
        /// Whether or not this target result is a partial target result
        /// </summary>
        [GEAPIOutputGeometry("IsPartialResult")]
        public bool IsPartialResult 
        {
            get
            {
                lock (LockObj)
                {
                    return _isPartialResult;
                }
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    _isPartialResult = value;
                }
            }
        }
        private bool _isPartialResult;

        /// <summary>
        /// Length of time the measurement took
        /// </summary>
        [GEAPIOutputGeometry("Time")]
        public double Timing 
        {
            get
            {
                lock (LockObj)
                {
                    return _timing;
                }
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    _timing = value;
                }
            }
        }
        private double _timing;

        /// <summary>
        /// Gets or sets the ITarget associated with the measurement result
        /// </summary>
        public RefOrId<ITarget> Target
        {
            get
            {
                lock (LockObj)
                {
                    return _target;
                }
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    _target.AssignFrom(value);
                }
            }
        }

        private RefOrId<ITarget> _target;
        #endregion

        #region Scan Data

        /// <summary>
        /// Scan data measured by the results
        /// </summary>
        [LinearValue]
        public ScanData ScanData 
        {
            get
            {
                lock (LockObj)
                {
                    // The getter lazily creates a ScanData, so it never returns null, even after
                    // the constructor or a setter has stored null.
                    if (_scanData == null)
                    {
                        _scanData = new ScanData();
                    }
                    return _scanData;
                }
            }
            set
            {
                ThrowIfFrozen();
                lock (LockObj)
                {
                    _scanData = value;
                }
            }
        }
        private ScanData _scanData;

        #endregion

        /// <summary>
        /// Cloning is not supported
        /// </summary>
        public virtual object Clone()
        {
            throw new NotSupportedException();
        }
    }


    /// <summary>
    /// Attribute for marking FEL measurements types. This is used by reflection when generating results.
    /// See <see cref="MeasurementResultFactory.Generate(MeasurementResult, IAPI, PoseResult, bool)">MeasurementResultFactory.Generate</see>.
    /// </summary>
    internal class TargetResultTypeAttribute : System.Attribute
    {
        /// <summary>
        /// Constructor - identfies the Target result type that this class is associated with. Used by automatic code to figure out what type of target result to create
        /// e.g. :
        /// <code lang="cs">
        /// [TargetResultType(typeof(SurfacePointResult))]
        /// 
        /// public class SurfacePointTarget : ITarget
        /// {
        ///     // Note that SurfacePoint uses the convention of putting 'Result' on the end of the string - TargetResultType is required to not follow this convention.
        /// }
        ///
        /// </code>
        /// </summary>
        /// <param name="t">Type (must be assignable from TargeteResult</param>
        public TargetResultTypeAttribute(Type t)
        {
            // A null t makes IsAssignableFrom return false, so it is rejected with the same
            // ArgumentException.
            if (!typeof(TargetResult).IsAssignableFrom(t))
            {
                throw ExceptionHelper.Log(new ArgumentException("Must be a type that inherits from TargetResult"));
            }
            TargetResultType = t;
        }

        /// <summary>
        /// The measurement result type. 
        /// </summary>
        public Type TargetResultType { get; private set; }
    }

    /// <summary>
    /// Utility functions for working with measurement results
    /// </summary>
    internal static class TargetResultFactory
    {
        /// <summary>
        /// Generates a MeasurementResult (or null if mr is not a known type). 
        /// </summary>
        /// <param name="target">Target to generate result from. To be considered a known type, it must be a type decorated with a <see cref="TargetResultTypeAttribute">TargetResultTypeAttribute</see>.</param>
        /// <param name="parent">Parent target that the results target will be assigned.</param>
        /// <param name="targetRefOnly">If true only the GUID is copied from target to results - so that the object in results is an ID-only reference</param>
        /// <returns>Generated Target Result</returns>
        public static TargetResult Generate(ITarget target, PoseResult parent = null, bool targetRefOnly = true)
        {
            if (target == null)
            {
                throw ExceptionHelper.Log(new ArgumentNullException("target"));
            }

            try
            {

                // based on target, get the target result - this requires the GaugingEngine target result and target correspond in between
                // the naming convenction GaugingEngine.SurfacePointTargetResult <=> AlbeNex.LR.API.SurfacePointTarget. Additional properties don't have to be one on one, only the
                // target needs to contain all of the items on the result.
                var results = target.GetType().GetCustomAttributes(typeof(TargetResultTypeAttribute), false);
                // Attributes are looked up on the target's own type only, not on base types, and
                // exactly one is required.
                if (results == null || results.Count() != 1)
                {
                    MError.Throw("Unknown target type");
                }

                // OptionalParamBinding lets constructors whose parameters all have defaults be
                // called with no arguments. ShinySphereTargetResult depends on its explicit
                // parameterless constructor instead.
                TargetResult tr = (TargetResult)Activator.CreateInstance(((TargetResultTypeAttribute)results[0]).TargetResultType
                    ,System.Reflection.BindingFlags.OptionalParamBinding
                    , null
                    , null
                    , System.Globalization.CultureInfo.CurrentCulture);
                tr.PoseResult = parent;
                // Parent and PoseResult are both set, but the result is not added to the parent's
                // collection, so it does not appear in the parent's Children.
                tr.Parent = parent;
                if (targetRefOnly)
                {
                    // With targetRefOnly, only the Guid is stored. Name then falls back to the
                    // Result default because Target has no reference.
                    tr.Target.Guid = target.Guid;
                }
                else
                {
                    tr.Target.Ref = target;
                }
                return tr;
            }
            catch (Exception e)
            {
                // Every failure, including the unknown-type error, is logged and rethrown as the
                // same exception object.
                throw ExceptionHelper.Log(e);
            }
        }
    }
}
