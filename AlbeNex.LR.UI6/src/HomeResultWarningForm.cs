/*
 * Warns that a home failed and lets the user choose what happens next. The constructor stores the
 * home result code, whether the home came through the session, and the lock. On load, UpdateForm
 * builds the message and sets the buttons from the current user level. At HwAndSw level the retry
 * button starts a new home. Its completion handler moves to the UI thread, unsubscribes, sets
 * DialogResult and closes the form. Below that level the same button opens a login dialog and then
 * rebuilds the form.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
namespace AlbeNex.LR.UI6
{
    /// <summary>
    /// Shown after a failed home. DialogResult tells the caller the outcome: Cancel to disconnect,
    /// OK to continue or after a successful home, Abort after a failed home through the controller,
    /// and Retry after a home through the session.
    /// </summary>
    internal class HomeResultWarningForm : CLRFormBase
    {
        public ILRLock LrLock { get; private set; }
        public HomeResultCode HomeResultCode { get; private set; }
        public bool FromSession { get; private set; }
        /// <summary>
        /// Opening text shared by UpdateForm and DisableForm, which both follow it with the
        /// description of HomeResultCode.
        /// </summary>
        private String StartMessage = "The previous attempt to home the system was not successful.  Continuing at this point could result in errant data results.  The previous home attempt report back the following:";
        public HomeResultWarningForm(HomeResultCode homeResult, bool fromSession, ILRLock lrLock)
        {
            InitializeComponent();

            HomeResultCode = homeResult;
            FromSession = fromSession;
            LrLock = lrLock;
        }

        private void HomeResultWarningForm_Load(object sender, EventArgs e)
        {
            UpdateForm();
        }
        
        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnRetryHome_Click(object sender, EventArgs e)
        {
            //this button has two functions: home or login
            if (Controller.Session.CurrentUserLevel == UserLevel.HwAndSw)
            {
                // Subscribe before HomeScanner so a fast completion is not missed. The session
                // path and the controller path report through different events.
                if (FromSession)
                {
                    ((ISessionInternal)Controller.Session).OnHomed += Session_OnHomed;
                }
                else
                {
                    Controller.OnHome += new EventHandler<ClrEventArgsTxn<ITxnClrHome>>(Controller_OnHome);
                }
                
                // The lock given to the constructor is passed on here, and the form stays open
                // until the subscribed handler closes it.
                Controller.HomeScanner(LrLock);
                this.Cursor = Cursors.WaitCursor;
                // Disables the buttons so a second home cannot be started from this form while one
                // runs.
                DisableForm();
            }
            else
            {
                // Asks for the HwAndSw level; the using block disposes the dialog once ShowDialog
                // returns.
                using (UserLevelForm frm = new UserLevelForm { UI = UI, Controller = Controller, InSitu = true, RequestedLevel = UserLevel.HwAndSw })
                {
                    DialogResult dr = frm.ShowDialog(this);
                }
                // The login dialog's result is ignored. UpdateForm rereads the user level, so the
                // buttons follow whatever level is now active.
                UpdateForm();
            }

        }

        void Controller_OnHome(object sender, ClrEventArgsTxn<ITxnClrHome> e)
        {
            // Completion may arrive on another thread, so BeginInvoke reruns this handler on the
            // UI thread before any control is touched.
            if (InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the raising thread does not
                // wait for the UI thread.
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrHome>>(Controller_OnHome), new object[] { sender, e });
                return;
            }

            // Unsubscribe first so this form, once closed, gets no later home events.
            Controller.OnHome -= Controller_OnHome;
            this.Cursor = Cursors.Default;
            this.DialogResult = (e.Txn.ResultCode == HomeResultCode.Success) ? DialogResult.OK : DialogResult.Abort;
            Close();
        }

        private void Session_OnHomed(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(Session_OnHomed), new object[] { sender, e });
                return;
            }
            ((ISessionInternal)Controller.Session).OnHomed -= Session_OnHomed;
            this.Cursor = Cursors.Default;
            // This path reports Retry whatever the outcome, since the event carries no result
            // code.
            this.DialogResult = DialogResult.Retry;
            Close();
        }

        private void UpdateForm ()
        {
            // The closing advice depends on the user level, which is read again on every call, so
            // a login made in the dialog shows up here.
            string retry = (Controller.Session.CurrentUserLevel == UserLevel.HwAndSw) ? "You may choose to either disconnect, continue connecting, or retry homing the system." :
                "You may choose to either disconnect or change login permission level for more options";

            // Continue is offered only at HwAndSw level.
            btnConnect.Visible = Controller.Session.CurrentUserLevel == UserLevel.HwAndSw;

            // Uses the same check as btnRetryHome_Click, so the button text names the action a
            // click will take.
            btnRetryHome.Text = (Controller.Session.CurrentUserLevel == UserLevel.HwAndSw) ? "Home" : "Login";

            // Three parts separated by blank lines: the opening text, the result description and
            // the advice on what to do next.
            label1.Text = StartMessage + Environment.NewLine + Environment.NewLine + HomeResultString.GetString(HomeResultCode, Environment.NewLine) + Environment.NewLine + Environment.NewLine + retry;
        }

        /// <summary>
        /// Called once a home has started. The buttons stay disabled until a home handler closes
        /// the form; only the last sentence of the message changes.
        /// </summary>
        private void DisableForm()
        {
            btnConnect.Enabled = false;
            btnDisconnect.Enabled = false;
            btnRetryHome.Enabled = false;
            string retry = "Please wait system is homing.";
            label1.Text = StartMessage + Environment.NewLine + Environment.NewLine + HomeResultString.GetString(HomeResultCode, Environment.NewLine) + Environment.NewLine + Environment.NewLine + retry;
        }

        #region Designer stuff
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// The label text loaded from resources here is replaced by UpdateForm when the form loads.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HomeResultWarningForm));
            this.btnConnect = new System.Windows.Forms.Button();
            this.btnDisconnect = new System.Windows.Forms.Button();
            this.btnRetryHome = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnConnect
            // 
            this.btnConnect.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnConnect.Location = new System.Drawing.Point(165, 217);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(75, 23);
            this.btnConnect.TabIndex = 6;
            this.btnConnect.Text = "Continue";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnDisconnect.Location = new System.Drawing.Point(327, 217);
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Size = new System.Drawing.Size(75, 23);
            this.btnDisconnect.TabIndex = 5;
            this.btnDisconnect.Text = "Disconnect";
            this.btnDisconnect.UseVisualStyleBackColor = true;
            this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
            // 
            // btnRetryHome
            // 
            this.btnRetryHome.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.btnRetryHome.Location = new System.Drawing.Point(246, 217);
            this.btnRetryHome.Name = "btnRetryHome";
            this.btnRetryHome.Size = new System.Drawing.Size(75, 23);
            this.btnRetryHome.TabIndex = 6;
            this.btnRetryHome.Text = "Login";
            this.btnRetryHome.UseVisualStyleBackColor = true;
            this.btnRetryHome.Click += new System.EventHandler(this.btnRetryHome_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(393, 171);
            this.label1.TabIndex = 7;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // HomeResultWarningForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(414, 252);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnRetryHome);
            this.Controls.Add(this.btnConnect);
            this.Controls.Add(this.btnDisconnect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HomeResultWarningForm";
            this.ShowInTaskbar = false;
            this.Text = "Warning";
            this.Load += new System.EventHandler(this.HomeResultWarningForm_Load);
            this.ResumeLayout(false);

        }

        private Button btnConnect;
        private Button btnDisconnect;
		private Button btnRetryHome;
		private Label label1;

		#endregion

    }
}
