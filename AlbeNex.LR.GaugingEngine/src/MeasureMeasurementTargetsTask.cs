/*
 * Measures a pose's measurement targets with the base MeasureTargetsTask flow, using the alignment
 * measured earlier in the same pose. Targets are mapped through the inverse of the measured
 * transform before measuring, and each result is mapped back afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.API;
using AlbeNex.LR.GaugingEngine.GeomTools;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    class MeasureMeasurementTargetsTask : MeasureTargetsTask
    {
        public MeasureMeasurementTargetsTask(PoseResult poseResult, LRController controller) : base(poseResult.MeasurementTargetResultsOptimized, poseResult, controller, "Measurement", "Measure Targets")
        {
        }

        protected override IEnumerable<ITarget> PreProcessTargetList(IEnumerable<TargetResult> targets)
        {
            // When the measured alignment failed, every target gets an error and an empty list is
            // returned, so nothing is measured for this pose.
            if (PoseResult.MeasuredAlignment.Success == false)
            {
                // If the measured transform for this pose failed then all measurement targets should fail
                SetTargetResultErrors(targets, "Measured alignment for this pose is not valid. Measurement cannot proceed on this target", false);
                return new List<ITarget>();
            }
            return targets.Select(tr => tr.Target.Ref).Transform(PoseResult.MeasuredAlignment.MeasuredTransform.Inverse(), true);
        }

        protected override void PostProcessTargetResult(TargetResult tr)
        {
            // The result goes back through the forward measured transform before Freeze. It is
            // then sent as a TaskProgress notification with the result as the affected object.
            tr.Transform(PoseResult.MeasuredAlignment.MeasuredTransform, false);
            tr.Freeze();
            NotifyTaskProgress(new GENotificationEventArgs(tr));
        }

        public override IEnumerable<TargetResult> Targets
        {
            get
            {
                return PoseResult.MeasurementTargetResultsOptimized;
            }
        }
    }
}
