namespace AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection
{
    using System.Threading;

    /// <summary>
    /// Creation of the ACR channel and its status handles, and disconnection.
    /// </summary>
    partial class AriesController
    {
        public AriesController()
        {
            moveMutex = new Mutex();
            masterMutex = new Mutex();
            axisMutex = new Mutex();
            masterWH = new EventWaitHandle(false, EventResetMode.ManualReset);
            axisWH = new EventWaitHandle(false, EventResetMode.ManualReset);
            channel = new ComACRServerLib.Channel();
            channel.StatusWaiting += channel_StatusWaiting;
            // A full-length move at the default speed, until connect sets it from the velocity.
            maxMoveTime = (int)System.Math.Ceiling(DEFAULT_RAIL_LENGTH / channel.fMoveVEL) * 1000;
        }

        /// <summary>
        /// Disables the drive and drops the link; the status groups go with it.
        /// </summary>
        public void disconnect()
        {
            if (channel.TestConnect())
            {
                driveEnable(false);
                channel.Disconnect();
            }

            master = MASTER_0;
            axis = AXIS_0;
        }
    }
}
