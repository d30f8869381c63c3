/*
 * Shows a modal dialog where the user browses the controller's configurations in a tree, grouped
 * by task, and edits the selected one in a property grid. A private state machine drives the form:
 * each assignment to CurrentState sets the timeout timer, cursor, enabled controls and status
 * text, and for Initializing, Loading, Saving, Closing and Cancelling it also starts the matching
 * controller request. Requests return a transaction ID kept in _nIDWaiting, and the controller's
 * reply events are moved onto the UI thread, where they advance the state. A leaf node's Tag holds
 * either its ConfigType, meaning not yet loaded, or the loaded ICfgGeneric, which then serves as a
 * cache. Timer ticks offer a retry or a per-state fallback while a reply is outstanding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Opened through ShowDialog after a controller is set; OnControllerConnect and OnConnected
    /// then start the first request for the configuration list.
    /// </summary>
    internal class AdvancedConfigForm : CLRFormBase
    {
        // Attributes
        #region Private attributes 

        private State  _state;
        /// <summary>
        /// True only when the session's user level equals Expert; it is copied into
        /// ForcedNotReadOnly on each configuration object loaded from the controller.
        /// </summary>
        private bool _bOverrideReadOnly;

        #endregion

        #region Protected attributes

        /// <summary>
        /// Node pending selection. It's selected as the current node when the OnConfig method returns 
        /// without errors.
        /// </summary>
        protected TreeNode  _nodePendingSel;

        #endregion 

        #region Designer attributes

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private SplitContainer splitContainer1;
        private Label label1;
        /// <summary>
        /// The root node is a fixed header, its children are task nodes, and their children are
        /// leaves whose Name is the ConfigType's enum name and whose Tag is that ConfigType or the
        /// loaded configuration object.
        /// </summary>
        private TreeView treeViewCfgs;
        private Button btnCancel;
        private Button btOK;
        private Button btnApply;
        /// <summary>
        /// Edits here raise PropertyValueChanged, which moves the form to Dirty.
        /// </summary>
        private PropertyGrid propGrid;
        private Label label2;
        private StatusStrip statusStrip1;
        /// <summary>
        /// Every state transition writes its own message here.
        /// </summary>
        private ToolStripStatusLabel tsStatus;

        #endregion

        /// <summary>
        /// Enumerates the possible states for this form
        /// </summary>
        private enum State
        {
            /// <summary>
            /// The form is in that state when the controller is invalid.
            /// </summary>
            Disconnected,
            /// <summary>
            /// State to obtain Config IDs
            /// </summary>
            Initializing,
            /// <summary>
            /// The form is in that state when the current config has no modifications
            /// </summary>
            Clean,
            /// <summary>
            /// State when the current config selected has modifications
            /// </summary>
            Dirty,
            /// <summary>
            /// State to set the current configuration ending in State.Clean on success
            /// </summary>
            Saving,
            /// <summary>
            /// State to load a new configuration
            /// </summary>
            Loading,
            /// <summary>
            /// State to save the current configuration if Dirty and close the form
            /// </summary>
            Closing,
            /// <summary>
            /// State when the user requested a cancellation
            /// </summary>
            Cancelling

        }

        // Constructor
        public AdvancedConfigForm()
        {
            // Builds the controls and wires their event handlers; controller events are subscribed
            // later in OnControllerConnect.
            InitializeComponent();
        }

        /// <summary>
        /// Gets the resource manager of this assembly.
        /// </summary>
        public override System.Resources.ResourceManager GetResources()
        {
            // Looks up resources under a fixed base name in the assembly that contains ClrUI.
            return new System.Resources.ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }

        /// <summary>
        /// Shows the form as a modal dialog box without owner.
        /// </summary>
        /// <returns>A DialogResult type that indicates the result of a dialog box.</returns>
        public new DialogResult ShowDialog()
        {
            // Both overloads are declared with new, so these checks run only when the call is made
            // through an AdvancedConfigForm reference.
            return ShowDialog(null);
        }

        /// <summary>
        /// Form display control
        /// </summary>
        /// <param name="parent">The parent form owning this modal child window.</param>
        /// <returns>A DialogResult type that indicates the result of a dialog box.</returns>
        /// <remarks>
        /// This function overloads Form.ShowDialog(). The overload is needed to make changes or provide 
        /// support which must be done between calling the constructor and show the form. 
        /// </remarks>
        public new DialogResult ShowDialog(IWin32Window parent)
        {

            //Security check
            if (Controller == null ||Controller.Session == null)
                return DialogResult.Abort;
            //Prompt user to raise the user level
            while (Controller.Session.CurrentUserLevel == UserLevel.Operator)
            {
                // Loops while the level is still Operator: Yes opens the level-change dialog and
                // checks again, No returns Abort without showing the form.
                if (DialogResult.Yes == MessageBox.Show(Properties.Resources.AccessDeniedMsg,
                    Properties.Resources.CLR, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                {
                    // Asks for Supervisor level; if the change is refused or dismissed, the loop
                    // asks again.
                    UI.ShowChangeUserLevelModal(true, UserLevel.Supervisor, true);
                }
                else
                {
                    return DialogResult.Abort;
                }
            }
            //Expert or above can override read only options 
            _bOverrideReadOnly = Controller!=null && Controller.Session != null && Controller.Session.CurrentUserLevel == UserLevel.Expert;

            // The override flag is computed here as well as in OnControllerConnect, so it reflects
            // any level change made in the loop above.
            return base.ShowDialog(parent);
        }

        /// <summary>
        /// Handler of the Connected message from the controller.
        /// Starts retrieving the list of configurations.
        /// </summary>
        protected override void OnConnected()
        {
            // Entering Initializing starts the timer and asks the controller for the list of
            // configuration IDs.
            CurrentState = State.Initializing;
        }

        /// <summary>
        /// Handler of the Disconnected message from the controller.
        /// </summary>
        protected override void OnDisconnected() 
        {
            // Disables the controls and forgets the pending transaction.
            CurrentState = State.Disconnected;
        }

        /// <summary>
        /// Unsubscribes from ClrController events.
        /// </summary>
        protected override void OnControllerDisconnect()
        {
            // Removes the same two handlers that OnControllerConnect adds.
            _controller.OnConfiguration -= OnConfiguration;
            _controller.OnConfigIds     -= OnConfigIds;
            
        }

        /// <summary>
        /// Subscribes to ClrController events.
        /// </summary>
        protected override void OnControllerConnect()
        {
            //Expert or above can override read only options 
            _bOverrideReadOnly = Controller!=null && Controller.Session != null && Controller.Session.CurrentUserLevel == UserLevel.Expert;

            // The override flag is set before subscribing, so the first configuration reply
            // already sees it.
            _controller.OnConfiguration += OnConfiguration;
            _controller.OnConfigIds     += OnConfigIds;
        }

        #region Handling of states and transitions



        /// <summary>
        /// The setter is where every transition takes effect; it does not compare with the old
        /// value, so assigning the same state again repeats its side effects, such as sending
        /// another SetConfig for Saving.
        /// </summary>
        private State CurrentState
        {
            set
            {
               
                // The new value is stored before the switch because LoadConfig can reenter this
                // setter and set Clean, which must be the value left behind.
                _state = value;
                switch (_state)
                {
                    case State.Disconnected:
                        {
                            // No request is outstanding, so the timeout is stopped.
                            timerTimeout.Enabled = false;
                            Cursor = Cursors.Default;
                            EnableAllControls(false);
                            tsStatus.Text = Properties.Resources.Disconnected;
                            // Setting -1 makes OnConfiguration ignore any late reply whose ID does
                            // not match.
                            _nIDWaiting = -1;
                        }
                        break;
                    case State.Initializing:
                        {
                            timerTimeout.Enabled = true;
                            Cursor = Cursors.AppStarting;
                            EnableAllControls(false);
                            // The returned ID is stored, although OnConfigIds does not compare
                            // against it.
                            _nIDWaiting = _controller.GetConfigIds();
                            tsStatus.Text = Properties.Resources.RetrievingConfigurationList;
                        }
                        break;
                    // Clean and Dirty have the same effect on the UI; they differ only in the
                    // value that Apply, OK and BeforeSelect test.
                    case State.Clean:
                        {
                            timerTimeout.Enabled = false;
                            Cursor = Cursors.Default;
                            EnableAllControls(true);
                            tsStatus.Text = Properties.Resources.Ready;
                        }
                        break;
                    case State.Dirty:
                        {
                            timerTimeout.Enabled = false;
                            Cursor = Cursors.Default;
                            EnableAllControls(true);
                            tsStatus.Text = Properties.Resources.Ready;
                        }
                        break;
                    case State.Saving:
                        {
                            timerTimeout.Enabled = true;
                            Cursor = Cursors.AppStarting;
                            EnableAllControls(false);
                            tsStatus.Text = Properties.Resources.SavingConfigurationValues;
                            // Sends the grid's object if it is an ICfgGeneric; the reply is
                            // handled in OnConfiguration, which returns to Clean.
                            SaveConfig();
                        }
                        break;
                    case State.Loading:
                        {
                            timerTimeout.Enabled = true;
                            Cursor = Cursors.AppStarting;
                            EnableAllControls(false);
                            tsStatus.Text = Properties.Resources.LoadingConfigurationValues;
                            // LoadConfig either sends a request or, for a cached object or a node
                            // with nothing to load, sets Clean right away through this setter.
                            LoadConfig();
                        }
                        break;
                    case State.Closing:
                        {
                            timerTimeout.Enabled = true;
                            Cursor = Cursors.AppStarting;
                            EnableAllControls(false);
                            tsStatus.Text = Properties.Resources.SavingConfigurationValuesBeforeClosing;
                            // Sends the same save as Saving; OnConfiguration closes the form when
                            // a successful reply arrives in this state.
                            SaveConfig();
                        }
                        break;
                    case State.Cancelling:
                        {
                            //Stop all current CLR operations
                            timerTimeout.Enabled = true;
                            Cursor = Cursors.AppStarting;
                            EnableAllControls(false);
                            // After StopAll the form closes when the next OnConfigIds,
                            // OnConfiguration or OnAvailable call sees Cancelling, or when the
                            // timeout gives up.
                            tsStatus.Text = Properties.Resources.CancellingCurrentCommand;
                            ((AlbeNex.LR.Comm6.Session)_session).StopAll();
                        }
                        break;
                }
            }
            get
            {
                // Returns the stored state without side effects.
                return _state;
            }
        }
        #endregion

        #region Controller events handlers

        /// <summary>
        /// Handler of the ConfigId method
        /// </summary>
        /// <param name="sender">event generator</param>
        /// <param name="e">transactional event arguments</param>
        private void OnConfigIds(object sender, ClrEventArgsTxn<ITxnConfigIds> e)
        {

            // Posts the same handler to the UI thread and returns, so the body runs only on that
            // thread.
            if (InvokeRequired)
            {
                //Invokes this handler asynchronously on the UI thread
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnConfigIds>>(OnConfigIds), new object[] { sender, e });
                return;
            }

            // Any reply that arrives during a cancellation closes the form, whatever it contains.
            if (CurrentState == State.Cancelling)
            {
                //If a cancellation request has been honoured. shutdown form
                Close();
                return;
            }

            // On failure the error is shown and the form goes to Disconnected, with all controls
            // except Cancel disabled.
            if (!e.Success)
            {
                timerTimeout.Enabled = false;
                MessageBox.Show(this, e.Error.ErrorString,
                    Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                CurrentState = State.Disconnected;
                return;
            }

            // The tree is rebuilt from scratch, and the grid is cleared so it does not show an
            // object from the old tree.
            treeViewCfgs.Nodes.Clear();
            propGrid.SelectedObject = null;

            // The header node is added first because FindTaskNode and several handlers use
            // Nodes[0].
            treeViewCfgs.Nodes.Add(Properties.Resources.ConfigurationFiles);
            foreach (ConfigId cfgId in e.Txn.ConfigIds)
            {
                // Groups leaves under a task node, creating the node the first time a task name
                // appears.
                TreeNode nodeTask = FindTaskNode(cfgId.TaskName);
                // Uses the ConfigType's Description attribute as the leaf text, falling back to
                // its enum name.
                string description = GetDescription(cfgId.Id);
                TreeNode leaf = nodeTask.Nodes.Add(description);
                // Tag starts as the ConfigType, which LoadConfig turns into a request; Name keeps
                // the enum name so BeforeSelect can restore the Tag later.
                leaf.Tag = cfgId.Id;
                leaf.Name = cfgId.Id.ToString();
            }
            treeViewCfgs.ExpandAll();

            // Selecting the header raises AfterSelect, which sets Loading; LoadConfig finds a null
            // Tag, clears the grid and sets Clean.
            treeViewCfgs.SelectedNode = treeViewCfgs.Nodes[0];

            // Ends initialization with the controls enabled, even if selecting the header already
            // set Clean.
            CurrentState = State.Clean;
        }

        /// <summary>
        /// Gets the description(comment) for the ConfigtType value passed.
        /// </summary>
        /// <param name="type">Configuration type to describe</param>
        /// <returns>The Description attribute of the value, or its name if it has none</returns>
        private string GetDescription(ConfigType type)
        {
            // Getting description attributes on enums
            Type t = type.GetType();
            // The enum name is the fallback when no Description attribute is present.
            string retVal = type.ToString();
            // Reads the attributes from the enum field of that name; a value with no named member
            // gives a null name, and GetField then throws.
            System.Reflection.FieldInfo fi = t.GetField(Enum.GetName(t, type));
            object[] attrs = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // For example, a member marked [Description("Pump limits")] yields "Pump limits"; an
            // unmarked member named Foo yields "Foo"; only the first attribute is used.
            if (attrs.Length > 0)
            {
                // Pick the first one
                DescriptionAttribute da = (DescriptionAttribute)attrs[0];
                retVal = da.Description;
            }
 
            return retVal;
        }
        /// <summary>
        /// Finds an immediate Child node that matches the Text property given
        /// </summary>
        /// <param name="str">Task name to look for</param>
        /// <returns>The matching node, or a new node added for the task</returns>
        private TreeNode FindTaskNode(string str)
        {
            // Capitalizes the first letter so that "pump" and "Pump" share one node; an empty name
            // passes through unchanged.
            if(str.Length > 0 && char.IsLower(str[0]))
                str = new string(char.ToUpper(str[0]), 1) + str.Substring(1);

            // Only the header's direct children are searched, and the comparison is exact and
            // case-sensitive beyond the first letter.
            foreach (TreeNode node in treeViewCfgs.Nodes[0].Nodes)
            {
                if (node.Text == str)
                {
                    return node;                    
                }
            }

            // Nodes.Add returns the new node, so the caller always gets a node to add leaves to.
            return treeViewCfgs.Nodes[0].Nodes.Add(str);
        }
        /// <summary>
        /// Handler of the ConfigTypeGet/Set message from the controller
        /// </summary>
        /// <param name="sender">event generator</param>
        /// <param name="e">transactional event arguments</param>
        private void OnConfiguration(object sender, ClrEventArgsTxn<ITxnClrConfiguration> e)
        {
            // Posts the same handler to the UI thread and returns, so the body runs only on that
            // thread.
            if (InvokeRequired)
            {
                //Invokes this handler asynchronously on the UI thread
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrConfiguration>>(OnConfiguration), new object[] { sender, e });
                return;
            }


            // Any reply that arrives during a cancellation closes the form, whatever it contains.
            if (CurrentState == State.Cancelling)
            {
                //If a cancellation request has been honoured. shutdown form
                Close();
                return;
            }

            // Replies to anything other than the latest request are ignored; for example, after a
            // request with ID 7 is replaced by one with ID 8, the reply for 7 does nothing.
            if (e.TransID == _nIDWaiting)
            {
                // The expected reply has arrived, so the timeout is stopped before any message box
                // is shown.
                timerTimeout.Enabled = false;

                if (!e.Success)
                {
                    // This message is shown for any failed reply to the pending request, whether a
                    // load or a save.
                    MessageBox.Show(this, string.Format(Properties.Resources.ErrorSavingConfigSettings, e.Error.ErrorString),
                        Properties.Resources.CLRError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning to the header node resets the grid through AfterSelect; in Closing
                    // the form therefore stays open.
                    treeViewCfgs.SelectedNode = treeViewCfgs.Nodes[0];
                    
                    CurrentState = State.Clean;
                }
                else
                {
                    if (CurrentState == State.Loading)
                    {
                        // The tree is disabled while Loading, so SelectedNode is still the node
                        // that was requested; storing the object in its Tag caches it for the next
                        // selection.
                        treeViewCfgs.SelectedNode.Tag = e.Txn.ConfigData;
                        if (e.Txn.ConfigData != null)
                        {
                            ICfgGeneric cfg = e.Txn.ConfigData;
                            // Applies the user-level override to each freshly loaded object before
                            // it is shown.
                            cfg.ForcedNotReadOnly = _bOverrideReadOnly;
                        }

                        // The same object is both the node's cache and the grid's target, so grid
                        // edits change the cached copy.
                        propGrid.SelectedObject = e.Txn.ConfigData;
                        CurrentState = State.Clean;
                    }

                    else if (CurrentState == State.Saving)
                    {
                        // Clean is set before switching nodes, because the switch raises
                        // AfterSelect, which sets Loading and must not be overwritten afterwards.
                        CurrentState = State.Clean;

                        //Switch to the pending node 
                        if (_nodePendingSel != null)
                            treeViewCfgs.SelectedNode = _nodePendingSel;
                    }
                    else if (CurrentState == State.Closing)
                    {
                        // A successful save requested by OK ends the dialog here.
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Handler of the Available message from the controller.
        /// This is the umbrella protocol for commands lacking transactionality 
        /// </summary>
        /// <param name="sender">event generator</param>
        /// <param name="e">event parameters</param>  
        /// <remarks>
        /// If a cancellation is pending, the form is closed on receiving the Available message.
        /// </remarks>
        protected override void OnAvailable(object sender, EventArgs e)
        {


            // Acts only during a cancellation: off the UI thread it posts itself back, and on the
            // UI thread it closes the form.
            if (CurrentState == State.Cancelling)
            {
                //If a cancellation request has been honoured. shutdown form
                if (InvokeRequired)
                    BeginInvoke(new EventHandler(OnAvailable), new object[] { sender, e });
                else
                    Close();
            }
        }

        #endregion 

        //Events

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer gives this button DialogResult.Cancel, so a click normally closes the
            // dialog and unsaved edits are dropped; while the session is busy, the result is reset
            // to None to keep the form open, and a cancellation begins.
            if (_session.IsBusy)
            {
                //Request controller to stop the current 'transaction'
                DialogResult = DialogResult.None;
                CurrentState = State.Cancelling;
            }
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // There is nothing to send when Clean; other states keep this button disabled.
            if (CurrentState == State.Clean)
                return;
            // Saves the current object and stays on the same node; OnConfiguration returns to
            // Clean.
            CurrentState = State.Saving;

        }


        private void btOK_Click(object sender, EventArgs e)
        {
            // With unsaved edits, OK saves first and closes once the reply arrives; otherwise it
            // closes at once.
            if (CurrentState == State.Dirty)
                CurrentState = State.Closing;
            else
                Close();
        }


        private void AdvancedConfigForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaches the controller however the form is closed.
            Controller = null;
        }

        private void treeViewCfgs_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // The prompt appears only when the current object has unsaved edits.
            if (CurrentState == State.Dirty)
            {
                switch (MessageBox.Show(this, Properties.Resources.ModifiedSettingsSaveQuestion,
                    Properties.Resources.ConfirmSave, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        // Saving sends the current object at once; cancelling the selection keeps
                        // that node current, and _nodePendingSel lets OnConfiguration move to the
                        // requested node after the save succeeds.
                        CurrentState = State.Saving;
                        _nodePendingSel = e.Node;
                        e.Cancel = true;
                        break;
                    case DialogResult.No:
                        // Drops the edited object so the config is requested again when reselected.
                        treeViewCfgs.SelectedNode.Tag = (ConfigType)Enum.Parse(typeof(ConfigType), treeViewCfgs.SelectedNode.Name);
                        break;
                    case DialogResult.Cancel:
                        // Stays on the current node with the edits and the Dirty state kept.
                        e.Cancel = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Every selection passes through Loading, including the header and task nodes, which
        /// LoadConfig resolves at once.
        /// </summary>
        private void treeViewCfgs_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Clears the pending node so a later save does not jump to a node chosen earlier.
            _nodePendingSel = null;
            CurrentState = State.Loading;
        }

        //Handles request timeouts according to the current state
        protected override void timerTimeout_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before the message box so no further ticks arrive while it is
            // open.
            base.timerTimeout_Tick(sender, e);
            timerTimeout.Enabled = false;

            switch (CurrentState)
            {
                case State.Initializing:
                    if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutRequestingConfigList,
                        Properties.Resources.TimeoutError,
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        // Retry only restarts the timer: no new request is sent, and the form
                        // keeps waiting for the original reply.
                        timerTimeout.Enabled = true;
                    }
                    else
                        CurrentState = State.Disconnected;
                    break;
                case State.Loading:
                    if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutRequestingConfigFile,
                        Properties.Resources.TimeoutError,
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                        treeViewCfgs.SelectedNode = treeViewCfgs.Nodes[0];
                    break;
                case State.Saving:
                    if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutSavingConfigFile,
                        Properties.Resources.TimeoutError,
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                        treeViewCfgs.SelectedNode = treeViewCfgs.Nodes[0];
                    break;
                case State.Closing:
                    if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutSavingConfigFileClosing,
                        Properties.Resources.TimeoutError,
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                        Close();
                    break;
                case State.Cancelling:
                    if (DialogResult.Retry == MessageBox.Show(this, Properties.Resources.TimeoutCLROperation,
                        Properties.Resources.TimeoutError,
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Question))
                    {
                        timerTimeout.Enabled = true;
                    }
                    else
                        Close();
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Enables or disables visibles controls in form.
        /// </summary>
        /// <param name="bEnable">true if controls shall be enabled. False otherwise.</param>
        public override void EnableAllControls(bool bEnable)
        {
            // Walks three levels (the form, the split container and status strip, their panels and
            // the controls inside them); a disabled parent also disables everything below it.
            foreach (Control control in Controls)
            {
                control.Enabled = bEnable;
                foreach (Control item in control.Controls)
                {
                    item.Enabled = bEnable;
                    foreach (Control item2 in item.Controls)
                    {
                        item2.Enabled = bEnable;

                    }
                }
            }
            // The container and right panel are enabled again so that Cancel, which sits inside
            // them, stays clickable; the left panel with the tree stays disabled.
            splitContainer1.Enabled = true;
            splitContainer1.Panel2.Enabled = true;
            // Cancel stays enabled in every state so a running operation can always be stopped.
            btnCancel.Enabled = true;
            
        }

        /// <summary>
        /// Called from the Loading setter; it decides between showing a cached object, sending a
        /// request, and showing nothing.
        /// </summary>
        private void LoadConfig()
        {
            TreeNode node = treeViewCfgs.SelectedNode;
            //If we have the info about that config, display the info
            if (node.Tag is ICfgGeneric)
            {
                // A cached object is shown at once, and setting Clean stops the timer that Loading
                // started.
                propGrid.SelectedObject = node.Tag;
                CurrentState = State.Clean;
            }
            else if (node.Tag is ConfigType)
            {
                // The reply arrives in OnConfiguration, which caches it in this node's Tag.
                _nIDWaiting = _controller.GetConfig((ConfigType)node.Tag, false);
            }
            else
            {
                // The header and task nodes carry no Tag, so the grid is emptied.
                propGrid.SelectedObject = null;
                CurrentState = State.Clean;
            }
        }
        /// <summary>
        /// Called from the Saving and Closing setters; the reply is handled in OnConfiguration.
        /// </summary>
        private void SaveConfig()
        {
            if (propGrid.SelectedObject is ICfgGeneric)
            {
                _nIDWaiting = _controller.SetConfig(propGrid.SelectedObject as ICfgGeneric);
            }
        }

        /// <summary>
        /// Any change counts as an edit, even one that restores the original value.
        /// </summary>
        private void propGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            //Notify of changes
            CurrentState = State.Dirty;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container before the base form disposes its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Lays out the tree and grid in a split container above a status strip, and wires the tree
        /// selection, button, grid change and FormClosing handlers; only Cancel has a DialogResult,
        /// so OK closes through Close.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdvancedConfigForm));
            this.splitContainer1 = new SplitContainer();
            this.label1 = new Label();
            this.treeViewCfgs = new TreeView();
            this.btnCancel = new Button();
            this.btOK = new Button();
            this.btnApply = new Button();
            this.propGrid = new PropertyGrid();
            this.label2 = new Label();
            this.statusStrip1 = new StatusStrip();
            this.tsStatus = new ToolStripStatusLabel();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.treeViewCfgs);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnCancel);
            this.splitContainer1.Panel2.Controls.Add(this.btOK);
            this.splitContainer1.Panel2.Controls.Add(this.btnApply);
            this.splitContainer1.Panel2.Controls.Add(this.propGrid);
            this.splitContainer1.Panel2.Controls.Add(this.label2);
            this.splitContainer1.Size = new Size(710, 341);
            this.splitContainer1.SplitterDistance = 236;
            this.splitContainer1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(4, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(77, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Configurations:";
            // 
            // treeViewCfgs
            // 
            this.treeViewCfgs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeViewCfgs.FullRowSelect = true;
            this.treeViewCfgs.HideSelection = false;
            this.treeViewCfgs.Location = new Point(3, 25);
            this.treeViewCfgs.Name = "treeViewCfgs";
            this.treeViewCfgs.ShowPlusMinus = false;
            this.treeViewCfgs.ShowRootLines = false;
            this.treeViewCfgs.Size = new Size(230, 313);
            this.treeViewCfgs.TabIndex = 0;
            this.treeViewCfgs.AfterSelect += new TreeViewEventHandler(this.treeViewCfgs_AfterSelect);
            this.treeViewCfgs.BeforeSelect += new TreeViewCancelEventHandler(this.treeViewCfgs_BeforeSelect);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(286, 306);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = AnchorStyles.Bottom;
            this.btOK.Location = new Point(198, 306);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(75, 23);
            this.btOK.TabIndex = 5;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = AnchorStyles.Bottom;
            this.btnApply.Location = new Point(110, 306);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(75, 23);
            this.btnApply.TabIndex = 4;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new EventHandler(this.btnApply_Click);
            // 
            // propGrid
            // 
            this.propGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.propGrid.Location = new Point(6, 25);
            this.propGrid.Name = "propGrid";
            this.propGrid.Size = new Size(461, 266);
            this.propGrid.TabIndex = 3;
            this.propGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.propGrid_PropertyValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 9);
            this.label2.Name = "label2";
            this.label2.Size = new Size(57, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Properties:";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.tsStatus});
            this.statusStrip1.Location = new Point(0, 341);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(710, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatus
            // 
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.Size = new Size(134, 17);
            this.tsStatus.Text = "Initializing...Please Wait...";
            // 
            // AdvancedConfigForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(710, 363);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AdvancedConfigForm";
            this.ShowInTaskbar = false;
            this.Text = "Advanced Configuration";
            this.FormClosing += new FormClosingEventHandler(this.AdvancedConfigForm_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
