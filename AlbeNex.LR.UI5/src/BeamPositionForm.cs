/*
 * Dialog that reads the beam's current azimuth, elevation and range from the controller and sends
 * a new position, driven by a small state machine. Assigning CurrentState resets the cursor,
 * timeout timer, status text and Apply caption, then starts the request the new state needs
 * (GetPosition, DoMove or StopAll) and stores the returned transaction id in _nIDWaiting. Replies
 * arrive through the controller's OnPosition event, are moved onto the UI thread, and only the one
 * matching _nIDWaiting advances the state. timerTimeout_Tick covers replies that never come by
 * offering a retry or falling back to another state, and connection events move the form to
 * Initializing or Disconnected.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using System.Threading;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.Comm;
using System.Resources;
using AlbeNex.LR.UI5.Properties;


using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    internal partial class BeamPositionForm : CLRFormBase
    {
        // transaction state
        enum State { Disconnected, Initializing, Idle, Moving, Stopping, Closing };
        /// <summary>
        /// Current step of the transaction; written only through CurrentState, so every change also
        /// updates the controls.
        /// </summary>
        private State _state;

        public BeamPositionForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Supplies the resource table of this assembly's Properties.Resources for localized
        /// strings.
        /// </summary>
        public override ResourceManager GetResources()
        {
            return new ResourceManager("AlbeNex.LR.UI5.Properties.Resources", typeof(BeamPositionForm).Assembly);
        }

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // Subscribing here and unsubscribing in OnControllerDisconnect ties the handler to the
            // controller's lifetime, so a released controller no longer calls into this form.
            _controller.OnPosition += OnPosition;
        }

        protected override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
            _controller.OnPosition -= OnPosition;
        }

        // Invoke receipt of position
        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            // Controller events may arrive on another thread; BeginInvoke re-posts the same call
            // to the UI thread without waiting, so the controls below are only touched there.
            if (this.InvokeRequired)
            {
                BeginInvoke((EventHandler<ClrEventArgsTxn<ITxnClrPosition>>)OnPosition, sender, e);
                return;
            }

            // Only the reply to the transaction recorded in _nIDWaiting is acted on; replies to
            // anything else are dropped.
            if (_nIDWaiting == e.TransID)
            {
                // While Initializing, only a MovingStageInformation reply carries the position;
                // its values are converted from controller units to the user's display units and
                // formatted before being shown.
                if (CurrentState == State.Initializing 
                    && e.Code == ErrorCode.MovingStageInformation)
                {
                    DisplayFormat df = _session.Prefs.DisplayFormat;
                    txtAz.Text = df.FormatAngleToString(df.AngularUnitsToUserUnits(e.Txn.Az));
                    txtEl.Text = df.FormatAngleToString(df.AngularUnitsToUserUnits(e.Txn.El));
                    txtRange.Text = df.FormatLinearToString(df.LinearUnitsToUserUnits(e.Txn.Range));
                    // Idle clears _nIDWaiting and re-enables the controls; the Load handler is
                    // then called to put focus back on the azimuth box with its text selected.
                    CurrentState = State.Idle;
                    BeamPositionForm_Load(this, EventArgs.Empty);
                    return;
                }
                else if (CurrentState == State.Moving ||
                    CurrentState == State.Stopping)
                {
                    // Moving and Stopping both end on either a Moved or a Stop code, since a stop
                    // can cut a move short; any other code leaves the state and the timeout
                    // running.
                    if (e.Code == ErrorCode.Moved ||
                        e.Code == ErrorCode.Stop)
                    {
                        CurrentState = State.Idle;
                        return;
                    }
                }
                else if (CurrentState == State.Closing)
                {
                    // Closing does not replace _nIDWaiting, so a reply to the transaction still
                    // pending from the move lets the form close.
                    Close();
                }
            }
        }        

        // make updates to form
        private State CurrentState
        {
            get { return _state; }
            // Each assignment first resets cursor, timer, status and Apply caption to idle values,
            // then applies the new state; assigning the same state again reruns its request.
            // GetPosition, DoMove and StopAll may themselves assign CurrentState on failure, so
            // the setter can re-enter before this switch finishes.
            set
            {
                _state = value;
                Cursor = Cursors.Default;
                timerTimeout.Enabled = false;
                lblStatus.Text = "";
                btnApply.Text = Resources.SetPosition;
                switch (_state)
                {
                    case State.Disconnected:
                        EnableAllControls(false);
                        lblStatus.Text = Resources.Disconnected;
                        // -1 means no transaction is pending.
                        _nIDWaiting = -1;

                        break;
                    case State.Initializing:
                        Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        lblStatus.Text = Resources.Initializing;
                        // GetPosition returns a transaction id or a negative error; only a valid
                        // id is stored, because on error GetPosition has already moved the state
                        // on.
                        int nPosID = GetPosition();
                        if (nPosID >= 0)
                            _nIDWaiting = nPosID;
                        break;
                    case State.Idle:
                        EnableAllControls(true);
                        _nIDWaiting = -1;
                        break;
                    case State.Moving:
                        // Controls are not disabled here; DoMove disables them after a successful
                        // send and leaves only Apply enabled, relabelled Stop.
                        Cursor = Cursors.AppStarting;
                        lblStatus.Text = Resources.MovingPleaseWait;
                        int nMoveID = DoMove();
                        if (nMoveID >= 0)
                            _nIDWaiting = nMoveID;
                        break;
                    case State.Stopping:
                        Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        lblStatus.Text = Resources.StoppingPleaseWait;
                        // StopAll returns no id, so _nIDWaiting keeps the move's id and the Moved
                        // or Stop reply to that move ends Stopping.
                        StopAll();
                        break;
                    case State.Closing:
                        // With no connection or nothing running on the session there is nothing to
                        // stop, so the form closes at once; otherwise it stops first and closes on
                        // a reply or timeout.
                        if (!Connected || !_session.IsBusy)
                        {
                            Close();
                            break;
                        }

                        Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        lblStatus.Text = Resources.StoppingPleaseWait;
                        StopAll();
                        break;
                }
            }
        }
        
        // attempt to display the current position
        private int GetPosition()
        {
            // Stays -1 if the first call throws, which is then reported the same way as a refused
            // request.
            int nRet = -1;
            try
            {
                // Polls up to 99 times, 10 ms apart, so roughly one second at most, until the
                // controller accepts the request with a non-negative id.
                int cCpt = 0, cCptMax = 99;
                do
                {
                    nRet = _controller.GetPosition();
                    Thread.Sleep(10);
                    cCpt++;
                }
                while (nRet < 0 && cCpt < cCptMax);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            // error
            if (nRet < 0)
            {
                // unhandled errors
                ClrError err = (ClrError)nRet;                
                // A negative result is an error code; Retry re-enters Initializing, which calls
                // this method again, while Cancel gives up to Disconnected.
                if(System.Windows.Forms.DialogResult.Retry == 
                    MessageBox.Show(this, Resources.CouldNotGetCurrentPositionErr + ErrorLookup.ErrorToString(err),
                    Resources.CLRError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                {
                    CurrentState = State.Initializing;
                }
                else
                {
                    CurrentState = State.Disconnected;    
                }                
            }
            else
            {
                // On success the controls stay disabled and the timeout starts while the
                // OnPosition reply is awaited.
                EnableAllControls(false);
                timerTimeout.Enabled = true;
            }

            return nRet;
        }

        // attempt to set the new position
        private int DoMove()
        {
            int nRet = 0;

            DisplayFormat df = _session.Prefs.DisplayFormat;

            try
            {
                // Text is parsed with the current culture and converted from user units to
                // controller units; text that does not parse throws and is caught below.
                double az = df.UserUnitsToAngularUnits(double.Parse(txtAz.Text));
                double el = df.UserUnitsToAngularUnits(double.Parse(txtEl.Text));
                // With range checked the full range, az and el position is set; otherwise only az
                // and el are moved and the range text is not read.
                if (chkRange.Checked)
                {
                    double range = df.UserUnitsToLinearUnits(double.Parse(txtRange.Text));
                    nRet = _controller.SetPosition(range, az, el);
                }
                else
                {
                    nRet = _controller.MoveTo(az, el);
                }
            }
            catch (Exception e)
            {
                // An exception returns the form to Idle and returns -1, so the setter stores no
                // id.
                MessageBox.Show(this, e.Message);
                CurrentState = State.Idle;
                return -1;
            }           
            
            // error
            if (nRet < 0)
            {
                // unhandled errors
                ClrError err = (ClrError)nRet;
                if (System.Windows.Forms.DialogResult.Retry ==
                    MessageBox.Show(this, Resources.CouldNotSetCurrentPositionErr + ErrorLookup.ErrorToString(err),
                    Resources.CLRError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                {
                    // Retry re-enters Moving, which calls DoMove again with whatever the text
                    // boxes hold now.
                    CurrentState = State.Moving;
                }
                else
                {
                    CurrentState = State.Idle;
                }                
            }
            else
            {
                // After a successful send everything is disabled except Apply, now labelled Stop,
                // so the move can be interrupted; the timeout watches for the reply.
                EnableAllControls(false);
                timerTimeout.Enabled = true;
                btnApply.Text = Resources.Stop;
                btnApply.Enabled = true;
            }

            return nRet;
        }

        // stop the movement
        private void StopAll()
        {
            // Only the send result is checked here; completion is seen through OnPosition or, on
            // timeout, by checking whether the session is still busy.
            int nRet = _controller.StopAll();
            if (nRet < 0)
            {
                // unhandled errors
                ClrError err = (ClrError)nRet;
                if (System.Windows.Forms.DialogResult.Retry ==
                    MessageBox.Show(this, Resources.CouldNotSendStopMsgErr + ErrorLookup.ErrorToString(err),
                    Resources.CLRError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                {
                    // Retry re-enters Stopping, which sends the stop again; Cancel treats the link
                    // as lost.
                    CurrentState = State.Stopping;
                }
                else
                {
                    CurrentState = State.Disconnected;
                }                
            }
            else
            {
                timerTimeout.Enabled = true;
            }
        }

        protected override void OnConnected()
        {
            base.OnConnected();
            // Each new connection starts by reading the current position.
            CurrentState = State.Initializing;
        }

        protected override void OnDisconnected()
        {
            base.OnDisconnected();            
            CurrentState = State.Disconnected;
        }

        // event handlers
        private void btnApply_Click(object sender, EventArgs e)
        {
            // Apply doubles as Stop: from Idle it starts a move, during Moving it stops it, and in
            // any other state the click does nothing.
            if (CurrentState == State.Idle)
            {
                CurrentState = State.Moving;
            }
            else if (CurrentState == State.Moving)
            {
                CurrentState = State.Stopping;     
            }            
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // The button's DialogResult is Cancel, which would end a modal form after the click;
            // resetting it to None keeps the form open so Closing can stop motion first.
            DialogResult = System.Windows.Forms.DialogResult.None;
            CurrentState = State.Closing;
        }

        protected override void timerTimeout_Tick(object sender, EventArgs e)
        {
            // handle timeouts for the current state
            base.timerTimeout_Tick(sender, e);
            // Each tick stops the timer; Retry only re-enables it to wait one more period and
            // resends nothing.
            timerTimeout.Enabled = false;
            switch (CurrentState)
            {
                case State.Initializing:
                    if (System.Windows.Forms.DialogResult.Retry ==
                           MessageBox.Show(this, Resources.TimeOutGettingPosition,
                           Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                    {
                        CurrentState = State.Disconnected;
                    }
                    break;

                case State.Moving:
                    if (System.Windows.Forms.DialogResult.Retry ==
                        MessageBox.Show(this, Resources.TimeOutPositionMove,
                        Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                    {
                        CurrentState = State.Stopping;
                    }                   
                    break;

                case State.Stopping:
                    // A session no longer busy means the stop has finished even without a reply,
                    // so the form returns to Idle.
                    if(!_session.IsBusy)
                    {
                        CurrentState = State.Idle;
                        break;
                    }
                    if (System.Windows.Forms.DialogResult.Retry ==
                        MessageBox.Show(this, Resources.TimeOutStopMove,
                        Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                    {
                        CurrentState = State.Disconnected;
                    }                   
                    break;

                case State.Closing: 
                    // A missing or idle session leaves nothing to stop; choosing Cancel also
                    // closes without waiting further.
                    if (null == _session || !_session.IsBusy)
                    {
                        Close();
                        break;
                    }

                    if (System.Windows.Forms.DialogResult.Retry ==
                        MessageBox.Show(this, Resources.TimeoutCLROperation,
                        Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                    {
                        Close();
                    }                    
                    break;
            }
        }

        private void btnGetPos_Click(object sender, EventArgs e)
        {
            CurrentState = State.Initializing;
        }

        private void BeamPositionForm_Load(object sender, EventArgs e)
        {
            txtAz.Focus();
            txtAz.SelectAll();
        }

        /// <summary>
        /// Focus moves to the range box only when it becomes checked; unchecking leaves focus where
        /// it is.
        /// </summary>
        private void chkRange_CheckedChanged(object sender, EventArgs e)
        {
            if (chkRange.Checked)
            {
                txtRange.Focus();
                txtRange.SelectAll();
            }
        }

    }
}
