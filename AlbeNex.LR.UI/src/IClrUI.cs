using System;
using System.Drawing;
using System.Windows.Forms;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// The LR user interface bound to one controller: connecting, the modal dialogs, charts and
    /// video. Implemented by the generation's ClrUI (AlbeNex.LR.UI5's ClrUI); created through
    /// ClrUIFactory.
    /// </summary>
    internal interface IClrUI
    {
        IClrController Controller { get; }

        IWin32Window ParentWindow { get; set; }

        IKeyboardHookClr KeyboardHook { get; }

        bool ConnectDlg();

        bool Connect(string ipaddress, int port, int timeout);

        void TryAutoConnect();

        void ShowChart(string strName);

        void ShowFFTChart();

        void HideChart(string strName);

        void HideAllFFTCharts();

        Form FindChartNamed(string strName);

        Form FindChartWithPrefix(string strPrefix);

        void SetOverrideSuppressChartForm(string chartName, bool bSuppress);

        void ShowBeamPositionFormModal();

        void ShowBeamPositionFormModal(bool fromForm);

        void ShowFocusLimitsFormModal();

        void ShowFocusLimitsFormModal(bool fromForm);

        void ShowCameraFocusFormModal(bool autoFocus);

        double ShowLinearizationFormModal(bool bAutoStart);

        double ShowLinearizationFormModal(bool bAutoStart, bool fromForm);

        bool ShowAdvancedConfigModal();

        DialogResult ShowSelfTestModal(bool bAutoStart, bool fromForm);

        DialogResult ShowSelfTestModal(bool bAutoStart, bool fromForm, out ISelfTestResults results);

        FlipTestResults ShowFlipTestModal(bool bAutoStart);

        FlipTestResults ShowFlipTestModal(bool bAutoStart, double radius, bool isMatte);

        bool ShowVibrationAnalysisModal();

        void ShowMcmDatabaseFormModal();

        void CloseAllForms();

        /// <summary>
        /// Shows the dialog on the parent window's thread, from any thread.
        /// </summary>
        void ShowUIThreadSafe(FormToShowOnUIThread form);

        void ShowStareModal();

        void ShowEnvironmentModal();

        void ShowPreferencesModal();

        void ShowChangeUserLevelModal();

        void ShowChangeUserLevelModal(bool inSitu, UserLevel requestedLevel, bool fromForm);

        void ShowAboutModal();

        LOSeparationTestResults ShowLOSeparationTestModal(bool bAutoStart, int region, int numRangeMeasurements);

        void ShowConfigurationCheckerFormModal(IWin32Window parent);

        void ShowScannerLoaderModal();

        void ShowCalModal();

        AdviseStatusState GetAdviseStatus(AdviseStatusTest tst, out string strStatusTip);

        void ShowVideoWindow(IntPtr videoWindowHandle, bool flipHorizontal, bool invertedScanner);

        void ShowVideoWindow(IntPtr videoWindowHandle, bool flipHorizontal, bool invertedScanner, string deviceName);

        void StopVideo();

        void ConfigureVideo();

        void ConfigureVideoOutput(bool setWindowSize);

        void SetCameraZoomDlg();

        void SetCrosshairColor();

        bool IsVideoInverted { get; }

        bool IsVideoOn { get; }

        Bitmap GetFrameFromVideo(bool rotated);

        Bitmap GetFrameFromVideoRaw(bool rotated);

        void ShowSelectVideoDeviceModal(bool setWindowSize);

        void GetVideoResolution(ref int width, ref int height);

        void SetVideoResolution320x240();
    }
}
