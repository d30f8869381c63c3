/*
 * Lets the user view and change the two focus limits held by the controller. On scanners where
 * IsAPDIS is false, it also handles the AutoCameraFocus Enable config flag. Connecting moves
 * CurrentState to Initializing, which reads the flag and requests the limits under a lock. The
 * OnFocusLimits callback stores the reply as the baseline in _rReceivedMin and _rReceivedMax and
 * moves to Clean. Edits made with the slider, the text boxes or the checkbox are compared with
 * that baseline by GetStateDirtyOrClean to choose Clean or Dirty. Apply and Close drive the
 * Saving, CloseSave and Closing states, and timerTimeout guards the replies to GetFocusLimits,
 * SetFocusLimits and StopAll.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Drawing;
using System.Numerics;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.UI6.Properties;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// The CurrentState setter drives the form: assigning a state both records it and does that
    /// state's work, so assigning the same state again repeats the work, for example resending a
    /// save after a retry.
    /// </summary>
    internal class FocusLimitsForm : CLRFormBase
    {
        #region Private Members
        /// <summary>
        /// Upper end of the slider range in linear units, before conversion to user units.
        /// SetMaxFocusForScannerType overwrites it but keeps the old value for scanner types it
        /// does not list, so 24 holds until a listed type is seen.
        /// </summary>
        private double _maxFocusLimit = 24;
        
        private State _state;
        /// <summary>
        /// _rReceivedMin and _rReceivedMax hold the last limits reported by the controller, already
        /// converted to user units; GetStateDirtyOrClean and RestoreFocusLimits use them as the
        /// baseline for unsaved edits.
        /// </summary>
        private double _rReceivedMin;
        private double _rReceivedMax;
        /// <summary>
        /// Last AutoCameraFocus Enable value read from the PH2FEATURE config; stays false for
        /// scanners where IsAPDIS is true, because only the other path reads or writes it.
        /// </summary>
        private bool _useCameraFocus;
        #endregion

        #region Constructor
        public FocusLimitsForm()
        {
            InitializeComponent();
            // The control reports marker drags through this event; the handler copies the values
            // to the text boxes and recomputes Clean or Dirty.
            this.focusLimitsCtrl.OnFocusLimitChanged += new EventHandler<FocusLimitEventArgs>(OnCtrlFocusLimitChanged);
            this.Load += new EventHandler(OnFocusLimitsFormLoad);
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Resource lookup uses the UI6 resources embedded in the assembly that contains ClrUI.
        /// </summary>
        public override System.Resources.ResourceManager GetResources()
        {
            return new System.Resources.ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }

        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // Subscribing here and unsubscribing in OnControllerDisconnect keeps one handler per
            // connected controller; removal with a new delegate works because delegates compare
            // equal by target and method.
            _controller.OnFocusLimits += new EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>>(OnFocusLimits);
            DisplayFormat df = _session.Prefs.DisplayFormat;
            // Sets a provisional range from 0 to _maxFocusLimit; Initializing later replaces
            // MinExtent with the user-level floor and MaxExtent with the scanner-type maximum.
            focusLimitsCtrl.MinExtent = df.LinearUnitsToUserUnits(0);
            focusLimitsCtrl.MaxExtent = df.LinearUnitsToUserUnits(_maxFocusLimit);
        }

        protected override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
            _controller.OnFocusLimits -= new EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>>(OnFocusLimits);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Disconnected, Clean and Dirty are resting states. The others start work when assigned
        /// and may then wait for OnFocusLimits or timerTimeout_Tick.
        /// </summary>
        private enum State { Disconnected, Initializing, Clean, Dirty, Stopping, Saving, CloseSave, Closing, Cancelling }
        #endregion

        #region Private Helpers
        /// <summary>
        /// True when ScannerTypeHelper.IsG4Plus accepts the session's scanner type. Such scanners
        /// hide the camera-focus checkbox and skip the config flag. They also use 0.5 instead of
        /// 1.0 linear units as the low-limit floor and warning threshold.
        /// </summary>
        private bool IsAPDIS 
        {
            get 
            {
                return ScannerTypeHelper.IsG4Plus(this._session.ScannerType);
            }
        }

        private State CurrentState
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                // Every assignment first resets the status text and the Apply caption, so each
                // case sets only what differs from that default.
                tsStatus.Text = "";
                btnApply.Text = Resources.Apply;

                switch (value)
                {
                    case State.Disconnected:
                    {
                        timerTimeout.Enabled = false;
                        EnableAllControls(false);
                        tsStatus.Text = Resources.Disconnected;
                        // -1 marks that no transaction reply is awaited; OnFocusLimits treats only
                        // replies whose TransID equals _nIDWaiting as answers.
                        _nIDWaiting = -1;
                    }
                    break;

                    case State.Initializing:
                    {
                        this.Cursor = Cursors.AppStarting;

                        // Disable all types of controls initially.
                        EnableAllControls(false);
                                                
                        tsStatus.Text = Resources.Initializing;
                        // The lock covers the config read and the GetFocusLimits request. If it
                        // cannot be acquired within 15 seconds, the setter returns and leaves the
                        // state at Initializing with all controls disabled.
                        using (AlbeNex.LR.Comm.ILRLock lockLR = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(15)))
                        {
                            if (lockLR == null)
                            {
                                this.Cursor = Cursors.Default;
                                MessageBox.Show(this, Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }

                            // Take into account the camera Autofocus limits
                            if (!IsAPDIS)
                            {
                                try
                                {
                                    ICfgGeneric cfg = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.PH2FEATURE, null, lockLR);
                                    // A value that bool.TryParse rejects counts as camera focus
                                    // off rather than as an error.
                                    if (!bool.TryParse(cfg["AutoCameraFocus", "Enable"], out _useCameraFocus))
                                    {
                                        _useCameraFocus = false;
                                    }
                                }
                                catch
                                {
                                    MessageBox.Show(this, Resources.FailureRetrievingConfig + ((ClrError)_nIDWaiting).ToString(), Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                    return;
                                }
                            }
                            // Setting Checked raises chkUseCameraFocus_CheckedChanged only when
                            // the value changes; in this state, with _useCameraFocus true, that
                            // handler just refreshes control enablement.
                            chkUseCameraFocus.Checked = _useCameraFocus;

                            DisplayFormat df = _session.Prefs.DisplayFormat;
                            // Engineers may set limits down to 0. Other users get a floor of 0.5
                            // linear units when IsAPDIS is true and 1.0 otherwise, each converted
                            // to user units.
                            focusLimitsCtrl.MinExtent = Session.CurrentUserLevel == UserLevel.Engineer ? 0 :
                                IsAPDIS ? df.LinearUnitsToUserUnits(0.5) : df.LinearUnitsToUserUnits(1.0);                                                        
                            SetMaxFocusForScannerType(_session.ScannerType);

                            // The timer starts before the request so that a lost reply is caught
                            // by timerTimeout_Tick. A negative return is an error code, not a
                            // transaction ID, and stops the timer again.
                            timerTimeout.Enabled = true;
                            _nIDWaiting = _controller.GetFocusLimits(lockLR);
                            if (_nIDWaiting < 0)
                            {
                                timerTimeout.Enabled = false;
                                MessageBox.Show(this, Resources.FailureRetrievingFocusLimits + ((ClrError)_nIDWaiting).ToString(), Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                        }
                    }
                    break;

                    case State.Clean:
                    {
                        timerTimeout.Enabled = false;
                        this.Cursor = Cursors.Default;
                        
                        // Clean and Dirty both re-evaluate enablement from the checkbox, so the
                        // limit inputs stay disabled while camera focus is checked.
                        this.SetUseCameraFocusForm();
                        
                        btnApply.Enabled = false;
                        _nIDWaiting = -1;
                    }
                    break;

                    case State.Dirty:
                    {
                        timerTimeout.Enabled = false;
                        this.Cursor = Cursors.Default;

                        this.SetUseCameraFocusForm();
                        
                        btnApply.Enabled = true;
                        tsStatus.Text = Resources.ClickApplyToSaveChanges;
                    }
                    break;

                    // These states aren't reachable for external functions to set - it's an internal shorthand.
                    case State.Saving:
                    case State.CloseSave:
                    {
                        this.Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        tsStatus.Text = Resources.SendingNewFocusLimitsToCLR;

                        // Saving and CloseSave share this path. They differ later: OnFocusLimits
                        // and timerTimeout_Tick move CloseSave toward Closing instead of Clean or
                        // Disconnected. If the user declines the low-limit warning, Dirty restores
                        // the editable form without sending anything.
                        if (WarnIfMinLimitLessThanThreshold())
                        {
                            // ProcessSaveRequest runs inside this setter and may assign
                            // CurrentState again, so the state after this call is whatever that
                            // nested assignment chose.
                            this.ProcessSaveRequest();
                        }
                        else
                        {
                            this.CurrentState = State.Dirty;
                        }
                    }
                    break;

                    case State.Stopping:
                    case State.Cancelling:
                    {
                        this.Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        tsStatus.Text = Resources.StoppingPleaseWait;
                        // On failure StopAll may assign Stopping again to retry, or Disconnected.
                        StopAll();
                    }
                    break;

                    case State.Closing:
                    {
                        // If we aren't currently connected, or we didn't send out a message we're waiting for, just shut down
                        if (!Connected || this._nIDWaiting < 0)
                        {
                            this.Close();
                        }
                        else
                        {
                            this.Cursor = Cursors.AppStarting;
                            EnableAllControls(false);
                            tsStatus.Text = Resources.StoppingPleaseWait;
                            StopAll();
                        }
                    }
                    break;
                }
            }
        }

        protected override void OnConnected()
        {
            base.OnConnected();
            CurrentState = State.Initializing;
        }

        protected override void OnDisconnected()
        {
            base.OnDisconnected();
            CurrentState = State.Disconnected;
        }

        /// <summary>
        /// Hiding and clearing the checkbox at load keeps it equal to _useCameraFocus, which stays
        /// false for these scanners, so it never makes GetStateDirtyOrClean report Dirty.
        /// </summary>
        private void OnFocusLimitsFormLoad(object sender, EventArgs e)
        {
            if (this.IsAPDIS)
            {
                this.chkUseCameraFocus.Visible = false;
                this.chkUseCameraFocus.Checked = false;
            }
        }

        private void OnCtrlFocusLimitChanged(object sender, FocusLimitEventArgs e)
        {
            DisplayFormat df = _session.Prefs.DisplayFormat;
            txtMin.Text = df.FormatLinearToString(e.Min);
            txtMax.Text = df.FormatLinearToString(e.Max);
            // Dragging the markers back to the received values returns the form to Clean.
            CurrentState = GetStateDirtyOrClean();
        }

        /// <summary>
        /// Shared by both text boxes. Parsing uses the current culture, and an out-of-range value
        /// is thrown so that it reaches the same handler as a parse failure. For example, with
        /// MinExtent 1 and MaxExtent 24, both 0.5 and 30 are rejected. Setting Cancel suppresses
        /// the Validated handler, so the slider is not updated.
        /// </summary>
        private void txtLimit_Validating(object sender, CancelEventArgs e)
        {
            TextBox txt = sender as TextBox;
            try
            {
                double r = double.Parse(txt.Text);
                if (r < focusLimitsCtrl.MinExtent || r > focusLimitsCtrl.MaxExtent)
                    throw new Exception(Resources.FocusLimitNotInRange);
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                MessageBox.Show(this, Resources.ErrorInValueEntered + ex.Message,  Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void txtMax_Validated(object sender, EventArgs e)
        {
            // Limit1 and Limit2 are unordered ends of the range, so the maximum box writes to
            // whichever end is currently larger: for Limit1 = 8 and Limit2 = 3 it replaces Limit1.
            // On a tie it replaces Limit2.
            if (focusLimitsCtrl.Limit1 > focusLimitsCtrl.Limit2)
                focusLimitsCtrl.Limit1 = double.Parse(txtMax.Text);
            else
                focusLimitsCtrl.Limit2 = double.Parse(txtMax.Text);
            
            CurrentState = GetStateDirtyOrClean();
        }

        private void txtMin_Validated(object sender, EventArgs e)
        {
            // Mirror of txtMax_Validated: the minimum box writes to the smaller end, and to Limit1
            // on a tie.
            if (focusLimitsCtrl.Limit1 > focusLimitsCtrl.Limit2)
                focusLimitsCtrl.Limit2 = double.Parse(txtMin.Text);
            else
                focusLimitsCtrl.Limit1 = double.Parse(txtMin.Text);
            
            CurrentState = GetStateDirtyOrClean();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.None; // don't close just yet, we might need to stop all!
            
            // Makes the closing process recursive (gets called twice) - allowing the StopAll messages to be sent
            // requiring two callbacks, before the form closes itself. Otherwise, you may end up with a race 
            // condition where the OnFocusLimits callback comes in the middle of the close operation.
            if (CurrentState == State.Closing)
            {
                Close();
            }
            else
            {
                // Cancel in the dialog below leaves the state unchanged, with the timer stopped.
                timerTimeout.Enabled = false;
                if (CurrentState == State.Dirty)
                {
                    switch (MessageBox.Show(this, Resources.AdjustedFocusLimitsClosing, Resources.ConfirmSave,
                                                MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                    {
                        case DialogResult.Cancel:
                            break;  // Simply break out of the switch if they don't actually want to close
                        case DialogResult.Yes:
                            CurrentState = State.CloseSave;
                            break;
                        case DialogResult.No:
                            CurrentState = State.Closing;
                            break;
                    }
                }
                else
                {
                    CurrentState = State.Closing;
                }
            }
        }

        /// <summary>
        /// Sends the smaller and larger of the two control limits as min and max, converted to
        /// linear units; Limit1 = 9 and Limit2 = 2 send 2 and 9. On success it returns the
        /// transaction ID, with the timer running and nextState left at Saving. On a negative error
        /// code it asks the user and sets nextState to Saving to retry or to Dirty to give up.
        /// ProcessSaveRequest applies nextState only when the return is 0 or less.
        /// </summary>
        private int SaveFocusLimits(ILRLock lockLR, out State nextState)
        {
            nextState = State.Saving;
            
            DisplayFormat df = _session.Prefs.DisplayFormat;
            double min = df.UserUnitsToLinearUnits(System.Math.Min(focusLimitsCtrl.Limit1, focusLimitsCtrl.Limit2));
            double max = df.UserUnitsToLinearUnits(System.Math.Max(focusLimitsCtrl.Limit1, focusLimitsCtrl.Limit2));

            int nID = _controller.SetFocusLimits(min, max, lockLR);
            if (nID < 0)
            {
                this.Cursor = Cursors.Default;
                ClrError e = (ClrError)nID;
                if (DialogResult.Retry == MessageBox.Show(this, Resources.CouldNotSetFocusLimits + ErrorLookup.ErrorToString(e),
                                                            Resources.CLRError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                {
                    nextState = State.Saving;
                }
                else
                {
                    nextState = State.Dirty;
                }
            }
            else
            {
                EnableAllControls(false);
                timerTimeout.Enabled = true;
            }
            return nID;
        }

        /// <summary>
        /// On failure, Retry re-enters this method through the Stopping case of the setter, while
        /// Cancel drops to Disconnected. On success only the timer is started.
        /// </summary>
        private void StopAll()
        {
            int nID = _controller.StopAll();
            if (nID < 0)
            {
                ClrError e = (ClrError)nID;
                if (DialogResult.Retry == MessageBox.Show(this, Resources.CouldNotSendStopMsgErr + ErrorLookup.ErrorToString(e),
                                                            Resources.CLRError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    CurrentState = State.Stopping;
                else
                    CurrentState = State.Disconnected;
            }
            else
                timerTimeout.Enabled = true;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // Saving runs the low-limit warning, the optional config write and the limit send, all
            // from the CurrentState setter.
            CurrentState = State.Saving;
        }
        #endregion

        #region CLR Callback Functions

        /// <summary>
        /// Controller callbacks may arrive off the UI thread, so the handler reposts itself with
        /// BeginInvoke and does its work on that second pass. Any message stops the timer,
        /// including one for another transaction.
        /// </summary>
        private void OnFocusLimits(object sender, ClrEventArgsTxn<ITxnClrFocusLimits> e)
        {

            if (this.InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrFocusLimits>>(OnFocusLimits), sender, e);
            }
            else
            {
                timerTimeout.Enabled = false;
                DisplayFormat df = _session.Prefs.DisplayFormat;
                // Only the reply to the awaited transaction drives state changes; other messages
                // are checked only for the code below.
                if (e.TransID == _nIDWaiting)
                {
                    if (e.Success)
                    {
                        switch (CurrentState)
                        {
                            case State.Clean:
                            case State.Closing:
                                break;  // Getting the focus limits before we need to is okay...we probably sent a final SENSOR_STOP that actually took, as it was on initialization.
                            // Initializing falls through to the Dirty and Saving handling: an
                            // initial read, a refresh and a save acknowledgement all replace the
                            // baseline with the reported limits and end in Clean.
                            case State.Initializing:

                            case State.Dirty:
                            case State.Saving:
                                //Update UI with received focus limits
                                focusLimitsCtrl.Limit1 = df.LinearUnitsToUserUnits(e.Txn.MinLimit);
                                focusLimitsCtrl.Limit2 = df.LinearUnitsToUserUnits(e.Txn.MaxLimit);

                                _rReceivedMin = df.LinearUnitsToUserUnits(e.Txn.MinLimit);
                                _rReceivedMax = df.LinearUnitsToUserUnits(e.Txn.MaxLimit);

                                // The slider range is widened downward when the controller reports
                                // a limit below the user-level floor. For example, a floor of 1.0
                                // and a received 0.5 give MinExtent 0.5, so the reported value
                                // lies inside the range.
                                if (_rReceivedMin < focusLimitsCtrl.MinExtent)
                                {
                                    focusLimitsCtrl.MinExtent = _rReceivedMin;
                                }

                                txtMin.Text = df.FormatLinearToString(_rReceivedMin);
                                txtMax.Text = df.FormatLinearToString(_rReceivedMax);
                                CurrentState = State.Clean;
                                break;

                            case State.CloseSave:
                                // Clearing the awaited ID makes the Closing case close the form at
                                // once instead of sending a stop.
                                this._nIDWaiting = -1;
                                this.CurrentState = State.Closing;
                                break;

                            case State.Cancelling:
                                this.CurrentState = State.Closing;
                                break;

                            case State.Stopping:
                                // After a stop, the state returns to Clean or Dirty according to
                                // the edits still pending.
                                this.CurrentState = GetStateDirtyOrClean();
                                break;
                        }
                    }
                    else
                    {
                        // A failed reply only reports the error; the state is left as it was, with
                        // the timer off.
                        MessageBox.Show(this, Resources.FailureRetrievingFocusLimits + e.Error.ErrorCode.ToString(), Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    // A message with this code updates the baseline, slider and text boxes the
                    // same way a reply does, but leaves CurrentState untouched.
                    if ((int)e.Txn.ClrCode == 0x110D)  //CLR_AF_PH2_RESTORED_DEFAULT_LIMITS
                    {
                        _rReceivedMin = df.LinearUnitsToUserUnits(e.Txn.MinLimit);
                        _rReceivedMax = df.LinearUnitsToUserUnits(e.Txn.MaxLimit);

                        if (_rReceivedMin < focusLimitsCtrl.MinExtent)
                        {
                            focusLimitsCtrl.MinExtent = _rReceivedMin;
                        }

                        focusLimitsCtrl.Limit1 = df.LinearUnitsToUserUnits(e.Txn.MinLimit);
                        focusLimitsCtrl.Limit2 = df.LinearUnitsToUserUnits(e.Txn.MaxLimit);

                        txtMin.Text = df.FormatLinearToString(_rReceivedMin);
                        txtMax.Text = df.FormatLinearToString(_rReceivedMax);
                    }
                }
            }
        }
        #endregion

        #region OnTimeOut

        /// <summary>
        /// Each waiting state offers Retry, which re-arms the timer to wait again without resending
        /// the request, or Cancel. Cancel gives up to Disconnected, except in CloseSave and
        /// Cancelling, which move on to Closing. Disconnected is not listed, so a tick in that
        /// state does nothing beyond the base handler.
        /// </summary>
        protected override void timerTimeout_Tick(object sender, EventArgs e)
        {
            base.timerTimeout_Tick(sender, e);
            timerTimeout.Enabled = false;

            switch (CurrentState)
            {
                case State.Initializing:
                {
                    if (DialogResult.Retry == MessageBox.Show(this, Resources.TimeoutRetrievingFocusLimits, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                        timerTimeout.Enabled = true;
                    else
                        CurrentState = State.Disconnected;
                }
                break;

                case State.Saving:
                {
                    if (DialogResult.Retry == MessageBox.Show(this, Resources.TimeoutWhileSavingFocusLimits, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                        timerTimeout.Enabled = true;
                    else
                        CurrentState = State.Disconnected;
                }
                break;

                case State.CloseSave:
                {
                    if (DialogResult.Retry == MessageBox.Show(this, Resources.TimeoutWhileSavingFocusLimits, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                        timerTimeout.Enabled = true;
                    else
                        this.CurrentState = State.Closing;
                }
                break;

                case State.Cancelling:
                    if (DialogResult.Retry == MessageBox.Show(this, Resources.TimeoutWhileStoppingOperation, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                        timerTimeout.Enabled = true;
                    else
                        this.CurrentState = State.Closing;
                    break;

                case State.Stopping:
                {
                    if (DialogResult.Retry == MessageBox.Show(this, Resources.TimeoutWhileStoppingOperation, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                        timerTimeout.Enabled = true;
                    else
                        CurrentState = State.Disconnected;
                }
                break;

                //
                // These states don't care at all about timeouts.
                //
                case State.Clean:
                case State.Dirty:
                case State.Closing:
                break;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Maximum focus distance in linear units by scanner type: for example, L200 gives 60 and
        /// L33i gives 50. Types not listed keep the previous _maxFocusLimit. The value is converted
        /// to user units for the slider's MaxExtent.
        /// </summary>
        private void SetMaxFocusForScannerType(ScannerType stIn)
        {
            switch (stIn)
            {
                case ScannerType.L100: _maxFocusLimit = 24; break;
                case ScannerType.L200: _maxFocusLimit = 60; break;
                case ScannerType.L50: case ScannerType.L30: case ScannerType.L20e: _maxFocusLimit = 30; break;
                case ScannerType.L33i: case ScannerType.L20f: case ScannerType.L50e: _maxFocusLimit = 50; break;
            }
            //max setting
            DisplayFormat df = _session.Prefs.DisplayFormat;
            focusLimitsCtrl.MaxExtent = df.LinearUnitsToUserUnits(_maxFocusLimit);
        }
        #endregion

        #region Other UI Event Handlers

        /// <summary>
        /// Any key press enables Apply before the text is validated, even if the value ends up
        /// unchanged; the next state assignment sets Apply again from Clean or Dirty.
        /// </summary>
        private void txtMax_KeyPress(object sender, KeyPressEventArgs e)
        {
            btnApply.Enabled = true;
        }

        private void txtMin_KeyPress(object sender, KeyPressEventArgs e)
        {
            btnApply.Enabled = true;
        }

        /// <summary>
        /// When camera focus is checked, EnableAllControls disables the limit inputs, because a
        /// save in that case restores the received limits instead of sending edits. Close and the
        /// checkbox are re-enabled afterward so the user can always leave or untick the box.
        /// </summary>
        private void SetUseCameraFocusForm()
        {
            // Regardless, close shouldn't be disabled.
            EnableAllControls(!chkUseCameraFocus.Checked);
            btnClose.Enabled = true;
            chkUseCameraFocus.Enabled = true;
        }

        private void chkUseCameraFocus_CheckedChanged(object sender, EventArgs e)
        {
            // During Initializing the state must wait for the OnFocusLimits reply, so a checkbox
            // change made while loading a true config value only refreshes enablement; any other
            // change recomputes Clean or Dirty.
            if(this.CurrentState == State.Initializing && this._useCameraFocus)
            {
                this.SetUseCameraFocusForm();
            }
            else
            {
                this.CurrentState = this.GetStateDirtyOrClean();
            }
        }
        #endregion

        #region Helper Functions
        /// <summary>
        /// Compares exact doubles against the received baseline and ignores which end is Limit1: a
        /// received 2 and 10 with Limit1 = 10 and Limit2 = 2 counts as Clean. A checkbox that
        /// differs from the config value is enough on its own to make the form Dirty.
        /// </summary>
        private State GetStateDirtyOrClean()
        {
            if (_rReceivedMax != System.Math.Max(focusLimitsCtrl.Limit1, focusLimitsCtrl.Limit2) ||
                _rReceivedMin != System.Math.Min(focusLimitsCtrl.Limit1, focusLimitsCtrl.Limit2) ||
                chkUseCameraFocus.Checked != _useCameraFocus)
            {
                return State.Dirty;
            }
            else
            {
                return State.Clean;
            }
        }

        /// <summary>
        /// Returns true without asking when the lower limit, in linear units, is at or above the
        /// threshold; otherwise it returns whether the user answered Yes. For example, on a scanner
        /// where IsAPDIS is false, a lower limit of 0.8 is below 1.0 and prompts.
        /// </summary>
        private bool WarnIfMinLimitLessThanThreshold()
        {
            double currentMin = _session.Prefs.DisplayFormat.UserUnitsToLinearUnits(System.Math.Min(focusLimitsCtrl.Limit1, focusLimitsCtrl.Limit2));
            double threshold = IsAPDIS ? 0.5 : 1.0;
            return !(currentMin < threshold) || DialogResult.Yes ==  MessageBox.Show(string.Format(UI6.Properties.Resources.LowFocusLimitWarning, threshold), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
        }

        private void ProcessSaveRequest()
        {
            // restoreFormState and nextFormState are applied in the finally block, so the early
            // return after a failed config write still applies the chosen state.
            bool restoreFormState = false;
            State nextFormState = this.CurrentState;
            try
            {
                // A 10-second lock covers the config write, the read-back and the limit send.
                // Without the lock, only a message is shown and no state is applied.
                using (ILRLock lockLR = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(10)))
                {
                    if (lockLR == null)
                    {
                        this.Cursor = Cursors.Default;
                        MessageBox.Show(this, Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // The config is written only when the checkbox differs from the value last
                        // read, and never for scanners where IsAPDIS is true.
                        if (this._useCameraFocus != this.chkUseCameraFocus.Checked)
                        {
                            // If the place where we would apply the auto focus been changed ...
                            if (!this.IsAPDIS)
                            {
                                ICfgGeneric cfg = null;
                                try
                                {
                                    cfg = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.PH2FEATURE, null, lockLR);
                                    // The boolean is stored as invariant-culture text, in the form
                                    // bool.Parse and bool.TryParse read back.
                                    cfg["AutoCameraFocus", "Enable"] = this.chkUseCameraFocus.Checked.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    ((ISynchronousCallWrapperInternal)this._controller.SynchronousCallWrapper).SetConfig(cfg, null, lockLR);
                                }
                                catch (Exception ex)
                                {
                                    this.Cursor = Cursors.Default;
                                    MError.Dismiss("Notified user.", ex);
                                    if (DialogResult.Retry == MessageBox.Show(this, Resources.CouldNotSetUseCameraFocus, Resources.CLRError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                                    {
                                        // Retry applies Saving, which reruns the warning and the
                                        // whole save from the setter.
                                        nextFormState = State.Saving;
                                    }
                                    else
                                    {
                                        nextFormState = State.Disconnected;
                                    }
                                    restoreFormState = true;
                                    return;
                                }

                                // Retrieve the value to know if it was changed or not
                                try
                                {
                                    // Reading the flag back confirms what the controller kept. If
                                    // it differs from the checkbox, the checkbox is set to match,
                                    // which raises its CheckedChanged handler and recomputes the
                                    // state.
                                    cfg = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.PH2FEATURE, null, lockLR);
                                    this._useCameraFocus = bool.Parse(cfg["AutoCameraFocus", "Enable"]);
                                }
                                catch (Exception ex)
                                {
                                    this.Cursor = Cursors.Default;
                                    this._useCameraFocus = false;
                                    MError.Dismiss("Missing Cfg Value: CFG_DSPHELPER,AutoCameraFocus,Enable. Used false as value.", ex);
                                }
                                if (this._useCameraFocus != this.chkUseCameraFocus.Checked)
                                {
                                    this.chkUseCameraFocus.Checked = this._useCameraFocus;
                                }
                                else
                                {
                                    this.SetUseCameraFocusForm();
                                }
                            }
                        }

                        // With camera focus on, the edited limits are discarded and the received
                        // ones are shown again instead of being sent.
                        State state = GetStateDirtyOrClean();
                        if (this._useCameraFocus)
                        {
                            this.RestoreFocusLimits();
                            restoreFormState = false; // we don't want to toggle back in this case.
                        }
                        else
                        {
                            if (state == State.Dirty)
                            {
                                State outState;
                                _nIDWaiting = SaveFocusLimits(lockLR, out outState);
                                // Zero or a negative code is treated as no request pending and
                                // applies the nextState from SaveFocusLimits. A positive ID leaves
                                // the state at Saving or CloseSave until OnFocusLimits or the
                                // timer acts.
                                if (_nIDWaiting <= 0)
                                {
                                    nextFormState = outState;
                                    restoreFormState = true;
                                }
                            }
                            else
                            {
                                // With nothing to send, Clean is applied directly.
                                nextFormState = state;
                                restoreFormState = true;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (restoreFormState)
                {
                    this.CurrentState = nextFormState;
                }
            }
        }

        /// <summary>
        /// Puts the slider and text boxes back to the last received limits and marks the form
        /// Clean.
        /// </summary>
        private void RestoreFocusLimits()
        {
            DisplayFormat df = _session.Prefs.DisplayFormat;
            this.focusLimitsCtrl.Limit1 = this._rReceivedMin;
            this.focusLimitsCtrl.Limit2 = this._rReceivedMax;

            this.txtMin.Text = df.FormatLinearToString(this._rReceivedMin);
            this.txtMax.Text = df.FormatLinearToString(this._rReceivedMax);

            this.CurrentState = State.Clean;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FocusLimitsForm));
            this.label1 = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtMin = new System.Windows.Forms.TextBox();
            this.txtMax = new System.Windows.Forms.TextBox();
            this.lblUOLM1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.focusLimitsCtrl = new AlbeNex.LR.UI6.FocusLimitsCtrl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.chkUseCameraFocus = new System.Windows.Forms.CheckBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Focus Limits:";
            // 
            // btnApply
            // 
            this.btnApply.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnApply.Location = new System.Drawing.Point(83, 202);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(178, 202);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(49, 117);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Minimum Limit:";
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(49, 148);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(78, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Maximum Limit:";
            // 
            // txtMin
            // 
            this.txtMin.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtMin.Location = new System.Drawing.Point(131, 114);
            this.txtMin.Name = "txtMin";
            this.txtMin.Size = new System.Drawing.Size(100, 20);
            this.txtMin.TabIndex = 6;
            this.txtMin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMin_KeyPress);
            this.txtMin.Validating += new System.ComponentModel.CancelEventHandler(this.txtLimit_Validating);
            this.txtMin.Validated += new System.EventHandler(this.txtMin_Validated);
            // 
            // txtMax
            // 
            this.txtMax.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.txtMax.Location = new System.Drawing.Point(131, 145);
            this.txtMax.Name = "txtMax";
            this.txtMax.Size = new System.Drawing.Size(100, 20);
            this.txtMax.TabIndex = 7;
            this.txtMax.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtMax_KeyPress);
            this.txtMax.Validating += new System.ComponentModel.CancelEventHandler(this.txtLimit_Validating);
            this.txtMax.Validated += new System.EventHandler(this.txtMax_Validated);
            // 
            // lblUOLM1
            // 
            this.lblUOLM1.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.lblUOLM1.AutoSize = true;
            this.lblUOLM1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.lblUOLM1.Location = new System.Drawing.Point(231, 117);
            this.lblUOLM1.Name = "lblUOLM1";
            this.lblUOLM1.Size = new System.Drawing.Size(38, 13);
            this.lblUOLM1.TabIndex = 8;
            this.lblUOLM1.Text = "UOLM";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(231, 148);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(38, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "UOLM";
            // 
            // focusLimitsCtrl
            // 
            this.focusLimitsCtrl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.focusLimitsCtrl.Limit1 = 5D;
            this.focusLimitsCtrl.Limit2 = 6.5D;
            this.focusLimitsCtrl.Location = new System.Drawing.Point(16, 29);
            this.focusLimitsCtrl.MaxExtent = 20D;
            this.focusLimitsCtrl.MinExtent = 1D;
            this.focusLimitsCtrl.Name = "focusLimitsCtrl";
            this.focusLimitsCtrl.NumTicks = 10;
            this.focusLimitsCtrl.SingleLimit = false;
            this.focusLimitsCtrl.Size = new System.Drawing.Size(308, 81);
            this.focusLimitsCtrl.TabIndex = 0;
            this.focusLimitsCtrl.TickImage = ((System.Drawing.Image)(resources.GetObject("focusLimitsCtrl.TickImage")));
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatus});
            this.statusStrip1.Location = new System.Drawing.Point(0, 234);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(336, 22);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatus
            // 
            this.tsStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.Size = new System.Drawing.Size(321, 17);
            this.tsStatus.Spring = true;
            this.tsStatus.Text = "Disconnected";
            this.tsStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkUseCameraFocus
            // 
            this.chkUseCameraFocus.AutoSize = true;
            this.chkUseCameraFocus.Location = new System.Drawing.Point(50, 171);
            this.chkUseCameraFocus.Name = "chkUseCameraFocus";
            this.chkUseCameraFocus.Size = new System.Drawing.Size(203, 17);
            this.chkUseCameraFocus.TabIndex = 12;
            this.chkUseCameraFocus.Text = "Automatic Focus Limits Using Camera";
            this.chkUseCameraFocus.UseVisualStyleBackColor = true;
            this.chkUseCameraFocus.CheckedChanged += new System.EventHandler(this.chkUseCameraFocus_CheckedChanged);
            // 
            // FocusLimitsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(336, 256);
            this.Controls.Add(this.chkUseCameraFocus);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblUOLM1);
            this.Controls.Add(this.txtMax);
            this.Controls.Add(this.txtMin);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.focusLimitsCtrl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(344, 245);
            this.MinimizeBox = false;
            this.Name = "FocusLimitsForm";
            this.ShowInTaskbar = false;
            this.Text = "Set Focus Limits";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    #endregion

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Slider with two unordered markers, Limit1 and Limit2, bounded by MinExtent and MaxExtent
        /// in user units; the form takes their minimum and maximum whenever it compares, warns or
        /// saves.
        /// </summary>
        private FocusLimitsCtrl focusLimitsCtrl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtMin;
        private System.Windows.Forms.TextBox txtMax;
        private System.Windows.Forms.Label lblUOLM1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.CheckBox chkUseCameraFocus;
    }
}
