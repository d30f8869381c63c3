/*
 * Lets a tuning tool read, edit, apply, restore and commit motion-control parameters for the
 * azimuth, elevation and focus axes of an Mei-type controller. Initialize must run first. It asks
 * the controller to copy live parameters into its config, reads that config under a lock, and
 * builds a current and a committed parameter set per axis. Apply and restore export the current
 * sets into the shared config object, write it back and have the controller load it. Controller
 * requests are asynchronous and share one wait event, transaction ID and result fields, so calls
 * must not overlap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using System.IO;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    class MeiControlParameterWorker : IControlParameterWorkerMei
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public MeiControlParameterWorker(IClrControllerInternal controller, string logFolder)
        {
            // The log path is computed once here, so a worker kept alive past midnight keeps
            // appending to the earlier day's file.
            _controller = controller;
            _logFolder = logFolder;
            SetupLog();
        }

        private void SetupLog()
        {
            try
            {
                DateTime now = DateTime.Now;
                // Gives one log per day in the log folder, named ExternalTuning_ followed by a
                // four-digit year and two-digit month and day, joined by dashes.
                _logFile = Path.Combine(_logFolder, string.Format("ExternalTuning_{0:D4}-{1:D2}-{2:D2}.log", now.Year, now.Month, now.Day));
            }
            catch
            {
                // An empty path makes every later LogMessage call fail quietly instead of writing.
                _logFile = string.Empty;
            }
        }

        /// <summary>
        /// Opens the file in append mode for each message and closes it again. Any failure,
        /// including an empty path, goes to MError.Dismiss with the message text, so logging never
        /// throws to the caller.
        /// </summary>
        private void LogMessage(string message)
        {
            try
            {
                if (string.IsNullOrEmpty(_logFile))
                {
                    MError.Throw("InvalidLogFile");
                }
                using (StreamWriter sw = new StreamWriter(_logFile, true))
                {
                    sw.WriteLine(message);
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss(string.Format("Error attempting to log tuner message. Message was '{0}'.", message), ex);
            }
        }

        #endregion

        #region IControlParameterWorker Members

        /// <summary>
        /// Initializes the parameter worker.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        public bool Initialize()
        {
            // clear any previous error messages
            ErrorMessage = string.Empty;

            // get the current parameters
            GetScanParamsCfgObject();

            // must pass version checks
            if (!VersionChecker.CheckTuningVersions(_controller))
            {
                // The version check comes after the config fetch above. A controller that fails
                // here has still received the fetch request.
                ErrorMessage = "ControlParameterInitSwError";
                return false;
            }

            // Refuses a non-Mei controller even when the worker was built directly rather than
            // through the factory.
            if (VersionChecker.MotionControlType(_controller) != MotionControllerType.Mei)
            {
                ErrorMessage = "ControlParameterInitWorkerError";
                return false;
            }

            // create param objects
            _currentAzParam = new MeiParameters();
            _currentElParam = new MeiParameters();
            _currentFsParam = new MeiParameters();
            _committedAzParam = new MeiParameters();
            _committedElParam = new MeiParameters();
            _committedFsParam = new MeiParameters();

            // copy current values from controller
            _initialized = true;
            // Each import and copy is AND-ed into _initialized. A single failed step leaves the
            // worker uninitialized, while later steps still run. Apply, restore, commit, IsDirty
            // and the config-file download all check this flag before doing anything.
            _initialized &= _currentAzParam.ImportParameters(_cfgScanParms, AxisType.Azimuth);
            _initialized &= _currentElParam.ImportParameters(_cfgScanParms, AxisType.Elevation);
            _initialized &= _currentFsParam.ImportParameters(_cfgScanParms, AxisType.Focus);

            // copy to committed values
            _initialized &= _currentAzParam.CopyParameters(_committedAzParam);
            _initialized &= _currentElParam.CopyParameters(_committedElParam);
            _initialized &= _currentFsParam.CopyParameters(_committedFsParam);

            // Baseline values are logged only when every import and copy succeeded. Otherwise
            // ErrorMessage carries the import failure key.
            if (_initialized)
            {
                this.LogMessage("Initial Parameters");
                this.LogMessage(string.Format("Az: {0}", _currentAzParam.ToString()));
                this.LogMessage(string.Format("El: {0}", _currentElParam.ToString()));
                this.LogMessage(string.Format("Fs: {0}", _currentFsParam.ToString()));
            }
            else
            {
                ErrorMessage = "ImportParametersFailed";
            }

            return _initialized;
        }

        /// <summary>
        /// Applies active parameters to the controller.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        public bool ApplyParameters()
        {
            // Every operation that touches the controller bails out with a message key until
            // Initialize has succeeded.
            if (!_initialized)
            {
                ErrorMessage = "ControlParamUninitialized";
                return false;
            }

            // load values
            if (_cfgScanParms == null)
            {
                ErrorMessage = "InvalidScannerParameters";
                return false;
            }

            // Each axis writes its current values into the one shared config object. The object is
            // passed by ref, so an export may replace it.
            _currentAzParam.ExportParameters(ref _cfgScanParms, AxisType.Azimuth);
            _currentElParam.ExportParameters(ref _cfgScanParms, AxisType.Elevation);
            _currentFsParam.ExportParameters(ref _cfgScanParms, AxisType.Focus);

            // ApplyParams writes the config and waits for the controller's confirmation. It sets
            // ErrorMessage itself on failure.
            if (!ApplyParams())
            {
                // error message set internally
                return false;
            }

            // The log records the values that were just sent, so the file shows every apply in
            // sequence.
            LogMessage("Sent current parameters to motion controller");
            this.LogMessage(string.Format("Az: {0}", _currentAzParam.ToString()));
            this.LogMessage(string.Format("El: {0}", _currentElParam.ToString()));
            this.LogMessage(string.Format("Fs: {0}", _currentFsParam.ToString()));

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Restores the active parameters to the values of the last call to Commit.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        public bool RestoreCommittedParameters()
        {
            // Copies the committed sets back into the current sets, then sends them exactly as
            // ApplyParameters does. After success, current and committed hold the same values.
            if (!_initialized)
            {
                ErrorMessage = "ControlParamUninitialized";
                return false;
            }

            // restore current parameters
            _committedAzParam.CopyParameters(_currentAzParam);
            _committedElParam.CopyParameters(_currentElParam);
            _committedFsParam.CopyParameters(_currentFsParam);

            // load values
            _currentAzParam.ExportParameters(ref _cfgScanParms, AxisType.Azimuth);
            _currentElParam.ExportParameters(ref _cfgScanParms, AxisType.Elevation);
            _currentFsParam.ExportParameters(ref _cfgScanParms, AxisType.Focus);
            if (_cfgScanParms == null)
            {
                ErrorMessage = "InvalidScannerParameters";
                return false;
            }

            // If this fails, the current sets already hold the committed values while the
            // controller has not confirmed loading them.
            if (!ApplyParams())
            {
                // error message set internally
                return false;
            }

            LogMessage("Restored parameters and sent to motion controller");
            this.LogMessage(string.Format("Az: {0}", _currentAzParam.ToString()));
            this.LogMessage(string.Format("El: {0}", _currentElParam.ToString()));
            this.LogMessage(string.Format("Fs: {0}", _currentFsParam.ToString()));

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Forces the controller to store the active parameters to the config.
        /// </summary>
        /// <returns>True if successful, False otherwise.</returns>
        public bool CommitParameters()
        {
            // No export happens before the commit request. The controller is asked to persist its
            // motion parameters, and the current sets are copied into the committed sets only
            // after it confirms.
            if (!_initialized)
            {
                ErrorMessage = "ControlParamUninitialized";
                return false;
            }

            if (!CommitParams())
            {
                // error message set internally
                return false;
            }

            // update committed param values
            _currentAzParam.CopyParameters(_committedAzParam);
            _currentElParam.CopyParameters(_committedElParam);
            _currentFsParam.CopyParameters(_committedFsParam);

            // The commit log entry does not list values. The preceding apply entries show what was
            // sent.
            LogMessage("Committed parameters to motion controller config file");

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Returns True if the active value differs from the last commit.
        /// </summary>
        public bool IsDirty(AxisType axis)
        {
            // Reports clean when the worker is not initialized, and for any axis other than
            // azimuth, elevation or focus.
            if (!_initialized)
            {
                return false;
            }

            switch (axis)
            {
            case AxisType.Azimuth:
                // For example, after an apply without a commit, azimuth differs from its committed
                // copy and this returns true.
                return !_currentAzParam.CompareParameters(_committedAzParam);

            case AxisType.Elevation:
                return !_currentElParam.CompareParameters(_committedElParam);

            case AxisType.Focus:
                return !_currentFsParam.CompareParameters(_committedFsParam);
            }

            return false;
        }

        /// <summary>
        /// Downloads the motion controller config file to the log folder.
        /// </summary>
        /// <returns>The local file path if successful, an empty string otherwise.</returns>
        public string GetMeiCfgFile()
        {
            // Unlike the other operations, using this before Initialize throws instead of
            // returning a failure value. Transfer failures below return an empty string.
            if (!_initialized)
            {
                MError.Throw("ControlParamUninitialized");
            }

            return GetMotionCfgFile();
        }

        /// <summary>
        /// Error message if operation failed.  Resent with each call.
        /// </summary>
        public string ErrorMessage
        {
            // Holds a message key or the exception text from the last operation. Each successful
            // operation clears it.
            get { return _errorMessage; }
            private set { _errorMessage = value; }
        }

        /// <summary>
        /// Exposes the live current set, not a copy. Edits made through it change what
        /// ApplyParameters sends and what IsDirty compares. It is null before Initialize.
        /// </summary>
        public IControlParameters AzParam
        {
            get { return _currentAzParam; }
        }

        public IControlParameters ElParam
        {
            get { return _currentElParam; }
        }

        /// <summary>
        /// Same as AzParam for the focus axis.
        /// </summary>
        public IControlParameters FsParam
        {
            get { return _currentFsParam; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Works in two stages. First it asks the controller to copy its live motion parameters
        /// into its config and waits for the matching reply. Then it reads that config under the
        /// controller lock. It returns false with ErrorMessage set if either stage fails.
        /// </summary>
        private bool GetScanParamsCfgObject()
        {
            try
            {
                // The event is reset before the request goes out, so a signal left over from an
                // earlier exchange cannot satisfy this wait.
                _eventContinue.Reset();
                _controller.OnMotionParam += OnMotionParam;

                // A negative return is an error code and is cast to ClrError for the message.
                // Otherwise it is the transaction ID that OnMotionParam matches against.
                _activeID = _controller.MotionParamToCfg();
                if (_activeID < 0)
                {
                    MError.Throw("ParamToCfgFailed", "ret", (ClrError)_activeID);
                }

                // Gives the controller five seconds to report completion of this transaction.
                if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(5), false))
                {
                    MError.Throw("ParamToCfgTimeout");
                }

                // _success and _error were filled in by OnMotionParam for this transaction ID
                // before it signalled.
                if (!_success)
                {
                    MError.Throw("ParamToCfgTxnError", "error", _error);
                }
            }
            catch (MException mex)
            {
                // Every failure raised above ends here, leaving the message text in ErrorMessage.
                ErrorMessage = string.Format(mex.Message);
                return false;
            }
            finally
            {
                // Detaching in finally keeps the handler subscribed only for the duration of this
                // exchange, whether it succeeds, times out or fails.
                _controller.OnMotionParam -= OnMotionParam;
            }

            // The lock is waited for for up to one second. A null result means it was not
            // obtained. The using block releases it once the read finishes.
            using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
            {
                if (lck == null)
                {
                    // unable to obtain lock
                    ErrorMessage = string.Format("GetScanParamsCfgObjectFailedUnableToAcquireLock");
                    return false;
                }
                // Reads the scan motion parameter config with a five-second timeout and replaces
                // the shared config object.
                _cfgScanParms = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.ScanMotionParams, TimeSpan.FromMilliseconds(5 * 1000), lck);
            }

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes the shared config object to the controller under the lock. It then asks the
        /// controller to load that config into its live motion parameters and waits up to five
        /// seconds for confirmation.
        /// </summary>
        private bool ApplyParams()
        {
            using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
            {
                if (lck == null)
                {
                    // unable to obtain lock
                    ErrorMessage = string.Format("SetControlParamsFailedUnableToAcquireLock");
                    return false;
                }
                ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetConfig(_cfgScanParms, TimeSpan.FromMilliseconds(5 * 1000), lck);
            }

            try
            {
                // wait for the response before continuing
                _eventContinue.Reset();
                _controller.OnMotionParam += OnMotionParam;

                _activeID = _controller.CfgToMotionParam();
                if (_activeID < 0)
                {
                    MError.Throw("CfgToParamFailed", "ret", (ClrError)_activeID);
                }

                if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(5), false))
                {
                    MError.Throw("CfgToParamTimeout");
                }

                if (!_success)
                {
                    MError.Throw("CfgToParamTxnError", "error", _error);
                }
            }
            catch (MException mex)
            {
                ErrorMessage = string.Format(mex.Message);
                return false;
            }
            finally
            {
                _controller.OnMotionParam -= OnMotionParam;
            }

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Sends a commit request and waits for its transaction to complete. No config is written
        /// here.
        /// </summary>
        private bool CommitParams()
        {
            try
            {
                _eventContinue.Reset();
                _controller.OnMotionParam += OnMotionParam;

                _activeID = _controller.CommitToMotionParam();
                if (_activeID < 0)
                {
                    MError.Throw("CommitParamFailed", "ret", (ClrError)_activeID);
                }

                if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(5), false))
                {
                    MError.Throw("CommitParamTimeout");
                }

                if (!_success)
                {
                    MError.Throw("CommitParamTxnError", "error", _error);
                }
            }
            catch (MException mex)
            {
                ErrorMessage = string.Format(mex.Message);
                return false;
            }
            finally
            {
                _controller.OnMotionParam -= OnMotionParam;
            }

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Asks the controller to produce its motion config file and waits up to ten seconds. It
        /// then checks over FTP that the file exists, downloads it into the log folder under a name
        /// not yet used, and deletes the remote copy. It returns the local path, or an empty string
        /// on failure.
        /// </summary>
        private string GetMotionCfgFile()
        {
            try
            {
                string sourceConfigName = "mvconfig.ini";

                // wait for the response before continuing
                _eventContinue.Reset();
                _controller.OnMotionFile += OnMotionFile;

                _activeID = _controller.GetMotionDataFile(sourceConfigName);
                if (_activeID < 0)
                {
                    MError.Throw("GetMotionCfgFileFailed", "ret", (ClrError)_activeID);
                }

                if (!_eventContinue.WaitOne(TimeSpan.FromSeconds(10), false))
                {
                    MError.Throw("GetMotionCfgFileTimeout");
                }

                if (!_success)
                {
                    MError.Throw("GetMotionCfgFileTxnError", "error", _error);
                }

                // get the file
                AlbeNex.LR.FileTransfer.LRFileUtility lrUtil = new FileTransfer.LRFileUtility();
                AlbeNex.LR.FileTransfer.FtpHelper ftpHelper = new FileTransfer.FtpHelper();
                lrUtil.FtpUsername = "ftp";
                lrUtil.FtpPassword = "anonymous";
                // Both FTP helpers target the controller's host address.
                lrUtil.LRAddress = _controller.Session.Host.IPAddr;
                ftpHelper.Username = "ftp";
                ftpHelper.Password = "anonymous";
                ftpHelper.IPAddress = _controller.Session.Host.IPAddr.ToString();

                // verify the file exists before downloading
                List<FileTransfer.IFtpFileInfo> fileList = ftpHelper.ListDirectory(string.Format("{0}{1}", lrUtil.GetEmbeddedDirectory(), @"/bin/log"), false);
                bool bFileFound = false;
                foreach (FileTransfer.IFtpFileInfo ftpInfo in fileList)
                {
                    if (ftpInfo.Name == sourceConfigName)
                    {
                        bFileFound = true;
                        break;
                    }
                }
                if (!bFileFound)
                {
                    MError.Throw("GetMotionCfgFileFailed", "error", "FileNotFoundInDirectory");
                }

                // determine the destination name
                DateTime now = DateTime.Now;
                string nowDateStr = string.Format("{0:D4}-{1:D2}-{2:D2}", now.Year, now.Month, now.Day);
                int trynum = 0;
                string targetConfigFileName = string.Empty;
                IClrHost host = _controller.Session.Host;
                // Uses the host name, falls back to the IP address when the name is null, and uses
                // an empty part when there is no host.
                string parentName = (host != null) ? (host.HostName ?? host.IPAddr.ToString()) : string.Empty;
                // Builds a suffix from the try count: the letter is count mod 26 and it repeats
                // count/26 + 1 times. For example, 0 gives a, 25 gives z, 26 gives aa, 27 gives bb
                // and 52 gives aaa. If all 1000 candidates exist, the last one built is used.
                while (trynum < 1000)
                {
                    int numLetters = trynum / 26;
                    int letterIndex = trynum % 26;
                    string stringLetter = string.Format("{0}", (char)('a' + letterIndex));
                    while (numLetters-- > 0)
                    {
                        stringLetter += stringLetter.Substring(0, 1);
                    }

                    // The resulting name is mvconfig_, then the date and letters, then an
                    // underscore and the host part, ending in .ini.
                    targetConfigFileName = string.Format("{0}_{1}{2}_{3}{4}", "mvconfig", nowDateStr, stringLetter, parentName, ".ini");
                    string fullName = Path.Combine(_logFolder, targetConfigFileName);
                    if (!File.Exists(fullName))
                    {
                        // unique file name found
                        break;
                    }
                    trynum++;
                }

                string srcFile = string.Format("{0}{1}{2}", lrUtil.GetEmbeddedDirectory(), @"/bin/log/", sourceConfigName);
                string dstFile = Path.Combine(_logFolder, targetConfigFileName);
                // The remote file is deleted only after the download returns. Exceptions other
                // than MException are not caught here and reach the caller after the handler is
                // detached.
                ftpHelper.DownloadFile(srcFile, dstFile, true);

                // delete the remote copy
                ftpHelper.DeleteFile(srcFile);

                ErrorMessage = string.Empty;
                return dstFile;
            }
            catch (MException mex)
            {
                ErrorMessage = string.Format(mex.Message);
                // Every failure raised through MError ends here and returns an empty path.
                return string.Empty;
            }
            finally
            {
                _controller.OnMotionFile -= OnMotionFile;
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Ignores replies for other transactions. A reply with no Error object counts as NoError.
        /// The handler then wakes the waiting exchange.
        /// </summary>
        private void OnMotionParam(object sender, ClrEventArgs e)
        {
            if (e.TransID == _activeID)
            {
                _success = e.Success;
                _error = ((null == e.Error) ? ClrError.NoError : e.Error.ErrorCode);
                    
                _eventContinue.Set(); //ignite!
            }
        }

        /// <summary>
        /// Same matching as OnMotionParam, for the file-production reply.
        /// </summary>
        private void OnMotionFile(object sender, ClrEventArgsTxn<ITxnClrMotionFile> e)
        {
            if (e.TransID == _activeID)
            {
                _success = e.Success;
                _error = ((null == e.Error) ? ClrError.NoError : e.Error.ErrorCode);

                _eventContinue.Set(); //ignite!
            }
        }

        #endregion

        #region Private Data

        // data state
        private IClrControllerInternal _controller;
        /// <summary>
        /// The one config object that the fetch fills, the exports update and the write and load
        /// steps send back.
        /// </summary>
        private ICfgGeneric _cfgScanParms = null;
        /// <summary>
        /// Holds the transaction ID of the single outstanding request. Both handlers compare
        /// against it, so only one exchange can run at a time.
        /// </summary>
        private int _activeID;
        private ClrError _error = ClrError.NoError;
        private bool _success;
        private bool _initialized;
        /// <summary>
        /// Auto-reset means one successful wait consumes the signal. Each exchange still resets it
        /// first.
        /// </summary>
        private AutoResetEvent _eventContinue = new AutoResetEvent(false);
        private string _logFile = string.Empty;
        private string _logFolder = string.Empty;
        private string _errorMessage = string.Empty;

        // data
        private IControlParameters _currentAzParam = null;
        private IControlParameters _currentElParam = null;
        private IControlParameters _currentFsParam = null;
        /// <summary>
        /// The committed sets hold the values from Initialize or from the last successful commit.
        /// They are the baseline for IsDirty and the source for RestoreCommittedParameters.
        /// </summary>
        private IControlParameters _committedAzParam = null;
        private IControlParameters _committedElParam = null;
        private IControlParameters _committedFsParam = null;

        #endregion
    }

}
