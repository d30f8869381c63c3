/*
 * Moves the robot mount between poses as one task of a job: EnqueueJobTasks adds one with a pose
 * ahead of each pose's tasks, and a last one with no pose and finalPose true. PerformExecute logs
 * to the pose result when there is one and to the engine log otherwise, then toggles motion only
 * if the robot is connected.
 */
using System;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.GaugingEngine
{
    internal class ChangePoseTask : Task
    {
        public ChangePoseTask(PoseResult poseResult, IRobot mount, bool finalPose) : base(null, poseResult, "Change LR Location", null)
        {
            Robot = mount;
            FinalPose = finalPose;
        }

        public IRobot Robot { get; private set; }

        public bool FinalPose { get; private set; }

        protected override void PerformExecute()
        {
            if (Robot != null)
            {
                if (PoseResult != null)
                {
                    ResultLog("Moving LR into position", ResultLogSeverity.Info);
                }
                else
                {
                    GaugingLogger.Log("ChangePoseTask.Execute(Mount Type={0}, Final Pose={1})", new object[] { Robot.Name, FinalPose });
                }

                if (Robot != null && Robot.Connected)
                {
                    // A non-final pose toggles once. With FinalPose the loop keeps toggling until
                    // AtHome reports true, and only then does the task return.
                    Robot.ToogleMove();
                    // on the final pose keep moving until the mount is back home
                    while (FinalPose && !Robot.AtHome)
                    {
                        Robot.ToogleMove();
                    }
                }
            }
            else
            {
                // Without a robot no motion happens. A pose result gets an info line saying it is
                // in position, and the final call, which has no pose, only writes to the engine
                // log.
                if (PoseResult != null)
                {
                    PoseResult.AppendLog("LR is in position to measure pose.", ResultLogSeverity.Info);
                    return;
                }
                GaugingLogger.Log("Skipping ChangePoseTask.Execute() because no Robot is specified");
            }
        }
    }
}
