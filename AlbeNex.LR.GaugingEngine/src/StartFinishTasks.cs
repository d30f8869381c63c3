/*
 * Tasks that bracket a job and each of its poses in the engine's queue. StartJobTask does no work
 * of its own, and FinishJobTask sends the JobFinished notification that ends a normal run.
 * FinishPoseTask settles a pose's overall success from its measurement target results.
 */
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.API;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Common;
using AlbeNex.LR.LibFel;

namespace AlbeNex.LR.GaugingEngine
{
    internal class StartJobTask : Task
    {
        public StartJobTask(MeasurementPlanResult r) : base(r, null, "Start Job", null)
        {
        }

        protected override void PerformExecute()
        {
        }
    }

    internal class FinishJobTask : Task
    {
        public FinishJobTask(MeasurementPlanResult r) : base(r, null, "Finish Job", null)
        {
        }
        protected override void PerformExecute()
        {
            NotifyTaskProgress(new GENotificationEventArgs(GENotificationEventArgs.NotificationReason.JobFinished));
        }
    }
    internal class FinishPoseTask : Task
    {
        public FinishPoseTask(PoseResult poseResult) : base((MeasurementPlanResult)poseResult.MeasurementPlanResult, poseResult, "Finish Pose", null)
        { }

        protected override void PerformExecute()
        {
            // Collects the names of targets whose Success is anything other than true.
            string[] unsuccessfulTargetNames = PoseResult.MeasurementTargetResults.
                Where(tt => tt.Success != true).
                Select(tt => tt.Target.Ref.Name).
                ToArray();

            // One failure names the target. More failures give a count; for example, three set "3
            // targets were not measured successfully". With no failures, the pose is marked
            // successful.
            if (unsuccessfulTargetNames.Length == 1)
            {
                PoseResult.SetError(string.Format("Target '{0}' was not measured successfully", unsuccessfulTargetNames[0]));
            }
            else if (unsuccessfulTargetNames.Length > 1)
            {
                PoseResult.SetError(string.Format("{0} targets were not measured successfully", unsuccessfulTargetNames.Length));
            }
            else
            {
                PoseResult.SetSuccess();
            }
        }
    }
}
