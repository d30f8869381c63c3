/*
 * Runs one automated range measurement on a worker thread. It takes the LR lock and sets the
 * shared measuring flag under a mutex that the owner supplies through events. It then connects the
 * rail controller and the interferometer. Each pass of the main loop steps the rail, focuses and
 * measures with the LR, reads the interferometer and writes every accepted pair to a text log.
 * When an iteration ends, the loop closes that log, runs calibration or verification through
 * RangeCalOrVer, resets the rail and opens a new log. The finally block releases the lock and sets
 * the wait handle of the form that matches the mode.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using Keysight;
using SnmpSharpNet;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using AlbeNex.LR.ToolkitUI6.Lab_Tools.Auto_Range_Collection;
using AlbeNex.LR.ToolkitUI6.Properties;
using AlbeNex.LR.UI;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core6;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// One instance drives one run. Mode decides which handlers RangeCalOrVer raises and which
    /// form's AbortWait is set at the end. Measuring, MeasuringChanged and SingleCheckReleaseMutex
    /// are invoked without a null check on most paths, so the owner must subscribe to them before
    /// measure is started.
    /// </summary>
    class AriesMeasurement : IHasRangeMeasurementLog
    {
        #region Events

        // Status label delegate and event
        public event Action<string> StatusLabelChanged;

        // BetaForm reset delegate and event
        public event Action GUIReset;

        // update LR connection status
        public event Action<bool> LRConnectStatusChanged;

        // update Aries connection status
        public event Action<bool> AriesConnectStatusChanged;

        // update LMK connection status
        public event Action<bool> LMKConnectStatusChanged;

        // iteration count delegate and event
        public event Action<double, int> IterationCountChanged;
        
        // Measurement status delegate and event
        public event Action<RangeRecord, int, double> MeasurementStatusChanged;

        // Linearization delegate and event
        public event Action LinearizationFormShown;

        // Calibration delegate and event (string out)
        public delegate bool ActionInOutString(string input, out string output);
        /// <summary>
        /// Raised by RangeCalOrVer with ActiveDateTime as input. Only an explicit false counts as
        /// failure: with no subscriber, the null-conditional call yields null, which is not false,
        /// so calibration is treated as successful.
        /// </summary>
        public event ActionInOutString CalibrationCalled;

        // verify calibration
        public delegate bool ActionVerifyCalibration(IList<ITxnClrMeasure> txnClrMeasureList, double currAriesPos, out string results);
        /// <summary>
        /// Called directly, without a null check, after a full set of readings at one position in
        /// Calibration mode. It receives the readings just taken and CurrentInterferometerRange,
        /// and a false return puts its results text into the OK/Cancel dialog.
        /// </summary>
        public event ActionVerifyCalibration VerifyCalibrationCalled;

        // Verification delegate and event (string out)
        public event ActionInOutString VerificationCalled;

        // lock clr delegate and event
        public event Action<ILRLock> GotLock;

        // Message box
        public event Action<string> MsgBox;
        /// <summary>
        /// The returned DialogResult is compared with OK. If nobody subscribes, the comparison is
        /// false, so the validation path treats a missing handler as Cancel and stops the run.
        /// </summary>
        public delegate DialogResult ActionMsgBoxOptions(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
        public event ActionMsgBoxOptions MsgBoxWithOptions;
        
        // using single check mutex
        public delegate bool ActionMutexWaitOne();
        /// <summary>
        /// The boolean result is never checked. The call only brackets reads and writes of the
        /// measuring flag, and SingleCheckReleaseMutex must be raised once after each call.
        /// </summary>
        public event ActionMutexWaitOne SingleCheckWaitOne;

        // release single check mutex
        public event Action SingleCheckReleaseMutex;

        // check if measuring
        public delegate bool ActionGetMeasuring();
        /// <summary>
        /// Invoked directly as the main loop condition and in the lost-phase-lock wait. Clearing
        /// the flag from outside, such as through Stop, ends the run at the next check.
        /// </summary>
        public event ActionGetMeasuring Measuring;
        /// <summary>
        /// Raised with true once the single check passes and with false on every exit path, each
        /// time inside a WaitOne/Release pair so that other holders of the mutex see a consistent
        /// flag.
        /// </summary>
        public event Action<bool> MeasuringChanged;

        // Displays calibration results (string out)
        public delegate void ActionOutString(out string output);
        /// <summary>
        /// Fills the text that the final calibration dialog shows. It is raised only on the final
        /// RangeCalOrVer call in Calibration mode.
        /// </summary>
        public event ActionOutString CalibrationResultsDisplayed;

        // enable close button
        public event Action EnableCloseButton;
        /// <summary>
        /// Raised after each successful calibration that is not the final one, between iterations.
        /// </summary>
        public event Action ResetRCalState;

        #endregion

        #region Members

        // CLR controller
        public IClrControllerInternal Controller { get; set; }

        // CLR UI
        public IClrUIInternal UI { get; set; }

        // Measurement mode
        private AutoMeasureMode Mode { get; set; }

        // Lock
        private ILRLock _lrLock;

        // Measurements
        private List<ITxnClrMeasure> Measurements { get; set; }

        // Logging objects
        private readonly ILog _log = LogManager.GetLogger();
        /// <summary>
        /// Writes one info entry when measure or RangeCalOrVer is entered, and only when info
        /// logging is enabled for this logger.
        /// </summary>
        private readonly ILog callLog = LogManager.GetLogger("CallLog.Toolkit.Form1.0");

        // current interferometer range
        private double CurrentInterferometerRange { get; set; }

        // Active log file name
        private string ActiveLogFile { get; set; }

        // Active log date
        private string ActiveDateTime
        {
            // Returns the text between the last underscore and the last dot of the log path, or
            // null before any log has been opened. For a file named "AutoRangeMeasurements_S.txt"
            // it returns "S", which is the time stamp GetTimeNow put there.
            get
            {
                if (ActiveLogFile == null) return null;
                int start = ActiveLogFile.LastIndexOf('_') + 1;
                int len = ActiveLogFile.LastIndexOf('.') - start;
                return ActiveLogFile.Substring(start, len);
            }
        }

        // Measure Finished
        private bool MeasureFinished { get; set; }

        // Auto Measure Configuration
        public struct AutoMeasureConfig
        {
            /// <summary>
            /// The remaining fields are read once per run from the object passed to measure. The
            /// distances maxDistance, homeOffset and macroStep are multiplied by 1000 before they
            /// reach the controller.
            /// </summary>
            public string logFileName;
            public string ariesIP;
            public double maxDistance;
            public double homeOffset;
            public double macroStep;
            /// <summary>
            /// Divided by 1000 where macroStep is multiplied by 1000, so it is given in a unit one
            /// million times smaller. For example, macroStep 1 gives a move of -1000, while
            /// microStep 500 gives -0.5.
            /// </summary>
            public double microStep;
            /// <summary>
            /// The number of micro-steps between macro-steps. With 3, the moves go micro, micro,
            /// micro, macro and then repeat.
            /// </summary>
            public int microCount;
            /// <summary>
            /// Both dwell values are passed to Thread.Sleep, so they are in milliseconds.
            /// dwellMacro is also the settle delay after every rail reset.
            /// </summary>
            public int dwellMacro;
            public int dwellMicro;
            /// <summary>
            /// The number of accepted readings to take at each position. Rejected or failed
            /// readings do not count toward it.
            /// </summary>
            public int measurementCount;
            /// <summary>
            /// Compared against the 1-based iteration counter. When a limit is hit and the counter
            /// has reached this value, the run finishes instead of starting another iteration.
            /// </summary>
            public double maxIterations;
            public double deadPath;
            public bool focusAll;
            public bool motorOff;
            public bool linearize;
            /// <summary>
            /// Milliseconds to sleep after killing the server processes and before each controller
            /// connect.
            /// </summary>
            public int STOP_WAIT;
            /// <summary>
            /// When set, each controller reconnect first power-cycles the rail through
            /// ResetRailPower, which adds about 60 seconds.
            /// </summary>
            public bool resetRailOnStop;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Constructor for AriesMeasurements class
        /// </summary>
        /// <param name="mode">Measurement mode</param>
        public AriesMeasurement(AutoMeasureMode mode)
        {
            Mode = mode;
            // A single list is reused for each position. It is cleared before the readings are
            // taken and then handed to VerifyCalibrationCalled.
            Measurements = new List<ITxnClrMeasure>();
        }

        /// <summary>
        /// Connect to the Keysight laser head
        /// </summary>
        /// <param name="kLaser">Keysight laser</param>
        /// <param name="deadPath">Keysight deadPath</param>
        /// <returns>true if connected</returns>
        private bool lmkLaserConnect(KeysightLMK kLaser, double deadPath)
        {
            // deadPath is narrowed to float for the connect call. On failure the user is told, and
            // the caller unwinds its own connection state.
            bool result = kLaser.connect((float)deadPath);
            if (!result)
            {
                MsgBox?.Invoke("Keysight LMK: Unable to connect to USB controllers!");
            }
            return result;
        }

        /// <summary>
        /// Resets Aries Rail power with SNMP
        /// </summary>
        /// <returns>true if the reset was acknowledged</returns>
        private static bool ResetRailPower()
        {
            // Builds an SNMPv1 request with the configured community string.
            AgentParameters param = new AgentParameters(new OctetString("SNMP_COMMUNITY_PLACEHOLDER"));
            param.Version = SnmpVersion.Ver1;
            // The relay's address comes from the RailPowerRelayAddress setting where one is given.
            IpAddress ip = new IpAddress(System.Configuration.ConfigurationManager.AppSettings["RailPowerRelayAddress"] ?? "192.168.0.3");
            // Targets UDP port 161 with a 2000 ms timeout and one retry.
            UdpTarget target = new UdpTarget((System.Net.IPAddress)ip, 161, 2000, 1);

            Pdu pdu = new Pdu(PduType.Set);

            // Sets a single fixed object to integer 2 on the relay.
            pdu.VbList.Add(new Oid("1.3.6.1.4.1.1620.1.1.1.1.0"), new Integer32(2));

            SnmpV1Packet result = null;

            // Any exception during the request, such as a timeout, is swallowed and reported as
            // false.
            try
            {
                result = (SnmpV1Packet)target.Request(pdu, param);
            }
            catch
            {
                return false;
            }

            if (result != null)
            {
                // Any reply counts as acknowledged. The calling thread then blocks for 60 seconds
                // before returning. The reconnect loops ignore the returned value.
                Thread.Sleep(60000);
                return true;
            }
            return false;
        }

        /// <summary>
        /// gets the environment
        /// </summary>
        /// <param name="helper">sync call wrapper</param>
        /// <param name="retries">number of attempts</param>
        /// <returns>the environment if succeeded, otherwise throw exception</returns>
        internal ITxnClrEnvironment handleGetEnvironment(ISynchronousCallWrapper helper, int retries)
        {
            ITxnClrEnvironment result = null;
            var exceptionMsg = "";
            // Each MException is retried and its text kept, so only the last failure appears in
            // the message. Any other exception type propagates at once.
            for (int i = 0; i < retries; i++)
            {
                try
                {
                    result = helper.GetEnvironment(null, _lrLock);
                }
                catch (MException e)
                {
                    exceptionMsg = e.ToString();
                    continue;
                }
                // Reached on the first call that does not throw. If that call returns null, no
                // further attempt is made and the error below is raised.
                break;
            }
            // Also reached with retries of zero or less, since the loop body never runs in that
            // case.
            if (result == null)
            {
                MError.Throw($"handleGetEnvironment(): Timeout [ {helper.Timeout.ToString()} ], " + exceptionMsg);
            }

            return result;
        }
        
        /// <summary>
        /// Measurement thread
        /// </summary>
        /// <param name="conf">Auto measurement thread config</param>
        public void measure(object conf)
        {
            // Logs entry at info level. The argument array is empty because the format string has
            // no placeholders.
            if (callLog.IsInfoEnabled)
            {
                callLog.InfoFormat("AriesMeasurement::measure(object conf)", Array.Empty<object>());
            }
            // These are declared outside the try so that the catch block can close the log and
            // disconnect the laser whichever step failed.
            KeysightLMK kLaser = null;
            AriesController arController = null;
            StreamWriter logFile = null;

            try
            {
                // Waits up to 5 seconds for the lock. If none is returned, the whole body is
                // skipped, but the finally block still signals thread completion.
                _lrLock = Controller.LockManager.AcquireLock(TimeSpan.FromSeconds(5), null);
                if (_lrLock != null)
                {
                    GotLock?.Invoke(_lrLock);
                    // Reset at the start of each run. It is set only when the iteration limit ends
                    // the run, and the final RangeCalOrVer result is only allowed to return early
                    // in that case.
                    MeasureFinished = false;

                    // Get parameters
                    AutoMeasureConfig conf1 = (AutoMeasureConfig)conf;

                    // Single check
                    SingleCheckWaitOne?.Invoke();       // GET 1
                    // The test and the set at MeasuringChanged(true) happen under a single mutex
                    // hold, so two threads cannot both pass this check.
                    if (Measuring())
                    {
                        SingleCheckReleaseMutex?.Invoke();  // RELEASE 1
                        StatusLabelChanged?.Invoke("Measurements already running!");
                        GUIReset?.Invoke();
                        MsgBox?.Invoke("Measurements already running!");
                        // The mutex taken just above is released before this return.
                        return;
                    }
                    MeasuringChanged(true);
                    SingleCheckReleaseMutex?.Invoke();  // RELEASE 1

                    // Check connection to LR
                    StatusLabelChanged?.Invoke("Checking connection to LR...");
                    // The connection is read through UI.Controller, while the lock and the call
                    // wrapper come from Controller.
                    if (!UI.Controller.Session.Connection.Connected)
                    {
                        StatusLabelChanged?.Invoke("CLR: There is no LR connnected!");
                        GUIReset?.Invoke();
                        LRConnectStatusChanged?.Invoke(false);
                        // The flag is cleared under the mutex before the message box, so the UI
                        // can start another run as soon as the box appears.
                        SingleCheckWaitOne?.Invoke();
                        MeasuringChanged(false);
                        SingleCheckReleaseMutex();
                        MsgBox?.Invoke("CLR: There is no LR connnected!");
                        return;
                    }
                    LRConnectStatusChanged?.Invoke(true);

                    //get call wrapper
                    ISynchronousCallWrapper call = Controller.SynchronousCallWrapper;

                    // Connect to Aries Controller
                    StatusLabelChanged?.Invoke("Connecting to Aries Controller (AR-04CE)...");

                    // Kill off all comacrserver processes
                    foreach (Process p in Process.GetProcessesByName("comacrserver"))
                    {
                        // Each leftover server process is killed and awaited before a new
                        // controller is created. Failures to kill are ignored here, unlike in the
                        // reconnect loops.
                        try
                        {
                            p.Kill();
                            p.WaitForExit();
                        }
                        catch (Exception)
                        { /* Don't care if this kill falls through */ }
                    }

                    // Connect to Aries Controller
                    arController = new AriesController();
                    // Waits STOP_WAIT milliseconds after the kills before connecting.
                    Thread.Sleep(conf1.STOP_WAIT);
                    // On failure only the controller connection has been made, so there is nothing
                    // else to undo besides clearing the flag.
                    if (!arController.connect(conf1.ariesIP))
                    {
                        StatusLabelChanged?.Invoke("Could not connect to Aries Controller on IP [ " + conf1.ariesIP + " ]!");
                        GUIReset?.Invoke();
                        SingleCheckWaitOne?.Invoke();       // GET 2
                        MeasuringChanged(false);
                        SingleCheckReleaseMutex();          // RELEASE 2
                        MsgBox?.Invoke("Could not connect to Aries Controller on IP [ " + conf1.ariesIP + " ]!");
                        return;
                    }
                    AriesConnectStatusChanged?.Invoke(true);

                    // Connect to Keysight LMK
                    kLaser = new KeysightLMK();
                    StatusLabelChanged?.Invoke("Connecting to Keysight Laser...");
                    ITxnClrEnvironment txc;
                    // Fetches the LR environment with up to 5 attempts, and throws into the outer
                    // catch if none succeeds. The result is stored in every record until a later
                    // reading refreshes it.
                    txc = handleGetEnvironment(call, 5);

                    if (!lmkLaserConnect(kLaser, conf1.deadPath))
                    {
                        StatusLabelChanged?.Invoke("Could not connect to Keysight Laser! ");
                        GUIReset?.Invoke();
                        // The controller is disconnected here because it connected successfully
                        // before the laser failed.
                        arController.disconnect();
                        AriesConnectStatusChanged?.Invoke(false);
                        SingleCheckWaitOne?.Invoke();       // GET 3
                        MeasuringChanged(false);
                        SingleCheckReleaseMutex();          // RELEASE 3
                        MsgBox?.Invoke("Could not connect to Keysight Laser!");
                        return;
                    }
                    LMKConnectStatusChanged?.Invoke(true);

                    // Connected
                    StatusLabelChanged?.Invoke("All devices connected!");

                    // Convert macroMax to um
                    var macroMax = (float)conf1.maxDistance * 1000f;
                    // Both values are converted the same way as macroStep. For example,
                    // maxDistance 2 becomes 2000.
                    var macroOffset = (float)conf1.homeOffset * 1000f;

                    // Reset rail to starting position maximum macro-steps
                    StatusLabelChanged?.Invoke("Resetting Aries Rail...");
                    // Moves the rail to its starting position before any reading is taken. The
                    // same reset is repeated at the end of each iteration.
                    if (!arController.reset(macroMax, macroOffset))
                    {
                        StatusLabelChanged?.Invoke("Could not reset Aries Rail!");
                        GUIReset();
                        arController.disconnect();
                        kLaser.disconnect();
                        AriesConnectStatusChanged?.Invoke(false);
                        LMKConnectStatusChanged?.Invoke(false);
                        SingleCheckWaitOne?.Invoke();       // GET 4
                        MeasuringChanged(false);
                        SingleCheckReleaseMutex();          // RELEASE 4
                        MsgBox?.Invoke("Could not reset Aries Rail!");
                        return;
                    }

                    // Linearize
                    if (conf1.linearize)
                    {
                        StatusLabelChanged?.Invoke("Linearizing...");
                        // The event is raised and the thread continues straight away. Any waiting
                        // for linearization is up to the subscriber.
                        LinearizationFormShown?.Invoke();
                    }

                    // Create Log File
                    StatusLabelChanged?.Invoke("Creating output measurements log...");
                    try
                    {
                        // GetMeasurementLogName throws when the file already exists. That
                        // exception lands in the catch below and ends the run.
                        ActiveLogFile = GetMeasurementLogName(UI.Controller.Session.HostName, "AutoRangeMeasurements", GetTimeNow);
                        logFile = new StreamWriter(ActiveLogFile);
                        // AutoFlush writes each record to disk as soon as it is logged.
                        logFile.AutoFlush = true;
                    }
                    catch (Exception exp)
                    {
                        StatusLabelChanged?.Invoke(string.Format("Can't create logfile: {0} Exiting thread...", exp.Message));
                        GUIReset();
                        SingleCheckWaitOne?.Invoke();       // GET 5
                        MeasuringChanged(false);
                        SingleCheckReleaseMutex();          // RELEASE 5
                        arController.disconnect();
                        kLaser.disconnect();
                        AriesConnectStatusChanged?.Invoke(false);
                        LMKConnectStatusChanged?.Invoke(false);
                        MsgBox?.Invoke("Can't create output log file!");
                        return;
                    }
                    // Only this first log gets the header line. Logs opened at later iteration
                    // boundaries start directly with records.
                    logFile.WriteLine(RangeRecord.getHeader());

                    // We are ready to measure!
                    StatusLabelChanged?.Invoke("Beginning measurements...");

                    // Initialize iteration and micro-step counters
                    int iterationCount = 1;                                     // Iteration
                    // Counts the micro-steps taken since the last macro-step or reset. When it
                    // reaches microCount, the next move is a macro-step.
                    int microStepCount = 0;                                     // Micro-step counter
                    // Distance travelled in the current iteration, in the same unit as
                    // maxDistance. It is compared against maxDistance before every move.
                    double step = 0;                                            // Actual interferometer distance
                    // False for the first pass after a start or reset, so the reading at the home
                    // position is taken before any move.
                    bool move = false;                                          // Move boolean (to know if we just moved or not)
                    // Only while this is true does the first reading at a position refresh the
                    // environment and request the full laser read through dolmk.
                    bool firstMacroCycle = true;

                    // Initial delay for reliability
                    StatusLabelChanged?.Invoke("Dwelling for Keysight laser reset...");
                    // Lets the laser settle before its position is zeroed, so later distances are
                    // relative to the reset rail position.
                    Thread.Sleep(conf1.dwellMacro);

                    // Zero out the Keysight LMK absolute measure
                    kLaser.resetPos(0);

                    // Start measurements...
                    while (Measuring())
                    {

                        // Used only on a pass that takes readings without moving first. A move
                        // then replaces it with the dwell that matches the step type.
                        int dwell = (conf1.dwellMacro > conf1.dwellMicro) ? conf1.dwellMacro : conf1.dwellMicro;

                        // Moved, take measurement, and make sure that we dwell appropriately
                        if (move)
                        {
                            // Motor off?
                            if (conf1.motorOff)
                            {
                                // With motorOff set, the drive is enabled only for the move and
                                // disabled again before the dwell.
                                arController.driveEnable(true);
                            }

                            // Step size in um
                            float moveStep = 0.0f;

                            // Is macro(1) or micro(0) step?
                            if (microStepCount >= conf1.microCount)
                            {
                                // Macro step
                                StatusLabelChanged?.Invoke("Moving macro-step...");
                                // Resetting the counter here means focus runs again at the new
                                // position, because focus is done whenever the counter is zero.
                                microStepCount = 0;
                                firstMacroCycle = true;
                                // The negative sign moves the rail back toward home. For example,
                                // macroStep 1 becomes -1000 at velocity 25, while micro moves use
                                // velocity 10.
                                moveStep = (float)(-1 * conf1.macroStep) * 1000f;
                                arController.setMoveVelocity(25);
                                dwell = conf1.dwellMacro;
                            }
                            else
                            {
                                // Micro step
                                StatusLabelChanged?.Invoke("Moving micro-step...");
                                microStepCount++;
                                firstMacroCycle = false;
                                moveStep = (float)(-1 * conf1.microStep) / 1000f;
                                arController.setMoveVelocity(10);
                                dwell = conf1.dwellMicro;
                            }

                            // Make sure not to exceed allowed distance
                            float maxDist = (float)conf1.maxDistance * 1000f;
                            // Compares in the larger unit: step in mm times 1000, plus the size of
                            // the move. For example, with maxDistance 2, step 1.9995 and a 1 mm
                            // macro-step, nextDist is 2999.5, which is at least 2000, so the
                            // iteration ends.
                            float nextDist = ((float)step * 1000f) + Math.Abs(moveStep);
                            bool moved = false;
                            // Thanks to short-circuit evaluation, the rail moves only when the
                            // distance check passes. If the limit is reached, moved stays false,
                            // so the branch below also runs for the distance case.
                            if ((nextDist >= maxDist) || (!(moved = arController.move(moveStep))))
                            {
                                if (iterationCount >= conf1.maxIterations)
                                {
                                    // Clearing the flag and continuing makes the while condition
                                    // fail, so the loop ends and the final RangeCalOrVer runs.
                                    MeasureFinished = true;
                                    StatusLabelChanged?.Invoke("Measuring task complete!");
                                    SingleCheckWaitOne?.Invoke();       // GET 6
                                    MeasuringChanged(false);
                                    SingleCheckReleaseMutex();          // RELEASE 6
                                    continue;
                                }
                                else
                                {
                                    // Records whether the first reconnect loop already ran, so the
                                    // second loop is skipped. The controller is therefore
                                    // reconnected once at every iteration end, whether or not it
                                    // dropped.
                                    bool aries_must_reconnect = false;
                                    if (!moved)
                                    {
                                        // A failed connection test sends the code into the
                                        // reconnect loop. A passing test only picks the status
                                        // text, using the sensors to tell a hard limit apart from
                                        // the distance limit.
                                        if (!arController.testConnection())
                                        {
                                            StatusLabelChanged?.Invoke("Aries Controller disconnected, reconnecting...");
                                            // There is no attempt limit. The loop exits only when
                                            // connect succeeds and testConnection then passes. A
                                            // failed kill or connect starts the whole teardown
                                            // again.
                                            while (true)
                                            {
                                                if (arController != null)
                                                {
                                                    arController.disconnect();
                                                    arController = null;
                                                    AriesConnectStatusChanged?.Invoke(false);
                                                }
                                                // GC.Collect runs after the old controller is
                                                // dropped and before its server process is killed.
                                                GC.Collect();
                                                try
                                                {
                                                    foreach (Process p in Process.GetProcessesByName("comacrserver"))
                                                    {
                                                        p.Kill();
                                                        p.WaitForExit();
                                                    }
                                                }
                                                catch (Exception)
                                                {
                                                    continue;
                                                }
                                                if (conf1.resetRailOnStop) ResetRailPower();
                                                arController = new AriesController();
                                                Thread.Sleep(conf1.STOP_WAIT);
                                                bool con = arController.connect(conf1.ariesIP);
                                                if (con)
                                                {
                                                    AriesConnectStatusChanged?.Invoke(true);
                                                    if (arController.testConnection())
                                                    {
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    continue;
                                                }
                                            }
                                            aries_must_reconnect = true;
                                        }
                                        else
                                        {
                                            if (arController.sensorsOpen() != AriesController.Sensor.None)
                                            {
                                                StatusLabelChanged?.Invoke("Hard limit sensor hit! Reseting for next iteration...");
                                            }
                                            else
                                            {
                                                StatusLabelChanged?.Invoke("Maximum distance reached! Reseting for next iteration...");
                                            }
                                        }
                                    }

                                    // Also reached when the distance limit ended the iteration and
                                    // the controller was still connected. Here the same teardown
                                    // and reconnect is done once more.
                                    if (!aries_must_reconnect)
                                    {
                                        StatusLabelChanged?.Invoke("Aries Controller disconnected, reconnecting...");
                                        while (true)
                                        {
                                            if (arController != null)
                                            {
                                                arController.disconnect();
                                                arController = null;
                                                AriesConnectStatusChanged?.Invoke(false);
                                            }
                                            GC.Collect();
                                            try
                                            {
                                                foreach (Process p in Process.GetProcessesByName("comacrserver"))
                                                {
                                                    p.Kill();
                                                    p.WaitForExit();
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                continue;
                                            }
                                            if (conf1.resetRailOnStop) ResetRailPower();
                                            arController = new AriesController();
                                            Thread.Sleep(conf1.STOP_WAIT);
                                            bool con = arController.connect(conf1.ariesIP);
                                            if (con)
                                            {
                                                AriesConnectStatusChanged?.Invoke(true);
                                                if (arController.testConnection())
                                                {
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                continue;
                                            }
                                        }
                                    }

                                    // Reset Rail and continue
                                    if (!arController.reset(macroMax, macroOffset))
                                    {
                                        StatusLabelChanged?.Invoke("Could not reset Aries Rail!");
                                        SingleCheckWaitOne?.Invoke();       // GET 7
                                        MeasuringChanged(false);
                                        SingleCheckReleaseMutex();          // RELEASE 7
                                        MsgBox?.Invoke("Could not reset Aries Rail!");
                                        continue;
                                    }
                                    // Linearize
                                    if (conf1.linearize)
                                    {
                                        StatusLabelChanged?.Invoke("Linearizing...");
                                        LinearizationFormShown?.Invoke();
                                    }

                                    // Initial delay for reliability
                                    Thread.Sleep(conf1.dwellMacro);

                                    // Reset Keysight absolute
                                    kLaser.resetPos(0);

                                    // Reset variables
                                    move = false;
                                    // The counters start the next iteration at the home position.
                                    // iterationCount is incremented before the next log and the
                                    // GUI update.
                                    step = 0;
                                    microStepCount = 0;
                                    iterationCount++;

                                    // Close current log
                                    if (logFile != null)
                                    {
                                        // The finished iteration's log is closed before
                                        // calibration is raised with that log's stamp, so its
                                        // content is complete on disk.
                                        logFile.Close();
                                        logFile.Dispose();
                                    }

                                    // Cal/Ver log
                                    if (!RangeCalOrVer(kLaser, arController))
                                    {
                                        // Exception has been shown from within RangeCalOrVer.
                                        return;
                                    }
                                    try
                                    {
                                        // Uses the current time again, so two iterations ending
                                        // within the same second would hit the existing-file
                                        // exception.
                                        ActiveLogFile = GetMeasurementLogName(UI.Controller.Session.HostName, "AutoRangeMeasurements", GetTimeNow);
                                        logFile = new StreamWriter(ActiveLogFile);
                                        logFile.AutoFlush = true;
                                    }
                                    catch (Exception exp)
                                    {
                                        StatusLabelChanged?.Invoke(string.Format("Can't create logfile: {0} Exiting thread...", exp.Message));
                                        GUIReset();
                                        SingleCheckWaitOne?.Invoke();       // GET 8
                                        MeasuringChanged(false);
                                        SingleCheckReleaseMutex();          // RELEASE 8
                                        arController.disconnect();
                                        kLaser.disconnect();
                                        AriesConnectStatusChanged?.Invoke(false);
                                        LMKConnectStatusChanged?.Invoke(false);
                                        MsgBox?.Invoke("Can't create output log file!");
                                        return;
                                    }

                                    // Update GUI
                                    IterationCountChanged?.Invoke(step, iterationCount);

                                    // The next pass has move false, so it dwells, focuses and
                                    // measures at the reset position before the first step.
                                    continue;
                                }
                            }

                            // Add to interferometer distance (Absolute mm)
                            step += Math.Abs(moveStep / 1000f);

                            // Update GUI
                            IterationCountChanged?.Invoke(step, iterationCount);

                            // Set move = false;
                            move = false;
                        }

                        // Motor off?
                        if (conf1.motorOff)
                        {
                            arController.driveEnable(false);
                        }


                        // Dwell
                        StatusLabelChanged?.Invoke("Dwelling...");
                        // Waits for the rail to settle before focus and measurement. The wait is
                        // dwellMacro after a macro-step and dwellMicro after a micro-step.
                        Thread.Sleep(dwell);           // SLEEP

                        // Focus LR, if required
                        if (microStepCount == 0 || conf1.focusAll)
                        {
                            StatusLabelChanged?.Invoke("Focusing CLR...");
                            try
                            {
                                call.AutoFocus(null, _lrLock);
                            }
                            catch (MException ex)
                            {
                                // A focus failure restarts the outer pass. move is already false,
                                // so the code dwells and focuses again without moving the rail.
                                MError.Dismiss($"Ignoring exception, attempting to focus again...", ex);
                                continue;
                            }
                        }

                        // Measure with LR
                        StatusLabelChanged?.Invoke("Taking measurements...");
                        // Readings from the previous position are dropped so that validation sees
                        // only this position's set.
                        Measurements.Clear();

                        int measuresTaken;
                        // The counter advances only at the end of the body, for an accepted
                        // reading. Failures and low-quality readings retry with no limit.
                        for (measuresTaken = 0; measuresTaken < conf1.measurementCount;)
                        {
                            TxnClrMeasure txnClrMeasure;
                            // Take LR measurement
                            try
                            {
                                // The result must be the Comm6 TxnClrMeasure, because Quality,
                                // Frequency and Range1 are read from it below.
                                txnClrMeasure = call.MeasureSurfaceFullData(null, _lrLock) as TxnClrMeasure;
                                if (txnClrMeasure == null)
                                {
                                    MError.Throw($"Unable to cast synchronous call to MeasureSurfaceFullData() to TxClrMeasure from Comm6!");
                                }
                            }
                            catch (MException ex)
                            {
                                // A failed LR call is dismissed and retaken without counting. No
                                // interferometer reading is taken for it.
                                MError.Dismiss($"Ignoring exception, attempting to measure again...", ex);
                                StatusLabelChanged?.Invoke("Measurement failed! Retrying...");
                                continue;
                            }

                            // True only for the first reading at a position reached right after a
                            // reset or a macro-step. That reading also refreshes the environment
                            // record.
                            bool dolmk = firstMacroCycle && measuresTaken == 0;
                            double lr_quality = txnClrMeasure.Quality;
                            // MostRecentLinearity is read from the session rather than from this
                            // reading, and is scaled by 1000.
                            double lr_sigma = Controller.Session.MostRecentLinearity * 1000;
                            double lr_freq = txnClrMeasure.Frequency;
                            double lr_range = txnClrMeasure.Range1;
                            if (dolmk)
                            {
                                txc = handleGetEnvironment(call, 5);
                            }

                            // Take Keysight measurement
                            MeasureData lmk_data = null;
                            // dolmk is passed through to the laser, so only the first reading at
                            // such a position requests it. A null result ends the run.
                            lmk_data = kLaser.measure(dolmk);
                            if (lmk_data == null)
                            {
                                StatusLabelChanged?.Invoke("Keysight LMK measurement failed! Measuring stopped.");
                                SingleCheckWaitOne?.Invoke();       // GET 9
                                MeasuringChanged(false);
                                SingleCheckReleaseMutex();          // RELEASE 9
                                MsgBox?.Invoke("Keysight LMK measurement failed! Measuring stopped.");
                                // Leaves the reading loop with fewer than measurementCount
                                // readings, so validation is skipped and the cleared flag ends the
                                // main loop.
                                break;
                            }

                            RangeRecord r2 = null;
                            r2 = new RangeRecord(lr_range, lr_freq, lr_sigma, lr_quality, lmk_data, txc);

                            // Raised before the phase and quality checks, so rejected readings
                            // still reach the display even though they are not logged.
                            MeasurementStatusChanged?.Invoke(r2, iterationCount, step);

                            // Lost phase lock?
                            if (lmk_data.getStatus() == MeasureData.LaserStatus.LASER_STATUS_NOT_READY)
                            {
                                // Perform error check, waiting for continue
                                StatusLabelChanged?.Invoke("Path Error during measurements, pausing for review (Stop to clear)...");
                                // Holds the thread until the user stops, polling the measuring
                                // flag under the mutex once per second. Afterwards the break
                                // leaves the reading loop, and the cleared flag ends the run.
                                while (true)
                                {
                                    SingleCheckWaitOne?.Invoke();       // GET 10
                                    if (!Measuring())
                                    {
                                        SingleCheckReleaseMutex();      // RELEASE 10
                                        break;
                                    }
                                    SingleCheckReleaseMutex();          // RELEASE 10
                                    Thread.Sleep(1000);                 // Check every second for measurements started
                                }
                                // The flag is already cleared when this is reached, so the main
                                // loop ends. The partial set of readings is not validated.
                                break;
                            }
                            else if (lmk_data.getQualityPercent() < 80)
                            {
                                StatusLabelChanged?.Invoke("Measurement quality too low, retaking measurement...");
                                // Don't count as valid measurement, retake
                                continue;
                            }

                            // The laser distance is divided by 1000 and negated. For example, a
                            // distance of 2500 gives -2.5. The last accepted reading at a position
                            // is what validation uses.
                            CurrentInterferometerRange = -1.0 * (lmk_data.getDistance() / 1000.0);

                            // Save and count valid measurement
                            Measurements.Add(txnClrMeasure);
                            logFile.WriteLine(r2.toString());
                            measuresTaken++;
                        }

                        // Time to move
                        move = true;

                        // Validation
                        if (Mode == AutoMeasureMode.Calibration && measuresTaken >= conf1.measurementCount)
                        {

                            // The interferometer result is passed to VerifyCalibrationCalled as
                            // the measured position.
                            double measuredEncoderPos = CurrentInterferometerRange;

                            try
                            {
                                StatusLabelChanged?.Invoke("Validating measurements....");
                                string result;
                                // Invoked without a null check. A missing handler would throw, and
                                // that exception also lands in the catch below.
                                if (!VerifyCalibrationCalled(Measurements, measuredEncoderPos, out result))
                                {
                                    // A failed check is turned into an exception, so the same
                                    // OK/Cancel dialog handles it and any handler exception alike.
                                    throw new InvalidDataException(result);
                                }
                            }
                            catch (Exception ex)
                            {
                                string str = ex.Message + Environment.NewLine
                                             + Environment.NewLine + "Click OK to Continue, Cancel to Exit.";
                                // OK keeps measuring at the next position. Cancel, or no dialog
                                // subscriber at all, stops the run here.
                                if (MsgBoxWithOptions?.Invoke(str, Resources.Error, MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Hand) == DialogResult.OK)
                                {
                                    MError.Dismiss($"Ignoring validating measurements exception, continue measurements...", ex);
                                }
                                else
                                {
                                    // Returns straight out of measure. The finally block releases
                                    // the lock and signals completion, but the final RangeCalOrVer
                                    // is not run.
                                    StatusLabelChanged?.Invoke("Validate Measurements failed! Measuring stopped.");
                                    SingleCheckWaitOne?.Invoke();       // GET 12
                                    MeasuringChanged(false);
                                    SingleCheckReleaseMutex();          // RELEASE 12
                                    logFile.Close();
                                    kLaser.disconnect();
                                    kLaser = null;
                                    LMKConnectStatusChanged?.Invoke(false);
                                    return;
                                }
                            }
                            finally
                            {
                                // Runs on success, on OK and on the Cancel return, so the status
                                // always ends with this text.
                                StatusLabelChanged?.Invoke("Validating measurements completed.");
                            }
                        }
                    }

                    // Disconnect Keysight
                    logFile.Close();
                    // The final call. In Calibration mode it runs calibration once more and shows
                    // the results, and in Verification mode it verifies the last log. If it fails
                    // after a finished run, the method returns early. Otherwise the laser is
                    // disconnected below.
                    if (!RangeCalOrVer(kLaser, arController, true))
                    {
                        if (MeasureFinished)
                        {
                            // Exception has been shown from within RangeCalOrVer.
                            return;
                        }
                    }

                    // Setting the field to null keeps the outer catch from disconnecting the laser
                    // again if a later step throws.
                    kLaser.disconnect();
                    kLaser = null;
                    LMKConnectStatusChanged?.Invoke(false);

                    // Reset GUI
                    StatusLabelChanged?.Invoke("Resetting GUI..");
                    GUIReset?.Invoke();

                    // we are finished
                    StatusLabelChanged?.Invoke("Measuring task complete!");
                    // Only runs when the run reaches this normal end.
                    EnableCloseButton?.Invoke();
                }
            }
            catch (Exception ex)
            {
                // Catches anything the steps above throw, including handleGetEnvironment timeouts
                // and the exception thrown when the log file already exists. It clears the flag
                // with null-safe calls, closes the log and disconnects the laser if one is held.
                StatusLabelChanged?.Invoke(ex.Message);
                GUIReset?.Invoke();
                SingleCheckWaitOne?.Invoke();
                MeasuringChanged?.Invoke(false);
                SingleCheckReleaseMutex?.Invoke();
                MsgBox?.Invoke(ex.Message);
                logFile?.Close();
                if (kLaser != null)
                {
                    kLaser.disconnect();
                    LMKConnectStatusChanged?.Invoke(false);
                }
            }
            finally
            {
                // Runs on every exit, including the early returns. It releases the lock, clears
                // the field and then wakes the waiting form.
                if (_lrLock != null)
                {
                    _lrLock.Release();
                }
                _lrLock = null;
                SignalThreadComplete();
            }
        }

        /// <summary>
        /// Returns true on success. On failure it reports the error, disconnects both devices and
        /// returns false. finalTry marks the call made after the main loop.
        /// </summary>
        private bool RangeCalOrVer(KeysightLMK kLaser, AriesController arController, bool finalTry = false)
        {
            try
            {
                if (callLog.IsInfoEnabled)
                {
                    callLog.InfoFormat("AriesMeasurement::RangeCalOrVer", Array.Empty<object>());
                }
                if (Mode == AutoMeasureMode.Calibration)
                {
                    StatusLabelChanged?.Invoke("Range Calibration in progress....");
                    string result = string.Empty;
                    // The calibration handler runs on every call, keyed by the date part of the
                    // active log name. A false result ends the run as a failed calibration.
                    if (CalibrationCalled?.Invoke(ActiveDateTime, out result) == false)
                    {
                        throw new InvalidDataException("Range calibration did not complete.");
                    }

                    // Only the final call shows results. The calls between iterations reset the
                    // calibration state instead.
                    if (finalTry)
                    {
                        StatusLabelChanged?.Invoke("Range Calibration succeeded.");
                        CalibrationResultsDisplayed?.Invoke(out result);
                        MsgBoxWithOptions?.Invoke(result, Resources.RangeCalComplete, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        ResetRCalState?.Invoke();
                    }
                }
                else if (AutoMeasureMode.Verification == Mode)
                {
                    // Verification runs once, on the final call, against the last log. The calls
                    // between iterations do nothing in this mode and return true.
                    if (finalTry)
                    {
                        StatusLabelChanged?.Invoke("Range Verification in progress....");
                        if (ActiveLogFile == null) throw new InvalidDataException("The active log file is null.");
                        string result;
                        // Invoked without a null check. A false return is turned into an exception
                        // so the shared catch below reports it.
                        if (!VerificationCalled(ActiveLogFile, out result))
                        {
                            throw new InvalidDataException(result);
                        }
                        StatusLabelChanged?.Invoke("Range Verification succeeded.");
                    }
                }
            }
            catch (Exception exception)
            {
                string str = Mode == AutoMeasureMode.Calibration ? "Range calibration failed! Measuring stopped." : "Range verification failed! Measuring stopped.";
                StatusLabelChanged?.Invoke(str);

                // Between iterations the flag is cleared here, because measure returns without
                // clearing it itself. On the final call the flag is left as it is.
                if (!finalTry)
                {
                    GUIReset();
                    SingleCheckWaitOne?.Invoke();       // GET 11
                    MeasuringChanged(false);
                    SingleCheckReleaseMutex();          // RELEASE 11
                }

                // Both devices are disconnected on any failure, so the caller must not use them
                // after a false return.
                arController.disconnect();
                kLaser.disconnect();
                AriesConnectStatusChanged?.Invoke(false);
                LMKConnectStatusChanged?.Invoke(false);
                MsgBoxWithOptions?.Invoke(exception.Message, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }

        private void SignalThreadComplete()
        {
            // Sets the static wait handle of the form that matches the mode. Any other mode sets
            // nothing.
            switch (Mode)
            {
                case AutoMeasureMode.Calibration:
                    AriesRangeCalForm.AbortWait.Set();
                    break;
                case AutoMeasureMode.Verification:
                    AriesRangeVerificationForm.AbortWait.Set();
                    break;
                case AutoMeasureMode.Engineering:
                    AutomatedRangeForm.AbortWait.Set();
                    break;
            }
        }

        /// <summary>
        /// Creates a file to log the auto measurements 
        /// </summary>
        /// <param name="host">Host name of the LR</param>
        /// <param name="name">Log name prefix</param>
        /// <param name="date">Date stamp</param>
        public string GetMeasurementLogName(string host, string name, string date)
        {
            // Appends an underscore, the date stamp and ".txt" to the prefix. For example, prefix
            // "P" and stamp "S" give "P_S.txt". The underscore and dot are what ActiveDateTime
            // splits on.
            string fname = string.Format("{0}_{1}{2}", name, date,".txt");
            // The file goes into the measurements folder for the given host name.
            string fullPath = Path.Combine(LRLogFiles.MeasurementsLogFolder(host), fname);
            if (File.Exists(fullPath))
            {
                // Refuses to reuse an existing name. Both callers in measure catch this and end
                // the run.
                throw new UnauthorizedAccessException("File name already in use.");
            }
            return(fullPath);
        }

        private string GetTimeNow
        {
            get
            {
                DateTime dt = DateTime.Now;
                // Uses local time, zero-padded and joined by dashes in the form
                // YYYY-MM-DD-hh-mm-ss. It contains no underscore or dot, so ActiveDateTime gets it
                // back intact, and a new name is only produced each second.
                return string.Format("{0:D4}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}",
                             dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
            }
        }
        #endregion
    }
}
