/*
 * Runs the Qnx6 host configuration on a separate thread and shows its progress. Load starts the
 * worker with the Args set beforehand. Each worker event is passed to the UI thread through
 * BeginInvoke before it touches any control. Progress updates the bar and labels, an error shows a
 * message and closes the form, and completion closes it with Yes only after a reboot. Questions
 * from the worker are answered with message boxes.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.ToolkitUI6
{
    /// <summary>
    /// Progress Form that contains UI for Configuring the Host CPU with Qnx6 OS using a worker class to 
    /// complete the installation and reporting progress back to this form.
    /// </summary>
    internal partial class HostConfigurationQnx6ProgressForm : CLRFormBase
    {
        private HostConfigurationQnx6Args _args;
        private HostConfigurationQnx6Worker _worker = new HostConfigurationQnx6Worker();

        /// <summary>
        /// Setting this value will affect the program flow beginning in form load
        /// </summary>
        public HostConfigurationQnx6Args Args { set { this._args = value;}}

        internal HostConfigurationQnx6ProgressForm()
        {
            InitializeComponent();
            // No stays the result unless OnComplete reports a reboot, so an error or a closed
            // window both read as No.
            this.DialogResult = DialogResult.No;
        }

        private void HostConfigurationProgressForm_Load(object sender, EventArgs e)
        {
            this._worker.OnProgress += new EventHandler<HostConfigurationProgressArgs>(OnProgress);
            this._worker.OnError += new EventHandler<HostConfigurationErrorArgs>(OnError);
            this._worker.OnComplete += new EventHandler<HostConfigurationProgressArgs>(OnComplete);
            this._worker.OnUserInteraction += new EventHandler<HostConfigurationUIArgs>(OnUserInteraction);

            // The lambda reads _args when the thread runs. A new Thread is a foreground thread by
            // default, so it keeps the process alive until Run returns.
            System.Threading.Thread thread = new System.Threading.Thread(() => this._worker.Run(this._args));

            thread.Start();
        }

        /// <summary>
        /// Moves a worker event to the UI thread; false when the form has closed, where there is
        /// nothing left to update.
        /// </summary>
        private bool BeginInvokeUnlessClosed(Delegate method, params object[] args)
        {
            try
            {
                // BeginInvoke throws InvalidOperationException once the window handle is gone.
                this.BeginInvoke(method, args);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private void OnProgress(object sender, HostConfigurationProgressArgs e)
        {
            if (this.InvokeRequired == true)
            {
                BeginInvokeUnlessClosed(new EventHandler<HostConfigurationProgressArgs>(OnProgress), sender, e);
                return;
            }

            // No lower bound is applied; only values above 100 are capped.
            if (e.ProgressPercent > 100) { e.ProgressPercent = 100; }

            // Moves the bar forward by going one past the target and stepping back, because a
            // decrease is drawn at once while an increase animates. For example, at 40 with 60
            // incoming: Maximum 61, Value 61, Value 60, Maximum back to 100.
            if (e.ProgressPercent > this.progressBar1.Value)
            {
                this.progressBar1.Maximum = e.ProgressPercent + 1;
                this.progressBar1.Value = e.ProgressPercent + 1;
                this.progressBar1.Value = e.ProgressPercent;
                this.progressBar1.Maximum = 100;
            }
            else
            {
                this.progressBar1.Value = e.ProgressPercent;
            }

            this.lblOverviewMessage.Text = e.OverviewMessage;
            this.lblCurrentTaskMessage.Text = e.TaskMessage; 
        }

        private void OnError(object sender, HostConfigurationErrorArgs e)
        {
            if (this.InvokeRequired == true)
            {
                BeginInvokeUnlessClosed(new EventHandler<HostConfigurationErrorArgs>(OnError), sender, e);
                return;
            }

            // Closing here leaves DialogResult at No.
            MessageBox.Show(this, Resources.HostConfigError + Environment.NewLine + e.ErrorMessage, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.Close();
        }

        private void OnComplete(object sender, HostConfigurationProgressArgs e)
        {
            if (this.InvokeRequired == true)
            {
                BeginInvokeUnlessClosed(new EventHandler<HostConfigurationProgressArgs>(OnComplete), sender, e);
                return;
            }

            if (e.ProgressPercent > 100) { e.ProgressPercent = 100; }

            if (e.ProgressPercent > this.progressBar1.Value)
            {
                this.progressBar1.Maximum = e.ProgressPercent + 1;
                this.progressBar1.Value = e.ProgressPercent + 1;
                this.progressBar1.Value = e.ProgressPercent;
                this.progressBar1.Maximum = 100;
            }
            else
            {
                this.progressBar1.Value = e.ProgressPercent;
            }

            this.lblOverviewMessage.Text = e.OverviewMessage;
            this.lblCurrentTaskMessage.Text = e.TaskMessage;

            MessageBox.Show(Resources.HostConfigComplete);
            // Yes is set before Close, so the caller can tell a completed reboot from a plain
            // completion, which stays No.
            if (e.Rebooted) { this.DialogResult = System.Windows.Forms.DialogResult.Yes; }
            this.Close();
        }

        private void OnUserInteraction(object sender, HostConfigurationUIArgs e)
        {
            if (this.InvokeRequired == true)
            {
                // Once the form has closed, the worker is released with no answer.
                if (!BeginInvokeUnlessClosed(new EventHandler<HostConfigurationUIArgs>(OnUserInteraction), sender, e))
                    e.EventDone.Set();
                return;
            }

            // Any other UIType leaves Result unset, but EventDone is still signalled below.
            if (e.UIType == HostConfigurationUIType.Notify)
            {
                e.Result = MessageBox.Show(this, e.Message, e.Title, MessageBoxButtons.OK);
            }

            if (e.UIType == HostConfigurationUIType.YesNo)
            {
                e.Result = MessageBox.Show(this, e.Message, e.Title, MessageBoxButtons.YesNo);
            }

            // Signalled only after Result is filled, so whoever waits on EventDone reads the
            // answer.
            e.EventDone.Set();
        }
    }
}
