using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.API;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Represents a single use GE instance.  Instances are created and contexts are submitted for each job.
    /// </summary>
    internal class GaugingEngineContext
    {
        public GaugingEngineContext()
        {
            Tasks = new Queue<Task>();
        }

        public LRController Controller { get; set; }
        public IRobot Mount { get; set; }
        /// <summary>
        /// The context stays free of the worker. Without a function set, CancellationPending is
        /// always false.
        /// </summary>
        public void SetCancellationPendingFunc(Func<bool> func)
        {
            CancellationPendingFunc = func;
        }
        private Func<bool> CancellationPendingFunc {get; set;}
        public bool CancellationPending { get { return CancellationPendingFunc != null && CancellationPendingFunc(); } }

        /// <summary>
        /// Each GE context maintains its own isolated task processing queue.  This is necessary to prevent
        /// future jobs from interfering with the progıress of preceding jobs e.g. fast job interfering 
        /// with Job A, at its conclusion, releasing a Job B tasking queue. We want to avoid this
        /// possibility.
        /// </summary>
        public Queue<Task> Tasks { get; private set; }

        /// <summary>
        /// Queues the fixed task sequence for every pose. Alignment runs before measurement because
        /// the measurement targets need the measured transform.
        /// </summary>
        public void EnqueueJobTasks(IEnumerable<PoseResult> poses)
        {
            // An empty pose list queues nothing, not even the start and finish tasks.
            if (poses.Count() == 0)
            {
                return;
            }

            // Every pose is assumed to share the plan of the first pose.
            RefOrId<MeasurementPlanResult> measPlan = poses.First().MeasurementPlanResult;

            Tasks.Enqueue(new StartJobTask((MeasurementPlanResult)measPlan));
            foreach (var pose in poses)
            {
                if (Mount != null)
                {
                    Tasks.Enqueue(new ChangePoseTask(pose, Mount, false));
                }
                Tasks.Enqueue(new OptimizeTargetListTask(pose, OptimizeTargetListTask.OptimizationTasks.AlignmentTargets, Controller));
                Tasks.Enqueue(new MeasureAlignmentTargetsTask(pose, Controller));
                Tasks.Enqueue(new CalculateTransformTask(pose));
                Tasks.Enqueue(new OptimizeTargetListTask(pose, OptimizeTargetListTask.OptimizationTasks.MeasurementTargets, Controller));
                Tasks.Enqueue(new MeasureMeasurementTargetsTask(pose, Controller));
                Tasks.Enqueue(new FinishPoseTask(pose));
            }
            // A single move home after all the poses, only when a mount is configured.
            if (Mount != null)
            {
                Tasks.Enqueue(new ChangePoseTask(null, Mount, true));
            }
            Tasks.Enqueue(new FinishJobTask((MeasurementPlanResult)measPlan));
        }

        /// <summary>
        /// Valid only before the worker starts dequeuing, since it counts only the tasks still
        /// queued.
        /// </summary>
        public int NumMilestones()
        {
            return Tasks.Sum(t => t.NumMilestones);
        }
    }
}
