/*
 * Measures a pose's alignment targets through the shared MeasureTargetsTask flow. It passes
 * AlignmentTargetResults to the base but returns the optimized list from Targets. Before
 * measuring, it maps each target through the inverse of Pose.NominalAlignment.
 */
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.GaugingEngine.GeomTools;
using AlbeNex.LR.API;

namespace AlbeNex.LR.GaugingEngine
{
    class MeasureAlignmentTargetsTask : MeasureTargetsTask
    {
        public MeasureAlignmentTargetsTask(PoseResult poseResult, LRController controller) : base(poseResult.AlignmentTargetResults, poseResult, controller, "Alignment", "Measure alignment targets")
        {
        }

        protected override IEnumerable<ITarget> PreProcessTargetList(IEnumerable<TargetResult> targets)
        {
            return targets.Select(tr => tr.Target.Ref).Transform(Pose.NominalAlignment.Inverse(), true);
        }

        public override IEnumerable<TargetResult> Targets
        {
            get
            {
                return PoseResult.AlignmentTargetResultsOptimized;
            }
        }
    }
}
