using System;
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.API;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// A mutator that reorders the targets based on the travelling salesmen approximation algorithm.  This is used to reduce
	/// the overall time the measuring instrument spends travelling between targets.
	/// </summary>
	internal class OptimizeTargetOrderMutator : TargetMutatorBase
    {
        /// <summary>
        /// Gets or sets the optimal stating location (typically real time position or previous targets end location).
        /// </summary>
        /// <value>The starting location.</value>
        public Point3D StartingLocation { get; set; }

        /// <summary>
        /// Gets or sets the optimization time allowed.
        /// After a certain point increasing the time allowed will have negligible returns.
        /// </summary>
        /// <value>The maximum time.</value>
        public TimeSpan? MaxTime { get; set; }

        /// <summary>
        /// Gets the original travel cost.
        /// </summary>
        /// <value>The original cost.</value>
        public double OriginalCost { get; private set; }

        /// <summary>
        /// Gets the post optimized travel cost.
        /// </summary>
        /// <value>The optimized cost.</value>
        public double OptimizedCost { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptimizeTargetOrderMutator"/> class.
        /// </summary>
        /// <param name="startingLocation">The initial location of the metrology instrument (e.g. where the laser is pointing).</param>
        /// <param name="preserveSource">if set to <c>true</c> the targets aren't mutated, the optimization is done on a copy of the targets, and the copy is provided in the output.</param>
        /// <param name="maxTime"> The time to allow the optimization calculation to run (adding more time as a marginal return on efficieny savings).</param>
        public OptimizeTargetOrderMutator(Point3D startingLocation = new Point3D(), bool preserveSource = false, TimeSpan? maxTime = null) : base(preserveSource)
        {
            // A default Point3D is passed when no start is given; Mutate uses it only if IsValid()
            // holds.
            StartingLocation = startingLocation;
            // Null leaves the optimizer without a time limit.
            MaxTime = maxTime;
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
        /// Mutates a single target (nothing really happens because it's just a single target).
        /// </summary>
        /// <param name="t">The target.</param>
        /// <returns>The target.</returns>
        public override ITarget Mutate(ITarget t)
        {
            if(!CanMutate(t))
            {
                // Null targets yield null rather than throwing, matching the other mutators.
                return null;
            }

            ITarget working = t;
            if(PreserveSource)
            {
                // A single target has nothing to reorder, so the only work is the optional copy.
                working = t.Clone() as ITarget;
            }
            return working;
        }

        /// <summary>
        /// Optimizes the target order using an heuristic-based Travelling Salesmen Approximation.
        /// </summary>
        /// <param name="targets">The targets (time taking, in order of execution).</param>
        /// <returns>The mutated list of targets.</returns>
        public override IEnumerable<ITarget> Mutate(IEnumerable<ITarget> targets)
        {
            List<AsiPoint3D> nodes = new List<AsiPoint3D>();
            List<ITarget> optimizorTargets = new List<ITarget>();
            List<ITarget> uncopyable = new List<ITarget>();

            // Costs and message are reset first so values from an earlier run never survive a run
            // with no optimizable targets.
            OriginalCost = 0;
            OptimizedCost = 0;
            OutputMessage = "";

            foreach (var t in targets)
            {
                /* These we know how to optimize */
                if (t.Feature is ISinglePointFeature)
                {
                    nodes.Add((t.Feature as ISinglePointFeature).Location.ToInternalPoint());
                    optimizorTargets.Add(t);
                }
                else if (t.Feature is ScanPathFeature)
                {
                    ScanPathFeature scanFeature = t.Feature as ScanPathFeature;
                    // A scan path with no segments or an empty first segment has no start point to
                    // route to, so it is kept aside.
                    if (scanFeature.Path.SegmentCount > 0 && scanFeature.Path.SegmentPointCount(0) > 0)
                    {
                        nodes.Add(scanFeature.Path.GetPoint3DAt(0).ToInternalPoint());
                        optimizorTargets.Add(t);
                    }
                    else //unoptmizeable targets
                    {
                        // Kept targets are appended after the optimized ones in their original
                        // relative order.
                        uncopyable.Add(t);
                    }
                }
                else if (t.Feature is RectangularAreaFeature)
                {
                    nodes.Add((t.Feature as RectangularAreaFeature).Location.ToInternalPoint());
                    optimizorTargets.Add(t);
                }
                else if (t.Feature is EdgeFeature)
                {
                    nodes.Add((t.Feature as EdgeFeature).SurfacePoint.ToInternalPoint());
                    optimizorTargets.Add(t);
                }
                else //unoptmizeable targets
                {
                    uncopyable.Add(t);
                }
            }

            List<ITarget> finalTargets = new List<ITarget>();
            if (optimizorTargets.Count > 0)
            {
                //optimize
                var optimizer = new PointListOptimizer(MaxTime);
                // Without a valid start location the first target's point is used, so the first
                // leg of the route costs zero.
                AsiPoint3D startingLocation = StartingLocation.IsValid() ? StartingLocation.ToInternalPoint() : nodes[0];
				// nodes and optimizorTargets are filled in step, so index k of the returned order
				// refers to both lists.
				int[] optimalOrder = optimizer.Optimize(nodes,startingLocation,out double originalCost, out double optimizedCost);
                OriginalCost = originalCost; OptimizedCost = optimizedCost;

                // If OriginalCost is zero the percentage is NaN or infinite; the message is still
                // built.
                OutputMessage = String.Format("Travel time reduced from {0:F3} seconds to {1:F3} seconds (a {2:F2}% reduction).", OriginalCost, OptimizedCost, 100.0 * ((OriginalCost - OptimizedCost) / OriginalCost));

                foreach (var index in optimalOrder)
                {
                    finalTargets.Add(optimizorTargets[index]);
                }
            }

            //everything else
            foreach (var t in uncopyable)
            {
                finalTargets.Add(t);
            }

            //full arrange, return new copies, otherwise just return same objects in new sorted order
            if(PreserveSource)
            {
                // Clones are made lazily, so each enumeration of the result yields fresh copies.
                return finalTargets.Select(x => (ITarget)x.Clone());
            }
            return finalTargets;
        }
	}
}
