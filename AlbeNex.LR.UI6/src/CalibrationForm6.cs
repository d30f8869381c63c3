/*
 * Runs a step-by-step calibration wizard over a CalibrationData object. Init reflects over the
 * data's properties that carry CalibrationStepAttribute, sorts them, creates one hidden CalCtrl
 * per step inside panelCtrl and lists it as a node in treeViewCal. Selecting a node goes through
 * BeforeSelect, where the active control may veto leaving, then AfterSelect and the CurrentControl
 * setter, which backs up the data, swaps the visible control and activates it. Next and Prev walk
 * the tree in pre-order. Connection events are forwarded to every step control, and the File and
 * Measurement menu handlers change Data and then call Init to rebuild everything. On close, the
 * session's compensation is set back to InitialCompensation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using AlbeNex.LR.CabinetLib;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;
using Microsoft.Win32;

namespace AlbeNex.LR.UI6
{
    internal partial class CalibrationForm : CLRFormBase
    {
        #region Variables
        /// <summary>
        /// Backing field of CurrentControl: the step control shown in panelCtrl, or null while no
        /// step is active.
        /// </summary>
        private CalCtrl _ctrl = null;
        /// <summary>
        /// Backing field of Data; assigning a different object through the property rebuilds the
        /// whole step tree.
        /// </summary>
        private CalibrationData _data = null;
        /// <summary>
        /// True only while btnNext_Click changes the selection, so OnDeactivating and OnDeactivated
        /// see true for a forward move, and false for Prev, tree clicks, menu jumps and closing.
        /// </summary>
        private bool _bCommitting = false;
        /// <summary>
        /// Compensation supplied by the caller; handed to both drive-file dialogs and written back
        /// to the session preferences in FormClosing.
        /// </summary>
        private Compensation _initialCompensation;
        #endregion

        #region Constructor and Init
        /// <summary>
        /// Constructor.
        /// </summary>
        public CalibrationForm()
        {
            // Must run before Data is set, because the Data setter calls Init, which uses
            // panelCtrl and treeViewCal.
            InitializeComponent();
            // _data starts null, so assigning a new instance always passes the inequality test in
            // the setter and builds the tree.
            Data = new CalibrationData();
        }

        public override System.Resources.ResourceManager GetResources()
        {
            // Localized strings are looked up in the Properties.Resources of the assembly that
            // defines ClrUI.
            return new System.Resources.ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }

        public CalibrationData Data
        {
            get { return _data; }
            set
            {
                // Reassigning the object already held does nothing, so the tree is not rebuilt;
                // menu handlers that change Data in place call Init themselves.
                if (_data != value)
                {
                    _data = value;
                    Init();
                }
            }
        }

        public Compensation InitialCompensation
        {
            set { _initialCompensation = value; }
            get { return _initialCompensation; }
        }

        /// <summary>
        /// Tears down the previous step controls and nodes, then builds a new control and node for
        /// each attributed property of Data. It finishes with a first selection, which activates
        /// the first step.
        /// </summary>
        private void Init()
        {
            panelCtrl.SuspendLayout();
            // Each old control is unlinked from its node, told the controller is gone and detached
            // from its data before it leaves the panel.
            foreach (CalCtrl calCtrl in panelCtrl.Controls)
            {
                calCtrl.TreeNode = null;
                calCtrl.OnControllerDisconnect();
                calCtrl.CalData = null;
            }
            panelCtrl.Controls.Clear();
            panelCtrl.ResumeLayout();

            // CheckParentCheck does nothing while _bUpdatingChecks is false; the flag is cleared
            // only around emptying the tree.
            _bUpdatingChecks = false;
            treeViewCal.Nodes.Clear();
            _bUpdatingChecks = true;

            // Stays disabled until the CurrentControl setter finds a CalSettingsCtrl active.
            createCalibrationDriveFileToolStripMenuItem.Enabled = false;

            if (Data != null)
            {
                List<CalibrationStepAttribute> steps = new List<CalibrationStepAttribute>();
                Type typeData = Data.GetType();
                // Properties count as steps only when they carry exactly one
                // CalibrationStepAttribute. The property value is read through its getter and
                // stored on the attribute, and it becomes null if it is not a CalData.
                PropertyInfo[] properties = typeData.GetProperties();
                foreach (PropertyInfo propInfo in properties)
                {
                    object[] calStepAttributes = propInfo.GetCustomAttributes(typeof(CalibrationStepAttribute), false);
                    if (calStepAttributes.Length == 1)
                    {
                        CalibrationStepAttribute calStepAttribute = (CalibrationStepAttribute)calStepAttributes[0];
                        MethodInfo mi = propInfo.GetGetMethod();
                        calStepAttribute.Data = mi.Invoke(Data, null) as CalData;
                        steps.Add(calStepAttribute);
                    }
                }
                // Relies on CalibrationStepAttribute's own comparison; the sorted order becomes
                // the order of the root nodes and so the order Next and Prev follow.
                steps.Sort();
                panelCtrl.SuspendLayout();
                foreach (CalibrationStepAttribute step in steps)
                {
                    // step.ControlType must derive from CalCtrl and have a public parameterless
                    // constructor.
                    CalCtrl ctrl = (CalCtrl)Activator.CreateInstance(step.ControlType);
                    // Every step control starts hidden; only the control assigned to
                    // CurrentControl is made visible.
                    ctrl.Visible = false;
                    panelCtrl.Controls.Add(ctrl);
                    ctrl.SuspendLayout();
                    ctrl.Dock = DockStyle.Fill;
                    ctrl.ResumeLayout();
                    ctrl.CalData = step.Data;
                    // A control created after a connection missed the broadcast in
                    // OnControllerConnect and OnConnected, so it is brought to the current state
                    // here.
                    if (Controller != null)
                    {
                        ctrl.OnControllerConnect();
                    }
                    if (Connected)
                    {
                        ctrl.OnConnected();
                    }
                    CalTreeNode tn = new CalTreeNode(GetLocalStr(step.NameID), step.Data, ctrl);
                    treeViewCal.Nodes.Add(tn);
                    // Initial check state follows IsReadOnly only; UpdateTreeChecks below also
                    // counts Completed and parent rollup.
                    tn.Checked = step.Data.IsReadOnly;
                    // The node link is set before OnInitialized so the control can use its node
                    // during that call.
                    ctrl.TreeNode = tn;
                    ctrl.OnInitialized();
                }
                panelCtrl.ResumeLayout();
            }
            UpdateTreeChecks();
            // Selecting the first node raises BeforeSelect and AfterSelect and so activates its
            // control; indexing Nodes[0] expects at least one step in the tree.
            treeViewCal.SelectedNode = treeViewCal.Nodes[0];
        }

        #endregion

        #region Functions

        /// <summary>
        /// Updates tree view node checks based on IsReadOnly and Completed
        /// </summary>
        private void UpdateTreeChecks()
        {
            // Walks every node depth-first with an explicit stack. A node whose Tag is CalData is
            // checked when that data is read-only or completed, and the result is then rolled up
            // to its ancestors. Otherwise the node follows its control's data IsReadOnly. Parents
            // are visited before their children, so a child's later rollup overrides the parent's
            // own value. For example, a parent with one completed child and one open child ends
            // unchecked.
            foreach (CalTreeNode root in treeViewCal.Nodes)
            {
                Stack<CalTreeNode> stack = new Stack<CalTreeNode>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    CalTreeNode node = stack.Pop();
                    if (null != node)
                    {
                        if (null != node.Tag && node.Tag is CalData)
                        {
                            node.Checked = ((CalData)node.Tag).IsReadOnly || ((CalData)node.Tag).Completed;
                            CheckParentCheck(node);
                        }
                        else if ((null != node.CalCtrl) && (null != node.CalCtrl.CalData))
                        {
                            node.Checked = node.CalCtrl.CalData.IsReadOnly;
                        }
                    }
                    foreach (CalTreeNode child in node.Nodes)
                    {
                        stack.Push(child);
                    }
                }
            }
        }

        /// <summary>
        /// This should overriden by derived classes, called after successful connection with scanner.
        /// </summary>
        protected override void OnControllerConnect()
        {
            // Every node, children included, forwards the call to its CalCtrl, so every node must
            // have a control.
            base.OnControllerConnect();
            foreach (CalTreeNode root in treeViewCal.Nodes)
            {
                Stack<CalTreeNode> stack = new Stack<CalTreeNode>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    CalTreeNode node = stack.Pop();
                    node.CalCtrl.OnControllerConnect();
                    foreach (CalTreeNode child in node.Nodes)
                    {
                        stack.Push(child);
                    }
                }
            }
            // Only the status text changes here; controls are re-enabled in OnConnected.
            tsStatus.Text = Properties.Resources.Connected;
        }

        /// <summary>
        /// This should overriden by derived classes, called after disconnected with scanner.
        /// </summary>
        protected override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();
            foreach (CalTreeNode root in treeViewCal.Nodes)
            {
                Stack<CalTreeNode> stack = new Stack<CalTreeNode>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    CalTreeNode node = stack.Pop();
                    node.CalCtrl.OnControllerDisconnect();
                    foreach (CalTreeNode child in node.Nodes)
                    {
                        stack.Push(child);
                    }
                }
            }
            tsStatus.Text = Properties.Resources.Disconnected;
        }

        /// <summary>
        /// This should overriden by derived classes, called after successful transition to Connected state of controller.
        /// </summary>
        protected override void OnConnected()
        {
            base.OnConnected();
            foreach (CalTreeNode root in treeViewCal.Nodes)
            {
                Stack<CalTreeNode> stack = new Stack<CalTreeNode>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    CalTreeNode node = stack.Pop();
                    node.CalCtrl.OnConnected();
                    foreach (CalTreeNode child in node.Nodes)
                    {
                        stack.Push(child);
                    }
                }
            }
            tsStatus.Text = Properties.Resources.Connected;
            // Reconnecting re-enables everything, undoing an EnableAllControls(false) or
            // SetControlsBusy made while busy.
            EnableAllControls(true);
        }

        /// <summary>
        /// This should overriden by derived classes, called after scanner disconnected.
        /// </summary>
        protected override void OnDisconnected()
        {
            base.OnDisconnected();
            foreach (CalTreeNode root in treeViewCal.Nodes)
            {
                Stack<CalTreeNode> stack = new Stack<CalTreeNode>();
                stack.Push(root);
                while (stack.Count > 0)
                {
                    CalTreeNode node = stack.Pop();
                    node.CalCtrl.OnDisconnected();
                    foreach (CalTreeNode child in node.Nodes)
                    {
                        stack.Push(child);
                    }
                }
            }
            // SetControlsBusy disables Close when not connected; this keeps the form closable
            // after a disconnect.
            btnClose.Enabled = true;
            tsStatus.Text = Properties.Resources.Disconnected;
        }

        /// <summary>
        /// Switching controls follows a fixed order: back up the data when a different step becomes
        /// active, deactivate and hide the old control, then show, prepare and activate the new
        /// one. Setting null only deactivates the current control.
        /// </summary>
        private CalCtrl CurrentControl
        {
            set
            {
                // Backup runs only when a different non-null control is activated, not when the
                // active control is cleared in BeforeSelect or FormClosing.
                if (value != CurrentControl && value != null)
                {
                    Data.Backup();
                }
                if (_ctrl != null)
                {
                    _ctrl.OnDeactivated(_bCommitting);
                    _ctrl.Visible = false;
                    lblDescription.Text = "";
                }
                _ctrl = value;
                createCalibrationDriveFileToolStripMenuItem.Enabled = false;
                if (_ctrl != null)
                {
                    // Controls built by Init are already in panelCtrl; any other control passed in
                    // is added and docked first.
                    if (!panelCtrl.Controls.Contains(_ctrl))
                    {
                        panelCtrl.SuspendLayout();
                        _ctrl.SuspendLayout();
                        _ctrl.Visible = false;
                        panelCtrl.Controls.Add(_ctrl);
                        _ctrl.Dock = DockStyle.Fill;
                        _ctrl.ResumeLayout();
                        panelCtrl.ResumeLayout();
                    }
                    _ctrl.Visible = true;
                    // The Next text and enabled state are reset before OnActivating, so the
                    // activated control can change them during that call.
                    btnNext.Text = Properties.Resources.NextArrow;
                    createCalibrationDriveFileToolStripMenuItem.Enabled = _ctrl is CalSettingsCtrl;
                    btnNext.Enabled = true;
                    _ctrl.OnActivating();
                    // Read after OnActivating, so a control can set its description while
                    // activating.
                    lblDescription.Text = _ctrl.Description;
                }
            }
            get { return _ctrl; }
        }

        /// <summary>
        /// Gives the active control a veto over leaving it. If OnDeactivating refuses, the
        /// selection stays. Otherwise the control is cleared now, so AfterSelect finds no control
        /// to deactivate, and checks are refreshed to reflect the step just left.
        /// </summary>
        private void treeViewCal_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (CurrentControl != null)
            {
                if (!CurrentControl.OnDeactivating(_bCommitting))
                {
                    e.Cancel = true;
                }
                else
                {
                    CurrentControl = null;
                    UpdateTreeChecks();
                }
            }
        }

        /// <summary>
        /// Gate for CheckParentCheck; true except while Init empties the tree.
        /// </summary>
        bool _bUpdatingChecks = true;
        /// <summary>
        /// Climbs from a node to the root, checking each ancestor exactly when all of its children
        /// are checked. When the state flips, the ancestor's control's CalData.IsReadOnly is
        /// changed to match. For example, if the children are checked, checked and unchecked, the
        /// parent becomes unchecked and its data becomes writable. It recurses even when nothing
        /// changed, so grandparents are always re-evaluated.
        /// </summary>
        private void CheckParentCheck(CalTreeNode ctn)
        {
            if (!_bUpdatingChecks)
                return;
            CalTreeNode parent = ctn.Parent as CalTreeNode;
            if (parent == null)
                return;
            bool bChecked = true;
            foreach (CalTreeNode ctnChild in parent.Nodes)
            {
                if (!ctnChild.Checked)
                {
                    bChecked = false;
                    break;
                }
            }
            if (parent.Checked != bChecked)
            {
                if (parent.CalCtrl != null)
                {
                    parent.CalCtrl.CalData.IsReadOnly = bChecked;
                }
                parent.Checked = bChecked;
            }
            CheckParentCheck(parent);
        }

        private void treeViewCal_AfterSelect(object sender, TreeViewEventArgs e)
        {
            CalTreeNode ctn = e.Node as CalTreeNode;
            // Activates the newly selected node's control through the CurrentControl setter, which
            // also backs up the data.
            CurrentControl = ctn.CalCtrl;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnClose has DialogResult.Cancel, so a click would end a modal dialog; resetting to
            // None keeps the form open unless the user confirms with Yes.
            DialogResult = DialogResult.None;
            if (DialogResult.Yes == MessageBox.Show(this, Properties.Resources.ConfimExitCal, Properties.Resources.ConfirmExit,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                Close();
            }
        }

        /// <summary>
        /// Advances only when the active control accepts the step via OnNextClicked. The next node
        /// is the following one in pre-order across levels. With roots A and B and A's children A1
        /// and A2, the positions are A=0, A1=1, A2=2, B=3, so Next from A2 selects B. On the last
        /// node nothing happens.
        /// </summary>
        public void btnNext_Click(object sender, EventArgs e)
        {
            if ((CurrentControl != null) && CurrentControl.OnNextClicked())
            {
                _bCommitting = true;
                TreeNode tn = treeViewCal.SelectedNode;
                int nPosition = OverallPosition(tn);
                TreeNode tnNext = NodeAtOverallPosition(nPosition + 1);
                if (tnNext != null)
                {
                    // Changing the selection runs BeforeSelect and AfterSelect synchronously, so
                    // _bCommitting is true during both deactivation calls.
                    treeViewCal.SelectedNode = tnNext;
                }
                _bCommitting = false;
            }
        }

        /// <summary>
        /// Moves back without asking the control first; the control can still refuse in
        /// BeforeSelect. From position 0 the lookup of -1 returns null, so nothing moves. With no
        /// selection OverallPosition returns the node count, so Prev selects the last node.
        /// </summary>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            TreeNode tn = treeViewCal.SelectedNode;
            int nPosition = OverallPosition(tn);
            TreeNode tnPrev = NodeAtOverallPosition(nPosition - 1);
            if (tnPrev != null)
            {
                treeViewCal.SelectedNode = tnPrev;
            }
        }

        /// <summary>
        /// Enables or disables next/finish and back buttons as appropriate
        /// </summary>
        /// <param name="bEnable"></param>
        public override void EnableOK(bool bEnable)
        {
            // Uses the base class's lookup by control name to toggle Next and Prev together.
            EnableCtrlNamed("btnNext", bEnable);
            EnableCtrlNamed("btnPrev", bEnable);
        }

        /// <summary>
        /// Enables all controls not inside the current active scanning sub control
        /// </summary>
        /// <param name="bEnable"></param>
        public override void EnableAllControls(bool bEnable)
        {
            // After the base class runs, every descendant control is set to bEnable, except
            // buttons whose DialogResult is not None, which stay enabled. Because a disabled
            // container disables its children, the ancestors of the last such button found are
            // re-enabled up to the form. Their other children keep their own Enabled value of
            // false. In this form that keeps Close usable while Next and Prev are disabled.
            base.EnableAllControls(bEnable);
            Stack<Control> stack = new Stack<Control>();
            stack.Push(this);
            Control ctrlFocus = null;
            while (stack.Count > 0)
            {
                Control ctrlParent = stack.Pop();
                foreach (Control ctrlChild in ctrlParent.Controls)
                {
                    if ((ctrlChild is Button) && (DialogResult.None != ((Button)ctrlChild).DialogResult))
                    {
                        ctrlChild.Enabled = true;
                        ctrlFocus = ctrlChild;
                    }
                    else
                    {
                        ctrlChild.Enabled = bEnable;
                    }
                    stack.Push(ctrlChild);
                }
            }
            if (ctrlFocus != null)
            {
                for (Control ctrl = ctrlFocus.Parent; !ReferenceEquals(ctrl, this) && (null != ctrl); ctrl = ctrl.Parent)
                {
                    ctrl.Enabled = true;
                }
            }
        }

        /// <summary>
        /// In busy state, navigation controls are disabled.
        /// </summary>
        /// <param name="bBusy"></param>
        public void SetControlsBusy(bool bBusy)
        {
            // Navigation is usable only when not busy and connected; Next is left to the active
            // step control.
            treeViewCal.Enabled = !bBusy && Connected;
            menuStripMain.Enabled = !bBusy && Connected;
            btnPrev.Enabled = !bBusy && Connected;
            btnClose.Enabled = !bBusy && Connected;
        }

        #endregion

        #region Event Handlers

        private void CalibrationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clearing the step deactivates and hides the active control with _bCommitting false
            // before the form goes away.
            CurrentControl = null;
            // Writes InitialCompensation back into the session preferences, replacing whatever
            // compensation the calibration steps set there.
            _controller.Session.Prefs.Compensations = _initialCompensation;
        }

        #endregion

        /// <summary>
        /// Orders two nodes by their pre-order positions, in the shape of a
        /// Comparison&lt;TreeNode&gt;.
        /// </summary>
        private int NodePositionComparison(TreeNode tn1, TreeNode tn2)
        {
            int x = OverallPosition(tn1);
            int y = OverallPosition(tn2);
            return x.CompareTo(y);
        }

        /// <summary>
        /// Get TreeNode overall position, counting all nodes.
        /// </summary>
        /// <param name="tnIn"></param>
        /// <returns></returns>
        private int OverallPosition(TreeNode tnIn)
        {
            // Returns the node's zero-based index in a pre-order walk of the whole tree. Roots and
            // children are pushed in reverse, so the first one pops first and the walk visits
            // nodes in display order. If the node is not found, including when it is null, the
            // result equals the total node count.
            int nPos = 0;
            Stack<TreeNode> st = new Stack<TreeNode>();
            for (int i = treeViewCal.Nodes.Count - 1; i >= 0; --i)
            {
                st.Push(treeViewCal.Nodes[i]);
            }
            while (st.Count > 0)
            {
                TreeNode tn = st.Pop();
                if (tn == tnIn)
                {
                    return nPos;
                }
                ++nPos;
                for (int i = tn.Nodes.Count - 1; i >= 0; --i)
                {
                    st.Push(tn.Nodes[i]);
                }
            }
            return nPos;
        }

        /// <summary>
        /// Get node at specified overall position, counting all nodes.
        /// </summary>
        /// <param name="nAt"></param>
        /// <returns></returns>
        private TreeNode NodeAtOverallPosition(int nAt)
        {
            // Mirror of OverallPosition that walks in the same pre-order and returns the node at
            // index nAt. It returns null for a negative index or one at or past the node count.
            int nPos = 0;
            Stack<TreeNode> st = new Stack<TreeNode>();
            for (int i = treeViewCal.Nodes.Count - 1; i >= 0; --i)
            {
                st.Push(treeViewCal.Nodes[i]);
            }
            while (st.Count > 0)
            {
                TreeNode tn = st.Pop();
                if (nAt == nPos)
                {
                    return tn;
                }
                ++nPos;
                for (int i = tn.Nodes.Count - 1; i >= 0; --i)
                {
                    st.Push(tn.Nodes[i]);
                }
            }
            return null;
        }

        private void treeViewCal_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Check boxes only change from code (Action Unknown), so users cannot toggle them and
            // they always show the data state.
            if (e.Action == TreeViewAction.ByMouse || e.Action == TreeViewAction.ByKeyboard)
            {
                e.Cancel = true;
            }
        }

        private void menuLoadRawDataFile_Click(object sender, EventArgs e)
        {
            // Loading requires both the warning to be accepted, with Cancel as the default button,
            // and a file to be chosen.
            if ((DialogResult.OK == MessageBox.Show(this, Properties.Resources.WarningLosingExistingCalData, Properties.Resources.CLRWarning,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                && (DialogResult.OK == openFileDialogRawData.ShowDialog()))
            {
                Data.Reset();
                try
                {
                    Data.LoadRawData(openFileDialogRawData.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, string.Format(Properties.Resources.LoadingFileFailedBecause, ex.Message),
                        Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // A failed load resets again so no partly loaded data remains; Init then
                    // rebuilds the tree in either case.
                    Data.Reset();
                }
                Init();
            }
        }

        private void menuLoadFlyingBallBarDataFile_Click(object sender, EventArgs e)
        {
            // Unlike the raw-data import, this neither confirms nor resets first; the FBB data is
            // loaded on top of the current data.
            if (DialogResult.OK == openFileDialogFBB.ShowDialog())
            {
                try
                {
                    Data.LoadFBBData(openFileDialogFBB.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, string.Format(Properties.Resources.LoadingFileFailedBecause, ex.Message),
                        Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                Init();
            }
        }

        private void menuScannerBeamPosition_Click(object sender, EventArgs e)
        {
            UI.ShowBeamPositionFormModal(true);
        }

        private void createCalibrationDriveFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The false argument here, against true in the FBB handler, selects the view drive
            // file. The dialog also receives the initial compensation and the current tooling-ball
            // type, and the using block disposes it when it closes.
            using (CreateDriveFileForm logForm = new CreateDriveFileForm(false, _initialCompensation, _data.Settings.TBType))
            {
                logForm.Controller = Controller;
                logForm.UI = UI;
                logForm.ShowDialog(this);
            }
        }

        private void createFBBDriveFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (CreateDriveFileForm logForm = new CreateDriveFileForm(true, _initialCompensation, _data.Settings.TBType))
            {
                logForm.Controller = Controller;
                logForm.UI = UI;
                logForm.ShowDialog(this);
            }
        }

        private void menuSaveCalibrationData_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK == saveFileDialogCalData.ShowDialog())
            {
                try
                {
                    // Export errors are reported but not rethrown; Data is unchanged, so no Init
                    // is needed.
                    Data.XmlExport(saveFileDialogCalData.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(Properties.Resources.CouldNotSaveBecause, saveFileDialogCalData.FileName, ex.Message),
                        Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void fileToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            string sLastBackupFileName = Data.LastBackupFileName;
            // Recomputed every time the File menu opens: enabled only for a non-empty backup path
            // whose file exists.
            menuRestoreLast.Enabled = (null != sLastBackupFileName) &&
                (0 != sLastBackupFileName.Length) && System.IO.File.Exists(sLastBackupFileName);
        }

        private void menuRestoreLast_Click(object sender, EventArgs e)
        {
            string sLastBackupFileName = Data.LastBackupFileName;
            // The same test is repeated because the file can disappear between opening the menu
            // and clicking.
            if ((null != sLastBackupFileName) && (0 != sLastBackupFileName.Length) &&
                System.IO.File.Exists(sLastBackupFileName))
            {
                if (!Data.Empty)
                {
                    // The caption is borrowed from the Load Calibration Data item's text.
                    if (DialogResult.No == MessageBox.Show(Properties.Resources.DiscardCurrentCalData,
                        menuLoadCalibrationData.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        return;
                    }
                }
                Data.XmlImport(sLastBackupFileName);
                Init();
            }
        }

        private void menuLoadCalibrationData_Click(object sender, EventArgs e)
        {
            if (!Data.Empty)
            {
                if (DialogResult.No == MessageBox.Show(Properties.Resources.DiscardCurrentCalData,
                    menuLoadCalibrationData.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                {
                    return;
                }
            }
            if (DialogResult.OK == openFileDialogCalData.ShowDialog())
            {
                // Get directory for legacy file saves
                string sLogPath = openFileDialogCalData.FileName;
                sLogPath = sLogPath.Substring(0, sLogPath.LastIndexOf("\\") + 1);
                // CreateSubKey opens the key under HKEY_CURRENT_USER, creating it if needed.
                RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\AlbeNex\\LR\\Calibration");
                if (null != key)
                {
                    key.SetValue("OutputDir", sLogPath);
                }

                Data.XmlImport(openFileDialogCalData.FileName);
                Init();
            }
        }

        private void menuResetCalibrationData_Click(object sender, EventArgs e)
        {
            // Empty data is reset without asking; otherwise the confirmation defaults to No.
            if (!Data.Empty)
            {
                if (DialogResult.No == MessageBox.Show(Properties.Resources.ConfirmDiscardCalData,
                    Properties.Resources.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2))
                {
                    return;
                }
            }
            Data.Reset();
            Init();
        }

        private void menuLoadParamsFile_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK == openFileDialogEmbParam.ShowDialog())
            {
                // Calculations are cleared before the file is opened, so a failed load leaves them
                // reset or partly loaded.
                Data.Calculations.Reset();
                System.IO.StreamReader sr = null;
                try
                {
                    sr = new System.IO.StreamReader(openFileDialogEmbParam.FileName);
                    Data.Calculations.LoadParameters(sr);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format(Properties.Resources.ErrorLoadingParametersFile, ex.Message),
                        Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                finally
                {
                    if (sr != null)
                    {
                        // Closing in finally releases the file whether or not LoadParameters
                        // threw.
                        sr.Close();
                    }
                }
                Init();
            }
        }

        /// <summary>
        /// Resets the active measurement in the calibration.
        /// </summary>
        private void menuResetMeasurement_Click(object sender, EventArgs e)
        {
            // Does nothing unless a measurement step is active; checks are refreshed because
            // resetting changes the step's completion state.
            if (CurrentControl is CalMeasurementCtrl)
            {
                ((CalMeasurementCtrl)CurrentControl).OnResetMeasurement();
                UpdateTreeChecks();
            }
        }

        /// <summary>
        /// Resets all measurements in the calibration.
        /// </summary>
        private void menuResetAllMeasurements_Click(object sender, EventArgs e)
        {
            // The Yes/No confirmation defaults to No.
            if (CurrentControl is CalMeasurementCtrl)    // Only when measure step is activate
            {
                if (DialogResult.Yes == MessageBox.Show(Properties.Resources.ConfirmResetMeasurements,
                    Properties.Resources.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    ((CalMeasurementCtrl)CurrentControl).OnResetAllMeasurements();
                    UpdateTreeChecks();
                }
            }
        }

        /// <summary>
        /// Reloads the view drive file and rebuilds only the inner and outer views of the active
        /// measurement step. A drive-file load error is shown but does not stop the rebuild.
        /// Afterwards the first writable view among the selected node's children is selected.
        /// </summary>
        private void recreateInnerOuterViewsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentControl is CalMeasurementCtrl)    // Only when measure step is activate
            {
                if (DialogResult.Yes == MessageBox.Show(Properties.Resources.ConfirmResetMeasurements,
                    Properties.Resources.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    if (DialogResult.OK == openFileDialogRecreateView.ShowDialog())
                    {
                        // The active control's node is the selected node, because AfterSelect took
                        // the control from that node.
                        CurrentControl.TreeNode.Nodes.Clear();
                        _data.Settings.DriveFileName = openFileDialogRecreateView.FileName;
                        try
                        {
                            _data.Settings.DriveFile.Load(openFileDialogRecreateView.FileName);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(this, ex.Message);
                        }

                        // Made writable before the views are rebuilt so they can be measured
                        // again.
                        _data.Measurements.IsReadOnly = false;
                        _data.Measurements.InitInnerOuterViewsOnly();
                        UpdateTreeChecks();

                        foreach (CalTreeNode calTreeNode in treeViewCal.SelectedNode.Nodes)
                        {
                            CalMeasView calMeasView = calTreeNode.Tag as CalMeasView;
                            if ((null != calMeasView) && (!calMeasView.IsReadOnly))
                            {
                                // Selecting goes through BeforeSelect and AfterSelect; return ends
                                // the loop at once, since the selection changed while its child
                                // collection was being enumerated.
                                treeViewCal.SelectedNode = calTreeNode;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same sequence as the inner/outer handler, but it uses the FBB drive file and
        /// InitFBBViews.
        /// </summary>
        private void recreateFBBViewsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (CurrentControl is CalMeasurementCtrl)    // Only when measure step is activate
            {
                if (DialogResult.Yes == MessageBox.Show(Properties.Resources.ConfirmResetMeasurements,
                    Properties.Resources.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    if (DialogResult.OK == openFileDialogRecreateFBBView.ShowDialog())
                    {
                        CurrentControl.TreeNode.Nodes.Clear();
                        _data.Settings.FBBDriveFileName = openFileDialogRecreateFBBView.FileName;
                        try
                        {
                            _data.Settings.FBBDriveFile.Load(openFileDialogRecreateFBBView.FileName);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(this, ex.Message);
                        }

                        _data.Measurements.IsReadOnly = false;
                        _data.Measurements.InitFBBViews();
                        UpdateTreeChecks();

                        foreach (CalTreeNode calTreeNode in treeViewCal.SelectedNode.Nodes)
                        {
                            CalMeasView calMeasView = calTreeNode.Tag as CalMeasView;
                            if ((null != calMeasView) && (!calMeasView.IsReadOnly))
                            {
                                treeViewCal.SelectedNode = calTreeNode;
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The cast through object compiles whatever UI's declared type is; at run time UI must be
        /// a ClrUI.
        /// </summary>
        private void exportToCLRxFormatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_data != null)
            {
                ((ClrUI)(object)UI).WriteLegacyLogFiles(_data);
            }
        }

        private void focusLimitsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UI.ShowFocusLimitsFormModal(true);
        }

        private void linearizationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Scanner menu hides this item while the Linearization step is selected.
            UI.ShowLinearizationFormModal(false, true);
        }

        private void menuScanner_DropDownOpening(object sender, EventArgs e)
        {
            // Compares against the node's display text, which Init took from GetLocalStr, so the
            // item is hidden only when that text is exactly "Linearization".
            linearizationToolStripMenuItem.Visible = treeViewCal.SelectedNode.Text != "Linearization";
        }

        private void exportToRawDataFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new dialog is built on each click, so the folder and name chosen last time are not
            // kept between clicks.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Title = "Data File";
            saveFileDialog.Filter = "Data File (*.txt)|*.txt";
            if (DialogResult.OK == saveFileDialog.ShowDialog())
            {
                Data.WriteRawDataLog(saveFileDialog.FileName);
            }
        }

        private void matteToolingBallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The two tooling-ball items act as a radio pair; the chosen type is what later
            // drive-file dialogs receive.
            _data.Settings.TBType = CalSettingsData.TBMeasurementType.MatteToolingBall;
            shinyToolingBallToolStripMenuItem.Checked = false;
            matteToolingBallToolStripMenuItem.Checked = true;
        }

        private void shinyToolingBallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _data.Settings.TBType = CalSettingsData.TBMeasurementType.ShinyToolingBall;
            shinyToolingBallToolStripMenuItem.Checked = true;
            matteToolingBallToolStripMenuItem.Checked = false;
        }

        private void verboseModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Toggles the check mark first, then copies the new state into the calibration
            // settings.
            verboseModeToolStripMenuItem.Checked = !verboseModeToolStripMenuItem.Checked;
            _data.Settings.Verbose = verboseModeToolStripMenuItem.Checked;
        }
    }
}
