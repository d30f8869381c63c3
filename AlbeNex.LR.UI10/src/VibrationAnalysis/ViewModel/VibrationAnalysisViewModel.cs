/*
 * Streams Doppler displacement, velocity and acceleration samples from a controller, keeps rolling
 * buffers of the chosen quantities for a time plot and an FFT, and turns the FFT buffer into a
 * smoothed dB spectrum with its strongest peaks. The stream handler appends each batch under
 * _lockObj, and the public Get methods read the same buffers under that lock, so plotting never
 * sees a half-applied batch. Settings are read from the registry in the constructor, and each
 * setter writes its own value back. The native FFT plan is replaced whenever the FFT size changes
 * and is released in OnClosing. Controller must be set before streaming can start; while
 * streaming, an optional timed log writes every raw sample of all three quantities to a CSV file.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Controller6;
using AlbeNex.LR.Core;
using AlbeNex.LR.UI10.VibrationAnalysis.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace AlbeNex.LR.UI10.VibrationAnalysis.ViewModel
{
    internal class VibrationAnalysisViewModel : ViewModelBase, IClosing, IPlotSource
    {
        /// <summary>
        /// Builds the commands and restores the persisted settings. Each restored value goes
        /// through its property setter, so the setters' side effects run here too: FFTSizeChoice
        /// sets FFTSize and allocates the first native plan, and TimeSeriesChartType clears the
        /// still empty buffers when the stored type differs from the default.
        /// </summary>
        public VibrationAnalysisViewModel()
        {
            // Streaming can be toggled only while the controller's connection reports Connected;
            // CanStartStopStreaming yields false when the controller, session or connection is
            // null.
            StartStopStreamingCommand = new RelayCommand(StartStopStreaming, () => CanStartStopStreaming());
            ResetStatsCommand = new RelayCommand(ResetStats, () => true);
            // Logging is tied to streaming because samples reach the log file only from the stream
            // handler.
            StartStopLoggingCommand = new RelayCommand(StartStopLogging, () => IsStreaming);
            LogCurrentDisplayCommand = new RelayCommand(LogCurrentDisplay, () => !IsStreaming && _timeData?.Count > 0);
            ClearLastLogStatusCommand = new RelayCommand(ClearLastLogStatus, () => true);
            ShowLogFolderCommand = new RelayCommand(ShowLogFolder, () => true);

            // TimeScale is restored before FFTSizeChoice so that a stored SameAsTimeSeries choice
            // takes its FFT size from the restored time window rather than the default one.
            TimeScale = LRRegistry.GetRegValueDouble("VibrationAnalysisTimeScale", 1.0);
            TimeSeriesChartType = LRRegistry.GetRegValueEnum<TimeSeriesType>("VibrationAnalysisTimeSeries", TimeSeriesType.Acceleration);
            FFTSizeChoice = LRRegistry.GetRegValueEnum<FFTSeriesWindowSize>("VibrationAnalysisFFTSizeChoice", FFTSeriesWindowSize.SameAsTimeSeries);
            FFTSeriesChoice = LRRegistry.GetRegValueEnum<FFTSeriesType>("VibrationAnalysisFFTSeriesChoice", FFTSeriesType.SameAsTimeSeries);
            FFTWindowType = LRRegistry.GetRegValueEnum<FFTWindowType>("VibrationAnalysisFFTWindowType", FFTWindowType.Hamming);

            LogDuration = LRRegistry.GetRegValueInt("VibrationAnalysisLogDuration", 5);

            FFTWindowSmoothing = LRRegistry.GetRegValueInt("VibrationAnalysisFFTWindowSmoothing", 3);
            // This writes a static threshold on FFTPeakInterpolator, so the value is shared by
            // every user of that class in the process.
            FFTPeakDetectionThreshold = LRRegistry.GetRegValueDouble("VibrationAnalysisFFTPeakDetectionThreshold", 0.15);

            FFTNoiseFloor = LRRegistry.GetRegValueDouble("VibrationAnalysisFFTNoiseFloor", -100.0);
            MaxNumPeakFrequencies = LRRegistry.GetRegValueInt("VibrationAnalysisMaxNumPeakFrequencies", 3);

            PeakFrequencies = new ObservableCollection<PeakFreqInfo>();

            // A weak subscription lets the DisplayFormat singleton raise the event without keeping
            // this view model alive.
            WeakEventManager<DisplayFormat, DisplayFormatChangedEventArgs>.AddHandler(DisplayFormat.TheInstance, "DisplayFormatChanged", OnDisplayFormatChanged);
            // The factor converts incoming samples to the user's linear units; a missing
            // DisplayFormat leaves samples unscaled at 1.0.
            UOLMFactor = DisplayFormat.TheInstance?.LinearConversionToUserUnits ?? 1.0;
        }

        private ClrController _controller;
        public ClrController Controller
        {
            get { return _controller; }
            // Replacing the controller first stops any running stream on the old one and detaches
            // its connection handlers, then attaches the same handlers to the new connection;
            // assigning null only detaches.
            set
            {
                if (_controller != null)
                {
                    if (IsStreaming)
                    {
                        // Stopping here, while _controller still refers to the old controller,
                        // sends StopAll and the unsubscribe to the controller that is actually
                        // streaming.
                        StartStopStreaming();
                    }
                    WeakEventManager<IConnection, System.EventArgs>.RemoveHandler(_controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                    WeakEventManager<IConnection, System.EventArgs>.RemoveHandler(_controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
                }

                _controller = value;
                if (_controller != null)
                {
                    WeakEventManager<IConnection, System.EventArgs>.AddHandler(_controller.Session.Connection, "OnConnect", Connection_OnConnectionStateChanged);
                    WeakEventManager<IConnection, System.EventArgs>.AddHandler(_controller.Session.Connection, "OnDisconnect", Connection_OnConnectionStateChanged);
                }

            }
        }

        /// <summary>
        /// Handles both connect and disconnect events but acts only when streaming and the
        /// connection now reports not connected; it drops the data handler and clears the streaming
        /// flag without calling StopAll on the connection.
        /// </summary>
        private void Connection_OnConnectionStateChanged(object sender, System.EventArgs e)
        {
            if (IsStreaming && Controller.Session.Connection.Connected == false)
            {
                Controller.OnDopplerAccelerationStreamData -= OnDopplerAccelerationStreamData;
                IsStreaming = false;
            }
        }

        /// <summary>
        /// Refreshes the unit-dependent labels and the scaling factor. The new factor applies only
        /// to samples that arrive afterwards; values already in the buffers keep the scale they
        /// were stored with.
        /// </summary>
        private void OnDisplayFormatChanged(object sender, DisplayFormatChangedEventArgs args)
        {
            RaisePropertyChanged("UOLM");
            RaisePropertyChanged("TimeSeriesYAxisLabel");
            RaisePropertyChanged("FFTYAxisLabel");
            UOLMFactor = DisplayFormat.TheInstance?.LinearConversionToUserUnits ?? 1.0;

        }

        /// <summary>
        /// Receives plot updates and message boxes and supplies the dispatcher used to post work
        /// from the stream handler; every use is null-guarded, so the view model still runs when no
        /// sink is attached.
        /// </summary>
        public IPlot PlotSink { get; set; }
        public string UOLM
        {
            get
            {
                return DisplayFormat.TheInstance?.LinearUnitsSuffix?.Trim();
            }
        }

        /// <summary>
        /// Read by the stream handler for every batch; a value of exactly 1.0 skips the scaling
        /// pass.
        /// </summary>
        public double UOLMFactor
        {
            get { return _uolmFactor; }
            set
            {
                _uolmFactor = value;
            }
        }

        /// <summary>
        /// Builds the axis caption from the unit suffix; for example, a suffix of mm gives Vel
        /// (mm/s) or Acc (mm/s^2).
        /// </summary>
        public string TimeSeriesYAxisLabel
        {
            get
            {
                switch (TimeSeriesChartType)
                {
                    case TimeSeriesType.Displacement:
                        return "Disp (" + DisplayFormat.TheInstance?.LinearUnitsSuffix?.Trim() + ")";
                    case TimeSeriesType.Velocity:
                        return "Vel (" + DisplayFormat.TheInstance.LinearUnitsSuffix.Trim() + "/s)";
                    case TimeSeriesType.Acceleration:
                        return "Acc (" + DisplayFormat.TheInstance.LinearUnitsSuffix.Trim() + "/s^2)";
                    default:
                        return "??";
                }
            }
        }

        public string FFTYAxisLabel
        {
            get
            {
                // SameAsTimeSeries is resolved to the quantity currently on the time plot before
                // the caption is chosen; an explicit FFT choice ignores the time series type.
                var d = FFTSeriesChoice;
                if (d == FFTSeriesType.SameAsTimeSeries)
                {
                    switch (TimeSeriesChartType)
                    {
                        case TimeSeriesType.Displacement:
                            d = FFTSeriesType.Displacement;
                            break;
                        case TimeSeriesType.Velocity:
                            d = FFTSeriesType.Velocity;
                            break;
                        case TimeSeriesType.Acceleration:
                            d = FFTSeriesType.Acceleration;
                            break;
                        default:
                            throw ExceptionHelper.Log(new ArgumentException($"Unknown time series chart type '{d}'"));
                    }
                }

                switch (d)
                {
                    case FFTSeriesType.Displacement:
                        return "Disp Response (dB)";
                    case FFTSeriesType.Velocity:
                        return "Vel Response (dB)";
                    case FFTSeriesType.Acceleration:
                        return "Acc Response (dB)";
                    default:
                        return "??";
                }
            }
        }

        /// <summary>
        /// Number of samples fed into each FFT; it stays 0 until FFTSizeChoice first assigns
        /// FFTSize.
        /// </summary>
        private int _fftSize = 0;




        private bool _isStreaming = false;
        public bool IsStreaming
        {
            get { return _isStreaming; }
            // Set only by StartStopStreaming and the disconnect handler.
            private set
            {
                if (_isStreaming != value)
                {
                    _isStreaming = value;
                    RaisePropertyChanged("IsStreaming");
                }
            }
        }

        /// <summary>
        /// Seconds of stream data received since the last reset, advanced by batch size over the
        /// 4000 Hz rate; a 400-sample batch adds 0.1 s.
        /// </summary>
        private double _timePlotEndTime = 0;

        private TimeSeriesType _timeSeriesChartType = TimeSeriesType.Acceleration;
        public TimeSeriesType TimeSeriesChartType
        {
            get { return _timeSeriesChartType; }
            set
            {
                // Changing the plotted quantity discards both buffers and the FFT averaging
                // history under the lock. This keeps samples of different quantities out of one
                // plot or one FFT, even when the FFT series is chosen explicitly.
                if (_timeSeriesChartType != value)
                {
                    _timeSeriesChartType = value;

                    lock (_lockObj)
                    {
                        _timeData.Clear();
                        _fftData.Clear();
                        _fftHistory.Reset();
                    }
                    LRRegistry.SetRegValueEnum<TimeSeriesType>("VibrationAnalysisTimeSeries", _timeSeriesChartType);
                    RaisePropertyChanged("TimeSeriesChartType");
                    RaisePropertyChanged("TimeSeriesYAxisLabel");
                    RaisePropertyChanged("FFTYAxisLabel");
                }
            }
        }


        /// <summary>
        /// Maps a time window to the number of samples it spans at 4000 samples per second; for
        /// example, Window_1_16 is 0.0625 s × 4000 = 250 samples. An unmapped value throws.
        /// </summary>
        private int TimeScaleToFFTSize(TimeSeriesWindowSize ws)
        {
            switch (ws)
            {
                case TimeSeriesWindowSize.Window_1_16:
                    return 250;
                case TimeSeriesWindowSize.Window_1_8:
                    return 500;
                case TimeSeriesWindowSize.Window_1_4:
                    return 1000;
                case TimeSeriesWindowSize.Window_1_2:
                    return 2000;
                case TimeSeriesWindowSize.Window_1:
                    return 4000;
                case TimeSeriesWindowSize.Window_2:
                    return 8000;
                default:
                    throw new ArgumentException("Unknown TimeSeriesWindowSize");
            }
        }

        /// <summary>
        /// Starts at -1, so the first assignment is never treated as unchanged and always runs the
        /// switch that sets FFTSize.
        /// </summary>
        private FFTSeriesWindowSize _fftSizeChoice = (FFTSeriesWindowSize)(-1);

        public FFTSeriesWindowSize FFTSizeChoice
        {
            get { return _fftSizeChoice; }
            set
            {
                // Only a real change recomputes FFTSize and persists the choice. SameAsTimeSeries
                // takes its size from the current time window, and the TimeSeriesWindowSizeChoice
                // setter keeps it in step afterwards.
                if (value != _fftSizeChoice)
                {
                    _fftSizeChoice = value;

                    switch (value)
                    {
                        case FFTSeriesWindowSize.SameAsTimeSeries:
                            FFTSize = TimeScaleToFFTSize(TimeSeriesWindowSizeChoice);
                            break;
                        case FFTSeriesWindowSize.Window_250:
                            FFTSize = 250;
                            break;
                        case FFTSeriesWindowSize.Window_500:
                            FFTSize = 500;
                            break;
                        case FFTSeriesWindowSize.Window_1000:
                            FFTSize = 1000;
                            break;
                        case FFTSeriesWindowSize.Window_2000:
                            FFTSize = 2000;
                            break;
                        case FFTSeriesWindowSize.Window_4000:
                            FFTSize = 4000;
                            break;
                        case FFTSeriesWindowSize.Window_8000:
                            FFTSize = 8000;
                            break;
                        default:
                            throw new ArgumentException("Unknown FFTSeriesWindowSize");
                    }

                    LRRegistry.SetRegValueEnum("VibrationAnalysisFFTSizeChoice", value);
                }
            }
        }


        private FFTSeriesType _fftSeries;
        public FFTSeriesType FFTSeriesChoice
        {
            get
            {
                lock (_lockObj)
                {
                    return _fftSeries;
                }
            }
            set
            {
                lock (_lockObj)
                {
                    if (_fftSeries != value)
                    {
                        Set(ref _fftSeries, value); //"FFTSeriesChoice"
                        // Reading FFTSeriesChoice back re-enters _lockObj, which Monitor locks
                        // allow.
                        LRRegistry.SetRegValueEnum<FFTSeriesType>("VibrationAnalysisFFTSeriesChoice", FFTSeriesChoice);
                        RaisePropertyChanged("FFTYAxisLabel");
                    }
                    // The FFT buffer and history are cleared on every assignment, even an
                    // unchanged one, so re-selecting the same series restarts the spectrum.
                    _fftData.Clear();
                    _fftHistory.Reset();
                }
            }
        }


        private int FFTSize
        {
            get
            {
                lock (_lockObj)
                {
                    return _fftSize;
                }
            }
            set
            {
                lock (_lockObj)
                {
                    // Resizing clears the FFT buffer and sizes the result array to the N/2+1 bins
                    // of a real FFT; for example, 4000 samples give 2001 bins. The window,
                    // frequency span and history width are not rebuilt here; GetCurFFT rebuilds
                    // them when their length no longer matches.
                    if (_fftSize == value)
                    {
                        return;
                    }
                    _fftData.Clear();
                    _fftSize = value;
                    _cpxResult = new Complex[(value / 2) + 1];

                    // The old plan is freed before the new one is allocated; on the first resize
                    // _fftPlan is still IntPtr.Zero.
                    Video10Dll.FreeFFTR(_fftPlan);
                    _fftPlan = Video10Dll.AllocFFTR(_fftSize);

                    RaisePropertyChanged("FFTSize");
                }
            }
        }


        /// <summary>
        /// Native real-FFT plan owned by this instance; IntPtr.Zero means no plan, which makes
        /// GetCurFFT return null.
        /// </summary>
        private IntPtr _fftPlan = IntPtr.Zero;



        /// <summary>
        /// Sample rate of the stream in samples per second, used for the frequency axis and for
        /// converting batch sizes to seconds.
        /// </summary>
        private const double c_accDataRate = 4000.0;

        public TimeSeriesWindowSize TimeSeriesWindowSizeChoice
        {
            get
            {
                // Recovers the window from TimeScale by exact comparison. This is reliable because
                // every allowed scale is a power of two and stored exactly; any other value
                // restored into TimeScale throws here.
                double t = TimeScale;

                if (t == 0.0625) return TimeSeriesWindowSize.Window_1_16;
                if (t == 0.125) return TimeSeriesWindowSize.Window_1_8;

                if (t == 0.25) return TimeSeriesWindowSize.Window_1_4;
                if (t == 0.5) return TimeSeriesWindowSize.Window_1_2;

                if (t == 1.0) return TimeSeriesWindowSize.Window_1;
                if (t == 2.0) return TimeSeriesWindowSize.Window_2;

                throw new ArgumentException("Unknown time series window size");
            }
            set
            {
                // The comparison calls the getter first, so an unknown TimeScale throws before
                // anything changes. After TimeScale is set, an FFT that follows the time series is
                // resized to match.
                if (value != TimeSeriesWindowSizeChoice)
                {
                    switch (value)
                    {
                        case TimeSeriesWindowSize.Window_1_16:
                            TimeScale = 0.0625;
                            break;
                        case TimeSeriesWindowSize.Window_1_8:
                            TimeScale = 0.125;
                            break;
                        case TimeSeriesWindowSize.Window_1_4:
                            TimeScale = 0.25;
                            break;
                        case TimeSeriesWindowSize.Window_1_2:
                            TimeScale = 0.5;
                            break;
                        case TimeSeriesWindowSize.Window_1:
                            TimeScale = 1.0;
                            break;
                        case TimeSeriesWindowSize.Window_2:
                            TimeScale = 2.0;
                            break;
                        default:
                            throw new ArgumentException("Unknown time series window size");
                    }

                    RaisePropertyChanged("TimeSeriesWindowSizeChoice");

                    if (FFTSizeChoice == FFTSeriesWindowSize.SameAsTimeSeries)
                    {
                        FFTSize = TimeScaleToFFTSize(value);
                    }
                }
            }
        }

        private double _timeScale = 1.0;
        /// <summary>
        /// Capacity of the time-plot buffer, TimeScale × 4096 samples; for example, 0.5 gives 2048
        /// and 2.0 gives 8192.
        /// </summary>
        private int _accSize = 4096;
        private double TimeScale
        {
            get
            {
                return _timeScale;
            }
            set
            {
                lock (_lockObj)
                {
                    if (_timeScale == value)
                    {
                        return;
                    }
                    // Setting the scale also sets the time buffer capacity and persists the value;
                    // the buffer is trimmed to the new capacity only when the next batch arrives.
                    _timeScale = value;
                    _accSize = (int)(_timeScale * 4096.0);

                    LRRegistry.SetRegValueDouble("VibrationAnalysisTimeScale", _timeScale);
                    RaisePropertyChanged("TimeScale");
                }
            }
        }

        /// <summary>
        /// Guards the sample buffers, the FFT state, the log writer and the log timing. These are
        /// shared by the stream handler, the plot accessors and the UI setters.
        /// </summary>
        private readonly object _lockObj = new object();
        private readonly List<double> _timeData = new List<double>();
        private readonly List<double> _fftData = new List<double>();
        /// <summary>
        /// Collects successive dB spectra and exposes their moving mean, which is what gets plotted
        /// and searched for peaks.
        /// </summary>
        private readonly FFTMovingWindowAverage _fftHistory = new FFTMovingWindowAverage();
        /// <summary>
        /// Output of the native FFT with N/2+1 bins, overwritten by each GetCurFFT call.
        /// </summary>
        private Complex[] _cpxResult;
        /// <summary>
        /// A null value forces GetCurFFT to rebuild the window, frequency span and history width on
        /// its next call.
        /// </summary>
        private double[] _windowCoefficients;
        private double[] _fSpan;
        /// <summary>
        /// Per-bin offsets added to the dB spectrum when fall-off compensation is on.
        /// </summary>
        private double[] _fFallOffComp;
        /// <summary>
        /// One colour per peak, cached until the peak count changes.
        /// </summary>
        private Color[] _colors;

        private FFTWindowType _fftWindowType = FFTWindowType.Hamming;

        private double _uolmFactor = 1.0;

        public FFTWindowType FFTWindowType
        {
            get
            {
                lock (_lockObj)
                {
                    return _fftWindowType;
                }
            }
            set
            {
                lock (_lockObj)
                {
                    if (_fftWindowType == value)
                    {
                        return;
                    }
                    // A new window type drops the cached coefficients, and GetCurFFT recomputes
                    // them on its next call.
                    _fftWindowType = value;
                    LRRegistry.SetRegValueEnum("VibrationAnalysisFFTWindowType", value);
                    _windowCoefficients = null;
                    RaisePropertyChanged("FFTWindowType");
                }
            }
        }


        private int _fftWindowSmoothing = 1;
        public int FFTWindowSmoothing
        {
            get { return _fftWindowSmoothing; }
            set
            {
                if (FFTWindowSmoothing == value)
                {
                    return;
                }
                _fftWindowSmoothing = value;
                LRRegistry.SetRegValueInt("VibrationAnalysisFFTWindowSmoothing", value);
                RaisePropertyChanged("FFTWindowSmoothing");

                // The new size is passed on to the averaging history after it is persisted.
                _fftHistory.MovingWindowSize = value;
            }
        }

        public double FFTPeakDetectionThreshold
        {
            get { return FFTPeakInterpolator.TruePeakThreshold; }
            set
            {
                if (FFTPeakInterpolator.TruePeakThreshold != value)
                {
                    FFTPeakInterpolator.TruePeakThreshold = value;
                    RaisePropertyChanged("FFTPeakDetectionThreshold");
                    LRRegistry.SetRegValueDouble("VibrationAnalysisFFTPeakDetectionThreshold", value);
                }
            }
        }

        private double _fftNoiseFloor = -100.0;
        /// <summary>
        /// Lower clamp in dB applied to every spectrum bin in GetCurFFT; with -100, anything weaker
        /// is plotted as -100.
        /// </summary>
        public double FFTNoiseFloor
        {
            get { return _fftNoiseFloor; }
            set
            {
                if (_fftNoiseFloor != value)
                {
                    _fftNoiseFloor = value;
                    RaisePropertyChanged("FFTNoiseFloor");
                    LRRegistry.SetRegValueDouble("VibrationAnalysisFFTNoiseFloor", value);
                }
            }
        }


        private int _maxNumPeakFrequencies = 3;
        /// <summary>
        /// Upper bound on the number of peaks requested from FFTPeakInterpolator; PeakFrequencies
        /// grows or shrinks to however many peaks it returns.
        /// </summary>
        public int MaxNumPeakFrequencies
        {
            get
            {
                return _maxNumPeakFrequencies;
            }
            set
            {
                if (value != MaxNumPeakFrequencies)
                {
                    Set(ref _maxNumPeakFrequencies, value);
                    LRRegistry.SetRegValueInt("VibrationAnalysisMaxNumPeakFrequencies", value);
                }
            }
        }

        /// <summary>
        /// GetCurFFT updates this collection entry by entry rather than replacing it, so bindings
        /// keep the same instance.
        /// </summary>
        public ObservableCollection<PeakFreqInfo> PeakFrequencies { get; private set; }

        public ICommand StartStopStreamingCommand { get; private set; }

        private void StartStopStreaming()
        {
            // Starting subscribes before asking the controller to stream, so the first batch
            // cannot arrive unhandled. A result above zero counts as success; any other result
            // unsubscribes again and reports the error text. Stopping calls StopAll, unsubscribes
            // and ends any log in progress.
            if (!IsStreaming)
            {
                Controller.OnDopplerAccelerationStreamData += OnDopplerAccelerationStreamData;
                // All three streams are requested whatever the plotted quantity, because the FFT
                // may use a different quantity and the log writes all three.
                int res = Controller.MeasureDopplerAcceleration(1024,
                                                  DopplerAccelerationStreamFlags.Displacement
                                                  | DopplerAccelerationStreamFlags.Velocity
                                                  | DopplerAccelerationStreamFlags.Acceleration, null);
                if (res > 0)
                {
                    IsStreaming = true;
                    return;
                }
                Controller.OnDopplerAccelerationStreamData -= OnDopplerAccelerationStreamData;
                string msg = "Error starting vibration analysis: " + ErrorLookup.ErrorToString((ClrError)res);
                AlbeNex.LR.Common.LogManager.GetLogger().WarnFormat(msg);
                PlotSink?.ShowMessageBox(msg, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            Controller.StopAll();
            Controller.OnDopplerAccelerationStreamData -= OnDopplerAccelerationStreamData;
            IsStreaming = false;
            // Setting the end time to now before clearing IsLogging keeps LoggingSecondsRemaining
            // at zero after the stop.
            LogEndTime = DateTime.Now;
            IsLogging = false;
        }

        /// <summary>
        /// Fills a two-term cosine window c0 + c1·cos(2πi/(N−1)). For Hamming with N = 5, the ends
        /// are 0.54 − 0.46 = 0.08 and the centre (i = 2, x = π) is 0.54 + 0.46 = 1.0; Hanning runs
        /// from 0 to 1 in the same way.
        /// </summary>
        static void SineExpansion(double c0, double c1, double[] coeffs)
        {
            int N = coeffs.Length;
            for (uint i = 0; i < N; i++)
            {
                double x = (2 * Math.PI * i) / (N - 1);
                coeffs[i] = c0 + c1 * Math.Cos(x);
            }
        }

        private double[] CalcWindowCoefficients(FFTWindowType windowType, int sz)
        {
            double[] ret = new double[sz];

            // Rectangular and None give the same all-ones window; an unknown type is logged and
            // thrown.
            switch (windowType)
            {
                case FFTWindowType.Rectangular:
                case FFTWindowType.None:
                    Parallel.For(0, sz, i => ret[i] = 1.0);
                    break;
                case FFTWindowType.Hamming:
                    SineExpansion(0.54, -0.46, ret);
                    break;
                case FFTWindowType.Hanning:
                    SineExpansion(0.5, -0.5, ret);
                    break;
                default:
                    throw ExceptionHelper.Log(new Exception("Unknown window type"));
            }

            return ret;
        }

        /// <summary>
        /// Spreads the N/2+1 bin frequencies evenly from 0 to Nyquist. With N = 4000 at 4000 Hz
        /// there are 2001 bins 1 Hz apart; with N = 250 there are 126 bins 2000/125 = 16 Hz apart.
        /// The size is read from _fftSize, so the caller holds the lock.
        /// </summary>
        private Tuple<double[], double[]> CalcFreqSpan(double samplingFreq)
        {
            int sz = _fftSize / 2 + 1;
            double[] result = new double[sz];
            double[] falloff_compensation = new double[sz];

            double nyquistFrequency = samplingFreq / 2.0;
            double increment = nyquistFrequency / (sz - 1.0);

            Parallel.For(0, sz, i =>
               {
                   result[i] = increment * i;
                   // The compensation exp(0.0018·f) is later added directly to the dB value: 1.0
                   // at DC, about 6.05 at 1000 Hz and about 36.6 at 2000 Hz.
                   falloff_compensation[i] = Math.Exp(0.0018 * result[i]);
               });
            return new Tuple<double[], double[]>(result, falloff_compensation);
        }

        /// <summary>
        /// Returns null until the FFT buffer holds exactly FFTSize samples, which takes several
        /// batches after a reset or resize. Otherwise it windows the buffer and runs the native
        /// real FFT, then scales the result and converts it to dB. It feeds the spectrum into the
        /// averaging history, refreshes PeakFrequencies from the average, and returns the frequency
        /// axis together with that average.
        /// </summary>
        public Tuple<double[], double[]> GetCurFFT()
        {
            double[] windowedTimeSeries;
            int fftSize;

            lock (_lockObj)
            {
                if (_fftData.Count() != _fftSize)
                {
                    return null;
                }

                // The coefficients, frequency axis and history width are rebuilt together whenever
                // the size or window type changed, so all per-bin arrays keep the same length.
                if (_windowCoefficients == null || _windowCoefficients.Length != _fftSize)
                {
                    _windowCoefficients = CalcWindowCoefficients(FFTWindowType, _fftSize);
                    var a = CalcFreqSpan(c_accDataRate);
                    _fSpan = a.Item1;
                    _fFallOffComp = a.Item2;
                    _fftHistory.FFTSize = _fSpan.Length;
                }

                // The window is applied to a fresh array, so the buffer keeps the raw samples for
                // the next call.
                windowedTimeSeries = new double[_windowCoefficients.Length];
                Parallel.For(0, _windowCoefficients.Length, i =>
                {
                    windowedTimeSeries[i] = _fftData[i] * _windowCoefficients[i];
                });

                if (_fftPlan == IntPtr.Zero)
                {
                    return null;
                }
                Video10Dll.FFTR(_fftPlan, windowedTimeSeries, _cpxResult);

                fftSize = FFTSize;

                // Scales each bin by √2/N to give the RMS amplitude per frequency. With a
                // rectangular window, a sine of amplitude A in an exact bin gives |X| = A·N/2, and
                // √2/N × A·N/2 = A/√2.
                for (int i=0; i<fftSize / 2 + 1; i++ )
                {
                    _cpxResult[i] = new Complex(_cpxResult[i].Real * Math.Sqrt(2) / fftSize, _cpxResult[i].Imaginary * Math.Sqrt(2) / fftSize);
                }

                // DC and Nyquist have no mirrored partner, so the √2 is divided back out, leaving
                // |X|/N; their imaginary parts are set to zero.
                _cpxResult[0] = new Complex(_cpxResult[0].Real / Math.Sqrt(2), 0);
                _cpxResult[fftSize / 2] = new Complex(_cpxResult[fftSize / 2].Real / Math.Sqrt(2), 0);
                                
                // Compensation is indexed per bin; the compensation array has the same N/2+1
                // length as the result.
                var fftMag = ToMagnitudeDBV(_cpxResult, compensateLRFalloff:true, noiseFloor: FFTNoiseFloor);

                _fftHistory.OnNewFFT(fftMag);

                // Peaks are searched in the averaged spectrum rather than the latest one, with
                // quadratic interpolation between bins.
                Tuple<double, double>[] topN = FFTPeakInterpolator.InterpolateTopN(fftMagnitudes: null, 
                    sampleMagnitudes: _fftHistory.MovingMean, xValues: _fSpan, 
                    numPeaks: MaxNumPeakFrequencies, 
                    interp: FFTPeakInterpolator.Algorithm.Quadratic);

                // Existing entries are overwritten by index and extra ones are appended, then any
                // surplus is removed from the end. The list ends with exactly topN.Length entries,
                // numbered from 1.
                for (int i = 0; i < topN.Length; ++i)
                {
                    var spk = new PeakFreqInfo { Num = i + 1, Freq = topN[i].Item1, Power = topN[i].Item2 };
                    if (i >= PeakFrequencies.Count)
                    {
                        PeakFrequencies.Add(spk);
                    }
                    else
                    {
                        PeakFrequencies[i] = spk;
                    }
                }

                while (PeakFrequencies.Count > topN.Length)
                {
                    PeakFrequencies.RemoveAt(PeakFrequencies.Count - 1);
                }

                return new Tuple<double[], double[]>(_fSpan, _fftHistory.MovingMean);
            }
        }

        /// <summary>
        /// 10·log10(re² + im²) equals 20·log10|z|, giving amplitude in dB. A zero bin becomes
        /// Double.Epsilon, about −3233 dB, instead of −∞; the noise floor then lifts it, while the
        /// default floor of −∞ leaves it at that value.
        /// </summary>
        public double[] ToMagnitudeDBV(Complex[] rawFFT, bool compensateLRFalloff = false, double noiseFloor = Double.NegativeInfinity)
        {
            uint sz = (uint)rawFFT.Length;
            double[] mag = new double[sz];

            Parallel.For(0, sz, i =>
            {
                double d = rawFFT[i].Real * rawFFT[i].Real + rawFFT[i].Imaginary * rawFFT[i].Imaginary;
                if (d <= 0.0)
                {
                    d = Double.Epsilon;
                }
                mag[i] = 10.0 * Math.Log10(d);
                if (compensateLRFalloff)
                {
                    mag[i] += _fFallOffComp[i];
                }
                if (mag[i] < noiseFloor)
                {
                    mag[i] = noiseFloor;
                }
            });

            return mag;
        }

        /// <summary>
        /// Sequential variant that takes 20·log10 of Complex.Magnitude directly. It uses the same
        /// Epsilon substitute for zero but applies no fall-off compensation and no floor.
        /// </summary>
        public static double[] ToMagnitudeDBV2(Complex[] rawFFT)
        {
            uint sz = (uint)rawFFT.Length;
            double[] mag = new double[sz];

            for (uint i = 0; i < sz; i++)
            {
                double z = rawFFT[i].Magnitude;
                if (z <= 0.0)
                {
                    z = Double.Epsilon;
                }
                mag[i] = 20.0 * Math.Log10(z);
            }

            return mag;
        }

        /// <summary>
        /// Returns a copy of the time buffer with times running from −TimeScale towards 0. With
        /// 4096 samples and TimeScale 1, sample 0 is at −1 s, sample 2048 at −0.5 s and the last at
        /// −1/4096 s, so the newest sample sits just before 0.
        /// </summary>
        public Tuple<double[], double[]> GetCurAccel()
        {
            double[] times;
            lock (_lockObj)
            {
                double[] accels = _timeData.ToArray();
                times = new double[accels.Length];
                double len = (double)accels.Length;
                Parallel.For(0, times.Length, i =>
                {
                    times[i] = -TimeScale * (1.0 - (double)i / len);
                });
                return new Tuple<double[], double[]>(times, accels);
            }
        }

        /// <summary>
        /// Reads PeakFrequencies as last written by GetCurFFT and returns three empty arrays when
        /// there are no peaks. Colours cycle through IntegerToColorConverter.TheColors by index,
        /// and the cached array itself is returned, so callers share it.
        /// </summary>
        public Tuple<double[], double[], Color[]> GetPeakFrequencies()
        {
            lock (_lockObj)
            {
                if (PeakFrequencies.Count == 0)
                {
                    return new Tuple<double[], double[], Color[]>(new double[0], new double[0], new Color[0]);
                }

                if (_colors == null || _colors.Length != PeakFrequencies.Count)
                {
                    _colors = new Color[PeakFrequencies.Count];

                    for (int i = 0; i < PeakFrequencies.Count; ++i)
                    {
                        _colors[i] = IntegerToColorConverter.TheColors[i % IntegerToColorConverter.TheColors.Length];
                    }
                }

                double[] f = PeakFrequencies.Select(x => x.Freq).ToArray();
                double[] p = PeakFrequencies.Select(x => x.Power).ToArray();
                return new Tuple<double[], double[], Color[]>(f, p, _colors);
            }
        }



        /// <summary>
        /// Handles one batch. It appends the plotted quantity to the time buffer and the chosen FFT
        /// quantity to the FFT buffer, scales the new tail into user units, and trims both buffers
        /// from the front to their capacities. While a log is open, it also writes the batch to the
        /// file.
        /// </summary>
        private void OnDopplerAccelerationStreamData(object sender, ClrEventArgsTxn<ITxnClrDopplerAccelerationStreamData> e)
        {
            lock (_lockObj)
            {
                List<double> coordData = null;

                // An unknown time series type throws; an unknown FFT series in the next switch
                // adds nothing to the FFT buffer.
                switch (TimeSeriesChartType)
                {
                    case TimeSeriesType.Acceleration:
                        coordData = e.Txn.Streams[DopplerAccelerationStreamFlags.Acceleration];
                        break;
                    case TimeSeriesType.Velocity:
                        coordData = e.Txn.Streams[DopplerAccelerationStreamFlags.Velocity];
                        break;
                    case TimeSeriesType.Displacement:
                        coordData = e.Txn.Streams[DopplerAccelerationStreamFlags.Displacement];
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException("unknown TimeSeriesType");
                }

                switch (FFTSeriesChoice)
                {
                    case FFTSeriesType.SameAsTimeSeries:
                        _fftData.AddRange(coordData);
                        break;
                    case FFTSeriesType.Acceleration:
                        _fftData.AddRange(e.Txn.Streams[DopplerAccelerationStreamFlags.Acceleration]);
                        break;
                    case FFTSeriesType.Velocity:
                        _fftData.AddRange(e.Txn.Streams[DopplerAccelerationStreamFlags.Velocity]);
                        break;
                    case FFTSeriesType.Displacement:
                        _fftData.AddRange(e.Txn.Streams[DopplerAccelerationStreamFlags.Displacement]);
                        break;
                }

                _timeData.AddRange(coordData);

                // Only the last e.Txn.Count entries are new, so only those are scaled; this relies
                // on each stream list carrying Txn.Count samples.
                if (UOLMFactor != 1.0)
                {
                    Parallel.For(_timeData.Count - e.Txn.Count, _timeData.Count, i =>
                   {
                       _timeData[i] = _timeData[i] * UOLMFactor;
                   });

                    Parallel.For(_fftData.Count - e.Txn.Count, _fftData.Count, i =>
                    {
                        _fftData[i] = _fftData[i] * UOLMFactor;
                    });

                }

                _timePlotEndTime += e.Txn.Count / c_accDataRate;

                // The oldest samples are dropped first: with a capacity of 4096 and 4500 samples
                // after appending, the first 404 are removed.
                if (_timeData.Count > _accSize)
                {
                    _timeData.RemoveRange(0, _timeData.Count - _accSize);
                }

                // The FFT buffer is trimmed the same way, so once it is full GetCurFFT always sees
                // the latest FFTSize samples.
                if (_fftData.Count > _fftSize)
                {
                    _fftData.RemoveRange(0, _fftData.Count - _fftSize);
                }

                if (_logStream != null)
                {
                    // Because of rounding, batches arriving up to about half a second past the end
                    // time are still written; for example, −0.4 s rounds to 0.
                    var numLogginSecs = (int)Math.Round((_logEndTime - DateTime.Now).TotalSeconds);
                    if (numLogginSecs >= 0)
                    {
                        LastLogStatusMessage = $"Logging for {numLogginSecs} more second(s) to {Path.GetFileName(_currentLogFilename)}";
                        var txn = e.Txn;
                        for (int i = 0; i < txn.Count; ++i) // ITxnClrDopplerAccelerationStreamData.Count
                        {
                            // Values come from the transaction rather than the buffers, so the log
                            // holds raw, unscaled values of all three quantities. The R format
                            // writes each double so that it reads back exactly.
                            string sLog = $"{txn.Streams[DopplerAccelerationStreamFlags.Displacement][i]:R},{txn.Streams[DopplerAccelerationStreamFlags.Velocity][i]:R},{txn.Streams[DopplerAccelerationStreamFlags.Acceleration][i]:R}";
                            _logStream.WriteLine(sLog);
                        }
                    }
                    else
                    {
                        // Once the end time has passed, the stop is posted to the dispatcher
                        // instead of run inside the lock; StartStopLogging then sees IsLogging
                        // true and closes the file.
                        PlotSink?.Dispatcher?.BeginInvoke(new Action(StartStopLogging)); // this will auto stop log file, we do NOT really start.
                    }
                }
            }
        }


        private double DisplacementOffset
        {
            get;
            set;
        }

        public ICommand ResetStatsCommand { get; private set; }

        private void ResetStats()
        {
            // Empties both buffers and the time counter under the lock, then blanks both plots and
            // clears the peak list outside it.
            lock (_lockObj)
            {
                _fftData.Clear();
                _timeData.Clear();
                _timePlotEndTime = 0.0;
            }
            if (PlotSink != null)
            {
                PlotSink.PlotFft(new double[0], new double[0]);
                PlotSink.PlotAcc(new double[0]);
            }
            PeakFrequencies.Clear();
        }

        private string GetLogFileDirectory()
        {
            // The folder sits under the user's Personal (Documents) folder; CreateDirectory does
            // nothing when it already exists.
            var directory = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    @"AlbeNex\Vibration Analysis Log Files");
            Directory.CreateDirectory(directory);
            return directory;
        }

        private string GenerateLogFilename()
        {
            // The name is stamped to the second from local time. Two logs started within the same
            // second get the same name, and because the file is opened without append, the later
            // one replaces the earlier.
            var tNow = DateTime.Now;

            string filename = $"VibrationAnalysisRawDataLog-{tNow.Year}-{tNow.Month:D2}-{tNow.Day:D2}-{tNow.Hour:D2}-{tNow.Minute:D2}-{tNow.Second:D2}.csv";

            return Path.Combine(GetLogFileDirectory(), filename);
        }

        private string _currentLogFilename = null;
        private StreamWriter _logStream = null;

        private bool _isLogging = false;
        public bool IsLogging
        {
            get { return _isLogging; }
            set
            {
                if (value == IsLogging)
                {
                    return;
                }



                // Turning logging on opens a new CSV and writes its header row under the lock, so
                // the stream handler never sees a half-initialised writer; an open failure is
                // reported through LastLogStatusMessage. Turning it off reports the file name,
                // then closes and releases the writer. In both cases the flag is stored last.
                if (value)
                {
                    try
                    {
                        LastLogStatusMessage = null;

                        var logFilename = GenerateLogFilename();

                        lock (_lockObj)
                        {
                            _logStream = new StreamWriter(logFilename, append: false);
                            _logStream.WriteLine("Displacement,Velocity,Acceleration");
                        }

                        _currentLogFilename = logFilename;
                        LastLogStatusMessage = "Logging to " + Path.GetFileName(logFilename);
                    }
                    catch (Exception e)
                    {
                        LastLogStatusMessage = "Error opening log file:\n" + e.Message;
                        ExceptionHelper.Dismiss(e, "Error opening Vibration Analysis Log File");
                    }
                }
                else
                {
                    lock (_lockObj)
                    {
                        LastLogStatusMessage = "Log file written to " + Path.GetFileName(_currentLogFilename);
                        _logStream?.Close();
                        _logStream?.Dispose();
                        _logStream = null;
                        _currentLogFilename = null;
                    }
                }

                Set(ref _isLogging, value);
            }
        }

        /// <summary>
        /// Length of a timed log in seconds, read when StartStopLogging starts one.
        /// </summary>
        private int _logDuration = 5;

        public int LogDuration
        {
            get { return _logDuration; }
            set
            {
                if (LogDuration != value)
                {
                    Set(ref _logDuration, value);
                    LRRegistry.SetRegValueInt("VibrationAnalysisLogDuration", LogDuration);
                }
            }
        }

        private DateTime _logEndTime = DateTime.Now;
        private DateTime LogEndTime
        {
            get
            {
                lock (_lockObj)
                {
                    return _logEndTime;
                }
            }
            set
            {
                lock (_lockObj)
                {
                    _logEndTime = value;
                }
            }
        }

        public int LoggingSecondsRemaining
        {
            // Reading this property also ends the log once the end time is reached, so polling it
            // stops logging. For example, 2.6 s left reads as 3.
            get
            {
                var curTime = DateTime.Now;
                if (curTime >= _logEndTime)
                {
                    IsLogging = false;
                    return 0;
                }
                return (int)Math.Round((_logEndTime - curTime).TotalSeconds);
            }
        }

        private string _lastLogStatusMessage = null;

        public string LastLogStatusMessage
        {
            get
            {
                lock (_lockObj)
                {
                    return (_lastLogStatusMessage);
                }
            }
            set
            {
                // The setter may run inside the stream handler, so the change notification is
                // posted through PlotSink's dispatcher; without PlotSink or a dispatcher, the
                // value changes without notification.
                lock (_lockObj)
                {
                    if (_lastLogStatusMessage != value)
                    {
                        _lastLogStatusMessage = value;
                        PlotSink?.Dispatcher?.BeginInvoke(new Action(() => { RaisePropertyChanged("LastLogStatusMessage"); }));
                    }
                }
            }
        }

        public ICommand StartStopLoggingCommand { get; private set; }

        /// <summary>
        /// Toggles the timed log by setting the end time and IsLogging together under the lock, so
        /// the stream handler never writes against a stale end time. The stream handler also posts
        /// this method to end a log that has expired.
        /// </summary>
        public void StartStopLogging()
        {
            lock (_lockObj) // prevent time procesing happening at same time...
            {
                if (IsLogging)
                {
                    _logEndTime = DateTime.Now;
                    IsLogging = false;
                }
                else
                {
                    _logEndTime = DateTime.Now + TimeSpan.FromSeconds(LogDuration);
                    IsLogging = true;
                }
            }
        }

        public ICommand LogCurrentDisplayCommand { get; private set; }


        public void LogCurrentDisplay()
        {
        }

        public ICommand ClearLastLogStatusCommand { get; private set; }

        public void ClearLastLogStatus()
        {
            LastLogStatusMessage = null;
        }

        public ICommand ShowLogFolderCommand { get; private set; }

        public void ShowLogFolder()
        {
            // GetLogFileDirectory creates the folder first if it is missing.
            PlotSink?.ShowLogDirectoryInExplorer(GetLogFileDirectory());
        }

        // IClosing
        public bool OnClosing()
        {
            // Stopping the stream also ends any log. Setting IsLogging false afterwards still
            // closes a log left open after the disconnect handler stopped streaming. The native
            // plan is then freed and zeroed, so GetCurFFT returns null instead of using a freed
            // plan.
            if (IsStreaming)
            {
                StartStopStreaming();
            }

            IsLogging = false; // close log file

            if (_fftPlan != IntPtr.Zero)
            {
                Video10Dll.FreeFFTR(_fftPlan);
                _fftPlan = IntPtr.Zero;
            }

            return true;
        }

        private bool CanStartStopStreaming()
        {
            return Controller?.Session?.Connection?.Connected == true;
        }
    }
}
