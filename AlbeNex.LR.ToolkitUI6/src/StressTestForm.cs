/*
 * Shows a dialog that creates and starts a StressTest when it loads and mirrors its counters,
 * current step and time since the last update. StressTest events arrive from its worker thread and
 * are marshalled onto the UI thread with BeginInvoke. Close stays disabled until the test reports
 * Stopped or Stop returns, and a one-second timer refreshes the elapsed times.
 */
using System;
using System.Windows.Forms;

using AlbeNex.LR.Core;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6
{
    partial class StressTestForm : Form
    {
        private StressTest _stress;
        private IClrUI _ui;
        private string _TargetType;
        private DateTime _timeStarted = DateTime.Now;
        private DateTime _timeLastResponse = DateTime.Now;

        public StressTestForm(IClrUI ui, string targetType)
        {
            _ui = ui;
            _TargetType = targetType;

            InitializeComponent();

            lblStartTime.Text = _timeStarted.ToString();
        }

        private void StressTestForm_Load(object sender, EventArgs e)
        {
            _stress = new StressTest(_ui, _TargetType);
            _stress.StartLinearize += _stress_StartLinearize;
            _stress.UpdateStats += _stress_UpdateStats;
            _stress.Run();
            btnClose.Enabled = false;
            timer1.Enabled = true;
        }

        /// <summary>
        /// BeginInvoke queues the update without making the worker wait for the UI thread, which
        /// may be blocked inside Stop.
        /// </summary>
        void _stress_UpdateStats(object sender, StressTestStatEventArgs e)
        {
            if(InvokeRequired)
            {
                BeginInvoke(
                    new EventHandler<StressTestStatEventArgs>(_stress_UpdateStats), 
                    new object[] { sender, e } );
                return;
            }

            lblMovements.Text = e.Stats.Movements.ToString();
            lblMeasurements.Text = e.Stats.Measurements.ToString();
            lblSelfTests.Text = e.Stats.SelfTests.ToString();
            lblLinearizations.Text = e.Stats.Linearizations.ToString();
            lblCurrentStep.Text = e.Stats.CurrentState.ToString();

            if(e.Stats.CurrentState == StressTest.State.Stopped)
            {
                btnClose.Enabled = true;
            }

            // Any stats update counts as a response and resets the seconds-ago count shown by
            // timer1_Tick.
            _timeLastResponse = DateTime.Now;
            lblTimeLastResponse.Text = String.Format("{0} (0 secs ago)", _timeLastResponse.ToString());
        }

        /// <summary>
        /// StressTest builds these args from the event its worker waits on, so setting EventDone
        /// after the modal form closes is what lets the cycle go on.
        /// </summary>
        void _stress_StartLinearize(object sender, StartLinearizeEventArgs e)
        {
            if(InvokeRequired)
            {
                BeginInvoke(new EventHandler<StartLinearizeEventArgs>(_stress_StartLinearize), new object[] { sender, e});
                return;
            }

            _ui.ShowLinearizationFormModal(true);

            e.EventDone.Set();
            lblTimeLastResponse.Text = String.Format("{0} (0 secs ago)", DateTime.Now.ToString());

        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            btnStop.Enabled = false;
            lblCurrentStep.Text = "Stopping...";
            // Blocks this UI thread until the worker's return move is answered.
            _stress.Stop();

            timer1.Enabled = false;
            lblCurrentStep.Text = "Stopped";
            btnClose.Enabled = true;
        }

        /// <summary>
        /// Example: 90061 seconds since start shows 1d 1h 1m 1s.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            TimeSpan howLong = DateTime.Now - _timeStarted;
            lblDuration.Text = string.Format("{0}d {1}h {2}m {3}s", howLong.Days, howLong.Hours, howLong.Minutes, howLong.Seconds);
            TimeSpan lastResponse = DateTime.Now - _timeLastResponse;
            lblTimeLastResponse.Text = String.Format("{0} ({1} secs ago)", _timeLastResponse.ToString(), (int)lastResponse.TotalSeconds);
        }
    }
}
