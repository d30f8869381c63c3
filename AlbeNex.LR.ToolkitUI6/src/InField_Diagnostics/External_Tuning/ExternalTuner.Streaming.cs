namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    using System;

    internal partial class ExternalTuner
    {
        /// <summary>
        /// While the motion worker streams, the command menu shows Stream as the running command.
        /// </summary>
        private void OnStreamingModeStarted(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnStreamingModeStarted), sender, e);
                return;
            }

            mcPointToPointToolStripMenuItem.Checked = false;
            mcStepToolStripMenuItem.Checked = false;
            mcSpiralToolStripMenuItem.Checked = false;
            mcStreamToolStripMenuItem.Checked = true;
        }
    }
}
