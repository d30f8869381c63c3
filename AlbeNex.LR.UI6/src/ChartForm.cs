/*
 * Shows one named chart in a resizable window and keeps it filled with chart data from the
 * controller. SetTitle stores the culture-invariant chart name and puts its localized form in the
 * window text, which the TextChanged handler copies into the chart control's title. On controller
 * connect the form subscribes to chart updates, moves each one onto the UI thread and applies it
 * only when its title matches the stored invariant name. Connection state enables or disables the
 * controls, and closing an "IR Power" chart records a suppress override in the session
 * preferences.
 */
using System;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.UI6
{
    internal partial class ChartForm : CLRFormBase
    {
        //----------------------------------------------------------------------
        #region Fields
        //----------------------------------------------------------------------
        private string _strCultureInvariantTitle;

        #endregion // Fields

        //----------------------------------------------------------------------
        #region Constructors
        //----------------------------------------------------------------------
        public ChartForm()
        {
            // Builds the chart control and hooks FormClosing and TextChanged, so it must run
            // before SetTitle, whose change to Text calls the handler that writes to chartCtrl.
            InitializeComponent();
        }

        //----------------------------------------------------------------------
        #endregion // Constructors

        //----------------------------------------------------------------------
        #region // Properties

        //----------------------------------------------------------------------
        /// <summary>
        /// FindChartNamed
        /// </summary>
        [Obsolete("Now use ClrUI.FindChartForm", true)]
        public static ChartForm FindChartNamed(IWin32Window parent, string strName)
        {
            // Window text holds the localized title, so the search must compare against that and
            // not the invariant name.
            string str = GetLocalTitle(strName);

            Form parentForm = parent as Form;
            if (parentForm != null)
            {
                // Returns the first owned form whose text matches; if that form is not a
                // ChartForm, the cast yields null and the search stops there.
                foreach (Form f in parentForm.OwnedForms)
                {
                    if (f.Text == str)
                        return f as ChartForm;
                }
            }
            else if (parent is NativeWindow)
            {
                // EnumWindows gives the callback only a handle and the lParam (0 here), so the
                // target name and the result pass through these static fields, reset before each
                // search.
                s_hwndFound = 0;
                s_strNameSearching = str;
                EnumWindows(FindChartNamedHelper, 0);
                if (s_hwndFound != 0)
                {
                    // Control.FromHandle gives null for a handle that is not a control in this
                    // process, so a match found in another process also returns null.
                    return Control.FromHandle(new IntPtr(s_hwndFound)) as ChartForm;
                }
            }

            return null;   // not found
        }

        /// <summary>
        /// Returning false stops EnumWindows at the first exact title match, and true moves on to
        /// the next top-level window.
        /// </summary>
        private static bool FindChartNamedHelper(int hwnd, int hwndOwnerSearchingFor)
        {
            StringBuilder sb = new StringBuilder(256);
            // Text is cut to 255 characters to fit the 256-character buffer, so a longer title
            // never matches.
            GetWindowText(hwnd, sb, sb.Capacity);
            if (sb.ToString() == s_strNameSearching)
            {
                s_hwndFound = hwnd;
                return false;
            }

            return true;
        }

        public void SetTitle(string strChartName)
        {
            // The invariant name is kept for matching update transactions and for the check at
            // closing.
            _strCultureInvariantTitle = strChartName;
            Text = GetLocalTitle(strChartName);
        }
        //----------------------------------------------------------------------
        #endregion // Properties

        //----------------------------------------------------------------------
        #region Virtual methods
        //----------------------------------------------------------------------
        protected override void OnControllerConnect()
        {
            base.OnControllerConnect();

            // Removed again in OnControllerDisconnect.
            _controller.OnUpdateChart += OnUpdateChart;
        }

        //--------------------------------------------------------------------------
        protected override void OnControllerDisconnect()
        {
            base.OnControllerDisconnect();

            _controller.OnUpdateChart -= OnUpdateChart;
        }

        //--------------------------------------------------------------------------
        protected override void OnConnected()
        {
            base.OnConnected();

            EnableAllControls(true);
        }

        //--------------------------------------------------------------------------
        protected override void OnDisconnected()
        {
            base.OnDisconnected();

            EnableAllControls(false);
        }

        //----------------------------------------------------------------------
        public void OnUpdateChart(object sender, ClrEventArgsTxn<ITxnClrChart> e)
        {
            // Controller events may arrive off the UI thread. BeginInvoke posts the same call to
            // the UI thread and returns at once.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<ClrEventArgsTxn<ITxnClrChart>>(OnUpdateChart), sender, e);
                return;
            }

            // Each connected chart form gets every update. A form set to "IR Power 1" ignores a
            // transaction titled "Temp".
            if (_strCultureInvariantTitle == e.Txn.Title)
            {
                chartCtrl.SetData(e.Txn);
            }
        }

        //----------------------------------------------------------------------
        public static string ChartNameToStrID(string str)
        {
            // Keeps only letters and digits, so "IR Power (dBm)" becomes "IRPowerdBm".
            // GetLocalTitle uses the result as its resource key.
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(c);
            }

            return sb.ToString();
        }

        //----------------------------------------------------------------------
        private void ChartForm_TextChanged(object sender, EventArgs e)
        {
            // Keeps the chart's heading in step with the window text, including the localized
            // title from SetTitle.
            this.chartCtrl.Title = this.Text;
        }

        private void ChartForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (_controller != null)
            {
                // When a chart whose name starts with "IR Power" is closed, its name is set to
                // suppressed in the session preferences.
                if (_strCultureInvariantTitle.StartsWith("IR Power"))
                    _controller.Session.Prefs.SetOverrideSuppressChart(_strCultureInvariantTitle, true);
            }
        }

        #endregion // Virtual methods

        //--------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //--------------------------------------------------------------------------
        #region Static
        private static string s_strNameSearching = "";
        /// <summary>
        /// Zero means no window has been found.
        /// </summary>
        private static int s_hwndFound = 0;

        #endregion // Static

        //--------------------------------------------------------------------------
        #region user32

        private delegate bool EnumWindowsCallBack(int hwnd, int lParam);

        [DllImport("user32")]
        private static extern int EnumWindows(EnumWindowsCallBack x, int lParam);

        [DllImport("user32")]
        private static extern int GetWindowText(int hwnd, StringBuilder sb, int nSize);

        #endregion // user32
    }
}
