using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlbeNex.LR.UI;
using AlbeNex.LR.UI10.VibrationAnalysis.View;
using AlbeNex.LR.UI10.VibrationAnalysis.ViewModel;
using AlbeNex.LR.UI6.ViewModel;

namespace AlbeNex.LR.UI6
{
    using FlipTestResults = AlbeNex.LR.UI.FlipTestResults;

    /// <summary>
    /// The dialogs ClrUI opens for the SDK and the video view besides those in ClrUI.cs: flip test
    /// with a target radius, MCM database, vibration analysis, any dialog from another thread,
    /// and closing everything it opened.
    /// </summary>
    internal partial class ClrUI
    {
        public FlipTestResults ShowFlipTestModal(bool bAutoStart, double radius, bool isMatte)
        {
            if (!_formTracker.ModalFormOpen)
            {
                if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.ShowFlipTestModal {0} {1} {2}", bAutoStart, radius, isMatte); }
                FlipTestForm form = new FlipTestForm(bAutoStart, radius, isMatte);
                form.UI = this;
                form.Controller = _controller;
                _formTracker.Add(form, true);
                form.ShowDialog(ParentWindow);
                _formTracker.Remove(form);
                return form.Results;
            }
            _formTracker.Focus();
            return null;
        }

        /// <summary>
        /// The MCM database window (WPF): the LR's MCMs, the active one, activate, clear, delete and
        /// import. A database that does not answer when it opens is reported.
        /// </summary>
        public void ShowMcmDatabaseFormModal()
        {
            if (_formTracker.ModalFormOpen)
            {
                _formTracker.Focus();
                return;
            }
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.ShowMcmDatabaseFormModal"); }
            MCMSelectionWindowVM vm;
            try
            {
                vm = new MCMSelectionWindowVM(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ParentWindow, ex.Message, "MCM Database", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            var window = new MCMSelectionWindow { DataContext = vm };
            _formTracker.Add(window, true);
            window.ShowDialog();
            _formTracker.Remove(window);
        }

        /// <summary>
        /// False when another modal dialog kept it from opening.
        /// </summary>
        public bool ShowVibrationAnalysisModal()
        {
            if (_formTracker.ModalFormOpen)
            {
                _formTracker.Focus();
                return false;
            }
            if (callLog.IsInfoEnabled) { callLog.InfoFormat("ClrUI.ShowVibrationAnalysisModal"); }
            var vm = new VibrationAnalysisViewModel();
            vm.Controller = _controller as AlbeNex.LR.Controller6.ClrController;
            var window = new VibrationAnalysisWindow(vm);
            _formTracker.Add(window, true);
            window.ShowDialog();
            _formTracker.Remove(window);
            return true;
        }

        /// <summary>
        /// Closes every chart and every dialog this UI keeps track of.
        /// </summary>
        public void CloseAllForms()
        {
            foreach (string name in new List<string>(_dictChartForms.Keys))
            {
                HideChart(name);
            }
            _formTracker.CloseAll();
        }

        /// <summary>
        /// Shows the dialog on the parent window's thread: through the show-dialog message when a
        /// parent window is set and this is another thread, else right here.
        /// </summary>
        public void ShowUIThreadSafe(FormToShowOnUIThread form)
        {
            Control parent = _parentWindowHandle != IntPtr.Zero ? Control.FromHandle(_parentWindowHandle) : null;
            if (_parentWindowHandle != IntPtr.Zero && (parent == null || parent.InvokeRequired))
            {
                SendMessage(_parentWindowHandle, WM_ShowDialog, new IntPtr((int)form), IntPtr.Zero);
            }
            else
            {
                ShowUIOnParentWindowMessageLoop(form);
            }
        }

        /// <summary>
        /// A stored crosshair colour: a signed ARGB integer or a known colour name; red when the
        /// name is unknown.
        /// </summary>
        internal static System.Drawing.Color StrToColor(string strColor)
        {
            int argb;
            if (int.TryParse(strColor, out argb))
            {
                return System.Drawing.Color.FromArgb(argb);
            }
            System.Drawing.Color color = System.Drawing.Color.FromName(strColor ?? string.Empty);
            if (color.A == 0 && color.R == 0 && color.G == 0 && color.B == 0)
            {
                color = System.Drawing.Color.Red;
            }
            return color;
        }

        /// <summary>
        /// The tool dialogs the show-dialog message can ask for; the DialogResult-style answer is 0.
        /// </summary>
        private IntPtr ShowToolDialog(FormToShowOnUIThread frm)
        {
            switch (frm)
            {
                case FormToShowOnUIThread.DatabaseEditor:
                    ShowMcmDatabaseFormModal();
                    break;
                case FormToShowOnUIThread.EnvironmentAdvanced:
                    ShowEnvironmentModal();
                    break;
                case FormToShowOnUIThread.FocusLimits:
                    ShowFocusLimitsFormModal();
                    break;
                case FormToShowOnUIThread.Linearization:
                    ShowLinearizationFormModal(false);
                    break;
                case FormToShowOnUIThread.ServicePosition:
                    ShowBeamPositionFormModal();
                    break;
            }
            return IntPtr.Zero;
        }
    }
}
