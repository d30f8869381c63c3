/*
 * Runs a stationary scan on a Controller and consumes the streamed scan points as its own
 * IProgress sink. Stare resets counters and window stats, optionally opens a CSV log, then awaits
 * ScanPathAsync with a single 24-hour pause; it ends when that call returns or fails, including
 * after Stop calls Controller.Stop. Report groups consecutive finite points into filter windows,
 * averages each window, and feeds the averages into total and rolling window statistics. The log
 * holds either raw points or periodic rolling means and is capped at MaxLogFileSize estimated
 * bytes. A lock guards the status properties that other threads read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.UI11.Geom;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;

namespace AlbeNex.LR.Comm11.Operations
{
    internal class StareOperation : IDisposable, IProgress<IReadOnlyList<ScanPoint>>
    {
        /// <summary>
        /// 0x8000000 is 134,217,728 bytes, so the limit message divides by 1024 twice and reports
        /// 128.
        /// </summary>
        private const int MaxLogFileSize = 0x8000000;

        private System.IO.TextWriter? _logStream;

        public Controller Controller { get; }

        public bool LogToFile { get; }
        /// <summary>
        /// When true, raw points are not logged; instead, one line of rolling means is written for
        /// every _windowSize filter averages.
        /// </summary>
        public bool LogToFileAveraged { get; }

        public string LastStareLogFileName => PathHelper.LrLogFileName("LastStare", ".csv", PathHelper.LrFilePath.IPCAndLambdaRuntimeData, Controller.HostName);

        private readonly System.Threading.Lock _lock = new();
        private readonly Common11.Geom.Stat _statsTotalRange = new();
        private readonly Common11.Geom.Stat _statsTotalQuality = new();

        public IStat TotalRangeStats => _statsTotalRange;
        public IStat TotalQualityStats => _statsTotalQuality;

        /// <summary>
        /// Sets the capacity of the rolling stats and the number of filter averages between
        /// averaged log lines.
        /// </summary>
        private readonly int _windowSize;

        private readonly int _filterWindowSize;
        /// <summary>
        /// Holds pending finite points. It is cleared whenever a non-finite point arrives, so an
        /// average never spans a gap.
        /// </summary>
        private readonly List<ScanPoint> _filterWindow;
        /// <summary>
        /// Counts the filter averages produced since the last averaged log line.
        /// </summary>
        private int _pointsSinceAveragedLog;

        private readonly RollingStat _statsWindowAz;
        private readonly RollingStat _statsWindowEl;
        private readonly RollingStat _statsWindowRange;
        private readonly RollingStat _statsWindowQuality;

        public IStat WindowAzStats => _statsWindowAz;
        public IStat WindowElStats => _statsWindowEl;
        public IStat WindowRangeStats => _statsWindowRange;
        public IStat WindowQualityStats => _statsWindowQuality;

        public DateTime TimeStart { get; private set; } = DateTime.MinValue;

        private DateTime _timeStop = DateTime.MinValue;

        /// <summary>
        /// Both sizes must be at least 1, or ArgumentOutOfRangeException is thrown. This guarantees
        /// that AverageFilterWindow never sees an empty list.
        /// </summary>
        public StareOperation( Controller controller, bool logToFile, bool logToFileAveraged, int windowSize, int filterWindowSize )
        {
            ArgumentOutOfRangeException.ThrowIfLessThan(windowSize, 1);
            ArgumentOutOfRangeException.ThrowIfLessThan(filterWindowSize, 1);
            Controller = controller;
            LogToFile = logToFile;
            LogToFileAveraged = logToFileAveraged;
            _windowSize = windowSize;
            _filterWindowSize = filterWindowSize;
            _filterWindow = new List<ScanPoint>(filterWindowSize);
            _statsWindowAz = new RollingStat(windowSize);
            _statsWindowEl = new RollingStat(windowSize);
            _statsWindowRange = new RollingStat(windowSize);
            _statsWindowQuality = new RollingStat(windowSize);
        }


        public DateTime TimeStop
        {
            get
            {
                using var lockHolder = _lock.EnterScope();
                return _timeStop;
            }
            private set
            {
                using var lockHolder = _lock.EnterScope();
                _timeStop = value;
            }
        }

        /// <summary>
        /// Before the first run, both times are DateTime.MinValue, so this yields zero.
        /// </summary>
        public TimeSpan ElapsedTime => (IsRunning ? DateTime.Now : TimeStop) - TimeStart;

        private int _numPointsLogged;
        private int _numBytesLogged;

        public int NumPointsLogged
        {
            get
            {
                using var lockHolder = _lock.EnterScope();
                return _numPointsLogged;
            }
            private set
            {
                using var lockHolder = _lock.EnterScope();
                _numPointsLogged = value;
            }
        }

        public int NumBytesLogged
        {
            get
            {
                using var lockHolder = _lock.EnterScope();
                return _numBytesLogged;
            }
            private set
            {
                using var lockHolder = _lock.EnterScope();
                _numBytesLogged = value;
            }
        }

        private bool _isRunning;

        public bool IsRunning
        {
            get
            {
                using var lockHolder = _lock.EnterScope();
                return _isRunning;
            }
            private set
            {
                using var lockHolder = _lock.EnterScope();
                _isRunning = value;
            }
        }

        private bool _logFileFull;

        public bool LogFileFull
        {
            get
            {
                using var lockHolder = _lock.EnterScope();
                return _logFileFull;
            }
            private set
            {
                using var lockHolder = _lock.EnterScope();
                _logFileFull = value;
            }
        }

        /// <summary>
        /// Returns at once if a run is already active. Total stats are not reset here, so they keep
        /// accumulating across runs until ResetTotalStats is called.
        /// </summary>
        public async Task Stare()
        {
            using ( var st = new ScopedTimer( LogManager.GetLogger(), LogLevel.Trace, "Stare" ) )
            {

                if ( IsRunning )
                    return;

                try
                {
                    LogFileFull = false;
                    NumPointsLogged = 0;
                    NumBytesLogged = 0;
                    _pointsSinceAveragedLog = 0;

                    _timeStop = DateTime.MinValue;
                    TimeStart = DateTime.Now;

                    _statsWindowAz.Reset();
                    _statsWindowEl.Reset();
                    _statsWindowRange.Reset();
                    _statsWindowQuality.Reset();
                    _filterWindow.Clear();

                    // A null writer turns LogHeader and LogPoint into no-ops, so the stare runs
                    // without a file.
                    _logStream = LogToFile
                        ? DiagnosticFileIO.TryOpenTextWriter(LastStareLogFileName, "write Stare diagnostic log")
                        : null;

                    LogHeader();

                    // Set only after the stats and the log are ready, so points reported from here
                    // on find everything prepared.
                    IsRunning = true;

                    // A single 24-hour pause keeps the scan alive until it is stopped, it fails,
                    // or that time elapses.
                    TrajectoryRequest traj = new TrajectoryRequestBuilder()
                        .Pause( TimeSpan.FromHours( 24 ) ).ToTrajectoryRequest();

                    // Progress = this routes each batch of points to Report.
                    await Controller.ScanPathAsync( traj, null,
                        new ScanPathAsyncOptions { Progress = this, EnableAdvancedFiltering = false, ProgressPerSegment = false } );
                }
                catch ( Exception exception )
                {
                    // The exception is logged and swallowed, so the returned task still completes
                    // normally.
                    ExceptionHelper.Dismiss( exception, "Stare ScanPathAsync Exception", LogLevel.Error );
                }
                finally
                {
                    // Records the stop time, clears the running flag and closes the log on every
                    // exit path. LogFileFull is also cleared here, so after Stare returns it reads
                    // false even if the limit was hit.
                    TimeStop = DateTime.Now;
                    IsRunning = false;

                    _logStream?.Close();
                    _logStream = null;
                    LogFileFull = false;
                }
            }
        }

        /// <summary>
        /// Does nothing when no run is active. Controller.Stop ends the awaited scan, and Stare's
        /// finally block then finalises the state.
        /// </summary>
        public void Stop()
        {
            using ( new ScopedTimer( LogManager.GetLogger(), LogLevel.Trace, "Stop" ) )
            {

                if ( !IsRunning )
                    return;

                Controller.Stop();
            }
        }

        /// <summary>
        /// Also drops pending filter points and the averaged-log counter, so the next average
        /// starts from fresh points.
        /// </summary>
        public void ResetTotalStats()
        {
            _statsTotalRange.Reset();
            _statsTotalQuality.Reset();

            ResetFilterState();
        }

        public void ResetWindowStats()
        {
            _statsWindowAz.Reset();
            _statsWindowEl.Reset();
            _statsWindowRange.Reset();
            _statsWindowQuality.Reset();

            ResetFilterState();
        }

        private void ResetFilterState()
        {
            _filterWindow.Clear();
            _pointsSinceAveragedLog = 0;
        }

        /// <summary>
        /// Example: with filterWindowSize 3 and windowSize 5, every 3 consecutive finite points
        /// yield one average, and in averaged mode every 5 averages (15 raw points) write one line
        /// of rolling means. The writer is flushed once per batch.
        /// </summary>
        public void Report( IReadOnlyList<ScanPoint> scanPoints )
        {
            foreach ( var pt in scanPoints )
            {
                if ( !IsFinite( pt ) )
                {
                    if ( !LogToFileAveraged )
                        LogPoint( pt );

                    _filterWindow.Clear();
                    continue;
                }

                if ( !LogToFileAveraged )
                    LogPoint( pt );

                _filterWindow.Add( pt );
                if ( _filterWindow.Count >= _filterWindowSize )
                {
                    // Compute average for the filter window
                    var avg = AverageFilterWindow();
                    _filterWindow.Clear();

                    // Total stats are computed on the filtered window averages
                    TotalRangeStats.Update( avg.Range );
                    TotalQualityStats.Update( avg.Quality );

                    // Window stats are updated with the filtered window averages
                    WindowAzStats.Update( avg.Az );
                    WindowElStats.Update( avg.El );
                    WindowRangeStats.Update( avg.Range );
                    WindowQualityStats.Update( avg.Quality );

                    // If averaged LS log is enabled, emit at rolling window boundaries
                    if ( LogToFileAveraged )
                    {
                        // The counter is also zeroed by ResetFilterState, so a reset restarts the
                        // count toward the next averaged line.
                        if ( ++_pointsSinceAveragedLog == _windowSize )
                        {
                            // Writes the rolling means of the last _windowSize averages, with the
                            // index fixed at 0.
                            LogPoint( new AzElRangeQualityIndex( WindowAzStats.Mean, WindowElStats.Mean, WindowRangeStats.Mean, WindowQualityStats.Mean, 0 ) );
                            _pointsSinceAveragedLog = 0;
                        }
                    }
                }
            }

            _logStream?.Flush();
        }

        /// <summary>
        /// Takes the index from the first point in the window and averages all other fields,
        /// including Velocity.
        /// </summary>
        private ScanPoint AverageFilterWindow()
        {
            return new ScanPoint(
                _filterWindow.Average( point => point.Az ),
                _filterWindow.Average( point => point.El ),
                _filterWindow.Average( point => point.Range ),
                _filterWindow.Average( point => point.Quality ),
                _filterWindow[0].Index,
                _filterWindow.Average( point => point.Velocity ) );
        }

        /// <summary>
        /// Velocity is not checked, so a non-finite velocity still enters the average.
        /// </summary>
        private static bool IsFinite(ScanPoint pt)
        {
            return double.IsFinite(pt.Az) && double.IsFinite(pt.El) && double.IsFinite(pt.Range) && double.IsFinite(pt.Quality);
        }

        private void LogHeader()
        {
            if ( _logStream == null )
                return;

            var header = string.Join( ',', new[]
            {
                nameof( AzElRangeQualityIndex.Az ),
                nameof( AzElRangeQualityIndex.El ),
                nameof( AzElRangeQualityIndex.Range ),
                nameof( AzElRangeQualityIndex.Quality ),
                nameof( AzElRangeQualityIndex.Index ),
            } );

            _logStream.WriteLine( header );

            // Estimates 2 bytes per character plus 2 for the newline. The 25-character header
            // counts as 52 bytes.
            NumBytesLogged += header.Length * 2 + 2; // wide chars
        }

        private void LogPoint( AzElRangeQualityIndex aerqi )
        {
            if ( _logStream == null )
                return;

            // G17 writes enough digits for each double to round-trip exactly.
            var line = aerqi.ToCsv(
                format: "G17" ); // maximum precision

            _logStream.WriteLine( line );

            NumBytesLogged += line.Length * 2 + 2; // wide chars
            NumPointsLogged++;

            // Once the estimate reaches the limit, the writer is closed and nulled, and later
            // points are silently dropped for the rest of the run.
            if ( NumBytesLogged >= MaxLogFileSize )
            {
                LogManager.GetLogger().Info( $"Stare Log File reached limit of {MaxLogFileSize / 1024 / 1024}Mb. Stopped logging at {NumPointsLogged} points." );
                _logStream.Close();
                _logStream = null;
                LogFileFull = true;
            }
        }

        /// <summary>
        /// Only stops the scan; the log is closed by Stare's finally block when the awaited scan
        /// returns.
        /// </summary>
        public void Dispose()
        {
            using ( new ScopedTimer( LogManager.GetLogger(), LogLevel.Trace, "Dispose" ) )
            {
                Stop();
            }
        }
    }
}
