/*
 * Runs a stare test. While a controller is connected it starts and stops a measurement and feeds
 * each batch of scan points into windowed and lifetime statistics. It also keeps the latest 1000
 * range values for a plot and can write the points to a CSV file for a set number of seconds.
 * StartStopStreaming ties these together: on start it applies the chosen stacking to the signal
 * processing settings and attaches OnStareScanData; on stop it restores the saved stacking and
 * ends logging. OnStareScanData, GetCurrRange, the logging methods and the status message share
 * _lockObj, which guards the plot buffer, the log stream and the log end time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlbeNex.LR.Common;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Comm6;
using GalaSoft.MvvmLight.Views;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.UI10.Stare.View;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using System.Windows.Threading;

namespace AlbeNex.LR.UI10.Stare.ViewModel
{
  class StareG4ViewModel : GalaSoft.MvvmLight.ViewModelBase, IClosing, IPlotSource
  {
    #region Constructor

    public StareG4ViewModel()
      : base()
    {
      // The streaming command is enabled only while IsConnected finds an open connection, and the
      // logging command below it is enabled only while streaming.
      StartStopStreamingCommand = new RelayCommand(() => StartStopStreaming(), IsConnected);
      ResetStatsCommand = new RelayCommand(() => ResetStats(), () => true);
      StartStopLoggingCommand = new RelayCommand(StartStopLogging, () => IsStreaming);
      ClearLastLogStatusCommand = new RelayCommand(ClearLastLogStatus, () => true);

      // A weak subscription keeps the shared DisplayFormat instance from holding this view model
      // alive; the plot factor is read here and re-read on each format change, with 1 as the
      // fallback when no instance exists.
      WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.AddHandler(DisplayFormat.TheInstance, "DisplayFormatChanged", OnDisplayFormatChanged);
      UOLMFactor = DisplayFormat.TheInstance?.LinearConversionToUserUnits ?? 1d;
      // Log duration in seconds comes from the registry with a default of 5, and the property
      // setter writes it back whenever it differs from the current value.
      LogDuration = LRRegistry.GetRegValueInt("StareTestLogDuration", 5);
    }

    #endregion

    #region Controller

    public ClrController Controller
    {
      get
      {
        return _controller;
      }
      set
      {
        // Before the controller is replaced, a running stream is stopped on the old controller and
        // its connect and disconnect handlers are removed, so no events from the old connection
        // reach this view model.
        if (_controller != null)
        {
          if (IsStreaming)
            StartStopStreaming();

          // unregister for OnConnect and OnDisconnect events
          WeakEventManager<IConnection, EventArgs>.RemoveHandler(_controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
          WeakEventManager<IConnection, EventArgs>.RemoveHandler(_controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
        }

        _controller = value;

        // Connect and disconnect both go to one handler, which acts only when the connection no
        // longer reports connected.
        if (_controller != null)
        {
          // register for OnConnect and OnDisconnect events
          WeakEventManager<IConnection, EventArgs>.AddHandler(_controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
          WeakEventManager<IConnection, EventArgs>.AddHandler(_controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
        }
      }
    }

    /// <summary>
    /// shuts down the streaming on disconnect
    /// </summary>
    private void Connection_OnConnectionStateChanged(object sender, EventArgs e)
    {
      // On a disconnect during streaming, the data handler is detached and the flag is cleared,
      // which pushes the stopped state to the plot and to both statistics view models.
      if (IsStreaming && (Controller.Session.Connection.Connected == false))
      {
        Controller.OnStareScanData -= OnStareScanData;
        IsStreaming = false;
      }
    }

    #endregion
    #region OnDisplayFormatChanged

    private void OnDisplayFormatChanged(object sender, DisplayFormatChangedEventArgs args)
    {
      RaisePropertyChanged(nameof(UOLM));
      UOLMFactor = DisplayFormat.TheInstance?.LinearConversionToUserUnits ?? 1d;
    }

    #endregion

    #region PlotSink

    public IPlot PlotSink { get; set; }

    #endregion

    public string UOLM { get { return DisplayFormat.TheInstance.LinearUnitsSuffix.Trim(); } }
    public StareWindowStatsViewModel WindowStats { get { return _statsWindowVM; } }
    public StareLifetimeStatsViewModel LifetimeStats { get { return _statsLifetimeVM; } }

    /// <summary>
    /// Stacking chosen in the UI, default 4; it reaches the signal processing settings only when
    /// streaming starts. Changing it resets both statistics, so they restart under the new setting.
    /// </summary>
    public int Stacking
    {
      get { return _stacking; }
      set
      {
        if (_stacking != value)
        {
          _stacking = value;
          RaisePropertyChanged(nameof(Stacking));
          _statsLifetimeVM.Reset();
          _statsWindowVM.Reset();
        }
      }
    }

    #region Start/Stop Streaming

    /// <summary>
    /// Setting this fans the state out to the plot and both statistics view models; PlotSink is
    /// dereferenced without a null check, so it must be assigned before the streaming state
    /// changes.
    /// </summary>
    public bool IsStreaming
    {
      get { return _isStreaming; }
      private set
      {
        if (_isStreaming != value)
        {
          _isStreaming = value;
          PlotSink.SetIsStreaming(value);
          LifetimeStats.IsStreaming = value;
          WindowStats.IsStreaming = value;
          RaisePropertyChanged(nameof(IsStreaming));
        }
      }
    }

    public bool IsChartHidden { get; set; }

    public ICommand StartStopStreamingCommand { get; }

    /// <summary>
    /// MeasureStare return value that marks a failed parameter check.
    /// </summary>
    const int ParamCheckFailedStatus = -10008;

    private void StartStopStreaming()
    {
      // Start path: the current stacking is saved for later restore and then replaced by Stacking.
      // The data handler is attached before MeasureStare, so it is in place once measuring begins.
      if (IsStreaming == false)
      {
        SaveStackingValue();
        SetStackingValue((uint)Stacking);
        Controller.OnStareScanData += OnStareScanData;
        var stat = Controller.MeasureStare();
        // check if measure Stare is OK
        if (stat == ParamCheckFailedStatus)
        {
          Controller.OnStareScanData -= OnStareScanData;
          RestoreStackingValue();
          if (Controller.Session.CurrentUserLevel == UserLevel.Developer)   // only developer see visual warning of parameter check failure
            MessageBox.Show("The stare test has a parameter check failure. Check the log file for details.",
              "Parameter check error", MessageBoxButton.OK, MessageBoxImage.Error);
          return;
        }
        IsStreaming = true;
      }
      else
      {
        // Stop path: the measurement is stopped before the handler is detached. Restoring the
        // stacking and calling StopLogging close out the run, so a log does not outlive the
        // stream.
        Controller.SynchronousCallWrapper.StopAll();
        Controller.OnStareScanData -= OnStareScanData;
        IsStreaming = false;
        RestoreStackingValue();
        StopLogging();
      }
    }

    #endregion

    #region Stacking

    /// <summary>
    /// Reads and writes the signal processing settings through the internal interface of the
    /// synchronous call wrapper.
    /// </summary>
    ITxnClrSigProc SigProc
    {
      get
      {
        return ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).GetSigProc();
      }
      set
      {
        ((ISynchronousCallWrapperInternal)Controller.SynchronousCallWrapper).SetSigProc(value);
      }
    }

    /// <summary>
    /// Stacking that was active before streaming started; it stays at 1 if it was never read
    /// successfully.
    /// </summary>
    uint _stacking_sigproc_cache = 1;

    void SaveStackingValue()
    {
      try
      {
        // Any failure to cast or read is swallowed, and the previous cache is kept.
        _stacking_sigproc_cache = ((TxnClrSigProc)SigProc).Stacking;
      }
      catch (Exception)
      {

      }
    }

    void RestoreStackingValue()
    {
      SetStackingValue(_stacking_sigproc_cache);
    }

    void SetStackingValue(uint stacking)
    {
      try
      {
        // Read, change and write back: the changed object is handed back through the SigProc
        // setter, and any exception is swallowed.
        TxnClrSigProc sigProc = (TxnClrSigProc)SigProc;
        sigProc.Stacking = stacking;
        SigProc = sigProc;
      }
      catch (Exception)
      {

      }
    }

    #endregion

    /// <summary>
    /// Multiplier applied to range values for the plot only; the statistics and the log receive the
    /// raw ranges.
    /// </summary>
    public double UOLMFactor
    {
      get { return _uolmFactor; }
      set
      {
        _uolmFactor = value;
      }
    }

    #region Data
    private void OnStareScanData(object sender, ClrEventArgsTxn<ITxnClrStareScanData> e)
    {

      // The lock keeps the plot buffer and the log stream consistent with GetCurrRange, ResetStats
      // and the logging methods.
      lock (_lockObj)
      {
        WindowStats.AddData(e.Txn.ScanData);
        LifetimeStats.AddData(e.Txn.ScanData);

        if (!IsChartHidden)
        {
          // Ranges are copied into a new list, so scaling leaves the scan data untouched; for
          // example, with a factor of 1000 a range of 0.25 is plotted as 250.
          var scanvals = e.Txn.ScanData.Select(x => x.Range).ToList();

          if (UOLMFactor != 1d)
          {
            // Each iteration writes only its own index, so the parallel loop needs no further
            // locking.
            Parallel.For(0, scanvals.Count, i => scanvals[i] *= UOLMFactor);
          }

          // accumulate data for the plot
          _accPlotData.AddRange(scanvals);
          if (_accPlotData.Count < _windowSize)
            return;

          // crop back to the window size
          if (_accPlotData.Count > _windowSize)
            _accPlotData.RemoveRange(0, _accPlotData.Count - _windowSize);
        }

        if (_logStream != null)
        {
          // Remaining seconds are rounded, so -0.4 s left rounds to 0 and this batch is still
          // written, while -0.6 s rounds to -1 and ends the log.
          int endtime = (int)Math.Round((_logEndTime - DateTime.Now).TotalSeconds);
          if (endtime >= 0)
          {
            LastLogStatusMessage = string.Format("Logging for {0} more second(s) to {1}", endtime, Path.GetFileName(_currentLogFilename));
            foreach (var item in e.Txn.ScanData)
            {
              _logStream.WriteLine(item.ToString());
            }
          }
          else
          {
            // The stop is queued on the plot's dispatcher rather than run here; until it runs,
            // later batches are not written. If PlotSink or its Dispatcher is null, the log is not
            // stopped here.
            PlotSink?.Dispatcher?.BeginInvoke(StopLogging);
          }
        }

      }
    }

    readonly object _lockObj = new object();
    List<double> _accPlotData = new List<double>();
    const int _windowSize = 1000;

    /// <summary>
    /// Returns a copy taken under the lock, so the caller can use it while new batches keep
    /// arriving.
    /// </summary>
    public double[] GetCurrRange()
    {
      lock (_lockObj)
        return _accPlotData.ToArray();
    }
    #endregion

    #region General Properties
    private ClrController _controller;
    #endregion


    //result vm available in xaml via DataContext
    private StareWindowStatsViewModel _statsWindowVM = new StareWindowStatsViewModel();
    private StareLifetimeStatsViewModel _statsLifetimeVM = new StareLifetimeStatsViewModel();
    private bool _isStreaming;


    private int _stacking = 4;
    private double _uolmFactor = 1.0;

    #region Reset Stats

    public ICommand ResetStatsCommand { get; }

    private void ResetStats()
    {
      WindowStats.Reset();
      LifetimeStats.Reset();
      lock (_lockObj)
        _accPlotData.Clear();

      PlotSink?.PlotRange(Array.Empty<double>());
    }

    #endregion

    #region Logging Stuff

    public ICommand ClearLastLogStatusCommand { get; }

    /// <summary>
    /// Clears any displayed error message regarding logging
    /// </summary>
    public void ClearLastLogStatus()
    {
      LastLogStatusMessage = null;
    }

    public ICommand StartStopLoggingCommand { get; }

    public void StartStopLogging()
    {
      if (_isLogging)
        StopLogging();
      else
        StartLogging();
    }

    /// <summary>
    /// The end time is set before IsLogging opens the file, both under the lock, so the data
    /// handler never sees an open stream with an old end time.
    /// </summary>
    void StartLogging()
    {
      lock (_lockObj)
      {
        _logEndTime = DateTime.Now + TimeSpan.FromSeconds(LogDuration);
        IsLogging = true;
      }
    }

    void StopLogging()
    {
      lock (_lockObj)
      {
        _logEndTime = DateTime.Now;
        IsLogging = false;
      }
    }

    private DateTime _logEndTime = DateTime.Now;

    /// <summary>
    /// The message is read and written under the lock. Its change notification is queued on the
    /// plot's dispatcher, and none is raised while PlotSink or its Dispatcher is null.
    /// </summary>
    public string LastLogStatusMessage
    {
      get { lock (_lockObj) return _lastLogStatusMessage; }
      set
      {
        lock (_lockObj)
        {
          if (_lastLogStatusMessage != value)
          {
            _lastLogStatusMessage = value;
            PlotSink?.Dispatcher?.BeginInvoke(() => RaisePropertyChanged(nameof(LastLogStatusMessage)));
          }
        }
      }
    }
    private string _lastLogStatusMessage;

    /// <summary>
    /// This setter opens and closes the CSV file. Starting while a stream already exists, or
    /// stopping while none exists, only updates the flag.
    /// </summary>
    public bool IsLogging
    {
      get { return _isLogging; }
      set
      {
        if (value != _isLogging)
        {
          // start log
          if (value && (_logStream == null))
          {
            try
            {
              LastLogStatusMessage = null;
              // LogFilename probes the disk for a free name before the lock is taken.
              var fn = LogFilename;
              lock (_lockObj)
              {
                // The file is created or overwritten and begins with a header row; each later line
                // is one scan point's ToString().
                _logStream = new StreamWriter(fn, false);
                _logStream.WriteLine("Range,Azimuth,Elevation,Quality");
              }
              _currentLogFilename = fn;
              LastLogStatusMessage = "Logging to " + Path.GetFileName(fn);
            }
            catch (Exception ex)
            {
              // The error text goes to the status message and the exception is passed to
              // ExceptionHelper.Dismiss; no stream exists afterwards.
              LastLogStatusMessage = "Error opening log file:\n" + ex.Message;
              ExceptionHelper.Dismiss(ex, "Error opening Stare Test Log File");
            }

          }
          // stop log
          else if (!value && (_logStream != null))
          {
            lock (_lockObj)
            {
              LastLogStatusMessage = "Log file written to " + Path.GetFileName(_currentLogFilename);
              _logStream.Close();
              _logStream.Dispose();
              _logStream = null;
              _currentLogFilename = null;
            }
          }

          Set(ref _isLogging, value);
        }
      }
    }

    public string LogFileDirectory
    {
      get
      {
        // The host name is null-propagated, so without a controller the folder is looked up with
        // null.
        return Path.Combine(LRLogFiles.MeasurementsLogFolder(Controller?.Session?.HostName));
      }
    }

    public string LogFilename
    {
      get
      {
        var now = DateTime.Now;
        // The name comes from local time, with month, day, hour, minute and second padded to two
        // digits. If that file exists, -1, -2 and so on are appended to the base name until a free
        // one is found.
        var baseFC = string.Format("StareTest-{0}-{1:D2}-{2:D2}-{3:D2}-{4:D2}-{5:D2}", now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
        var res = Path.Combine(LogFileDirectory, baseFC + ".csv");
        int num = 1;
        while (File.Exists(res))
        {
          var fn = string.Format("{0}-{1}", baseFC, num++);
          res = Path.Combine(LogFileDirectory, fn + ".csv");
        }
        return res;
      }
    }

    /// <summary>
    /// Log length in seconds; each change is stored in the registry under the key the constructor
    /// reads.
    /// </summary>
    public int LogDuration
    {
      get { return _logDuration; }
      set
      {
        if (LogDuration != value)
        {
          Set(ref _logDuration, value);
          LRRegistry.SetRegValueInt("StareTestLogDuration", LogDuration);
        }
      }
    }

    string _currentLogFilename;
    int _logDuration;

    /// <summary>
    /// Closes an open stream directly, without touching IsLogging or the status message.
    /// </summary>
    private void CloseLogger()
    {
      if (_logStream != null)
      {
        lock (_lockObj)
        {
          _logStream.Close();
          _logStream.Dispose();
          _logStream = null;
        }
      }
    }

    #region EnableLogControls
    public bool EnableLogControls
    {
      get { return _enablelogcontrols; }
      set
      {
        Set(ref _enablelogcontrols, value);
      }
    }
    #endregion
    StreamWriter _logStream;
    bool _isLogging;
    bool _enablelogcontrols;
    #endregion

    /// <summary>
    /// Stopping the stream also stops logging, and CloseLogger then closes any stream still open;
    /// the method always returns true.
    /// </summary>
    public bool OnClosing()
    {
      if (IsStreaming)
        StartStopStreaming();

      CloseLogger();

      return true;
    }

    /// <summary>
    /// True only when the controller, session and connection all exist and the connection reports
    /// connected.
    /// </summary>
    private bool IsConnected()
    {
      return Controller?.Session?.Connection?.Connected == true;
    }
  }
}
