using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI;
using AlbeNex.LR.Selector;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// This class provides access to high-level LR Application dialogs and video.
    /// </summary>
    public class LRUI
    {
        internal IClrUI IUI { get; set; }

        /// <summary>
        /// Sets conventions to use for formatting the display values.
        /// </summary>
        /// <remarks>
        /// This is currently used to specify angular units only;
        /// other aspects of <see cref="DisplayFormat"/> are unused.
        /// <para/>
        /// By default, uses conventions in effect within the LR Application during this runtime session.
        /// </remarks>
        public DisplayFormat DisplayFormat { get; private set; }

        internal LRUI(IClrUI ui)
        {
            IUI = ui;

            // Needs IUI assigned first, since the Controller property reads through it.
            DisplayFormat = new DisplayFormat(Controller);
        }

        internal void Cleanup()
        {
            // Charts and video are shut down before the forms are closed, and IUI is cleared last
            // because every other member reads through it.
            IsFFTChartVisible = false;
            StopVideo();
            IUI.CloseAllForms();
            (IUI as IDisposable)?.Dispose();
            // After this point any public member dereferencing IUI throws, except Controller,
            // which uses a null-conditional read.
            IUI = null;
        }

        private IClrController Controller => IUI?.Controller;

        /// <summary>
        /// The <see cref="KeyboardHookFlags"/> to be used to route keyboard input.
        /// </summary>
        public KeyboardHookFlags KeyboardHook
        {
            get => (KeyboardHookFlags)IUI.KeyboardHook.HookMask;
            set => IUI.KeyboardHook.HookMask = (AlbeNex.LR.UI.KeyboardHookFlags)value;
        }

        /// <summary>
        /// Parent window to use for Modal dialogs.
        /// </summary>
        public IWin32Window ParentWindow
        {
            get => IUI.ParentWindow;
            set => IUI.ParentWindow = value;
        }

        /// <summary>
        /// Display the Connect dialog (ConnectForm).
        /// </summary>
        /// <returns><see langword="true"/> if connection was successful</returns>
        public bool DlgConnect()
        {
            return IUI.ConnectDlg();
        }

        /// <summary>
        /// If <paramref name="forceTry"/> is true, or if the
        /// <see cref="Preferences.AutoConnect"/> setting is true and not currently connected,
        /// then prompt user for a connection.
        /// </summary>
        /// <param name="forceTry">Forces prompting for connection.</param>
        public void TryAutoConnect(bool forceTry = false)
        {
            // AutoConnect is read from the session preferences only when forceTry is false,
            // because the || short-circuits.
            if (forceTry || Controller.Session.Prefs.AutoConnect)
                IUI.TryAutoConnect();

            // Runs even after a forced attempt, so a failed auto-connect can fall through to the
            // manual Connect dialog.
            if (!Controller.Session.Connection.Connected)
            {
                // Don't try again for MV300 if in Automation Mode
                // If the prefs are set to AutoConnect to the controller, we already
                // tried above. Failing to connect puts us in Automation Mode.
                if (Controller.Session is ISessionMV300 session &&
                    session.UserInteractionMode.ToAPI() != UserInteractionMode.None)
                    return;

                // no prefs, not forcing try, but still not connected
                IUI.ConnectDlg();
            }
        }

        /// <summary>
        /// Display and allow adjustment of LR system laser beam position.
        /// </summary>
        public void DlgBeamPosition()
        {
            IUI.ShowBeamPositionFormModal();
        }

        /// <summary>
        /// Display and allow adjustment of the LR system focus limits.
        /// </summary>
        public void DlgSetFocusLimits()
        {
            IUI.ShowFocusLimitsFormModal();
        }

        /// <summary>
        /// Displays and allows tuning of the LR vision system.
        /// </summary>
        /// <param name="autoFocus">Set <see langword="true"/> to automatically
        /// turn on and configure auto-focus.</param>
        public void DlgCameraFocus(bool autoFocus)
        {
            IUI.ShowCameraFocusFormModal(autoFocus);
        }

        /// <summary>
        /// Toggles IR Power and Ghost FFT charts on/off.
        /// </summary>
        public bool IsFFTChartVisible
        {
            // Visibility is inferred from whether a chart titled with this prefix exists; the
            // Ghost chart is not checked.
            get => IUI.FindChartWithPrefix("IR Power") != null;
            set
            {
                if (value)
                    IUI.ShowFFTChart();
                else
                    IUI.HideAllFFTCharts();
            }
        }

        /// <summary>
        /// Displays monitor chart forms and opens the LinearizationForm dialog.
        /// </summary>
        /// <returns>The sum of the RMS error for all three axes.</returns>
        public double DlgLinearization(bool autoStart = false)
        {
            try
            {
                return IUI.ShowLinearizationFormModal(autoStart);
            }
            catch (Exception ex)
            {
                ex.Dismiss("Exception occurred while running Linearization dialog");
                // Failures are dismissed and reported as NaN rather than thrown, so callers must
                // test with double.IsNaN; a normal comparison with NaN is always false.
                return double.NaN;
            }
        }

        /// <summary>
        /// Display the advanced configurations form.
        /// </summary>
        /// <returns><see langword="true"/> if changes have been made</returns>
        public bool DlgAdvancedConfiguration()
        {
            return IUI.ShowAdvancedConfigModal();
        }

        /// <summary>
        /// Run the SelfTest. Displays the SelfTestForm dialog.
        /// </summary>
        /// <param name="autoStart">Starts the test immediately</param>
        public SelfTestResults DlgSelfTest(bool autoStart = false)
        {
            try
            {
                // The second argument is always false here.
                IUI.ShowSelfTestModal(autoStart, false, out var results);
                return new SelfTestResults(results);
            }
            catch(Exception ex)
            {
                ex.Dismiss("Exception occurred while running SelfTest dialog");
                // On failure the results carry the exception message instead of test data, so the
                // caller gets a value rather than an exception.
                return new SelfTestResults(ex.Message);
            }
        }

        /// <summary>
        /// Run the FlipTest automatically, or when Start is clicked.
        /// Displays the FlipTestForm dialog.
        /// </summary>
        /// <param name="autoStart">Force starting the test</param>
        /// <returns>FlipTest result, or when canceled or some exception, the exception message</returns>
        public FlipTestResults DlgFlipTest(bool autoStart = false)
        {
            try
            {
                return new FlipTestResults(IUI.ShowFlipTestModal(autoStart));
            }
            catch (Exception ex)
            {
                ex.Dismiss("Exception occurred while running FlipTest dialog");
                // Same pattern as SelfTest: errors become a message-only result instead of
                // propagating.
                return new FlipTestResults(ex.Message);
            }
        }

        /// <summary>
        /// Run the FlipTest automatically, or when Start is clicked.
        /// Displays the FlipTestForm dialog.
        /// </summary>
        /// <param name="autoStart">Force starting the test</param>
        /// <param name="radius">Nominal radius of sphere</param>
        /// <param name="isMatte">Nominal kind of finish on sphere</param>
        /// <returns>FlipTest result, or when canceled or some exception, the exception message</returns>
        public FlipTestResults DlgFlipTest(double radius, bool isMatte, bool autoStart = false)
        {
            try
            {
                return new FlipTestResults(IUI.ShowFlipTestModal(autoStart, radius, isMatte));
            }
            catch (Exception ex)
            {
                ex.Dismiss("Exception occurred while running FlipTest dialog");
                return new FlipTestResults(ex.Message);
            }
        }

        /// <summary>
        /// Display the Stare Test dialog.
        /// </summary>
        public void DlgStareTest()
        {
            IUI.ShowStareModal();
        }

        /// <summary>
        /// Display the Vibration Analysis dialog.
        /// </summary>
        /// <returns><see langword="true"/> if the collected data should be saved</returns>
        public bool DlgVibrationAnalysis()
        {
            return IUI.ShowVibrationAnalysisModal();
        }

        /// <summary>
        /// Displays the Environment form dialog.
        /// </summary>
        public void DlgEnvironment()
        {
            IUI.ShowEnvironmentModal();
        }

        /// <summary>
        /// Display the preferences form. Displays the psPrefs property page.
        /// </summary>
        public void DlgSettings()
        {
            IUI.ShowPreferencesModal();
        }

        /// <summary>
        /// Displays the ChangeUserLevelForm dialog.
        /// </summary>
        public void DlgUserLevel()
        {
            IUI.ShowChangeUserLevelModal();
        }

        /// <summary>
        /// Displays the AboutForm dialog.
        /// </summary>
        public void DlgAbout()
        {
            IUI.ShowAboutModal();
        }

        /// <summary>
        /// Displays the CalForm dialog.
        /// </summary>
        public void DlgCalibration()
        {
            IUI.ShowCalModal();
        }

        /// <summary>
        /// Display the video stream.
        /// </summary>
        /// <param name="videoWindowHandle">Video window handle.</param>
        public void StartVideo(IntPtr videoWindowHandle)
        {
            try
            {
                IUI.ShowVideoWindow(videoWindowHandle, false, false);
            }
            catch (Exception ex)
            {
                // Video operations, unlike the dialog methods above, rethrow failures converted to
                // the API exception type so callers can handle them.
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// Stop the video stream.
        /// </summary>
        public void StopVideo()
        {
            try
            {
                IUI.StopVideo();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// Display the VideoPropertyForm.
        /// </summary>
        public void DlgVideoConfigure()
        {
            try
            {
                IUI.ConfigureVideo();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// Display the VideoOutputForm dialog.
        /// </summary>
        /// <param name="setWindowSize">Set <see langword="true"/> to automatically set the current window parent to the camera size.</param>
        public void DlgVideoOutputConfigure(bool setWindowSize = true)
        {
            try
            {
                IUI.ConfigureVideoOutput(setWindowSize);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// Display the camera zoom dialog.
        /// </summary>
        public void DlgVideoZoom()
        {
            try
            {
                IUI.SetCameraZoomDlg();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// Display the crosshair color dialog.
        /// </summary>
        public void DlgVideoCrosshair()
        {
            try
            {
                IUI.SetCrosshairColor();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// Display the MCM database window allowing users to delete individual records.
        /// </summary>
        public void DlgMcmDatabase()
        {
            try
            {
                IUI.ShowMcmDatabaseFormModal();
            }
            catch (Exception ex)
            {
                // Errors are dismissed and not rethrown, so the caller gets no indication that the
                // dialog failed.
                ex.Dismiss("Exception occurred while running ShowMcmDatabase dialog");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the video stream is on.
        /// </summary>
        public bool IsVideoOn => IUI.IsVideoOn;

        /// <summary>
        /// Get a frame (image) from the current video stream.
        /// </summary>
        /// <param name="rotated"><see langword="true"/> to rotate the bitmap using the
        /// <see cref="IControl.RotateImage"/> setting; otherwise leave the bitmap un-rotated.</param>
        public Bitmap GetVideoFrame(bool rotated = true)
        {
            return IUI.GetFrameFromVideo(rotated);
        }

        /// <summary>
        /// Select one of the configured video devices, or 'Network'.
        /// </summary>
        public void DlgSelectVideoDevice(bool setWindowSize = true)
        {
            IUI.ShowSelectVideoDeviceModal(setWindowSize);
        }

        /// <summary>
        /// Gets or sets the user interaction mode.
        /// </summary>
        public static UserInteractionMode UserInteractionMode
        {
            get => CommGlobals.AutomationMode.ToAPI();
            set
            {
                // Rejects values that are not defined members of the enum before touching the
                // global mode.
                EnumExtensionHelper.CheckValueDefined(UserInteractionMode, value, true);

                // The global is written only when the value changes, so setting the current mode
                // has no effect.
                if (value.ToInternal() != CommGlobals.AutomationMode)
                    CommGlobals.AutomationMode = value.ToInternal();
            }
        }
    }
}
