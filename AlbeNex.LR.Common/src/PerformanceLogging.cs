using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;

namespace AlbeNex.LR.Common
{
  /// <summary>
  /// This class starts a low priority thread that logs performance of the process and the whole machine
  /// It logs every 'num' seconds, where num is taken from the "PerformanceCountersLogFreqMS" registry entry (defaults to 10 seconds).
  /// It watches the counters specified in "PerformanceCountersToLog" which is a MultiString The expected format of the
  /// performance counters in PerformanceCountersToLog is:  \\Category(Instance)\Counter
  /// Normally, use the DebugView or some other logging app to watch the traces.
  /// You do NOT need to recompile anything to get new or additional counters to log. You only need to restart the service.
  /// </summary>
  internal class PerformanceLogging : IDisposable
  {
    #region Private Variables
    /// <summary>
    /// Worker thread
    /// </summary>
    Thread _worker;
    private AutoResetEvent _stop = new AutoResetEvent(false);
    private object _lock = new object();
    /// <summary>
    /// Used when the registry has no multi-string of counters. Counters for processes that are not
    /// running fail to open and are then skipped.
    /// </summary>
    private string[] _defaultNames = new [] {
                      @"\Processor Information(_Total)\% Processor Time",
                      @"\Process(Toolkit)\% Processor Time",
                      @"\Process(LRInterfaceTest)\% Processor Time",
                      @"\Process(Spatial Analyzer64)\% Processor Time",
                      @"\Process(Ralronix Laser Radar)\% Processor Time",
                      @"\Process(Polyworks)\% Processor Time",
                      @"\Process(Iminspect)\% Processor Time",
    };
    #endregion

    #region Public Methods
    /// <summary>
    /// Start a worker thread and run the performance logging
    /// </summary>
    public void Start()
    {
      lock (_lock)
      {
        if (_worker == null)
        {
          // Clears any leftover stop signal so the new worker does not exit straight after its
          // first pass.
          _stop.Reset();
          _worker = new Thread(WorkerFunc);
          // A background thread does not keep the process alive if Stop is never called.
          _worker.IsBackground = true;
          _worker.Name = "PerformanceLogging";
          _worker.Start();
        }
      }
    }

    /// <summary>
    /// Is the worker thread running
    /// </summary>
    public bool IsRunning
    {
      get
      {
        lock (_lock)
        {
          return _worker != null;
        }
      }
    }

    /// <summary>
    /// Stop the worker thread
    /// </summary>
    public void Stop()
    {
      lock (_lock)
      {
        if (_worker != null)
        {
          _stop.Set();
          // Join happens while _lock is held, so Start and IsRunning block until the current pass
          // finishes.
          _worker.Join();
          _worker = null;
        }
      }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// This method is executed by the worker thread. 
    /// It logs at the specified registry interval. 
    /// Whenever the "Exit" event is signaled in _stop,
    /// it stops logging and exits the thread.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Security", "CA2000:DisposeObjectsBeforeLosingScope")]
    void WorkerFunc()
    {
      ILog log = LogManager.GetLogger();

      // Settings are read once per start, so a changed registry value takes effect only after Stop
      // and Start.
      string[] countersToLog = LRRegistry.GetRegValueMultiString("PerformanceCountersToLog", _defaultNames);
      bool logVideoRenderingFrameRate = LRRegistry.GetRegValueBool("PerformanceCountersLogVideoFrameRate", true);
      int logIntervalMs = LRRegistry.GetRegValueInt("PerformanceCountersLogFreqMS", 10000);

      List<PerformanceCounter> countersObjs = new List<PerformanceCounter>();
      try
      {
        if (countersToLog != null)
        {
          // Matches "\Category(Instance)\Counter". The greedy groups split at the last "(", ")\"
          // and "\", so an instance name that contains parentheses will be mis-split.
          Regex parser = new Regex(@"^\\(?<category>.*)\((?<instance>.*)\)\\(?<counter>.*)$");

          foreach (string fullCategory in countersToLog)
          {
            Match match = parser.Match(fullCategory);
            if (match.Success)
            {
              string category = match.Groups["category"].Value;
              string counter = match.Groups["counter"].Value;
              string instance = match.Groups["instance"].Value;

              PerformanceCounter counterObj = null;
              try
              {
                // "." means the local machine.
                counterObj = new PerformanceCounter(category, counter, instance, ".");
                // Rate counters return 0 on their first sample, so one value is taken up front.
                // The next reading then covers a whole interval, and an invalid counter fails
                // here, not later.
                counterObj.NextValue();
                countersObjs.Add(counterObj);
                log.InfoFormat("Starting logging of '{0}' at a frequency of {1} ms", fullCategory, logIntervalMs);
              }
              catch (Exception e)
              {
                log.InfoFormat("Performance counter {0} cannot be monitored. Error: {1}", fullCategory, e.Message);
                if (counterObj != null)
                {
                  counterObj.Dispose();
                }
              }
            }
            else
            {
              log.InfoFormat("Could not start logging performance counter '{0}' because it could not parsed into category, counter, and instance", fullCategory);
            }
          }
        }
        if (logVideoRenderingFrameRate)
        {
          log.InfoFormat("Started logging of 'VideoFrameRate' at a frequency of {0} ms", logIntervalMs);
        }

        log.InfoFormat("Starting periodic performance counter logging with {0} active counters", countersObjs.Count + (logVideoRenderingFrameRate ? 1 : 0));

        // The loop samples once right away, then waits logIntervalMs between passes. It exits as
        // soon as _stop is set.
        do
            {
                Stopwatch logTime = new Stopwatch();
                logTime.Start();

                foreach (PerformanceCounter counter in countersObjs)
                {
                    try
                    {
                        float val = counter.NextValue();
                        log.InfoFormat("Performance counter [\\{0}({1})\\{2}] value is: [{3}]", counter.CategoryName, counter.InstanceName, counter.CounterName, val);
                    }
                    catch (Exception e)
                    {
                        log.InfoFormat("Performance counter [\\{0}({1})\\{2}] error is: {3}", counter.CategoryName, counter.InstanceName, counter.CounterName, e.Message);
                    }
                }
                if (logVideoRenderingFrameRate)
                {
                    // Calls into video.dll on every pass. A missing DLL throws here and is logged
                    // like a failing counter.
                    try
                    {
                        double val = GetVideoRenderingFrameRate();
                        log.InfoFormat("Performance counter [VideoFrameRate] value is: [{0}]", val);
                    }
                    catch (Exception e)
                    {
                        log.InfoFormat("Performance counter [VideoFrameRate] error is: {0}", e.Message);
                    }
                }
                logTime.Stop();
                double logDurationMs = logTime.Elapsed.TotalMilliseconds;
                log.InfoFormat("Performance counter logging duration: {0} ms", logDurationMs);

                // Wait the specified time
            } while (!_stop.WaitOne(logIntervalMs));
        log.InfoFormat("Stopping periodic performance counter logging.");
      }
      finally
      {
        // Counters are disposed on every exit path, including an exception thrown from the loop.
        foreach (PerformanceCounter counterObj in countersObjs)
        {
          counterObj.Dispose();
        }
      }
    }
    #endregion

    #region DLLImports
    /// <summary>
    /// Native function returning the current video rendering frame rate
    /// </summary>
    [DllImport("video.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
    private static extern double GetVideoRenderingFrameRate();
    #endregion
    #region IDisposable Support
    private bool disposedValue = false; // To detect redundant calls

    /// <summary>
    /// Only stops the thread. There are no unmanaged fields of its own to release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          // Stop the logging thread
          Stop();
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
    }
    #endregion
  }
}
