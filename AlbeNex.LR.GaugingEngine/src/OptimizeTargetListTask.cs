/*
 * Reorders a pose's target results in one or two passes chosen by flags. The alignment pass starts
 * from the controller's current beam position, or from the origin if that cannot be read. It maps
 * the alignment targets through the inverse nominal alignment before ordering them. The
 * measurement pass starts from the last alignment result that has a success value and uses the
 * inverse measured transform instead. Each pass writes its reordered results back to the
 * PoseResult's optimized lists.
 */
using System;
using AlbeNex.LR.Common;
using AlbeNex.LR.API;
using AlbeNex.LR.GaugingEngine.GeomTools;
using System.Linq;

namespace AlbeNex.LR.GaugingEngine
{
    class OptimizeTargetListTask : Task
    {
        /// <summary>
        /// Both flags may be set together (value 3). The alignment pass then runs first, so its
        /// optimized list sets the measurement pass's starting point.
        /// </summary>
        [Flags]
        public enum OptimizationTasks
        {
            AlignmentTargets = 0x1, //!< AlignmentTargets
            MeasurementTargets = 0x2, //!< MeasurementTargets
        }

        /// <summary>
        /// poseResult must not be null, because its MeasurementPlanResult is read before the body
        /// runs.
        /// </summary>
        public OptimizeTargetListTask(PoseResult poseResult, OptimizationTasks toDo, LRController controller)
            : base(poseResult.MeasurementPlanResult, poseResult, "Optimize target list")
        {
            PoseResult = poseResult;
            Tasks = toDo;
            Controller = controller;
        }
        public LRController Controller { get; private set; }
        public OptimizationTasks Tasks { get; private set; }
        public Point3D StartingPoint { get; private set; }

        protected override void PerformExecute()
        {
            ResultLog("Optimizing target list...", ResultLogSeverity.Info);
            if ((Tasks & OptimizationTasks.AlignmentTargets) == OptimizationTasks.AlignmentTargets) //Change targets places
            {
                Point3D pos = Point3D.Origin;
                try
                {
                    pos = Controller.Synchronous.GetPosition().ToPoint3D();
                }
                catch (Exception ex)
                {
                    ResultLog("Optimizing from Origin staring point - could not retrieve current beam position", ResultLogSeverity.Warn);
                    ex.Dismiss("Dismissing Exception");
                }

                var AlignTargetsResults = PoseResult.AlignmentTargetResults;
                // Results whose Target has no Ref are left out, so they do not appear in the
                // optimized list.
                var AlignTargets = AlignTargetsResults.Where(tr => tr.Target.HasRef).Select(tr => tr.Target.Ref).ToList();

                var points = AlignTargets
                    .Transform(PoseResult.Pose.Ref.NominalAlignment.Inverse(), saveTransform: true)
                    .Transform(pos, saveTransform: false)
                    .OptimizeOrder();

                // Each reordered point is matched back to its result by Guid. First throws if a
                // point's Guid matches none.
                var results = points.Select(t => AlignTargetsResults.First(tr => tr.Target.HasRef && tr.Target.Ref.Guid == t.Guid));

                PoseResult.AlignmentTargetResultsOptimized = results.ToList();

            }

            if ((Tasks & OptimizationTasks.MeasurementTargets) == OptimizationTasks.MeasurementTargets) //Change targets places
            {
                if (PoseResult.MeasuredAlignment.Success != false) //Success is true or null
                {
                    Point3D startingPoint = Point3D.Origin;

                    //Get last target
                    ILocationResult lastLr = PoseResult.AlignmentTargetResultsOptimized.Where(tr => tr.Success.HasValue).LastOrDefault() as ILocationResult;
                    // If no alignment result has a success value, the start stays at the origin.
                    // When the alignment pass has not run, AlignmentTargetResultsOptimized falls
                    // back to the unoptimized list.
                    if (lastLr != null)
                    {
                        startingPoint = PoseResult.MeasuredAlignment.MeasuredTransform.Inverse() * lastLr.Location;
                    }

                    var measTargetsResults = PoseResult.MeasurementTargetResults;
                    var measTargets = measTargetsResults.Where(tr => tr.Target.HasRef).Select(tr => tr.Target.Ref).ToList();


                    var points = measTargets
                    .Transform(PoseResult.MeasuredAlignment.MeasuredTransform.Inverse(), saveTransform: true)
                    .Transform(startingPoint, saveTransform: false)
                    .OptimizeOrder();

                    var results = points.Select(t => measTargetsResults.First(tr => tr.Target.HasRef && tr.Target.Ref.Guid == t.Guid));

                    PoseResult.MeasurementTargetResultsOptimized = results.ToList();
                }
                else //Success is false
                {
                    ResultLog("Cannot optimize - No Measured Transform", ResultLogSeverity.Warn);
                }
            }
        }
    }
}
