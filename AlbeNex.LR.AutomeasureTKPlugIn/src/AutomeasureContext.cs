using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.ToolkitUI;
using AlbeNex.LR.UI;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
    /// <summary>
    /// What the auto-measure windows share: the LR of the Toolkit (following its context changes),
    /// the session with plan, settings and data, the preferences, the worker that runs the
    /// measurements, and the single measurements the plan editor takes at the LR's current
    /// location. Connection changes are reported through OnLRConnectedChanged, busy changes through
    /// OnLRStatusChanged.
    /// </summary>
    internal class AutomeasureContext
    {
        private readonly IToolkitContext _toolkitContext;
        private IClrController _controller;
        private IConnection _connection;

        public AutomeasureContext(IToolkitContext toolkitContext)
        {
            _toolkitContext = toolkitContext;
            AutomeasureSession = new AutomeasureSession();
            Preferences = new AutomeasurePreferences();
            try
            {
                Preferences.Restore();
            }
            catch (Exception ex)
            {
                MError.Dismiss("Automeasure preferences could not be read; defaults are used.", ex);
                Preferences.Initialize();
            }
            Worker = new AutomeasureWorker(this);
            Worker.OnAutomeasureStarted += (s, e) => OnLRStatusChanged?.Invoke(this, EventArgs.Empty);
            Worker.OnAutomeasureStopped += (s, e) => OnLRStatusChanged?.Invoke(this, EventArgs.Empty);
            if (_toolkitContext != null)
            {
                _toolkitContext.OnContextChanged += ToolkitContext_OnContextChanged;
                Controller = _toolkitContext.Controller;
            }
        }

        public event EventHandler OnLRConnectedChanged;
        public event EventHandler OnLRStatusChanged;

        public AutomeasureSession AutomeasureSession { get; private set; }

        public AutomeasurePreferences Preferences { get; private set; }

        public AutomeasureWorker Worker { get; private set; }

        public IClrUI UI { get { return _toolkitContext != null ? _toolkitContext.UI : null; } }

        public IClrController Controller
        {
            get { return _controller; }
            set
            {
                if (_controller == value) return;
                if (_connection != null)
                {
                    _connection.OnConnect -= Connection_Changed;
                    _connection.OnDisconnect -= Connection_Changed;
                }
                _controller = value;
                _connection = _controller != null && _controller.Session != null ? _controller.Session.Connection : null;
                if (_connection != null)
                {
                    _connection.OnConnect += Connection_Changed;
                    _connection.OnDisconnect += Connection_Changed;
                }
                OnLRConnectedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool LRConnected
        {
            get { return _connection != null && _connection.Connected; }
        }

        /// <summary>
        /// Connected and not running a measurement series.
        /// </summary>
        public bool LRAvailable
        {
            get { return LRConnected && !Worker.Running; }
        }

        public string Operator
        {
            get { return Environment.UserName; }
        }

        public string LRHostName
        {
            get
            {
                if (!LRConnected) return string.Empty;
                var ep = _connection.ConnectedEndPoint;
                return ep != null ? ep.ToString() : string.Empty;
            }
        }

        public object FirmwareVersion
        {
            get
            {
                if (_controller == null || _controller.Session == null) return string.Empty;
                return (object)_controller.Session.FirmwareVersion ?? string.Empty;
            }
        }

        public Version ToolkitVersion
        {
            get
            {
                Assembly a = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                return a.GetName().Version;
            }
        }

        public double CurrentLinearity
        {
            get { return _controller != null && _controller.Session != null ? _controller.Session.MostRecentLinearity : double.NaN; }
        }

        /// <summary>
        /// Runs the self test through the LR's UI; true when it ran and every part passed.
        /// </summary>
        public bool PerformSelfTest(out ISelfTestResults results)
        {
            results = null;
            if (!LRConnected || UI == null) return false;
            var answer = UI.ShowSelfTestModal(true, false, out results);
            if (results == null) return false;
            return answer == System.Windows.Forms.DialogResult.OK
                && results.PassedRefArmQuality == true && results.PassedMirrorOffsetDelta == true
                && results.PassedMirrorOffsetStdDev == true && results.PassedMirrorMeanQuality == true;
        }

        /// <summary>
        /// Runs the linearization through the LR's UI; true when it produced a linearity.
        /// </summary>
        public bool PerformLinearization()
        {
            if (!LRConnected || UI == null) return false;
            double linearity = UI.ShowLinearizationFormModal(true);
            return !double.IsNaN(linearity);
        }

        public ClrError SetPosition(AzElRange aer)
        {
            try
            {
                _controller.SynchronousCallWrapper.SetPosition(aer);
                return ClrError.Success;
            }
            catch (Exception ex)
            {
                return ErrorOf(ex);
            }
        }

        public async Task<Tuple<ClrError, AzElRangeQuality>> MeasureToolingBallCurrentLocation(double radius)
        {
            try
            {
                AzElRangeQuality aerq = await _controller.AsyncCallWrapper.MeasureToolingBallAsync(radius);
                return Tuple.Create(ClrError.Success, aerq);
            }
            catch (Exception ex)
            {
                return Tuple.Create(ErrorOf(ex), (AzElRangeQuality)null);
            }
        }

        public async Task<Tuple<ClrError, AzElRangeQuality, double>> MeasureMatteSphereCurrentLocation(double radius, int stacking, double qualityThreshold)
        {
            try
            {
                AzElRange here = await _controller.AsyncCallWrapper.GetPositionAsync();
                var fit = await _controller.AsyncCallWrapper.MeasureSphereFitAsync(here, radius, stacking, qualityThreshold);
                return Tuple.Create(ClrError.Success, fit.Item1, fit.Item2);
            }
            catch (Exception ex)
            {
                return Tuple.Create(ErrorOf(ex), (AzElRangeQuality)null, radius);
            }
        }

        public async Task<Tuple<ClrError, AzElRangeQuality>> MeasureReferenceArmAsync()
        {
            try
            {
                AzElRangeQuality aerq = await _controller.AsyncCallWrapper.MeasureReferenceArmAsync();
                return Tuple.Create(ClrError.Success, aerq);
            }
            catch (Exception ex)
            {
                return Tuple.Create(ErrorOf(ex), (AzElRangeQuality)null);
            }
        }

        public async Task<Tuple<ClrError, AzElRangeQuality>> MeasureMirrorAsync()
        {
            try
            {
                ITxnClrMeasure m = await _controller.AsyncCallWrapper.MeasureMirrorAsync();
                return Tuple.Create(ClrError.Success, new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality));
            }
            catch (Exception ex)
            {
                return Tuple.Create(ErrorOf(ex), (AzElRangeQuality)null);
            }
        }

        public async Task<Tuple<ClrError, AzElRangeQuality>> MeasureSurfacePointCurrentLocation()
        {
            try
            {
                AzElRangeQuality aerq = await _controller.AsyncCallWrapper.MeasureSurfaceAsync();
                return Tuple.Create(ClrError.Success, aerq);
            }
            catch (Exception ex)
            {
                return Tuple.Create(ErrorOf(ex), (AzElRangeQuality)null);
            }
        }

        /// <summary>
        /// The LR's environment as a generic (sensor keyed) reading, null when it cannot be had.
        /// </summary>
        public ITxnClrEnvironmentGeneric GetEnvironment()
        {
            ITxnClrEnvironment env = _controller.SynchronousCallWrapper.GetEnvironment();
            var generic = env as ITxnClrEnvironmentGeneric;
            if (generic != null || env == null) return generic;
            return new AlbeNex.LR.Comm6.TxnClrEnvironmentGeneric(env, _controller.Session.MostRecentExtProbes, null);
        }

        /// <summary>
        /// The LR error an exception of the controller carries, a measurement failure otherwise.
        /// </summary>
        internal static ClrError ErrorOf(Exception ex)
        {
            var inner = ex is AggregateException ? ((AggregateException)ex).Flatten().InnerException : ex;
            if (inner != null && inner.Data.Contains("error") && inner.Data["error"] is ClrError)
            {
                return (ClrError)inner.Data["error"];
            }
            return ClrError.ClrMeasurementFailure;
        }

        private void ToolkitContext_OnContextChanged(object sender, EventArgs e)
        {
            Controller = _toolkitContext.Controller;
        }

        private void Connection_Changed(object sender, EventArgs e)
        {
            OnLRConnectedChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Runs the measurement series on a thread of its own: iterations over the enabled targets of
    /// the plan (each repeated TargetRepeats times) until the stopping condition, the user or a
    /// failed measurement (unless ContinueOnFailedMeasurement) ends it; the environment is read at
    /// the set frequency, a self test is asked for at each new iteration when set. Every
    /// measurement, environment reading and progress step is reported through the events.
    /// </summary>
    internal class AutomeasureWorker
    {
        private readonly AutomeasureContext _context;
        private Thread _thread;
        private volatile bool _stopRequested;
        private readonly ManualResetEvent _stopEvent = new ManualResetEvent(false);

        public AutomeasureWorker(AutomeasureContext context)
        {
            _context = context;
        }

        public event EventHandler OnAutomeasureStarted;
        public event EventHandler<AutomeasureStoppedEventArgs> OnAutomeasureStopped;
        public event EventHandler<AutomeasureMeasurementEventArgs> OnMeasurement;
        public event EventHandler<AutomeasureEnvironmentEventArgs> OnEnvironment;
        public event EventHandler<AutomeasureVideoFrameEventArgs> OnVideoFrame;
        public event EventHandler<AutomeasureProgressEventArgs> OnProgress;
        public event EventHandler<AutomeasurSelfTestEventArgs> OnSelfTestRequest;

        public bool Running { get; private set; }

        public void Start()
        {
            if (Running) MError.Throw("Already running");
            _stopRequested = false;
            _stopEvent.Reset();
            Running = true;
            MeasurementPlan plan = (MeasurementPlan)_context.AutomeasureSession.MeasurementPlan.Clone();
            AutomeasureRunSettings settings = (AutomeasureRunSettings)_context.AutomeasureSession.RunSettings.Clone();
            _thread = new Thread(() => Run(plan, settings)) { IsBackground = true, Name = "Automeasure" };
            _thread.Start();
        }

        public void Stop()
        {
            _stopRequested = true;
            _stopEvent.Set();
        }

        private void Run(MeasurementPlan plan, AutomeasureRunSettings settings)
        {
            Exception error = null;
            OnAutomeasureStarted?.Invoke(this, EventArgs.Empty);
            try
            {
                // The run data holds its own copy of the plan: measurements name those targets.
                MeasurementPlan dataPlan = _context.AutomeasureSession.AutomeasureData.MeasurementPlan;
                List<MeasurementPlanTarget> targets = dataPlan.Where(t => t.Enabled).ToList();
                var lastSuccessful = new Dictionary<Guid, AzElRange>();
                DateTime start = DateTime.Now;
                DateTime lastEnvironment = DateTime.MinValue;
                int iteration = 0;
                while (!_stopRequested && !StopReached(settings, start, iteration))
                {
                    if (settings.PerformSelfTestEachIteration && iteration > 0)
                    {
                        Progress("Self test", start, settings, iteration, Guid.Empty);
                        OnSelfTestRequest?.Invoke(this, new AutomeasurSelfTestEventArgs());
                    }
                    foreach (MeasurementPlanTarget target in targets)
                    {
                        for (int repeat = 0; repeat < Math.Max(1, settings.TargetRepeats) && !_stopRequested; repeat++)
                        {
                            if (DateTime.Now - lastEnvironment >= settings.EnvironmentRetrievalFrequency)
                            {
                                lastEnvironment = DateTime.Now;
                                ReadEnvironment();
                            }
                            Progress(string.Format("Measuring {0} (iteration {1})", target.Name, iteration + 1), start, settings, iteration, target.Guid);
                            AzElRange nominal = settings.StartMeasurementAtLastSuccessfulLocation && lastSuccessful.ContainsKey(target.Guid)
                                ? lastSuccessful[target.Guid] : target.AER;
                            double radius = target.Radius;
                            AzElRangeQuality aerq;
                            ClrError rc = Measure(target, nominal, ref radius, out aerq);
                            if (rc == ClrError.Success)
                            {
                                lastSuccessful[target.Guid] = new AzElRange(aerq.Az, aerq.El, aerq.Range);
                            }
                            else
                            {
                                aerq = new AzElRangeQuality(nominal, 0);
                            }
                            OnMeasurement?.Invoke(this, new AutomeasureMeasurementEventArgs(new MeasuredTarget(aerq, radius, rc, target)));
                            if (rc != ClrError.Success && !settings.ContinueOnFailedMeasurement)
                            {
                                MError.Throw("MeasurementFailed", "error", rc, "errorstr", ErrorLookup.ErrorToString(rc));
                            }
                        }
                        if (_stopRequested) break;
                    }
                    if (_stopRequested) break;
                    iteration++;
                    if (settings.PauseEachIteration && settings.PauseEachIterationTime > TimeSpan.Zero && !StopReached(settings, start, iteration))
                    {
                        Progress("Pausing", start, settings, iteration, Guid.Empty);
                        _stopEvent.WaitOne(settings.PauseEachIterationTime);
                    }
                }
                ReadEnvironment();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                Running = false;
            }
            OnProgress?.Invoke(this, new AutomeasureProgressEventArgs(string.Empty, string.Empty, Guid.Empty));
            OnAutomeasureStopped?.Invoke(this, new AutomeasureStoppedEventArgs(_stopRequested, error));
        }

        private static bool StopReached(AutomeasureRunSettings settings, DateTime start, int iteration)
        {
            switch (settings.StoppingCondition)
            {
                case StoppingCondition.TotalIterations:
                    return iteration >= settings.RunIterations;
                case StoppingCondition.ElapsedTime:
                    return DateTime.Now - start >= settings.RunDuration;
                default:
                    return false;
            }
        }

        private void Progress(string activity, DateTime start, AutomeasureRunSettings settings, int iteration, Guid target)
        {
            string remaining = string.Empty;
            if (settings.StoppingCondition == StoppingCondition.TotalIterations)
            {
                remaining = string.Format("Iteration {0} of {1}", Math.Min(iteration + 1, settings.RunIterations), settings.RunIterations);
            }
            else if (settings.StoppingCondition == StoppingCondition.ElapsedTime)
            {
                TimeSpan left = settings.RunDuration - (DateTime.Now - start);
                if (left < TimeSpan.Zero) left = TimeSpan.Zero;
                remaining = string.Format("{0:hh\\:mm\\:ss} remaining", left);
            }
            OnProgress?.Invoke(this, new AutomeasureProgressEventArgs(activity, remaining, target));
        }

        private void ReadEnvironment()
        {
            try
            {
                ITxnClrEnvironmentGeneric env = _context.GetEnvironment();
                if (env != null)
                {
                    OnEnvironment?.Invoke(this, new AutomeasureEnvironmentEventArgs(env));
                }
            }
            catch (Exception ex)
            {
                MError.Dismiss("Environment could not be read.", ex);
            }
        }

        /// <summary>
        /// Points the LR at the nominal location and measures the target as its type asks.
        /// </summary>
        private ClrError Measure(MeasurementPlanTarget target, AzElRange nominal, ref double radius, out AzElRangeQuality aerq)
        {
            aerq = null;
            IClrController controller = _context.Controller;
            if (controller == null || !_context.LRConnected) return ClrError.ClrMeasurementFailure;
            try
            {
                var scw = controller.SynchronousCallWrapper;
                switch (target.TargetType)
                {
                    case AutomeasureTargetType.ToolingBall:
                    case AutomeasureTargetType.NestCenteredTarget:
                        scw.SetPosition(nominal);
                        aerq = scw.MeasureToolingBall(radius);
                        break;
                    case AutomeasureTargetType.MatteSphere:
                        var fit = controller.AsyncCallWrapper.MeasureSphereFitAsync(nominal, radius, target.Stacking, target.QualityThreshold).Result;
                        aerq = fit.Item1;
                        radius = fit.Item2;
                        break;
                    case AutomeasureTargetType.ReferenceArm:
                        scw.SetPosition(nominal);
                        aerq = scw.MeasureReferenceArm();
                        break;
                    case AutomeasureTargetType.Mirror:
                        scw.SetPosition(nominal);
                        ITxnClrMeasure m = scw.MeasureMirror();
                        aerq = new AzElRangeQuality(m.Range1, m.Az1, m.El1, m.Quality);
                        break;
                    case AutomeasureTargetType.SurfacePoint:
                        scw.SetPosition(nominal);
                        aerq = scw.MeasureSurface();
                        break;
                    default:
                        return ClrError.OperationNotPermitted;
                }
                return aerq != null ? ClrError.Success : ClrError.ClrMeasurementFailure;
            }
            catch (Exception ex)
            {
                return AutomeasureContext.ErrorOf(ex);
            }
        }
    }
}
