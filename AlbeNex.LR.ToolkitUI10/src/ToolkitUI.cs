/*
 * Extends ToolkitUI6.ToolkitUI with two windows, each kept to a single instance. The WinForms
 * focus constants form is tracked through the UI's form tracker. The WPF robot quick calibration
 * window is created together with its view model, wired so the window serves as the view model's
 * UIServices, owned by the first open WinForms form, and shown modelessly. When that window
 * closes, both references are cleared and the view model's controller is detached, so the next
 * request builds a fresh pair.
 */
using AlbeNex.LR.Controller;
using AlbeNex.LR.ToolkitUI10.Lab_Tools;
using System;
using System.Windows;
using System.Windows.Forms.Integration;
using AlbeNex.LR.UI;
using AlbeNex.LR.ToolkitUI10.RobotQuickCal.Views;
using AlbeNex.LR.ToolkitUI10.RobotQuickCal.ViewModels;
using Application = System.Windows.Forms.Application;
using System.Windows.Interop;

namespace AlbeNex.LR.ToolkitUI10
{
    internal class ToolkitUI : ToolkitUI6.ToolkitUI
    {
        RobotQuickCalViewModel _vmRobotQuickCal;
        RobotQuickCalWindow _windowRobotQuickCal;

        public ToolkitUI(IClrUIInternal ui)
            : base(ui)
        {
        }

        public override void ShowFocusConstantsForm()
        {
            // The tracker check opens at most one focus constants form at a time.
            if (!_ui.ClrFormTracker.Contains(typeof(FocusConstantsForm)))
            {
                var frm = new FocusConstantsForm();                
                _ui.ClrFormTracker.Add(frm,false);

                frm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(frm_FormClosed);                
                frm.UI = _ui;
                frm.Controller = _ui.Controller as IClrControllerInternal;
                frm.Show(_ui.ParentWindow);
            }
        }

        public override void ShowRobotQuickCalWindow()
        {
            if (_windowRobotQuickCal == null)
            {
                // The explicit cast requires the UI's controller to be a Controller6.ClrController
                // and throws otherwise.
                _vmRobotQuickCal = new RobotQuickCalViewModel((Controller6.ClrController)_ui.Controller);
                _windowRobotQuickCal = new RobotQuickCalWindow { DataContext = _vmRobotQuickCal };
                // This must happen before Show, because the view model's Initialize, Calculate and
                // Apply call UIServices.
                _vmRobotQuickCal.UIServices = _windowRobotQuickCal;

                _windowRobotQuickCal.Closed += RobotQuickCalWindow_Closed;

                //set the owner of this window to the LR App form
                if (Application.OpenForms.Count > 0)
                {
                    System.Windows.Forms.Form f = Application.OpenForms[0];

                    // Setting the owner to the WinForms form's handle keeps this WPF window above
                    // the main application window.
                    WindowInteropHelper windowInteropHelper = new WindowInteropHelper(_windowRobotQuickCal)
                    {
                        Owner = f.Handle
                    };
                }
                
                // Without this, keyboard input in a WPF window opened from a WinForms message loop
                // does not reach its controls properly.
                ElementHost.EnableModelessKeyboardInterop(_windowRobotQuickCal);
                _windowRobotQuickCal.Show();
            }
            else
                _windowRobotQuickCal.Focus();
        }

        void RobotQuickCalWindow_Closed(object sender, EventArgs e)
        {
            var window = sender as RobotQuickCalWindow;
            if (window != null)
            {
                _windowRobotQuickCal = null;
                // Setting Controller to null removes the weak connection handlers before the view
                // model is dropped.
                _vmRobotQuickCal.Controller = null;
                _vmRobotQuickCal = null;
                // Focus returns to the main form once the window closes.
                if (Application.OpenForms.Count > 0)
                {
                    Application.OpenForms[0].Focus();
                }
            }
        }

    }
}
