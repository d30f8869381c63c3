/*
 * Drives motion tests on a controller and routes the resulting data through an NmMotionDataHandler
 * to a chart. Each live operation writes its flags into the one shared MotionSettings, attaches a
 * new source to the handler, and starts the stream before issuing the controller command, so early
 * samples are not lost. A move ends its stream 500 ms after the controller reports completion,
 * streaming mode ends it on request, and the handler's stop event is re-raised as
 * OnStreamingStopped. Move and Spiral need a controller that implements
 * IClrControllerMV300Internal and return ERR_INTERNAL otherwise.
 */
using System;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
  /// <summary>
  /// Motion worker based on current firmware.
  /// </summary>
  class NmMotionWorker : IMotionWorker
  {
    public event EventHandler OnStreamingStarted;

    public event EventHandler OnStreamingStopped;

    #region Private Members

    private IClrControllerInternal _controller;

    private string _logFolder = string.Empty;

    /// <summary>
    /// Transaction id of the last command: a non-negative value means the command was accepted, and
    /// a negative value is returned cast to ClrError.
    /// </summary>
    private int _txnID;

    private IMotionDataHandler _motionDataHandler;

    private MotionSettings _motionSettings;

    private bool _initialized;
    #endregion
    
    #region Construction
    public NmMotionWorker(IClrControllerInternal controller, string logFolder)
    {
      _controller = controller;
      _logFolder = logFolder;
      _motionSettings = new MotionSettings();
      _motionDataHandler = new NmMotionDataHandler();
      _motionDataHandler.OnStreamStopped += new EventHandler(OnStreamStopped);
    }

    private void OnStreamStopped(object sender, EventArgs e)
    {
      if (OnStreamingStopped != null)
      {
        OnStreamingStopped(this, null);
      }
    }

    public bool Initialize()
    {
      // Only APDIS controllers change the Fs settle band, setting it to 25; every other setting
      // keeps its MotionSettings default.
      if (VersionChecker.IsAPDIS(_controller))
      {
        _motionSettings.HgFsSettleBand = 25;
      }

      _initialized = true;
      return _initialized;
    }

    public bool Initialized
    {
      get { return _initialized; }
    }
    #endregion
    #region IDisposable Members

    public void Dispose()
    {
      _motionDataHandler.CloseSinks();
    }

    #endregion
   
    #region IMotionWorker Members

    public ClrError ImportData(string file)
    {
      _motionSettings.StreamMode = false;
      _motionDataHandler.AttachSource(new G3PlusFileMotionSource(file, _motionSettings));
      if (!_motionDataHandler.StartStream(_motionSettings))
      {
        return ClrError.ERR_UI_PROCEDURE;
      }

      return ClrError.ERR_SUCCESS;
    }

    public bool DataAvailableForExport
    {
      get { return _motionDataHandler.DataAvailableForExport; }
    }

    public void ExportData(string file)
    {
      _motionDataHandler.ExportToFile(_motionSettings, file);
    }

    public ClrError Move(AzElFsMotion position)
    {
      IClrControllerMV300Internal controller = _controller as IClrControllerMV300Internal;
      if (controller != null)
      {
        _motionSettings.AzElChartable = false;
        _motionSettings.StreamMode = false;
        _motionSettings.ComputeSettlingTime = true;
        // The stream starts before the move so that samples from the start of the motion reach the
        // chart.
        _motionDataHandler.AttachSource(new NmStreamMotionSource(controller, _motionSettings));
        if (!_motionDataHandler.StartStream(_motionSettings))
        {
          return ClrError.ERR_LR_LIBRARY;
        }

        switch ((NmMotionType)position.MotionType)
        {
          case NmMotionType.AzEl:
            // Subscribed for this move only; OnMove removes the handler after the first position
            // event.
            controller.OnPosition += new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnMove);
            _txnID = controller.MoveTo(position.Az, position.El);

            if (_txnID >= 0)
            {
              return ClrError.ERR_SUCCESS;
            }
            else
            {
              return (ClrError)_txnID;
            }
          case NmMotionType.Fs:
            controller.OnFocusStage += new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(OnFocusMove);
            _txnID = controller.SetFocusStage((int)position.Fs);
            if (_txnID >= 0)
            {
              return ClrError.ERR_SUCCESS;
            }
            else
            {
              return (ClrError)_txnID;
            }
        }
      }

      return ClrError.ERR_INTERNAL;
    }

    private void OnMove(object sender, ClrEventArgsTxn<ITxnClrPosition> e)
    {
      // The stop runs on a new thread that waits 500 ms, so samples arriving just after completion
      // are still charted and the controller's callback is not held by the wait. Removing the
      // handler with a new delegate works because delegates compare equal by target and method.
      new System.Threading.Thread(new System.Threading.ThreadStart(StopStreamWithDelayThread)).Start();
      ((IClrControllerMV300Internal)_controller).OnPosition -= new EventHandler<ClrEventArgsTxn<ITxnClrPosition>>(OnMove);
    }

    private void OnFocusMove(object sender, ClrEventArgsTxn<ITxnClrFocusStage> e)
    {
      new System.Threading.Thread(new System.Threading.ThreadStart(StopStreamWithDelayThread)).Start();
      ((IClrControllerMV300Internal)_controller).OnFocusStage -= new EventHandler<ClrEventArgsTxn<ITxnClrFocusStage>>(OnFocusMove);
    }

    /// <summary>
    /// Runs off the event thread, so StopStream, and the OnStreamingStopped it raises, happen on
    /// this thread.
    /// </summary>
    private void StopStreamWithDelayThread()
    {
      System.Threading.Thread.Sleep(500);
      _motionDataHandler.StopStream();
    }

    public ClrError Step(AzElFsMotion step)
    {
      throw new NotSupportedException();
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
      double gamma = 0.0;
      double beta = 0.0;
      // alpha is π/3600 radians, that is 0.05 degrees; gamma and beta stay zero and only one point
      // is taken on first lock.
      double alpha = System.Math.PI / 3600;
      int pointsOnFirstLock = 1;
      bool loadMotionProfile = false;

      IClrControllerMV300Internal controller = _controller as IClrControllerMV300Internal;
      if (controller != null)
      {
        // The session is raised to Manufacturer level before the scan and is not lowered
        // afterward.
        if (controller.Session.CurrentUserLevel != UserLevel.Manufacturer)
        {
          ((ISessionInternal)controller.Session).CurrentUserLevel = UserLevel.Manufacturer;
        }

        // Spiral data is charted as Az against El in stream mode, with no settling time computed.
        _motionSettings.AzElChartable = true;
        _motionSettings.StreamMode = true;
        _motionSettings.ComputeSettlingTime = false;
        _motionDataHandler.AttachSource(new NmStreamMotionSource(controller, _motionSettings));
        if (!_motionDataHandler.StartStream(_motionSettings))
        {
          return ClrError.ERR_LR_LIBRARY;
        }

        _txnID = controller.MeasureSpiralScan(lineSpacing, pointSpacing, gamma, beta, alpha, pointsOnFirstLock, loadMotionProfile);
        if (_txnID >= 0)
        {
          return ClrError.ERR_SUCCESS;
        }
        else
        {
          return (ClrError)_txnID;
        }
      }

      return ClrError.ERR_INTERNAL;
    }

    public void Stop()
    {
      _controller.StopAll();
    }

    public ClrError SetStreamingMode(bool startStreaming)
    {
      // Starting attaches a new stream source and raises OnStreamingStarted on success. Without an
      // MV300 controller it does nothing and still returns ERR_SUCCESS. Stopping goes through the
      // handler, whose stop event reaches listeners as OnStreamingStopped.
      if (startStreaming)
      {
        IClrControllerMV300Internal controller = _controller as IClrControllerMV300Internal;
        if (controller != null)
        {
          _motionSettings.AzElChartable = false;
          _motionSettings.StreamMode = true;
          _motionSettings.ComputeSettlingTime = false;
          _motionSettings.ComputeSettlingTime = false;

          _motionDataHandler.AttachSource(new NmStreamMotionSource(controller, _motionSettings));
          if (!_motionDataHandler.StartStream(_motionSettings))
          {
            return ClrError.ERR_LR_LIBRARY;
          }

          if (OnStreamingStarted != null)
          {
            OnStreamingStarted(this, null);
          }
        }
      }
      else
      {
        _motionDataHandler.StopStream();
      }

      return ClrError.ERR_SUCCESS;
    }

    /// <summary>
    /// This is the same object every operation above writes to, so values read here reflect the
    /// last operation run.
    /// </summary>
    public MotionSettings Settings
    {
      get { return _motionSettings; }
    }
    #endregion
  }
}
