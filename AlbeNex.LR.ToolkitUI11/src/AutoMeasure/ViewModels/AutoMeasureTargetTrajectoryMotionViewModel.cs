/*
 * Drives the controller along a stored trajectory and records how long it took.
 * ToTrajectoryRequest turns each stored point into a travel, move or scan segment according to its
 * spacing and applies the plan's active transform. AutoMeasure first sends the controller to the
 * request's first point, then times the full trajectory and records a TrajectoryMotionResult with
 * the duration and the returned point count. Every result, including errors, cancellations and
 * timeouts from the Add* methods, is appended to Model.Tm.Results, announced with
 * AutoMeasureDataChangedMessage and appended to a per-target-type CSV.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;
using Microsoft.UI;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.DataTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.Grpc;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using AzElRange = AlbeNex.LR.Geom11.AzElRange;
using AlbeNex.LR.UI11;
using Colors = Microsoft.UI.Colors;
using AzElRangeSpacing = AlbeNex.LR.Geom11.AzElRangeSpacing;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;

internal class AutoMeasureTargetTrajectoryMotionViewModel : AutoMeasureTargetViewModel
{
    public override string TargetTypeAbbrev { get; } = "TM";
    public AutoMeasureTargetTrajectoryMotionViewModel(AutoMeasurePlanViewModel plan, Target model) : base(plan, model)
    {
        // Model.Tm is read throughout, so any Target whose detail is not the Tm case is rejected.
        if (model.DetailCase != Target.DetailOneofCase.Tm)
            throw ExceptionHelper.Log(new ArgumentException("Target must be TrajectoryMotion to use this constructor"));

        IsMoveToAvailable = false;
        IsMeasureAvailable = false;
    }

    public override string Description
    {
        get
        {
            // The suffix is dropped only for exactly one point, so 0 gives "0 points" and 1 gives
            // "1 point".
            var s = Model.Tm.ScanPoints.Count == 1 ? "" : "s";
            return $"Trajectory Motion - {(Model.Tm.ScanPoints.Count)} point{s}" + FrequencyDescriptionSuffix;
        }
    }

    /// <summary>
    /// PointSpacing selects the segment: 0 gives TravelTo through the sight-aware transform, NaN
    /// gives MoveTo, and any other value gives ScanTo keeping that spacing (e.g. 0.5). NaN needs
    /// its own IsNaN test because NaN == 0.0 is false.
    /// </summary>
    private static TrajectoryRequest ToTrajectoryRequest(RepeatedField<Proto.AzElRangeSpacing> pts, Transform3D tfm)
    {
        var builder = new TrajectoryRequestBuilder();
        // An invalid transform is replaced by identity, so points then pass through unchanged.
        var t = tfm.IsValid() ? tfm : Transform3D.Identity;

        foreach (var pt in pts)
        {
            if (pt.PointSpacing == 0.0)
            {
                builder.TravelTo((AzElRange)TfmPtFsBs((AzElRangeSpacing)pt, t));
            }
            else if (double.IsNaN(pt.PointSpacing))
            {
                builder.MoveTo(t * (AzElRange)(AzElRangeSpacing)pt);
            }
            else
            {
                var p = (AzElRangeSpacing)pt;
                builder.ScanTo(new AzElRangeSpacing(t * (AzElRange)p, p.PointSpacing));
            }
        }

        return builder.ToTrajectoryRequest();
    }

    /// <summary>
    /// A backsight point is turned to front sight before the transform and back afterwards, so the
    /// transform acts on the front-sight equivalent while the point keeps its original sight and
    /// spacing.
    /// </summary>
    private static AzElRangeSpacing TfmPtFsBs(AzElRangeSpacing pt, Transform3D t)
    {
        var p = (AzElRange)pt;
        var isBackSight = p.IsBackSight;
        if (isBackSight)
        {
            p = p.ToFrontSight(true);
        }

        p = t * p;
        if (isBackSight)
        {
            p = p.ToBackSight(true);
        }

        return new AzElRangeSpacing(p, pt.PointSpacing);
    }

    public override async Task AutoMeasure(IAutoMeasureContext context, ILrLock controllerLock, CancellationToken cancellationToken)
    {
        var tr = ToTrajectoryRequest(Model.Tm.ScanPoints, Plan.ActiveTransform);
        try
        {
            // Moving to the first point in a separate scan keeps the approach to the start out of
            // the timed run.
            var firstPoint = new AzElRange(tr.Points[0].Az, tr.Points[0].El, tr.Points[0].Range);

            var ptTr = new TrajectoryRequestBuilder(firstPoint).ToTrajectoryRequest();
            await context.Controller.ScanPathAsync(ptTr, controllerLock);

            var timer = Stopwatch.StartNew();
            var result = await context.Controller.ScanPathAsync(tr, controllerLock);
            // NumPoints is the count the controller returned, not the number of stored points.
            var npts = result.Count;

            var rslt = new TrajectoryMotionResult
            {
                Success = true,
                Error = string.Empty,
                Iteration = context.CurrentIteration,
                Time = DateTime.UtcNow.ToTimestamp(),
                Env = context.CurrentEnv(),
                Duration = timer.Elapsed.TotalSeconds,
                NumPoints = npts
            };
            Model.Tm.Results.Add(rslt);
            Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, rslt));
            await CsvLog(context.CsvLogFileName, rslt);
        }
        catch (TimeoutException)
        {
            // A timeout propagates to the caller; any other failure is recorded as an error
            // result.
            throw;
        }
        catch (Exception e)
        {
            await AddErrorResult(context, "LR trajectory motion failed. Error was: " + e.Message);
        }
    }

    private async Task AddErrorResult(IAutoMeasureContext context, string msg)
    {
        // Duration is NaN and NumPoints 0 so failed runs cannot be mistaken for timed ones.
        var rslt = new TrajectoryMotionResult
        {
            Success = false,
            Error = msg,
            Iteration = context.CurrentIteration,
            Time = DateTime.UtcNow.ToTimestamp(),
            Env = context.CurrentEnv(),
            Duration = double.NaN,
            NumPoints = 0,
        };
        Model.Tm.Results.Add(rslt);
        Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, rslt));
        await CsvLog(context.CsvLogFileName, rslt);
    }

    public override async Task AddCancelledResult(IAutoMeasureContext context) => await AddErrorResult(context, "Cancelled");
    public override async Task AddTimedOutResult(IAutoMeasureContext context) => await AddErrorResult(context, "Timeout");

    private async Task CsvLog(string filename, TrajectoryMotionResult pt, string nameSuffix = "")
    {
        // Same file scheme as the other target types, with "TM" replacing the placeholder. The
        // header is written only for a new file, and each call appends one row with commas removed
        // from Error.
        var fname = filename.Replace("$$TARGET_TYPE$$", TargetTypeAbbrev);
        if (!File.Exists(fname))
        {
            await using var s = new StreamWriter(fname, false);
            await s.WriteLineAsync(
                "Time,Iter,Name,Duration,NumPts,Err,HeadTemp,AirTemp,AirPressure,Humidity,FiberTemp,IoaBottomTemp,LrmModuleTemp,LrmTecBaseTemp");
        }

        await using var sw = new StreamWriter(fname, true);
        var s2 =
            $"{DateTime.Now.ToString("G", CultureInfo.InvariantCulture)}," +
            $"{pt.Iteration}," +
            $"{Name}{nameSuffix}," +
            $"{pt.Duration.ToString(CultureInfo.InvariantCulture)}," +
            $"{pt.NumPoints}," +
            $"{pt.Error.Replace(',', ' ')}," +
            $"{pt.Env.ToCsv()}";
        await sw.WriteLineAsync(s2);
    }
}
