/*
 * A UserControl base that finds its nearest CLRFormBase ancestor and hands controller, UI, string
 * lookup, unit text and enabling work to that form. The form walks its control tree and calls the
 * public hooks here by name through reflection, so renaming them stops the form's calls from
 * reaching them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.UI
{
    internal class ClrCtrlBase : UserControl
    {
        protected int _nIDWaiting = -1;
        protected Timer timerTimeout;
        private IContainer components;

        /// <summary>
        /// Walks up the Parent chain on every read and returns the first CLRFormBase it meets. It
        /// returns null when no ancestor is one, because the loop ends with control null.
        /// </summary>
        protected CLRFormBase ClrParent
        {
            get
            {
                var control = this.Parent;
                for (; control != null; control = control.Parent)
                {
                    if (control is CLRFormBase)
                    {
                        break;
                    }
                }

                return control as CLRFormBase;
            }
        }

        /// <summary>
        /// Returns null while the control is not hosted under a CLRFormBase.
        /// </summary>
        internal IClrControllerInternal Controller
        {
            get { return (ClrParent != null) ? ClrParent.Controller : null; }
        }

        /// <summary>
        /// The value is stored on the parent form, so every control on that form shares it. Without
        /// a parent form, setting it does nothing and reading it gives null.
        /// </summary>
        internal IClrUIInternal UI
        {
            set
            {
                if (ClrParent != null)
                {
                    ClrParent.UI = value;
                }
            }
            get { return (ClrParent != null) ? ClrParent.UI : null; }
        }

        public ClrCtrlBase()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Without a parent form, the ID itself comes back instead of a localized string.
        /// </summary>
        protected string GetLocalStr(string strID)
        {
            var clrParent = ClrParent;
            return (clrParent != null) ? clrParent.GetLocalStr(strID) : strID;
        }

        /// <summary>
        /// This and the other forwarding members below use ClrParent without a null check, so they
        /// need the control to be placed under a CLRFormBase.
        /// </summary>
        protected virtual void EnableAllControls(bool bEnable)
        {
            ClrParent.EnableAllControls(bEnable);
        }

        /// <summary>
        /// Only direct children change here, and buttons with a DialogResult stay enabled. The
        /// form's EnableAllControls calls this on every ClrCtrlBase it finds.
        /// </summary>
        public virtual void CtrlEnableAllControls(bool bEnable)
        {
            foreach (Control control in Controls)
            {
                if ((control is Button) && ((Button)control).DialogResult != DialogResult.None)
                {
                    control.Enabled = true;
                    continue;
                }

                control.Enabled = bEnable;
            }
        }

        public virtual void OnControllerDisconnect()
        {
        }

        /// <summary>
        /// The form calls this after it has stored the new controller and session, so Controller is
        /// non-null here. It replaces unit placeholders in this control's texts and takes the
        /// timeout from preferences.
        /// </summary>
        public virtual void OnControllerConnect()
        {
            SetUnitsText(this);
            timerTimeout.Interval = Controller.Session.Prefs.GeneralTimeout;
        }

        /// <summary>
        /// The form calls this and OnDisconnected on load and when the connection changes. Both do
        /// nothing by default.
        /// </summary>
        public virtual void OnConnected()
        {
        }

        public virtual void OnDisconnected()
        {
        }

        protected void SetUnitsText(Control ctl)
        {
            ClrParent.SetUnitsText(ctl);
        }

        protected bool Connected
        {
            get { return ClrParent.Connected; }
        }

        public virtual void EnableClose(bool bEnable)
        {
            ClrParent.EnableClose(bEnable);
        }

        protected virtual void EnableOK(bool bEnable)
        {
            ClrParent.EnableOK(bEnable);
        }

        protected void EnableCtrlNamed(string strName, bool bEnable)
        {
            ClrParent.EnableCtrlNamed(strName, bEnable);
        }

        protected void CloseForm()
        {
            // Closing the form makes its FormClosed handler clear Controller, which in turn runs
            // OnControllerDisconnect on each of these controls.
            ClrParent.Close();
        }

        /// <summary>
        /// Handles the Tick event of the timerTimeout control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected virtual void timerTimeout_Tick(object sender, EventArgs e)
        {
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

        #region Component Designer generated code


        /// <summary>
        /// The timer is created but not started, and it gets its interval only in
        /// OnControllerConnect.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            timerTimeout = new Timer(this.components);
            this.SuspendLayout();
            // 
            // timerTimeout
            // 
            this.timerTimeout.Tick += new System.EventHandler(this.timerTimeout_Tick);
            // 
            // ClrCtrlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ClrCtrlBase";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
