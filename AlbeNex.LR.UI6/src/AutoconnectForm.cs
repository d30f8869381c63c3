/*
 * Dialog that connects automatically to the default system named in preferences and shows progress
 * until a timeout. On load it parses the preference string as address:port with an optional ,name,
 * resolving the address by DNS when it is not a literal, then subscribes to connection events,
 * starts the progress timer and calls BeginConnect. Connection callbacks and the timer end in
 * OnFinished, which unsubscribes, reports the outcome and closes. _physicalConnectionEstablished
 * and _close record how far the attempt got, so the timer and callbacks choose the right ending.
 */
using System;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using System.Net;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI6.Properties;
using System.Resources;

namespace AlbeNex.LR.UI6
{
    internal partial class AutoconnectForm : CLRFormBase
    {
        /// <summary>
        /// Each tick adds 100, matching the Timer's default Interval of 100 ms since the designer
        /// sets none; compared against AutoConnectTimeout.
        /// </summary>
        private int _nTimeElapsed;
        private IPEndPoint _ipep;
        private string _strHostName = "";
        /// <summary>
        /// Set once the internal connect succeeds; after that a timeout finishes through OnFinished
        /// instead of cancelling the attempt.
        /// </summary>
        private bool _physicalConnectionEstablished;
        /// <summary>
        /// Set by Cancel or by timeout, so a later internal connect is treated as the end of the
        /// attempt.
        /// </summary>
        private bool _close;

        public AutoconnectForm()
        {
            InitializeComponent();
        }

        public override ResourceManager GetResources()
        {
            return new ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _close = true;
            timerAutoconnect.Enabled = false;
            btnCancel.Enabled = false;
            lblRetry.Text = Resources.CancellingAutoConnect;
            // A connection already up is disconnected and one still being made is cancelled; the
            // form is not closed here.
            if(_controller.Session.Connection.Connected)
            {
                _controller.Session.Connection.Disconnect();
            }
            else
            {
                _controller.Session.Connection.CancelConnection();
            }
        }

        private void AutoconnectForm_Load(object sender, EventArgs e)
        {
            if (_controller.Session.Connection.Connected)
            {
                Close();
                return;
            }

            try
            {
                // get and test system name.
                _ipep = null;
                String strSystem = _controller.Session.Prefs.DefaultCLRSystem;
                if (strSystem.Length == 0)
                {
                    throw new Exception(Resources.NoDefaultCLRSystemSpecified);
                }
                if (strSystem.IndexOf(":") > 0)
                {
                    int cPortStart = strSystem.IndexOf(":");
                    IPAddress addr = null;
                    if (!IPAddress.TryParse(strSystem.Substring(0, cPortStart), out addr))
                    {
                        // A name is looked up by DNS and the first returned address is used; a
                        // lookup that throws is reported by the catch below.
                        IPHostEntry ipHostInfo = Dns.GetHostEntry(strSystem.Substring(0, cPortStart));
                        if (ipHostInfo != null && ipHostInfo.AddressList.Length > 0)
                        {
                            addr = ipHostInfo.AddressList[0];
                        }
                    }
                    if (addr == null)
                    {
                        throw new Exception(Resources.UnableToResolveIPAddrOfDefaultCLRSystem);
                    }

                    //look for port and host name
                    int cHostNameStart = strSystem.IndexOf(",");
                    int cPortEnd = cHostNameStart > 0 ? cHostNameStart - cPortStart - 1 : strSystem.Length - cPortStart - 1;

                    int nPort;
                    if (!Int32.TryParse(strSystem.Substring(cPortStart + 1, cPortEnd), out nPort))
                    {
                        throw new Exception(Resources.UnableToResolvePortNumberOfDefaultCLRSystem);
                    }
                    _ipep = new IPEndPoint(addr, nPort);

                    if (cHostNameStart > 0)
                    {
                        _strHostName = strSystem.Substring(cHostNameStart + 1);
                    }
                    else
                    {
                        _strHostName = "";
                    }
                }
                else
                {
                    throw new Exception(Resources.IncorrectFormatDefaultCLRSystem);
                }
            }
            catch (Exception exp)
            {
                // Any parse or lookup failure is reported, the form closes and no connection is
                // attempted.
                MessageBox.Show(string.Format("{0}\n{1}", Resources.CouldNotResolveDefaultCLRSystemAddress, exp.Message), Resources.AutoConnect, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                _ipep = null;
                _strHostName = null;
                return;
            }

            // The designer text is a format string: {0} gets the name or a placeholder, {1} the
            // endpoint.
            lblAttemptingToConnect.Text = string.Format(
                lblAttemptingToConnect.Text, 
                _strHostName.Length > 0 ? _strHostName : Resources.UnknownStr, 
                _ipep);

            lblRetry.Text = "";
            _nTimeElapsed = 0;

            progressBar.Minimum = 0;
            // The maximum equals the timeout, in the same units _nTimeElapsed counts.
            progressBar.Maximum = _controller.Session.Prefs.AutoConnectTimeout;

            _session.Connection.OnBeginConnectComplete += Connection_OnBeginConnectComplete;

            IConnectionInternal connInternal = _session.Connection as IConnectionInternal;
            
            connInternal.OnInternalConnect += AutoconnectForm_OnInternalConnect;

            timerAutoconnect.Enabled = true;
            // Handlers and timer are set up before BeginConnect so callbacks raised by the attempt
            // are not missed.
            _session.Connection.BeginConnect(_ipep, _strHostName, -1);
        }

        private void Connection_OnBeginConnectComplete(object sender, ConnectionArgs e)
        {
            if (!_session.Connection.Connected)
            {
                // A connect that completed without a connection ends the attempt; BeginInvoke runs
                // OnFinished on the UI thread.
                BeginInvoke((EventHandler)OnFinished, this, EventArgs.Empty);
            }
        }

        private void AutoconnectForm_OnInternalConnect(object sender, EventArgs e)
        {
            if (!_session.Connection.Connected || _close)
            {
                BeginInvoke((EventHandler)OnFinished, this, EventArgs.Empty);
            }
            else
            {
                _physicalConnectionEstablished = true;
                timerAutoconnect.Enabled = false;
                // The same handler serves OnConnect and OnDisconnect, so whichever fires first
                // ends the wait.
                _session.Connection.OnConnect += Connection_OnConnect;
                _session.Connection.OnDisconnect += Connection_OnConnect;
            }
        }

        private void Connection_OnConnect(object sender, EventArgs e)
        {
            // Both handlers are removed before finishing so neither can run OnFinished a second
            // time.
            _session.Connection.OnConnect -= Connection_OnConnect;
            _session.Connection.OnDisconnect -= Connection_OnConnect;
            BeginInvoke((EventHandler)OnFinished, this, EventArgs.Empty);            
        }

        private void OnFinished(object sender, EventArgs e)
        {
            timerAutoconnect.Enabled = false;
            // Handlers are removed here so callbacks after the form closes do not reach it.
            progressBar.Value = progressBar.Maximum;
            _session.Connection.OnBeginConnectComplete -= Connection_OnBeginConnectComplete;
            IConnectionInternal connInternal = _session.Connection as IConnectionInternal;
            connInternal.OnInternalConnect -= AutoconnectForm_OnInternalConnect;
            if (_controller.Session.Connection.Connected)
            {
                lblRetry.Text = Resources.Connected;
            }
            else
            {
                MessageBox.Show(Resources.AutoConnectCompletelyFailed, Resources.AutoConnect, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            Close();
        }

        private void timerAutoconnect_Tick(object sender, EventArgs e)
        {
            _nTimeElapsed += 100;
            // Once elapsed time reaches the timeout, an established link finishes directly,
            // otherwise the attempt is cancelled and its callback finishes the form.
            if (_nTimeElapsed >= _controller.Session.Prefs.AutoConnectTimeout)
            {
                _close = true;
                timerAutoconnect.Enabled = false;
                if(_physicalConnectionEstablished)
                {
                    OnFinished(this, EventArgs.Empty);
                }
                else
                {
                    _session.Connection.CancelConnection();
                }
            }
            // Math.Min keeps Value within Maximum, since ProgressBar rejects a larger value.
            progressBar.Value = Math.Min(_controller.Session.Prefs.AutoConnectTimeout, _nTimeElapsed);
        }
    }
}
