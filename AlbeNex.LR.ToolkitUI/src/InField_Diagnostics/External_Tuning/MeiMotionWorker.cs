/*
 * Runs motion data collection on a controller and feeds the resulting log into a motion data
 * handler. Initialize checks tuning versions and reads the home offsets from the software module
 * config, and Step throws until it has succeeded. Step holds the controller lock while it runs two
 * asynchronous transactions in turn, collection and then retrieval of the motion file, each
 * awaited on one shared AutoResetEvent that the matching event handler sets. It then downloads the
 * file over FTP into the log folder, deletes the remote copy and streams the local file through
 * the handler. ImportData streams an existing local file instead; both record _sourceFile, which
 * ExportData copies, and the other motion commands throw NotSupportedException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.FileTransfer;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  class MeiMotionWorker : IMotionWorker, IDisposable
  {
    private IClrControllerInternal _controller;

    /// <summary>
    /// Transaction ID of the pending controller call; the event handlers ignore events carrying any
    /// other ID, and a negative value returned by the controller is an error code.
    /// </summary>
    private int _txnID;
    /// <summary>
    /// _success and _error are written by the event handlers before they set _eventHandler, and
    /// Step reads them only after WaitOne returns.
    /// </summary>
    private bool _success;
    private AutoResetEvent _eventHandler = new AutoResetEvent(false);
    private ClrError _error = ClrError.ClrNoError;

    private IMotionDataHandler _motionDataHandler;

    private string _logFolder = String.Empty;

    private MotionSettings _motionSettings;
    private string _sourceFile = String.Empty;
    private bool _initialized = false;

    public event EventHandler OnStreamingStarted = delegate { };
    public event EventHandler OnStreamingStopped;

    public MeiMotionWorker(IClrControllerInternal controller, string logFolder)
    {
      _controller = controller;
      _logFolder = logFolder;
      _motionSettings = new MotionSettings();
      _motionDataHandler = new MeiMotionDataHandler();
      // Relays the handler's stream-stopped notification as this worker's OnStreamingStopped, with
      // this worker as sender.
      _motionDataHandler.OnStreamStopped += new EventHandler(OnStreamStopped);
    }

    private void OnStreamStopped(object sender, EventArgs e)
    {
      if (OnStreamingStopped != null)
        OnStreamingStopped(this, null);
    }

    public bool Initialize()
    {
      if (!VersionChecker.CheckTuningVersions(_controller))
        MError.Throw("MotionWorkerInitSwError");
      // When IsAPDIS returns true, the settle band is set to 25 before the home offsets are read.
      if (VersionChecker.IsAPDIS(_controller))
        _motionSettings.HgFsSettleBand = 25;

      // Reads the config with a 5 second timeout; invariant culture makes a value such as "1.5"
      // parse the same under any UI locale, and a missing or malformed value makes double.Parse
      // throw before _initialized is set.
      ICfgGeneric cfg = ((ISynchronousCallWrapperInternal)_controller.SynchronousCallWrapper).GetConfig(ConfigType.SoftwareModuleConfig, TimeSpan.FromMilliseconds(5000), null);
      double azHome = double.Parse(cfg["Position", "AzHome"], CultureInfo.InvariantCulture);
      double elHome = double.Parse(cfg["Position", "ElHome"], CultureInfo.InvariantCulture);
      _motionSettings.SetHomeOffsets(azHome, elHome);

      _initialized = true;
      return _initialized;
    }

    public bool Initialized
    {
      get { return _initialized; }
    }

    public void Dispose()
    {
      _motionDataHandler.CloseSinks();
    }

    public ClrError ImportData(string file)
    {
      _sourceFile = file;
      // _sourceFile is set before streaming, so DataAvailableForExport reports true even when
      // StartStream fails.
      _motionDataHandler.AttachSource(new MeiFileMotionSource(file, _motionSettings));
      if (!_motionDataHandler.StartStream(_motionSettings))
        return ClrError.TuningMotionLogError;
      return ClrError.ClrNoError;
    }

    public bool DataAvailableForExport
    {
      get { return !String.IsNullOrEmpty(_sourceFile); }
    }

    public void ExportData(string destFile)
    {
      if(!String.IsNullOrEmpty(_sourceFile) && _sourceFile != destFile)
      {
        // File.Copy without overwrite throws when the destination exists, so any existing file is
        // deleted first.
        if (System.IO.File.Exists(destFile))
          System.IO.File.Delete(destFile);
        System.IO.File.Copy(_sourceFile, destFile);
      }
    }


    public ClrError Move(AzElFsMotion position)
    {
      throw new NotSupportedException();
    }

    #region Step Parameter calculations

    /// <summary>
    /// Turns a step into an axis, a distance and a velocity. Az and El distances are taken relative
    /// to the home offsets: step.Az 12.0 with AzHome 2.0 gives a step of 10.0. Focus is used as
    /// given, and a MotionType that is not MeiMotionType leaves Azimuth with zero step and
    /// velocity.
    /// </summary>
    private class StepParameters
    {
      private AxisType _axis = AxisType.Azimuth;
      private double _step;
      private double _vel;
      private int _time;

      public StepParameters( AzElFsMotion step, MotionSettings settings)
      {
        if( step.MotionType is MeiMotionType )
        {
          switch((MeiMotionType)step.MotionType)
          {
            case MeiMotionType.Az:
              _axis = AxisType.Azimuth;
              _step = step.Az - settings.AzHome;//offset an assumed azHome
              _vel = settings.AzVelocity;
              break;
            case MeiMotionType.El:
              _axis = AxisType.Elevation;
              _step = step.El - settings.ElHome;//offset an assumed elHome
              _vel = settings.ElVelocity;
              break;
            case MeiMotionType.Fs:
              _axis = AxisType.Focus;
              _step = step.Fs;
              _vel = settings.FsVelocity;
              break;
          }
        }
      }

      public AxisType Axis { get { return _axis; } }
      public double Step { get { return _step; } }
      public double Vel { get { return _vel; } }
      public int Time { get { return _time; } }
    }
    #endregion

    public ClrError Step(AzElFsMotion step)
    {
      if (!_initialized)
        MError.Throw("MotionWorkerUninitialized");

      // The same name is requested from the controller, searched for in the remote log directory
      // and used for the local copy.
      string file = "motdat.txt";
      using( ILRLock l = _controller.LockManager.AcquireLock(TimeSpan.FromSeconds(1.0)) )
      {
        // A null lock after the one second wait means another holder owns the controller.
        if (l == null)
          MError.Throw("ControllerBusy");

        //run the move
        try
        {
          StepParameters p = new StepParameters(step, _motionSettings);
          // Reset before subscribing and starting, so a Set left over from an earlier transaction
          // cannot satisfy this wait.
          _eventHandler.Reset();
          // Subscribing before issuing the call keeps a completion that arrives before WaitOne
          // from being lost.
          _controller.OnMotionData += new EventHandler<ClrEventArgsTxn<ITxnClrMotionData>>(OnMotionData);
          _txnID = _controller.MotionDataCollection(p.Axis, p.Step, p.Vel, p.Time, l);
          if (_txnID < 0)
            MError.Throw("MotionDataCollectionFailed", "ret", (ClrError)_txnID);
          if (!_eventHandler.WaitOne(TimeSpan.FromSeconds(30.0), false))
            MError.Throw("MotionDataCollectionTimeout");
          if (!_success)
            MError.Throw("MotionDataCollectionTxnError", "error", _error);
        }
        finally
        {
          // Runs even when a step throws; delegate removal matches by target and method, so this
          // new delegate removes the one added above.
          _controller.OnMotionData -= new EventHandler<ClrEventArgsTxn<ITxnClrMotionData>>(OnMotionData);
        }


        try
        {
          _eventHandler.Reset();
          _controller.OnMotionFile += new EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>>(OnMotionFile);
          _txnID = _controller.GetMotionDataFile(file, l);
          if (_txnID < 0)
            MError.Throw("GetEmbMotionFileFailed", "ret", (ClrError)_txnID);
          // The file transaction is given 60 seconds, twice the collection timeout.
          if (!_eventHandler.WaitOne(TimeSpan.FromSeconds(60.0), false))
            MError.Throw("GetEmbMotionFileTimeout");
          if (!_success)
            MError.Throw("GetEmbMotionFileTxnError", "error", _error);
        }
        finally
        {
          _controller.OnMotionFile -= new EventHandler<ClrEventArgsTxn<ITxnClrMotionFile>>(OnMotionFile);
        }
      }

      // transfer file from the emb
      LRFileUtility fileUtility = new LRFileUtility();
      FtpHelper ftpHelper = new FtpHelper();
      fileUtility.FtpUsername = "ftp";
      fileUtility.FtpPassword = "anonymous";
      fileUtility.LRAddress = _controller.Session.Host.IPAddr;
      ftpHelper.Username = "ftp";
      ftpHelper.Password = "anonymous";
      ftpHelper.IPAddress = _controller.Session.Host.IPAddr.ToString();

      System.Collections.Generic.List<IFtpFileInfo> lfcontents;
      // Lists the remote log directory and requires an exact name match before downloading.
      lfcontents = ftpHelper.ListDirectory(fileUtility.GetEmbeddedDirectory() + "/bin/log", false);
      bool found = false;
      foreach (IFtpFileInfo item in lfcontents)
      {
        if (item.Name == file)
        {
          found = true;
          break;
        }
      }
      // Cleared before the lookup, so a missing remote file leaves no data for export.
      _sourceFile = String.Empty;
      if (found)
      {
        string embFile = fileUtility.GetEmbeddedDirectory() + "/bin/log/" + file;
        _sourceFile = Path.Combine(_logFolder, file);
        ftpHelper.DownloadFile(embFile, _sourceFile, true);
        // The remote copy is deleted only after the download call returns.
        ftpHelper.DeleteFile(embFile);
      }
      else
      {
        MError.Throw("GetEmbMotionFileFailed", "error", "FileNotFoundInDirectory");
      }

      ClrError err = ClrError.ClrNoError;
      _motionDataHandler.AttachSource( new MeiFileMotionSource(_sourceFile, _motionSettings));
      if (!_motionDataHandler.StartStream(_motionSettings))
        err = ClrError.TuningMotionLogError;
      // The stream is stopped whatever StartStream returned, and the downloaded file stays
      // recorded for export even on TuningMotionLogError.
      _motionDataHandler.StopStream();
      return err;
    }

    public ClrError Jitter(int dwellTimeMSEC)
    {
      throw new NotSupportedException();
    }

    public ClrError WScan(double width, double height, int lineCount)
    {
      throw new NotSupportedException();
    }

    public ClrError Spiral(double lineSpacing, double pointSpacing)
    {
      throw new NotSupportedException();
    }

    public void Stop()
    {
      throw new NotSupportedException();
    }

    public ClrError SetStreamingMode(bool startStreaming)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Completes only the transaction whose ID Step is waiting on; a null Error is recorded as
    /// ClrNoError.
    /// </summary>
    private void OnMotionData(object sender, ClrEventArgsTxn<ITxnClrMotionData> e)
    {
      if (e.TransID == _txnID)
      {
        _success = e.Success;
        _error = (e.Error == null ? ClrError.ClrNoError : e.Error.ErrorCode);
        _eventHandler.Set();
      }
    }

    private void OnMotionFile(object sender, ClrEventArgsTxn<ITxnClrMotionFile> e)
    {
      if (e.TransID == _txnID)
      {
        _success = e.Success;
        _error = (e.Error == null ? ClrError.ClrNoError : e.Error.ErrorCode);
        _eventHandler.Set();
      }
    }

    public MotionSettings Settings
    {
      get { return _motionSettings; }
    }
  }
}
