using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using AlbeNex.LR.Core6;
using AlbeNex.LR.MathLib;
using AzElRange = AlbeNex.LR.MathLib.AzElRange;

namespace AlbeNex.LR.Controller6.RobotQuickCal
{
    /// <summary>
    /// Progress of a robot quick calibration: which view and target is being measured, from the
    /// front or the back sight, and how far the view has come.
    /// </summary>
    internal class RobotQuickCalEventArgs : EventArgs
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public int View { get; set; } = -1;
        public int Target { get; set; } = -1;
        public bool BackSight { get; set; }
        public int PercentComplete { get; set; }
        public bool ViewComplete { get; set; }
    }

    /// <summary>
    /// One measured view: the robot transform it was taken with, the environment at the time, and
    /// the targets as measured (raw and compensated), front sight first and then back sight.
    /// </summary>
    internal class RobotQuickCalMeasuredView : IRobotQuickCalMeasuredView
    {
        public AsiTransformationMatrix Transform { get; set; }
        public Dictionary<ClrEnvironment, double> Environment { get; set; } = new Dictionary<ClrEnvironment, double>();
        public List<AzElRangeQuality> Measured { get; set; } = new List<AzElRangeQuality>();
        public List<AzElRangeQuality> MeasuredCompensated { get; set; } = new List<AzElRangeQuality>();

        public object Clone()
        {
            return new RobotQuickCalMeasuredView
            {
                Transform = Transform == null ? null : new AsiTransformationMatrix(Transform),
                Environment = new Dictionary<ClrEnvironment, double>(Environment),
                Measured = Measured.Select(m => new AzElRangeQuality(m)).ToList(),
                MeasuredCompensated = MeasuredCompensated.Select(m => new AzElRangeQuality(m)).ToList(),
            };
        }
    }

    /// <summary>
    /// Robot quick calibration: tooling balls at known places in the robot's frame are measured in
    /// several robot views, from the front and the back sight; the solver fits the scanner's angle
    /// compensation to those views, and the fit can be written to the scanner.
    /// </summary>
    internal class RobotQuickCalContext : IDisposable
    {
        private readonly ClrController _controller;
        private readonly List<AsiPoint3D> _nominals;
        private readonly bool _backSight;
        private readonly List<IRobotQuickCalMeasuredView> _views = new List<IRobotQuickCalMeasuredView>();
        private CfgCompensation _solved;

        public event EventHandler<RobotQuickCalEventArgs> OnProgress;
        public event EventHandler<RobotQuickCalEventArgs> OnViewComplete;

        public RobotQuickCalContext(ClrController controller, IEnumerable<AsiPoint3D> nominals, RobotQuickCalTargetType targetType, double radius, bool backSight)
        {
            if (controller == null) throw new ArgumentNullException(nameof(controller));
            if (nominals == null) throw new ArgumentNullException(nameof(nominals));
            _controller = controller;
            _nominals = nominals.ToList();
            if (_nominals.Count == 0) throw new ArgumentException("At least one target is needed", nameof(nominals));
            TargetType = targetType;
            Radius = radius;
            _backSight = backSight;
        }

        public IEnumerable<AsiPoint3D> Nominals { get { return _nominals; } }
        public RobotQuickCalTargetType TargetType { get; }
        public double Radius { get; }
        public IReadOnlyList<IRobotQuickCalMeasuredView> Views { get { return _views; } }

        /// <summary>
        /// The views measured so far (the same list as Views).
        /// </summary>
        public IReadOnlyList<IRobotQuickCalMeasuredView> MeasuredViews { get { return _views; } }

        /// <summary>
        /// A context whose targets are the nominal points of a drive file: shiny 1-inch tooling
        /// balls (radius 0.0127 m), measured from both sights.
        /// </summary>
        public RobotQuickCalContext(ClrController controller, CalDriveFile driveFile)
            : this(controller, driveFile.Measurements.Select(m => m.PointNom), RobotQuickCalTargetType.ShinyTB, 0.0127, true)
        {
        }

        /// <summary>
        /// Restores a context from a robot quick calibration log: its targets and the views
        /// already measured.
        /// </summary>
        public static RobotQuickCalContext FromJson(string json, ClrController controller)
        {
            var log = Newtonsoft.Json.JsonConvert.DeserializeObject<RobotQuickCalLog>(json);
            var context = new RobotQuickCalContext(controller, log.Nominals, log.TargetType, log.Radius, log.BackSight);
            if (log.MeasuredViews != null)
            {
                context._views.AddRange(log.MeasuredViews);
            }
            return context;
        }

        private class RobotQuickCalLog
        {
            public List<AsiPoint3D> Nominals { get; set; }
            public RobotQuickCalTargetType TargetType { get; set; }
            public double Radius { get; set; }
            public bool BackSight { get; set; }
            public List<RobotQuickCalMeasuredView> MeasuredViews { get; set; }
        }

        /// <summary>
        /// Measures every target of one view. The transform takes the nominals into the scanner's
        /// frame; without one they are taken as given in it.
        /// </summary>
        public async Task MeasureRobotQuickCalViewAsync(AsiTransformationMatrix transform = null, ILRLock lockLR = null)
        {
            var wrapper = (AsyncCallWrapper)_controller.AsyncCallWrapper;
            int viewIndex = _views.Count;
            var view = new RobotQuickCalMeasuredView { Transform = transform == null ? null : new AsiTransformationMatrix(transform) };

            ITxnClrEnvironment env = await wrapper.GetEnvironmentAsync(null, lockLR);
            double[] values = env.GetEnvironmentDataArray();
            for (int i = 0; i < values.Length; i++)
            {
                view.Environment[(ClrEnvironment)i] = values[i];
            }
            // The solver reads the temperature the targets were measured at: the air temperature.
            view.Environment[ClrEnvironment.Temperature] = env.TemperatureAir;

            List<AzElRange> fronts = _nominals
                .Select(p => AzElRange.FromPoint(transform == null ? p : transform * p))
                .ToList();
            List<AzElRange> sights = new List<AzElRange>(fronts);
            if (_backSight)
            {
                sights.AddRange(fronts.Select(BackSightOf));
            }

            for (int i = 0; i < sights.Count; i++)
            {
                bool back = i >= fronts.Count;
                int target = back ? i - fronts.Count : i;
                Fire(OnProgress, true, string.Format("View {0}: measuring target {1}{2}", viewIndex + 1, target + 1, back ? " (back sight)" : ""),
                    viewIndex, target, back, i * 100 / sights.Count, false);

                await wrapper.SetPositionAsync(sights[i], null, lockLR);
                AzElRangeQuality compensated, raw;
                if (TargetType == RobotQuickCalTargetType.MatteTB)
                {
                    var fit = await wrapper.MeasureSphereFitExAsync(sights[i], Radius, 4, 50.0, null, lockLR);
                    compensated = fit.Item1;
                    raw = fit.Item2;
                }
                else
                {
                    var tb = await wrapper.MeasureToolingBallExAsync(Radius, null, lockLR);
                    compensated = tb.Item1;
                    raw = tb.Item2;
                }
                view.MeasuredCompensated.Add(compensated);
                view.Measured.Add(raw);
            }

            _views.Add(view);
            _solved = null;
            Fire(OnViewComplete, true, string.Format("View {0} complete", viewIndex + 1), viewIndex, -1, false, 100, true);
        }

        /// <summary>
        /// Solves the compensation for the views measured so far, starting from the scanner's
        /// present compensation, and returns the solver's confidence.
        /// </summary>
        public double GetRobotQuickCalConfidenceValue()
        {
            if (_views.Count == 0) throw new InvalidOperationException("No robot quick calibration view has been measured.");
            CfgCompensation cfg = ((SynchronousCallWrapper)_controller.SynchronousCallWrapper).GetConfig(ConfigType.Compensation, null, null) as CfgCompensation;
            if (cfg == null) throw new InvalidOperationException("The scanner sent no compensation configuration.");
            double confidence = RobotQuickCalSolver.Solve(_views.ToList(), ref cfg);
            _solved = cfg;
            return confidence;
        }

        /// <summary>
        /// Writes the solved compensation to the scanner, solving first if that has not been done.
        /// </summary>
        public void ApplyRobotQuickCalParameters(ILRLock lockLR = null)
        {
            if (_solved == null) GetRobotQuickCalConfidenceValue();
            ((SynchronousCallWrapper)_controller.SynchronousCallWrapper).SetConfig(_solved, null, lockLR);
        }

        /// <summary>
        /// Drops the measured views and the solution, and detaches every listener.
        /// </summary>
        public void Dispose()
        {
            _views.Clear();
            _solved = null;
            OnProgress = null;
            OnViewComplete = null;
        }

        /// <summary>
        /// The same target seen from the back sight: azimuth turned half a turn, elevation mirrored
        /// through -180 degrees (as the flip test does).
        /// </summary>
        private static AzElRange BackSightOf(AzElRange front)
        {
            double az = front.Az < 0 ? front.Az + System.Math.PI : front.Az - System.Math.PI;
            return new AzElRange(az, -System.Math.PI - front.El, front.Range);
        }

        private void Fire(EventHandler<RobotQuickCalEventArgs> handler, bool success, string message, int view, int target, bool back, int percent, bool viewComplete)
        {
            handler?.Invoke(this, new RobotQuickCalEventArgs
            {
                Success = success,
                Message = message,
                View = view,
                Target = target,
                BackSight = back,
                PercentComplete = percent,
                ViewComplete = viewComplete,
            });
        }
    }
}
