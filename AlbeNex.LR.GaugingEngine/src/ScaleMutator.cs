using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AlbeNex.LR.API;
using AsiTransformationMatrix = AlbeNex.LR.MathLib.AsiTransformationMatrix;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Linear Value attribute, marks properties that are linearly scalable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal class LinearValueAttribute : Attribute{}

    /// <summary>
    /// An object mutator that returns linearly scalled objects scaled by a given factor.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class LinearScaleMutator<T> : MutatorBase<T> where T : class, ICloneable
    {
        /// <summary>
        /// Internal scalers used to scale specific object properties.  This allows us to customize what things get scaled if we need to.
        /// </summary>
        protected Dictionary<Type, Action<Object, PropertyInfo, double>> _scalers;

        /// <summary>
        /// Gets or sets the scale factor.
        /// </summary>
        public double ScaleFactor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearScaleMutator{T}" /> class.
        /// </summary>
        /// <param name="scaleFactor">The scale factor to use.</param>
        /// <param name="preserveSource">if set to <c>true</c> [preserve source] (e.g. Mutations output are new after the mutator).</param>
        public LinearScaleMutator(double scaleFactor, bool preserveSource = false) : base (preserveSource)
        {
            // This assigns the property to itself; the value already set by the base constructor
            // is what applies.
            PreserveSource = PreserveSource;
            ScaleFactor = scaleFactor;
            // Only properties of exactly these types are scaled; the lookup uses PropertyType, so
            // derived or nullable types are skipped.
            _scalers = new Dictionary<Type, Action<Object, PropertyInfo, double>>
            {
                {typeof(Double), ScaleDoubleProperty },
                {typeof(Point3D), ScalePoint3DProperty },
                {typeof(PointSpacing), ScalePointSpacingProperty },
                {typeof(ScanData), ScaleScanDataProperty },
                {typeof(ScanPath), ScaleScanPathProperty }
            };
        }

        /// <summary>
        /// Human readable message that gives information on what the mutator did.
        /// (i.e. I removed two targets)
        /// </summary>
        public override string OutputMessage
        {
            get
            {
                return String.Format("Linear Scaled {0} object(s)", _numObjectsMutated);
            }
        }

        /// <summary>
		/// Determines if the mutator can successfully mutate the given object.
		/// </summary>
		/// <param name="t">The object.</param>
		/// <returns><c>true</c> if the object can be mutated, <c>false</c> otherwise.</returns>
		public override bool CanMutate(T t)
        {
            return (t != null);
        }

        /// <summary>
        /// Mutates the specified object by applying a linear scale to marked properties.
        /// </summary>
        /// <param name="t">The object.</param>
        /// <returns>The mutated object.</returns>
        public override T Mutate(T t)
        {
            if(!CanMutate(t))
            {
                return default(T);
            }

            T working = t;
            if(PreserveSource)
            {
                working = t.Clone() as T;
            }

            // Properties are read from the source type but written on working, which is the clone
            // when PreserveSource is set.
            foreach (PropertyInfo pi in t.GetType().GetProperties())
            {
                //This property is LinearValue=true property AND we know how to scale objects of this type, scale it by applying the callback.
                if (pi.GetCustomAttribute(typeof(LinearValueAttribute)) != null  && _scalers.ContainsKey(pi.PropertyType))
                {
                    // Each scaler calls the property's public setter, so a read-only property
                    // marked LinearValue fails here.
                    _scalers[pi.PropertyType](working, pi, ScaleFactor);
                }
            }

            // Counts every non-null object, even one with no scalable properties.
            _numObjectsMutated++;
            return working;
        }

        private void ScaleDoubleProperty(Object obj, PropertyInfo pi, double scaleFactor)
        {
            double v = (double)pi.GetGetMethod().Invoke(obj, null);
            pi.GetSetMethod().Invoke(obj, new object[] { v * scaleFactor });
        }

        private void ScalePoint3DProperty(Object obj, PropertyInfo pi, double scaleFactor)
        {
            Point3D v = (Point3D)pi.GetGetMethod().Invoke(obj, null);
            // Example: a point (1, 2, 3) with factor 1000 becomes (1000, 2000, 3000).
            pi.GetSetMethod().Invoke(obj, new object[] { v * scaleFactor });
        }

        private void ScalePointSpacingProperty(Object obj, PropertyInfo pi, double scaleFactor)
        {
            PointSpacing working = (PointSpacing)pi.GetGetMethod().Invoke(obj, null);
            // Scaling is done in place on the object returned by the getter and no setter is
            // called, so this only takes effect if the getter returns a shared reference.
            working.UniformPointSpacing *= scaleFactor;
            if(working.UniformPerSegmentPointSpacing != null)
            {
                for (int i = 0; i < working.UniformPerSegmentPointSpacing.Count(); i++)
                {
                    working.UniformPerSegmentPointSpacing[i] *= scaleFactor;
                }
            }
            if(working.CustomPointSpacing != null)
            {
                for (int i = 0; i < working.CustomPointSpacing.Count(); i++)
                {
                    for (int j = 0; j < working.CustomPointSpacing[i].Count(); j++)
                    {
                        working.CustomPointSpacing[i][j] *= scaleFactor;
                    }
                }
            }
        }

        private void ScaleScanDataProperty(Object obj, PropertyInfo pi, double scaleFactor)
        {
            ScanData data = (ScanData)pi.GetGetMethod().Invoke(obj, null);
            // A null ScanData or ScanPath is left as it is.
            if(data != null)
            {
                data.ScaleLinear(scaleFactor);
            }
        }

        private void ScaleScanPathProperty(Object obj, PropertyInfo pi, double scaleFactor)
        {
            ScanPath path = (ScanPath)pi.GetGetMethod().Invoke(obj, null);
            if(path != null)
            {
                path.ScaleLinear(scaleFactor);
            }
        }
    }

    /// <summary>
    /// An target specific linear scale.
    /// </summary>
    /// <seealso cref="AlbeNex.LR.GaugingEngine.LinearScaleMutator{AlbeNex.LR.API.ITarget}" />
    internal class TargetLinearScaleMutator : LinearScaleMutator<ITarget>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TargetLinearScaleMutator" /> class.
        /// </summary>
        /// <param name="scaleFactor">The scale factor.</param>
        /// <param name="preserveSource">if set to <c>true</c> [preserve source].</param>
        public TargetLinearScaleMutator(double scaleFactor, bool preserveSource = false) : base(scaleFactor, preserveSource)
        {
        }

        /// <summary>
        /// Mutates the specified target.
        /// </summary>
        /// <param name="t">The target.</param>
        /// <returns></returns>
        public override ITarget Mutate(ITarget t)
        {
            // The target's own properties are scaled first; then its Feature's properties are
            // scaled separately, since they sit on a different object.
            ITarget working = base.Mutate(t);

            // The types are read from the source feature but written to working.Feature; a null
            // source returns null from the base but this line still dereferences t.
            foreach (PropertyInfo pi in t.Feature.GetType().GetProperties())
            {
                if (pi.GetCustomAttribute(typeof(LinearValueAttribute)) != null && _scalers.ContainsKey(pi.PropertyType))
                {
                    _scalers[pi.PropertyType](working.Feature, pi, ScaleFactor);
                }
            }

            return working;
        }
    }

    /// <summary>
    /// A target that only mutates targets of a certain predictate.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ConditionalMutator<T> : MutatorBase<T> where T : class, ICloneable
    {
        /// <summary>
        /// Gets or sets the predicate that determines whether or not a mutation should occur.
        /// </summary>
        /// <value>The predicate.</value>
        private Func<T, bool> Predicate { get; set; }

        /// <summary>
        /// Gets or sets the mutator (mutator to use should the Predicate be true).
        /// </summary>
        /// <value>The mutator.</value>
        private IMutator<T> Mutator { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalMutator{T}"/> class.
        /// </summary>
        /// <param name="predicate">The predictate.</param>
        /// <param name="mutator">The mutator to use if predicate is true.</param>
        /// <param name="preserveSource">if set to <c>true</c> [preserve source].</param>
        public ConditionalMutator(Func<T,bool> predicate, IMutator<T> mutator, bool preserveSource = false) : base (preserveSource)
        {
            // The predicate is always tested on the original object, never on the clone.
            Predicate = predicate;
            Mutator = mutator;
        }

        /// <summary>
        /// Determines if the mutator can successfully mutate the given object.
        /// </summary>
        /// <param name="t">The object.</param>
        /// <returns><c>true</c> if the object can be mutated, <c>false</c> otherwise.</returns>
        public override bool CanMutate(T t)
        {
            return (t != null);
        }

        /// <summary>
        /// Mutates the specified object if the provided predicate completes as true.
        /// </summary>
        /// <param name="t">The target.</param>
        /// <returns>The mutated target.</returns>
        public override T Mutate(T t)
        {
            if (!CanMutate(t))
            {
                return default(T);
            }

            T working = t;
            if (PreserveSource)
            {
                working = t.Clone() as T;
            }

            // Objects that fail the predicate pass through unchanged, still copied when
            // PreserveSource is set.
            if (Predicate(t))
            {
                // The inner mutator refusing the object drops it to null, unlike the predicate
                // being false.
                if (!Mutator.CanMutate(working))
                {
                    return default(T);
                }
                // The inner mutator may clone again if its own PreserveSource is set.
                return Mutator.Mutate(working);
            }

            //no mutations happen here, so output is same as what it is put into.
            return working;
        }
    }

    /// <summary>
    /// A target result specific transform class, transforms all feature map objects (e.g. Point3D).
    /// </summary>
    internal class TargetResultTransformMutator : MutatorBase<TargetResult>
    {
        private AsiTransformationMatrix Transform { get; set; }

        private ObjectTransformer Transformer { get; set; }

        public TargetResultTransformMutator(AsiTransformationMatrix tfm, bool preserveSource = false) : base(preserveSource)
        {
            Transform = tfm;
            Transformer = new ObjectTransformer();
        }

        /// <summary>
		/// Human readable message that gives information on what the mutator did.
		/// (i.e. I removed two targets)
		/// </summary>
		public override string OutputMessage
        {
            get
            {
                return String.Format("Transformed {0} target(s).", _numObjectsMutated);
            }
        }

        public override bool CanMutate(TargetResult t)
        {
            return (t != null);
        }

        public override TargetResult Mutate(TargetResult t)
        {
            if (!CanMutate(t))
            {
                return null;
            }

            TargetResult working = t;
            if (PreserveSource)
            {
                working = t.Clone() as TargetResult;
            }

            // The transformer changes working in place; its return value is not used.
            Transformer.Transform(working, Transform);

            _numObjectsMutated++;
            return working;
        }
    }

    /// <summary>
    /// A target specific transform class, transforms all feature map objects (e.g. Point3D).
    /// </summary>
    internal class TargetTransformMutator : MutatorBase<ITarget>
    {
        private AsiTransformationMatrix Transform { get; set; }

        private ObjectTransformer Transformer { get; set; }

        public TargetTransformMutator(AsiTransformationMatrix tfm, bool preserveSource = false) : base(preserveSource)
        {
            Transform = tfm;
            Transformer = new ObjectTransformer();
        }

        /// <summary>
		/// Human readable message that gives information on what the mutator did.
		/// (i.e. I removed two targets)
		/// </summary>
		public override string OutputMessage
        {
            get
            {
                return String.Format("Transformed {0} target(s).", _numObjectsMutated);
            }
        }

        public override bool CanMutate(ITarget t)
        {
            return (t != null);
        }

        public override ITarget Mutate(ITarget t)
        {
            if (!CanMutate(t))
            {
                return null;
            }

            ITarget working = t;
            if (PreserveSource)
            {
                working = t.Clone() as ITarget;
            }

            // Only the Feature is transformed; other target properties keep their original frame.
            Transformer.Transform(working.Feature, Transform);

            _numObjectsMutated++;
            return working;
        }
    }

    /// <summary>
    /// A target specific mutator that ensures the target points are only a certain distance
    /// away from the instrument.
    /// </summary>
    internal class TargetRangeClampMutator : MutatorBase<ITarget>
    {
        private Dictionary<Type, Action<IFeature, PropertyInfo, double>> _clamps;

        public double Range { get; set; }

        public TargetRangeClampMutator(double range, bool preserveSource = false) : base(preserveSource)
        {
            // This assigns the property to itself; the base constructor has already set it.
            PreserveSource = PreserveSource;
            Range = range;
            _clamps = new Dictionary<Type, Action<IFeature, PropertyInfo, double>>
            {
                {typeof(Point3D), ClampPoint3DProperty},
                {typeof(ScanPath), ClampScanPathProperty}
            };
        }

        /// <summary>
        /// Human readable message that gives information on what the mutator did.
        /// (i.e. I removed two targets)
        /// </summary>
        public override string OutputMessage
        {
            get
            {
                return String.Format("Clamped the range to {0:F6}m on {1} target(s)",Range,this._numObjectsMutated);
            }
        }

        /// <summary>
        /// Determines if the mutator can successfully mutate the given object.
        /// </summary>
        /// <param name="t">The object.</param>
        /// <returns><c>true</c> if the object can be mutated, <c>false</c> otherwise.</returns>
        public override bool CanMutate(ITarget t)
        {
            return (t != null);
        }

        /// <summary>
        /// Mutates the specified target by clamping the range of its points.
        /// </summary>
        /// <param name="t">The target.</param>
        /// <returns>The mutated target.</returns>
        public override ITarget Mutate(ITarget t)
        {
            if (!CanMutate(t))
            {
                return null;
            }

            ITarget working = t;
            if(PreserveSource)
            {
                working = t.Clone() as ITarget;
            }

            // Every Point3D or ScanPath property is clamped, with no LinearValue marker needed,
            // unlike scaling.
            foreach (PropertyInfo pi in t.Feature.GetType().GetProperties()) //all feature properties
            {
                //we know how to clamp objects of this type, clamp it by applying the callback.
                if(_clamps.ContainsKey(pi.PropertyType))
                {
                    _clamps[pi.PropertyType](working.Feature,pi,Range);
                }
            }
            _numObjectsMutated++;
            return working;
        }

        private void ClampPoint3DProperty(IFeature f, PropertyInfo pi, double range)
        {
            Point3D t = (Point3D)pi.GetGetMethod().Invoke(f, null);
            AzElRange aer = t.ToAzElRange();
            // Azimuth and elevation are kept and only the distance is replaced, so the point moves
            // along its line of sight; the range is set to Range even when the point was nearer.
            aer = new AzElRange(aer.Az, aer.El, range);
            Point3D clmp = new Point3D(aer);
            // A read-only Point3D property on the feature makes the setter call fail.
            pi.GetSetMethod().Invoke(f, new object[] { clmp });
        }

        private void ClampScanPathProperty(IFeature f, PropertyInfo pi, double range)
        {
            ScanPath t = (ScanPath)pi.GetGetMethod().Invoke(f, null);
            List<IEnumerable<AzElRange>> clampedSegs = new List<IEnumerable<AzElRange>>();
            for(int i = 0; i  < t.SegmentCount; i++)
            {
                IEnumerable<AzElRange> seg = t.SegmentPointsAER(i);
                // Select is lazy, but it is read only after Clear; if SegmentPointsAER returns a
                // live view of the path, the cleared path is what gets read.
                clampedSegs.Add(seg.Select(aer => new AzElRange(aer.Az, aer.El, range)));
            }
            // Segments are rebuilt in the same order, so the segment count and point order are
            // kept.
            t.Clear();
            foreach(IEnumerable<AzElRange> seg in clampedSegs)
            {
                t.AddSegment(seg);
            }
        }
    }


    /// <summary>
    /// A mutator class that that converts multiple PFMeasTargets (SinglePoint has been deprecated) into a single
    /// PFMeasTarget point (PFMeas is a uniform single scan).
    /// </summary>
    internal class TargetToScanPathTargetAggregator : MutatorBase<ITarget>
    {
        private TargetToScanPathTargetMutator _mutatorToScanPath;

        /// <summary>
        /// Gets the aggregated target.
        /// </summary>
        /// <value>The aggregated target.</value>
        public ScanPathTarget AggregatedScanPath { get; private set; }

        public TargetToScanPathTargetAggregator(bool preserveSource) : base(preserveSource)
        {
            // Reads PreserveSource after the base constructor has set it; GUIDs of converted
            // targets are never kept.
            _mutatorToScanPath = new TargetToScanPathTargetMutator(PreserveSource,false);
            // Creates the first empty aggregate so Mutate can append before any explicit Reset.
            Reset();
        }

        /// <summary>
        /// Resets the aggregated target and other internal stats.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            AggregatedScanPath = new ScanPathTarget();
            AggregatedScanPath.Feature.Name = "Aggregated Scan";
            // Custom spacing lets each appended target bring its own per-segment spacing list.
            AggregatedScanPath.PointSpacingType = PointSpacing.PointSpacingDefintion.Custom;
        }

        /// <summary>
        /// Human readable message that gives information on what the mutator did.
        /// (i.e. I removed two targets)
        /// </summary>
        public override string OutputMessage
        {
            get
            {
                return String.Format("Combined {0} target(s) into a single ScanPath target",_numObjectsMutated);
            }
        }

        /// <summary>
        /// Determines if the mutator can successfully mutate the given object.
        /// </summary>
        /// <param name="t">The target.</param>
        /// <returns></returns>
        public override bool CanMutate(ITarget t)
        {
            if(t == null) //return true for combining, but you can't really combine a null target
            {
                // Nulls report true, but Mutate skips them since the converter would give null
                // back.
                return true;
            }
            return _mutatorToScanPath.CanMutate(t);
        }

        /// <summary>
        /// Mutates multiple targets into a single scan path target.
        /// </summary>
        /// <param name="t">The target.</param>
        /// <returns></returns>
        public override ITarget Mutate(ITarget t)
        {
            ScanPathTarget scanTarget = null;
            if(t != null && CanMutate(t))
            {
                ScanPathTarget working = AggregatedScanPath;
                // Throws an invalid cast if the converter returns something other than a
                // ScanPathTarget.
                scanTarget = (ScanPathTarget)_mutatorToScanPath.Mutate(t);

                //convert to custom to ensure aggregated point spacing is correct.
                scanTarget.UpgradePointSpacingToCustom();

                //aggregate path and point spacing.
                working.Feature.Path.Append(scanTarget.Feature.Path);
                // Spacing lists are appended in the same order as the path segments, so the two
                // stay aligned.
                working.CustomPointSpacing.AddRange(scanTarget.CustomPointSpacing); //Add works since the return type is a scanpath
                _numObjectsMutated++;
            }
            // Returns the converted piece, not the aggregate; the aggregate is read from
            // AggregatedScanPath.
            return scanTarget;
        }

        /// <summary>
        /// Mutates multiple targets into a single scan path target.
        /// </summary>
        /// <param name="targets">The targets.</param>
        /// <returns></returns>
        public override IEnumerable<ITarget> Mutate(IEnumerable<ITarget> targets)
        {
            // Each batch starts a new aggregate, so the output holds only this batch's targets;
            // unsupported ones are silently dropped.
            Reset();
            foreach(ITarget target in targets)
            {
                Mutate(target);
            }
            // Always exactly one target, even when no input could be combined, in which case it is
            // empty.
            return new ScanPathTarget[] { AggregatedScanPath};
        }
    }

    /// <summary>
    /// A target mutator class that converts targets into uniform or fixed spaced point, segment, or scan targets.
    /// </summary>
    internal class TargetToScanPathTargetMutator: MutatorBase<ITarget>
    {
        private Dictionary<Type, Func<ITarget,ITarget>> _mutators;

        /// <summary>
        /// Gets or sets a value indicating whether to [preserve the target guids].
        /// </summary>
        public bool PreserveTargetGuid { get; set; }

        public TargetToScanPathTargetMutator(bool preserveSource=false, bool preserveTargetGuid = false) :base(preserveSource)
        {
            PreserveTargetGuid = preserveTargetGuid;
            _mutators = new Dictionary<Type, Func<ITarget,ITarget>>
            {
                { typeof(HoleTarget), MutateHoleToScanPath },
                { typeof(PVITarget), MutatePVIToScanPath },
                { typeof(ScanPathTarget), MutateScanPathToScanPath },
                { typeof(RectangularAreaScanTarget), MutateRectangularAreaScanToScanPath }
            };
        }

        /// <summary>
        /// Human readable message that gives information on what the mutator did.
        /// (i.e. I removed two targets)
        /// </summary>
        public override string OutputMessage
        {
            get
            {
                return String.Format("Converted {0} target(s) into ScanPath target(s)",_numObjectsMutated);
            }
        }

        /// <summary>
        /// Determines if the mutator can successfully mutate the given object.
        /// </summary>
        /// <param name="t">The object.</param>
        /// <returns><c>true</c> if the object can be mutated, <c>false</c> otherwise.</returns>
        public override bool CanMutate(ITarget t)
        {
            // The type must match exactly; subclasses of the listed target types are refused.
            return t != null ? _mutators.ContainsKey(t.GetType()) : false; //can't mutate something we don't know how to.
        }

        /// <summary>
        /// Converts a supported target to a ScanPath target.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public override ITarget Mutate(ITarget t)
        {
            if(!CanMutate(t))
            {
                return null;
            }
            // Counted before conversion, so a conversion that throws is still counted.
            _numObjectsMutated++;
            return _mutators[t.GetType()](t);
        }

        private ITarget MutateHoleToScanPath(ITarget t)
        {
            HoleTarget holeTarget = (HoleTarget)t;
            // Without PreserveTargetGuid the new target keeps whatever Guid the ScanPathTarget
            // constructor gives it.
            ScanPathTarget pfMeasTarget = new ScanPathTarget(new ScanPathFeature(holeTarget.Feature.Name + " Scan"));
            if(PreserveTargetGuid)
            {
                pfMeasTarget.Guid = t.Guid;
            }
            pfMeasTarget.Stacking = holeTarget.Stacking;
            pfMeasTarget.QualityThreshold = holeTarget.ScanQualityThreshold;
            
            //Now convert it to Path, point scan so the engine can deal with it
            pfMeasTarget.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform; //This will resize the segment count, etc.
            var tup = holeTarget.CreateScanPath(); //point targets always have 1 segment.
            pfMeasTarget.Feature.Path = tup.Item1;
            pfMeasTarget.PointSpacing = tup.Item2;
            return pfMeasTarget;
        }

        private ITarget MutatePVIToScanPath(ITarget t)
        {
            PVITarget pviTarget = (PVITarget)t;
            ScanPathTarget pfMeasTarget = new ScanPathTarget(new ScanPathFeature(pviTarget.Feature.Name + " Scan"));
            if (PreserveTargetGuid)
            {
                pfMeasTarget.Guid = t.Guid;
            }
            pfMeasTarget.Stacking = pviTarget.Stacking;
            pfMeasTarget.QualityThreshold = pviTarget.QualityThreshold;

            //convert to path scan
            pfMeasTarget.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform;
            var tup = pviTarget.CreateScanPath(); 
            pfMeasTarget.Feature.Path = tup.Item1;
            pfMeasTarget.PointSpacing = tup.Item2;
            return pfMeasTarget;
        }

        private ITarget MutateScanPathToScanPath(ITarget t)
        {
            if (PreserveSource)
            {
                // Only ScanPathTarget conversion respects PreserveSource; the other conversions
                // always build new targets.
                return t.Clone() as ScanPathTarget;
            }
            return t;
        }

        private ITarget MutateRectangularAreaScanToScanPath(ITarget t)
        {
            RectangularAreaScanTarget areaTarget = (RectangularAreaScanTarget)t;
            ScanPathTarget pfMeasTarget = new ScanPathTarget(new ScanPathFeature(areaTarget.Feature.Name));
            if (PreserveTargetGuid)
            {
                pfMeasTarget.Guid = t.Guid;
            }
            pfMeasTarget.Stacking = areaTarget.Stacking;
            pfMeasTarget.QualityThreshold = areaTarget.ScanQualityThreshold;

            //Now convert it to Path, point scan so the engine can deal with it
            pfMeasTarget.PointSpacingType = PointSpacing.PointSpacingDefintion.Uniform; //This will resize the segment count, etc.
            var tup = areaTarget.CreateScanPath();
            pfMeasTarget.Feature.Path = tup.Item1;
            pfMeasTarget.PointSpacing = tup.Item2;
            // Only area scans carry a return type across to the scan path.
            pfMeasTarget.ScanPathReturnType = areaTarget.ScanPathReturnType;
            return pfMeasTarget;
        }
    }
}
