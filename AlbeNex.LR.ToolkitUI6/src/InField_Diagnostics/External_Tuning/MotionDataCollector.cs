/*
 * Runs a motion test on a connected controller and brings the resulting motion file back to the
 * host, where a shared MotionData instance analyzes it. Initialize must succeed first: it loads
 * the home angles from the inverse-calibration config and checks the motion control and firmware
 * versions before enabling collection. CollectMotionData then starts the controller transaction,
 * downloads the file over FTP and reports its local path, while ReadDataFile loads and analyzes a
 * file. Each public step reports its outcome through OnAvailable from its catch block, and the
 * remaining members read results from the same MotionData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AlbeNex.LR.FileTransfer;
using AlbeNex.LR.Common;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core6;
using System.Globalization;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    class MotionDataCollector
    {
        public delegate void Available(object sender, MotionDataCollectorArgs e);

        /// <summary>
        /// The event handlers write _error and _success, and the waiting thread reads them after
        /// _eventBlocker is signalled. They therefore describe only the most recent transaction
        /// whose ID matched _activeID.
        /// </summary>
        ClrError _error = ClrError.UNINIT;
        AutoResetEvent _eventBlocker = new AutoResetEvent(false);
        bool _success;
        int _activeID;
        IClrControllerInternal _controller;
        ISession _session;
        MotionData _data = new MotionData();
        bool _allowDataCollection;
        string _file = "motdat.txt";
        MotionResults _results;

        public event Available OnAvailable;

        public MotionResults Results
        {
            get { return _results; }
        }

        public string MotionFile
        {
            get { return _file ?? string.Empty; }
            set { _file = value; }
        }

        /// <summary>
        /// MotionResults wraps the same MotionData, so its strings follow the latest analysis. The
        /// OnMotionFile subscription made here stays in place, in addition to the one
        /// GetMotionDataFile adds and removes.
        /// </summary>
        public MotionDataCollector(IClrControllerInternal controller)
        {
            _controller = controller;
            _session = controller.Session;
            _results = new MotionResults(_data);
            _controller.OnMotionFile += new System.EventHandler<AlbeNex.LR.Controller.ClrEventArgsTxn<AlbeNex.LR.Comm.ITxnClrMotionFile>>(OnMotionFile);
        }

        public void Initialize()
        {
            try
            {
                // Waits up to five seconds for the INVERSE_CAL config. AzHome and ElHome are
                // copied into MotionData, where they shift the stored positions and the commanded
                // step.
                ICfgGeneric inverseCalConfig = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.INVERSE_CAL, TimeSpan.FromMilliseconds(5000),null);
                _data.AzHome = double.Parse(inverseCalConfig["Position", "AzHome"], CultureInfo.InvariantCulture);
                _data.ElHome = double.Parse(inverseCalConfig["Position", "ElHome"], CultureInfo.InvariantCulture);

                // Each scanner family has its own minimum motion control version, and any scanner
                // type not listed is rejected.
                switch (_session.FirmwareVersion.ScannerType)
                {
                    case ScannerType.UNKNOWN: //original versions of the firmware did not set the scanner version
                    case ScannerType.PX100:
                        if (_session.MotionControlVersion.CompareTo(new MotionControlVersion(0x03, 0x04, 2010, 6, 25)) < 0)
                            MError.Throw("InvalidMotionControlVersion");
                        break;

                    case ScannerType.SPX200:
                    case ScannerType.SPX500:
                    case ScannerType.APTX200:
                    case ScannerType.APTX300:
                        if (_session.MotionControlVersion.CompareTo(new MotionControlVersion(0x04, 0x03, 2010, 6, 25)) < 0)
                            MError.Throw("InvalidMotionControlVersion");
                        break;

                    default:
                        MError.Throw("InvalidMotionControlVersion");
                        break;
                }
                // Whatever the scanner type, the firmware must be at least version 6.0.0.
                if (_session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.UNKNOWN, 6, 0, 0, FirmwareReleaseType.F_Release)) < 0)
                    MError.Throw("InvalidFirmwareVersion");

                // Collection is enabled only after all of the checks above have passed.
                _allowDataCollection = true;
                if (OnAvailable != null)
                    OnAvailable(this, new MotionDataCollectorArgs(true));
            }
            catch (Exception ex)
            {
                // Failures are handed to listeners as a false result carrying the exception.
                MError.Dismiss(ex);
                if (OnAvailable != null)
                    OnAvailable(this, new MotionDataCollectorArgs(false, ex));
            }
        }

        private void CollectData(AxisType axis, double step, double speed, int timeMS)
        {
            try
            {
                int timeoutMS = 20000;
                // The event is reset before the request so a signal left from an earlier
                // transaction cannot release this wait.
                _eventBlocker.Reset();
                _controller.OnMotionData += new System.EventHandler<ClrEventArgsTxn<ITxnClrMotionData>>(OnMotionData);
                // A negative return is a ClrError code meaning the request did not start.
                // Otherwise the value is the transaction ID that OnMotionData matches against.
                _activeID = _controller.MotionDataCollection(axis, step, speed, timeMS);
                if(_activeID < 0)
                    MError.Throw("MotionDataCollectionFailed", new object[] { "ret", (ClrError)_activeID });
                // Waits up to 20 seconds for the matching transaction event, then checks the
                // success flag the handler stored.
                if (!_eventBlocker.WaitOne(timeoutMS, false))
                    MError.Throw("MotionDataCollectionTimeout");
                if (!_success)
                    MError.Throw("MotionDataCollectionTxnError", new object[] { "error", _error });
            }
            finally
            {
                // The handler is removed on every exit path, so later motion-data events are not
                // routed through this call.
                _controller.OnMotionData -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMotionData>>(OnMotionData);
            }
        }

        private string GetMotionDataFile()
        {
            try
            {
                int timeoutMS = 60000;
                string embeddedFile = "motdat.txt";
                _eventBlocker.Reset();
                _controller.OnMotionFile += new System.EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>>(OnMotionFile);
                // Asks the controller to write its motion record to motdat.txt, then waits up to
                // 60 seconds for the matching reply.
                _activeID = _controller.GetMotionDataFile(embeddedFile);
                if (_activeID < 0)
                    MError.Throw("GetEmbMotionFileFailed", new object[] { "ret", (ClrError)_activeID });
                if (!_eventBlocker.WaitOne(timeoutMS, false))
                    MError.Throw("GetEmbMotionFileTimeout");
                if (!_success)
                    MError.Throw("GetEmbMotionFileTxnError", new object[] { "error", _error });

                //now copy the file from the Embedded
                LRFileUtility file = new LRFileUtility();
                FtpHelper ftp = new FtpHelper();
                file.FtpUsername = "ftp";
                file.FtpPassword = "anonymous";
                file.LRAddress = _session.Host.IPAddr;
                ftp.Username = "ftp";
                ftp.Password = "anonymous";
                ftp.IPAddress = _session.Host.IPAddr.ToString();

                //check the file exists on the remote embedded
                List<IFtpFileInfo> embeddedDirectory = ftp.ListDirectory(file.GetEmbeddedDirectory() + "/bin/log", false);
                bool fileExists = false;
                foreach (IFtpFileInfo item in embeddedDirectory)
                {
                    if (item.Name == embeddedFile)
                    {
                        fileExists = true;
                        break;
                    }
                }
                if (!fileExists)
                {
                    MError.Throw("GetEmbMotionFileFailed", new object[] { "error", "FileNotFoundInDirectory" });
                    return string.Empty;
                }
                else
                {
                    string embeddedDir = file.GetEmbeddedDirectory() + "/bin/log/" + embeddedFile;
                    // The file is saved under the host's external-tuning log folder with the same
                    // name and then deleted from the controller. The returned path points to the
                    // local copy.
                    string hostDir = System.IO.Path.Combine(LRLogFiles.ExternalTuningLogFolder(_session.HostName), embeddedFile);
                    ftp.DownloadFile(embeddedDir, hostDir, true);
                    ftp.DeleteFile(embeddedDir);
                    return hostDir;
                }
            }
            finally
            {
                _controller.OnMotionFile -= new System.EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>>(OnMotionFile);
            }
        }

        public void CollectMotionData(AxisType axis, double step)
        {
            try
            {
                // Initialize must have succeeded before any collection.
                if (!_allowDataCollection)
                    MError.Throw("MotionDataCollectorUninitialized");

                // The home angle is subtracted from the step for AZ and EL; FS steps are sent
                // unchanged.
                if (axis == AxisType.AZ)
                    step -= _data.AzHome;

                if (axis == AxisType.EL)
                    step -= _data.ElHome;
 
                CollectData(axis, step, 0.0f, 0); //Let the controller choose the speed and the time
                string file = GetMotionDataFile();
                // Success carries the downloaded file path. This method does not load the data;
                // ReadDataFile does.
                if (OnAvailable != null)
                    OnAvailable(this, new MotionDataCollectorArgs(true, file));
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                if (OnAvailable != null)
                    OnAvailable(this, new MotionDataCollectorArgs(false, ex));
            }
        }

        public void ReadDataFile(string file)
        {
            try
            {
                // Loads and analyzes the file into the shared MotionData. Listeners get success
                // without a path, or the exception on failure.
                _data.ReadAnalyzeData(file);

                if (OnAvailable != null)
                    OnAvailable(this, new MotionDataCollectorArgs(true));
            }
            catch (Exception ex)
            {
                MError.Dismiss(ex);
                if (OnAvailable != null)
                    OnAvailable(this, new MotionDataCollectorArgs(false, ex));
            }
        }

        public bool IsValidData
        {
            get { return _data.IsValidData; }
        }

        public int SampleRate
        {
            get { return _data.SampleRate; }
        }

        public double CountsToDegrees
        {
            get { return _data.CountsToDegrees; }
        }

        public MotionData.MotionType TypeOfMotion
        {
            get { return _data.TypeOfMotion; }
        }

        public float[] GetActualPosition(MotionData.MotionArea type)
        {
            return _data.GetActualCounts(type);
        }

        public float[] GetCommandPosition(MotionData.MotionArea type)
        {
            return _data.GetCommandCounts(type);
        }

        public float[] GetErrorPosition(MotionData.MotionArea type)
        {
            return _data.GetErrorCounts(type);
        }

        public float[] GetTimeStamp(MotionData.MotionArea type)
        {
            return _data.GetTimeStamp(type);
        }

        public double StepSize
        {
            get { return _data.StepSize; }
        }

        /// <summary>
        /// Ignores events from other transactions. The outcome is stored before Set, so the waiting
        /// thread sees it once released, and a missing error object is recorded as UNINIT.
        /// </summary>
        private void OnMotionData(object sender, ClrEventArgsTxn<ITxnClrMotionData> e)
        {
            if (e.TransID == _activeID)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.UNINIT : e.Error.ErrorCode;
                _eventBlocker.Set();
            }
        }

        /// <summary>
        /// Same handling as OnMotionData, applied to the file-request transaction.
        /// </summary>
        private void OnMotionFile(object sender, ClrEventArgsTxn<ITxnClrMotionFile> e)
        {
            if (e.TransID == _activeID)
            {
                _success = e.Success;
                _error = (e.Error == null) ? ClrError.UNINIT : e.Error.ErrorCode;
                _eventBlocker.Set();
            }
        }
    }
}
