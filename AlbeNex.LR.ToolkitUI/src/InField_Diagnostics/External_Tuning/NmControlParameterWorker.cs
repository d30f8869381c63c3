/*
 * Lets a tuning tool read, edit, apply, restore and commit motion-control parameters for the
 * azimuth, elevation and focus axes of an NM-type controller. Initialize reads the scan motion
 * config under the controller lock and builds a current and a committed parameter set per axis.
 * Apply, restore and commit export the current sets into the shared config object, write it back
 * and have the controller load it. Commit then also copies current into committed. Requests share
 * one wait event, transaction ID and result fields, so calls must not overlap.
 */
using System;
using System.Linq;
using System.Threading;

using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using System.IO;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    class NmControlParameterWorker : IControlParameterWorker
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public NmControlParameterWorker(IClrControllerInternal controller, string logFolder)
        {
            _controller = controller;
            _logFolder = logFolder;
            // The daily log path is fixed here. A worker kept past midnight keeps writing to the
            // earlier day's file.
            SetupLog();
        }

        private void SetupLog()
        {
            try
            {
                DateTime now = DateTime.Now;
                // One append-only log per day in the log folder. If the path cannot be built, for
                // example because the folder is null, it is left empty.
                _logFile = Path.Combine(_logFolder, string.Format("ExternalTuning_{0:D4}-{1:D2}-{2:D2}.log", now.Year, now.Month, now.Day));
            }
            catch
            {
                _logFile = string.Empty;
            }
        }

        /// <summary>
        /// Opens, appends one line and closes for every message. Any failure is handed to
        /// MError.Dismiss, so logging never throws to the caller.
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
                // The version check follows the config read, so the read has already run against a
                // controller that fails here.
                ErrorMessage = "ControlParameterInitSwError";
                return false;
            }

            // Refuses a non-NM controller even when the worker was created without the factory.
            if (VersionChecker.MotionControlType(_controller) != MotionControllerType.NM)
            {
                ErrorMessage = "ControlParameterInitWorkerError";
                return false;
            }

            // create param objects
            _currentAzParam = new NmParameters();
            _currentElParam = new NmParameters();
            _currentFsParam = new NmParameters();
            _committedAzParam = new NmParameters();
            _committedElParam = new NmParameters();
            _committedFsParam = new NmParameters();

            // copy current values from controller
            _initialized = true;
            // Each import and copy is AND-ed into _initialized. One failure leaves the worker
            // uninitialized while the remaining steps still run. Apply, restore, commit and
            // IsDirty all depend on this flag.
            _initialized &= _currentAzParam.ImportParameters(_cfgScanParms, AxisType.Azimuth);
            _initialized &= _currentElParam.ImportParameters(_cfgScanParms, AxisType.Elevation);
            _initialized &= _currentFsParam.ImportParameters(_cfgScanParms, AxisType.Focus);

            // copy to committed values
            _initialized &= _currentAzParam.CopyParameters(_committedAzParam);
            _initialized &= _currentElParam.CopyParameters(_committedElParam);
            _initialized &= _currentFsParam.CopyParameters(_committedFsParam);

            // Initial values are logged only on full success. Otherwise ErrorMessage carries the
            // import failure key.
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
            // Refuses to touch the controller until Initialize has succeeded.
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

            // Writes each axis's current values into the shared config object, passed by ref so an
            // export may replace it.
            _currentAzParam.ExportParameters(ref _cfgScanParms, AxisType.Azimuth);
            _currentElParam.ExportParameters(ref _cfgScanParms, AxisType.Elevation);
            _currentFsParam.ExportParameters(ref _cfgScanParms, AxisType.Focus);

            // ApplyParams sets ErrorMessage itself when the write, the load or the wait fails.
            if (!ApplyParams())
            {
                // error message set internally
                return false;
            }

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
            // Copies the committed sets back over the current sets, then sends them to the
            // controller the same way ApplyParameters does.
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

            // On failure, the current sets already hold the committed values while the controller
            // has not confirmed loading them.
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
            // Unlike the Mei worker, this exports the current values into the config before the
            // commit request. Committed copies are updated only after the controller confirms.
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

            _currentAzParam.ExportParameters(ref _cfgScanParms, AxisType.Azimuth);
            _currentElParam.ExportParameters(ref _cfgScanParms, AxisType.Elevation);
            _currentFsParam.ExportParameters(ref _cfgScanParms, AxisType.Focus);

            // CommitParams sets ErrorMessage itself on failure.
            if (!CommitParams())
            {
                // error message set internally
                return false;
            }

            // update committed param values
            _currentAzParam.CopyParameters(_committedAzParam);
            _currentElParam.CopyParameters(_committedElParam);
            _currentFsParam.CopyParameters(_committedFsParam);

            LogMessage("Committed parameters to motion controller config file");

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Returns True if the active value differs from the last commit.
        /// </summary>
        public bool IsDirty(AxisType axis)
        {
            // Returns false before Initialize, and for any axis outside the three handled.
            if (!_initialized)
            {
                return false;
            }

            switch (axis)
            {
            case AxisType.Azimuth:
                return !_currentAzParam.CompareParameters(_committedAzParam);

            case AxisType.Elevation:
                return !_currentElParam.CompareParameters(_committedElParam);

            case AxisType.Focus:
                return !_currentFsParam.CompareParameters(_committedFsParam);
            }

            return false;
        }

        /// <summary>
        /// Error message if operation failed.  Resent with each call.
        /// </summary>
        public string ErrorMessage
        {
            // Holds the key or exception text from the last operation. Successful operations clear
            // it.
            get { return _errorMessage; }
            private set { _errorMessage = value; }
        }

        /// <summary>
        /// Returns the live current set, so edits made through it feed the next apply or commit. It
        /// is null before Initialize.
        /// </summary>
        public IControlParameters AzParam
        {
            get { return _currentAzParam; }
        }

        public IControlParameters ElParam
        {
            get { return _currentElParam; }
        }

        public IControlParameters FsParam
        {
            get { return _currentFsParam; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the scan motion config directly under the lock. It does not first ask the
        /// controller to copy live parameters into its config.
        /// </summary>
        private bool GetScanParamsCfgObject()
        {
            using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
            {
                if (lck == null)
                {
                    // unable to obtain lock
                    ErrorMessage = string.Format("GetScanParamsCfgObjectFailedUnableToAcquireLock");
                    return false;
                }
                // Waits up to five seconds for the config and replaces the shared config object.
                _cfgScanParms = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.ScanMotionParams, TimeSpan.FromMilliseconds(5 * 1000), lck);
            }

            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes the shared config under a one-second lock, releases the lock, then asks the
        /// controller to load the config into its live parameters and waits up to five seconds.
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
                // The handler is attached before the request is sent and detached in finally, so
                // it listens only during this exchange.
                _controller.OnMotionParam += OnMotionParam;

                // A negative return is an error code, cast to ClrError for the message. Otherwise
                // it is the transaction ID that OnMotionParam matches.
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
        /// Uses the same write-then-load sequence as ApplyParams, down to the CfgToMotionParam
        /// request and its message keys. Only the lock-failure key differs.
        /// </summary>
        private bool CommitParams()
        {
            using (ILRLock lck = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1), null))
            {
                if (lck == null)
                {
                    // unable to obtain lock
                    ErrorMessage = string.Format("CommitParamsFailedUnableToAcquireLock");
                    return false;
                }
                ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).SetConfig(_cfgScanParms, TimeSpan.FromMilliseconds(5 * 1000), lck);
            }

            try
            {
                // Cleared first, so a stale signal from an earlier exchange cannot end this wait
                // early.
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
                // Any failure raised in this exchange ends here as the error text.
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

        #endregion

        #region Event Handlers

        /// <summary>
        /// Only the reply for the outstanding transaction is recorded. A missing Error object
        /// counts as NoError before the waiter is woken.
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

        #endregion

        #region Private Data

        // data state
        private IClrControllerInternal _controller;
        /// <summary>
        /// Shared by the read, the exports and the config writes in apply and commit.
        /// </summary>
        private ICfgGeneric _cfgScanParms = null;
        /// <summary>
        /// The single outstanding transaction ID shared by all exchanges.
        /// </summary>
        private int _activeID;
        private ClrError _error = ClrError.NoError;
        private bool _success;
        private bool _initialized;
        /// <summary>
        /// Auto-reset, so one successful wait consumes the signal.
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
        /// The committed sets hold the values from Initialize or the last successful commit. They
        /// are the baseline for IsDirty and the source for restore.
        /// </summary>
        private IControlParameters _committedAzParam = null;
        private IControlParameters _committedElParam = null;
        private IControlParameters _committedFsParam = null;

        #endregion
    }

}
