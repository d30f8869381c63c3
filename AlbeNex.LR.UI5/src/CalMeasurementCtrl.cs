/*
 * Drives the measurement step of a calibration wizard. It lists the data's measurement views as
 * tree nodes and shows the selected view's targets. It runs one view's measurement in a
 * MeasureView and writes that object's status messages into a log. The MeasureView raises events
 * that this control marshals onto the UI thread and answers with dialogs, then signals back
 * through wait handles. After a failed measurement, Retry, Skip and Restart buttons start a fresh
 * MeasureView from a chosen measurement index. Drift-check failure counts and the last reported
 * measurement number are kept in fields between runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Media;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.UI;

using AlbeNex.LR.UI6;

namespace AlbeNex.LR.UI5
{
    /// <summary>
    /// Page control for the measurement step; it holds the selected view, the active run, and the
    /// counters that a retry or skip needs to resume.
    /// </summary>
    internal class CalMeasurementCtrl : CalCtrl
    {
        /// <summary>
        /// Last state applied by SetState; SetState returns early when the requested state equals
        /// it.
        /// </summary>
        private State _currentState;
        /// <summary>
        /// Tree node of the selected view; the Moving state reads the node before it to find the
        /// previous inner view.
        /// </summary>
        private CalTreeNode _ctnSelected;
        /// <summary>
        /// View whose targets fill listViewTargets; null when a non-view node is selected and no
        /// writable child exists.
        /// </summary>
        private CalMeasView _cmvSelected;
        /// <summary>
        /// Active run; non-null from the start of a run until MeasurementStopped clears it, and
        /// OnNextClicked uses this to choose between stopping and starting.
        /// </summary>
        private MeasureView _measuring;
        /// <summary>
        /// Measurement index from the latest status event; Retry restarts at this index and Skip
        /// fills this target with its nominal position.
        /// </summary>
        private int _nLastMeasurementNumber;
        /// <summary>
        /// Drift-check failure count copied out of each finished run and copied into the next one,
        /// so the count carries across retries and skips.
        /// </summary>
        private int _nbdriftfailures;
        /// <summary>
        /// Set by Restart View when the first target is already measured; OnNextClicked reads it
        /// once and clears it.
        /// </summary>
        private Boolean _bPreserveTrihedralPositionOnReset;

        public CalMeasurementCtrl()
            : base()
        {
            // The column-width handlers run right after InitializeComponent so the list columns
            // fill the designer sizes before any resize event fires.
            InitializeComponent();

            //make sure the properties are set correctly
            listViewLog_SizeChanged(this, EventArgs.Empty);
            listViewTargets_SizeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Typed view of the base CalData; the cast fails if a different CalData subtype is
        /// assigned.
        /// </summary>
        private CalMeasurementData MeasData { get { return (CalMeasurementData)CalData; } }

        public override CalData CalData
        {
            get
            {
                return base.CalData;
            }
            set
            {
                // Unhooks from the old data before the swap so views initialized on replaced data
                // no longer rebuild this tree.
                if (MeasData != null) { MeasData.OnViewsInitialized -= OnViewsInitialized; }

                base.CalData = value;
                // Subscribes only after the new value is stored, because MeasData reads
                // base.CalData.
                if (MeasData != null) { MeasData.OnViewsInitialized += OnViewsInitialized; }
            }
        }

        public override CalTreeNode TreeNode
        {
            get
            {
                return base.TreeNode;
            }
            set
            {
                // AfterSelect lives on the whole TreeView, so the handler moves with the node's
                // tree and is never attached twice.
                if (TreeNode != null) { TreeNode.TreeView.AfterSelect -= TreeView_AfterSelect; }

                base.TreeNode = value;
                if (TreeNode != null) { TreeNode.TreeView.AfterSelect += TreeView_AfterSelect; }
            }
        }

        /// <summary>
        /// Runs for every selection in the shared tree, so it handles both view nodes and other
        /// nodes.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            listViewTargets.Items.Clear();

            CalTreeNode ctn = e.Node as CalTreeNode;
            if (TreeNode.TreeView != null)
            {
                // The tree's current SelectedNode takes precedence over the node carried by the
                // event.
                ctn = TreeNode.TreeView.SelectedNode as CalTreeNode;
            }

            if (ctn != null && ctn.Tag is CalMeasView)
            {

                // InitView rebuilds the target rows before the selection fields change.
                InitView(ctn.Tag as CalMeasView);
                _ctnSelected = ctn;
                _cmvSelected = ctn.Tag as CalMeasView;
                ((CalibrationForm)ParentForm).menuMeasurement.Visible = true;
            }
            else
            {
                // For a non-view node, this selects the first child view that is not read-only;
                // that selection raises AfterSelect again and lands in the branch above.
                foreach (CalTreeNode ctnChild in ctn.Nodes)
                {
                    CalMeasView cmv = ctnChild.Tag as CalMeasView;
                    if (cmv != null && !cmv.IsReadOnly)
                    {
                        ctn.TreeView.SelectedNode = ctnChild;
                        return;
                    }
                }

                // Reached when no writable child view exists, for example when every view is
                // already measured; the panel is disabled and the selection cleared.
                groupBoxCurView.Text = Properties.Resources.NoViewSelected;
                lblViewInstructions.Text = "";
                groupBoxCurView.Enabled = false;
                _cmvSelected = null;
                _ctnSelected = null;
                ((CalibrationForm)ParentForm).menuMeasurement.Visible = false;
            }
        }

        /// <summary>
        /// Fills the current-view panel. It adds one list row per target, in the same order as
        /// Targets.Measurements, because UpdateMeasList and Skip pair rows and measurements by
        /// index.
        /// </summary>
        private void InitView(CalMeasView cmv)
        {
            groupBoxCurView.Enabled = true;

            groupBoxCurView.Text = cmv.Name;
            lblViewInstructions.Text = (cmv.IsReadOnly) ? Properties.Resources.ViewInstructionsMeasured : Properties.Resources.ViewInstructionsNotMeasured;

            listViewTargets.Items.Clear();

            // The mirror option exists only for FBB views; it is re-enabled here because starting
            // an FBB run disables it.
            checkBoxMirror.Visible = cmv is CalMeasViewFBB;
            checkBoxMirror.Enabled = true;

            foreach (ICalDriveFileMeasurement m in cmv.Targets.Measurements)
            {
                // The mirror prefix depends on the checkbox at the time the rows are built;
                // toggling it calls OnResetMeasurement, which rebuilds them.
                String mirror = (checkBoxMirror.Visible && checkBoxMirror.Checked) ? Properties.Resources.MIRROR + " " : "";
                ListViewItem lvi = new ListViewItem(mirror + m.TargetName);
                if (m.TargetType == AlbeNex.LR.Core.TargetType.ToolingBall)
                {
                    String tooling = (checkBoxMirror.Visible && checkBoxMirror.Checked) ? Properties.Resources.MirrorToolingBall : Properties.Resources.ToolingBall;
                    lvi.SubItems.Add(tooling + " " + ((m.FrontSite) ? Properties.Resources.FrontSight : Properties.Resources.BackSight));
                }
                else
                {
                    lvi.SubItems.Add(Properties.Resources.Trihedral);
                }
                // NaN confidence shows as the not-available text; other values are truncated
                // toward zero, so 87.9 shows as 87.
                lvi.SubItems.Add(Double.IsNaN(m.Confidence) ? Properties.Resources.NA : ((int)m.Confidence).ToString());

                lvi.Tag = m;
                listViewTargets.Items.Add(lvi);
            }

            // A read-only (already measured) view offers Next; otherwise the same button starts a
            // measurement.
            if (cmv.IsReadOnly) { NextButton.Text = Properties.Resources.NextArrow; }
            else { NextButton.Text = Properties.Resources.Measure; }

            ShowErrResolutionButtons(false);
        }

        public override void OnInitialized()
        {
            base.OnInitialized();

            // Removes every child first so that OnViewsInitialized rebuilds the list from scratch.
            TreeNode.Nodes.Clear();
            OnViewsInitialized(null, EventArgs.Empty);
        }

        /// <summary>
        /// Adds nodes in this order: drift check, outer, inner views, FBB views. A view that
        /// already has a node is skipped, so repeated calls add only the new views.
        /// </summary>
        private void OnViewsInitialized(object sender, EventArgs e)
        {
            groupBoxCurView.Enabled = true;

            if (MeasData.DriftCheckView != null && FindNodeWithTag(MeasData.DriftCheckView) == null)
            {
                CalTreeNode n = new CalTreeNode(MeasData.DriftCheckView.Name, MeasData, this);
                n.Tag = MeasData.DriftCheckView;
                TreeNode.Nodes.Add(n);
            }

            if (MeasData.OuterView != null && FindNodeWithTag(MeasData.OuterView) == null)
            {
                CalTreeNode n = new CalTreeNode(MeasData.OuterView.Name, MeasData, this);
                n.Tag = MeasData.OuterView;
                TreeNode.Nodes.Add(n);
            }

            foreach (CalMeasViewInner v in MeasData.InnerViews)
            {
                if (FindNodeWithTag(v) == null)
                {
                    CalTreeNode n = new CalTreeNode(v.Name, MeasData, this);
                    n.Tag = v;
                    TreeNode.Nodes.Add(n);
                }
            }

            foreach (CalMeasViewFBB v in MeasData.FBBViews)
            {
                if (FindNodeWithTag(v) == null)
                {
                    CalTreeNode n = new CalTreeNode(v.Name, MeasData, this);
                    n.Tag = v;
                    TreeNode.Nodes.Add(n);
                }  
            }
        }

        /// <summary>
        /// Compares by reference, since Tag is typed as Object, and searches only direct children
        /// of this page's node.
        /// </summary>
        public CalTreeNode FindNodeWithTag(Object tag)
        {
            foreach (CalTreeNode child in TreeNode.Nodes)
            {
                if (child.Tag == tag)
                {
                    return child;
                }
            }

            return null;
        }

        public override String Description
        {
            get
            {
                return (CalData.IsReadOnly) ? Properties.Resources.MeasurementDoneDesc : Properties.Resources.MeasurementDesc;
            }
        }

        #region Controller Events

        /// <summary>
        /// Position replies only matter while connected; this pairs with the unsubscribe on
        /// disconnect.
        /// </summary>
        public override void OnControllerConnect()
        {
            base.OnControllerConnect();

            Controller.OnPosition += OnPosition;
        }

        public override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();

            Controller.OnPosition -= OnPosition;
        }
        #endregion

        #region Activation/Deactivation

        public override void OnActivating()
        {
            base.OnActivating();

            //make sure the properties are set correctly
            listViewLog_SizeChanged(this, EventArgs.Empty);
            listViewTargets_SizeChanged(this, EventArgs.Empty);
            // The timer tick is hooked only while the page is active; OnDeactivating unhooks it
            // before calling base.
            timerTimeout.Tick += timerTimeout_Tick;
        }

        public override Boolean OnDeactivating(Boolean bCommitting)
        {
            timerTimeout.Tick -= timerTimeout_Tick;
            return base.OnDeactivating(bCommitting);
        }

        public override void OnDeactivated(Boolean bCommit)
        {
            base.OnDeactivated(bCommit);

            // A view counts as done only once the user leaves the page with it complete; from then
            // on InitView shows it as measured and skips it when the parent node is selected.
            if(_cmvSelected != null && _cmvSelected.MeasurementComplete)
            {
                _cmvSelected.IsReadOnly = true;
            }
        }
        #endregion

        private void listViewViews_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Keeps a view item's check mark equal to the view's read-only flag, whatever the user
            // clicks.
            e.Item.Checked = ((CalMeasView)e.Item.Tag).IsReadOnly;
        }

        private void listViewLog_SizeChanged(object sender, EventArgs e)
        {
            // Stretches the Activity column over the remaining width; with the designer sizes, 838
            // - 74 - 5 = 759.
            listViewLog.Columns[1].Width = listViewLog.Width - listViewLog.Columns[0].Width - 5;
        }

        private void listViewTargets_SizeChanged(object sender, EventArgs e)
        {
            // Stretches the Description column between Name and Quality; with the designer sizes,
            // 834 - 136 - 107 - 25 = 566.
            listViewTargets.Columns[1].Width = listViewTargets.Width - listViewTargets.Columns[0].Width - listViewTargets.Columns[2].Width - 25;
        }

        /// <summary>
        /// Works as the Measure / Stop / Next button. While a run object exists it only stops or
        /// cleans up. With an unfinished view selected it starts a run. In every other case the
        /// wizard's normal Next runs.
        /// </summary>
        public override  Boolean OnNextClicked()
        {

            ShowErrResolutionButtons(false);

            if (_measuring != null)
            {
                if (_measuring.Running)
                {
                    // Only asks the run to stop; the cleanup happens later in MeasurementStopped.
                    _measuring.Stop();
                }
                else
                {
                    // A run object that is no longer running has not been cleaned up yet, so this
                    // click cleans it up.
                    MeasurementStopped();
                }

                return false;
            }

            //not running, measure now
            if (_cmvSelected != null && !_cmvSelected.MeasurementComplete)
            {
                if (MeasData.WarnIfMeasuringBeforeChecksComplete && !MeasData.AreChecksComplete)
                {
                    if (DialogResult.Yes == MessageBox.Show(this, Properties.Resources.MeasBeforeChecksComplete, Properties.Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
                    {
                        // Yes turns off the warning for the rest of this data set; No cancels the
                        // measurement start.
                        MeasData.WarnIfMeasuringBeforeChecksComplete = false;
                    }
                    else
                    {
                        return false;
                    }
                    
                }
                // True makes the run measure its first targets again; a restart that keeps the
                // trihedral and every FBB view set it to false.
                Boolean bDoFirstMeasurementsAgain = true;
                //need to check which preload routine in use, as it may require the trihedral to be left in place.
                if (_bPreserveTrihedralPositionOnReset)
                {
                    // Copies the first target's AER before Reset, then writes it back afterwards,
                    // so the run continues from the trihedral position already found.
                    AzElRange aerInTrihPos = new AzElRange(_cmvSelected.Targets.Measurements[0].AER);
                    _cmvSelected.Targets.Reset();
                    //put the trihedral back into position
                    _cmvSelected.Targets.Measurements[0].AER = aerInTrihPos;
                    _bPreserveTrihedralPositionOnReset = false; //ensure we can tell the difference between a restart and retry
                    bDoFirstMeasurementsAgain = false;

                }
                else
                {
                    _cmvSelected.Targets.Reset();
                }
                // FBB views lock the mirror checkbox for the length of the run and copy its state
                // into the view.
                if (_cmvSelected is CalMeasViewFBB)
                {
                    bDoFirstMeasurementsAgain = false;
                    checkBoxMirror.Enabled = false;
                    CalMeasViewFBB cmvfbb = _cmvSelected as CalMeasViewFBB;
                    cmvfbb.Mirror = checkBoxMirror.Checked;
                }

                // Clears the check marks to match the reset targets and scrolls back to the first
                // row.
                UpdateMeasList();
                listViewTargets.EnsureVisible(0);
                // Handlers are attached before Run so that no status or drift event from the new
                // run is missed.
                _measuring = CreateMeasureView();
                _measuring.OnStatus += OnMeasuringStatus;
                _measuring.OnDriftCheckFail += OnDriftCheckFailed;

                ((CalibrationForm)ParentForm).SetControlsBusy(true);
                NextButton.Text = Properties.Resources.StopMeasuring;
                CloseButton.Enabled = false;
                _measuring.Run(bDoFirstMeasurementsAgain);

                return false; //don't continue
            }
            else
            {
                return base.OnNextClicked();
            }
        }

        /// <summary>
        /// Releases the UI after a run: it restores the button text, saves the drift count for a
        /// later retry or skip, and detaches from the run so its events stop reaching this control.
        /// </summary>
        private void MeasurementStopped()
        {
            ((CalibrationForm)ParentForm).SetControlsBusy(false);
            if (_cmvSelected.MeasurementComplete)
            {
                NextButton.Text = Properties.Resources.NextArrow;
            }
            else
            {
                NextButton.Text = Properties.Resources.Measure;
            }

            if (_measuring != null)
            {
                _nbdriftfailures = _measuring.DriftCheckFailures;
                _measuring.OnStatus -= OnMeasuringStatus;
                _measuring.OnDriftCheckFail -= OnDriftCheckFailed;
                _measuring = null;
            }
        }

        /// <summary>
        /// May be raised from the measuring thread; BeginInvoke queues the call on the UI thread
        /// and returns at once.
        /// </summary>
        private void OnMeasuringStatus(object sender, MeasureViewStatusEventArgs e)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<MeasureViewStatusEventArgs>(OnMeasuringStatus), new Object[] { sender, e });
                return;
            }
            _nLastMeasurementNumber = e.MeasurementNumber;

            //output text
            DateTime dt = DateTime.Now;

            // Each line of a multi-line message gets its own log row, all with the same timestamp.
            String[] aMessages = e.StatusMessage.Split('\n'); //status messages may be multiline!
            foreach (String msg in aMessages)
            {
                ListViewItem lvi = new ListViewItem(dt.ToLongTimeString());

                lvi.SubItems.Add(msg);
                listViewLog.Items.Add(lvi);

                switch (e.Priority)
                {
                    case MeasureViewStatusEventArgs.PriorityCode.Error:
                        lvi.ForeColor = System.Drawing.Color.Red;
                        break;
                    case MeasureViewStatusEventArgs.PriorityCode.Success:
                        lvi.ForeColor = System.Drawing.Color.Green;
                        break;
                    default: //indent normal messages for readability
                        lvi.SubItems[1].Text = "   " + lvi.SubItems[1].Text;
                        break;
                }
                listViewLog.EnsureVisible(lvi.Index);
            }

            //update ui
            UpdateMeasList();

            //special messages
            if (e.Priority == MeasureViewStatusEventArgs.PriorityCode.UserInteractionRequired)
            {
                SystemSounds.Exclamation.Play();
                // The result is assigned before the event is set, so the side waiting on
                // EventUserInteractionFinished can read it once released.
                _measuring.UserInteractionResult = ManuallyPositionForm.Show(e.StatusMessage, Properties.Resources.CLR, UI);
                _measuring.EventUserInteractionFinished.Set();
            }

            if (e.Priority == MeasureViewStatusEventArgs.PriorityCode.ManualReposition)
            {
                MessageBox.Show(Form.ActiveForm, Properties.Resources.NextViewPopup, Properties.Resources.PrepareNextView,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            //error!!
            if (e.State == MeasureView.State.Finished)
            {
                // On a failed finish, an aborted run shows the run's own message and other errors
                // show their looked-up text.
                if (e.ErrorCode != ClrError.None)
                {
                    String strErr =
                        (e.ErrorCode == ClrError.MeasurementAborted)
                        ? e.StatusMessage
                        : ErrorLookup.ErrorToString(e.ErrorCode);
                    MessageBox.Show(this, String.Format(Properties.Resources.MeasurementError, strErr), Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Retry and Skip are enabled only when the run has moved past measurement 0;
                    // Restart View is shown either way. This reads _measuring before
                    // MeasurementStopped clears it below.
                    ShowErrResolutionButtons(true, (_measuring.CurMeasurement != 0));

                }

                if (e.TimedOut)
                {
                    MessageBox.Show(this, Properties.Resources.MeasurementTimeout, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                if (e.UserCancel)
                {
                    MessageBox.Show(this, Properties.Resources.MeasurementUserCancel, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Every finished state ends here, whether it finished by success, error, timeout
                // or cancel.
                MeasurementStopped();
            }

            //save file
            if (e.NewData)
            {
                // Any status that carries new data rewrites the raw data log and backs up the
                // parent data right away.
                MeasData.WriteRawDataLog(MeasData.ParentData.Settings.DataLogFile, MeasData.isB89);
                MeasData.ParentData.Backup();
            }
        }

        /// <summary>
        /// Same marshaling as OnMeasuringStatus. The user's Yes/No answer goes into ResetView
        /// before the event is set, which releases whatever waits on it.
        /// </summary>
        private void OnDriftCheckFailed(object sender, DriftCheckFailedEventArgs e)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<DriftCheckFailedEventArgs>(OnDriftCheckFailed), new Object[] { sender, e });
                return;
            }

            e.ResetView = DialogResult.Yes ==
                MessageBox.Show(String.Format(Properties.Resources.DriftTestFailed, e.DriftCheckFailures), Properties.Resources.DriftCheckFailure, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            e.Event.Set();
        }

        /// <summary>
        /// Syncs check marks and the Quality column with the selected view's targets by index. It
        /// expects the row layout built by InitView.
        /// </summary>
        private void UpdateMeasList()
        {
            for (int i = 0; i < _cmvSelected.Targets.Measurements.Count; i++)
            {
                ICalDriveFileMeasurement m = _cmvSelected.Targets.Measurements[i];
                ListViewItem lvi = listViewTargets.Items[i];

                if (lvi.Checked != m.MeasurementComplete)
                {
                    // Scrolls to each row whose state is about to change, so the target currently
                    // in progress stays visible.
                    listViewTargets.EnsureVisible(lvi.Index);
                }

                if (m.MeasurementComplete)
                {
                    lvi.Checked = true;
                    lvi.SubItems[2].Text = ((int)m.Confidence).ToString();
                }
                else
                {
                    lvi.Checked = false;
                    // An incomplete target shows 0 here, while InitView shows the not-available
                    // text for NaN.
                    lvi.SubItems[2].Text = "0";
                }
            }
        }

        /// <summary>
        /// Setting Checked inside this handler raises it again, and the next pass returns because
        /// the values now match. UpdateMeasList sets the same value, so its changes are never
        /// reverted.
        /// </summary>
        private void listViewTargets_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            CalDriveFileMeasurement m = e.Item.Tag as CalDriveFileMeasurement;
            if (m != null && m.MeasurementComplete != e.Item.Checked)
            {
                e.Item.Checked = m.MeasurementComplete; //prevent user from un-checking a value.
            }
        }


        /// <summary>
        /// Tracks a motion to the next view through Disconnected, Moving and Ready; SetState has no
        /// branch for Stopped.
        /// </summary>
        private enum State { Disconnected, Moving, Ready, Stopped, }

        private void SetState(State value)
        {
            if (_currentState == value) { return; }

            _currentState = value;

            switch (_currentState)
            {
                case State.Disconnected:
                    timerTimeout.Enabled = false;
                    Cursor = Cursors.Default;
                    EnableAllControls(false);
                    EnableClose(true);
                    _nIDWaiting = -1;
                    break;

                case State.Moving:
                    {
                        // The target azimuth is the previous inner view's first-target azimuth
                        // minus one step of 2π divided by the number of inner views.
                        CalMeasViewInner meas = _ctnSelected.PrevNode.Tag as CalMeasViewInner;
                        AzElRange aer = new AzElRange(meas.Targets.Measurements[0].AER);
                        aer.Az -= (2 * Math.PI) / MeasData.InnerViews.Count;
                        // Wraps into (-π, π]; with 4 inner views and Az -2.8, -2.8 - 1.5708 =
                        // -4.3708 ≤ -π, so 2π is added to give 1.9124.
                        if (aer.Az > Math.PI) { aer.Az -= (2 * Math.PI); }
                        if (aer.Az <= -Math.PI) { aer.Az += (2 * Math.PI); }
                        Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        // MoveTo also starts the timeout timer, and OnPosition finishes the move
                        // when the matching transaction ID arrives.
                        _nIDWaiting = MoveTo(aer);
                        break;
                    }

                case State.Ready:
                    timerTimeout.Enabled = false;
                    Cursor = Cursors.Default;
                    EnableAllControls(true);
                    _nIDWaiting = -1;
                    break;
            }
        }

        private delegate void SetStateFunc(State value);
        /// <summary>
        /// The setter queues SetState with BeginInvoke, so the new state takes effect only when the
        /// UI thread runs it; a read straight after a set still returns the old state.
        /// </summary>
        private State CurrentState
        {
            get
            {
                return _currentState;
            }
            set
            {
                SetStateFunc meth = new SetStateFunc(SetState);
                BeginInvoke(meth, new object[] { value });
            }
        }

        private int MoveTo(AzElRange aer)
        {
            // A non-negative result is the transaction ID that OnPosition waits for; a negative
            // result is an error code, cast to ClrError for the message.
            _nIDWaiting = Controller.SetPosition(aer.Range, aer.Az, aer.El);
            if (_nIDWaiting < 0)
            {
                MessageBox.Show(
                    this,
                    String.Format(Properties.Resources.FailedToSetPosition, ErrorLookup.ErrorToString((ClrError)_nIDWaiting)),
                    Properties.Resources.CLRError,
                    MessageBoxButtons.OK, MessageBoxIcon.Error
                    );
                CurrentState = State.Disconnected;
            }
            else
            {
                timerTimeout.Enabled = true;
            }
            return _nIDWaiting;
        }

        /// <summary>
        /// Ignores replies for other transactions. The matching reply stops the timer, logs success
        /// or shows the error, and then returns the page to Ready.
        /// </summary>
        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (InvokeRequired)
            {
                this.BeginInvoke(new System.EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition), new Object[] { sender, e });
                return;
            }

            if (e.TransID == _nIDWaiting)
            {
                timerTimeout.Enabled = false;
                if (e.Success)
                {
                    MeasureViewStatusEventArgs args = new MeasureViewStatusEventArgs(
                        Properties.Resources.MovedCLRToNextView,
                        MeasureView.State.Stopped, 0, false, false, ClrError.None, MeasureViewStatusEventArgs.PriorityCode.Normal, false);
                    // A success is written to the log through the status handler as a
                    // normal-priority line.
                    OnMeasuringStatus(null, args);
                }
                else
                {
                    String strMessage = String.Format(Properties.Resources.FailedToMoveToPosition, ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    MessageBox.Show(this, strMessage, Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                CurrentState = State.Ready;
                _nIDWaiting = -1;
            }
        }

        /// <summary>
        /// For a move that has timed out, the timer stays off while the dialog is open; Retry
        /// restarts it to keep waiting, and Cancel returns to Ready.
        /// </summary>
        protected override void timerTimeout_Tick(object sender, EventArgs e)
        {
            base.timerTimeout_Tick(sender, e);
            if (CurrentState == State.Moving)
            {
                timerTimeout.Enabled = false;
                if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutMovingClr, Properties.Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                {
                    timerTimeout.Enabled = true;
                }
                else
                {
                    CurrentState = State.Ready;
                }
            }
        }

        /// <summary>
        /// Shows or hides the three recovery buttons. It searches upward through the parents for a
        /// button named btnNext and disables it while the recovery buttons are shown. Only the
        /// direct children of each ancestor are checked, and the search stops at the first match.
        /// </summary>
        private void ShowErrResolutionButtons(Boolean bShow, Boolean bShowSkip)
        {
            btnRetryTarget.Visible = btnRestartView.Visible = btnSkipTarget.Visible = bShow;
            btnSkipTarget.Enabled = btnRetryTarget.Enabled = bShowSkip;

            //find the "Next >" button and enable/disable it
            Control c = Parent;
            bool bFound = false;
            while (c != null && !bFound)
            {
                foreach (Control c2 in c.Controls)
                {
                    if (c2 is Button && c2.Name == "btnNext")
                    {
                        c2.Enabled = !bShow;
                        bFound = true;
                        break;
                    }
                }
                c = c.Parent;
            }
        }

        /// <summary>
        /// Here Retry and Skip are enabled exactly when the buttons are shown.
        /// </summary>
        private void ShowErrResolutionButtons(Boolean bShow)
        {
            ShowErrResolutionButtons(bShow, bShow);
        }

        /// <summary>
        /// Builds a new run that starts at the last reported measurement and carries over the drift
        /// count. It does not reset the targets, so measurements already completed are kept.
        /// </summary>
        private void btnRetryTarget_Click(object sender, EventArgs e)
        {
            ShowErrResolutionButtons(false);

            if (_measuring != null)
            {
                _nbdriftfailures = _measuring.DriftCheckFailures;
            }

            _measuring = CreateMeasureView();
            _measuring.DriftCheckFailures = _nbdriftfailures;
            _measuring.CurMeasurement = _nLastMeasurementNumber;


            ((CalibrationForm)ParentForm).SetControlsBusy(true);
            NextButton.Text = Properties.Resources.StopMeasuring;
            CloseButton.Enabled = false;
            _measuring.OnStatus += OnMeasuringStatus;
            _measuring.OnDriftCheckFail += OnDriftCheckFailed;
            _measuring.Run(true);//the "retry" button does nothing different to pressing measure, always go through first measurement

        }

        /// <summary>
        /// Fills the failed target with its nominal point mapped through the drive file transform
        /// and marks it complete with confidence 0.
        /// </summary>
        private void btnSkipTarget_Click(object sender, EventArgs e)
        {
            ICalDriveFileMeasurement m = _cmvSelected.Targets.Measurements[_nLastMeasurementNumber];

            //get the nominal position of this measurement
            AsiPoint3D p3dPosition = new AsiPoint3D(m.Xnom, m.Ynom, m.Znom);

            //assign it to the appropriate coordinates using xform
            p3dPosition = m.DriveFile.Transform.Multiply(p3dPosition);

            //assign to the measurement
            m.X = p3dPosition.X;
            m.Y = p3dPosition.Y;
            m.Z = p3dPosition.Z;

            m.Confidence = 0.0;
            m.MeasurementComplete = true;

            UpdateMeasList();
            ShowErrResolutionButtons(false);

            // If the skipped target was the last one, the view ends here. Otherwise a new run
            // starts at the next index, for example with 5 targets and index 2 the run resumes at
            // 3.
            if (_nLastMeasurementNumber == (_cmvSelected.Targets.Measurements.Count - 1))
            {
                MeasurementStopped();
            }
            else
            {
                if (_measuring != null)
                {
                    _nbdriftfailures = _measuring.DriftCheckFailures;
                }

                _measuring = CreateMeasureView();
                _measuring.DriftCheckFailures = _nbdriftfailures;
                _measuring.CurMeasurement = _nLastMeasurementNumber + 1;

                ((CalibrationForm)ParentForm).SetControlsBusy(true);
                NextButton.Text = Properties.Resources.StopMeasuring;
                CloseButton.Enabled = false;
                _measuring.OnStatus += OnMeasuringStatus;
                _measuring.OnDriftCheckFail += OnDriftCheckFailed;
                _measuring.Run(false);

            }
        }

        private void btnRestartView_Click(object sender, EventArgs e)
        {
            ShowErrResolutionButtons(false);
            if (_cmvSelected.Targets.Measurements[0].MeasurementComplete)
            {
                // Keeping the first target's position lets OnNextClicked restart the view without
                // measuring the trihedral again.
                _bPreserveTrihedralPositionOnReset = true;
            }
            // Reuses the Measure path; this relies on _measuring having been cleared when the
            // failed run finished, otherwise the call would stop a run instead.
            OnNextClicked();
        }

        /// <summary>
        /// Picks the run class from the selected view's type and passes in the initial compensation
        /// from the parent form. Returns null for any other view type.
        /// </summary>
        private MeasureView CreateMeasureView()
        {
            Compensation comp = ((CalibrationForm)ParentForm).InitialCompensation;

            if (_cmvSelected is CalMeasViewInner)
            {
                return new MeasureInnerView(
                    this.Controller,
                    _cmvSelected.Targets,
                    _cmvSelected.Name,
                    MeasData,
                    comp);
            }
            else if (_cmvSelected is CalMeasViewOuter)
            {
                return new MeasureOuterView(
                   this.Controller,
                       _cmvSelected as CalMeasViewOuter,
                    _cmvSelected.Name,
                    MeasData,
                    comp);
            }
            else if (_cmvSelected is CalMeasViewFBB)
            {
                return new MeasureFBBView(
                   this.Controller,
                       _cmvSelected as CalMeasViewFBB,
                    _cmvSelected.Name,
                    MeasData,
                    comp);
            }
            return null;
        }

        /// <summary>
        /// Clears the selected view's measurements and rebuilds its rows; the checkbox handler also
        /// calls this.
        /// </summary>
        public void OnResetMeasurement()
        {
            if (_cmvSelected != null)
            {
                _cmvSelected.Clear();
                InitView(_cmvSelected);
            }
        }

        public void OnResetAllMeasurements()
        {
            // Clears all measurement data, and then also the selected view, before refreshing its
            // rows.
            MeasData.Clear();
            if (_cmvSelected != null)
            {
                _cmvSelected.Clear();
                InitView(_cmvSelected);
            }
        }

        private void checkBoxMirror_CheckedChanged(object sender, EventArgs e)
        {
            // A mirror change relabels every row and makes earlier results stale, so the view is
            // reset.
            OnResetMeasurement();
        }

        #region Component Designer generated code

        private IContainer components = null;

        /// <summary>
        /// Disposes the designer component container only on an explicit dispose, then defers to
        /// the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The upper panel holds the instructions, the mirror checkbox and the
        /// checkable target list with Name, Description and Quality columns. The lower panel holds
        /// the activity log and the three hidden recovery buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBoxCurView = new System.Windows.Forms.GroupBox();
            this.checkBoxMirror = new System.Windows.Forms.CheckBox();
            this.listViewTargets = new System.Windows.Forms.ListView();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.lblViewInstructions = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnRestartView = new System.Windows.Forms.Button();
            this.btnSkipTarget = new System.Windows.Forms.Button();
            this.btnRetryTarget = new System.Windows.Forms.Button();
            this.listViewLog = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxCurView.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxCurView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(864, 512);
            this.splitContainer1.SplitterDistance = 240;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            // 
            // groupBoxCurView
            // 
            this.groupBoxCurView.Controls.Add(this.checkBoxMirror);
            this.groupBoxCurView.Controls.Add(this.listViewTargets);
            this.groupBoxCurView.Controls.Add(this.lblViewInstructions);
            this.groupBoxCurView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxCurView.Location = new System.Drawing.Point(0, 0);
            this.groupBoxCurView.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxCurView.Name = "groupBoxCurView";
            this.groupBoxCurView.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxCurView.Size = new System.Drawing.Size(860, 236);
            this.groupBoxCurView.TabIndex = 0;
            this.groupBoxCurView.TabStop = false;
            this.groupBoxCurView.Text = "Current View";
            // 
            // checkBoxMirror
            // 
            this.checkBoxMirror.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.checkBoxMirror.AutoSize = true;
            this.checkBoxMirror.Location = new System.Drawing.Point(722, 55);
            this.checkBoxMirror.Margin = new System.Windows.Forms.Padding(4);
            this.checkBoxMirror.Name = "checkBoxMirror";
            this.checkBoxMirror.Size = new System.Drawing.Size(100, 21);
            this.checkBoxMirror.TabIndex = 2;
            this.checkBoxMirror.Text = "Mirror View";
            this.checkBoxMirror.UseVisualStyleBackColor = true;
            this.checkBoxMirror.CheckedChanged += new System.EventHandler(this.checkBoxMirror_CheckedChanged);
            // 
            // listViewTargets
            // 
            this.listViewTargets.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.listViewTargets.CheckBoxes = true;
            this.listViewTargets.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.listViewTargets.Location = new System.Drawing.Point(16, 79);
            this.listViewTargets.Margin = new System.Windows.Forms.Padding(4);
            this.listViewTargets.Name = "listViewTargets";
            this.listViewTargets.Size = new System.Drawing.Size(834, 149);
            this.listViewTargets.TabIndex = 1;
            this.listViewTargets.UseCompatibleStateImageBehavior = false;
            this.listViewTargets.View = System.Windows.Forms.View.Details;
            this.listViewTargets.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewTargets_ItemChecked);
            this.listViewTargets.SizeChanged += new System.EventHandler(this.listViewTargets_SizeChanged);
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Name";
            this.columnHeader3.Width = 136;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Description";
            this.columnHeader4.Width = 374;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Quality";
            this.columnHeader5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.columnHeader5.Width = 107;
            // 
            // lblViewInstructions
            // 
            this.lblViewInstructions.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.lblViewInstructions.Location = new System.Drawing.Point(12, 20);
            this.lblViewInstructions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblViewInstructions.Name = "lblViewInstructions";
            this.lblViewInstructions.Size = new System.Drawing.Size(840, 34);
            this.lblViewInstructions.TabIndex = 0;
            this.lblViewInstructions.Text = "View Instructions\r\n(View Instructions Line2)";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnRestartView);
            this.groupBox2.Controls.Add(this.btnSkipTarget);
            this.groupBox2.Controls.Add(this.btnRetryTarget);
            this.groupBox2.Controls.Add(this.listViewLog);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(860, 263);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Measurement Log";
            // 
            // btnRestartView
            // 
            this.btnRestartView.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRestartView.Location = new System.Drawing.Point(504, 227);
            this.btnRestartView.Margin = new System.Windows.Forms.Padding(4);
            this.btnRestartView.Name = "btnRestartView";
            this.btnRestartView.Size = new System.Drawing.Size(115, 30);
            this.btnRestartView.TabIndex = 6;
            this.btnRestartView.Text = "Restart View";
            this.btnRestartView.UseVisualStyleBackColor = true;
            this.btnRestartView.Visible = false;
            this.btnRestartView.Click += new System.EventHandler(this.btnRestartView_Click);
            // 
            // btnSkipTarget
            // 
            this.btnSkipTarget.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSkipTarget.Location = new System.Drawing.Point(373, 227);
            this.btnSkipTarget.Margin = new System.Windows.Forms.Padding(4);
            this.btnSkipTarget.Name = "btnSkipTarget";
            this.btnSkipTarget.Size = new System.Drawing.Size(115, 30);
            this.btnSkipTarget.TabIndex = 5;
            this.btnSkipTarget.Text = "Skip Target";
            this.btnSkipTarget.UseVisualStyleBackColor = true;
            this.btnSkipTarget.Visible = false;
            this.btnSkipTarget.Click += new System.EventHandler(this.btnSkipTarget_Click);
            // 
            // btnRetryTarget
            // 
            this.btnRetryTarget.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRetryTarget.Location = new System.Drawing.Point(242, 227);
            this.btnRetryTarget.Margin = new System.Windows.Forms.Padding(4);
            this.btnRetryTarget.Name = "btnRetryTarget";
            this.btnRetryTarget.Size = new System.Drawing.Size(115, 30);
            this.btnRetryTarget.TabIndex = 4;
            this.btnRetryTarget.Text = "Retry Target";
            this.btnRetryTarget.UseVisualStyleBackColor = true;
            this.btnRetryTarget.Visible = false;
            this.btnRetryTarget.Click += new System.EventHandler(this.btnRetryTarget_Click);
            // 
            // listViewLog
            // 
            this.listViewLog.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
            this.listViewLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listViewLog.Location = new System.Drawing.Point(12, 23);
            this.listViewLog.Margin = new System.Windows.Forms.Padding(4);
            this.listViewLog.Name = "listViewLog";
            this.listViewLog.Size = new System.Drawing.Size(838, 196);
            this.listViewLog.TabIndex = 3;
            this.listViewLog.UseCompatibleStateImageBehavior = false;
            this.listViewLog.View = System.Windows.Forms.View.Details;
            this.listViewLog.SizeChanged += new System.EventHandler(this.listViewLog_SizeChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Time";
            this.columnHeader1.Width = 74;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Activity";
            this.columnHeader2.Width = 543;
            // 
            // CalMeasurementCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "CalMeasurementCtrl";
            this.Size = new System.Drawing.Size(864, 512);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxCurView.ResumeLayout(false);
            this.groupBoxCurView.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer-created controls; the code above reaches the list columns by index, so changing
        /// the column order changes what those methods update.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBoxCurView;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListView listViewLog;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Label lblViewInstructions;
        private System.Windows.Forms.ListView listViewTargets;
        private System.Windows.Forms.Button btnRestartView;
        private System.Windows.Forms.Button btnSkipTarget;
        private System.Windows.Forms.Button btnRetryTarget;
        private System.Windows.Forms.CheckBox checkBoxMirror;

        #endregion
    }
}
