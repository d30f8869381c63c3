/*
 * Holds one measurement view of a B89 session: its targets, a trihedral measurement and the
 * transform built from it, and the commands that drive the instrument controller to measure
 * targets or move to them. Each measurement goes from a controller call into a target view model;
 * RecalcTransform then rebuilds Transform, RefreshUiStatus raises change notifications, and the
 * shared B89DataVm is backed up. For views other than SingleBall, Transform maps drive file points
 * to predicted instrument positions, so automatic measurement needs it to be valid. SingleBall
 * views instead take the nominal position from an already measured ball. Controller, thresholds,
 * the execution and stop flags and the list of views all live in the shared B89DataVm.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.B89.Controls;
using AlbeNex.LR.ToolkitUI11.B89.Models;
using AlbeNex.LR.UI11.Helpers;

namespace AlbeNex.LR.ToolkitUI11.B89.ViewModels;

internal partial class B89ViewVm : ObservableObject
{
    /// <summary>
    /// Status text written by RecalcTransform and copied to and from the model; RefreshUiStatus
    /// raises a change notification under this name.
    /// </summary>
    public string TransformStatusStr;

    /// <summary>
    /// Result of MeasureTrihedral, or Transform3D.Invalid after a failure or ClearView.
    /// RecalcTransform uses it only when TrihedralQuality meets the threshold.
    /// </summary>
    public Transform3D TrihedralMeasurement;

    /// <summary>
    /// Maps drive file points into instrument coordinates. It is set to Transform3D.Invalid when it
    /// cannot be computed, which disables automatic measurement for non-SingleBall views.
    /// </summary>
    public Transform3D Transform;

    /// <summary>
    /// Order matters: targets form groups of 2 (Lite) or 4 (other multi-target views), and the
    /// first two of each group are the ball pair checked against the reference distance. SingleBall
    /// logic reads Targets[0] and Targets[1].
    /// </summary>
    internal ObservableCollection<B89TargetVm> Targets = new ObservableCollection<B89TargetVm>();

    private readonly Random _rand = new Random();

    private readonly B89DataVm _b89Data;

    internal B89DataVm B89Data => _b89Data;

    internal DriveFile DriveFile => _b89Data.DriveFile;

    public string Name { get; set; }

    public B89View.B89ViewType ViewType { get; }

    public bool RequiresTrihedralMeasurement => ViewType != B89View.B89ViewType.SingleBall;

    public string ViewSummaryStr => $"{NumTargetsMeasured}/{Targets.Count} Targets Measured";

    public string ViewSummaryStr2
    {
        get
        {
            // SingleBall views show the reference ball distance and its spread. Other views show
            // per-group errors, or only the largest error when there are more than five groups.
            IReadOnlyList<double> errPercentages;
            int targetStride;
            double maxMpeError;
            if (ViewType == B89View.B89ViewType.SingleBall)
            {
                var d = _b89Data.IntraBallDistance;
                if (!double.IsFinite(d))
                {
                    return string.Empty;
                }
                var dStr = UnitsHelper.LinearToUserStr(d);

                var data = _b89Data.IntraBallDistanceStdDev;
                // The spread is multiplied by 1,000,000 before it is shown in μm, so 0.000012 is
                // displayed as "σ = 12 μm". A non-finite spread is left out of the text.
                var dataStr = double.IsFinite(data) ? $", σ = {data * 1000 * 1000:F0} μm" : "";

                return $"d = {dStr}{dataStr}";
            }

            errPercentages = ErrorPercentages;
            if (errPercentages.All(double.IsNaN))
            {
                return "";
            }
            // Example: 8 targets in a Lite view give 8/2 = 4 groups, so four values are listed. 24
            // targets at stride 4 give 6 groups, so only the maximum is shown.
            targetStride = (ViewType == B89View.B89ViewType.Lite) ? 2 : 4;
            if (Targets.Count / targetStride <= 5)
            {
                // Each value is multiplied by 100 and shown with one decimal, so 0.123 becomes
                // "12.3%". Unmeasured groups show as NaN.
                return $"Errs: {string.Join(", ", errPercentages.Select(e => $"{e * 100:F1}%"))}";
            }

            // If there's > 5 points we don't have room to show all ddata so show the max only.
            maxMpeError = MaxAbsViewErrorPercentage;
            return double.IsFinite(maxMpeError) ? $"View Max MPE: {maxMpeError * 100:F1}%" : string.Empty;
        }
    }

    public bool? ViewSummaryStatus
    {
        get
        {
            // Stays null (undecided) until every target counts as measured under
            // NumTargetsMeasured.
            if (NumTargetsMeasured < Targets.Count)
            {
                return null;
            }
            if (ViewType == B89View.B89ViewType.SingleBall)
            {
                // A NaN spread compares false, so the status is a fail.
                return _b89Data.IntraBallDistanceStdDev < B89DataVm.ThresholdIntraBallDistancesStdDev;
            }
            // Passes when the largest absolute group error is at most 0.5, which shows as 50.0%. A
            // NaN maximum compares false and fails.
            return MaxAbsViewErrorPercentage <= 0.5;
        }
    }

    /// <summary>
    /// Set by MeasureTrihedral, reset to 0 on failure and by ClearView, and loaded from the model.
    /// </summary>
    public double TrihedralQuality { get; private set; }

    public string BarPosition
    {
        get
        {
            // Name is expected to have three dash-separated parts. The first is the bar position;
            // any other shape gives "Horiz".
            if (Name.Split('-').Length != 3)
            {
                return "Horiz";
            }
            return Name.Split('-')[0];
        }
    }

    public string LrRotation
    {
        get
        {
            // The third dash-separated part of Name, or "0deg" otherwise. MoveToNextView compares
            // this value between views to decide whether to offset the azimuth by a quarter turn.
            if (Name.Split('-').Length != 3)
            {
                return "0deg";
            }
            return Name.Split('-')[2];
        }
    }

    /// <summary>
    /// Counts only targets whose quality is strictly above the threshold, which is a stricter test
    /// than the IsMeasured flag used elsewhere.
    /// </summary>
    public int NumTargetsMeasured => Targets.Count(t => t.Quality > _b89Data.QualityThreshold);

    /// <summary>
    /// Enabled only when the drive file's own trihedral quality meets the threshold, no valid
    /// Transform exists yet, and the view is not SingleBall.
    /// </summary>
    public bool MeasureTrihedralEnabled => _b89Data.IsAvailable && (_b89Data.DriveFile.TrihedralQuality >= _b89Data.TrihedralQualityThreshold) && !Transform.IsValid() && (ViewType != B89View.B89ViewType.SingleBall);

    /// <summary>
    /// SingleBall needs both first balls measured, because OnAutoMeasureCommand derives their
    /// nominal from the other ball. Other views need a valid Transform to predict each target.
    /// </summary>
    public bool MeasureAllRemainingEnabled => _b89Data.IsAvailable && ((ViewType == B89View.B89ViewType.SingleBall && Targets[0].IsMeasured && Targets[1].IsMeasured) || (ViewType != B89View.B89ViewType.SingleBall && Transform.IsValid()));

    public bool MoveToNextViewEnabled => _b89Data.IsAvailable && NumTargetsMeasured == Targets.Count;

    public bool ClearViewEnabled => !_b89Data.PageVm.IsExecuting;

    /// <summary>
    /// For each group, the measured distance between its first two targets minus the reference
    /// intra-ball distance gives an error in meters. That error is converted to microns and divided
    /// by Mpe.MicronsAtRange at the pair's average range.
    /// </summary>
    public IReadOnlyList<double> ErrorPercentages
    {
        get
        {
            int targetStride, i;
            double intraDist;
            double[] errPercetanges;

            if (ViewType == B89View.B89ViewType.SingleBall)
            {
                return new double[] { };
            }

            // Example: a 20 μm error (1.00002 m measured against 1.0 m) divided by a
            // MicronsAtRange value of 40 gives 0.5, which displays as 50.0%.
            targetStride = (ViewType == B89View.B89ViewType.Lite) ? 2 : 4;
            intraDist = _b89Data.IntraBallDistance;
            // One slot per group; group i/targetStride starts at target index i, so targets 0, 4
            // and 8 fill slots 0, 1 and 2.
            errPercetanges = new double[Targets.Count / targetStride];

            for (i = 0; i < Targets.Count; i += targetStride)
            {
                // The slot is NaN when the reference distance is not finite or either target of
                // the pair is unmeasured. ViewSummaryStr2 relies on this to detect a view with no
                // usable data.
                if (double.IsFinite(intraDist) && Targets[i].IsMeasured && Targets[i + 1].IsMeasured)
                {
                    var r1 = Targets[i].MeasuredPoint.Range;
                    var r2 = Targets[i + 1].MeasuredPoint.Range;
                    var p1 = Targets[i].MeasuredPoint.ToPoint3D();
                    var p2 = Targets[i + 1].MeasuredPoint.ToPoint3D();
                    var avgRange = (r1 + r2) / 2;
                    var micronsPerUrad = Mpe.MicronsAtRange(avgRange);

                    var distBetweenTargets = p1.DistanceTo(p2);
                    var errMeters = distBetweenTargets - intraDist;
                    var errMicrons = errMeters * 1000 * 1000;
                    var errUrad = errMicrons / micronsPerUrad;

                    errPercetanges[i / targetStride] = errUrad;
                }
                else
                {
                    errPercetanges[i / targetStride] = double.NaN;
                }
            }

            return errPercetanges;
        }
    }

    public double MaxAbsViewErrorPercentage
    {
        get
        {
            IReadOnlyList<double> errs;
            if (ViewType == B89View.B89ViewType.SingleBall)
            {
                // SingleBall views have no group errors. An empty list also yields NaN, so callers
                // test with double.IsFinite.
                return double.NaN;
            }

            errs = ErrorPercentages;
            if (errs.Count <= 0)
            {
                return double.NaN;
            }

            return errs.Select(Math.Abs).Max();
        }
    }

    public bool MoveToNextViewVisible
    {
        get
        {
            // Hidden for SingleBall views and for the last entry of B89Data.Views, because
            // MoveToNextView goes to the view at the next index.
            int idxOfCurrentView;
            if (ViewType == B89View.B89ViewType.SingleBall)
            {
                return false;
            }
            idxOfCurrentView = B89Data.Views.IndexOf(this);
            if (idxOfCurrentView + 1 >= B89Data.Views.Count)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Called after every measurement, clear and trihedral result. It notifies view-level flags,
    /// the summaries and each target, then bumps the page's shared ActionCounter.
    /// </summary>
    public void RefreshUiStatus()
    {
        OnPropertyChanged("MeasureTrihedralEnabled");
        OnPropertyChanged("MeasureAllRemainingEnabled");
        OnPropertyChanged("MoveToNextViewEnabled");
        OnPropertyChanged("TransformStatusStr");
        RefreshUiSummaryStatus();
        foreach (B89TargetVm target in Targets)
        {
            target.RefreshUiStatus();
        }
        _b89Data.PageVm.ActionCounter++;
    }

    /// <summary>
    /// Group errors in every view read the shared intra-ball distance that a SingleBall view
    /// measures. A SingleBall view therefore also refreshes the summaries of all other views,
    /// excluding itself.
    /// </summary>
    public void RefreshUiSummaryStatus()
    {
        OnPropertyChanged("ViewSummaryStatus");
        OnPropertyChanged("ViewSummaryStr");
        OnPropertyChanged("ViewSummaryStr2");
        if (ViewType == B89View.B89ViewType.SingleBall)
        {
            foreach (var view in from v in _b89Data.Views
                                 where v != this
                                 select v)
            {
                view.RefreshUiSummaryStatus();
            }
        }
    }

    /// <summary>
    /// Measures the trihedral from the current beam position. A result below the quality threshold
    /// is still stored but ignored by RecalcTransform. State changes made before a cancellation or
    /// exception are not rolled back; they are only reported.
    /// </summary>
    [RelayCommand]
    private async Task MeasureTrihedral()
    {
        try
        {
            AzElRangeQuality backSightPos = _b89Data.Controller.CurrentPosition;
            AddStatusMessage("Measuring Trihedral at current beam position");
            (Transform3D result, double qual, string mesErr) = await _b89Data.Controller.MeasureTrihedralAsync(backSightPos);
            if (mesErr == string.Empty)
            {
                AddStatusMessage("Trihedral successfully measured.");
                TrihedralMeasurement = result;
                TrihedralQuality = qual;
                if (qual < _b89Data.TrihedralQualityThreshold)
                {
                    AddStatusMessage($" Trihedral measurement's quality was too low to be used ({qual:F2} < {_b89Data.TrihedralQualityThreshold:F2})");
                }
            }
            else
            {
                // A failed measurement clears any earlier trihedral, so RecalcTransform
                // invalidates Transform.
                TrihedralMeasurement = Transform3D.Invalid;
                TrihedralQuality = 0.0;
                AddStatusMessage(" Trihedral measurement failed. Error: " + mesErr, LogLevel.Display);
            }
            RecalcTransform();
            RefreshUiStatus();
            _b89Data.Backup();
        }
        catch (OperationCanceledException)
        {
            AddStatusMessage("Trihedral measurement cancelled.", LogLevel.Display);
        }
        catch (Exception ex2)
        {
            Exception ex = ex2;
            AddStatusMessage("Error measuring trihedral. Error: " + ex.Message, LogLevel.Display);
        }
    }

    [RelayCommand]
    private async Task MeasureAllRemaining()
    {
        try
        {
            using ILrLock controllerLock = _b89Data.Controller.TryLock();
            // Returning here still runs the finally block, which reports the run and resets the
            // shared IsExecuting flag.
            if (!controllerLock.IsLocked)
            {
                AddStatusMessage("Measurement could not start because the LR is busy.", LogLevel.Display);
                return;
            }
            // Clears any earlier stop request so that it does not abort this run at once.
            _b89Data.PageVm.StopRequested = false;
            SetIsExecuting(isExecuting: true);
            AddStatusMessage($"AutoMeasuring remaining {Targets.Count - NumTargetsMeasured} target(s) for {Name}...");
            bool error = false;
            foreach (B89TargetVm target in Targets)
            {
                if (_b89Data.PageVm.StopRequested)
                {
                    break;
                }
                // RowSelectorUi is optional; when it is null, no row is selected.
                RowSelectorUi?.SelectTargetRow(target);
                // Up to 3 attempts per target. Example: attempt 0 fails, then attempt 1 logs
                // "(2/3)", succeeds, and the loop ends.
                for (int tries = 0; !target.IsMeasured && tries < 3; tries++)
                {
                    if (tries > 0)
                    {
                        AddStatusMessage($"Retrying AutoMeasure of {target.Name} ({tries + 1}/{3})");
                    }
                    // moveToCenterAfter is false, so the beam is not recentred between targets.
                    // The held lock is passed on so that the measurement runs under it.
                    await OnAutoMeasureCommand(target, moveToCenterAfter: false, controllerLock);
                }
                if (!target.IsMeasured)
                {
                    AddStatusMessage($"{target.Name} could not be measured after {3} attempts.)");
                    AddStatusMessage("Stopping Automeasure for this view.");
                    error = true;
                    // The first target that fails 3 times ends the whole run, and later targets
                    // are left unmeasured.
                    break;
                }
            }
            if (!error)
            {
                AddStatusMessage("Completed measuring all targets of view " + Name);
                // After a full run, the beam returns to the trihedral location if that measurement
                // is valid and good enough, still under the same lock.
                if (ViewType != B89View.B89ViewType.SingleBall && TrihedralMeasurement.IsValid() && TrihedralQuality >= _b89Data.TrihedralQualityThreshold)
                {
                    await _b89Data.Controller.SetPositionAsync(TrihedralMeasurement.Translation.ToAzElRange(), controllerLock);
                }
            }
        }
        finally
        {
            // The wording depends only on StopRequested, so a run ended by a failed target is also
            // reported as "Finished".
            string endedStr = (_b89Data.PageVm.StopRequested ? "Stopped" : "Finished");
            AddStatusMessage($"{endedStr} AutoMeasuring target(s) for {Name}. {NumTargetsMeasured}/{Targets.Count} targets measured");
            SetIsExecuting(isExecuting: false);
        }
    }

    [RelayCommand]
    private async Task MoveToNextView()
    {
        int viewIdxNext;
        try
        {
            // The next view is the one after this view in B89Data.Views. On the last view the
            // index lookup throws, and the catch reports it.
            viewIdxNext = _b89Data.Views.IndexOf(this) + 1;
            AzElRange tri = TrihedralMeasurement.Translation.ToAzElRange();
            // When the two views' LrRotation values differ, the azimuth is turned back by π/2 and
            // wrapped by Angle.Principal180. Example: 0.3 rad becomes 0.3 − 1.5708 = −1.2708 rad.
            double az = LrRotation != _b89Data.Views[viewIdxNext].LrRotation ? Angle.Principal180(tri.Az - Math.PI / 2.0) : tri.Az;
            await _b89Data.Controller.SetPositionAsync(az, tri.El, tri.Range);
            AddStatusMessage("Pointing the LR at the location for Trihedral in " + _b89Data.Views[viewIdxNext].Name);
            // The selection changes only after the move has completed without an exception.
            _b89Data.SelectedView = _b89Data.Views[viewIdxNext];
        }
        catch (Exception ex)
        {
            AddStatusMessage("Error moving to next view's first Trihedral: " + ex.Message);
        }
    }

    [RelayCommand]
    private async Task ClearView()
    {
        // Resets the view's transform and trihedral state first. Each OnClearCommand then
        // recalculates, refreshes and backs up once per target.
        try
        {
            Transform = Transform3D.Invalid;
            TrihedralQuality = 0.0;
            TrihedralMeasurement = Transform3D.Invalid;
            OnPropertyChanged("MeasureTrihedralEnabled");
            foreach (B89TargetVm target in Targets)
            {
                await OnClearCommand(target);
            }
            AddStatusMessage("All measured data cleared for view " + Name + ".");
        }
        catch (Exception ex)
        {
            AddStatusMessage("Error clearing all data for " + Name + ": " + ex.Message);
        }
    }

    private void SetIsExecuting(bool isExecuting)
    {
        // IsExecuting is shared page state; ClearViewEnabled reads it, so its notification is
        // raised here.
        _b89Data.PageVm.IsExecuting = isExecuting;
        OnPropertyChanged("ClearViewEnabled");
    }

    private double uq() => (_rand.NextDouble() * 0.00001) - 0.000005;

    private async Task<Tuple<AzElRangeQuality, string>> TestingTransform(AzElRange drivePoint, bool bs)
    {
        await Task.Delay(200);
        double angleRad = Math.PI * 2 * B89Data.Views.IndexOf(this) / B89Data.Views.Count;
        Vector3D np = new Vector3D(Math.Cos(angleRad), Math.Sin(angleRad), 0);
        Vector3D no = new Vector3D(-Math.Sin(angleRad), Math.Cos(angleRad), 0);
        Transform3D transform = new Transform3D(new Vector3D(0.01, 0.02, 0.03), np, no);
        AzElRange aerr = (transform * drivePoint).ToBackSight(bs);
        return new Tuple<AzElRangeQuality, string>(new AzElRangeQuality(aerr.Az + uq(), aerr.El + uq(), aerr.Range + uq(), 88.0), string.Empty);
    }

    /// <summary>
    /// Manual measurement at the current beam position. On success, the target stores the result,
    /// an environment sensor snapshot and the time, and the beam is centred on the result. On
    /// failure those values are reset and the beam returns to where it started.
    /// </summary>
    public async Task OnMeasureCommand(B89TargetVm target)
    {
        try
        {
            AzElRangeQuality nominal = _b89Data.Controller.CurrentPosition;
            AddStatusMessage("Measuring " + target.Name + " at current beam position");
            (AzElRangeQuality measuredVal, string mesErr) = await _b89Data.Controller.MeasureMatteSphereAsync(nominal, target.Radius);
            if (mesErr == string.Empty)
            {
                target.MeasuredValue = measuredVal;
                target.HeadTemp = CurrentHeadTemp;
                target.AirTemp = CurrentAirTemp;
                target.AirPressure = CurrentAirPressure;
                target.Humidity = CurrentHumidity;
                target.FiberTemp = CurrentFiberTemp;
                target.IoaBottomTemp = CurrentIoaBottomTemp;
                target.LrmModuleTemp = CurrentLrmModuleTemp;
                target.LrmTecBaseTemp = CurrentLrmTecBaseTemp;
                target.Time = DateTime.Now;
                AddStatusMessage($" Measured {target.DisplayName}, quality {target.MeasuredValue.Quality:F1}");
                VerboseLog(target);

                await _b89Data.Controller.SetPositionAsync(target.MeasuredValue);
            }
            else
            {
                AddStatusMessage(" Measurement of " + target.DisplayName + " failed. Error: " + mesErr, LogLevel.Display);
                target.HeadTemp = double.NaN;
                target.HeadTemp = double.NaN;
                target.AirTemp = double.NaN;
                target.AirPressure = double.NaN;
                target.Humidity = double.NaN;
                target.FiberTemp = double.NaN;
                target.IoaBottomTemp = double.NaN;
                target.LrmModuleTemp = double.NaN;
                target.LrmTecBaseTemp = double.NaN;
                target.Time = DateTime.MinValue;
                target.MeasuredValue = AzElRangeQuality.Invalid;

                // Something went wrong. Reset the position.
                await _b89Data.Controller.SetPositionAsync(nominal);
            }
            // Transform recalculation is skipped for backsight targets.
            if (!target.IsBackSight)
            {
                RecalcTransform();
            }
            RefreshUiStatus();
            _b89Data.Backup();
        }
        catch (OperationCanceledException)
        {
            AddStatusMessage("Measurement of " + target.DisplayName + " cancelled.", LogLevel.Display);
        }
        catch (Exception ex2)
        {
            Exception ex = ex2;
            AddStatusMessage("Error measuring " + target.DisplayName + ". Error: " + ex.Message, LogLevel.Display);
        }
    }

    /// <summary>
    /// Automatic measurement at a nominal position. In SingleBall views, a target whose name starts
    /// with "Tb1" takes the measured value of Targets[0], and any other target takes Targets[1]. In
    /// other views the nominal comes from Transform applied to the drive point, flipped to
    /// backsight when needed. lck lets MeasureAllRemaining keep its held lock.
    /// </summary>
    internal async Task OnAutoMeasureCommand(B89TargetVm target, bool moveToCenterAfter, ILrLock lck = null)
    {
        try
        {
            AzElRange nominal;
            if (ViewType == B89View.B89ViewType.SingleBall)
            {
                int otherTargetIdx = (!target.Name.StartsWith("Tb1")) ? 1 : 0;
                B89TargetVm otherTarget = Targets[otherTargetIdx];
                nominal = otherTarget.IsMeasured ? otherTarget.MeasuredValue : AzElRange.Invalid;
            }
            else
            {
                nominal = Transform.IsValid() ? (Transform * target.DrivePoint).ToBackSight(target.IsBackSight) : AzElRange.Invalid;
            }
            // With no valid nominal, nothing is measured and the target's stored values stay
            // unchanged.
            if (!nominal.IsValid())
            {
                AddStatusMessage("Cannot measure " + target.DisplayName + " because its nominal position cannot be determined (???)");
                return;
            }
            AddStatusMessage("Measuring " + target.DisplayName + " at location AER=" + UnitsHelper.AerToUserStr(nominal));
            (AzElRangeQuality measuredVal, string mesErr) = await _b89Data.Controller.MeasureMatteSphereAsync(nominal, target.Radius, lck);
            if (mesErr == string.Empty)
            {
                target.MeasuredValue = measuredVal;
                target.HeadTemp = CurrentHeadTemp;
                target.AirTemp = CurrentAirTemp;
                target.AirPressure = CurrentAirPressure;
                target.Humidity = CurrentHumidity;
                target.FiberTemp = CurrentFiberTemp;
                target.IoaBottomTemp = CurrentIoaBottomTemp;
                target.LrmModuleTemp = CurrentLrmModuleTemp;
                target.LrmTecBaseTemp = CurrentLrmTecBaseTemp;
                target.Time = DateTime.Now;

                AddStatusMessage($"  Measured {target.DisplayName}, quality {target.MeasuredValue.Quality:F1}");
                VerboseLog(target);
                // The beam is repositioned only when requested; MeasureAllRemaining passes false.
                if (moveToCenterAfter)
                {
                    await _b89Data.Controller.SetPositionAsync(target.MeasuredValue);
                }
            }
            else
            {
                AddStatusMessage("  Measurement of " + target.DisplayName + " failed. Error: " + mesErr, LogLevel.Display);
                target.HeadTemp = double.NaN;
                target.AirTemp = double.NaN;
                target.AirPressure = double.NaN;
                target.Humidity = double.NaN;
                target.FiberTemp = double.NaN;
                target.IoaBottomTemp = double.NaN;
                target.LrmModuleTemp = double.NaN;
                target.LrmTecBaseTemp = double.NaN;
                target.Time = DateTime.MinValue;
                target.MeasuredValue = AzElRangeQuality.Invalid;

                if (moveToCenterAfter)
                {
                    await _b89Data.Controller.SetPositionAsync(nominal);
                }
            }
            if (!target.IsBackSight)
            {
                RecalcTransform();
            }
            RefreshUiStatus();
            _b89Data.Backup();
        }
        catch (OperationCanceledException)
        {
            AddStatusMessage("Measurement of " + target.DisplayName + " cancelled.", LogLevel.Display);
        }
        catch (Exception ex2)
        {
            Exception ex = ex2;
            AddStatusMessage("Error measuring " + target.DisplayName + ". Error: " + ex.Message, LogLevel.Display);
        }
    }

    /// <summary>
    /// Runs only when the debug setting B89VerboseLogging is on. It copies the controller's last
    /// raw scan file into the page's verbose log folder. Any error is logged and dismissed, so the
    /// measurement that called it still completes.
    /// </summary>
    private void VerboseLog(B89TargetVm target)
    {
        string logDirAbs;
        try
        {
            var settings = Context.Instance.ApplicationSettings.Debug;

            if (!settings.B89VerboseLogging)
            {
                return;
            }
            string pointsFileAbs = Path.Combine(PathHelper.MeasurementsFolder(_b89Data.Controller.HostName), "LastToolingBallMeasurement.csv");
            if (!File.Exists(pointsFileAbs))
            {
                LogManager.GetLogger().Warn("Could not verbose log calibration measurement because " + pointsFileAbs + " not present");
                return;
            }

            logDirAbs = Path.Combine(PathHelper.MeasurementsFolder(_b89Data.Controller.HostName), _b89Data.PageVm.VerboseLogFolderName);
            Directory.CreateDirectory(logDirAbs);
            string safeViewName = Name.Replace(" ", "");
            string safeTargetName = target.Name.Replace(" ", "");
            string fsBs = target.IsBackSight ? "BS" : "FS";
            int iteration = target.Iteration + 1;
            // Spaces are removed and Iteration is shown plus one. Example: view "Vert 1", target
            // "Tb1 A", Iteration 0, backsight gives "Vert1_Tb1A_1_BS.csv". An existing file with
            // the same name is overwritten.
            string logFileName = $"{safeViewName}_{safeTargetName}_{iteration}_{fsBs}.csv";
            File.Copy(pointsFileAbs, System.IO.Path.Combine(logDirAbs, logFileName), overwrite: true);
            AddStatusMessage("Raw scan data written to " + _b89Data.PageVm.VerboseLogFolderName + "\\" + logFileName);
        }
        catch (Exception ex2)
        {
            Exception ex = ex2;
            AddStatusMessage("Error writing raw scan data to log file", LogLevel.Display);
            ExceptionHelper.Dismiss(ex, "Dismissing Exception");
        }
    }

    /// <summary>
    /// Position sources in priority order: the transformed drive point, then this target's own
    /// measured point, then the opposite sight's measured point flipped to the other sight.
    /// </summary>
    public async Task OnMoveToCommand(B89TargetVm target)
    {
        try
        {
            if (Transform.IsValid())
            {
                AzElRange ts = (Transform * target.DrivePoint).ToBackSight(target.IsBackSight);
                await _b89Data.Controller.SetPositionAsync(ts);
                string flipStr = target.IsBackSight ? "backsight " : "";
                AddStatusMessage("Moved to the " + flipStr + "transformed drive file position of " + target.Name);
            }
            else if (target.IsMeasured)
            {
                await _b89Data.Controller.SetPositionAsync(target.MeasuredPoint);
                AddStatusMessage("Moved to the previously measured position of " + target.DisplayName);
            }
            else if (target.IsOppositeSightMeasured)
            {
                B89TargetVm otherSight = target.OppositeSight;
                await _b89Data.Controller.SetPositionAsync(otherSight.MeasuredPoint.FlipSight());
                string flipStr2 = target.IsBackSight ? "back" : "front";
                AddStatusMessage("Moved to the " + flipStr2 + " sight of previously measured position of " + otherSight.DisplayName);
            }
            else
            {
                AddStatusMessage("Unable to move to " + target.DisplayName + " position. Position unknown (???)");
            }
        }
        catch (Exception ex)
        {
            AddStatusMessage("Error moving to the position of " + target.Name + ". Error: " + ex.Message, LogLevel.Display);
        }
    }

    /// <summary>
    /// Copies the persisted view state. Each target view model is built with a reference back to
    /// this view, in model order, which preserves the grouping by stride.
    /// </summary>
    internal B89ViewVm(B89DataVm b89Data, B89View model)
    {
        _b89Data = b89Data;
        Transform = model.Transform;
        Name = model.Name;
        ViewType = model.ViewType;
        Transform = model.Transform;
        TransformStatusStr = model.TransformStatusStr;
        TrihedralMeasurement = model.TrihedralMeasurement;
        TrihedralQuality = model.TrihedralQuality;
        Targets.Clear();
        foreach (B89Target modelTarget in model.Targets)
        {
            Targets.Add(new B89TargetVm(this, modelTarget));
        }
    }

    /// <summary>
    /// Sensor readings are looked up by name from the controller's environment when a measurement
    /// succeeds.
    /// </summary>
    private double CurrentHeadTemp => _b89Data.Controller.Environment.GetCurrentSensorValue("Head");
    private double CurrentAirTemp => _b89Data.Controller.Environment.GetCurrentSensorValue("Temperature");
    private double CurrentAirPressure => _b89Data.Controller.Environment.GetCurrentSensorValue("Pressure");
    private double CurrentHumidity => _b89Data.Controller.Environment.GetCurrentSensorValue("Humidity");
    private double CurrentFiberTemp => _b89Data.Controller.Environment.GetCurrentSensorValue("Fiber Temperature");
    private double CurrentIoaBottomTemp => _b89Data.Controller.Environment.GetCurrentSensorValue("IOA Bottom");
    private double CurrentLrmModuleTemp => _b89Data.Controller.Environment.GetCurrentSensorValue("iCSM_module_temp_c");
    private double CurrentLrmTecBaseTemp => _b89Data.Controller.Environment.GetCurrentSensorValue("LRM TEC Base");

    /// <summary>
    /// Assigned from outside; MeasureAllRemaining uses it to highlight the target being measured,
    /// and null is allowed.
    /// </summary>
    internal ISelectTargetRowUi RowSelectorUi { get; set; }

    /// <summary>
    /// Runs synchronously and returns a completed task. Each call recalculates the transform,
    /// refreshes the UI and writes a backup.
    /// </summary>
    public async Task OnClearCommand(B89TargetVm target)
    {
        AddStatusMessage("Clearing measurement data for " + target.Name);
        target.OnClear();
        RecalcTransform();
        RefreshUiStatus();
        _b89Data.Backup();
        await Task.CompletedTask;
    }

    /// <summary>
    /// Falls back to identity when the drive file's own trihedral is below the quality threshold or
    /// its transform is invalid. In that case Transform equals the measured trihedral.
    /// </summary>
    private Transform3D DriveFileTransform
    {
        get
        {
            if (DriveFile.TrihedralQuality >= _b89Data.TrihedralQualityThreshold && DriveFile.Transform.IsValid())
            {
                return DriveFile.Transform;
            }
            return Transform3D.Identity;
        }
    }

    /// <summary>
    /// Transform = measured trihedral × inverse drive file trihedral, which takes drive file
    /// coordinates to instrument coordinates. The SingleBall branch leaves curStatusStr empty, so
    /// its status text is never posted as a message.
    /// </summary>
    private void RecalcTransform(bool postStatus = true)
    {
        string curStatusStr = string.Empty;
        if (ViewType == B89View.B89ViewType.SingleBall)
        {
            TransformStatusStr = (!Targets[0].IsMeasured || !Targets[1].IsMeasured) ? "Measure the first two targets to enable automated measurement of view" : "Measure the first two targets to enable automated measurement of view";
            Transform = Transform3D.Invalid;
        }
        else if (TrihedralQuality >= _b89Data.TrihedralQualityThreshold && TrihedralMeasurement.IsValid())
        {
            Transform = TrihedralMeasurement * DriveFileTransform.Inverse;
            curStatusStr = $"Trihedral has been measurement (Quality={TrihedralQuality:F2})";
            TransformStatusStr = curStatusStr;
        }
        else
        {
            curStatusStr = "Measure (or re-measure) trihedral or continue measuring targets manually";
            TransformStatusStr = curStatusStr;
            Transform = Transform3D.Invalid;
        }
        if (postStatus && curStatusStr.Length > 0)
        {
            AddStatusMessage(curStatusStr);
        }
    }

    private void AddStatusMessage(string message, LogLevel level = LogLevel.Info, string additionalInfo = "")
    {
        // Every message is tagged with this view's Name before it goes to the page-level log.
        _b89Data.PageVm.AddStatusMessage(message, Name, level, additionalInfo);
    }

    /// <summary>
    /// Mirrors the constructor, so the view round-trips through backups. Targets are converted in
    /// list order.
    /// </summary>
    internal B89View ToModel()
    {
        return new B89View
        {
            Name = Name,
            ViewType = ViewType,
            Transform = Transform,
            TransformStatusStr = TransformStatusStr,
            TrihedralMeasurement = TrihedralMeasurement,
            TrihedralQuality = TrihedralQuality,
            Targets = Targets.Select(t => t.ToModel()).ToList()
        };

    }

    /// <summary>
    /// Only targets are refreshed; view-level flags and summaries keep their last notified values.
    /// </summary>
    public void IsCurrentPosBacksightChanged()
    {
        foreach (var t in Targets)
        {
            t.RefreshUiStatus();
        }
    }
}
