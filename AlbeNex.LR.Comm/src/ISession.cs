namespace AlbeNex.LR.Comm
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using AlbeNex.LR.Core;
    using AlbeNex.LR.FileTransfer;

    using IPreferences = AlbeNex.LR.Core.IPreferences;

    /// <summary>
    /// The session is the central object in LrCommunication. The facade object <see cref="HostTarget"/> reports to a 
    /// session in order to do any actual communication with a remote endpoint. When <see cref="HostTarget.BeginConnect"/> 
    /// is called the HostTarget gets a referance to the session object and acts like a proxy to it. The session itself
    /// provides access to critical objects and properties needed for communications.
    /// </summary>
    internal interface ISession
    {
        /// <summary>
        /// Raised when the session becomes busy. OnAvailable is the matching event, and IsBusy
        /// gives the current state.
        /// </summary>
        event EventHandler OnBusy;

        event EventHandler OnAvailable;

        /// <summary>
        /// Reports progress of the automatic log download.
        /// </summary>
        event EventHandler<LRCabProgressEventArgs> OnAutomaticLogDownloadProgress;

        /// <summary>
        /// Event that is fired when the ICM file interacts with the LRTarget library.
        /// </summary>
        event EventHandler OnMCMNameChanged;

        /// <summary>
        /// Gets <see cref="IConnection"/> proxy
        /// </summary>
        IConnection Connection { get; }

        bool IsBusy { get; }

        /// <summary>
        /// Ids of the transactions that are currently active, mirroring ILRLock.ActiveTransIDs.
        /// </summary>
        int[] ActiveTransIDs { get; }

        bool InGroup { get; }

        IPreferences Prefs { get; }

        /// <summary>
        /// Last linearity value received. TimeMostRecentLinearity records when it arrived.
        /// </summary>
        double MostRecentLinearity { get; }

        int MostRecentRedLaserIntensity { get; }

        /// <summary>
        /// Whether the latest linearity falls within its threshold.
        /// </summary>
        bool LinearityInThreshold { get; }

        DateTime TimeMostRecentLinearity { get; }

        /// <summary>
        /// Latest environment transaction. Read its age from TimeMostRecentEnvironment before
        /// trusting it.
        /// </summary>
        ITxnClrEnvironment MostRecentEnvironment { get; }

        DateTime TimeMostRecentEnvironment { get; }

        /// <summary>
        /// Latest external probe reading, paired with TimeMostRecentExtProbes.
        /// </summary>
        ITxnClrExtProbes MostRecentExtProbes { get; }
        
        DateTime TimeMostRecentExtProbes { get; }

        DateTime LastConnectTime { get; }

        /// <summary>
        /// Each last test time is paired with the temperature recorded at that time, for later
        /// comparison with current conditions.
        /// </summary>
        DateTime LastFlipTestTime { get; }

        double LastFlipTestTemp { get; }

        DateTime LastCalibrationTime { get; }

        double LastCalibrationTemp { get; }

        DateTime LastSelfTestTime { get; }

        double LastSelfTestTemp { get; }

        /// <summary>
        /// Last LO / separation adjustment and the temperature at that time.
        /// </summary>
        DateTime LastLOSepAdjustmentTime { get; }

        double LastLOSepAdjustmentTemp { get; }

        IClrHost Host { get; }

        string HostName { get; }

        FirmwareVersion FirmwareVersion { get; }

        ScannerType ScannerType { get; }

        MotionControlVersion MotionControlVersion { get; }

        UserLevel CurrentUserLevel { get; }

        /// <summary>
        /// Returns whether the change to the requested level succeeded.
        /// </summary>
        bool ChangeUserLevel(UserLevel lvlDesired, string strPassword);

        /// <summary>
        /// Returns whether the password change succeeded. The old password is passed along with the
        /// new one.
        /// </summary>
        bool ChangeUserLevelPassword(UserLevel lvlDesired, string strPasswordOld, string strPasswordNew);

        bool IsFullBallFlagEnabled { get; }

        bool IsCameraAutofocusEnabled { get; }

        /// <summary>
        /// Shown next to InGroup, which has a similar name; both are kept on the interface.
        /// </summary>
        bool IsInGroup { get; }

        bool IsHygroClipConnected { get; }

        string CLRNETBuildType { get; }

        /// <summary>
        /// Settable flag named for suppressing the checker dialog.
        /// </summary>
        bool SuppressCheckerDialog { get; set; }

        /// <summary>
        /// Name of the current MCM. OnMCMNameChanged relates to changes of this name.
        /// </summary>
        string CurrentMCM { get; set; }
    }

    /// <summary>
    /// This interface represents a list of events and objects that is used internally within the LrCommunication
    /// library but are not suitable for outside use. Some event like, OnMessageBoxEvent. is designed to show a
    /// message box in a windows forms GUI application. This helps keep the UI and and core library decoupled from
    /// one another.
    /// </summary>
    internal interface ISessionInternal : ISession
    {
        /// <summary>
        /// Event that is fired after a transaction has been received by the session
        /// </summary>
        event EventHandler<TxnEventArgs> OnReceivedTransaction;

        /// <summary>
        /// Event that is fired after a transaction has been sent by the session
        /// </summary>
        event EventHandler<TxnEventArgs> OnSentTransaction;

        /// <summary>
        /// Event that is fired after the Adimn.Host has been completely homed. This does not signify if a subscriber has been homed.
        /// </summary>
        event EventHandler OnHomed;

        /// <summary>
        /// State the OnHomed event relates to.
        /// </summary>
        bool SystemHomed { get; }

        /// <summary>
        /// Internal setter, since LastSelfTestTime is read-only on ISession.
        /// </summary>
        void SetLastSelfTestTime(DateTime time);

        /// <summary>
        /// Sets the UserLevel of the clr.
        /// </summary>
        UserLevel CurrentUserLevel { set; }

        /// <summary>
        /// Starts and stops background logging of environmental data to L-Track memory.
        /// </summary>
        void StartEnvLogTimer();

        /// <summary>
        /// Stops the environment logging started by StartEnvLogTimer.
        /// </summary>
        void StopEnvLogTimer();

        /// <summary>
        /// Creates a <value>EnvironmentLog</value> object to represent the active <value>EnvironmentLog</value> in this client.
        /// </summary>
        void InitializeEnvironmentLog();


        #region Events
        /// <summary>
        /// The UI shows message boxes by handling this event, which keeps forms out of the core
        /// library.
        /// </summary>
        event EventHandler<MessageBoxEventArgs> OnMessageBoxEvent;

        /// <summary>
        /// Software to Firmware Compatibility Error
        /// </summary>
        event EventHandler<FWCompatibilityErrorArgs> OnFWCompatibilityError;

        //Occurs when measurement paramater has error
        event EventHandler<TriageParameterErrorEventArgs> OnMeasurementParamCheckError;

        #endregion
    }

    /// <summary>
    /// Session members specific to MV300 scanners, added on top of ISession.
    /// </summary>
    internal interface ISessionMV300 : ISession
    {
        double MostRecentMaxLinearity { get; }
        HardwareState MostRecentHardwareState { get; }

        /// <summary>
        /// Depth of field at the given range.
        /// </summary>
        double GetDOF(double rangeAt);

        IScannerFeatures ScannerFeatures { get; }

        Core.UserInteractionMode UserInteractionMode { get; set; }

        /// <summary>
        /// Raised for automation errors. ISessionMV300Internal.FireOnAutomationError raises it from
        /// inside the library.
        /// </summary>
        event EventHandler<AutomationErrorEventArgs> OnAutomationError;

        /// <summary>
        /// Gets the last recorded position of the gimbal.
        /// </summary>
        AlbeNex.LR.MathLib.AzElRange MostRecentPosition { get; }


    }

    /// <summary>
    /// Combines the MV300 session with the internal session members.
    /// </summary>
    internal interface ISessionMV300Internal : ISessionMV300, ISessionInternal
    {
        bool IsPVIDebugFilesFlagEnabled { get; }

        bool IsEdgeSearchDebugFilesFlagEnabled { get; }

        /// <summary>
        /// Back up the enivironment log files in the client.
        /// </summary>
        void BackupEnvironmentLogFiles();

        /// <summary>
        /// Lets internal code raise OnAutomationError, since an event can only be invoked by the
        /// type that declares it.
        /// </summary>
        void FireOnAutomationError(AutomationErrorEventArgs args);

        /// <summary>
        /// Returns a bool to the caller after showing the triage parameter error form.
        /// </summary>
        bool FireTriageParameterErrorForm(TriageParameterErrorEventArgs args);

        /// <summary>
        /// Gets the current filter status of the LMS host.
        /// </summary>
        /// <param name="statusTip">The tool tip to provide on the main form status strip positioned over the filter status image.</param>
        /// <returns>An advise/status level enumeration value.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#", Justification = "This suppression OK here.")]
        [SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "0#", Justification = "This suppression is OK here.")]
        AdviseStatusState GetFilterStatus(out string statusTip);
    }
}
