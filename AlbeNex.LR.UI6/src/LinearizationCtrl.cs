/*
 * Drives a linearization dialog page for a controller through a queued state machine. Button
 * clicks, controller events and a timeout timer all assign CurrentState, whose setter posts
 * SetCurrentState to the UI thread. Each state's branch updates the controls, reads or writes the
 * linearization and waveform configs under a controller lock, or starts or stops a controller
 * operation. OnControllerConnect must run before any state is used: it subscribes the event
 * handlers, captures the internal controller and call wrapper, and replaces the synchronous call
 * timeout, and OnControllerDisconnect undoes these steps. Progress arrives through
 * OnLinearizationUpdate, and the final result through OnLinearization, which acts only on the
 * transaction ID held in _nIDWaiting. Level2Experienced users get the manual Linearization and
 * Waveform Options tabs, and every other user gets only the Auto Linearization tab.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI6.Properties;
using AlbeNex.LR.Core6;
using AlbeNex.LR.Comm;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Common;
using System.Threading;
using System.Windows.Forms.DataVisualization.Charting;
using AlbeNex.LR.UI;
using System.Collections.Generic;

namespace AlbeNex.LR.UI6
{
  internal partial class LinearizationCtrl : ClrCtrlBase
  {
    #region Enums

    /// <summary>
    /// Starting, StartingSR and Saving do synchronous config work and then queue the next state,
    /// and Closing saves and closes the form. Running, RunningSR and Stopping wait for a controller
    /// event or the timeout timer.
    /// </summary>
    enum State { Disconnected, Initializing, QueryingState, Starting, StartingSR, Running, RunningSR, Stopping, Stopped, Closing, Saving, Complete };

    #endregion // Enums

    #region Member Data

    ILog _log = LogManager.GetLogger();

    /// <summary>
    /// Same object as Controller, seen through the internal interface. It is set on the first
    /// connect and is used for the lock manager in OnControllerConnect and for AutoLinearize.
    /// </summary>
    IClrControllerMV300Internal _controller;
    CfgLinearization _cfgLin;
    /// <summary>
    /// Waveform config, fetched only for Level2 users during Initializing and null for everyone
    /// else. When it is null, UpdateConfig skips the waveform fields and the save steps do not
    /// write it.
    /// </summary>
    ICfgGeneric _cfgWaveform;

    /// <summary>
    /// Set when UpdateConfig(true) finds a waveform value that differs from the cached config. The
    /// waveform config is written back to the controller only while this is set, and it is cleared
    /// after each write.
    /// </summary>
    bool _waveformConfigChanged;
    /// <summary>
    /// Guards against subscribing or unsubscribing the controller events twice.
    /// </summary>
    bool _bControllerConnected;
    bool _bAutoStart;
    /// <summary>
    /// Keeps the AutoStart click to a single time. Once it is set, a finished or failed
    /// linearization moves to Closing instead of Stopped or Complete.
    /// </summary>
    bool _bAutoStarted;
    bool _fromAngCal;
    bool _initialIterateState;
    /// <summary>
    /// Set by a RefCheckFailed update during the current run, and reset each time Running is
    /// entered.
    /// </summary>
    bool _failedRefCheck;

    /// <summary>
    /// Backing value of CurrentState. It changes only when a posted SetCurrentState runs, or by
    /// direct assignment at the end of Initializing.
    /// </summary>
    State _state = State.Stopped;
    /// <summary>
    /// Last non-empty status text, reused when an update carries only an iteration number.
    /// </summary>
    string _lastStatus = "";

    /// <summary>
    /// Measures the time between arming the timeout timer and its tick, for the debug log.
    /// </summary>
    PerfTimer timerTimeoutCheck = new PerfTimer(false);
    /// <summary>
    /// Call wrapper timeout as it was before OnControllerConnect replaced it. It stays null when no
    /// lock could be taken, and disconnect then leaves the timeout unchanged.
    /// </summary>
    TimeSpan? _timeoutSave;
    /// <summary>
    /// Wrapper used for GetConfig and SetConfig with an explicit lock token; it is assigned only
    /// when OnControllerConnect obtains its lock.
    /// </summary>
    ISynchronousCallWrapperInternal _callWrapperInternal;

    #endregion // Member Data

    #region Constructor
    public LinearizationCtrl()
    {
      InitializeComponent();
      // Clears the designer's placeholder text from the auto-linearization status label.
      autoLinStatusLabel.Text = string.Empty;

      this._fromAngCal = false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// When true, a Start click is simulated the first time Initializing finishes or Stopped is
    /// entered, and the outcome of that run then closes the form.
    /// </summary>
    public bool AutoStart
    {
      get { return _bAutoStart; }
      set { _bAutoStart = value; }
    }

    /// <summary>
    /// When true, OnControllerConnect hides the Close button and moves the Linearize button into
    /// its place.
    /// </summary>
    public bool FromAngCal
    {
      get { return _fromAngCal; }
      set { _fromAngCal = value; }
    }

    /// <summary>
    /// Copied into both IterateInitialValue and IterateTimeConstant, in the config and in their
    /// check boxes, when Initializing runs.
    /// </summary>
    public bool InitialIterateState
    {
      get { return _initialIterateState; }
      set { _initialIterateState = value; }
    }

    #endregion // Properties

    #region Controller Connect/Disconnect
    public override void OnConnected()
    {
    }

    public override void OnDisconnected()
    {
      // Only queues the Disconnected state; the event subscriptions are left to
      // OnControllerDisconnect.
      CurrentState = State.Disconnected;
    }

    public override void OnControllerDisconnect()
    {
      if (_bControllerConnected) // protect against double-calling
      {
        base.OnControllerDisconnect();

        // Restores the call timeout saved in OnControllerConnect.
        if (_timeoutSave != null)
          Controller.SynchronousCallWrapper.Timeout = _timeoutSave.Value;

        // Removes the same four handlers that OnControllerConnect adds.
        Controller.OnLinearizationUpdate -= new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(OnLinearizationUpdate);
        Controller.OnLinearization -= new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(OnLinearization);

        // MV6.25
        Controller.OnGenerateSR -= new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>>(Controller_OnGenerateSR);
        Controller.OnGenerateSRUpdate -= new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>>(Controller_OnGenerateSRUpdate);

        _bControllerConnected = false;
      }
    }

    public override void OnControllerConnect()
    {
      // Runs on every connect, outside the subscription guard below.
      btnClose.Visible = !this.FromAngCal;
      if (this.FromAngCal)
        this.btnAutoLinearize.Location = this.btnClose.Location;

      // Subscribes only on the first connect after construction or after a disconnect, so a
      // handler is never attached twice.
      if (!_bControllerConnected)
      {
        base.OnControllerConnect();
        Controller.OnLinearizationUpdate += new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(OnLinearizationUpdate);
        Controller.OnLinearization += new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(OnLinearization);

        // MV6.25
        Controller.OnGenerateSR += new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>>(Controller_OnGenerateSR);
        Controller.OnGenerateSRUpdate += new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>>(Controller_OnGenerateSRUpdate);

        _bControllerConnected = true;
        _controller = Controller as IClrControllerMV300Internal;
      }

      // Waits up to 5 seconds for the controller lock. A null token means no lock, and then the
      // timeout is not changed and the internal call wrapper is not captured. The using block
      // disposes the token at the end.
      using (ILRLock lockToken = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5), null))
      {
        if (lockToken != null)
        {
          _timeoutSave = Controller.SynchronousCallWrapper.Timeout;
          // GeneralTimeout is read as milliseconds; for example, 15000 gives synchronous calls a
          // 15 second timeout while this control is connected.
          Controller.SynchronousCallWrapper.Timeout = TimeSpan.FromMilliseconds(Controller.Session.Prefs.GeneralTimeout);

          _callWrapperInternal = Controller.SynchronousCallWrapper as ISynchronousCallWrapperInternal;
        }
      }

      // Scaled by 1000 and shown with three decimals, so 0.0042 displays as 4.200.
      txtCurDev.Text = (Controller.Session.MostRecentLinearity * 1000).ToString("F3");

      ISessionMV300 session = Controller.Session as ISessionMV300;
      {
        // Same scaling for the maximum linearity kept by the MV300 session.
        txtCurMaxDev.Text = (session.MostRecentMaxLinearity * 1000).ToString("F3");
      }

      // The tab layout depends on the user level, so it is applied on each connect.
      InitMV330UI();
    }

    #endregion // Controller Connect/Disconnect

    #region UI Display
    void InitMV330UI()
    {
      // Level2Experienced is the only level that gets the manual tabs and controls; every other
      // level gets the auto-linearization layout.
      bool isLevel2 = Controller.Session.CurrentUserLevel == UserLevel.Level2Experienced;

      if (isLevel2)
      {
        // configuration is available to customer engineer when linearizing manually
        tabControl1.TabPages.Remove(tabpageAutoLinearization);
      }
      else // Available to customer via Auto-Lin button
      {
        // linearization operation is always on for auto-linearization without the dialog
        // and is not configurable
        tabControl1.TabPages.Remove(tabPageWaveformOptionsMV330);
        tabControl1.TabPages.Remove(tabPageLinearization);
        chkOperationLinearize.Checked = true;
        chkOperationIterateTimeConstant.Checked = false;
        chkOperationIterateInitialValue.Checked = false;
      }

      // Only a Level2 user can turn the Linearize operation off.
      chkOperationLinearize.Enabled = isLevel2;
      // Step plotting is always hidden and unchecked, and the plot group itself is shown only to
      // Level2 users.
      chkPlotStep.Visible = false;
      chkPlotStep.Checked = false;
      groupBox1.Visible = isLevel2;
    }
    #endregion // UI Display

    #region Linearizer State Control
    /// <summary>
    /// Starts the state machine: Initializing reads the configs when the connection is up, and
    /// otherwise the control is shown as Disconnected.
    /// </summary>
    public void Initialize()
    {
      if (!Controller.Session.Connection.Connected)
      {
        CurrentState = State.Disconnected;
      }
      else
      {
        CurrentState = State.Initializing;
      }
    }

    /// <summary>
    /// Reading returns the state at once, but writing only posts SetCurrentState with BeginInvoke,
    /// so the new state takes effect after the current message finishes. Code that sets a state and
    /// then reads CurrentState still sees the old state. Setting a state from inside
    /// SetCurrentState therefore queues the next step rather than recursing.
    /// </summary>
    State CurrentState
    {
      get { return _state; }

      set
      {
        BeginInvoke(new SetStateFunc(SetCurrentState), value);
      }
    }

    /// <summary>
    /// Delegate type used to post SetCurrentState through BeginInvoke.
    /// </summary>
    delegate void SetStateFunc(State stateNew);

    /// <summary>
    /// Applies a state on the UI thread. It stores and logs the state, stops any running timeout
    /// timer, and then runs that state's branch, which may post a further state.
    /// </summary>
    void SetCurrentState(State value)
    {
      bool isLevel2 = Controller.Session.CurrentUserLevel == UserLevel.Level2Experienced;

      _state = value;

      _log.DebugFormat("Setting state to {0}", _state);

      // Every state starts with the timeout timer stopped, and the branches that wait re-arm it
      // with a 30 second interval.
      EnableTimeoutTimer(false);

      switch (value)
      {
        case State.Disconnected:
          {
            Parent.Cursor = Cursors.Default;
            // Non-Level2 users keep the Close button usable while disconnected, while Level2 users
            // have all controls disabled.
            if (!isLevel2)
            {
              btnAutoLinearize.Enabled = false;
              btnClose.Enabled = true;
            }
            else
            {
              EnableAllControls(false);
            }
            btnStart.Text = Resources.Start;
            btnAutoLinearize.Text = Resources.Start;
            lblPleaseWait.Visible = false;
            txtStatus.Text = "";
            // -1 marks that no transaction is awaited; OnLinearization acts only on a response
            // whose ID equals this field.
            _nIDWaiting = -1;
            break;
          }

        case State.Initializing:
          {
            Parent.Cursor = Cursors.AppStarting;
            EnableAllControls(false);
            EnableClose(false);
            btnStart.Text = Resources.Start;
            btnAutoLinearize.Text = Resources.Start;
            try
            {
              lblPleaseWait.Text = Resources.InitializingPleaseWait;
              autoLinStatusLabel.Text = Resources.InitializingPleaseWait;
              txtStatus.Text = "";
              lblPleaseWait.Visible = true;
              Parent.Cursor = Cursors.AppStarting;

              // 30000 ms gives the controller 30 seconds to answer before timerTimeout_Tick offers
              // Retry or Cancel.
              timerTimeout.Interval = 30000;
              EnableTimeoutTimer(true);
              // Waits up to 10 seconds for the lock. The waveform config is cleared first, so a
              // failed lock or a non-Level2 user leaves it null.
              using (ILRLock token = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(10), null))
              {
                _cfgWaveform = null;
                if (token != null)
                {
                  // Fetches the current linearization config into the cache that fills the
                  // controls below.
                  _cfgLin = (CfgLinearization)_callWrapperInternal.GetConfig(ConfigType.CONFIG_TYPE_LINEARIZATION_MV300, null, token);
                  if (Controller.Session.CurrentUserLevel == UserLevel.Level2Experienced)
                    _cfgWaveform = _callWrapperInternal.GetConfig(AlbeNex.LR.Core.ConfigType.CONFIG_TYPE_WAVEFORM, null, token);
                }
                else
                {
                  // failed to get a lock
                  Parent.Cursor = Cursors.Default;
                  EnableTimeoutTimer(false);
                  MessageBox(Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
              }
              _waveformConfigChanged = false;

              EnableTimeoutTimer(false);

              // The iterate flags come from InitialIterateState and Linearize is forced on, in
              // both the config and the check boxes, before UpdateConfig(false) fills the
              // remaining fields.
              _cfgLin.IterateInitialValue = _initialIterateState;
              _cfgLin.IterateTimeConstant = _initialIterateState;
              _cfgLin.Linearize = true;

              chkOperationIterateInitialValue.Checked = this._initialIterateState;
              chkOperationIterateTimeConstant.Checked = this._initialIterateState;
              chkOperationLinearize.Checked = true;

              // Copies the config into the controls. For a non-Level2 user, the iterate check
              // boxes end up cleared and Linearize stays checked.
              UpdateConfig(false);

              Parent.Cursor = Cursors.Default;
              EnableAllControls(true);
              EnableExecutingControls(true, true);
              btnStart.Text = Resources.Start;
              btnAutoLinearize.Text = Resources.Start;

              btnAutoLinearize.Enabled = true;
              _nIDWaiting = -1;

              lblPleaseWait.Visible = false;

              // With AutoStart, the Start click is simulated here while _state is still
              // Initializing, which btnStart_Click accepts. The click posts Starting, which runs
              // after this branch has set _state to Stopped.
              if (_bAutoStart && !_bAutoStarted)
              {
                _bAutoStarted = true;
                btnStart_Click(this, new EventArgs());
              }

              autoLinStatusLabel.Text = Resources.AutoLinearizationInitialized;
              // Assigned directly instead of through CurrentState, so the Stopped branch does not
              // run, does not repeat the auto-start and does not overwrite the status label.
              _state = State.Stopped;
            }
            catch (Exception e)
            {
              // Any exception while reading or applying the config, including a parse failure, is
              // shown to the user, and the dialog is then sent to Closing.
              Parent.Cursor = Cursors.Default;
              MessageBox(string.Format(Resources.ErrorInitializingLinearization, e.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
              CurrentState = State.Closing;
              MError.Dismiss(e);
            }
            break;
          }

        case State.Starting:
          {
            Parent.Cursor = Cursors.AppStarting;
            EnableAllControls(true);
            EnableExecutingControls(false, false);

            // Checks the current control values against the cached config before anything is sent.
            // A parse error or a bad DC value cancels the start and returns to Stopped.
            if (!ValidateConfig(Resources.ErrorStartingLinearization)) // validation check
            {
              CurrentState = State.Stopped;
              return;
            }

            btnStart.Text = Resources.Stop;
            btnAutoLinearize.Text = Resources.Stop;
            try
            {
              Parent.Cursor = Cursors.AppStarting;
              lblPleaseWait.Text = Resources.PleaseWaitDuringLinearization;
              txtStatus.Text = Resources.WritingConfgValuesToCLR;
              autoLinStatusLabel.Text = Resources.WritingConfgValuesToCLR;
              lblPleaseWait.Visible = true;

              timerTimeout.Interval = 30000;
              EnableTimeoutTimer(true);

              // Under the lock, the config is fetched again, the control values are applied on top
              // of it, and the result is written back. The waveform config is written only if
              // UpdateConfig saw a change.
              using (ILRLock token = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(10), null))
              {
                if (token != null)
                {
                  _cfgLin = (CfgLinearization)_callWrapperInternal.GetConfig(ConfigType.CONFIG_TYPE_LINEARIZATION_MV300, null, token);
                  UpdateConfig(true);
                  _callWrapperInternal.SetConfig(_cfgLin, null, token);
                  if (_cfgWaveform != null && _waveformConfigChanged)
                  {
                    _callWrapperInternal.SetConfig(_cfgWaveform, null, token);
                    _waveformConfigChanged = false;
                  }
                }
                else
                {
                  // failed to get a lock
                  EnableTimeoutTimer(false);
                  Parent.Cursor = Cursors.Default;
                  MessageBox(Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                  // A failed lock aborts the start, and the early return skips the Running
                  // transition.
                  CurrentState = State.Stopped;
                  return;
                }
              }

              EnableTimeoutTimer(false);
              Parent.Cursor = Cursors.Default;
              // Queued, so Running starts the controller operation after this branch ends.
              CurrentState = State.Running;
            }
            catch (Exception e)
            {
              MessageBox(string.Format(Resources.ErrorStartingLinearization, e.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
              // An exception here leads to Stopping, which calls StopAll on the controller and
              // waits for its response.
              CurrentState = State.Stopping;
              Parent.Cursor = Cursors.Default;
              MError.Dismiss(e);
            }
            break;
          }

        case State.StartingSR:
          {
            Parent.Cursor = Cursors.AppStarting;
            EnableAllControls(true);
            EnableExecutingControls(false, false);

            if (!ValidateConfig(Resources.ErrorInitializingStepResponseGeneration)) // validation check
            {
              CurrentState = State.Stopped;
              return;
            }

            // nextState collects the outcome, so the single assignment after the try posts either
            // RunningSR or Stopped. The lock-failure path posts Stopped and returns early.
            State nextState = State.RunningSR;
            try
            {
              Parent.Cursor = Cursors.AppStarting;
              lblPleaseWait.Text = Resources.PleaseWaitDuringStepResponseGeneration;
              txtStatus.Text = Resources.WritingConfgValuesToCLR;
              lblPleaseWait.Visible = true;

              timerTimeout.Interval = 30000;
              EnableTimeoutTimer(true);

              using (ILRLock token = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(10), null))
              {
                if (token != null)
                {
                  _cfgLin = (CfgLinearization)_callWrapperInternal.GetConfig(ConfigType.CONFIG_TYPE_LINEARIZATION_MV300, null, token);
                  UpdateConfig(true);
                  _callWrapperInternal.SetConfig(_cfgLin, null, token);
                  if (_cfgWaveform != null && _waveformConfigChanged)
                  {
                    _callWrapperInternal.SetConfig(_cfgWaveform, null, token);
                    _waveformConfigChanged = false;
                  }
                }
                else
                {
                  // failed to get a lock
                  EnableTimeoutTimer(false);
                  Parent.Cursor = Cursors.Default;
                  MessageBox(Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                  nextState = State.Stopped;
                  CurrentState = nextState;
                  return;
                }
              }

              EnableTimeoutTimer(false);
              Parent.Cursor = Cursors.Default;
              nextState = State.RunningSR;
            }
            catch (Exception e)
            {
              // Unlike Starting, an exception here goes straight to Stopped without calling
              // StopAll.
              MessageBox(string.Format(Resources.ErrorInitializingStepResponseGeneration, e.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
              nextState = State.Stopped;
              Parent.Cursor = Cursors.Default;
              MError.Dismiss(e);
            }

            CurrentState = nextState;
            break;
          }

        case State.Running:
          Parent.Cursor = Cursors.AppStarting;
          EnableAllControls(true);
          EnableExecutingControls(false, false);
          btnStart.Text = Resources.Stop;
          btnAutoLinearize.Text = Resources.Stop;

          _failedRefCheck = false; // indicates whether we had a ref check failure

          // key off user level to decide what level of functionality interface should have
          if (isLevel2)
          {
            // Level2 users run the configured manual linearization; the returned transaction ID is
            // the one OnLinearization waits for.
            _nIDWaiting = Controller.Linearize();
          }
          else
          {
            // Other users run the controller's auto-linearization, and its transaction ID is
            // stored the same way.
            _nIDWaiting = _controller.AutoLinearize();
          }
          lblPleaseWait.Visible = true;

          break;

        case State.RunningSR:
          Parent.Cursor = Cursors.AppStarting;
          EnableAllControls(true);
          EnableExecutingControls(false, false);
          btnStart.Text = Resources.Stop;
          btnAutoLinearize.Text = Resources.Stop;

          // The step response transaction ID is stored the same way, and its result arrives
          // through Controller_OnGenerateSR.
          _nIDWaiting = Controller.GenerateStepResponse();
          lblPleaseWait.Visible = true;
          break;

        case State.Stopped:
          Parent.Cursor = Cursors.Default;
          EnableAllControls(true);
          EnableExecutingControls(true, true);
          btnStart.Text = Resources.Start;
          btnAutoLinearize.Text = Resources.Start;
          autoLinStatusLabel.Text = Resources.AutoLinearizationStopped;
          btnAutoLinearize.Enabled = true;

          _nIDWaiting = -1;
          lblPleaseWait.Visible = false;

          // Same one-time auto-start as in Initializing, for the case where Stopped is reached
          // first.
          if (_bAutoStart && !_bAutoStarted)
          {
            _bAutoStarted = true;
            btnStart_Click(this, new EventArgs());
          }
          break;

        case State.Stopping:
          Parent.Cursor = Cursors.WaitCursor;
          EnableAllControls(false);
          EnableClose(false);

          btnAutoLinearize.Enabled = false;

          btnStart.Text = Resources.Start;
          lblPleaseWait.Text = Resources.StoppingLinearizationPleaseWait;
          autoLinStatusLabel.Text = Resources.StoppingLinearizationPleaseWait;
          btnAutoLinearize.Text = Resources.Start;
          lblPleaseWait.Visible = true;

          // Asks the controller to stop. OnLinearization moves to Stopped when any response
          // arrives, and the 30 second timer armed below covers the case where no response comes.
          Controller.StopAll();

          timerTimeout.Interval = 30000;
          EnableTimeoutTimer(true);
          break;

        case State.Closing:
          Parent.Cursor = Cursors.WaitCursor;
          EnableAllControls(false);
          EnableClose(false);
          btnStart.Text = Resources.Start;
          btnAutoLinearize.Text = Resources.Start;

          // Saves the current control values to the controller the same way Starting does.
          // Afterwards it stops the synchronous calls and closes the form, even when the save
          // failed or no lock was obtained.
          lblPleaseWait.Text = Resources.SavingLinearizationPleaseWait;
          autoLinStatusLabel.Text = Resources.SavingLinearizationPleaseWait;
          lblPleaseWait.Visible = true;
          try
          {
            Parent.Cursor = Cursors.AppStarting;
            timerTimeout.Interval = 30000;
            EnableTimeoutTimer(true);
            using (ILRLock token = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(10), null))
            {
              if (token != null)
              {
                _cfgLin = (CfgLinearization)_callWrapperInternal.GetConfig(ConfigType.CONFIG_TYPE_LINEARIZATION_MV300, null, token);
                UpdateConfig(true);
                _callWrapperInternal.SetConfig(_cfgLin, null, token);
                if (_cfgWaveform != null && _waveformConfigChanged)
                {
                  _callWrapperInternal.SetConfig(_cfgWaveform, null, token);
                  _waveformConfigChanged = false;
                }
              }
              else
              {
                // failed to get a lock
                EnableTimeoutTimer(false);
                Parent.Cursor = Cursors.Default;
                MessageBox(Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
            EnableTimeoutTimer(false);
            Parent.Cursor = Cursors.Default;
          }
          catch (Exception e)
          {
            EnableTimeoutTimer(false);
            Parent.Cursor = Cursors.Default;
            MError.Dismiss(e);
          }
          // Runs after the save, whatever the save's outcome.
          Controller.SynchronousCallWrapper.StopAll();
          CloseForm();
          break;

        case State.Saving:
          Parent.Cursor = Cursors.WaitCursor;
          EnableAllControls(false);
          EnableClose(false);
          btnStart.Text = Resources.Start;
          btnAutoLinearize.Text = Resources.Start;

          // Same save as Closing, but the dialog stays open and returns to Stopped; OnApplyClicked
          // leads here.
          lblPleaseWait.Text = Resources.SavingLinearizationPleaseWait;
          lblPleaseWait.Visible = true;
          autoLinStatusLabel.Text = Resources.SavingLinearizationPleaseWait;

          try
          {
            Parent.Cursor = Cursors.AppStarting;
            timerTimeout.Interval = 30000;
            EnableTimeoutTimer(true);
            using (ILRLock token = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(10), null))
            {
              if (token != null)
              {
                _cfgLin = (CfgLinearization)_callWrapperInternal.GetConfig(ConfigType.CONFIG_TYPE_LINEARIZATION_MV300, null, token);
                UpdateConfig(true);
                _callWrapperInternal.SetConfig(_cfgLin, null, token);
                if (_cfgWaveform != null && _waveformConfigChanged)
                {
                  _callWrapperInternal.SetConfig(_cfgWaveform, null, token);
                  _waveformConfigChanged = false;
                }
              }
              else
              {
                // failed to get a lock
                EnableTimeoutTimer(false);
                Parent.Cursor = Cursors.Default;
                MessageBox(Resources.UnableToAcquireLock, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }
            EnableTimeoutTimer(false);
            Parent.Cursor = Cursors.Default;
          }
          catch (Exception e)
          {
            Parent.Cursor = Cursors.Default;
            MError.Dismiss(e);
          }
          EnableAllControls(true);
          EnableClose(true);
          CurrentState = State.Stopped;
          break;

        case State.Complete:
          Parent.Cursor = Cursors.Default;
          EnableAllControls(true);
          EnableExecutingControls(true, true);
          btnStart.Text = Resources.Start;
          btnAutoLinearize.Text = Resources.Start;
          // Like Stopped, but shows a completion message and does not auto-start.
          autoLinStatusLabel.Text = Resources.AutoLinearizationComplete;
          btnAutoLinearize.Enabled = true;

          _nIDWaiting = -1;
          lblPleaseWait.Visible = false;
          break;
      }
    }

    /// <summary>
    /// Start toggles. From Stopped, Complete or Initializing it resets the counters and starts;
    /// from any other state it stops. Initializing is accepted for the simulated AutoStart click,
    /// which runs while _state is still Initializing.
    /// </summary>
    void btnStart_Click(object sender, EventArgs e)
    {
      if ((CurrentState == State.Stopped) || (CurrentState == State.Initializing) || (CurrentState == State.Complete))
      {
        txtCurInTol.Text = "0";
        txtCurIter.Text = "0";
        CurrentState = State.Starting;
      }
      else
      {
        CurrentState = State.Stopping;
      }
    }

    // The validation pass of UpdateConfig; a field that does not parse is reported with errorFormat.
    bool ValidateConfig(string errorFormat)
    {
      try
      {
        return UpdateConfig(true);
      }
      catch (Exception ex)
      {
        // The caller's format string is filled with the exception text, for example a
        // FormatException from float.Parse when a field is empty.
        MessageBox(string.Format(errorFormat, ex.Message), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        MError.Dismiss(ex);
        return false;
      }
    }

    /// <summary>
    /// With bUpdate true, parses the controls into _cfgLin and _cfgWaveform, returning false only
    /// for a bad DC value and throwing on any other parse failure. With bUpdate false, copies the
    /// cached configs into the controls. A null config is skipped in either direction.
    /// </summary>
    bool UpdateConfig(bool bUpdate)
    {
      bool isLevel2 = Controller.Session.CurrentUserLevel == UserLevel.Level2Experienced;

      if (_cfgLin != null)
      {
        if (bUpdate)
        {
          // Goal deviation is typed in kHz and stored divided by 1000, so 5 becomes 0.005.
          // CurrentError is scaled the same way from the read-only current deviation box.
          _cfgLin.ErrorCriterion = (float.Parse(txtGoalDev.Text) / 1000);
          _cfgLin.InTolIterations = (int.Parse(txtInTolIter.Text));
          _cfgLin.MaxIterations = (int.Parse(txtMaxIter.Text));
          _cfgLin.CurrentError = (float.Parse(txtCurDev.Text) / 1000);

          // Plot and iterate flags are forced off for non-Level2 users, whatever the check boxes
          // show.
          _cfgLin.PlotWaveform = isLevel2 && chkPlotWaveform.Checked;
          _cfgLin.PlotIFM = isLevel2 && chkPlotIFM.Checked;

          _cfgLin.IterateInitialValue = isLevel2 && chkOperationIterateInitialValue.Checked; // mv6.30
          _cfgLin.IterateTimeConstant = isLevel2 && chkOperationIterateTimeConstant.Checked; // mv6.30
          _cfgLin.Linearize = chkOperationLinearize.Checked; // mv6.30

          // Stored as typed, without the division by 1000 that the other deviation fields get.
          _cfgLin.LinValueThreshold = float.Parse(textBoxMaxDevAllowed.Text); // mv6.30
        }
        else
        {
          // Reverse scaling, so 0.005 in the config shows as 5.
          txtGoalDev.Text = (1000.0F * _cfgLin.ErrorCriterion).ToString();
          txtMaxIter.Text = _cfgLin.MaxIterations.ToString();
          txtInTolIter.Text = _cfgLin.InTolIterations.ToString();

          txtCurInTol.Text = "0";
          txtCurIter.Text = "0";

          chkPlotWaveform.Checked = isLevel2 && _cfgLin.PlotWaveform;
          chkPlotIFM.Checked = isLevel2 && _cfgLin.PlotIFM;
          chkPlotStep.Checked = false;

          /*  mv6.30 - moved to different controls */

          textBoxMaxDevAllowed.Text = _cfgLin.LinValueThreshold.ToString();
          chkOperationIterateInitialValue.Checked = isLevel2 && _cfgLin.IterateInitialValue;
          chkOperationIterateTimeConstant.Checked = isLevel2 && _cfgLin.IterateTimeConstant;
          // Linearize is always shown checked for non-Level2 users.
          chkOperationLinearize.Checked = _cfgLin.Linearize || !isLevel2;

          // The progress bar starts out sized for the linearize loop, and OnLinearizationUpdate
          // resizes it for each phase.
          progressbar.Maximum = _cfgLin.MaxIterations;
        }
      }

      if (_cfgWaveform != null)
      {
        // Waveform Board group
        if (bUpdate)
        {
          // Each waveform field ORs into _waveformConfigChanged when its string differs from the
          // cached value, and then overwrites that value. The source is stored as the combo index:
          // 0 for File and 1 for DC Value.
          _waveformConfigChanged |= (_cfgWaveform["Waveform Board", "WaveformSource"] != cboxWaveformSrcMV300.SelectedIndex.ToString());
          _cfgWaveform["Waveform Board", "WaveformSource"] = cboxWaveformSrcMV300.SelectedIndex.ToString();

          _waveformConfigChanged |= (_cfgWaveform["Waveform Board", "WaveformFile"] != txtWaveformFileMV300.Text);
          _cfgWaveform["Waveform Board", "WaveformFile"] = txtWaveformFileMV300.Text;

          int dcValue;
          // The DC value must parse as an integer before it is stored. Otherwise the user is told
          // and the method returns false, with the source and file already updated in the cache.
          if (!int.TryParse(txtDCValueMV300.Text, out dcValue))
          {
            MessageBox(string.Format(Resources.InvalidLinCfgValue, "DC Waveform Value"), null, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
          }
          _waveformConfigChanged |= (_cfgWaveform["Waveform Board", "WaveformValDC"] != txtDCValueMV300.Text);
          _cfgWaveform["Waveform Board", "WaveformValDC"] = txtDCValueMV300.Text;
        }
        else
        {
          // The stored source is parsed back into the combo index. When the index changes, this
          // fires the handler that enables the matching text box.
          cboxWaveformSrcMV300.SelectedIndex = int.Parse(_cfgWaveform["Waveform Board", "WaveformSource"]);
          txtWaveformFileMV300.Text = _cfgWaveform["Waveform Board", "WaveformFile"];
          txtDCValueMV300.Text = _cfgWaveform["Waveform Board", "WaveformValDC"];
        }
      }
      return true;
    }

    /// <summary>
    /// Enables or disables the inputs that must not change while an operation runs, and separately
    /// the OK, Close and Apply buttons.
    /// </summary>
    void EnableExecutingControls(bool bEnable, bool bEnableOKClose)
    {
      bool isLevel2 = Controller.Session.CurrentUserLevel == UserLevel.Level2Experienced;

      txtGoalDev.Enabled =
      txtMaxIter.Enabled =
      txtInTolIter.Enabled =

      chkPlotWaveform.Enabled =
      chkPlotIFM.Enabled =
      chkPlotStep.Enabled =

      chkOperationIterateInitialValue.Enabled =
      chkOperationIterateTimeConstant.Enabled = bEnable;

      // The Linearize check box is editable only by Level2 users.
      chkOperationLinearize.Enabled = (bEnable && isLevel2);

      EnableOK(bEnableOKClose);
      EnableClose(bEnableOKClose);
      // The Apply button is looked up by the name btnApply.
      this.EnableCtrlNamed("btnApply", bEnableOKClose);

      cboxWaveformSrcMV300.Enabled = bEnable;
      txtWaveformFileMV300.Enabled = bEnable;
      txtDCValueMV300.Enabled = bEnable;

      chkOperationIterateInitialValue.Enabled = bEnable;
      chkOperationIterateTimeConstant.Enabled = bEnable;
      chkOperationLinearize.Enabled = bEnable;
    }

    #endregion // Linearizer State Control

    #region Controller Event Handlers

    /// <summary>
    /// While Running, updates the status, deviations, iteration counters and progress bar. While
    /// Stopped or Complete, it still refreshes the deviation boxes from late updates.
    /// </summary>
    void OnLinearizationUpdate(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
    {
      try
      {
        // Controller events can arrive on another thread, so the call is re-posted to the UI
        // thread with the same arguments.
        if (InvokeRequired)
        {
          BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(OnLinearizationUpdate), sender, e);
          return;
        }
      }
      catch (Exception ex)
      {
        // This can happen when a windowing handle does not exist yet for the form.
        // This may occur while the form is disposing, or while loading.
        MError.Dismiss("Linearize update notification message received on window without handle yet, safe to ignore", ex);
        return;
      }

      if (e.Success)
      {
        if (CurrentState == State.Running)
        {
          bool isLevel2 = (Controller.Session.CurrentUserLevel == UserLevel.Level2Experienced);
          TxnClrLinearization txn = e.Txn as TxnClrLinearization;

          // Keep Track of Ref check Failures
          if (e.Txn.Status == "RefCheckFailed")
          {
            _failedRefCheck = true;  // indicate that this linearization had a Ref check failure
          }
          if (e.Txn.Status == "OnIterateInitialValue")
          {
            // Phase markers only resize the progress bar and leave the auto-linearization label
            // alone: 100 steps for the initial value, 60 for the time constant, and MaxIterations
            // for either linearize phase.
            progressbar.Maximum = 100;
          }
          else if (e.Txn.Status == "OnIterateTimeConstant")
          {
            progressbar.Maximum = 60;
          }
          else if (e.Txn.Status == "OnLinearize")
          {
            progressbar.Maximum = _cfgLin.MaxIterations;
          }
          else if (e.Txn.Status == "OnLinearize2")
          {
            progressbar.Maximum = _cfgLin.MaxIterations;
          }
          else if (e.Txn.Status.Length > 0)
          {
            // Any other non-empty status, including RefCheckFailed, becomes the label text and is
            // remembered. An update with an empty status and a positive iteration shows the
            // remembered text plus the count, so status S at iteration 3 reads "S, iteration 3".
            autoLinStatusLabel.Text = e.Txn.Status;
            _lastStatus = autoLinStatusLabel.Text;
          }
          else if (e.Txn.CurIteration > 0)
          {
            autoLinStatusLabel.Text = _lastStatus + ", iteration " + e.Txn.CurIteration.ToString();
          }

          // mv6.25 - Cur max linearity for 2 head support
          if (e.Txn.CurDeviation > 0)
          {
            // A zero or negative deviation leaves the previous value shown.
            txtCurDev.Text = (e.Txn.CurDeviation * 1000).ToString("F3");
          }

          if (e.Txn.Status.Length > 0)
          {
            txtStatus.Text = e.Txn.Status;
          }

          if (e.Txn.CurIteration != 0)
          {
            // The in-tolerance count is shown for any nonzero iteration.
            txtCurInTol.Text = e.Txn.CurInTol.ToString();
          }

          if (e.Txn.CurIteration > 0)
          {
            txtCurIter.Text = e.Txn.CurIteration.ToString();
          }

          // mv6.25 - Cur max linearity for 2 head support
          if (txn.CurMaxDeviation > 0)
          {
            txtCurMaxDev.Text = (txn.CurMaxDeviation * 1000).ToString("F3");
          }

          if (e.Txn.CurIteration < progressbar.Maximum)
          {
            // Only iterations below Maximum are applied, which keeps Value inside the bar's range.
            progressbar.Value = e.Txn.CurIteration;
          }
        }

        // might still get update txns even after we stop, so check explicitly for that case
        if (CurrentState == State.Stopped ||
          CurrentState == State.Complete)
        {
          ISessionMV300 session = Controller.Session as ISessionMV300;
          TxnClrLinearization txn = e.Txn as TxnClrLinearization;

          if (e.Txn.CurDeviation > 0)
          {
            txtCurDev.Text = (e.Txn.CurDeviation * 1000).ToString("F3");
          }

          if (txn.CurMaxDeviation > 0)
          {
            txtCurMaxDev.Text = (txn.CurMaxDeviation * 1000).ToString("F3");
          }
          else
          {
            // When the update carries no max deviation, the display falls back to the session's
            // most recent value.
            txtCurMaxDev.Text = (session.MostRecentMaxLinearity * 1000).ToString("F3");
          }
        }
      }
    }

    void OnLinearization(object sender, ClrEventArgsTxn<ITxnClrLinearization> e)
    {
      // Gives the final result of a linearization transaction, re-posted to the UI thread the same
      // way as the update handler.
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrLinearization>>(OnLinearization), sender, e);
        return;
      }

      // we might still get a (delayed) response even after we stop, so quietly ignore it
      if (CurrentState == State.Stopping)
      {
        // Any response while Stopping, whatever its ID, ends the stop and cancels the stop
        // timeout.
        EnableTimeoutTimer(false);
        CurrentState = State.Stopped;
        return;
      }
      if (CurrentState == State.Stopped || CurrentState == State.Complete)
      {
        return;
      }

      // only worry about the response we are waiting for, ignore all others
      if (e.TransID == _nIDWaiting)
      {
        if (!e.Success)
        {
          txtStatus.Text = "";
          // On failure, an error box appears only if the run was Running. An auto-started run then
          // closes the form, and any other run returns to Stopped.
          if (CurrentState == State.Running)
          {
            MessageBox(Resources.LinearizationFailedErrorWas + e.Error.ErrorString, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            txtStatus.Text = Resources.Failed;
          }
          CurrentState = (_bAutoStarted ? State.Closing : State.Stopped);
        }
        else
        {
          txtStatus.Text = Resources.Done;
          // Posted, so the checks below still run in the current state. An auto-started run
          // closes, and any other run goes to Complete.
          CurrentState = (_bAutoStarted ? State.Closing : State.Complete);

          bool isLevel2 = Controller.Session.CurrentUserLevel == UserLevel.Level2Experienced;
          TxnClrLinearization txn = e.Txn as TxnClrLinearization;
          if (isLevel2)
          {
            // as a level2, warnings are recommended, but still allow the user to accept the results if desired
            if (!txn.ValidLin && _failedRefCheck)
            {
              // Shown only when the result is invalid and a reference check failed during this
              // run.
              txtStatus.Text += ".  " + Resources.RefCheckFailed + Environment.NewLine + Resources.RecommendScratchLin;
            }
          }
          else
          {
            // Non-Level2 users get an error box for an invalid result, and a full progress bar
            // only for a valid one.
            if (!txn.ValidLin)
            {
              MessageBox(Resources.AutoLinearizationInvalid, Resources.AutoLinearizationFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
              progressbar.Value = progressbar.Maximum;
            }
          }

        }
      }
    }
    #endregion // Controller Event Handlers

    #region UI Event Handlers

    /// <summary>
    /// Handles a 30 second timeout according to the state that is still waiting. Retry re-arms the
    /// timer; any other answer moves to Closing under AutoStart, or otherwise to Disconnected or
    /// Stopped. In automation mode MessageBox answers Cancel, so the fallback state is taken at
    /// once.
    /// </summary>
    protected override void timerTimeout_Tick(object sender, EventArgs e)
    {
      EnableTimeoutTimer(false);

      // Seconds elapsed since the timer was armed, written to the debug log.
      double t = timerTimeoutCheck.Stop();
      _log.DebugFormat("timerTimeout_Tick ({0} sec)", t);

      switch (CurrentState)
      {
        case State.Initializing:
          if (DialogResult.Retry == MessageBox(Resources.TimeoutLinearizationConfig, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
          {
            EnableTimeoutTimer(true);
          }
          else
            CurrentState = _bAutoStart ? State.Closing : State.Disconnected;
          break;
        case State.Starting:
          if (DialogResult.Retry == MessageBox(Resources.TimeoutSendingLinearizationConfig, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
          {
            EnableTimeoutTimer(true);
          }
          else
            CurrentState = _bAutoStart ? State.Closing : State.Stopped;
          break;
        case State.Stopping:
          if (DialogResult.Retry == MessageBox(Resources.TimeoutStoppingLinearization, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
          {
            EnableTimeoutTimer(true);
          }
          else
            CurrentState = _bAutoStart ? State.Closing : State.Stopped;
          break;
        case State.Closing: // we timed out while closing, so just notify and close it
          MessageBox(Resources.TimeoutSavingLinearizationValues, Resources.TimeoutError, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          CloseForm();
          break;
      }
    }

    void ShowCharts()
    {
      // Opens each chart the cached config asks for that is not open yet, and PlotIFM opens both
      // sweep charts. Focus then returns to the parent dialog.
      if ((_cfgLin != null) && (UI != null))
      {
        if (_cfgLin.PlotWaveform &&
          UI.FindChartNamed("Waveform") == null)
        {
          UI.ShowChart("Waveform");
        }
        if (_cfgLin.PlotStep &&
          UI.FindChartNamed("Step Response") == null)
        {
          UI.ShowChart("Step Response");
        }
        if (_cfgLin.PlotIFM)
        {
          if (UI.FindChartNamed("Up Sweep IFM") == null)
          {
            UI.ShowChart("Up Sweep IFM");
          }
          if (UI.FindChartNamed("Down Sweep IFM") == null)
          {
            UI.ShowChart("Down Sweep IFM");
          }
        }
        ClrParent.Focus();
      }
    }

    public void OnOKClicked()
    {
      // OK saves the values and closes the form through Closing.
      CurrentState = State.Closing;
    }

    public void OnCloseClicked()
    {
      // Close goes straight to CloseForm without the save step.
      CloseForm();
    }

    public void OnApplyClicked()
    {
      // Apply saves the values and keeps the dialog open.
      CurrentState = State.Saving;
    }

    #endregion // UI Event Handlers
    void EnableTimeoutTimer(bool enable)
    {
      // Always stops first, so enabling restarts the full interval. The check timer is restarted
      // together with it, for the elapsed time logged on each tick.
      timerTimeout.Stop();
      if (enable)
      {
        timerTimeoutCheck.Start();
        timerTimeout.Start();
      }
    }

    void cboxWaveformSrcMV300_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Index 1 (DC Value) enables only the DC box and index 0 (File) only the file box; with no
      // selection, both are disabled.
      txtDCValueMV300.Enabled = cboxWaveformSrcMV300.SelectedIndex == 1;
      txtWaveformFileMV300.Enabled = cboxWaveformSrcMV300.SelectedIndex == 0;
    }

    void buttonGenerate_Click(object sender, EventArgs e)
    {
      // Toggles step response generation: it starts from Stopped or Complete, and otherwise stops.
      if ((CurrentState == State.Stopped) || (CurrentState == State.Complete))
      {
        CurrentState = State.StartingSR;
      }
      else
      {
        CurrentState = State.Stopping;
      }
    }

    #region Rev6.25 Event Handlers

    void Controller_OnGenerateSR(object sender, ClrEventArgsTxn<ITxnClrGenerateSR> e)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>>(Controller_OnGenerateSR), sender, e);
        return;
      }

      // Reports the step response result, and posts Stopped either way.
      if (e.Success)
      {
        txtStatus.Text = Resources.Done;
      }
      else
      {
        MessageBox(Resources.GenerateStepError + e.Error.ErrorString, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        txtStatus.Text = Resources.Failed;
      }
      btnStart.Text = "Generate";
      CurrentState = State.Stopped;
    }

    void Controller_OnGenerateSRUpdate(object sender, ClrEventArgsTxn<ITxnClrGenerateSR> e)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrGenerateSR>>(Controller_OnGenerateSRUpdate), sender, e);
        return;
      }
      // Mirrors each step response status update into the status box.
      txtStatus.Text = e.Txn.Status;
    }

    #endregion // Rev6.25 Event Handlers

    #region Controls

    void btnAutoLinearize_Click(object sender, EventArgs e)
    {
      // Toggle on the auto tab. Unlike btnStart, it does not accept Initializing and does not
      // reset the counters.
      if ((CurrentState == State.Stopped) || (CurrentState == State.Complete))
      {
        CurrentState = State.Starting;
      }
      else
      {
        CurrentState = State.Stopping;
      }
    }

    void btnClose_Click(object sender, EventArgs e)
    {
      // Clears the parent's DialogResult before CloseForm runs.
      ClrParent.DialogResult = DialogResult.None;
      OnCloseClicked();
    }
    #endregion // Controls

    DialogResult MessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      // Prompts that do not name a severity are reported as Warning.
      return MessageBox(message, title, buttons, icon, AutomationErrorEventArgs.AutomationErrorSeverity.Warning);
    }

    /// <summary>
    /// Shows a modal box. In automation mode it raises an automation error event instead, and
    /// returns a fixed answer so callers continue without a user.
    /// </summary>
    DialogResult MessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon, AutomationErrorEventArgs.AutomationErrorSeverity severity)
    {
      // A null title falls back to the default linearization title.
      if (title == null)
        title = AlbeNex.LR.UI6.Properties.Resources.LinearizationMessageBoxTitle;

      ISessionMV300Internal sessionInternal = Controller.Session as ISessionMV300Internal;

      if ((sessionInternal != null) && (sessionInternal.UserInteractionMode == UserInteractionMode.Automation))
      {
        // Fatal severity gets its own preface, and every other severity uses the warning preface.
        string severityType = (severity == AutomationErrorEventArgs.AutomationErrorSeverity.Fatal) ?
            AlbeNex.LR.UI6.Properties.Resources.AutomationModeLinearizationFatalErrorPreface :
            AlbeNex.LR.UI6.Properties.Resources.AutomationModeLinearizationWarningErrorPreface;

        sessionInternal.FireOnAutomationError(new AutomationErrorEventArgs(severity, severityType + " " + message));

        // a retry prompt is answered with Cancel, all others with OK
        return (buttons == MessageBoxButtons.RetryCancel) ? DialogResult.Cancel : DialogResult.OK;
      }
      else
      {
        // Passing this control as owner makes the box modal to it.
        return System.Windows.Forms.MessageBox.Show(this, message, title, buttons, icon);
      }
    }
  }
}
