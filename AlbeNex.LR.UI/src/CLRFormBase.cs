using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// Base form that tracks a controller and its session and keeps child ClrCtrlBase controls
    /// informed of connection changes. It also substitutes unit tokens in texts and saves and
    /// restores its window position.
    /// </summary>
    internal class CLRFormBase : Form
    {
        internal IClrControllerInternal _controller;
        internal ISession _session;

        private IClrUIInternal _ui;
        private ResourceManager _resources;
        protected int _nIDWaiting = -1;
        protected Timer timerTimeout;
        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="CLRFormBase"/> class.
        /// </summary>
        public CLRFormBase()
        {
            InitializeComponent();
        }

        public virtual ResourceManager GetResources()
        {
            // Creates a new manager on each call; GetLocalStr caches the result.
            return new ResourceManager("AlbeNex.LR.UI.Properties.Resources", typeof(CLRFormBase).Assembly);
        }

        internal IClrUIInternal UI
        {
            get { return _ui; }
            set { _ui = value; }
        }

        public string GetLocalStr(string strID)
        {
            if (_resources == null)
            {
                _resources = GetResources();
            }

            // If a derived form returns null, every lookup returns the ID. Null is not cached, so
            // GetResources runs again on each call.
            if (_resources == null)
            {
                return strID;
            }

            var str = _resources.GetString(strID);
            if (str != null)
            {
                // Resource texts store line breaks as a literal backslash-n; this turns them into
                // real newlines.
                str = str.Replace("\\n", "\n");
            }

            // A missing entry yields a visible placeholder rather than the ID.
            return (str != null) ? str : "<Missing String Table Entry>";
        }

        internal IClrControllerInternal Controller
        {
            get { return _controller; }
            set
            {
                // Reassigning the same controller does not repeat the disconnect and connect
                // notifications.
                if (_controller == value)
                {
                    return;
                }

                // Controls are told of the disconnect before the session is cleared, so they can
                // still reach it.
                if (_controller != null)
                {
                    OnControllerDisconnect();
                    Session = null;
                }

                // The controller and session must be set before OnControllerConnect. Controls read
                // Controller.Session there, and SetUnitsText needs the session.
                _controller = value;
                if (_controller != null)
                {
                    _controller = value;
                    Session = _controller.Session;
                    OnControllerConnect();
                    // Replaces the designer default of 120000 ms (two minutes).
                    timerTimeout.Interval = _controller.Session.Prefs.GeneralTimeout;
                }
            }
        }

        /// <summary>
        /// Called when [controller disconnect].
        /// </summary>
        protected virtual void OnControllerDisconnect()
        {
            CallFuncOnCtrls("OnControllerDisconnect", null);
        }

        /// <summary>
        /// Called when [controller connect].
        /// </summary>
        protected virtual void OnControllerConnect()
        {
            CallFuncOnCtrls("OnControllerConnect", null);
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="CLRFormBase"/> is connected.
        /// </summary>
        /// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
        public bool Connected
        {
            // False while no session is attached.
            get { return _session != null && _session.Connection.Connected; }
        }

        /// <summary>
        /// Gets or sets the session.
        /// </summary>
        /// <value>The session.</value>
        internal ISession Session
        {
            get { return _session; }
            set
            {
                if (_session == value)
                {
                    return;
                }

                // Handlers must come off the old session before the swap, or it keeps calling into
                // this form. This removal list must mirror the subscriptions below.
                if (_session != null)
                {
                    _session.Connection.OnConnect -= Connection_OnConnect;
                    _session.Connection.OnDisconnect -= Connection_OnConnect;
                    _session.OnBusy -= OnBusy;
                    _session.OnAvailable -= OnAvailable;
                }

                _session = value;
                // Runs with the new session; with null it returns at once.
                SetUnitsText(this);

                if (_session != null)
                {
                    _session.Connection.OnConnect += Connection_OnConnect;
                    // Both connection events go to one handler, which reads Connected to tell them
                    // apart.
                    _session.Connection.OnDisconnect += Connection_OnConnect;
                    _session.OnBusy += OnBusy;
                    _session.OnAvailable += OnAvailable;
                }
            }
        }

        /// <summary>
        /// Replaces the tokens UOLM, UOAM and UOTM with the linear, angular and temperature unit
        /// suffixes in this control and all its descendants. For example, with a linear suffix of
        /// "mm", "Range (UOLM)" becomes "Range (mm)". The change is one-way: once replaced, the
        /// tokens are gone, so a later change of units is not picked up.
        /// </summary>
        public void SetUnitsText(Control ctl)
        {
            if (_session == null)
            {
                return;
            }


            ctl.Text = ctl.Text.Replace("UOLM", _session.Prefs.DisplayFormat.LinearUnitsSuffix);
            ctl.Text = ctl.Text.Replace("UOAM", _session.Prefs.DisplayFormat.AngularUnitsSuffix);
            ctl.Text = ctl.Text.Replace("UOTM", _session.Prefs.DisplayFormat.TemperatureUnitsSuffix);
            // Status strip items are not in Controls, so they are handled here.
            if (ctl is StatusStrip)
            {
                foreach (ToolStripItem item in (ctl as StatusStrip).Items)
                {
                    item.Text = item.Text.Replace("UOLM", _session.Prefs.DisplayFormat.LinearUnitsSuffix);
                    item.Text = item.Text.Replace("UOAM", _session.Prefs.DisplayFormat.AngularUnitsSuffix);
                    item.Text = item.Text.Replace("UOTM", _session.Prefs.DisplayFormat.TemperatureUnitsSuffix);
                }
            }

            foreach (Control control in ctl.Controls)
            {
                SetUnitsText(control);
            }
        }

        /// <summary>
        /// Called when [available].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnAvailable(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Called when [busy].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void OnBusy(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Enables the or disables all controls int he UI.
        /// </summary>
        /// <param name="bEnable"><c>true</c> if all controls on this form should be enabled; <c>false</c> if they should be disabled.</param>
        public virtual void EnableAllControls(bool bEnable)
        {
            // Only direct children of the form. Nested controls are reached through
            // CtrlEnableAllControls on each ClrCtrlBase.
            foreach (Control control in Controls)
            {
                if ((control is Button) && ((Button)control).DialogResult != DialogResult.None)
                {
                    control.Enabled = true;
                    continue;
                }

                control.Enabled = bEnable;
            }

            CallFuncOnCtrls("CtrlEnableAllControls", new object[] { bEnable });
        }

        /// <summary>
        /// Handles the Connect event of the Connection control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void Connection_OnConnect(object sender, EventArgs e)
        {
            // Connection events may arrive off the UI thread. The call is queued to the form's
            // thread without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(Connection_OnConnect), new[] { sender, e });
                return;
            }

            if (Connected)
            {
                OnConnected();
                return;
            }

            // On every disconnect the position is stored, keyed by the form text, as it is on
            // closing.
            if (UI != null)
            {
                var x = new Rectangle(Location, Size);
                UI.WindowPositionList.StoreWindowPosition(Text, x, true);
            }

            OnDisconnected();
        }

        /// <summary>
        /// Called when [connected].
        /// </summary>
        protected virtual void OnConnected()
        {
            CallFuncOnCtrls("OnConnected", null);
        }

        /// <summary>
        /// Called when [disconnected].
        /// </summary>
        protected virtual void OnDisconnected()
        {
            CallFuncOnCtrls("OnDisconnected", null);
        }

        /// <summary>
        /// Performs a depth first search on all the control of the form to find all ClrCtrlBase controls
        /// and calls the specified function.
        /// </summary>
        /// <param name="strName">Name of the function.</param>
        /// <param name="args">The arguments.</param>
        private void CallFuncOnCtrls(string strName, object[] args)
        {
            // Looks up the first public method of ClrCtrlBase with this name. If none is found,
            // the call silently does nothing. Invoke still dispatches to overrides in derived
            // controls, and args must match the method's parameters.
            MethodInfo method = null;

            // Find the method info.  
            var methods = typeof(ClrCtrlBase).GetMethods();
            foreach (var info in methods)
            {
                if (info.Name == strName)
                {
                    method = info;
                    break;
                }
            }

            // Couldn't find the function.
            if (method == null)
            {
                return;
            }

            // Depth-first walk over the whole tree, so ClrCtrlBase controls nested inside others
            // are called as well.
            var queue = new Stack<Control>();
            queue.Push(this);
            while (queue.Count > 0)
            {
                foreach (Control chillin in queue.Pop().Controls)
                {
                    queue.Push(chillin);
                    if (chillin is ClrCtrlBase)
                    {
                        method.Invoke(chillin, args);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Load event of the CLRFormBase control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void CLRFormBase_Load(object sender, EventArgs e)
        {
            if (UI != null)
            {
                // Positions are keyed by Text, so forms sharing a title share one stored position.
                // A width of zero or less is treated as no stored position.
                var rect = UI.WindowPositionList.GetWindowPosition(Text);
                var screens = Screen.AllScreens;
                if (rect.Width > 0)
                {
                    // Determine if the window should be restored to its previous location.
                    var bOnScreen = false;
                    foreach (var screen in screens)
                    {
                        var area = screen.WorkingArea;
                        // Only the top-left corner is tested, inclusively, against each screen's
                        // working area. A corner outside every current working area leaves the
                        // form at its default place.
                        if ((rect.Left <= area.Right) && (rect.Left >= area.Left) && (rect.Top <= area.Bottom) && (rect.Top >= area.Top))
                        {
                            bOnScreen = true;
                        }
                    }

                    // Restore the window position to its last location.
                    if (bOnScreen)
                    {
                        Location = new Point(rect.Left, rect.Top);
                        // Fixed-size dialogs keep their designed size; only the location is
                        // restored.
                        if ((FormBorderStyle == FormBorderStyle.Sizable) || (FormBorderStyle == FormBorderStyle.SizableToolWindow))
                        {
                            Size = new Size(rect.Width, rect.Height);
                        }
                    }
                }
            }

            // Sets the initial connected or disconnected state, since no connection event may
            // arrive before the form is shown.
            if (Connected)
            {
                OnConnected();
            }
            else
            {
                OnDisconnected();
            }
        }

        /// <summary>
        /// Handles the FormClosed event of the CLRFormBase control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosedEventArgs"/> instance containing the event data.</param>
        private void CLRFormBase_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clearing the controller notifies the controls. Through the Session setter it also
            // unhooks the session events, so the closed form no longer receives them.
            Controller = null;
        }

        /// <summary>
        /// Handles the Tick event of the timerTimeout control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void timerTimeout_Tick(object sender, EventArgs e)
        {
            // Forwards the tick to the ClrCtrlBase controls through the name lookup.
            CallFuncOnCtrls("timerTimeout_Tick", new object[] { sender, e });
        }

        /// <summary>
        /// Enables the ok.
        /// </summary>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        public virtual void EnableOK(bool bEnable)
        {
            // Relies on the OK button being named "btnOK"; with no match nothing changes.
            EnableCtrlNamed("btnOK", bEnable);
        }

        /// <summary>
        /// Enables the close.
        /// </summary>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        public virtual void EnableClose(bool bEnable)
        {
            EnableCtrlNamed("btnClose", bEnable);
        }

        /// <summary>
        /// Enables the CTRL named.
        /// </summary>
        /// <param name="strName">Name of the T.</param>
        /// <param name="bEnable">if set to <c>true</c> [b enable].</param>
        public void EnableCtrlNamed(string strName, bool bEnable)
        {
            // Every control named strName at any depth is changed, not only the first. When
            // enabling, each container from the match up to, but not including, the form is
            // enabled too, because a disabled parent keeps its children unusable. Disabling leaves
            // parents as they are.
            var queue = new Stack<Control>();
            queue.Push(this);
            while (queue.Count > 0)
            {
                var control = queue.Pop();
                if (control.Controls.ContainsKey(strName))
                {
                    control.Controls[strName].Enabled = bEnable;
                    if (bEnable)
                    {
                        var ctrl = control;
                        while (ctrl != this)
                        {
                            ctrl.Enabled = bEnable;
                            ctrl = ctrl.Parent;
                        }
                    }
                }

                foreach (Control control2 in control.Controls)
                {
                    // Controls without children cannot hold the name, so they are not pushed.
                    if (control2.Controls.Count > 0)
                    {
                        queue.Push(control2);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the FormClosing event of the CLRFormBase control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        private void CLRFormBase_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Saves the bounds before closing so the next Load can restore them.
            if (UI != null)
            {
                var x = new Rectangle(Location, Size);
                UI.WindowPositionList.StoreWindowPosition(Text, x, true);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CLRFormBase));
            this.timerTimeout = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerTimeout
            // 
            this.timerTimeout.Interval = 120000;
            this.timerTimeout.Tick += new System.EventHandler(this.timerTimeout_Tick);
            // 
            // CLRFormBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font; 
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CLRFormBase";
            this.Text = "CLRFormBase";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CLRFormBase_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CLRFormBase_FormClosed);
            this.Load += new System.EventHandler(this.CLRFormBase_Load);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
