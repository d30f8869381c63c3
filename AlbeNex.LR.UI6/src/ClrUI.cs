/*
 * Connects a scanner controller's session to Windows Forms dialogs, chart windows, a live video
 * view and an interactive connect flow. SetParentWindowFromHWND attaches a NativeWindow to the
 * host window. Session events such as message boxes and firmware mismatches then reach that window
 * through SendMessage of a registered message, and the window's procedure shows the dialog and
 * returns the button pressed. Tracked modal dialogs go through a FormTracker, which turns a second
 * modal dialog away and focuses the one already open. During a connect, a wait form runs on its
 * own thread while the calling thread blocks on an auto-reset event; the connection's completion,
 * connect or disconnect handler sets that event. Chart forms are kept in a dictionary keyed by
 * chart name and leave it when they close.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Text;
using AlbeNex.LR.Common;
using AlbeNex.LR.UI;
using AlbeNex.LR.Core;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core6;
using System.Threading;
using System.Net;
using System.Runtime.InteropServices;

namespace AlbeNex.LR.UI6
{
    using FlipTestResults = AlbeNex.LR.UI.FlipTestResults;

	internal partial class ClrUI : IClrUIInternal, IClrUI, IDisposable
	{
		/// <summary>
		/// Wires the UI to the controller. The chart sink connects at once, and handlers for
		/// session message boxes, firmware incompatibility and preference changes are subscribed
		/// here. The controller is taken through an as cast, so Controller is null when the
		/// argument does not implement IClrControllerInternal.
		/// </summary>
		public ClrUI(IClrController controller)
            : base()
		{
            _log = LogManager.GetLogger();
			// The native window has no handle until SetParentWindowFromHWND runs, so WM_ShowDialog
			// cannot reach ShowUIOnParentWindowMessageLoop before that.
			_windowParent = new ParentNativeWindow(this);
			_controller = controller as IClrControllerInternal;
            // The hook is built in global mode only for KeyboardHookMode.Global, and any mode
            // other than NoHook enables it.
            KeyboardHookMode mode = Controller.Session.Prefs.KeyboardHooking;
            _keyboardHook = new KeyboardHookClr(this, mode == KeyboardHookMode.Global);
            _keyboardHook.Enabled = mode != KeyboardHookMode.NoHook;
			_chartMessageSink = new ChartMessageSink(this);
			_chartMessageSink.Connect();
			((ISessionInternal)Controller.Session).OnMessageBoxEvent += new EventHandler<MessageBoxEventArgs>( Session_OnMessageBoxEvent );

            ((ISessionInternal)Controller.Session).OnFWCompatibilityError += new EventHandler<FWCompatibilityErrorArgs>(OnFWCompatibilityError);

			Controller.Session.Prefs.OnPreferencesChanged += new EventHandler(Prefs_OnPreferencesChanged);

			// Registering by name gives one message id for every caller in the session that uses
			// this string, so ParentNativeWindow.WndProc can recognise it. The id must be set
			// before any WM_ShowDialog is sent.
			WM_ShowDialog = RegisterWindowMessage( "CLRUI5_ShowDialog" );

		}
        /// <summary>
        /// Re-reads the hooking mode on each preference change. Global is only updated while
        /// hooking is on, so switching to NoHook disables the hook but keeps its last Global
        /// setting. For example, Global followed by NoHook leaves Global true and Enabled false.
        /// </summary>
        void Prefs_OnPreferencesChanged(object sender, System.EventArgs e)
        {
            KeyboardHookMode mode = Controller.Session.Prefs.KeyboardHooking;
            if (mode != KeyboardHookMode.NoHook)
            {
                _keyboardHook.Global = mode == KeyboardHookMode.Global;
            }
            _keyboardHook.Enabled = mode != KeyboardHookMode.NoHook;
        }
		/// <summary>
		/// SendMessage blocks the caller until the target window's procedure has handled the
		/// message. That is what lets OnFWCompatibilityError and Session_OnMessageBoxEvent wait for
		/// a dialog result.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage( IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam );

		[DllImport("user32.dll")]
		private static extern int RegisterWindowMessage( string lpProcName );

		/// <summary>
		/// The finalizer runs the same teardown as an explicit Dispose.
		/// </summary>
		~ClrUI()
		{
			Dispose();
		}

		/// <summary>
		/// Disconnects and drops the chart sink, detaches the native window from the parent handle,
		/// and stops video if a stream object exists. The sink field is nulled, so a later call
		/// skips that step. _windowParent is released but not nulled.
		/// </summary>
		public void Dispose()
        {
            if (_chartMessageSink != null)
            {
                _chartMessageSink.Disconnect();
                _chartMessageSink.Dispose();
                _chartMessageSink = null;
            }
            if (_windowParent != null)
            {
                _windowParent.ReleaseHandle();
            }
            if (_video != null)
            {
                StopVideo();
            }
		}
        public IClrController Controller
        {
            get { return _controller; }
        }
        public IKeyboardHookClr KeyboardHook
        {
            get { return _keyboardHook; }
        }
		/// <summary>
		/// Moves the subclassing to a new parent window. The previous handle is released first
		/// because a NativeWindow holds one handle at a time. The chart sink is pointed at the same
		/// wrapper so chart messages follow the new parent. The raw handle is kept in
		/// _parentWindowHandle, the target of every SendMessage in this class.
		/// </summary>
		public void SetParentWindowFromHWND( IntPtr hwnd )
		{
			_windowParent.ReleaseHandle();
			_parentWindowHandle = hwnd;
			_windowParent.AssignHandle( hwnd );
			if ( _chartMessageSink != null )
			{
				_chartMessageSink.Parent = _windowParent;
			}
		}
        /// <summary>
        /// Dialogs are owned by the tracked parent form when the tracker reports one, otherwise by
        /// the native window wrapping the host handle. Setting goes through SetParentWindowFromHWND
        /// with the value's handle, so a null value throws.
        /// </summary>
        public IWin32Window ParentWindow
        {
            get
            {
                if (!_formTracker.ParentAvailable)
                {
                    return _windowParent;
                }
                return _formTracker.ParentForm as IWin32Window;
            }
            set
            {
                SetParentWindowFromHWND(value.Handle);
            }
        }
        /// <summary>
        /// Looks a string up in the assembly's resource table, creating the shared ResourceManager
        /// on first use. The two characters backslash and n in the stored text become a real
        /// newline, so an entry stored as A\nB comes back on two lines. A missing entry gives a
        /// placeholder rather than null, so callers such as GetAdviseStatus can format it without a
        /// check.
        /// </summary>
        internal static string GetLocalStr(string strID)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
            }
            string str = s_resources.GetString(strID);
            if (str != null)
            {
                str = str.Replace("\\n", "\n");
            }
            return (str ?? "<Missing String Table Entry>");
        }
        /// <summary>
        /// Does the same lookup and newline conversion as GetLocalStr, but a missing entry gives
        /// false with strLocal null instead of the placeholder.
        /// </summary>
        internal static bool TryGetLocalStr(string strID, out string strLocal)
        {
            if (s_resources == null)
            {
                s_resources = new ResourceManager("AlbeNex.LR.UI6.Properties.Resources", typeof(ClrUI).Assembly);
            }
            strLocal = s_resources.GetString(strID);
            if (strLocal != null)
            {
                strLocal = strLocal.Replace("\\n", "\n");
            }
            return (strLocal != null);
        }
        /// <summary>
        /// Interactive connect. It runs only when a session and connection exist and the connection
        /// is not up; otherwise it returns false at once. The user picks a host, a wait form runs
        /// on its own thread, and this thread loops over BeginConnect and a blocking wait, trying
        /// another port after a failure while one is left. Returns true once connected, and false
        /// on cancel, failure or exception after showing the failure message.
        /// </summary>
        public bool ConnectDlg()
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.ConnectDlg"); }
            if ((_controller != null) && (_controller.Session != null) &&
                (_controller.Session.Connection != null) &&
                (!_controller.Session.Connection.Connected))
            {
                SelectHostForm form = new SelectHostForm();
                // Cancelling the host selection returns before any thread or handler is set up.
                if (form.ShowDialog() != DialogResult.OK) 
                { 
                    return false; 
                }
                int[] ports;
                bool[] attempts;
                // ports lists the candidate ports, and attempts marks the ones already used or
                // ruled out; SetupPorts sets both from the addressing mode and the selected port.
                SetupPorts(form.ByIPAddress, form.SelectedHost.Port, out ports, out attempts);

                // The wait form gets its own thread and message loop because this thread is about
                // to block in WaitOne and could not pump messages for it.
                Thread conWaitThread = new Thread(new ThreadStart(ShowConnectWaitForm));
                // Both flags are reset before the thread starts, which clears any close request left over
                // from an earlier connect but not one of this connect, made before the thread ran.
                _closeConnectWaitForm = false;
                _hideConnectWaitForm = false;
                conWaitThread.Start();

                // Timeout and user-cancel errors are recognised by comparing the error message
                // with these resource strings, and either one ends the retries at once.
                string strTimeout = Comm6.Properties.Resources.Timeout;
                string strUserCancel = Comm6.Properties.Resources.UserCancel;
                bool bIsConnected = false;
                try
                {
                    while (!bIsConnected)
                    {
                        // The handlers are added on every pass because Connection_OnConnect
                        // removes all three after it fires. OnDisconnect shares that handler, so a
                        // dropped connection also releases the wait.
                        _controller.Session.Connection.OnBeginConnectComplete += new EventHandler<ConnectionArgs>(Connection_OnBeginConnectComplete);
                        _controller.Session.Connection.OnConnect += new EventHandler(Connection_OnConnect);
                        _controller.Session.Connection.OnDisconnect += new EventHandler(Connection_OnConnect);
                        // Each attempt goes to the selected host's address and current port. After
                        // a failed try, that port has already been replaced with the one from
                        // GetNextPort.
                        _controller.Session.Connection.BeginConnect(new IPEndPoint(form.SelectedHost.IPAddr, form.SelectedHost.Port), form.SelectedHost.HostName, 10000);
                        // Blocks until Connection_OnConnect sets the auto-reset event, which
                        // resets itself for the next pass. _connectionError then holds the args of
                        // the latest OnBeginConnectComplete.
                        _eventWaitHandle.WaitOne();

                        if (!_connectionError.ErrorOccurred)
                        {
                            bIsConnected = true;
                        }
                        else
                        {
                            // Retries stop when every port is marked or the error is a timeout or
                            // a user cancel. Worked case: a host chosen by IP address on port 8002
                            // gives attempts {false, true}. A refusal on 8002 leaves one attempt,
                            // so GetNextPort switches to 8000. A second failure finds none left
                            // and shows the message.
                            if (!AttemptsLeft(attempts) || _connectionError.Message == strTimeout || _connectionError.Message == strUserCancel)
                            {
                                // Setting the flag ends the wait thread's loop, which then removes
                                // and closes its form.
                                _closeConnectWaitForm = true;
                                MessageBox.Show(string.Format("{0}\n{1}", AlbeNex.LR.UI6.Properties.Resources.ConnectFailed, _connectionError.Message));
                                return false;
                            }
                            else
                            {
                                // GetNextPort marks the port it returns, so each port is tried at
                                // most once in this loop; 0 means none was left.
                                int port = GetNextPort(ref attempts, ports);
                                if (port != 0)
                                {
                                    form.SelectedHost.Port = port;
                                }
                                else
                                {
                                    _closeConnectWaitForm = true;
                                    MessageBox.Show(string.Format("{0}\n{1}", AlbeNex.LR.UI6.Properties.Resources.ConnectFailed, AlbeNex.LR.UI6.Properties.Resources.INTERNAL));
                                    return false;
                                }
                                // A one-second pause separates a failed attempt from the retry on
                                // the next port.
                                Thread.Sleep(1000);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from the loop, including one from BeginConnect, ends the
                    // connect with a message, and the wait form is told to close as on the other
                    // failure paths.
                    _closeConnectWaitForm = true;
                    MessageBox.Show(string.Format("{0}\n{1}", AlbeNex.LR.UI6.Properties.Resources.ConnectFailed, ex.Message));
                    return false;
                }
                // Reached only after a pass has connected without error.
                _closeConnectWaitForm = true;
                // The wait form leaves the form tracker before the caller goes on: tracked, it would turn the next modal dialog away.
                conWaitThread.Join();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the two candidate ports and marks those that need not be tried again. With
        /// byIPAddress, the selected port is marked if it is a candidate, leaving the other one for
        /// a retry. A port outside the list marks nothing, so both candidates remain and up to
        /// three attempts are made. Without byIPAddress, every candidate is marked, so the first
        /// failure is final.
        /// </summary>
        private void SetupPorts(bool byIPAddress, int port, out int[] ports, out bool[] attempts)
        {
            ports = new int[] { 8000, 8002 };
            attempts = new bool[2];
            if (byIPAddress)
            {
                for (int i = 0; i < ports.Length; i++)
                {
                    if (port == ports[i])
                    {
                        attempts[i] = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < ports.Length; i++)
                {
                    attempts[i] = true;
                }
            }
        }

        /// <summary>
        /// True while any entry is still unmarked; an empty array gives false.
        /// </summary>
        private bool AttemptsLeft(bool[] attempts)
        {
            foreach (bool attempt in attempts)
            {
                if (!attempt)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Marks and returns the first unmarked port in list order, so 8000 comes before 8002;
        /// returns 0 when all are marked. The marking changes the caller's array in place.
        /// </summary>
        private int GetNextPort(ref bool[] attempts, int[] ports)
        {
            for (int i = 0; i < attempts.Length; i++)
            {
                if (attempts[i] == false)
                {
                    attempts[i] = true;
                    return ports[i];
                }
            }
            return 0;
        }
        /// <summary>
        /// Runs on the wait thread. It creates the form there, registers it with the tracker as
        /// modal, and pumps messages with DoEvents until _closeConnectWaitForm is set. On each pass
        /// it hides or re-shows the form to match _hideConnectWaitForm, which
        /// OnFWCompatibilityError raises while its own dialogs are up.
        /// </summary>
        private void ShowConnectWaitForm()
        {
            _connectWaitform = new ConnectWaitForm();
            _formTracker.Add(_connectWaitform, true);
            _connectWaitform.StartPosition = FormStartPosition.CenterScreen;
            _connectWaitform.Show();
            while (!_closeConnectWaitForm)
            {
                if (_hideConnectWaitForm && _connectWaitform.Visible)
                {
                    _connectWaitform.Hide();
                }
                if (!_hideConnectWaitForm && !_connectWaitform.Visible)
                {
                    _connectWaitform.Show();
                }
                Application.DoEvents();
            }
            // The form is removed from the tracker and closed on the thread that created it.
            // ConnectDlg joins this thread on success, so the removal is done before it returns
            // true.
            _formTracker.Remove(_connectWaitform);
            _connectWaitform.Close();
            _connectWaitform = null;
        }

        /// <summary>
        /// Non-interactive connect for a given host and port. The name or address is resolved
        /// through DNS and the first result is used; BeginConnect gets an empty host name and the
        /// caller's timeout, and this thread blocks until a handler sets the event. Failures go to
        /// the log instead of a message box and return false. False also comes back when there is
        /// no controller or the connection is already up.
        /// </summary>
        public bool Connect(string ipaddress, int port, int timeout)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.Connect"); }
            if (null != _controller)
            {
                if ((_controller.Session != null) && (_controller.Session.Connection != null) && (!_controller.Session.Connection.Connected))
                {
                    try
                    {
                        IPAddress[] ipaddlist = Dns.GetHostAddresses(ipaddress);
                        // An empty DNS result is treated as an invalid host, while a name DNS
                        // cannot resolve throws and lands in the catch below.
                        if (ipaddlist.Length > 0)
                        {
                            IPAddress ipaddr = ipaddlist[0];
                            _controller.Session.Connection.OnBeginConnectComplete += new EventHandler<ConnectionArgs>(Connection_OnBeginConnectComplete);
                            _controller.Session.Connection.OnConnect += new EventHandler(Connection_OnConnect);
                            _controller.Session.Connection.OnDisconnect += new EventHandler(Connection_OnConnect);
                            _controller.Session.Connection.BeginConnect(new IPEndPoint(ipaddr, port), "", timeout);
                            _eventWaitHandle.WaitOne();
                            if (_connectionError.ErrorOccurred)
                            {
                                _log.ErrorFormat("{0}: {1}", AlbeNex.LR.UI6.Properties.Resources.ConnectFailed, _connectionError.Message);
                                return false;
                            }
                        }
                        else
                        {
                            _log.ErrorFormat("{0}: {1}", AlbeNex.LR.UI6.Properties.Resources.ConnectFailed, AlbeNex.LR.UI6.Properties.Resources.InvalidHost);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.ErrorFormat("{0}: {1}", AlbeNex.LR.UI6.Properties.Resources.ConnectFailed, ex.Message);
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores the completion args for the waiting thread to read. When the connection is not
        /// up, this handler releases the wait itself through Connection_OnConnect. When it is up,
        /// the wait is left to the OnConnect event.
        /// </summary>
        private void Connection_OnBeginConnectComplete(object sender, ConnectionArgs e)
        {
            _connectionError = e;
            if (!_controller.Session.Connection.Connected)
            {
                Connection_OnConnect(this, null);
            }
        }

        /// <summary>
        /// Unsubscribes all three handlers before setting the event, so a later connect or
        /// disconnect cannot set the handle again while no one waits. An auto-reset handle left
        /// signalled would let the next WaitOne return at once. The next attempt subscribes the
        /// handlers afresh.
        /// </summary>
        private void Connection_OnConnect(object sender, EventArgs e)
        {
            _controller.Session.Connection.OnBeginConnectComplete -= Connection_OnBeginConnectComplete;
            _controller.Session.Connection.OnConnect -= Connection_OnConnect;
            _controller.Session.Connection.OnDisconnect -= Connection_OnConnect;
            _eventWaitHandle.Set();
        }

		/// <summary>
		/// Shows the auto-connect dialog owned by ParentWindow. It does not consult the form
		/// tracker, so it opens even while a tracked modal form is open.
		/// </summary>
		public void TryAutoConnect()
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.TryAutoConnect" ); }

            AutoconnectForm form = new AutoconnectForm();
            form.Controller = _controller;
            form.ShowDialog(ParentWindow);
		}

		/// <summary>
		/// Only records the name and sends the request to the parent window; the form is built by
		/// OnShowChart, which takes _chartNameToShow and clears it. The lock keeps concurrent
		/// callers from overwriting each other's name before SendMessage returns. The chart's
		/// suppression override is cleared first. With no parent handle yet, the name is stored but
		/// no message is sent.
		/// </summary>
		public void ShowChart( string strName )
		{
			lock( this )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowChart {0}", strName ); }

				_chartNameToShow = strName;
				if ( null != _controller )
				{
					_controller.Session.Prefs.SetOverrideSuppressChart( strName, false );
				}
				if ( IntPtr.Zero != _parentWindowHandle )
				{
					Win32.SendMessage( _parentWindowHandle, ChartMessageSink.NativeWindowListener.ShowChartMessage );
				}
			}
		}

        /// <summary>
        /// Picks the chart by scanner type. RBE1, RBE1A and LRx get IR Power (P-U), and the
        /// XY_Signal chart is also made visible for them. LS600 and AT960 get IR Power (P-U-Signal
        /// 1), and any other type does nothing. A chart already open is not opened twice. Any
        /// exception, for example from loading or saving chart visibility, is shown in an error box
        /// and dismissed.
        /// </summary>
        public void ShowFFTChart()
        {
            if (_controller != null)
            {
                try
                {
                    ScannerType scannerType = _controller.Session.FirmwareVersion.ScannerType;
                    if (scannerType == ScannerType.RBE1 ||
                        scannerType == ScannerType.RBE1A ||
                        scannerType == ScannerType.LRx)
                    {
                        _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-U)", false);
                        if (!IsChartShown("IR Power (P-U)"))
                        {
                            this.ShowChart("IR Power (P-U)");
                        }

                        // These auto unhides in RBx and LRx for some reason so lets do it in the UI.
                        LR.Controller6.ChartVisibilitySetter chartVisibility = new LR.Controller6.ChartVisibilitySetter();
                        // The visibility set is loaded from the controller, and the changed set is
                        // saved back only when XY_Signal was hidden, so an already visible chart
                        // causes no write.
                        chartVisibility.Load(_controller);
                        if (!chartVisibility.GetVisibility(Controller6.LRChart.XY_Signal))
                        {
                            Controller6.LRChart[] newlyVisibleChart;
                            chartVisibility.SetVisibility(Controller6.LRChart.XY_Signal, true, out newlyVisibleChart);
                            chartVisibility.Save(_controller);
                        }
                    }
                    else if (scannerType == ScannerType.LS600 || scannerType == ScannerType.AT960)
                    {
                        _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-U-Signal 1)", false);
                        if (!IsChartShown("IR Power (P-U-Signal 1)"))
                        {
                            this.ShowChart("IR Power (P-U-Signal 1)");
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(AlbeNex.LR.UI6.Properties.Resources.ErrorChartVisibilitySettings + "\n\n" + MError.GetFullMessage(ex),
                        AlbeNex.LR.UI6.Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    MError.Dismiss(ex);
                }
            }
        }

        /// <summary>
        /// Sets the suppression override on the four IR Power charts of the scanner's group. It
        /// then closes every open chart whose name starts with IR Power, whatever the scanner type
        /// and even without a controller.
        /// </summary>
        public void HideAllFFTCharts()
        {
            if (_controller != null)
            {
                ScannerType scannerType = _controller.Session.FirmwareVersion.ScannerType;
                if (scannerType == ScannerType.RBE1 ||
                    scannerType == ScannerType.RBE1A ||
                    scannerType == ScannerType.LRx)
                {
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (A-D)", true);
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (A-U)", true);
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-D)", true);
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-U)", true);
                }
                else if (scannerType == ScannerType.LS600 || scannerType == ScannerType.AT960)
                {
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-D-Reference)", true);
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-D-Signal 1)", true);
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-U-Reference)", true);
                    _controller.Session.Prefs.SetOverrideSuppressChart("IR Power (P-U-Signal 1)", true);
                }
            }

            // Keys are collected first because closing a form runs OnChartClosed, which removes
            // the form's entry from _dictChartForms, and removing entries during that enumeration
            // would throw. The capacity of 25 is only an initial size.
            List<string> keysToRemove = new List<string>(25);
            foreach (KeyValuePair<String, ChartForm> chart in _dictChartForms)
            {
                if (chart.Key.StartsWith("IR Power"))
                {
                    keysToRemove.Add(chart.Key);
                }
            }

            foreach (string key in keysToRemove)
            {
                this.HideChart(key);
            }
        }

		/// <summary>
		/// Builds the chart form for the name stored by ShowChart, clears that name, shows the form
		/// modeless under ParentWindow and records it. An existing entry with the same name is
		/// replaced in the dictionary, but the earlier form is not closed here. OnChartClosed is
		/// attached so the entry goes away when the form closes.
		/// </summary>
		internal void OnShowChart()
		{
			string str = _chartNameToShow;
			_chartNameToShow = null;
			ChartForm form = new ChartForm();
			form.UI = this;
			form.Controller = _controller;
			form.SetTitle( str );
			form.FormClosed += new FormClosedEventHandler( OnChartClosed );
			form.Show( ParentWindow );
			if ( _dictChartForms.ContainsKey( str ) )
			{
				_dictChartForms.Remove( str );
			}
			_dictChartForms.Add( str, form );
		}

		/// <summary>
		/// Finds the closed form's entry by reference and removes it. The loop breaks right after
		/// Remove because continuing to enumerate a dictionary after changing it throws. A form no
		/// longer in the dictionary, such as one replaced by OnShowChart, removes nothing.
		/// </summary>
		private void OnChartClosed( object sender, FormClosedEventArgs e )
		{
			( (Form)sender ).FormClosed -= new FormClosedEventHandler( OnChartClosed );
			foreach ( string strKey in _dictChartForms.Keys )
			{
				if ( _dictChartForms[ strKey ] == (Form)sender ) // this & sender both exist, so no need to test
				{
					_dictChartForms.Remove( strKey );
					break;
				}
			}
		}

		/// <summary>
		/// Returns the open chart form for an exact name, or null.
		/// </summary>
		public Form FindChartNamed( string strName )
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.FindChartNamed {0}", strName ); }
			if ( _dictChartForms.ContainsKey( strName ) )
			{
				return _dictChartForms[ strName ];
			}
			return null;
		}

		/// <summary>
		/// Returns the first open chart whose name starts with the prefix, or null when none
		/// matches. "First" follows the dictionary's enumeration order, which is not a defined
		/// order. StartsWith here compares with the current culture.
		/// </summary>
		public Form FindChartWithPrefix( string strPrefix )
		{
			foreach ( KeyValuePair<string, ChartForm> pair in _dictChartForms )
			{
				if ( pair.Key.StartsWith( strPrefix ) )
				{
					return pair.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// A chart counts as shown from OnShowChart until its form closes.
		/// </summary>
		public bool IsChartShown( string strName )
		{
			return ( _dictChartForms.ContainsKey( strName ) );
		}

		/// <summary>
		/// Closing the form lets OnChartClosed drop it from the dictionary, and an unknown name
		/// does nothing.
		/// </summary>
		public void HideChart( string strName )
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.HideChart {0}", strName ); }
			Form form = FindChartNamed( strName );
			if ( null != form )
			{
				form.Close();
			}
		}

		/// <summary>
		/// The suppression overrides for chart forms are held by the chart message sink; this
		/// member and the next two only forward to it.
		/// </summary>
		public bool GetOverrideSuppressChartForm( string chartName )
		{
			return _chartMessageSink.GetOverrideSuppressChartForm( chartName );
		}

		public void SetOverrideSuppressChartForm( string chartName, bool bSuppress )
		{
			_chartMessageSink.SetOverrideSuppressChartForm( chartName, bSuppress );
		}

		public string[] OverrideSuppressChartForms
		{
			get
			{
				return _chartMessageSink.OverrideSuppressChartForms;
			}
		}
        public FormTracker ClrFormTracker
        {
            get { return _formTracker; }
        }

		public void ShowBeamPositionFormModal()
        {
            ShowBeamPositionFormModal(false);
        }
        /// <summary>
        /// This method sets the pattern most modal dialogs below share. When the tracker reports no
        /// modal form, or fromForm is true, the form is created, added to the tracker as modal,
        /// shown with ParentWindow as owner, and removed once it closes. Otherwise the tracker's
        /// open form is focused and nothing new is shown.
        /// </summary>
        public void ShowBeamPositionFormModal( bool fromForm )
		{
			if ( ( !_formTracker.ModalFormOpen ) || fromForm )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowBeamPositionFormModal" ); }
				BeamPositionForm form = new BeamPositionForm();
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
			}
			else
			{
                _formTracker.Focus();
			}
		}

        public void ShowFocusLimitsFormModal()
        {
            ShowFocusLimitsFormModal(false);
        }
        public void ShowFocusLimitsFormModal( bool fromForm )
		{
            if ((!_formTracker.ModalFormOpen) || fromForm)
            {
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowFocusLimitsFormModal" ); }
				FocusLimitsForm form = new FocusLimitsForm();
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
			}
            else
            {
                _formTracker.Focus();
            }
		}

        /// <summary>
        /// Unlike the beam position and focus limits dialogs, this one has no fromForm bypass, so
        /// an open modal form always blocks it.
        /// </summary>
        public void ShowCameraFocusFormModal(bool autoFocus)
        {
            if (!_formTracker.ModalFormOpen)
            {
                if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.ShowCameraFocusFormModal {0}", autoFocus); }
                CameraFocusForm form = new CameraFocusForm(autoFocus);
                form.Controller = _controller;
                _formTracker.Add(form, true);
                form.ShowDialog(ParentWindow);
                _formTracker.Remove(form);
            }
            else
            {
                _formTracker.Focus();
            }
        }

        public double ShowLinearizationFormModal( bool bAutoStart )
        {
            return ShowLinearizationFormModal(bAutoStart, false);
        }
        /// <summary>
        /// The shorter overloads pass fromForm false and initialIterateState false.
        /// </summary>
        public double ShowLinearizationFormModal(bool bAutoStart, bool fromForm)
        {
            return ShowLinearizationFormModal(bAutoStart, fromForm, false);
        }
        /// <summary>
        /// Returns the session's MostRecentLinearity once the dialog closes. It returns NaN when
        /// the dialog is refused because another modal form is open, which a caller can test with
        /// double.IsNaN.
        /// </summary>
        public double ShowLinearizationFormModal(bool bAutoStart, bool fromForm, bool initialIterateState)
        {
            if ((!_formTracker.ModalFormOpen) || fromForm)
            {
                if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.ShowLinearizationFormModal {0}", bAutoStart); }
                LinearizationForm form = new LinearizationForm(bAutoStart, initialIterateState);
                form.Controller = _controller;
                form.UI = this;
                _formTracker.Add(form, true);
                form.ShowDialog(ParentWindow);
                _formTracker.Remove(form);
                return _controller.Session.MostRecentLinearity;
            }
            else
            {
                _formTracker.Focus();
                return double.NaN;
            }
        }

		/// <summary>
		/// True unless the dialog closed with Abort; also false when the dialog is refused.
		/// </summary>
		public bool ShowAdvancedConfigModal()
		{
			if ( !_formTracker.ModalFormOpen )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowAdvancedConfigModal" ); }
				AdvancedConfigForm form = new AdvancedConfigForm();
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				DialogResult result = form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
				return DialogResult.Abort != result;
			}
            else
            {
                _formTracker.Focus();
            }
			return false;
		}

		/// <summary>
		/// Discards the results that the overload below returns.
		/// </summary>
		public DialogResult ShowSelfTestModal( bool bAutoStart, bool fromForm )
		{
			ISelfTestResults results;
			return ShowSelfTestModal( bAutoStart, fromForm, out results );
		}
        /// <summary>
        /// A refusal returns Abort with results null. Otherwise results is read from the form after
        /// ShowDialog returns and before the form leaves the tracker.
        /// </summary>
        public DialogResult ShowSelfTestModal( bool bAutoStart, bool fromForm, out ISelfTestResults results )
		{
			results = null;
			if ( ( !_formTracker.ModalFormOpen ) || fromForm )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowSelfTestModal {0} {1}", bAutoStart, fromForm ); }
				SelfTestForm form = new SelfTestForm( bAutoStart );
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				DialogResult result = form.ShowDialog( ParentWindow );
				results = form.Results;
                _formTracker.Remove(form);
				return result;
			}
            else
            {
                _formTracker.Focus();
            }
            return DialogResult.Abort;
		}

		/// <summary>
		/// Returns the form's results after it closes, or null when refused.
		/// </summary>
		public FlipTestResults ShowFlipTestModal( bool bAutoStart )
		{
			if ( !_formTracker.ModalFormOpen )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowFlipTestModal {0}", bAutoStart ); }
				FlipTestForm form = new FlipTestForm( bAutoStart );
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
				return form.Results;
			}
            else
            {
                _formTracker.Focus();
            }
			return null;
		}

		/// <summary>
		/// Follows the tracker pattern without a fromForm bypass and returns nothing; the
		/// environment and preferences dialogs below do the same.
		/// </summary>
		public void ShowStareModal()
		{
			if ( !_formTracker.ModalFormOpen )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowStareModal" ); }
				StareForm form = new StareForm();
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
			}
            else
            {
                _formTracker.Focus();
            }
		}

		public void ShowEnvironmentModal()
		{
			if ( !_formTracker.ModalFormOpen )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowEnvironmentModal" ); }
				EnvironmentForm form = new EnvironmentForm();
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
			}
            else
            {
                _formTracker.Focus();
            }
		}

		public void ShowPreferencesModal()
		{
			if ( !_formTracker.ModalFormOpen )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowPreferencesModal" ); }
				PreferencesForm form = new PreferencesForm();
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
			}
            else
            {
                _formTracker.Focus();
            }
		}

        public void ShowChangeUserLevelModal()
        {
            ShowChangeUserLevelModal(false);
        }
        /// <summary>
        /// The overloads default to not in situ, the advanced level and no fromForm bypass.
        /// </summary>
        public void ShowChangeUserLevelModal( bool inSitu )
        {
            ShowChangeUserLevelModal(inSitu, UserLevel.advanced);
        }
		public void ShowChangeUserLevelModal( bool inSitu, UserLevel requestedLevel )
        {
            ShowChangeUserLevelModal(inSitu, requestedLevel, false);
        }
        public void ShowChangeUserLevelModal( bool inSitu, UserLevel requestedLevel, bool fromForm )
		{
            if ((!_formTracker.ModalFormOpen) || fromForm)
            {
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowChangeUserLevelModal" ); }
				UserLevelForm form = new UserLevelForm();
				form.UI = this;
				form.Controller = _controller;
                form.InSitu = inSitu;
                form.RequestedLevel = requestedLevel;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
			}
            else
            {
                _formTracker.Focus();
            }
		}

		/// <summary>
		/// The region and the number of range measurements go to the form's constructor, and null
		/// comes back when refused.
		/// </summary>
		public LOSeparationTestResults ShowLOSeparationTestModal( bool bAutoStart, int region, int numRangeMeasurements )
		{
			if ( !_formTracker.ModalFormOpen )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowLOSeparationTestModal {0} {1}", bAutoStart, region ); }
				LOSeparationTestForm form = new LOSeparationTestForm( bAutoStart, region, numRangeMeasurements );
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
				return form.Results;
			}
            else
            {
                _formTracker.Focus();
            }
			return null;
		}

        public void ShowAboutModal()
        {
            if (!_formTracker.ModalFormOpen)
            {
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowAboutModal" ); }
				AboutForm form = new AboutForm();
				form.UI = this;
				form.Controller = _controller;
                _formTracker.Add(form, true);
				form.ShowDialog( ParentWindow );
                _formTracker.Remove(form);
			}
            else
            {
                _formTracker.Focus();
            }
        }

		/// <summary>
		/// Opens calibration modeless. It is refused when a modal form is open or a CalibrationForm
		/// is already tracked. The form is added to the tracker as not modal and leaves it through
		/// frm_FormClosed.
		/// </summary>
		public void ShowCalModal()
		{
			if ( ( !_formTracker.ModalFormOpen ) && ( !_formTracker.Contains( typeof( CalibrationForm ) ) ) )
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowCalModal" ); }

				Compensation compInitial = _controller.Session.Prefs.Compensations;
				// If linearity is not enabled, then we want to auto-enable it.
				if ( ( ( compInitial & Compensation.Linearity ) == 0 ) ||
					( ( compInitial & Compensation.FlexureNonModal ) != 0 ) )
				{
					/*
					Question: Why are we changing this? This code is to introduce DPT5823, which is to eliminate the warning MessageBox that pops up
					when the user has a non-modal flexure option enabled and doesn't have linearity enabled. The MessageBox is now eliminated in 
					CalibrationForm.OpenSettingsForm, and instead of the user having to set linearity enabled before opening the Calibration Settings dialog,
					the compensattions are changed here.
					(1) We want to enable linearity, because modal flexure is required for non-modal flexure to work.
					(2) We want to disable non-modal flexure, because it cannot work without modal flexure and is not displayed in the dialog if linearity
						is not enabled. If we didn't disable it, it would always be selected, but the option is not displayed and the user has no way to
						re-enable it. Therefore, we disable it.
					*/
					Compensation compDesired = ( compInitial & ~Compensation.FlexureNonModal ) | Compensation.Linearity;
					// Worked flags: with FlexureNonModal set and Linearity clear, compDesired has
					// Linearity set and FlexureNonModal cleared. With both set, only
					// FlexureNonModal is cleared. All other flags are kept.
					_controller.Session.Prefs.Compensations = compDesired;
				}

				CalibrationForm form = new CalibrationForm();
				form.UI = this;
				form.Controller = _controller;
				// The form receives the compensation as it was before the change above, not
				// compDesired.
				form.InitialCompensation = compInitial;
                _formTracker.Add(form, false);
                form.FormClosed += new FormClosedEventHandler(frm_FormClosed);
				form.Show( ParentWindow );
			}
            else
            {
                _formTracker.Focus();
            }
		}

        /// <summary>
        /// Removes a closed calibration form from the tracker, but only while the tracker reports a
        /// form open.
        /// </summary>
        void frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if(_formTracker.FormOpen)
                _formTracker.Remove((Form)sender);
        }

        /// <summary>
        /// Not tracked, and owned by the caller's window rather than ParentWindow. The scanner's
        /// address is passed only while connected.
        /// </summary>
        public void ShowConfigurationCheckerFormModal(IWin32Window parent)
        {
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowConfigurationCheckerFormModal" ); }
            ConfigurationCheckerForm form = new ConfigurationCheckerForm();
            form.UI = this;
            if (this.Controller.Session.Connection.Connected)
            {
                form.IPAddress = this.Controller.Session.Connection.ConnectedEndPoint.Address;
            }
            form.ShowDialog(parent);
        }

        /// <summary>
        /// Shown under ParentWindow with no tracker check; the loader is built from the session.
        /// </summary>
        public void ShowScannerLoaderModal()
        {
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowScannerLoaderModal" ); }
            ScannerLoader form = new ScannerLoader(_controller.Session);
            form.Controller = _controller;
            form.UI = this;
            form.ShowDialog(ParentWindow);
        }

        /// <summary>
        /// Passes the range calibration inputs through to the form, which is shown with no owner
        /// window and no tracker check.
        /// </summary>
        public void ShowRangeCalibrationRegionsFormModal(double rRefArmLength, double[] arrLOLengths, double rRefArmFreq, int nNumLOs, int decimation)
        {
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.ShowRangeCalibrationRegionsFormModal"); }
            RangeCalibrationRegionsForm form = new RangeCalibrationRegionsForm(rRefArmLength, arrLOLengths, rRefArmFreq, nNumLOs, decimation);
            form.UI = this;
            form.Controller = (IClrControllerInternal)this.Controller;
            form.ShowDialog();
        }

		/// <summary>
		/// Grades one advisory test as Unknown, Normal, Warning, Severe or NotApplicable and builds
		/// its tooltip. Without a connection, every test is Unknown. Tests with a time and
		/// temperature history fill in the last run, the warn and severe limits and a resource key,
		/// then fall through to the shared grading below. ScannerConnected and Linearity answer
		/// directly. LOSepTestSucceeded is NotApplicable for scanner types ordered at or after
		/// RBE2.
		/// </summary>
		public AdviseStatusState GetAdviseStatus( AdviseStatusTest tst, out string strStatusTip )
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.GetAdviseStatus {0}", tst ); }
			if ( !_controller.Session.Connection.Connected )
			{
				strStatusTip = AlbeNex.LR.UI6.Properties.Resources.UnknownStr;
				return AdviseStatusState.Unknown;
			}
			DateTime dtLast = DateTime.MinValue;
			double rActualTemp = -1;
			// Index 0 holds the warning limit and index 1 the severe limit. A temperature limit of
			// 0 or less switches that temperature check off, because the comparisons below require
			// it to be positive.
			TimeSpan[] timesMax = new TimeSpan[] { TimeSpan.MaxValue, TimeSpan.MaxValue };
			double[] tempsChgMax = new double[] { -1, -1 };
			AdviseStatusState state = AdviseStatusState.Normal;
			IPreferences prefs = _controller.Session.Prefs;
			string strPerformedAt = "FlipTestPerformedAt";
			bool bForceSevere = false;
			switch ( tst )
			{
				case AdviseStatusTest.FlexureEliminated:
					dtLast = _controller.Session.LastFlipTestTime;
					rActualTemp = _controller.Session.LastFlipTestTemp;
					timesMax[ 0 ] = prefs.LastFlipTestWarnTimeSpan;
					timesMax[ 1 ] = prefs.LastFlipTestSevereTimeSpan;
					tempsChgMax[ 0 ] = prefs.LastFlipTestWarnTempDelta;
					tempsChgMax[ 1 ] = prefs.LastFlipTestSevereTempDelta;
					strPerformedAt = "FlipTestPerformedAt";
					break;
				case AdviseStatusTest.SelfTestSucceeded:
					// A failed last self test forces Severe however recent the test is.
					bForceSevere = _controller.Session.Prefs.LastSelfTestFailed;
					dtLast = _controller.Session.LastSelfTestTime;
					rActualTemp = _controller.Session.LastSelfTestTemp;
					timesMax[ 0 ] = prefs.LastSelfTestWarnTimeSpan;
					timesMax[ 1 ] = prefs.LastSelfTestSevereTimeSpan;
					tempsChgMax[ 0 ] = prefs.LastSelfTestWarnTempDelta;
					tempsChgMax[ 1 ] = prefs.LastSelfTestSevereTempDelta;
					strPerformedAt = "SelfTestPerformedAt";
					break;
				case AdviseStatusTest.LOSepTestSucceeded:
                    if (_controller.Session.FirmwareVersion.ScannerType >= ScannerType.RBE2)
                    {
                        strStatusTip = AlbeNex.LR.UI6.Properties.Resources.LOSepTestNotApplicable;
                        return AdviseStatusState.NotApplicable;
                    }
                    else
                    {
                        dtLast = _controller.Session.LastLOSepAdjustmentTime;
                        rActualTemp = _controller.Session.LastLOSepAdjustmentTemp;
                        timesMax[0] = prefs.LastLOSepAdjWarnTimeSpan;
                        timesMax[1] = prefs.LastLOSepAdjSevereTimeSpan;
                        tempsChgMax[0] = prefs.LastLOSepAdjWarnTempDelta;
                        tempsChgMax[1] = prefs.LastLOSepAdjSevereTempDelta;
                        strPerformedAt = "LOSepAdjPerformedAt";
                    }
                    break;
				case AdviseStatusTest.ScannerConnected:
					strStatusTip = _controller.Session.HostName;
					return AdviseStatusState.Normal;
				case AdviseStatusTest.CalibrationValid:
					dtLast = _controller.Session.LastCalibrationTime;
					rActualTemp = _controller.Session.LastCalibrationTemp;
					timesMax[ 0 ] = prefs.LastCalibrationWarnTimeSpan;
					timesMax[ 1 ] = prefs.LastCalibrationSevereTimeSpan;
					tempsChgMax[ 0 ] = prefs.LastCalibrationWarnTempDelta;
					tempsChgMax[ 1 ] = prefs.LastCalibrationSevereTempDelta;
					strPerformedAt = "CalibrationPerformedAt";
					break;
				case AdviseStatusTest.Linearity:
					// Advanced users see the linearity times 1000 with three decimals and a kHz
					// suffix, so 0.0125 becomes 12.500; others get an empty tip. The grade depends
					// only on LinearityInThreshold.
					strStatusTip = ( ( _controller.Session.CurrentUserLevel == UserLevel.advanced ) ? ( string.Format( "{0:F3} {1}", 1000.0 * _controller.Session.MostRecentLinearity, AlbeNex.LR.UI6.Properties.Resources.kHz ) ) : ( string.Empty ) );
					if ( !_controller.Session.LinearityInThreshold )
					{
						return AdviseStatusState.Severe;
					}
					return AdviseStatusState.Normal;
				default:
					strStatusTip = AlbeNex.LR.UI6.Properties.Resources.UnknownStr;
					return AdviseStatusState.Unknown;
			}
			// Elapsed time is measured from local now. The temperature change compares the last
			// environment air temperature, or 0.0 when none has been read, with the temperature at
			// the last run.
			TimeSpan tsElapsed = DateTime.Now - dtLast;
			double rTempChg = System.Math.Abs(((_controller.Session.MostRecentEnvironment != null) ? (_controller.Session.MostRecentEnvironment.TemperatureAir) : (0.0)) - rActualTemp);
			// Severe is checked before Warning. Worked case: warn 30 days, severe 60 days,
			// temperature limits 2 and 5. A run 40 days ago with a 1 degree change is Warning, the
			// same run with a 6 degree change is Severe, and one 10 days ago with 1 degree is
			// Normal.
			if ( tsElapsed > timesMax[ 1 ] || ( tempsChgMax[ 1 ] > 0 && rTempChg > tempsChgMax[ 1 ] ) || bForceSevere )
			{
				state = AdviseStatusState.Severe;
			}
			else if ( tsElapsed > timesMax[ 0 ] || ( tempsChgMax[ 0 ] > 0 && rTempChg > tempsChgMax[ 0 ] ) )
			{
				state = AdviseStatusState.Warning;
			}
			else
			{
				state = AdviseStatusState.Normal;
			}
			// The localized format takes seven arguments: the run's long date and long time; the
			// elapsed days, hours and minutes; the run temperature converted to the user's units;
			// and the unit suffix.
			string strFmt = GetLocalStr(strPerformedAt);
			strStatusTip = string.Format( strFmt, dtLast.ToLongDateString(), dtLast.ToLongTimeString(), tsElapsed.Days, tsElapsed.Hours, tsElapsed.Minutes, prefs.DisplayFormat.FormatTemperatureToString( prefs.DisplayFormat.TemperatureUnitsToUserUnits( rActualTemp ) ), prefs.DisplayFormat.TemperatureUnitsSuffix );
			return state;
		}

		/// <summary>
		/// Uses the last selected device from preferences.
		/// </summary>
		public void ShowVideoWindow( IntPtr videoWindowHandle, bool flipHorizontal, bool invertedScanner )
		{
			ShowVideoWindow( videoWindowHandle, flipHorizontal, invertedScanner, _controller.Session.Prefs.LastSelectedDevice );
		}
		/// <summary>
		/// Creates a new video accessor, hooks the mouse listener to the window and the accessor,
		/// then starts the stream. The preference value takes the place of the flipHorizontal
		/// argument before the stream starts. On an error code, the listener is cleaned up and
		/// _video is dropped, so IsVideoOn reports false. On success, the controller is asked for
		/// its position.
		/// </summary>
		public void ShowVideoWindow( IntPtr videoWindowHandle, bool flipHorizontal, bool invertedScanner, string deviceName )
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ShowVideoWindow {0} {1}", flipHorizontal, invertedScanner ); }
			_video = new VideoAccess();
			if ( _mouseListener != null )
			{
				_mouseListener.Initialize( videoWindowHandle, _video );
			}
			flipHorizontal = _controller.Session.Prefs.FlipVideoImageHorizontal;
			if ( ClrError.ErrNone != _video.StartVideoStream( _controller, this, videoWindowHandle,
				flipHorizontal,
				invertedScanner,
				deviceName ) )
			{
				if ( _mouseListener != null )
				{
					_mouseListener.CleanUp();
				}
				_video = null;
				return;
			}
		    _controller.GetPosition();
		}

		/// <summary>
		/// Cleans up the mouse listener first, even when no video is running, then stops and drops
		/// the stream if there is one.
		/// </summary>
		public void StopVideo()
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.StopVideo" ); }
			if ( _mouseListener != null )
			{
				_mouseListener.CleanUp();
			}
			if ( _video == null )
			{
				return;
			}
			_video.StopVideoStream();
			_video = null;
		}

		/// <summary>
		/// Needs a started video; otherwise a plain message box says so. ConfigureVideoOutput below
		/// behaves the same.
		/// </summary>
		public void ConfigureVideo()
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ConfigureVideo" ); }
			if ( _video != null )
			{
				_video.DisplayVideoConfigDialog();
			}
			else
			{
				MessageBox.Show( "Video Not Started." );
			}
		}

		public void ConfigureVideoOutput( bool setWindowSize )
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.ConfigureVideoOutput" ); }
			if ( _video != null )
			{
				_video.DisplayPinConfigDialog( setWindowSize );
			}
			else
			{
				MessageBox.Show( "Video Not Started." );
			}
		}

		/// <summary>
		/// Passes the camera's model and current zoom to the zoom dialog; when video has not been
		/// started, only a message is shown.
		/// </summary>
		public void SetCameraZoomDlg()
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.SetCameraZoomDlg" ); }
			if ( _video == null )
			{
				MessageBox.Show( string.Format( "Camera has not been started." ) );
				return;
			}
			CameraZoom dlg = new CameraZoom( _controller, ( _video != null ) ? ( _video.CameraModel ) : ( 0 ), ( _video != null ) ? ( _video.CameraZoom ) : ( 0 ) );
			dlg.ShowDialog();
		}

		/// <summary>
		/// Offers only the basic colours, starting from the stored colour name. On OK, the colour
		/// goes to the video overlay as red, green and blue bytes, and its Name is stored and
		/// written to the registry. Cancelling changes nothing, and without video the method
		/// returns silently.
		/// </summary>
		public void SetCrosshairColor()
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.SetCrosshairColor" ); }
			if ( _video == null )
			{
				return;
			}
			ColorDialog dlg = new ColorDialog();
			dlg.AllowFullOpen = false;
			string strPreviouslySelectedColor = _controller.Session.Prefs.CrosshairColor;
			dlg.Color = Color.FromName(strPreviouslySelectedColor);
			if ( dlg.ShowDialog() == DialogResult.OK )
			{
				_video.SetVideoCrosshairColor( dlg.Color.R, dlg.Color.G, dlg.Color.B );
				_controller.Session.Prefs.CrosshairColor = dlg.Color.Name;
				( (Preferences)_controller.Session.Prefs ).SaveToReg();
			}
		}

		/// <summary>
		/// False without a video object; IsVideoOn below does the same.
		/// </summary>
		public bool IsVideoInverted
		{
			get
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.IsVideoInverted" ); }
				if ( _video == null )
				{
					return false;
				}
				return _video.IsInverted;
			}
		}

		public bool IsVideoOn
		{
			get
			{
				if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.IsVideoOn" ); }
				if ( _video == null )
				{
					return false;
				}
				return _video.VideoOn;
			}
		}

		/// <summary>
		/// Converts the HBITMAP from the video layer into a Bitmap. Returns null when video is off,
		/// or when the conversion throws, in which case the error is dismissed through MError.
		/// </summary>
		public Bitmap GetFrameFromVideo( bool rotated )
		{
			_log.DebugFormat("ClrUI.GetFrameFromVideo {0}", rotated);
			Bitmap bitmap = null;
			if ( _video != null && _video.VideoOn )
			{
				try
				{
					bitmap = Image.FromHbitmap( _video.GetFrameFromVideo( rotated ) );
				}
				catch ( Exception ex )
				{
					MError.Dismiss( "Unable to get HBITMAP of video scene.", ex );
					bitmap = null;
				}
			}
			return bitmap;
		}

        /// <summary>
        /// Same as GetFrameFromVideo but asks the video layer for its raw frame.
        /// </summary>
        public Bitmap GetFrameFromVideoRaw(bool rotated)
        {
            _log.DebugFormat("ClrUI.GetFrameFromVideoRaw {0}", rotated);
            Bitmap bitmap = null;
            if (_video != null && _video.VideoOn)
            {
                try
                {
                    bitmap = Image.FromHbitmap(_video.GetFrameFromVideoRaw(rotated));
                }
                catch (Exception ex)
                {
                    MError.Dismiss("Unable to get HBITMAP of video scene.", ex);
                    bitmap = null;
                }
            }
            return bitmap;
        }

		/// <summary>
		/// Lists capture devices. With no video object, a temporary accessor is created for the
		/// listing and dropped again, leaving _video null. An existing accessor is used as it is
		/// and kept.
		/// </summary>
		public List<string> GetVideoDeviceNames()
		{
			bool bNeedCleanup = true;
			List<string> lsNames = new List<string>();
			if ( _video == null )
			{
				bNeedCleanup = false;
				_video = new VideoAccess();
			}
			if ( _video != null )
			{
				lsNames.AddRange( _video.VideoDeviceNames );
			}
			if ( !bNeedCleanup )
			{
				_video = null;
			}
			return lsNames;
		}

        public void ShowSelectVideoDeviceModal(bool setWindowSize)
        {
            // The dialog starts on the last selected device. The accept handler is attached only
            // while the dialog is open.
            VideoSourceSelectForm form = new VideoSourceSelectForm(_controller.Session.Prefs.LastSelectedDevice, setWindowSize);
            form.UI = this;
            form.OnVideoSourceAccepted += new EventHandler<VideoSourceAcceptedArgs>(form_OnVideoSourceAccepted);
            form.ShowDialog();

            form.OnVideoSourceAccepted -= new EventHandler<VideoSourceAcceptedArgs>(form_OnVideoSourceAccepted);
        }

        /// <summary>
        /// Acts only when the device changed: it stores and saves the choice, then restarts a
        /// running stream on the new device with the dialog's resize flag.
        /// </summary>
        void form_OnVideoSourceAccepted(object sender, VideoSourceAcceptedArgs e)
        {
            if (_controller.Session.Prefs.LastSelectedDevice != e.LastSelectedDevice)
            {
                _controller.Session.Prefs.LastSelectedDevice = e.LastSelectedDevice;
                ((Preferences)_controller.Session.Prefs).SaveToReg();
                if ((_video != null) && (_video.VideoOn))
                {
                    _video.RestartVideoStream(_controller.Session.Prefs.LastSelectedDevice, e.Resize);
                }
            }
        }
		/// <summary>
		/// width and height keep the values passed in when video is not started.
		/// </summary>
		public void GetVideoResolution( ref int width, ref int height )
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.GetVideoResolution" ); }
			if ( _video != null )
			{
				_video.GetResolution( ref width, ref height );
			}
			else
			{
				MessageBox.Show( "Video Not Started." );
			}
		}

		/// <summary>
		/// Switches the resolution with false passed through; a message is shown when video is not
		/// started.
		/// </summary>
		public void SetVideoResolution320x240()
		{
			if ( callLog.IsInfoEnabled ) { callLog.InfoFormat( "ClrUI.SetVideoResolution320x240" ); }
			if ( _video != null )
			{
				_video.SetResolution320x240( false );
			}
			else
			{
				MessageBox.Show( "Video Not Started." );
			}
		}

		/// <summary>
		/// Exports a computed calibration through up to three save dialogs: the data file, the FBB
		/// data file when there are FBB views, and the starting embedded parameter file. Results
		/// must already be computed, which is read from Calculations.IsReadOnly; otherwise nothing
		/// is written. A null argument does nothing. Each dialog can be cancelled without stopping
		/// the ones after it.
		/// </summary>
		public void WriteLegacyLogFiles( CalibrationData cd )
		{
			if ( cd != null )
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();

				if ( !cd.Calculations.IsReadOnly )
				{
					MessageBox.Show( "Results have not been computed, compute results and then export" );
					return;
				}

				saveFileDialog.Title = "Data File";
				saveFileDialog.Filter = "Data File (*.txt)|*.txt";

				if ( saveFileDialog.ShowDialog() == DialogResult.OK )
				{
					// The raw data log is written first. The StreamWriter below opens the same
					// file for appending, so the coefficients follow the raw data.
					cd.Measurements.WriteRawDataLog( saveFileDialog.FileName, false );

					StreamWriter writer = new StreamWriter( saveFileDialog.FileName, true );

					string str = "";

					writer.WriteLine( str );
					writer.WriteLine( str );

					// Two blank lines separate the raw data from this header, which carries
					// m_nConf.
					str = string.Format( "Factory Angle Calibration - Returned:{0}", cd.Calculations.CompOut.m_nConf );
					writer.WriteLine( str );

					str = "";
					writer.WriteLine( str );

					// Each coefficient line is the name, a colon and the value with 16 decimals in
					// the invariant culture, so the decimal separator is a point in every locale.
					// For example, 0.5 is written as a1: 0.5000000000000000.
					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1: {0:F16}", cd.Calculations.Mapper.dA1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_s: {0:F16}", cd.Calculations.Mapper.dA1_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a1: {0:F16}", cd.Calculations.Mapper.dA1_a1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b1: {0:F16}", cd.Calculations.Mapper.dA1_b1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a2: {0:F16}", cd.Calculations.Mapper.dA1_a2 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b2: {0:F16}", cd.Calculations.Mapper.dA1_b2 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a2_s: {0:F16}", cd.Calculations.Mapper.dA1_a2_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b2_s: {0:F16}", cd.Calculations.Mapper.dA1_b2_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, " a1_a3: {0:F16}", cd.Calculations.Mapper.dA1_a3 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b3: {0:F16}", cd.Calculations.Mapper.dA1_b3 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a4: {0:F16}", cd.Calculations.Mapper.dA1_a4 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b4: {0:F16}", cd.Calculations.Mapper.dA1_b4 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a5: {0:F16}", cd.Calculations.Mapper.dA1_a5 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b5: {0:F16}", cd.Calculations.Mapper.dA1_b5 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a6: {0:F16}", cd.Calculations.Mapper.dA1_a6 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b6: {0:F16}", cd.Calculations.Mapper.dA1_b6 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a7: {0:F16}", cd.Calculations.Mapper.dA1_a7 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b7: {0:F16}", cd.Calculations.Mapper.dA1_b7 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a8: {0:F16}", cd.Calculations.Mapper.dA1_a8 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b8: {0:F16}", cd.Calculations.Mapper.dA1_b8 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_a9: {0:F16}", cd.Calculations.Mapper.dA1_a9 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a1_b9: {0:F16}", cd.Calculations.Mapper.dA1_b9 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2: {0:F16}", cd.Calculations.Mapper.dA2 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_s: {0:F16}", cd.Calculations.Mapper.dA2_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_a3: {0:F16}", cd.Calculations.Mapper.dA2_a3 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_b3: {0:F16}", cd.Calculations.Mapper.dA2_b3 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_a5: {0:F16}", cd.Calculations.Mapper.dA2_a5 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_b5: {0:F16}", cd.Calculations.Mapper.dA2_b5 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_a7: {0:F16}", cd.Calculations.Mapper.dA2_a7 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_b7: {0:F16}", cd.Calculations.Mapper.dA2_b7 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_a9: {0:F16}", cd.Calculations.Mapper.dA2_a9 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a2_b9: {0:F16}", cd.Calculations.Mapper.dA2_b9 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3: {0:F16}", cd.Calculations.Mapper.dA3 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a1: {0:F16}", cd.Calculations.Mapper.dA3_a1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b1: {0:F16}", cd.Calculations.Mapper.dA3_b1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a2: {0:F16}", cd.Calculations.Mapper.dA3_a2 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b2: {0:F16}", cd.Calculations.Mapper.dA3_b2 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a2_s: {0:F16}", cd.Calculations.Mapper.dA3_a2_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b2_s: {0:F16}", cd.Calculations.Mapper.dA3_b2_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a3: {0:F16}", cd.Calculations.Mapper.dA3_a3 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b3: {0:F16}", cd.Calculations.Mapper.dA3_b3 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a4: {0:F16}", cd.Calculations.Mapper.dA3_a4 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b4: {0:F16}", cd.Calculations.Mapper.dA3_b4 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a5: {0:F16}", cd.Calculations.Mapper.dA3_a5 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b5: {0:F16}", cd.Calculations.Mapper.dA3_b5 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a6: {0:F16}", cd.Calculations.Mapper.dA3_a6 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b6: {0:F16}", cd.Calculations.Mapper.dA3_b6 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a7: {0:F16}", cd.Calculations.Mapper.dA3_a7 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b7: {0:F16}", cd.Calculations.Mapper.dA3_b7 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a8: {0:F16}", cd.Calculations.Mapper.dA3_a8 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b8: {0:F16}", cd.Calculations.Mapper.dA3_b8 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_a9: {0:F16}", cd.Calculations.Mapper.dA3_a9 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a3_b9: {0:F16}", cd.Calculations.Mapper.dA3_b9 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "ax: {0:F16}", cd.Calculations.Mapper.dAx );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "ay: {0:F16}", cd.Calculations.Mapper.dAy );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "ax_s: {0:F16}", cd.Calculations.Mapper.dAx_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "ay_s: {0:F16}", cd.Calculations.Mapper.dAy_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "d1: {0:F16}", cd.Calculations.Mapper.dD1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "d2: {0:F16}", cd.Calculations.Mapper.dD2 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "d2_s: {0:F16}", cd.Calculations.Mapper.dD2_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "d2_a1: {0:F16}", cd.Calculations.Mapper.dD2_a1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "d2_b1: {0:F16}", cd.Calculations.Mapper.dD2_b1 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "x0: {0:F16}", cd.Calculations.Mapper.dX0 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "y0: {0:F16}", cd.Calculations.Mapper.dY0 );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_AzC: {0:F16}", cd.Calculations.Mapper.dAz_AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_AzS: {0:F16}", cd.Calculations.Mapper.dAz_AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_AzC_s: {0:F16}", cd.Calculations.Mapper.dAz_AzC_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_AzS_s: {0:F16}", cd.Calculations.Mapper.dAz_AzS_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_2AzC: {0:F16}", cd.Calculations.Mapper.dAz_2AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_2AzS: {0:F16}", cd.Calculations.Mapper.dAz_2AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_3AzC: {0:F16}", cd.Calculations.Mapper.dAz_3AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_3AzS: {0:F16}", cd.Calculations.Mapper.dAz_3AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_4AzC: {0:F16}", cd.Calculations.Mapper.dAz_4AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_4AzS: {0:F16}", cd.Calculations.Mapper.dAz_4AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_5AzC: {0:F16}", cd.Calculations.Mapper.dAz_5AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_5AzS: {0:F16}", cd.Calculations.Mapper.dAz_5AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_6AzC: {0:F16}", cd.Calculations.Mapper.dAz_6AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_6AzS: {0:F16}", cd.Calculations.Mapper.dAz_6AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_7AzC: {0:F16}", cd.Calculations.Mapper.dAz_7AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_7AzS: {0:F16}", cd.Calculations.Mapper.dAz_7AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_8AzC: {0:F16}", cd.Calculations.Mapper.dAz_8AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_8AzS: {0:F16}", cd.Calculations.Mapper.dAz_8AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_9AzC: {0:F16}", cd.Calculations.Mapper.dAz_9AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Az_9AzS: {0:F16}", cd.Calculations.Mapper.dAz_9AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_2AzC: {0:F16}", cd.Calculations.Mapper.dEl_2AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_2AzS: {0:F16}", cd.Calculations.Mapper.dEl_2AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_2AzC_s: {0:F16}", cd.Calculations.Mapper.dEl_2AzC_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_2AzS_s: {0:F16}", cd.Calculations.Mapper.dEl_2AzS_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_4AzC: {0:F16}", cd.Calculations.Mapper.dEl_4AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_4AzS: {0:F16}", cd.Calculations.Mapper.dEl_4AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_6AzC: {0:F16}", cd.Calculations.Mapper.dEl_6AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_6AzS: {0:F16}", cd.Calculations.Mapper.dEl_6AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_8AzC: {0:F16}", cd.Calculations.Mapper.dEl_8AzC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_8AzS: {0:F16}", cd.Calculations.Mapper.dEl_8AzS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_ElS: {0:F16}", cd.Calculations.Mapper.dEl_ElS );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_ElC: {0:F16}", cd.Calculations.Mapper.dEl_ElC );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_ElS_s: {0:F16}", cd.Calculations.Mapper.dEl_ElS_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "El_ElC_s: {0:F16}", cd.Calculations.Mapper.dEl_ElC_s );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a_plus: {0:F16}", cd.Calculations.Mapper.dA_plus );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "b_plus: {0:F16}", cd.Calculations.Mapper.dB_plus );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "d_plus: {0:F16}", cd.Calculations.Mapper.dD_plus );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "a_minus: {0:F16}", cd.Calculations.Mapper.dA_minus );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "b_minus: {0:F16}", cd.Calculations.Mapper.dB_minus );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "c_minus: {0:F16}", cd.Calculations.Mapper.dC_minus );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "d_minus: {0:F16}", cd.Calculations.Mapper.dD_minus );
					writer.WriteLine( str );

					str = string.Format( System.Globalization.CultureInfo.InvariantCulture, "Tc: {0:F16}", cd.Calculations.Mapper.dTc );
					writer.WriteLine( str );

					// Closing flushes the appended lines to the file.
					writer.Close();
				}

				// The same dialog object is reused, with a new title and filter for each file.
				if ( cd.Measurements.FBBViews.Count > 0 )
				{
					saveFileDialog.Title = "FBB Data File";
					saveFileDialog.Filter = "FBB Data File (*.txt)|*.txt";

					if ( saveFileDialog.ShowDialog() == DialogResult.OK )
					{
						cd.Measurements.WriteFBBRawDataLog( saveFileDialog.FileName );
					}
				}

				// write out the embedded parameter file from the starting point of the computation
				if ( cd.Calculations.IsReadOnly )
				{
					saveFileDialog.Title = "Starting Embedded Parameter File";
					saveFileDialog.Filter = "Starting Embedded Parameter File (*.txt)|*.txt";

					if ( saveFileDialog.ShowDialog() == DialogResult.OK )
					{
						// Writes from InputMapper, not from the Mapper used for the coefficients
						// above.
						cd.Calculations.InputMapper.WriteEmbParamFile( saveFileDialog.FileName );
					}
				}
			}
		}

        public WindowPositionList WindowPositionList
        {
            get { return _WindowPositionList; }
        }

        /// <summary>
        /// Each call makes a new log file object bound to the current session.
        /// </summary>
        public ISelfTestLogFile NewSelfTestLogFile()
        {
            return new SelfTestLogFile( _controller.Session );
        }

        public IProgressForm NewProgressForm()
        {
            return new ProgressForm();
        }
        public IProgressForm NewProgressForm( bool marquee )
        {
            return new ProgressForm( marquee );
        }

        /// <summary>
        /// One helper instance is created lazily and shared by all ClrUI instances through the
        /// static field.
        /// </summary>
        public IRangeCalHelpers RangeCalHelperObject
        {
            get
            {
                if (s_rangeCalHelpers == null)
                {
                    s_rangeCalHelpers = new RangeCalHelpers();
                }
                return s_rangeCalHelpers;
            }
        }

        /// <summary>
        /// Handles a firmware mismatch by asking the user, backing up the scanner and installing
        /// matching firmware. Each dialog runs on the parent window's thread through SendMessage of
        /// WM_ShowDialog. The args for each dialog are stored in a field just before its message,
        /// because ShowUIOnParentWindowMessageLoop reads them from there. The connect wait form is
        /// hidden throughout and shown again on every return path. e.Result is set to Ignore or
        /// Abort.
        /// </summary>
        private void OnFWCompatibilityError(object sender, FWCompatibilityErrorArgs e)
        {
            // Hides the wait form, which the wait thread's loop applies on its next pass.
            _hideConnectWaitForm = true;

            _messageBoxArgs = new MessageBoxEventArgs(string.Format(AlbeNex.LR.UI6.Properties.Resources.InstallFWPromptNonCompatible, string.Format("{0}.{1}", e.VersionRequired.Major, e.VersionRequired.Minor), e.VersionFW.VersionOnlyString, e.VersionRequired.VersionOnlyString),
                AlbeNex.LR.UI6.Properties.Resources.VersionIncompatibility, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            // A reply of 7, DialogResult.No, declines the install, and the follow-up question maps
            // Yes to Ignore and anything else to Abort. Yes to the first question goes on to the
            // backup.
            if (7 == (int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.MsgBox), IntPtr.Zero))
            {
                _messageBoxArgs = new MessageBoxEventArgs(AlbeNex.LR.UI6.Properties.Resources.DoNotInstall,
                AlbeNex.LR.UI6.Properties.Resources.VersionIncompatibility, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                DialogResult DNIresult = (DialogResult)(int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.MsgBox), IntPtr.Zero);
                if (DNIresult == DialogResult.Yes)
                {
                    e.Result = DialogResult.Ignore;
                }
                else
                {
                    e.Result = DialogResult.Abort;
                }
                _hideConnectWaitForm = false;
                return;
            }

            // A full backup is taken before installing, under a name derived from the host name.
            string backName = LRLogFiles.GetFullBackupName(_controller.Session.HostName);
            _backupArgs = new BackupArgs(backName, _controller.Session.Host.IPAddr, BackupType.Full);

            // Any backup result other than 1 (OK) asks whether to install anyway. No leads to the
            // same do-not-install question as above, and Yes goes on to the install.
            if (1 != (int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.BackupProgress), IntPtr.Zero))
            {
                _messageBoxArgs = new MessageBoxEventArgs(AlbeNex.LR.UI6.Properties.Resources.BackupErrorMsg,
                    AlbeNex.LR.UI6.Properties.Resources.BackupError, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                if (7 == (int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.MsgBox), IntPtr.Zero))
                {
                    _messageBoxArgs = new MessageBoxEventArgs(AlbeNex.LR.UI6.Properties.Resources.DoNotInstall,
                        AlbeNex.LR.UI6.Properties.Resources.VersionIncompatibility, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    DialogResult DNIresult = (DialogResult)(int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.MsgBox), IntPtr.Zero);
                    if (DNIresult == DialogResult.Yes)
                    {
                        e.Result = DialogResult.Ignore;
                    }
                    else
                    {
                        e.Result = DialogResult.Abort;
                    }
                    _hideConnectWaitForm = false;
                    return;
                }
            }

            // The latest firmware binary for the connected scanner's type and the required major
            // version is written to a fresh temp file, because InstallProgressForm takes a path
            // and not a stream.
            string firmwarePath = System.IO.Path.GetTempFileName();
            bool firmwareWritten = false;
            try
            {
                Stream firmwareStream = FirmwareVersion.GetFirmwareBinary(FirmwareVersion.LatestFirmwareVersion(_controller.Session.ScannerType, e.VersionRequired.Major));
                // FileMode.Create truncates the temp file made by GetTempFileName before the
                // firmware is copied in.
                Stream fileStream = System.IO.File.Open(firmwarePath, System.IO.FileMode.Create);
                firmwareWritten = CopyStream(firmwareStream, fileStream);
                fileStream.Close();
            }
            catch (Exception ex)
            {
                firmwareWritten = false;
                MError.Dismiss(ex);
            }

            // The install args carry the temp path and the scanner's address for
            // InstallProgressForm.
            _installArgs = new InstallArgs(firmwarePath, _controller.Session.Host.IPAddr);

            // A result of 1 (OK) from InstallProgressForm means the install finished; a firmware
            // file that could not be written is not installed. Otherwise the user chooses between
            // Ignore (Yes) and Abort.
            if (!firmwareWritten || 1 != (int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.InstallProgress), IntPtr.Zero))
            {
                _messageBoxArgs = new MessageBoxEventArgs(AlbeNex.LR.UI6.Properties.Resources.InstallErrorMsg,
                    AlbeNex.LR.UI6.Properties.Resources.InstallError, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                DialogResult INSresult = (DialogResult)(int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.MsgBox), IntPtr.Zero);
                // The temp file is deleted on this failure path and on the success path below.
                System.IO.File.Delete(firmwarePath);

                if (INSresult == DialogResult.Yes)
                {
                    e.Result = DialogResult.Ignore;
                }
                else
                {
                    e.Result = DialogResult.Abort;
                }
                _hideConnectWaitForm = false;
                return;
            }
            System.IO.File.Delete(firmwarePath);

            _messageBoxArgs = new MessageBoxEventArgs(AlbeNex.LR.UI6.Properties.Resources.ManualReboot,
                AlbeNex.LR.UI6.Properties.Resources.RebootRequired, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);

            // After a completed install, the result is Abort and the wait form is shown again.
            e.Result = DialogResult.Abort;
            _hideConnectWaitForm = false;
        }

        /// <summary>
        /// Shows the session's message box on the parent window's thread and returns the button
        /// pressed through e.Result. The raising thread blocks until the user answers.
        /// </summary>
        void Session_OnMessageBoxEvent( object sender, MessageBoxEventArgs e )
        {
            _messageBoxArgs = e;
            e.Result = (DialogResult)(int)SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)FormToShowOnUIThread.MsgBox), IntPtr.Zero);
        }

        /// <summary>
        /// Called from ParentNativeWindow.WndProc on the parent window's thread. The message's
        /// WParam picks the dialog: message box, backup and install use the args stored by the
        /// sender, and other values go to ShowToolDialog. The chosen DialogResult is returned as
        /// the message result.
        /// </summary>
        private IntPtr ShowUIOnParentWindowMessageLoop(FormToShowOnUIThread frm)
        {
            switch (frm)
            {
                case FormToShowOnUIThread.MsgBox:
                    {
                        DialogResult result = MessageBox.Show(this.ParentWindow, _messageBoxArgs.Message, _messageBoxArgs.Title, _messageBoxArgs.Buttons, _messageBoxArgs.Icon, _messageBoxArgs.Default);
                        // The DialogResult's integer value is what the senders receive from
                        // SendMessage, which is why they compare with 7 for No and 1 for OK.
                        return (IntPtr)(int)result;
                    }
                case FormToShowOnUIThread.BackupProgress:
                    {
                        BackupProgressForm bckFrm = new BackupProgressForm(_backupArgs);
                        DialogResult result = bckFrm.ShowDialog( this.ParentWindow );
                        return (IntPtr)(int)result;
                    }
                case FormToShowOnUIThread.InstallProgress:
                    {
                        InstallProgressForm insFrm = new InstallProgressForm(_installArgs);
                        DialogResult result = insFrm.ShowDialog( this.ParentWindow );
                        return (IntPtr)(int)result;
                    }
                default:
                    return ShowToolDialog(frm);
            }
            return (IntPtr)0;
        }

        /// <summary>
        /// Copies in 32 KiB blocks until Read returns 0. Any exception ends the copy and gives
        /// false, leaving whatever was already written.
        /// </summary>
        private bool CopyStream(Stream input, Stream output)
        {
            try
            {
                byte[] buffer = new byte[32 * 1024];
                while (true)
                {
                    int read = input.Read(buffer, 0, buffer.Length);
                    if (read <= 0)
                    {
                        return true;
                    }
                    output.Write(buffer, 0, read);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns OK without showing anything, whatever the code.
        /// </summary>
        public DialogResult ShowHomeResultWarningForm(AlbeNex.LR.Core.HomeResultCode code)
        {
            return DialogResult.OK;
        }
        /// <summary>
        /// Subclasses the host window so that WM_ShowDialog runs UI on the host's thread, while
        /// every other message goes to the window's normal procedure.
        /// </summary>
        private class ParentNativeWindow : NativeWindow
        {
            public ParentNativeWindow(ClrUI ui)
                : base()
            {
                _ui = ui;
            }

            protected override void WndProc(ref Message m)
            {
                if (m.Msg == _ui.WM_ShowDialog)
                {
                    // WParam carries a FormToShowOnUIThread value, and m.Result becomes the value
                    // SendMessage returns to the sender.
                    m.Result = _ui.ShowUIOnParentWindowMessageLoop((FormToShowOnUIThread)(int)m.WParam);
                    return;
                }
                base.WndProc(ref m);
            }
            private ClrUI _ui;
        }

        private IClrControllerInternal _controller;
        private ChartMessageSink _chartMessageSink;
        /// <summary>
        /// Open chart forms keyed by chart name, added in OnShowChart and removed in OnChartClosed.
        /// </summary>
        internal Dictionary<string, ChartForm> _dictChartForms = new Dictionary<string, ChartForm>();
        private static ResourceManager s_resources = null;
        private VideoAccess _video;
        private KeyboardHookClr _keyboardHook;
        private ConnectWaitForm _connectWaitform = null;

        /// <summary>
        /// _hideConnectWaitForm and _closeConnectWaitForm are written on other threads and polled
        /// by the loop in ShowConnectWaitForm.
        /// </summary>
        private bool _hideConnectWaitForm = false;
        private bool _closeConnectWaitForm = false;
        /// <summary>
        /// Zero until SetParentWindowFromHWND runs, and ShowChart sends nothing while it is zero.
        /// </summary>
        private IntPtr _parentWindowHandle = new IntPtr(0);
        private string _chartNameToShow;
        private ParentNativeWindow _windowParent;
        /// <summary>
        /// Message id from RegisterWindowMessage, set in the constructor and compared in
        /// ParentNativeWindow.WndProc.
        /// </summary>
        internal int WM_ShowDialog;
        /// <summary>
        /// Starts unsignalled and resets automatically, so each Set releases one WaitOne in
        /// ConnectDlg or Connect.
        /// </summary>
        private EventWaitHandle _eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        /// <summary>
        /// Args of the latest connect completion; starts as a default instance.
        /// </summary>
        private ConnectionArgs _connectionError = new ConnectionArgs();
        /// <summary>
        /// These three fields hand dialog args from the thread that sends WM_ShowDialog to
        /// ShowUIOnParentWindowMessageLoop, and each is set right before its SendMessage.
        /// </summary>
        private MessageBoxEventArgs _messageBoxArgs;
        private BackupArgs _backupArgs;
        private InstallArgs _installArgs;
        /// <summary>
        /// Tracks open dialogs; its ModalFormOpen decides whether the tracked modal dialogs in this
        /// class may open.
        /// </summary>
        private FormTracker _formTracker = new FormTracker();
        private MouseListener _mouseListener = new MouseListener();
        private static RangeCalHelpers s_rangeCalHelpers = null;
        /// <summary>
        /// Static call logger shared by all instances; method entries are logged only when its Info
        /// level is enabled.
        /// </summary>
        private static readonly ILog callLog = LogManager.GetLogger( "CallLog.ClrUI.1" );


        WindowPositionList _WindowPositionList = new WindowPositionList();
        #region Logging
        /// <summary>
        /// Instance logger set in the constructor and used for connect failures and frame capture.
        /// </summary>
        private ILog _log;
        #endregion
    }
}
