/*
 * Lets a tuning screen read, edit, send, roll back and persist the motion control parameters of
 * three axes (azimuth, elevation, FasTrack) on a connected controller. Each axis has two parameter
 * sets: a current set that callers edit, and a committed set holding what was last loaded or
 * committed. Initialize must succeed first; until then the other operations report
 * ControlParamUninitialized. Each public operation reports its outcome through OnAvailable instead
 * of throwing. Each controller transaction is made synchronous in the same way: subscribe a
 * handler, start the transaction, then block on a shared AutoResetEvent until the reply with the
 * matching transaction ID arrives.
 */
namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Threading;
  using AlbeNex.LR.Comm;
  using AlbeNex.LR.Common;
  using AlbeNex.LR.Controller;
  using AlbeNex.LR.Core;
  using AlbeNex.LR.FileTransfer;
  using AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning;

  internal class ControlParameterAccess
  {

    #region Delegates

    /// <summary>
    /// Subscribers read e.Success, then e.Ex on failure or e.File after GetCfgFile.
    /// </summary>
    public delegate void Available(object sender, ControlParameterAccesssArgs e);

    #endregion


    #region Events

    /// <summary>
    /// Raised at the end of every public operation except IsCommittedCurrent: with true when all
    /// steps succeed, or with false and the dismissed exception when any step throws.
    /// </summary>
    public event Available OnAvailable;

    #endregion


    #region Nested Types

    #endregion


    #region Internal Properties

    /// <summary>
    /// Returns the live azimuth working set that edits are made on; it is null until Initialize has
    /// created it.
    /// </summary>
    public MotionControlParameters CurrentAzPID
    {
      get { return _currentAzPID; }
      set
      {
      }
    }

    public MotionControlParameters CurrentElPID
    {
      get { return _currentElPID; }
      set
      {
      }
    }

    public MotionControlParameters CurrentFsPID
    {
      get { return _currentFsPID; }
      set
      {
      }
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// The order of steps matters: the version checks run first, then ControlParamToCfg has the
    /// controller write its motion parameters into the scanner config, and only then does GetConfig
    /// read that config, so the imported values reflect the controller's live state.
    /// </summary>
    public void Initialize()
    {
      try
      {
        // Check software/hardware/firmware compatibility
        ScannerType scannerType = this._session.FirmwareVersion.ScannerType;
        // Scanner types are compared as ordered enum ranges, so these checks depend on the order
        // of the enum members. The Gen3 and Gen2 standard families need a lower minimum motion
        // control version than Gen3e and the Gen2 tracker-to-e families, and any other type is
        // rejected.
        if ((scannerType >= ScannerType.Gen3Laser && scannerType <= ScannerType.Gen3Cmm) || (scannerType >= ScannerType.Gen2StandardLaser && scannerType <= ScannerType.Gen2SirCmm))
        {
          if (this._session.MotionControlVersion.CompareTo(new MotionControlVersion(3, 4, 2010, 6, 25)) < 0)
          {
            MError.Throw("InvalidMotionControlVersion");
          }
        }
        else if (scannerType == ScannerType.Gen3eLaser || (scannerType >= ScannerType.Gen2LaserTracker && scannerType <= ScannerType.Gen2eCmm))
        {
          if (this._session.MotionControlVersion.CompareTo(new MotionControlVersion(4, 3, 2010, 6, 25)) < 0)
          {
            MError.Throw("InvalidMotionControlVersion");
          }
        }
        else
        {
          MError.Throw("InvalidMotionControlVersion");
        }

        // Firmware is compared against a version built from major number 6 with
        // FirmwareReleaseType.LowerLimit.
        if (this._session.FirmwareVersion.CompareTo(new FirmwareVersion(ScannerType.Unknown, 6, 0, 0, FirmwareReleaseType.LowerLimit)) < 0)
        {
          MError.Throw("InvalidFirmwareVersion");
        }

        ControlParamToCfg();

        _cfgScanParms = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.Scanner);

        MotionControllerType type = GetMotionControllerType();

        // New per-axis objects are created here, and ReceiveCurrentParameters fills them right
        // after.
        _currentAzPID = new MEIParameters();
        _currentElPID = new MEIParameters();
        _currentFsPID = new MEIParameters();

        _committedAzPID = new MEIParameters();
        _committedElPID = new MEIParameters();
        _committedFsPID = new MEIParameters();

        ReceiveCurrentParameters();

        SetupLog();
        LogMessage("Initial Parameters");
        LogMessage(String.Format("Az: {0}", _currentAzPID.ToString()));
        LogMessage(String.Format("El: {0}", _currentElPID.ToString()));
        LogMessage(String.Format("Fs: {0}", _currentFsPID.ToString()));

        // Set only once every earlier step has succeeded, so a failed Initialize leaves the
        // instance locked out.
        this._allowParameterAccess = true;

        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(true));
      }
      catch (Exception ex)
      {
        MError.Dismiss(ex);
        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(false, ex));
      }
    }

    /// <summary>
    /// Writes the edited current sets into the cached config, pushes it with SetConfig, then has
    /// the controller apply that config through CfgToControlParam. The committed sets are left
    /// untouched, so IsCommittedCurrent keeps reporting differences until a commit or restore.
    /// </summary>
    public void SendCurrentParameters()
    {
      try
      {
        if (!_allowParameterAccess)
        {
          MError.Throw("ControlParamUninitialized");
        }

        // ExportParameters receives the config by ref and may replace it, which is why it is
        // checked for null afterwards.
        _currentAzPID.ExportParameters(ref _cfgScanParms, AxisType.Azimuth);
        _currentElPID.ExportParameters(ref _cfgScanParms, AxisType.Elevation);
        _currentFsPID.ExportParameters(ref _cfgScanParms, AxisType.FasTrack);

        if (_cfgScanParms == null)
        {
          MError.Throw("InvalidScannerParameters");
        }

        ((ISynchronousCallWrapperInternal)this._controller.SynchronousCallWrapper).SetConfig(_cfgScanParms);

        CfgToControlParam();

        LogMessage("Sent current parameters to motion controller");
        LogMessage(String.Format("Az: {0}", _currentAzPID.ToString()));
        LogMessage(String.Format("El: {0}", _currentElPID.ToString()));
        LogMessage(String.Format("Fs: {0}", _currentFsPID.ToString()));

        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(true));
      }
      catch (Exception ex)
      {
        MError.Dismiss(ex);
        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(false, ex));
      }
    }

    /// <summary>
    /// TransferParameters copies from the receiver into its argument, so these three lines
    /// overwrite the current sets with the committed ones; the result is then sent exactly as
    /// SendCurrentParameters does.
    /// </summary>
    public void RestoreCommittedParameters()
    {
      try
      {
        if (!_allowParameterAccess)
        {
          MError.Throw("ControlParamUninitialized");
        }

        _committedAzPID.TransferParameters(_currentAzPID);
        _committedElPID.TransferParameters(_currentElPID);
        _committedFsPID.TransferParameters(_currentFsPID);

        _currentAzPID.ExportParameters(ref _cfgScanParms, AxisType.Azimuth);
        _currentElPID.ExportParameters(ref _cfgScanParms, AxisType.Elevation);
        _currentFsPID.ExportParameters(ref _cfgScanParms, AxisType.FasTrack);

        if (_cfgScanParms == null)
        {
          MError.Throw("InvalidScannerParameters");
        }

        ((ISynchronousCallWrapperInternal)this._controller.SynchronousCallWrapper).SetConfig(_cfgScanParms);

        CfgToControlParam();

        LogMessage("Restored parameters and sent to motion controller");
        LogMessage(String.Format("Az: {0}", _currentAzPID.ToString()));
        LogMessage(String.Format("El: {0}", _currentElPID.ToString()));
        LogMessage(String.Format("Fs: {0}", _currentFsPID.ToString()));

        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(true));
      }
      catch (Exception ex)
      {
        MError.Dismiss(ex);
        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(false, ex));
      }
    }

    /// <summary>
    /// Asks the controller to persist its motion parameters and then copies the current sets into
    /// the committed ones. Current values are not sent here, so edits must reach the controller
    /// through SendCurrentParameters beforehand.
    /// </summary>
    public void CommitCurrentParameters()
    {
      try
      {
        if (!_allowParameterAccess)
        {
          MError.Throw("ControlParamUninitialized");
        }

        CommitParam();

        _currentAzPID.TransferParameters(_committedAzPID);
        _currentElPID.TransferParameters(_committedElPID);
        _currentFsPID.TransferParameters(_committedFsPID);

        LogMessage("Committed parameters to motion controller config file");

        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(true));
      }
      catch (Exception ex)
      {
        MError.Dismiss(ex);
        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(false, ex));
      }
    }

    /// <summary>
    /// Returns true before initialization, so nothing appears pending. Otherwise it compares the
    /// current and committed sets of the given axis, and any other axis value gives false.
    /// </summary>
    public bool IsCommittedCurrent(AxisType axis)
    {
      if (!_allowParameterAccess)
      {
        return true;
      }

      switch (axis)
      {
        case AxisType.Azimuth:
          return _currentAzPID.CompareParameters(_committedAzPID);
        case AxisType.Elevation:
          return _currentElPID.CompareParameters(_committedElPID);
        case AxisType.FasTrack:
          return _currentFsPID.CompareParameters(_committedFsPID);
        default:
          return false;
      }
    }

    /// <summary>
    /// On success, passes the local path of the downloaded motion config file to subscribers in
    /// e.File.
    /// </summary>
    public void GetCfgFile()
    {
      try
      {
        if (!_allowParameterAccess)
        {
          MError.Throw("ControlParamUninitialized");
        }

        string file = GetMotionCfgFile();

        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(true, file));
      }
      catch (Exception ex)
      {
        MError.Dismiss(ex);
        OnAvailable?.Invoke(this, new ControlParameterAccesssArgs(false, ex));
      }
    }

    #endregion


    #region Public Constructors

    public ControlParameterAccess(IClrControllerInternal controller)
    {
      _controller = controller;
      _session = controller.Session;
    }

    #endregion


    #region Private Methods

    /// <summary>
    /// The file name uses the zero-padded year, month and day, so every session on one day appends
    /// to the same file in the host's folder. The name is computed once, in Initialize.
    /// </summary>
    private void SetupLog()
    {
      DateTime currentTime = DateTime.Now;

      this._logFile = Path.Combine(AlbeNex.LR.Core6.LRLogFiles.ExternalTuningLogFolder(_session.HostName),
          String.Format("ExternalTuning_{0:D4}-{1:D2}-{2:D2}.log", currentTime.Year,
            currentTime.Month, currentTime.Day));
    }

    /// <summary>
    /// Opens the file in append mode for each message and swallows every exception, so a logging
    /// failure never fails the calling operation.
    /// </summary>
    private void LogMessage(string message)
    {

      try
      {
        using (StreamWriter w = new StreamWriter(this._logFile, true))
        {
          w.WriteLine(message);
        }
      }
      catch
      {

      }
    }

    /// <summary>
    /// Starts a controller transaction that copies the motion parameters into the config. A
    /// negative return is an error code rather than a transaction ID. The method then waits up to
    /// 5000 ms for OnMotionParam and checks the result the handler stored.
    /// </summary>
    private void ControlParamToCfg()
    {
      try
      {
        int _tout = 5000;
        // The reset happens before subscribing and starting, so a signal left over from an earlier
        // transaction cannot satisfy this wait.
        _eventBlocker.Reset();
        _controller.OnMotionParam += OnMotionParam;

        _activeID = _controller.MotionParamToCfg();

        if (_activeID < 0)
        {
          MError.Throw("ParamToCfgFailed", "ret", (ClrError)_activeID);
        }

        if (!_eventBlocker.WaitOne(_tout, false))
        {
          MError.Throw("ParamToCfgTimeout");
        }

        if (!_success)
        {
          MError.Throw("ParamToCfgTxnError", "error", _error);
        }
      }
      finally
      {
        // Unsubscribing in finally keeps handlers from piling up across calls, even on timeout or
        // error.
        _controller.OnMotionParam -= OnMotionParam;
      }
    }

    /// <summary>
    /// Uses the same wait pattern as ControlParamToCfg, but in the reverse direction: the
    /// controller loads its motion parameters from the config.
    /// </summary>
    private void CfgToControlParam()
    {
      try
      {
        int _tout = 5000;
        _eventBlocker.Reset();
        _controller.OnMotionParam += OnMotionParam;

        _activeID = _controller.CfgToMotionParam();

        if (_activeID < 0)
        {
          MError.Throw("CfgToParamFailed", "ret", (ClrError)_activeID);
        }

        if (!_eventBlocker.WaitOne(_tout, false))
        {
          MError.Throw("CfgToParamTimeout");
        }

        if (!_success)
        {
          MError.Throw("CfgToParamTxnError", "error", _error);
        }
      }
      finally
      {
        _controller.OnMotionParam -= OnMotionParam;
      }
    }

    /// <summary>
    /// Uses the same wait pattern, with the transaction started by CommitToMotionParam.
    /// </summary>
    private void CommitParam()
    {
      try
      {
        int _tout = 5000;
        _eventBlocker.Reset();
        _controller.OnMotionParam += OnMotionParam;

        _activeID = _controller.CommitToMotionParam();

        if (_activeID < 0)
        {
          MError.Throw("CommitParamFailed", "ret", (ClrError)_activeID);
        }

        if (!_eventBlocker.WaitOne(_tout, false))
        {
          MError.Throw("CommitParamTimeout");
        }

        if (!_success)
        {
          MError.Throw("CommitParamTxnError", "error", _error);
        }
      }
      finally
      {
        _controller.OnMotionParam -= OnMotionParam;
      }
    }

    /// <summary>
    /// Position/MCEType is parsed as a double with the invariant culture and truncated, so "2.0"
    /// gives 2. Values outside the enum, and any lookup or parse failure, give Unknown.
    /// </summary>
    private MotionControllerType GetMotionControllerType()
    {

      try
      {
        int num =
            (int)
                double.Parse(_cfgScanParms["Position", "MCEType"],
                    CultureInfo.InvariantCulture);

        return Enum.IsDefined(typeof(MotionControllerType), num)
            ? (MotionControllerType)num
            : MotionControllerType.Unknown;
      }
      catch
      {
        return MotionControllerType.Unknown;
      }
    }

    /// <summary>
    /// Imports each axis from the cached config into its current set, then copies that into the
    /// committed set. After Initialize, IsCommittedCurrent is therefore true for all three axes.
    /// </summary>
    private void ReceiveCurrentParameters()
    {
      _currentAzPID.ImportParameters(_cfgScanParms, AxisType.Azimuth);
      _currentElPID.ImportParameters(_cfgScanParms, AxisType.Elevation);
      _currentFsPID.ImportParameters(_cfgScanParms, AxisType.FasTrack);

      _currentAzPID.TransferParameters(_committedAzPID);
      _currentElPID.TransferParameters(_committedElPID);
      _currentFsPID.TransferParameters(_committedFsPID);
    }

    /// <summary>
    /// Has the controller produce mvconfig.ini, waiting up to 10000 ms for OnMotionFile. It then
    /// uses FTP to confirm the file is in the embedded bin/log directory, downloads it into the
    /// local tuning log folder under a name not yet used, and deletes the remote copy.
    /// </summary>
    private string GetMotionCfgFile()
    {
      try
      {
        int _tout = 10000;
        string _source = "mvconfig.ini";
        _eventBlocker.Reset();
        _controller.OnMotionFile += OnMotionFile;

        _activeID = _controller.GetMotionDataFile(_source);

        if (_activeID < 0)
        {
          MError.Throw("GetMotionCfgFileFailed", "ret", (ClrError)_activeID);
        }

        if (!_eventBlocker.WaitOne(_tout, false))
        {
          MError.Throw("GetMotionCfgFileTimeout");
        }

        if (!_success)
        {
          MError.Throw("GetMotionCfgFileTxnError", "error", _error);
        }

        LRFileUtility fileUtility = new LRFileUtility();
        FtpHelper ftp = new FtpHelper();
        fileUtility.FtpUsername = "ftp";
        fileUtility.FtpPassword = "anonymous";
        fileUtility.LRAddress = _session.Host.IPAddr;
        ftp.Username = "ftp";
        ftp.Password = "anonymous";
        ftp.IPAddress = _session.Host.IPAddr.ToString();

        List<IFtpFileInfo> files = ftp.ListDirectory(fileUtility.GetEmbeddedDirectory() + "/bin/log", false);

        bool found = false;
        foreach (IFtpFileInfo f in files)
        {
          if (f.Name == _source)
          {
            found = true;
            break;
          }
        }

        if (!found)
        {
          MError.Throw("GetMotionCfgFileFailed", "error", "FileNotFoundInDirectory");
          return String.Empty;
        }

        DateTime currentTime = DateTime.Now;
        string _dest = String.Format("{0:D4}-{1:D2}-{2:D2}", currentTime.Year,
            currentTime.Month, currentTime.Day);

        // Builds a letter suffix: i of 0 to 25 gives "a" to "z". For i=27, n is 1 and offset is 1,
        // so "b" becomes "bb"; i=52 gives "aaa". The loop stops at the first name not already
        // present locally, and after 1000 tries timestring holds the last candidate.
        int i = 0;
        string timestring = String.Empty;
        IClrHost host = _session.Host;
        // The label prefers the host name and falls back to the IP address text.
        string hostLabel = host != null ? (host.HostName ?? host.IPAddr.ToString()) : String.Empty;
        while (i < 1000)
        {
          int n = i / 26;
          var offset = i % 26;
          var c = String.Format("{0}", (char)(97 + offset));
          while (n-- > 0)
          {
            c += c.Substring(0, 1);
          }

          // A finished name reads mvconfig_, then the date and suffix, then an underscore, the
          // host label and .ini.
          timestring = String.Format("{0}_{1}{2}_{3}{4}", "mvconfig", _dest, c,
            hostLabel, ".ini");

          if (!File.Exists(Path.Combine(AlbeNex.LR.Core6.LRLogFiles.ExternalTuningLogFolder(_session.HostName), timestring)))
          {
            break;
          }

          i++;
        }

        string _src = fileUtility.GetEmbeddedDirectory() + "/bin/log/" + _source;
        string _dst = Path.Combine(AlbeNex.LR.Core6.LRLogFiles.ExternalTuningLogFolder(_session.HostName), timestring);
        ftp.DownloadFile(_src, _dst, true);
        ftp.DeleteFile(_src);

        return _dst;
      }
      finally
      {
        _controller.OnMotionFile -= OnMotionFile;
      }

    }

    #endregion


    #region Event Handlers

    /// <summary>
    /// Ignores replies for other transactions. Otherwise it stores the success flag and error code,
    /// using ERR_UNKNOWN when no error object is present, then releases the waiting method.
    /// </summary>
    private void OnMotionParam(object sender, ClrEventArgs e)
    {
      if (e.TransID != _activeID)
      {
        return;
      }

      _success = e.Success;
      _error = e.Error == null ? ClrError.ERR_UNKNOWN : e.Error.ErrorCode;

      _eventBlocker.Set();
    }

    /// <summary>
    /// Does the same as OnMotionParam, for the file transaction started in GetMotionCfgFile.
    /// </summary>
    private void OnMotionFile(object sender, ClrEventArgsTxn<ITxnClrMotionFile> e)
    {
      if (e.TransID != _activeID)
      {
        return;
      }

      _success = e.Success;
      _error = e.Error == null ? ClrError.ERR_UNKNOWN : e.Error.ErrorCode;

      _eventBlocker.Set();
    }

    #endregion


    #region Private Fields

    private IClrControllerInternal _controller;

    /// <summary>
    /// Holds the ID of the transaction being awaited, which the handlers use to filter replies.
    /// </summary>
    private int _activeID;

    private ISession _session;

    private MotionControlParameters _currentAzPID;

    private MotionControlParameters _currentElPID;

    private MotionControlParameters _currentFsPID;

    private MotionControlParameters _committedAzPID;

    private MotionControlParameters _committedElPID;

    private MotionControlParameters _committedFsPID;

    /// <summary>
    /// Holds the scanner config read in Initialize; Export calls rewrite it before each SetConfig.
    /// </summary>
    private ICfgGeneric _cfgScanParms;

    /// <summary>
    /// One event and one set of result fields serve all four transactions, so calls on one instance
    /// must not overlap.
    /// </summary>
    private AutoResetEvent _eventBlocker = new AutoResetEvent(false);

    /// <summary>
    /// Written by the handlers and read only after the wait returns.
    /// </summary>
    private ClrError _error = ClrError.ERR_UNKNOWN;

    private bool _success = false;

    private bool _allowParameterAccess = false;

    private string _logFile;

    #endregion

  }
}
