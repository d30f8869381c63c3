/*
 * Runs the measurement step of a calibration wizard. It fills the wizard tree with one node for
 * each measurement view in the calibration data and lists the selected view's targets with their
 * completion and quality. A MeasureView worker measures those targets. Next starts a measurement
 * or stops a running one. The worker's status and drift-check events are moved onto the UI thread,
 * logged and turned into dialogs, and a Finished status tears the worker down through
 * MeasurementStopped. After an error, the retry, skip and restart buttons build a new worker that
 * resumes from the last reported measurement index and keeps the drift-failure count. A separate
 * state machine can move the instrument to a computed azimuth and waits for the matching position
 * transaction or a timeout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Security.Cryptography;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Comm;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI6.Properties;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    internal class CalMeasurementCtrl : CalCtrl
    {
        #region Types

        /// <summary>
        /// States used by SetState for instrument movement; Stopped has no case there, so setting
        /// it only records the value.
        /// </summary>
        private enum State
        {
            Disconnected,
            Moving,
            Ready,
            Stopped
        }

        /// <summary>
        /// Lets the CurrentState setter queue SetState onto the UI thread with BeginInvoke.
        /// </summary>
        private delegate void SetStateFunc(State value);

        #endregion

        /// <summary>
        /// Backing field read directly by the CurrentState getter and written only inside SetState.
        /// </summary>
        State _currentState;
        /// <summary>
        /// Tree node of the selected measurement view; the Moving state reads its previous sibling.
        /// Null when no measurement view is selected.
        /// </summary>
        CalTreeNode _ctnSelected;
        /// <summary>
        /// Measurement view whose targets are listed; null when the selected node is not a
        /// measurement view.
        /// </summary>
        CalMeasView _cmvSelected;
        /// <summary>
        /// Worker for the current run; it is set when a run starts and cleared by
        /// MeasurementStopped, and OnNextClicked uses it to choose between stopping and starting.
        /// </summary>
        MeasureView _measuring;

        /// <summary>
        /// Index from the latest status event; Retry resumes at this index, and Skip fills it with
        /// nominal data and resumes at the next one.
        /// </summary>
        int _nLastMeasurementNumber;
        /// <summary>
        /// Drift-check failure count copied from each finished worker into its replacement, so
        /// retry and skip do not restart the count.
        /// </summary>
        int _nbdriftfailures;
        /// <summary>
        /// Set by Restart View when the first target was already measured, so the next start keeps
        /// that target's AER and skips the target search.
        /// </summary>
        bool _bPreserveTrihedralPositionOnReset;

        public CalMeasurementCtrl()
        {
            InitializeComponent();
            // Fits the stretchable columns to the designer sizes before any resize event fires.
            listViewLog_SizeChanged(this, EventArgs.Empty);
            listViewTargets_SizeChanged(this, EventArgs.Empty);
        }
        /// <summary>
        /// Assumes the assigned CalData is a CalMeasurementData; the cast fails for any other
        /// subtype.
        /// </summary>
        private CalMeasurementData MeasData
        { get { return (CalMeasurementData)CalData; } }

        public override CalData CalData
        {
            set
            {
                // Moves the OnViewsInitialized subscription from the old data object to the new
                // one, so only the current data adds tree nodes and the handler is never attached
                // twice.
                if (MeasData != null) MeasData.OnViewsInitialized -= OnViewsInitialized;
                base.CalData = value;
                if (MeasData != null) MeasData.OnViewsInitialized += OnViewsInitialized;
            }
            get { return base.CalData; }
        }

        public override CalTreeNode TreeNode
        {
            set
            {
                // The AfterSelect subscription follows the tree view of the current node, in the
                // same pattern as CalData.
                if (TreeNode != null) TreeNode.TreeView.AfterSelect -= TreeView_AfterSelect;
                base.TreeNode = value;
                if (TreeNode != null) TreeNode.TreeView.AfterSelect += TreeView_AfterSelect;
            }
            get { return base.TreeNode; }
        }

        /// <summary>
        /// Shows the selected measurement view. When a non-view node is selected, it jumps to the
        /// first child view that is not read-only. If there is none, it clears the selection and
        /// disables the view group.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            listViewTargets.Items.Clear();
            CalTreeNode node = e.Node as CalTreeNode;
            // The tree's own SelectedNode, when it can be read, takes precedence over the node
            // carried by the event.
            if (TreeNode.TreeView != null) node = TreeNode.TreeView.SelectedNode as CalTreeNode;
            if (node != null && node.Tag != null && node.Tag is CalMeasView)
            {
                InitView(node.Tag as CalMeasView);
                _ctnSelected = node;
                _cmvSelected = node.Tag as CalMeasView;
                ((CalibrationForm)this.ParentForm).menuMeasurement.Visible = true;
            }
            else
            {
                // Changing SelectedNode raises AfterSelect again for the child, which then runs
                // the view branch, so this call returns right away.
                foreach (CalTreeNode nd in node.Nodes)
                {
                    CalMeasView cal = nd.Tag as CalMeasView;
                    if ((cal != null) && !cal.IsReadOnly)
                    {
                        node.TreeView.SelectedNode = nd;
                        return;
                    }
                }
                groupBoxCurView.Text = Resources.NoViewSelected;
                lblViewInstructions.Text = "";
                groupBoxCurView.Enabled = false;
                _cmvSelected = null;
                _ctnSelected = null;
                ((CalibrationForm)this.ParentForm).menuMeasurement.Visible = false;
            }
        }

        /// <summary>
        /// Rebuilds the target list with one row per measurement (name, description, quality). Each
        /// row's Tag holds its measurement so listViewTargets_ItemChecked and UpdateMeasList can
        /// tie the checkbox to completion. Row i must match measurement i.
        /// </summary>
        private void InitView(CalMeasView cmv)
        {
            groupBoxCurView.Enabled = true;
            groupBoxCurView.Text = cmv.Name;
            lblViewInstructions.Text = cmv.IsReadOnly ? Resources.ViewInstructionsMeasured : Resources.ViewInstructionsNotMeasured;

            listViewTargets.Items.Clear();

            // The mirror option exists only for FBB views; it is re-enabled here because starting
            // an FBB run disables it.
            checkBoxMirror.Visible = (cmv is CalMeasViewFBB);
            checkBoxMirror.Enabled = true;
            foreach (ICalDriveFileMeasurement dfm in cmv.Targets.Measurements)
            {
                // The mirror prefix appears only when the box is both visible and checked.
                ListViewItem lvi = new ListViewItem((checkBoxMirror.Visible && checkBoxMirror.Checked ? Resources.MIRROR + " " : "") + dfm.TargetName);
                if (dfm.TargetType.IsSphereTarget())
                {
                    string szToolingBall = (checkBoxMirror.Visible && checkBoxMirror.Checked) ? Resources.MirrorToolingBall : Resources.ToolingBall;
                    lvi.SubItems.Add(szToolingBall + " " + (dfm.FrontSite ? Resources.FrontSight : Resources.BackSight));
                }
                else
                    lvi.SubItems.Add(Resources.Trihedral);
                // A NaN confidence shows as NA; any other value is truncated, so 87.9 shows as
                // "87".
                lvi.SubItems.Add(double.IsNaN(dfm.Confidence) ? Resources.NA : ((int)dfm.Confidence).ToString());
                lvi.Tag = dfm;
                listViewTargets.Items.Add(lvi);
            }
            // A read-only view is already measured, so Next moves on; otherwise Next starts a
            // measurement.
            if (cmv.IsReadOnly)
                NextButton.Text = Resources.NextArrow;
            else
                NextButton.Text = Resources.Measure;

            ShowErrResolutionButtons(false);

            // The raw data log is rewritten every time a view is shown. For B89 data the Excel
            // import file is written as well.
            MeasData.WriteRawDataLog(MeasData.ParentData.Settings.DataLogFile, MeasData.isB89);
            if (MeasData.isB89)
            {
                MeasData.ParentData.WriteExcelImport();
            }
        }

        /// <summary>
        /// Clears the child nodes and rebuilds them from the current data.
        /// </summary>
        public override void OnInitialized()
        {
            base.OnInitialized();
            TreeNode.Nodes.Clear();
            OnViewsInitialized(null, EventArgs.Empty);
        }

        /// <summary>
        /// Adds nodes in a fixed order: drift check, outer, inner views, then FBB views. Views that
        /// already have a node are skipped, so repeated calls add only new views.
        /// </summary>
        private void OnViewsInitialized(object sender, EventArgs e)
        {
            groupBoxCurView.Enabled = true;
            if (MeasData.DriftCheckView != null && null == FindNodeWithTag(MeasData.DriftCheckView))
            {
                CalTreeNode node = new CalTreeNode(MeasData.DriftCheckView.Name, MeasData, this);
                node.Tag = MeasData.DriftCheckView;
                TreeNode.Nodes.Add(node);
            }
            if (MeasData.OuterView != null && null == FindNodeWithTag(MeasData.OuterView))
            {
                CalTreeNode node = new CalTreeNode(MeasData.OuterView.Name, MeasData, this);
                node.Tag = MeasData.OuterView;
                TreeNode.Nodes.Add(node);
            }
            foreach (CalMeasView cmv in MeasData.InnerViews)
            {
                if (null == FindNodeWithTag(cmv))
                {
                    CalTreeNode node = new CalTreeNode(cmv.Name, MeasData, this);
                    node.Tag = cmv;
                    TreeNode.Nodes.Add(node);
                }
            }
            foreach (CalMeasView cmv in MeasData.FBBViews)
            {
                if (null == FindNodeWithTag(cmv))
                {
                    CalTreeNode node = new CalTreeNode(cmv.Name, MeasData, this);
                    node.Tag = cmv;
                    TreeNode.Nodes.Add(node);
                }
            }
        }

        /// <summary>
        /// Compares tags by reference over direct children only; returns null when no child holds
        /// the object.
        /// </summary>
        public CalTreeNode FindNodeWithTag(object tag)
        {
            foreach (CalTreeNode node in TreeNode.Nodes)
            {
                if (node.Tag == tag)
                    return node;
            }
            return null;
        }

        public override string Description
        {
            get
            {
                // The text depends on whether the whole calibration data is read-only, not on the
                // selected view.
                if (!CalData.IsReadOnly)
                    return Resources.MeasurementDesc;
                return Resources.MeasurementDoneDesc;
            }
        }

        public override void OnControllerConnect()
        {
            base.OnControllerConnect();
            // Position results are handled only while a controller is connected; disconnect
            // removes the handler.
            Controller.OnPosition += OnPosition;
        }

        public override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
            Controller.OnPosition -= OnPosition;
        }

        public override void OnActivating()
        {
            base.OnActivating();
            // Fits the columns again because the control may have been resized while inactive.
            listViewLog_SizeChanged(this, EventArgs.Empty);
            listViewTargets_SizeChanged(this, EventArgs.Empty);

            // The timeout handler is attached only while the page is active. Removing it with a
            // new delegate works because delegate equality compares the target and the method.
            timerTimeout.Tick += new System.EventHandler(this.timerTimeout_Tick);

        }

        public override bool OnDeactivating(bool bCommitting)
        {

            timerTimeout.Tick -= new System.EventHandler(this.timerTimeout_Tick);

            return base.OnDeactivating(bCommitting);
        }

        public override void OnDeactivated(bool bCommit)
        {
            base.OnDeactivated(bCommit);
            // A fully measured view becomes read-only when the page is left, so returning to it
            // shows the "measured" instructions and a Next arrow.
            if ((_cmvSelected != null) && (_cmvSelected.MeasurementComplete))
                _cmvSelected.IsReadOnly = true;
        }

        private void listViewViews_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Forces the checkbox to mirror the view's read-only flag and ignores the user's
            // click.
            e.Item.Checked = (e.Item.Tag as CalMeasView).IsReadOnly;
        }

        #region Measurement Progress

        private void listViewLog_SizeChanged(object sender, EventArgs e)
        {
            // The Activity column fills the remaining width; with a width of 503 and a Time column
            // of 74 it becomes 424.
            listViewLog.Columns[1].Width = listViewLog.Width - listViewLog.Columns[0].Width - 5;
        }


        private void listViewTargets_SizeChanged(object sender, EventArgs e)
        {
            // Description takes what Name and Quality leave, minus 25; with 501 - 136 - 107 - 25
            // that is 233.
            listViewTargets.Columns[1].Width = listViewTargets.Width - listViewTargets.Columns[0].Width - listViewTargets.Columns[2].Width - 25;
        }

        /// <summary>
        /// Returns false to keep the wizard on this page whenever it stops, cleans up or starts a
        /// measurement. It defers to the base only when the selected view is complete or nothing is
        /// selected.
        /// </summary>
        public override bool OnNextClicked()
        {
            ShowErrResolutionButtons(false);

            if (_measuring != null)
            {
                // Stopping a running worker leads to a Finished status, whose handler calls
                // MeasurementStopped. A worker that is no longer running is cleaned up right away.
                if (_measuring.Running)
                {
                    _measuring.Stop();
                }
                else
                {
                    MeasurementStopped();
                }
                return false;
            }

            if (_cmvSelected != null && !_cmvSelected.MeasurementComplete)
            {
                if (MeasData.WarnIfMeasuringBeforeChecksComplete && !MeasData.AreChecksComplete)
                {
                    // Answering Yes also turns the warning off for later runs; No (the default
                    // button) cancels the start.
                    if (DialogResult.Yes == MessageBox.Show(this, Resources.MeasBeforeChecksComplete, Resources.CLRWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
                    {
                        MeasData.WarnIfMeasuringBeforeChecksComplete = false;
                    }
                    else
                        return false;
                }

                bool bFindTarget = true;
                if (_bPreserveTrihedralPositionOnReset)
                {
                    // Keeps the first target's angles across Reset and skips the target search, so
                    // the restarted view begins where the first target was found.
                    AzElRange aer = new AzElRange(_cmvSelected.Targets.Measurements[0].AER);
                    _cmvSelected.Targets.Reset();
                    _cmvSelected.Targets.Measurements[0].AER = aer;
                    _bPreserveTrihedralPositionOnReset = false;
                    bFindTarget = false;
                }
                else
                {
                    _cmvSelected.Targets.Reset();
                }

                // FBB views never search for a target, and the mirror choice is locked and copied
                // into the view for the run.
                if (_cmvSelected is CalMeasViewFBB)
                {
                    bFindTarget = false;
                    checkBoxMirror.Enabled = false;
                    (_cmvSelected as CalMeasViewFBB).Mirror = checkBoxMirror.Checked;
                }
                // Refreshes the list so the rows show the reset, with every target unchecked and
                // quality "0".
                UpdateMeasList();
                listViewTargets.EnsureVisible(0);
                _measuring = CreateMeasureView();
                // Both handlers are detached again in MeasurementStopped.
                _measuring.OnStatus += OnMeasuringStatus;
                _measuring.OnDriftCheckFail += OnDriftCheckFailed;
                ((CalibrationForm)this.ParentForm).SetControlsBusy(true);
                NextButton.Text = Resources.StopMeasuring;
                CloseButton.Enabled = false;
                // The worker runs asynchronously; its progress comes back through
                // OnMeasuringStatus.
                _measuring.Run(bFindTarget);
                return false;
            }
            return base.OnNextClicked();
        }

        /// <summary>
        /// Restores the buttons and detaches the worker. The drift-failure count is saved first so
        /// a following retry or skip can carry it over, and the handlers are removed so a discarded
        /// worker cannot update this control.
        /// </summary>
        private void MeasurementStopped()
        {
            ((CalibrationForm)this.ParentForm).SetControlsBusy(false);
            if (_cmvSelected.MeasurementComplete)
                NextButton.Text = Resources.NextArrow;
            else
                NextButton.Text = Resources.Measure;
            if (_measuring != null)
            {
                _nbdriftfailures = _measuring.DriftCheckFailures;
                _measuring.OnStatus -= OnMeasuringStatus;
                _measuring.OnDriftCheckFail -= OnDriftCheckFailed;
                _measuring = null;
            }
        }

        private void OnMeasuringStatus(object sender, MeasureViewStatusEventArgs e)
        {
            // Worker events arrive on another thread, so they are posted to the UI thread and
            // handled there.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<MeasureViewStatusEventArgs>(OnMeasuringStatus), new object[] { sender, e });
                return;
            }

            _nLastMeasurementNumber = e.MeasurementNumber;

            DateTime dtTime = DateTime.Now;
            // Each newline-separated part becomes its own log row with the same timestamp. Errors
            // are red, successes green, and every other priority is indented by three spaces.
            foreach (string szMsg in e.StatusMessage.Split(new char[] { '\n' })) // hack for multiple message from one event
            {
                ListViewItem lvi = new ListViewItem(dtTime.ToLongTimeString());
                lvi.SubItems.Add(szMsg);
                listViewLog.Items.Add(lvi);
                switch (e.Priority)
                {
                    case MeasureViewStatusEventArgs.PriorityCode.Error:
                        lvi.ForeColor = Color.Red;
                        break;
                    case MeasureViewStatusEventArgs.PriorityCode.Success:
                        lvi.ForeColor = Color.Green;
                        break;
                    default:
                        lvi.SubItems[1].Text = "   " + lvi.SubItems[1].Text;
                        break;
                } // switch e.Priority
                listViewLog.EnsureVisible(lvi.Index);
            } // foreach message in multi message line
            // Refreshes the check marks and quality after every status, which also scrolls to
            // targets that just changed.
            UpdateMeasList();

            if (e.Priority == MeasureViewStatusEventArgs.PriorityCode.UserInteractionRequired)
            {
                System.Media.SystemSounds.Exclamation.Play();
                // The worker waits on EventUserInteractionFinished. The result must be stored
                // before Set so the worker reads it after waking.
                _measuring.UserInteractionResult = ManuallyPositionForm.Show(e.StatusMessage, AlbeNex.LR.UI6.Properties.Resources.CLR, UI);
                _measuring.EventUserInteractionFinished.Set();
            }

            if (e.Priority == MeasureViewStatusEventArgs.PriorityCode.ManualReposition)
                MessageBox.Show(Form.ActiveForm, e.StatusMessage, Resources.PrepareNextView, MessageBoxButtons.OK, MessageBoxIcon.Information);

            if (e.Priority == MeasureViewStatusEventArgs.PriorityCode.Alert)
                MessageBox.Show(Form.ActiveForm, e.StatusMessage, Resources.Alert, MessageBoxButtons.OK, MessageBoxIcon.Information);

            if ((e.State == MeasureView.State.Finished))
            {
                // Any error other than UNDEFINED is reported. For USER_ABORT the status text is
                // shown instead of the looked-up message.
                if ((int)e.ErrorCode != (int)ClrError.UNDEFINED)
                {
                    string errorMessage;
                    if ((int)e.ErrorCode == (int)ClrError.USER_ABORT)
                        errorMessage = e.StatusMessage;
                    else
                        errorMessage = ErrorLookup.ErrorToString(e.ErrorCode);
                    MessageBox.Show(this, string.Format(Resources.MeasurementError, errorMessage), Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Retry and Skip are enabled only when the worker's current index is not 0;
                    // Restart View is always offered.
                    ShowErrResolutionButtons(true, _measuring.CurMeasurement != 0);
                }
                if (e.TimedOut)
                    MessageBox.Show(this, Resources.MeasurementTimeout, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (e.UserCancel)
                    MessageBox.Show(this, Resources.MeasurementUserCancel, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Finished always ends the run here, after any error, timeout or cancel dialogs
                // have been closed.
                MeasurementStopped();
            }
            // Each new data point rewrites the raw log (plus the Excel import for B89) and makes a
            // backup of the parent data.
            if (e.NewData)
            {
                MeasData.WriteRawDataLog(MeasData.ParentData.Settings.DataLogFile, MeasData.isB89);
                if (MeasData.isB89)
                {
                    MeasData.ParentData.WriteExcelImport();
                }
                MeasData.ParentData.Backup();
            }
        }

        /// <summary>
        /// Asks whether to reset the view after a drift-check failure and stores the answer in
        /// ResetView before Set releases the waiting worker.
        /// </summary>
        private void OnDriftCheckFailed(object sender, DriftCheckFailedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DriftCheckFailedEventArgs>(OnDriftCheckFailed), new object[] { sender, e });
                return;
            }
            e.ResetView = (MessageBox.Show(String.Format(Resources.DriftTestFailed,
                e.DriftCheckFailures), Resources.DriftCheckFailure, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                == DialogResult.Yes);
            e.Event.Set();
        }

        /// <summary>
        /// Pairs measurement i with row i and scrolls to any row whose check mark is about to
        /// change. Complete targets show their truncated confidence and incomplete ones show "0".
        /// </summary>
        private void UpdateMeasList()
        {
            for (int i = 0; i < _cmvSelected.Targets.Measurements.Count; ++i)
            {
                ICalDriveFileMeasurement dfm = _cmvSelected.Targets.Measurements[i];
                ListViewItem li = listViewTargets.Items[i];
                if (li.Checked != dfm.MeasurementComplete)
                    listViewTargets.EnsureVisible(li.Index);
                if (dfm.MeasurementComplete)
                {
                    li.Checked = true;
                    li.SubItems[2].Text = ((int)dfm.Confidence).ToString();
                }
                else
                {
                    li.Checked = false;
                    li.SubItems[2].Text = "0";
                }
            }
        }

        private void listViewTargets_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            CalDriveFileMeasurement cdfm = e.Item.Tag as CalDriveFileMeasurement;
            // The measurement's completion flag decides the check mark, so a user toggle is
            // reverted; rows tagged with anything else are left alone.
            if (cdfm != null && cdfm.MeasurementComplete != e.Item.Checked)
                e.Item.Checked = cdfm.MeasurementComplete; // keep binding
        }

        #endregion // Measurement Progress

        #region Clr Movement

        private void SetState(State value)
        {
            // Repeated requests for the current state do nothing, so a movement is not started
            // twice.
            if (_currentState == value)
                return;
            _currentState = value;

            switch (value)
            {
                case State.Disconnected:
                    {
                        timerTimeout.Enabled = false;
                        this.Cursor = Cursors.Default;
                        EnableAllControls(false);
                        EnableClose(true);
                        _nIDWaiting = -1;
                    }
                    break;
                case State.Moving:
                    {
                        // The target is the previous view's first-target azimuth minus one share
                        // of a full turn, wrapped into (-π, π]. With 4 inner views and a previous
                        // Az of -2.0, -2.0 - 1.5708 = -3.5708, which is at most -π, so 2π is added
                        // to give 2.7124.
                        AzElRange aer = new AzElRange((_ctnSelected.PrevNode.Tag as CalMeasViewInner).Targets.Measurements[0].AER);
                        aer.Az -= 2 * Math.PI / MeasData.InnerViews.Count;
                        if (aer.Az > Math.PI)
                            aer.Az = aer.Az - 2 * Math.PI;
                        if (aer.Az <= -Math.PI)
                            aer.Az = aer.Az + 2 * Math.PI;

                        this.Cursor = Cursors.AppStarting;
                        EnableAllControls(false);
                        // MoveTo arms the timeout; the result arrives in OnPosition under this
                        // transaction ID.
                        _nIDWaiting = MoveTo(aer);
                    }
                    break;
                case State.Ready:
                    {
                        timerTimeout.Enabled = false;
                        this.Cursor = Cursors.Default;
                        EnableAllControls(true);
                        _nIDWaiting = -1;
                    }
                    break;
            }
        }

        private State CurrentState
        {
            // The value is posted with BeginInvoke, so it changes only after the UI thread runs
            // SetState; a read right after setting can still return the old state.
            set { this.BeginInvoke(new SetStateFunc(SetState), value); }
            get { return _currentState; }
        }

        int MoveTo(AzElRange aer)
        {
            // A negative return is an error code, shown through ClrError; any other value is the
            // transaction ID that OnPosition waits for.
            _nIDWaiting = Controller.SetPosition(aer.Range, aer.Az, aer.El);
            if (_nIDWaiting < 0)
            {
                MessageBox.Show(this, string.Format(Resources.FailedToSetPosition, ErrorLookup.ErrorToString((ClrError)_nIDWaiting)), Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                CurrentState = State.Disconnected;
            }
            else
            {
                timerTimeout.Enabled = true;
            }
            return _nIDWaiting;
        }

        private void OnPosition(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnPosition), new object[] { sender, e });
                return;
            }
            // Position replies for other transactions are ignored.
            if (e.TransID == _nIDWaiting)
            {
                timerTimeout.Enabled = false;
                if (e.Success)
                {
                    // The success message goes through the normal status path as a Stopped,
                    // non-Finished status, so it is only logged and does not end any run.
                    MeasureViewStatusEventArgs mvse = new MeasureViewStatusEventArgs(Resources.MovedCLRToNextView, MeasureView.State.Stopped, 0, false, false, ClrError.UNDEFINED, MeasureViewStatusEventArgs.PriorityCode.Normal, false);
                    OnMeasuringStatus(null, mvse);
                }
                else
                {
                    string szError = string.Format(Resources.FailedToMoveToPosition, ErrorLookup.ErrorToString(e.Error.ErrorCode));
                    MessageBox.Show(this, szError, Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                CurrentState = State.Ready;
                _nIDWaiting = -1;
            }
        }

        protected override void timerTimeout_Tick(object sender, EventArgs e)
        {
            base.timerTimeout_Tick(sender, e);
            // Only a pending move gets the timeout dialog. Retry re-arms the timer without sending
            // the move again, and Cancel returns to Ready.
            if (CurrentState == State.Moving)
            {
                // timeout dialog box (internal timer is stopped)
                timerTimeout.Enabled = false;
                if (DialogResult.Retry == MessageBox.Show(this, Resources.TimeoutMovingClr, Resources.TimeoutError, MessageBoxButtons.RetryCancel, MessageBoxIcon.Asterisk))
                {
                    timerTimeout.Enabled = true;
                }
                else
                {
                    CurrentState = State.Ready;
                }
            }
        }
        #endregion // CLR Movement

        #region Measurement Error Resolution
        /// <summary>
        /// Shows or hides Restart, Skip and Retry. It then walks up the parents to the first
        /// ancestor that directly contains a Button named "btnNext" and disables that button while
        /// the resolution buttons are shown.
        /// </summary>
        private void ShowErrResolutionButtons(bool bShow, bool bShowSkip)
        {
            btnRestartView.Visible = btnSkipTarget.Visible = btnRetryTarget.Visible = bShow;
            btnSkipTarget.Enabled = btnRetryTarget.Enabled = bShowSkip;
            Control ctl = Parent;
            for (bool bFound = false; ctl != null && !bFound; ctl = ctl.Parent)
            {
                foreach (Control c in ctl.Controls)
                {
                    if (c is Button && c.Name == "btnNext")
                    {
                        c.Enabled = !bShow;
                        bFound = true;
                        break;
                    }
                }
            }
        }

        private void ShowErrResolutionButtons(bool bShow)
        {
            // Skip and Retry follow visibility unless the two-argument form is called directly.
            ShowErrResolutionButtons(bShow, bShow);
        }

        /// <summary>
        /// Chooses the worker type from the view type. The inner worker receives only the targets,
        /// while outer and FBB workers receive the whole view.
        /// </summary>
        private MeasureView CreateMeasureView()
        {
            Compensation cp = ((CalibrationForm)this.ParentForm).InitialCompensation;
            if (_cmvSelected is CalMeasViewInner)
				return new MeasureInnerView(Controller, _cmvSelected.Targets, _cmvSelected.Name, MeasData, cp);
            else if (_cmvSelected is CalMeasViewOuter)
				return new MeasureOuterView(Controller, _cmvSelected as CalMeasViewOuter, _cmvSelected.Name, MeasData, cp);
            else if (_cmvSelected is CalMeasViewFBB)
				return new MeasureFBBView(Controller, _cmvSelected as CalMeasViewFBB, _cmvSelected.Name, MeasData, cp);
            else
                return null;
		}

        private void btnRetryTarget_Click(object sender, EventArgs e)
        {
            ShowErrResolutionButtons(false);
            if (_measuring != null)
                _nbdriftfailures = _measuring.DriftCheckFailures;
            // A retry builds a new worker at the last reported index with the saved drift count,
            // and Run(true) searches for the target again.
            _measuring = CreateMeasureView();
            _measuring.DriftCheckFailures = _nbdriftfailures;
            _measuring.CurMeasurement = _nLastMeasurementNumber;
            ((CalibrationForm)this.ParentForm).SetControlsBusy(true);
            NextButton.Text = Resources.StopMeasuring;
            CloseButton.Enabled = false;
            _measuring.OnStatus += OnMeasuringStatus;
            _measuring.OnDriftCheckFail += OnDriftCheckFailed;
            _measuring.Run(true);
        }

        private void btnSkipTarget_Click(object sender, EventArgs e)
        {
            // fill current measurement with nominal data
            ICalDriveFileMeasurement dfm = _cmvSelected.Targets.Measurements[_nLastMeasurementNumber];
            AsiPoint3D pt1 = new AsiPoint3D(dfm.Xnom, dfm.Ynom, dfm.Znom);
            pt1 = dfm.DriveFile.Transform.Multiply(pt1);
            dfm.X = pt1.X;
            dfm.Y = pt1.Y;
            dfm.Z = pt1.Z;
            dfm.Confidence = 0;
            dfm.MeasurementComplete = true;
            UpdateMeasList();
            ShowErrResolutionButtons(false);

            // continue with next measurement or end if this was the last
            if (_nLastMeasurementNumber == _cmvSelected.Targets.Measurements.Count - 1)
            {
                MeasurementStopped();
            }
            else
            {
                if (_measuring != null)
                    _nbdriftfailures = _measuring.DriftCheckFailures;
                _measuring = CreateMeasureView();
                _measuring.DriftCheckFailures = _nbdriftfailures;
                _measuring.CurMeasurement = _nLastMeasurementNumber + 1;
                ((CalibrationForm)this.ParentForm).SetControlsBusy(true);
                NextButton.Text = Resources.StopMeasuring;
                CloseButton.Enabled = false;
                _measuring.OnStatus += OnMeasuringStatus;
                _measuring.OnDriftCheckFail += OnDriftCheckFailed;
                _measuring.Run(false);
            }
        }

        private void btnRestartView_Click(object sender, EventArgs e)
        {
            ShowErrResolutionButtons(false);
            // Restart View goes back through OnNextClicked, which resets the targets. The flag set
            // here makes that reset keep the first target's angles.
            if (_cmvSelected.Targets.Measurements[0].MeasurementComplete)
                _bPreserveTrihedralPositionOnReset = true;
            OnNextClicked();
        }

        #endregion // Measurement Error Resolution

        #region Resets

        /// <summary>
        /// Clears the selected view's measurements and rebuilds its list; it does nothing when no
        /// view is selected.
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
            // Clears all measurement data, then the selected view, and redraws the list.
            MeasData.Clear();
            if (_cmvSelected != null)
            {
                _cmvSelected.Clear();
                InitView(_cmvSelected);
            }
        }
        #endregion // Resets

        private void checkBoxMirror_CheckedChanged(object sender, EventArgs e)
        {
            // A different mirror setting invalidates the view, so its measurements are discarded
            // and the list is rebuilt with the new labels.
            OnResetMeasurement();
        }

        #region Component Designer generated code

        /// <summary>
        /// Container for designer components, disposed in Dispose when present.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a horizontal split with the current view's targets above and the
        /// measurement log with the error-resolution buttons below. It also wires the checkbox,
        /// list and button events handled above.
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
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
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
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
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
            this.splitContainer1.Size = new System.Drawing.Size(518, 373);
            this.splitContainer1.SplitterDistance = 174;
            this.splitContainer1.SplitterWidth = 3;
            this.splitContainer1.TabIndex = 0;
            // 
            // groupBoxCurView
            // 
            this.groupBoxCurView.Controls.Add(this.checkBoxMirror);
            this.groupBoxCurView.Controls.Add(this.listViewTargets);
            this.groupBoxCurView.Controls.Add(this.lblViewInstructions);
            this.groupBoxCurView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxCurView.Location = new System.Drawing.Point(0, 0);
            this.groupBoxCurView.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxCurView.Name = "groupBoxCurView";
            this.groupBoxCurView.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBoxCurView.Size = new System.Drawing.Size(514, 170);
            this.groupBoxCurView.TabIndex = 0;
            this.groupBoxCurView.TabStop = false;
            this.groupBoxCurView.Text = "Current View";
            // 
            // checkBoxMirror
            // 
            this.checkBoxMirror.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.checkBoxMirror.AutoSize = true;
            this.checkBoxMirror.Location = new System.Drawing.Point(413, 36);
            this.checkBoxMirror.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.checkBoxMirror.Name = "checkBoxMirror";
            this.checkBoxMirror.Size = new System.Drawing.Size(78, 17);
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
            this.listViewTargets.Location = new System.Drawing.Point(10, 58);
            this.listViewTargets.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.listViewTargets.Name = "listViewTargets";
            this.listViewTargets.Size = new System.Drawing.Size(501, 109);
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
            this.lblViewInstructions.Location = new System.Drawing.Point(7, 13);
            this.lblViewInstructions.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblViewInstructions.Name = "lblViewInstructions";
            this.lblViewInstructions.Size = new System.Drawing.Size(502, 40);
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
            this.groupBox2.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.groupBox2.Size = new System.Drawing.Size(514, 192);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Measurement Log";
            // 
            // btnRestartView
            // 
            this.btnRestartView.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRestartView.Location = new System.Drawing.Point(314, 159);
            this.btnRestartView.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnRestartView.Name = "btnRestartView";
            this.btnRestartView.Size = new System.Drawing.Size(86, 24);
            this.btnRestartView.TabIndex = 6;
            this.btnRestartView.Text = "Restart View";
            this.btnRestartView.UseVisualStyleBackColor = true;
            this.btnRestartView.Visible = false;
            this.btnRestartView.Click += new System.EventHandler(this.btnRestartView_Click);
            // 
            // btnSkipTarget
            // 
            this.btnSkipTarget.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSkipTarget.Location = new System.Drawing.Point(222, 159);
            this.btnSkipTarget.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnSkipTarget.Name = "btnSkipTarget";
            this.btnSkipTarget.Size = new System.Drawing.Size(74, 24);
            this.btnSkipTarget.TabIndex = 5;
            this.btnSkipTarget.Text = "Skip Target";
            this.btnSkipTarget.UseVisualStyleBackColor = true;
            this.btnSkipTarget.Visible = false;
            this.btnSkipTarget.Click += new System.EventHandler(this.btnSkipTarget_Click);
            // 
            // btnRetryTarget
            // 
            this.btnRetryTarget.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRetryTarget.Location = new System.Drawing.Point(116, 159);
            this.btnRetryTarget.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btnRetryTarget.Name = "btnRetryTarget";
            this.btnRetryTarget.Size = new System.Drawing.Size(89, 24);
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
            this.listViewLog.Location = new System.Drawing.Point(7, 15);
            this.listViewLog.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.listViewLog.Name = "listViewLog";
            this.listViewLog.Size = new System.Drawing.Size(503, 140);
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
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "CalMeasurementCtrl";
            this.Size = new System.Drawing.Size(518, 373);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxCurView.ResumeLayout(false);
            this.groupBoxCurView.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
