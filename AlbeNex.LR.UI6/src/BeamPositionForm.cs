using System;
using System.Windows.Forms;
using System.Threading;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6.Properties;

namespace AlbeNex.LR.UI6
{
	/// <summary>
	/// Event-driven dialog: each request sets an expected transaction ID, OnPosition advances the
	/// state when that reply arrives, and timerTimeout bounds every wait.
	/// </summary>
	internal class BeamPositionForm : CLRFormBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtAz;
		private System.Windows.Forms.TextBox txtEl;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label lblAUOM1;
		private System.Windows.Forms.Label lblAUOM2;
		private System.Windows.Forms.CheckBox chkRange;
		private System.Windows.Forms.TextBox txtRange;
		private System.Windows.Forms.Label lblLUOM1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnApply;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Button btnGetPos;

		private enum State
		{
			Disconnected, // Not connected to the CLR.  Disable all controls and wait for OnConnected.
			Initializing, // Start by getting the current position
			Idle,         // Show current position and allow initiating move
			Moving,       // Wait to stop moving 
			Stopping,     // Handle the stopping operation
			Closing       // Handle the closing operation
		};

		/// <summary>
		/// Change only through CurrentState so the matching side effects run. The one exception is
		/// the failed-move fallback.
		/// </summary>
		private State _state;

		public BeamPositionForm() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Mono runs Load (and so the first position request) inside the handle's creation, before
			// InvokeRequired knows this thread; made here, the handle lets OnPosition wait for the UI
			// thread, where the request's id is already stored.
			CreateHandle();
        }

        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }

        #region Override from base
        protected override void OnControllerConnect()
		{
            base.OnControllerConnect();

            // Connect to the position event from the CLR.  These are events that we'll always
			// want reflected in our small dialog.
            this._controller.OnPosition += new System.EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);
        }

        protected override void OnControllerDisconnect()
		{
            base.OnControllerDisconnect();

            // Disconnect to the position event from the CLR. These are events that we'll always
			// want reflected in our small dialog.
            this._controller.OnPosition -= new System.EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition);
        }

        // This is the Source, Controller
        private void OnPosition(object sender, ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition> e)
        {
            if (this.InvokeRequired)
            {
                // Position events can arrive off the UI thread, so the handler re-posts itself to
                // the UI thread and returns. Control updates then happen only in the marshalled
                // call.
                this.BeginInvoke(new EventHandler<ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrPosition>>(OnPosition), sender, e);
                return;
            }

            // Only replies whose transaction ID matches the pending request are acted on. Idle and
            // Disconnected set _nIDWaiting to -1, so position events arriving then are ignored.
            if (_nIDWaiting == e.TransID)
            {
                if (CurrentState == State.Initializing && e.Txn.ClrCode == ClrSuccessCode.CS_POSInfoComplete)
                {
                    // initialize the edit fields to the current position
                    var format = _session.Prefs.DisplayFormat;
                    txtAz.Text = format.FormatAngleToString(format.AngularUnitsToUserUnits(e.Txn.Az));
                    txtEl.Text = format.FormatAngleToString(format.AngularUnitsToUserUnits(e.Txn.El));
                    txtRange.Text = format.FormatLinearToString(format.LinearUnitsToUserUnits(e.Txn.Range));

                    // Idle must be set before the Load handler runs, because Idle re-enables the
                    // edit fields and focus cannot go to a disabled TextBox.
                    CurrentState = State.Idle;
                    this.BeamPositionForm_Load(this, EventArgs.Empty);
                }
                else
                {
                    // check if we are moving, and see if it is done
                    if (CurrentState == State.Moving || CurrentState == State.Stopping)
                    {
                        // Both a move-complete and a motion-status reply end the wait, for a
                        // normal finish and for a stop alike.
                        if (e.Txn.ClrCode == ClrSuccessCode.CS_MOVEComplete ||
                            e.Txn.ClrCode == ClrSuccessCode.CS_POSMotionStatus)
                        {
                            CurrentState = State.Idle;
                        }
                    }

                    // see if we are closing
                    if (CurrentState == State.Closing)
                        this.Close();
                }
            }
        }

        #endregion

        #region Method to manage the window state
        // Manage close, get initial position, move, and stop operation as separate (event-driven) states
        // Have a common place to handle enabling/disabling of controls and to reset the common behaviors,
        // e.g. mouse cursor, status line, timeouts, etc. 
        private State CurrentState
		{
			get{ return _state; }
			// Every assignment first resets the cursor, timeout timer, status text and Apply
			// label, then runs the new state's actions. Assigning the same state again repeats its
			// command, which is how the retry paths resend.
			set 
			{
                // set the default states
				this.Cursor = Cursors.Default;
				timerTimeout.Enabled = false;

                // initialize the state
                _state = value;
                lblStatus.Text = "";
                this.btnApply.Text = Resources.SetPosition;

                // do any state-dependent initialization
                switch (value)
                {
                    default:
						return;

					case State.Disconnected:
                        EnableAllControls(false);
                        lblStatus.Text = Resources.Disconnected;
                        _nIDWaiting = -1;
                        return;

					case State.Initializing:
						// wait for the current position to arrive
                        this.Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        lblStatus.Text = Resources.Initializing;
                        // GetPosition may re-enter this setter, with Initializing on retry or
                        // Disconnected on cancel, before its own reply ID is stored here.
                        Int32 nReply = GetPosition();
                        if (nReply >= 0) _nIDWaiting = nReply;
                        return;

					case State.Idle:
						EnableAllControls(true);
                        _nIDWaiting = -1;
                        return;

					case State.Moving:
                        this.Cursor = Cursors.AppStarting;
                        lblStatus.Text = Resources.MovingPleaseWait;
                        _nIDWaiting = DoMove();
                        // A negative reply means the move was not sent: input failed to parse or
                        // the user declined to retry. The field is written directly rather than
                        // through the setter, so _nIDWaiting keeps the negative reply.
                        if (_nIDWaiting < 0)
                        {
							// CLR not responding - unselect the timeout & wait cursor
                                this.Cursor = Cursors.Default;
                                lblStatus.Text = "";
                                EnableAllControls(true);
                                _state = State.Idle;
                        }
						return;

					case State.Stopping:
						// wait for the stopped message to arrive
                        this.Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        lblStatus.Text = Resources.StoppingPleaseWait;
                        // StopAll does not replace _nIDWaiting, so the stop is recognised by a
                        // reply carrying the ID of the move being stopped.
                        StopAll();
                        return;

					case State.Closing:
                        // force stop here
                        if (Connected && _session.IsBusy)
                        {
                            this.Cursor = Cursors.AppStarting;
                            EnableAllControls(false);
                            lblStatus.Text = Resources.StoppingPleaseWait;
                            StopAll();
                        }
                        else
                        {
                            Close();
                        }
                        return;
                }
            }
        }
        #endregion

        #region Methods to help manage window state
        private Int32 GetPosition()
		{
			Int32 nReply = -1;

            // update the CLR to send a position update
            try
            {
                // Polls up to 99 times with a 10 ms sleep, blocking the UI thread for roughly 99 ×
                // 10 ms ≈ 1 s before giving up. It stops as soon as a non-negative ID comes back.
                int timeout = 0;
                int MAX_TIMEOUT = 99;
                do
                {
                    nReply = _controller.GetPosition();
                    System.Threading.Thread.Sleep(10);
                    timeout++;
                } while (nReply < 0 && timeout < MAX_TIMEOUT);
            }
            catch(Exception e) 
            {
                // After an exception nReply holds the last value returned, or -1 if the first call
                // threw, so the retry prompt below still appears.
                MessageBox.Show(e.Message);
            }

            // check for failure
            if (nReply < 0)
            {
                // offer the user a chance to retry
                ClrError err = (ClrError)nReply;
                if (DialogResult.Retry == MessageBox.Show(
					this, Resources.CouldNotGetCurrentPositionErr + ErrorLookup.ErrorToString(err),
                    Resources.CLRError, 
                    MessageBoxButtons.RetryCancel, 
                    MessageBoxIcon.Question ) )
                {
                    // Retry re-enters the setter, which calls GetPosition again.
                    CurrentState = State.Initializing;
                }
                else
                {
                    CurrentState = State.Disconnected;
                }
            }
            else
            {
                // wait for the async message to arrive from the controller
                // That will trigger the OnPosition to come, which in turn triggers our Idle mode transition.
                EnableAllControls(false);
                // The setter disabled the timer on entry, so it is started only once a request is
                // actually pending.
                timerTimeout.Enabled = true;
            }

            // pass back feedback
            return nReply;
		}

        private Int32 DoMove()
		{
			Int32 nReply = 0;

            bool repeat = true;
            while (repeat)
            {
                // move to the requested position
                DisplayFormat format = _session.Prefs.DisplayFormat;
                // double.Parse uses the current culture. Any parse or conversion failure returns
                // -1 immediately, without a retry prompt.
                try
                {
                    double az = format.UserUnitsToAngularUnits(double.Parse(txtAz.Text));
                    double el = format.UserUnitsToAngularUnits(double.Parse(txtEl.Text));
                    // Range is sent only when the range box is checked. Otherwise only the angles
                    // are sent.
                    if (chkRange.Checked)
                    {
                        double ra = format.UserUnitsToLinearUnits(double.Parse(txtRange.Text));
                        nReply = _controller.SetPosition(ra, az, el);
                    }
                    else
                    {
                        nReply = _controller.MoveTo(az, el);
                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(this, e.Message);
                    return -1;
                }

                // check for failure
                if (nReply < 0)
                {
                    // offer the user a chance to retry
                    ClrError err = (ClrError)nReply;
                    if (DialogResult.Retry != MessageBox.Show(
                        this, Resources.CouldNotSetCurrentPositionErr + ErrorLookup.ErrorToString(err),
                        Resources.CLRError,
                        MessageBoxButtons.RetryCancel,
                        MessageBoxIcon.Question))
                    {
                        // Cancel leaves the loop with the negative reply, and the setter then
                        // falls back to Idle.
                        break;	// exit the while loop
                    }
                    // else CLR not responding - retry
                }
                else
                {
                    // wait for the async message to arrive from the controller
                    // That will trigger the OnPosition to come, which in turn triggers our Idle mode transition.
				    // Leave the btnApply button enabled, changing its text to Stop
				    EnableAllControls(false);
                    timerTimeout.Enabled = true;
                    this.btnApply.Text = Resources.Stop;
                    // Apply stays enabled as the only live control during a move, relabelled so a
                    // second click maps Moving to Stopping.
                    this.btnApply.Enabled = true;
                    break;	// exit the while loop
                }
			} // while repeat

			// pass back feedback
			return nReply;
		}

		private void StopAll()
		{
			Int32 nReply = _controller.StopAll();

			// check for failure
			if (nReply < 0)
			{
				// offer the user a chance to retry
				ClrError err = (ClrError)nReply;
				// Retry re-enters the setter's Stopping case, which calls StopAll again. Cancel
				// drops to Disconnected.
				if (DialogResult.Retry == MessageBox.Show(
					this, Resources.CouldNotSendStopMsgErr + ErrorLookup.ErrorToString(err),
					Resources.CLRError,
					MessageBoxButtons.RetryCancel,
					MessageBoxIcon.Question))
				{
					CurrentState = State.Stopping;
				}
				else
				{
					CurrentState = State.Disconnected;
				}
				
			}
			else
				// wait for the async message to arrive from the controller
				timerTimeout.Enabled = true;
		}
		#endregion

		#region Event Handlers

        #region Overrides of base class handlers
        protected override void OnConnected()
		{
			base.OnConnected();
			// Each new connection starts by reading the current position into the edit fields.
			CurrentState = State.Initializing;
		}

		protected override void OnDisconnected()
		{
			base.OnDisconnected();
			CurrentState = State.Disconnected;
		}

		#endregion
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			// Clicks in Initializing, Stopping or Closing are ignored. Apply is also the
			// AcceptButton, so Enter reaches here too.
			if (CurrentState == State.Idle)
				CurrentState = State.Moving;
			else if (CurrentState == State.Moving)
				CurrentState = State.Stopping;
		}


		private void btnClose_Click(object sender, System.EventArgs e)
		{
			// btnClose carries DialogResult.Cancel, which would end a modal dialog immediately.
			// Resetting it to None keeps the form open so shutdown goes through the Closing state.
			this.DialogResult = DialogResult.None;

			// Potential of intervening events occuring, so takes us out of modal mode
			// so more appropriate to treat like a modeless mode.

			// close down also
            CurrentState = State.Closing;
		}

		protected override void timerTimeout_Tick(object sender, System.EventArgs e)
		{
			base.timerTimeout_Tick (sender, e);
			// One tick per wait; each Retry branch re-arms the timer explicitly.
			timerTimeout.Enabled = false;


			switch (CurrentState)
			{
				default:
					break;


				case State.Initializing:
					if (DialogResult.Retry == MessageBox.Show(
						this, Resources.TimeOutGettingPosition, 
						Resources.TimeoutError,
						MessageBoxButtons.RetryCancel,
						MessageBoxIcon.Question))
						// keep waiting
						timerTimeout.Enabled = true;
					else
						CurrentState = State.Disconnected;
					break;

				case State.Moving:
					if (DialogResult.Retry == MessageBox.Show(
						this, Resources.TimeOutPositionMove, 
						Resources.TimeoutError,
						MessageBoxButtons.RetryCancel,
						MessageBoxIcon.Question))
						// keep waiting
						timerTimeout.Enabled = true;
					else
						CurrentState = State.Stopping;
					break;

				case State.Stopping:

					// position message was not received, check if we think we are still moving
					if (! _session.IsBusy)
						// stopped before the message was received, just go to idle mode
						CurrentState = State.Idle;
					else if (DialogResult.Retry == MessageBox.Show(
						this, Resources.TimeOutStopMove,
						Resources.TimeoutError,
						MessageBoxButtons.RetryCancel,
						MessageBoxIcon.Question))
						// keep waiting
						timerTimeout.Enabled = true;
					else
						CurrentState = State.Disconnected;
					break;

				case State.Closing:
					// position message was not received
					// either connection is dead or stop has not yet finished
					if (_session == null || !_session.IsBusy)
						// no longer busy, just close
						Close();
					else if (DialogResult.Retry == MessageBox.Show(
						this, Resources.TimeoutCLROperation,
						Resources.TimeoutError,
						MessageBoxButtons.RetryCancel,
						MessageBoxIcon.Question))
						// keep waiting
						timerTimeout.Enabled = true;
					else
						Close();
					break;
			}
		}


		private void btnGetPos_Click(object sender, System.EventArgs e)
		{
			// revert to initialization mode
			CurrentState = State.Initializing;
		}

		private void BeamPositionForm_Load(object sender, System.EventArgs e)
		{
			// select the first edit field to start off
            txtAz.Focus();
			txtAz.SelectAll();  // this sometimes gets canceled by an async message coming in.
		}

		private void chkRange_CheckedChanged(object sender, System.EventArgs e)
		{
			// select the range field to start off
			if (chkRange.Checked)
			{
                txtRange.Focus();
				txtRange.SelectAll();  // this sometimes gets canceled by an async message coming in.
			}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Window Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BeamPositionForm));
			this.label1 = new System.Windows.Forms.Label();
			this.txtAz = new System.Windows.Forms.TextBox();
			this.txtEl = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.lblAUOM1 = new System.Windows.Forms.Label();
			this.lblAUOM2 = new System.Windows.Forms.Label();
			this.chkRange = new System.Windows.Forms.CheckBox();
			this.txtRange = new System.Windows.Forms.TextBox();
			this.lblLUOM1 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnApply = new System.Windows.Forms.Button();
			this.lblStatus = new System.Windows.Forms.Label();
			this.btnGetPos = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// txtAz
			// 
			resources.ApplyResources(this.txtAz, "txtAz");
			this.txtAz.Name = "txtAz";
			// 
			// txtEl
			// 
			resources.ApplyResources(this.txtEl, "txtEl");
			this.txtEl.Name = "txtEl";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// lblAUOM1
			// 
			resources.ApplyResources(this.lblAUOM1, "lblAUOM1");
			this.lblAUOM1.Name = "lblAUOM1";
			// 
			// lblAUOM2
			// 
			resources.ApplyResources(this.lblAUOM2, "lblAUOM2");
			this.lblAUOM2.Name = "lblAUOM2";
			// 
			// chkRange
			// 
			resources.ApplyResources(this.chkRange, "chkRange");
			this.chkRange.Checked = true;
			this.chkRange.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkRange.Name = "chkRange";
			this.chkRange.UseVisualStyleBackColor = true;
			this.chkRange.CheckedChanged += new System.EventHandler(this.chkRange_CheckedChanged);
			// 
			// txtRange
			// 
			resources.ApplyResources(this.txtRange, "txtRange");
			this.txtRange.Name = "txtRange";
			// 
			// lblLUOM1
			// 
			resources.ApplyResources(this.lblLUOM1, "lblLUOM1");
			this.lblLUOM1.Name = "lblLUOM1";
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.btnClose, "btnClose");
			this.btnClose.Name = "btnClose";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnApply
			// 
			resources.ApplyResources(this.btnApply, "btnApply");
			this.btnApply.Name = "btnApply";
			this.btnApply.UseVisualStyleBackColor = true;
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// lblStatus
			// 
			resources.ApplyResources(this.lblStatus, "lblStatus");
			this.lblStatus.Name = "lblStatus";
			// 
			// btnGetPos
			// 
			resources.ApplyResources(this.btnGetPos, "btnGetPos");
			this.btnGetPos.Name = "btnGetPos";
			this.btnGetPos.UseVisualStyleBackColor = true;
			this.btnGetPos.Click += new System.EventHandler(this.btnGetPos_Click);
			// 
			// BeamPositionForm
			// 
			this.AcceptButton = this.btnApply;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.Controls.Add(this.btnGetPos);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.btnApply);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lblLUOM1);
			this.Controls.Add(this.txtRange);
			this.Controls.Add(this.chkRange);
			this.Controls.Add(this.lblAUOM2);
			this.Controls.Add(this.lblAUOM1);
			this.Controls.Add(this.txtEl);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txtAz);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "BeamPositionForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.BeamPositionForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
