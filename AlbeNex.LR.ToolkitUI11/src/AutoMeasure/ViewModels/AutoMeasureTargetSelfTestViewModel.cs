/*
 * Runs a mirror self-test on the controller and records the outcome as a SelfTestResult.
 * AutoMeasure reads its thresholds from the controller's "Self Test" desktop settings and falls
 * back to built-in defaults when that node is absent. It scans a short trajectory with the
 * mirror-measure flag while writing the raw log to a per-host CSV, keeps only points with Index 3,
 * and checks quality fraction, range spread and standard deviation in that order. Apart from a
 * rethrown TimeoutException, every outcome is appended to Model.St.Results, announced with an
 * AutoMeasureDataChangedMessage and appended as a row to the shared CSV log.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
using AlbeNex.LR.UI11;
using Colors = Microsoft.UI.Colors;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;

internal class AutoMeasureTargetSelfTestViewModel : AutoMeasureTargetViewModel
{
    public override string TargetTypeAbbrev { get; } = "ST";

    public AutoMeasureTargetSelfTestViewModel(AutoMeasurePlanViewModel plan, Target model) : base(plan, model)
    {
        // The class reads Model.St throughout, so any Target whose oneof detail is not the St case
        // is rejected here.
        if (model.DetailCase != Target.DetailOneofCase.St)
            throw ExceptionHelper.Log(new ArgumentException("Target must be SelfTest to use this constructor"));

        // The self-test has no single target position, so both interactive actions are switched
        // off and CanMoveTo/CanMeasure also report false.
        IsMoveToAvailable = false;
        IsMeasureAvailable = false;
    }

    public override bool CanMoveTo => false;
    public override bool CanMeasure => false;

    public override string Description => "Self Test" + FrequencyDescriptionSuffix;

    public override async Task AutoMeasure(IAutoMeasureContext context, ILrLock controllerLock, CancellationToken cancellationToken)
    {
        var logFilename = PathHelper.LrLogFileName("LastSelfTestMeasurement", ".csv", PathHelper.LrFilePath.CVStats, context.Controller.HostName);

        var pause1 = TimeSpan.FromSeconds(1);
        var pause2 = TimeSpan.FromSeconds(1);

        var settings = context.Controller.DesktopSettings.Root.Nodes["Self Test"];
        // The ?. makes each expression null only when the whole "Self Test" node is missing, and
        // only then do the literal defaults apply. The spread and standard deviation limits are in
        // range units; the error messages scale them by 1e6 and label them um.
        var mirrorOffsetSpreadThreshold = settings?.Entries["Mirror Offset Spread Threshold"].GetValue<double>() ?? 46.9e-6;
        var mirrorOffsetStdDevThreshold = settings?.Entries["Mirror Offset Std Dev Threshold"].GetValue<double>() ?? 6.391e-6;
        var qualityThreshold = settings?.Entries["Mirror Mean Quality Threshold"].GetValue<double>() ?? 211.5;
        var percentQualityThreshold = settings?.Entries["Mirror Percent Quality Threshold"].GetValue<double>() ?? 0.8;

        // The position is read before scanning so the trajectory (mirror flag, two one-second
        // pauses) ends with a move back to it.
        var starting = context.Controller.CurrentPosition;
        var tr = new TrajectoryRequestBuilder()
            .SetMeasureMirrorFlag()
            .Pause(pause1)
            .Pause(pause2)
            .MoveTo(starting)
            .ToTrajectoryRequest();

        // Checking before the scan lets a cancelled run record a "Cancelled" result without
        // touching the controller.
        if (cancellationToken.IsCancellationRequested)
        {
            await AddCancelledResult(context);
            return;
        }

        List<ScanPoint> pts;
        double[] rngs;

        try
        {

            // StreamWriter(path) overwrites, so the per-host LastSelfTestMeasurement file holds
            // only the latest run. The writer is disposed when the try block ends.
            await using var textWriter = new StreamWriter(logFilename);
            var options = new ScanPathAsyncOptions()
            {
                RawLog = textWriter
            };
            var result = await context.Controller.ScanPathAsync(tr, controllerLock, options);

            // Only points whose Index is 3 feed the statistics; NumPoints later counts exactly
            // these.
            pts = result
                .Where(pt => pt.Index == 3)
                .ToList();

            if (cancellationToken.IsCancellationRequested)
            {
                await AddCancelledResult(context);
                return;
            }

        }
        catch (TimeoutException)
        {
            // A timeout propagates to the caller instead of being recorded here; any other
            // exception becomes an error result and ends the test.
            throw;
        }
        catch (Exception e)
        {
            await AddErrorResult(context, "LR mirror measurement failed. Error was: " + e.Message);
            return;
        }

        if (pts.Count == 0)
        {
            // With no points, the fraction and averages below would have nothing to divide by.
            await AddErrorResult(context, "Mirror measurement returned zero points");
            return;
        }

        // Compute Quality Stats
        rngs = pts
            .Where(p => p.Quality >= qualityThreshold)
            .Select(p => p.Range)
            .ToArray();
        if (rngs.Length == 0)
        {
            // Spread, StandardDeviation and Average need at least one range, so an empty filtered
            // set ends the test here.
            await AddErrorResult(context, $"LR mirror measurement returned zero points above quality threshold of {qualityThreshold:F2}.");
            return;
        }

        // MirrorOffset starts as NaN and is set only when all three checks pass, so a failed test
        // never reports an offset. MeanQuality averages only the points that passed the quality
        // filter.
        var st = new SelfTestResult
        {
            MirrorOffset = double.NaN,
            MirrorOffsetSpread = rngs.Spread(),
            MirrorOffsetStdDev = rngs.StandardDeviation(),
            MeanQuality = pts
                .Where(p => p.Quality >= qualityThreshold)
                .Select(p => p.Quality)
                .Average(),
            NumPoints = (uint)pts.Count,
            NumPointsAboveQualityThreshold = (uint)rngs.Length,
            Error = string.Empty,
            Success = false,
            Time = DateTime.UtcNow.ToTimestamp(),
            Iteration = context.CurrentIteration,
            Env = context.CurrentEnv()
        };

        // Check whether enough points are above the percent quality threshold
        var fractionAboveQuality = (double)rngs.Length / st.NumPoints;

        // Only the first failing check is reported. Example: 100 points with 75 above quality
        // gives 0.75 < 0.8, so the error reads "75.00% < 80.00%" and spread and std dev are not
        // judged.
        if (fractionAboveQuality < percentQualityThreshold)
        {
            st.Error = $"Too few points were above the quality threshold ({fractionAboveQuality * 100:F2}% < {percentQualityThreshold * 100.0:F2}%)";
        }
        else if (st.MirrorOffsetSpread > mirrorOffsetSpreadThreshold)
        {
            st.Error = $"Spread of mirror measurements was above the threshold ({st.MirrorOffsetSpread * 1e6:F1} um > {mirrorOffsetSpreadThreshold * 1e6:F1}um)";
        }
        else if (st.MirrorOffsetStdDev > mirrorOffsetStdDevThreshold)
        {
            st.Error = $"Standard deviation of mirror measurements was above the threshold ({st.MirrorOffsetStdDev * 1e6:F1} um > {mirrorOffsetStdDevThreshold * 1e6:F1}um)";
        }
        else
        {
            st.MirrorOffset = rngs.Average();
        }

        // Success follows from Error alone, so only the final else branch yields a successful
        // result.
        st.Success = st.Error.Length == 0;
        Model.St.Results.Add(st);
        Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, st));
        await CsvLog(context.CsvLogFileName, st);
    }

    private async Task AddErrorResult(IAutoMeasureContext context, string err)
    {
        // Statistics are NaN and counts zero so error rows are distinguishable in the results and
        // CSV from real measurements.
        var st = new SelfTestResult
        {
            MirrorOffset = double.NaN,
            MirrorOffsetSpread = double.NaN,
            MirrorOffsetStdDev = double.NaN,
            MeanQuality = double.NaN,
            NumPoints = 0,
            NumPointsAboveQualityThreshold = 0,
            Error = err,
            Success = false,
            Time = DateTime.UtcNow.ToTimestamp(),
            Iteration = context.CurrentIteration,
            Env = context.CurrentEnv()
        };

        Model.St.Results.Add(st);
        Plan.Page.SendMessage(new AutoMeasureDataChangedMessage(this, st));
        await CsvLog(context.CsvLogFileName, st);
    }

    public override async Task AddCancelledResult(IAutoMeasureContext context) => await AddErrorResult(context, "Cancelled");
    public override async Task AddTimedOutResult(IAutoMeasureContext context) => await AddErrorResult(context, "Timeout");

    private async Task CsvLog(string filename, SelfTestResult pt, string nameSuffix = "")
    {
        // The "$$TARGET_TYPE$$" placeholder becomes "ST", giving each target type its own CSV. The
        // header is written only when that file does not exist yet, and each call then appends one
        // row.
        var fname = filename.Replace("$$TARGET_TYPE$$", TargetTypeAbbrev);
        if (!File.Exists(fname))
        {
            await using var s = new StreamWriter(fname, false);
            await s.WriteLineAsync(
                "Time,Iter,Name,MirrorOffset,Spread,StdDev,MeanQ,NumPts,NumQPts,Err,HeadTemp,AirTemp,AirPressure,Humidity,FiberTemp,IoaBottomTemp,LrmModuleTemp,LrmTecBaseTemp");
        }

        await using var sw = new StreamWriter(fname, true);
        // The row time is local time in invariant "G" format, while the result's Time field is
        // UTC. Commas in Error become spaces so the column count stays fixed, and Env.ToCsv()
        // fills the columns after Err.
        var s2 =
            $"{DateTime.Now.ToString("G", CultureInfo.InvariantCulture)}," +
            $"{pt.Iteration}," +
            $"{Name}{nameSuffix}," +
            $"{pt.MirrorOffset.ToString(CultureInfo.InvariantCulture)}," +
            $"{pt.MirrorOffsetSpread.ToString(CultureInfo.InvariantCulture)}," +
            $"{pt.MirrorOffsetStdDev.ToString(CultureInfo.InvariantCulture)}," +
            $"{pt.MeanQuality.ToString(CultureInfo.InvariantCulture)}," +
            $"{pt.NumPoints}," +
            $"{pt.NumPointsAboveQualityThreshold}," +
            $"{pt.Error.Replace(',', ' ')}," +
            $"{pt.Env.ToCsv()}";
        await sw.WriteLineAsync(s2);
    }
}
