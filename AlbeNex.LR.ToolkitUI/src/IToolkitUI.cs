using System.Net;

namespace AlbeNex.LR.ToolkitUI
{
    /// <summary>
    /// Defines interface to Toolkit forms
    /// </summary>
    internal interface IToolkitUI
    {
        /// <summary>
        /// Range calibration form is open
        /// </summary>
        bool RangeCalFormOpen { get; }

        /// <summary>
        /// Aries range calibration form is open
        /// </summary>
        bool AriesRangeCalFormOpen { get; }

        /// <summary>
        /// Automated range calibration form is open
        /// </summary>
        bool AutomatedRangeFormOpen { get; }

        /// <summary>
        /// Video Calibration Form is Open
        /// </summary>
        bool VideoCalFormOpen { get; }

        /// <summary>
        /// Video form is open
        /// </summary>
        bool VideoFormOpen { get; }

        /// <summary>
        /// Camera autofocus is (not) running
        /// </summary>
        bool CameraAutoFocusEnabled { get; set; }

        /// <summary>
        /// Show the form associated with SigProcConfig.xml
        /// </summary>
        void ShowSigProcForm();

        /// <summary>
        /// Show the form associated with External Tuning
        /// </summary>
        void ShowExternalTuningForm();

        /// <summary>
        /// Show the instrument information form
        /// </summary>
        void ShowFocusConstantsForm();

        /// <summary>
        /// Show the focus stage form
        /// </summary>
        void ShowFocusStageForm();

        /// <summary>
        /// Show form to control amplifier settings
        /// </summary>
        void ShowAmpControlForm();

        /// <summary>
        /// Show form to perform laser pair calibration
        /// </summary>
        void ShowRangeCalForm();

        /// <summary>
        /// Show form to perform Compact range calibration
        /// </summary>
        /// <param name="ovenCal">True to display read/modify oven calibration parameters form</param>
        void ShowAriesRangeCalForm(bool ovenCal = false);
        
        /// <summary>
        /// Show form to perform laser pair verification
        /// </summary>
        void ShowRangeVerificationForm();

        /// <summary>
        /// Show form to perform Compact range verification
        /// </summary>
        /// <param name="ovenVer">True to display read oven verification parameters form</param>
        void ShowAriesRangeVerificationForm(bool ovenVer = false);

        /// <summary>
        /// Show form to do laser pair calibration or verification
        /// </summary>
        void ShowAutomatedRangeForm();

        /// <summary>
        /// Show form to do Grid Measurements
        /// </summary>
        void ShowGridMeasure();

        /// <summary>
        /// Show form for troubleshooting issues
        /// </summary>
        void ShowDiagnosticToolForm();

        /// <summary>
        /// Show form to do Target Measurements
        /// </summary>
        void ShowTargetMeasurementForm();

        /// <summary>
        /// Show form to Backup and Restore instrument data
        /// </summary>
        void ShowBackupRestoreForm();

        /// <summary>
        /// Show form to set OI Focus constants
        /// </summary>
        void ShowOIFocusConstantsForm();

        /// <summary>
        /// Show form to set host IP
        /// </summary>
        void ShowHostConfigurationForm( IPAddress ipAddress );

        /// <summary>
        /// Show form to use blocked beam check
        /// </summary>
        void ShowBlockedBeamCheckForm();

        /// <summary>
        /// Show form: Spherical Mounted Corner Mirror Certification Database
        /// </summary>
        void ShowMcmDatabaseFormModal();

        /// <summary>
        /// Shows the Video Calibration Form
        /// </summary>
        void ShowVideoCalForm();

        /// <summary>
        /// Assumes the Form was already created
        /// </summary>
        void HideVideoCalForm();

        /// <summary>
        /// Shows the form to display the target image from the Compact camera working distance.
        /// </summary>
        void ShowVideoForm();

        /// <summary>
        /// hide the target image form from the Compact camera working distance.
        /// </summary>
        void HideVideoForm();

        /// <summary>
        /// Shows the quick calibration window for robots
        /// </summary>
        void ShowRobotQuickCalWindow();
    }
}
