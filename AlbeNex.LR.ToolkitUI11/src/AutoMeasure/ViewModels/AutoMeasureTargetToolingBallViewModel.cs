/*
 * View models for two automeasure target kinds, tooling balls and flip tests, each wrapping one
 * case of the protobuf Target detail oneof and storing its measurement results there. A run calls
 * AutoMeasure, which works out the aim point from the stored location, the plan's active
 * transform, a backsight flip and an optional last-success override. It then asks the controller
 * to measure, appends a result record to the model and appends a CSV row; every path except the
 * tooling-ball mirror branch also notifies the page. Cancel and timeout requests record failed
 * results through AddErrorResult, while ReMeasure measures at the current beam position and
 * overwrites the stored location instead of recording a result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.WinUI.UI.Controls;
using Google.Protobuf.WellKnownTypes;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using AzElRange = AlbeNex.LR.Geom11.AzElRange;
using AzElRangeQuality = AlbeNex.LR.Geom11.AzElRangeQuality;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.ToolkitUI11.Calibration;
using AlbeNex.LR.UI11.Geom;
using AlbeNex.LR.UI11.ViewModels;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels
{
using WinRT;
    /// <summary>
    /// Tooling-ball target; every member reads and writes Model.Tb, so the constructor's oneof
    /// check is what keeps those accesses valid.
    /// </summary>
    internal class AutoMeasureTargetToolingBallViewModel : AutoMeasureTargetViewModel
    {
        /// <summary>
        /// Substituted into the CSV file name, so tooling-ball rows go to a different file than
        /// flip-test rows ("FT").
        /// </summary>
        public override string TargetTypeAbbrev { get; } = "TB";
        public AutoMeasureTargetToolingBallViewModel(AutoMeasurePlanViewModel plan,
            Proto.Target model) : base(plan, model)
        {
            // Rejects a model whose detail oneof holds another case, because Model.Tb would not
            // hold this target's data in that case.
            if (model.DetailCase != Proto.Target.DetailOneofCase.Tb)
                throw ExceptionHelper.Log(new ArgumentException("Target must be ToolingBall to use this constructor"));
        }

        public override string Description
        {
            get
            {
                // The FS/BS tag comes from the stored location's IsBackSight flag, not from any
                // measured result.
                string bsfs = !((AzElRange) Location).IsBackSight ? "FS" : "BS";
                return $"{UnitsHelper.AerToUserStr((AzElRange)Location)} ({bsfs}), D={UnitsHelper.LinearToUserStr(Model.Tb.Diameter)}" + FrequencyDescriptionSuffix;
            }
        }

        /// <summary>
        /// Diameter lives in the protobuf model; the measuring calls pass half of it as the sphere
        /// radius, e.g. 12.7 gives 6.35.
        /// </summary>
        public double Diameter
        {
            get => Model.Tb.Diameter;
            set
            {
                Model.Tb.Diameter = value;
                OnPropertyChanged(nameof(Diameter));
            }
        }

        /// <summary>
        /// Measures at wherever the controller currently points rather than at the planned
        /// location, and passes no lock. On success it replaces Location, so later AutoMeasure runs
        /// aim from the new point; on a non-empty error Location is left unchanged and only the
        /// info bar and log are updated.
        /// </summary>
        public override async Task ReMeasure(IAutoMeasureContext context)
        {
            var nom =context.Controller.CurrentPosition;
            // Returns a point with quality and an error string; the code treats an empty string as
            // success.
            var (pt, err) = await context.Controller.MeasureMatteSphereAsync(nom, Diameter / 2);
            if (err != string.Empty)
            {
                context.InfoBar.SetError("Error re-measuring " + Name + ": " + err);
                LogManager.GetLogger().Info("Automeasure: Error re-measuring target " + Name + ": " + err);
                return;
            }
            
            // Save off the re-measured point
            Location = pt;

            var msg = $"Successfully measured {Name} at current beam location. (Quality={pt.Quality:F1})";
            context.InfoBar.SetSuccess(msg);
            LogManager.GetLogger().Info("AutoMeasure:" + msg);
        }

        /// <summary>
        /// Computes the aim point before anything else, so a cancellation seen here returns without
        /// measuring and without adding a result.
        /// </summary>
        public override async Task AutoMeasure(IAutoMeasureContext context,ILrLock? controllerLock, CancellationToken cancellationToken)
        {
            AzElRange loc = GetTargetMeasureLocation(context);

            if (cancellationToken.IsCancellationRequested)
                return;

            // A stored elevation of -90 degrees selects the mirror path, which uses a fixed
            // one-second timeout measurement and ignores the diameter.
            if (IsTargetMeasureMirror())
            {
                var (ptMir, posSetMir, errMir) = await context.Controller.MeasureMirrorAsync(TimeSpan.FromSeconds(1), 0, controllerLock);
                // Timeouts are detected by the substring "Timeout" in the error text and are
                // thrown rather than recorded as a result here.
                if (errMir.Contains("Timeout"))
                    throw new TimeoutException();
                var resMir = new ToolingBallResult()
                {
                    MeasuredLocation = ptMir.ToProtoAerq(),
                    Error = errMir,
                    Success = errMir.Length == 0,
                    Time = DateTime.UtcNow.ToTimestamp(),
                    Iteration = context.CurrentIteration,
                    Env = context.CurrentEnv()
                };
                
                // The mirror result is appended and logged but no AutoMeasureDataChangedMessage is
                // sent, unlike the sphere path below.
                Model.Tb.Results.Add(resMir);
                await CsvLog(context.CsvLogFileName, loc, resMir);
                return;
            }
            
            // loc already includes the transform, the flip and any last-success override from
            // GetTargetMeasureLocation.
            var (pt, err) = await context.Controller.MeasureMatteSphereAsync(loc, Diameter / 2, controllerLock);
            if (err.Contains("Timeout"))
                throw new TimeoutException();
            // Success mirrors an empty error string; the measured point is stored even when the
            // measurement failed.
            var res = new ToolingBallResult()
            {
                MeasuredLocation = pt.ToProtoAerq(),
                Error = err,
                Success = err.Length == 0,
                Time = DateTime.UtcNow.ToTimestamp(),
                Iteration = context.CurrentIteration,
                Env = context.CurrentEnv()
            };
            
            Model.Tb.Results.Add(res);
            // Notifies the page after the result is in Model.Tb.Results, so a handler reading the
            // list sees the new entry.
            Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, res));
            await CsvLog(context.CsvLogFileName, loc, res);
        }

        /// <summary>
        /// Builds a failed result with an invalid location for cancel and timeout cases, then
        /// appends, notifies and logs it like a normal result.
        /// </summary>
        private async Task AddErrorResult(string err, IAutoMeasureContext context)
        {
            var res = new ToolingBallResult()
            {
                MeasuredLocation = AzElRangeQuality.Invalid.ToProtoAerq(), 
                Error = err, 
                Success = false, 
                Time = DateTime.UtcNow.ToTimestamp(),
                Iteration = context.CurrentIteration,
                Env = context.CurrentEnv()
            };
            
            Model.Tb.Results.Add(res);
            Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, res));
            
            // The nominal in the CSV row is recomputed, so with MeasureFromLastSuccess on it is
            // the last good point rather than the planned one.
            AzElRange nom = GetTargetMeasureLocation(context);
            await CsvLog(context.CsvLogFileName, nom, res);
        }

        public override async Task AddCancelledResult(IAutoMeasureContext context)
        {
          await AddErrorResult("Cancelled",context);
        }

        public override async Task AddTimedOutResult(IAutoMeasureContext context)
        {
            await AddErrorResult("Timeout",context);
        }

        // Apply active transform then flip if required so we measure BS->FS or FS->BS
        private AzElRange GetTargetMeasureLocation(IAutoMeasureContext context)
        {
            // Mirror targets bypass the transform and flip and always aim at azimuth 0, elevation
            // -90 degrees, range 2.
            if (IsTargetMeasureMirror())
                return new AzElRange(0, Angle.D2R(-90), 2);
            
            AzElRange loc = (AzElRange) Location;
            // The backsight flag is read from the stored location before transforming, because the
            // transform result is not relied on to keep it.
            bool isFlipRequired = loc.IsBackSight;
          
            // An invalid active transform falls back to identity, so loc is then just the stored
            // location.
            Transform3D xform = Plan.ActiveTransform.IsValid() ? Plan.ActiveTransform : Transform3D.Identity;
            loc = xform * loc;
            
            // Puts a backsight target back into backsight after the transform, e.g. a stored BS
            // point is transformed and then converted with ToBackSight(true).
            if (isFlipRequired)
            {
                loc= loc.ToBackSight(true);
            }

            // When enabled and a successful result exists, this override replaces the transformed
            // and flipped point entirely.
            if (context.Settings.MeasureFromLastSuccess)
            {
                var lastGood = Model.Tb.LastSuccessfulMeasuredLocation();
                if (lastGood != null)
                    loc = lastGood.Value;
            }
    
            return loc;
        }

        private bool IsTargetMeasureMirror()
        {
            // Compares in radians with a tolerance of 0.00001, so an elevation within that of -90
            // degrees counts as a mirror.
            return Location.El.ApproxEq(Angle.D2R(-90), .00001);
        }

        /// <summary>
        /// Creates the file with a header only if it does not exist yet, then opens it again in
        /// append mode for one row per call.
        /// </summary>
        public async Task CsvLog(string filename, AzElRange nom, ToolingBallResult data, string nameSuffix = "")
        {
            // Replace target type
            string fname = filename.Replace("$$TARGET_TYPE$$", TargetTypeAbbrev);
            // The header writer is disposed at the end of this block, before the append writer
            // opens the same file.
            if (!File.Exists(fname))
            {
                await using var s = new StreamWriter(fname, false);
                await s.WriteLineAsync(
                    "Time,Iter,Name,NomAz,NomEl,NomRg,MeasAz,MeasEl,MeasRg,MeasQ,Err,HeadTemp,AirTemp,AirPressure,Humidity,FiberTemp,IoaBottomTemp,LrmModuleTemp,LrmTecBaseTemp");
            }

            // Remove commas
            string err = data.Error.Replace(',', ' ');

            // Append
            await using var sw = new StreamWriter(fname, true);
            // Row time is local DateTime.Now in invariant "G" format, while the stored result uses
            // UTC. Commas in the error were replaced by spaces so the column count matches the
            // header.
            string line = DateTime.Now.ToString("G", CultureInfo.InvariantCulture) + "," +
                          data.Iteration.ToString() + "," +
                          Name + nameSuffix + "," +
                          nom.ToCsv("R", ",", null) + "," +
                          ((AzElRangeQuality) data.MeasuredLocation).ToCsv("R", ",", null) + "," +
                          err + "," +
                          data.Env.ToCsv();

            await sw.WriteLineAsync(line);
        }
    }

    /// <summary>
    /// Flip-test target: measures the same sphere in frontsight and backsight and logs how far
    /// apart the two readings are.
    /// </summary>
    internal class AutoMeasureTargetFlipTestViewModel : AutoMeasureTargetViewModel
    {
        public override string TargetTypeAbbrev { get; } = "FT";
        public AutoMeasureTargetFlipTestViewModel(AutoMeasurePlanViewModel plan,
            Proto.Target model) : base(plan, model)
        {
            // Same oneof guard as the tooling ball, here protecting the Model.Ft accesses.
            if (model.DetailCase != Proto.Target.DetailOneofCase.Ft)
                throw ExceptionHelper.Log(new ArgumentException("Target must be FlipTest to use this constructor"));
        }

        public override string Description
        {
            get
            {
                // Reads the location from Model.Ft.Location rather than the Location property and
                // shows no FS/BS tag.
                return UnitsHelper.AerToUserStr((AzElRange)Model.Ft.Location) + ", D="  + UnitsHelper.LinearToUserStr(Model.Ft.Diameter) + FrequencyDescriptionSuffix;
            }
        }

        public double Diameter
        {
            get => Model.Ft.Diameter;
            set
            {
                Model.Ft.Diameter = value;
                OnPropertyChanged(nameof(Diameter));
            }
        }

        /// <summary>
        /// Same flow as the tooling-ball ReMeasure: measure at the current beam, overwrite Location
        /// on success, report the error otherwise.
        /// </summary>
        public override async Task ReMeasure(IAutoMeasureContext context)
        {
            var nom =context.Controller.CurrentPosition;
            var (pt, err) = await context.Controller.MeasureMatteSphereAsync(nom, Diameter / 2);
            if (err != string.Empty)
            {
                context.InfoBar.SetError("Error re-measuring " + Name + ": " + err);
                LogManager.GetLogger().Info("Automeasure: Error re-measuring target " + Name + ": " + err);
                return;
            }
            
            // Save off the re-measured point
            Location = pt;

            var msg = $"Successfully measured {Name} at current beam location. (Quality={pt.Quality:F1})";
            context.InfoBar.SetSuccess(msg);
            LogManager.GetLogger().Info("AutoMeasure:" + msg);
        }

        /// <summary>
        /// Checks cancellation before measuring and between the two measurements, recording a
        /// "Cancelled" result each time so a stopped iteration still leaves a row.
        /// </summary>
        public override async Task AutoMeasure(IAutoMeasureContext context,ILrLock? controllerLock,CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                await AddCancelledResult(context);
                return;
            }
            
            AzElRange loc = GetTargetMeasureLocation(context);
            
            // First measurement at the aim point, which the CSV header calls Fs even when the
            // target is stored as a backsight.
            var (ptFs, errFs) = await context.Controller.MeasureMatteSphereAsync(loc, Diameter / 2, controllerLock);
            if (errFs.Contains("Timeout"))
                throw new TimeoutException();
            
            if (cancellationToken.IsCancellationRequested)
            {
                await AddCancelledResult(context);
                return;
            }
            
            var ptBs = AzElRangeQuality.Invalid;
            var errBs = "Not measured";
            // The flipped measurement runs only if the first succeeded; otherwise ptBs stays
            // invalid and errBs stays "Not measured".
            if (errFs.Length == 0)
            {
                // FlipSight turns loc into the other sight of the same point, so the two readings
                // should describe one sphere.
                var locFlip = loc.FlipSight();
                (ptBs, errBs) = await context.Controller.MeasureMatteSphereAsync(locFlip, Diameter / 2, controllerLock);
            }
            
            if (cancellationToken.IsCancellationRequested)
            {
                await AddCancelledResult(context);
                return;
            }
            
            // Checked after the cancellation test, so a cancel requested during the second
            // measurement wins over its timeout.
            if (errBs.Contains("Timeout"))
                throw new TimeoutException();
            
            // The first error takes priority, e.g. FS "" and BS "No return" gives "No return"; FS
            // failing gives its own error, not "Not measured".
            string err = errFs != string.Empty ? errFs : errBs;

            // A failed side is stored as invalid instead of whatever point the controller
            // returned.
            var res = new FlipTestResult()
            {
                MeasuredLocationFs =  errFs == string.Empty ? ptFs.ToProtoAerq() : AzElRangeQuality.Invalid.ToProtoAerq(),
                MeasuredLocationBs = errBs == string.Empty ? ptBs.ToProtoAerq() : AzElRangeQuality.Invalid.ToProtoAerq(),
                Error = err,
                Success = err.Length == 0,
                Time = DateTime.UtcNow.ToTimestamp(),
                Iteration = context.CurrentIteration,
                Env = context.CurrentEnv()
            };
            Model.Ft.Results.Add(res);
            Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, res));
            await CsvLog(context.CsvLogFileName, loc, res);
        }
        
        private async Task AddErrorResult(string err, IAutoMeasureContext context)
        {
            var res = new FlipTestResult()
            {
                MeasuredLocationFs =  AzElRangeQuality.Invalid.ToProtoAerq(),
                MeasuredLocationBs = AzElRangeQuality.Invalid.ToProtoAerq(),
                Error = err,
                Success = false,
                Time = DateTime.UtcNow.ToTimestamp(),
                Iteration = context.CurrentIteration,
                Env = context.CurrentEnv()
            };
            Model.Ft.Results.Add(res);
            Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, res));
            // Logs AzElRange.Invalid as the nominal instead of recomputing the aim point, as the
            // tooling ball does.
            await CsvLog(context.CsvLogFileName, AzElRange.Invalid, res);
        }

        public override async Task AddCancelledResult(IAutoMeasureContext context)
        {
            await AddErrorResult("Cancelled",context);
        }

        public override async Task AddTimedOutResult(IAutoMeasureContext context)
        {
            await AddErrorResult("Timeout",context);
        }

        // Apply active transform then flip if required so we measure BS->FS or FS->BS
        private AzElRange GetTargetMeasureLocation(IAutoMeasureContext context)
        {
            // Same order as the tooling ball (flag, transform, flip, override) but with no mirror
            // case.
            AzElRange loc = (AzElRange) Location;
            bool isFlipRequired = loc.IsBackSight;
          
            Transform3D xform = Plan.ActiveTransform.IsValid() ? Plan.ActiveTransform : Transform3D.Identity;
            loc = xform * loc;
            
            if (isFlipRequired)
                loc= loc.ToBackSight(true);

            if (context.Settings.MeasureFromLastSuccess)
            {
                var lastGood = Model.Ft.LastSuccessfulMeasuredLocation();
                if (lastGood != null)
                    loc = lastGood.Value;
            }
    
            return loc;
        }

        /// <summary>
        /// Row layout: nominal, FS, BS, per-axis FS minus BS deltas, 3D distance, error and
        /// environment.
        /// </summary>
        private async Task CsvLog(string filename, AzElRange nom, FlipTestResult pt, string nameSuffix="")
        {
            // Replace target type
            string fname = filename.Replace("$$TARGET_TYPE$$", TargetTypeAbbrev);
            if (!File.Exists(fname))
            {
                await using var s = new StreamWriter(fname, false);
                await s.WriteLineAsync("Time,Iter,Name,NomAz,NomEl,NomRg,FsMeasAz,FsMeasEl,FsMeasRg,FsMeasQ,BsMeasAz,BsMeasEl,BsMeasRg,BsMeasQ,deltaAz,deltaEl,deltaRg,delta3D,Err,HeadTemp,AirTemp,AirPressure,Humidity,FiberTemp,IoaBottomTemp,LrmModuleTemp,LrmTecBaseTemp");
            }

            // Deltas stay invalid and the distance stays NaN for failed results, which keeps the
            // columns present but empty of meaning.
            AzElRange deltas = AzElRange.Invalid;
            double deltaDist = double.NaN;
            // The backsight reading is converted to frontsight so it can be subtracted component
            // by component from the FS reading.
            AzElRange ptBsAsFs = ((AzElRange)pt.MeasuredLocationBs).ToFrontSight(true);
            if (pt.Success)
            {
                // Straight component differences, e.g. FS azimuth 1.0 and converted BS azimuth 0.9
                // give deltaAz 0.1 in the same units as the stored values.
                deltas = new AzElRange(pt.MeasuredLocationFs.Az - ptBsAsFs.Az, pt.MeasuredLocationFs.El - ptBsAsFs.El, pt.MeasuredLocationFs.Range - ptBsAsFs.Range);
                // Distance between the two points as 3D positions, written to the delta3D column.
                deltaDist = ptBsAsFs.DistanceTo((AzElRange)pt.MeasuredLocationFs);
            }

            // Remove commas
            string err = pt.Error.Replace(',', ' ');
            
            // Append
            await using var sw = new StreamWriter(fname, true);
            // The NaN distance is formatted with the invariant culture, so failed rows show "NaN"
            // in that column.
            string line = DateTime.Now.ToString("G", CultureInfo.InvariantCulture) + "," +
                          pt.Iteration.ToString() + "," +
                          this.Name + nameSuffix + "," +
                          nom.ToCsv("R", ",", null) + "," +
                          ((AzElRangeQuality) pt.MeasuredLocationFs).ToCsv("R", ",", null) + "," +
                          ((AzElRangeQuality) pt.MeasuredLocationBs).ToCsv("R", ",", null) + "," +
                          deltas.ToCsv("R", ",", null) + "," +
                          deltaDist.ToString(CultureInfo.InvariantCulture) + "," +
                          err + "," +
                          pt.Env.ToCsv();

            await sw.WriteLineAsync(line);
        }
    }
}
