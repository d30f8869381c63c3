using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Comm11.Core;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Compensation;
using AlbeNex.LR.Common11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.UI11.Helpers;
using AlbeNex.LR.ToolkitUI11.Calibration.Controls;
using AlbeNex.LR.ToolkitUI11.Calibration.Models;

namespace AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

/// <summary>
/// Angle Cal View-VM for LR calibration page
/// </summary>
internal partial class AngleCalViewVm: ObservableObject
{
    #region Member Variables

    /// <summary>
    /// String describing the transform
    /// </summary>
    public string TransformStatusStr;

    /// <summary>
    /// 3D transform, which converts from the nominal drive file positions to
    /// measured AER
    /// </summary>
    public Transform3D Transform;

    /// <summary>
    /// Target view-VMs for this view-vm
    /// </summary>
    internal readonly ObservableCollection<AngleCalTargetVm> Targets = new();

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="angleCalData">The data model</param>
    /// <param name="model">The initialization model</param>
    internal AngleCalViewVm(AngleCalDataVm angleCalData, AngleCalView model)
    {
        AngleCalData = angleCalData;
        Transform = model.Transform;

        Name = model.Name;
        ViewType = model.ViewType;

        Transform = model.Transform;
        TransformStatusStr = model.TransformStatusStr;
        TrihedralMeasurement = model.TrihedralMeasurement;
        TrihedralMeasurementTime = model.TrihedralMeasurementTime;
        TrihedralQuality = model.TrihedralQuality;

        HealthCodes = model.HealthCodes;

        Targets.Clear();
        foreach (var initType in model.Targets)
        {
            Targets.Add(new AngleCalTargetVm(this, initType));
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Property for AngleCalData
    /// </summary>
    internal AngleCalDataVm AngleCalData { get; }

    /// <summary>
    /// Get the underlying drive file from the appropriate data (main drive file for normal angle cal, FBP for fbp drive file)
    /// Throws an ArgumentNullException if ViewType is FBP but the FBP drive file has not been loaded in AngleCalDataVm
    /// </summary>
    internal DriveFile DriveFile => ViewType == AngleCalView.AngleCalViewType.FlyingBallPipe ?
        (AngleCalData.FbpDriveFile ?? throw new ArgumentNullException(nameof(DriveFile))) :
        AngleCalData.DriveFile;

    /// <summary>
    /// Property for Name
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Property for ViewType
    /// </summary>
    public AngleCalView.AngleCalViewType ViewType { get; }

    /// <summary>
    /// Property for SummaryStr
    /// </summary>
    public string ViewSummaryStr => $"{NumTargetsMeasured}/{Targets.Count} Targets Measured";

    /// <summary>
    /// Trihedral measurement used in the transform computation
    /// </summary>
    private Transform3D TrihedralMeasurement { get; set; }

    /// <summary>
    /// The quality of the latest trihedral measurement
    /// </summary>
    private double TrihedralQuality { get; set; }

    /// <summary>
    /// The local time the latest trihedral measurement was made
    /// </summary>
    private DateTime TrihedralMeasurementTime { get; set; }

    /// <summary>
    /// Health codes on measurement completion
    /// </summary>
    public HashSet<ActiveHealthCodeEventArgs> HealthCodes { get; }

    /// <summary>
    /// Number of targets with qualities above the quality threshold
    /// </summary>
    private int NumTargetsMeasured => Targets.Count(t => t.Quality > AngleCalData.QualityThreshold);

    /// <summary>
    /// Enabled only while no transform exists, so a trihedral cannot be re-measured over a valid
    /// transform without clearing the view first.
    /// </summary>
    public bool MeasureTrihedralEnabled => AngleCalData.IsAvailable &&
                                           (AngleCalData.DriveFile.TrihedralQuality >= AngleCalData.TrihedralQualityThreshold)
                                           && !Transform.IsValid();

    public bool MeasureAllRemainingEnabled => AngleCalData.IsAvailable && Transform.IsValid();

    public bool MoveToNextViewEnabled
    {
        get
        {
            if (!AngleCalData.IsAvailable                           // LR is not available
                || NumTargetsMeasured != Targets.Count)       // not all targets measured
            {
                return false;
            }

            // Ensure the next view is an inner-view
            int nextViewIdx = AngleCalData.Views.IndexOf(this) + 1;
            // Moving on is offered only when the immediately following view is an inner view;
            // MoveToNextView itself wraps round to any inner view.
            return (nextViewIdx < AngleCalData.Views.Count
                    && AngleCalData.Views[nextViewIdx].ViewType == AngleCalView.AngleCalViewType.Inner);
        }
    }

    /// <summary>
    /// Perform a self-test before performing any angle calibration measurements.
    /// return true if the calibration can continue; return false if calibration should be aborted.
    /// </summary>
    private async Task<bool> PreMeasureCheck()
    {
        if (!await AngleCalData.PerformSelfTest())
        {
            // Self-test failed and the user didn't choose to continue with the angle cal measurements.
            return false;
        }

        // Update the health codes from the AngleCalData to the AngleCalView. Health codes from the self-test would have been
        // added to the AngleCalDataVm.
        AngleCalData.UpdateHealthCodes(HealthCodes);
        return true;
    }

    /// <summary>
    /// Mimic NotifyPropertyChanged on the partial properties that are managed by the view rather than the view-vm
    /// This can be called by views to refresh the status after they do something
    /// </summary>
    public void RefreshUiStatus()
    {
        OnPropertyChanged(nameof(MeasureTrihedralEnabled));
        OnPropertyChanged(nameof(MeasureAllRemainingEnabled));
        OnPropertyChanged(nameof(MoveToNextViewEnabled));
        OnPropertyChanged(nameof(TransformStatusStr));
        OnPropertyChanged(nameof(ViewSummaryStr));

        foreach (var tvm in Targets)
        {
            tvm.RefreshUiStatus();
        }
    }
    #endregion

    #region Button events

    /// <summary>
    /// Clear all target measurements in this view and recalculate the transform
    /// </summary>
    [RelayCommand]
    private void ClearView()
    {
        // Clear all targets in this view
        Transform = Transform3D.Invalid;
        TransformStatusStr = "No transform yet. Manually measure trihedral or target to establish a transform.";
        TrihedralMeasurement = Transform3D.Invalid;
        TrihedralQuality = double.NaN;
        TrihedralMeasurementTime = DateTime.MinValue;

        // Clear the measured targets (note: can't use Clear in the foreach loop for obvious reasons)
        int clearedCnt = NumTargetsMeasured;
        if (clearedCnt > 0)
        {
            foreach (AngleCalTargetVm t in Targets)
            {
                t.OnClear();
            }

            // Save and status
            AngleCalData.Backup();
            string sEnd = clearedCnt > 1 ? "s" : string.Empty;
            AddStatusMessage($"Cleared measurement of {clearedCnt} target{sEnd}.");

            // And recalc the transform
            RecalcTransform(true);
        }
        RefreshUiStatus();
    }

    /// <summary>
    /// Measure the trihedral at the current LR position
    /// The transform will recalc itself
    /// </summary>
    [RelayCommand]
    private async Task MeasureTrihedral()
    {
        try
        {
            // Run self-test
            if (!await PreMeasureCheck())
            {
                AddStatusMessage("Self-Test failed, cannot continue with angle calibration.");
                return;
            }

            // Get the system info
            if (AngleCalData.SystemInfo.Count == 0)
            {
                AngleCalData.SystemInfo = SystemInfo.SystemInfoItems(AngleCalData.Controller);
            }

            // Measure the trihedral
            var nominalTrihedralAer = AngleCalData.Controller.CurrentPosition;
            AddStatusMessage("Measuring Trihedral at current beam position");
            var (tfm, quality, failureReason) = await AngleCalData.Controller.MeasureTrihedralAsync(nominalTrihedralAer);
            if (failureReason == string.Empty)
            {
                // Set the new tfm and quality
                AddStatusMessage("Trihedral successfully measured.");

                // For an outer view a failed target selection returns before the trihedral is
                // stored, the transform is recalculated or the backup is written.
                if (!TryGenerateOuterViewTargets(tfm, quality))
                {
                    return;
                }

                TrihedralMeasurement = tfm;
                TrihedralQuality = quality;
                TrihedralMeasurementTime = DateTime.Now;
                // A low-quality trihedral is still stored; RecalcTransform ignores it because it
                // checks the same threshold.
                if (quality < AngleCalData.TrihedralQualityThreshold)
                {
                    AddStatusMessage($" Trihedral measurement's quality was too low to be used ({quality:F2} < {AngleCalData.TrihedralQualityThreshold:F2})");
                }
            }
            else
            {
                // Failure to measure the trihedral. Clear the trihedral measurement.
                TrihedralMeasurement = Transform3D.Invalid;
                TrihedralQuality = 0.0;
                AddStatusMessage(" Trihedral measurement failed. Error: " + failureReason, LogLevel.Error);
            }

            // Recalc the transform
            RecalcTransform(true);

            // All done, update the display
            RefreshUiStatus();

            // Save
            AngleCalData.Backup();
        }
        catch (OperationCanceledException)
        {
            AddStatusMessage("Trihedral measurement cancelled.", LogLevel.Error);
        }
        catch (Exception e)
        {
            AddStatusMessage("Error measuring trihedral. Error: " + e.Message, LogLevel.Error);
        }
    }

    /// <summary>
    /// Attempt to create the outer view targets. This requires finding 2 pairs of drive file targets
    /// which lie close together in azimuth; each pair is used for every iteration of the outer view.
    /// </summary>
    private bool TryGenerateOuterViewTargets(Transform3D tfm, double quality)
    {
        if (ViewType != AngleCalView.AngleCalViewType.Outer)
        {
            return true;
        }

        if (quality < AngleCalData.TrihedralQualityThreshold)
        {
            AddStatusMessage($"Trihedral quality too low to select and generate outer view targets " +
                                $"({quality:F2} < {AngleCalData.TrihedralQualityThreshold:F2}).");
            return false;
        }

        List<int> outerTargets = [];

        if (!SelectOuterViewTargetsPair(tfm, outerTargets))
        {
            AddStatusMessage("Unable to select targets for outer view. Relocate LR and re-measure trihedral.");
            return false;
        }

        // The existing target list is replaced only after a valid selection, so a failed selection
        // keeps the previous targets.
        Targets.Clear();
        // Nine iterations of the four selected indices give 36 targets in the order pair 1, pair 2
        // per iteration.
        for (int i = 0; i < Models.AngleCalData.DefaultNumOuterViewTargetRepeats; i++)
        {
            foreach (var targetIdx in outerTargets)
            {
                Targets.Add(new AngleCalTargetVm(this,
                    new AngleCalTarget
                    {
                        Name = DriveFile.TargetList[targetIdx].Name,
                        Iteration = i + 1, // Initial iteration is 1, not 0
                        IsBackSight = false,
                    }));
            }
        }

        AddStatusMessage("Generated 9 iterations of 4 targets for Outer View");

        return true;
    }

    private bool SelectOuterViewTargetsPair(Transform3D tfm, List<int> outerTargets)
    {
        // Same composition as the trihedral fallback in RecalcTransform, so the drive file targets
        // are predicted in the LR frame of this setup before pairs are chosen.
        tfm *= DriveFileTransform.Inverse;
        var locsAer = DriveFile.TargetList.Select(t => tfm * t.AzElRangeQuality).ToList();
        var locsRect = locsAer.Select(p => p.ToPoint3D()).ToList();

        // Maximum angle and minimum length
        const double MaxAngle = 20.0 * (Math.PI / 180.0);
        const double MinDist = 1.0;

        // Traverse every pair of targets and find the pair with the smallest angular separation
        // that is more than 4 meters apart.
        int[] firstPair = { -1, -1 };
        // Starts at the 20 degree limit, so a pair is accepted only if its separation is strictly
        // under 20 degrees; no pair leaves firstPair at -1.
        var minAngle = 20.0 * (Math.PI / 180.0);
        for (int i = 0; i < DriveFile.TargetList.Count - 1; i++)
        {
            for (int j = i + 1; j < DriveFile.TargetList.Count; j++)
            {
                var angle = locsRect[i].AngleTo(locsRect[j]);
                var dist = locsRect[i].DistanceTo(locsRect[j]);
                // The 4.0 distance is MinDist times 4, which is also the figure printed in the
                // failure message; change both together.
                if (dist > 4.0 && angle < minAngle)
                {
                    firstPair = new[] { i, j };
                    minAngle = angle;
                }
            }
        }

        if (firstPair[0] < 0)
        {
            // The message derives its limits from MaxAngle and MinDist*4, while the search uses
            // the literals 20 degrees and 4.0.
            AddStatusMessage($"Unable to find two targets (pair 1) with angular separation less than {UnitsHelper.AngularToUserStr(MaxAngle)} and " +
                $"range difference greater than {UnitsHelper.LinearToUserStr(MinDist*4)}.");
            return false;
        }

        // Decide which outer targets to move to based on whether or not this is a FAC drive file
        int[] secondPair = { -1, -1 };
        // The starting value is the worst possible metric, so the first qualifying pair always
        // replaces it.
        var line3AzMetric = AngleCalData.IsFac
            ? double.MaxValue   // Want to minimize
            : double.MinValue;  // Want to maximize

        // The azimuth to search for the second pair is the average azimuth of the first pair
        double centerAz = firstPair.Select(i => locsAer[i].Az).Average();
        // Example: a first pair at azimuths 30 and 34 degrees gives centerAz 32 degrees, so i must
        // lie between 22 and 42 degrees and j between 12 and 52.
        const double MaxAzDiff = 20.0 * Math.PI / 180.0; // Amount of allowable azimuth difference between the 1st and 2nd pair
        for (int i = 0; i < DriveFile.TargetList.Count; i++)
        {
            for (int j = 0; j < DriveFile.TargetList.Count; j++)
            {
                // Targets already used by the first pair are skipped so the four outer targets are
                // distinct.
                if (i == firstPair[0] || i == firstPair[1]) continue;
                if (j == firstPair[0] || j == firstPair[1]) continue;
                // Only pairs with i < j are considered, which keeps the lower index first in
                // secondPair as the orientation note requires.
                if (j <= i) continue;

                var azDiff1 = Math.Abs(locsAer[i].Az - centerAz);
                var azDiff2 = Math.Abs(locsAer[j].Az - centerAz);
                var dist = locsRect[i].DistanceTo(locsRect[j]);
                // Target i must lie within half the allowed azimuth window of the first pair's
                // centre (10 degrees) while j may use the full 20 degrees, and the pair must be
                // more than 3 length units apart.
                if (azDiff1 < MaxAzDiff / 2 && azDiff2 < MaxAzDiff && dist > 3.0)
                {
                    if (AngleCalData.IsFac)
                    {
                        // Minimize elevation sum
                        double elSum = locsAer[i].El + locsAer[j].El;
                        if (elSum < line3AzMetric)
                        {
                            secondPair = new[] { i, j }; // Note: first must need to stay less than second for orientation
                            line3AzMetric = elSum;
                        }
                    }
                    else
                    {
                        // Maximize the elevation difference
                        double elDiff = Math.Abs(locsAer[i].El - locsAer[j].El);
                        if (elDiff > line3AzMetric)
                        {
                            secondPair = new[] { i, j }; // Note: first must need to stay less than second for orientation
                            line3AzMetric = elDiff;
                        }
                    }
                }
            }
        }

        if (secondPair[0] < 0)
        {
            AddStatusMessage("Unable to find two targets (pair 2) near the first pair in azimuth with sufficient range separation.");
            return false;
        }

        // Done finding the two pairs, return the target indices, which will be used to generate the outer view targets
        outerTargets.AddRange(firstPair);
        outerTargets.AddRange(secondPair);
        return true;
    }

    /// <summary>
    /// Measure each unmeasured target in this view, trying each target up to 3 times
    /// </summary>
    [RelayCommand]
    private async Task MeasureAllRemaining()
    {
        try
        {
            // The lock is held for the whole loop and passed to each measurement so the controller
            // is not taken by another caller between targets.
            using var controllerLock = AngleCalData.Controller.TryLock();
            if (!controllerLock.IsLocked)
            {
                AddStatusMessage("Measurement could not start because the LR is busy.", LogLevel.Error);
                return;
            }

            AngleCalData.PageVm.StopRequested = false;
            AngleCalData.PageVm.IsExecuting = true;        // To freeze UI that would interfere with measurement
            AddStatusMessage($"AutoMeasuring remaining {Targets.Count - NumTargetsMeasured} target(s) for {Name}...");

            foreach (var tvm in Targets)
            {
                if (AngleCalData.PageVm.StopRequested)
                {
                    break;
                }

                RowSelectorUi?.SelectTargetRow(tvm);

                const int MaxTries = 3;
                // Retries stop as soon as the target reports measured; a target already measured
                // is not measured again.
                for (int tries = 0; !tvm.IsMeasured && tries < MaxTries; ++tries)
                {
                    if (tries > 0)
                    {
                        AddStatusMessage($"Retrying AutoMeasure of {tvm.Name} ({tries+1}/{MaxTries})");
                    }
                    await OnAutoMeasureCommand(tvm, false, controllerLock);
                }
            }
        }
        finally
        {
            // Runs even after an exception so IsExecuting is always reset and the UI is unfrozen.
            string status = AngleCalData.PageVm.StopRequested ? "Stopped" : "Finished";
            AddStatusMessage($"{status} AutoMeasuring target(s) for {Name}. " +
                              $"{NumTargetsMeasured}/{Targets.Count} targets measured");
            AngleCalData.PageVm.IsExecuting = false;
        }
    }

    /// <summary>
    /// Move to the location of the first target in the next inner view, which is found at Az - 2 pi / N where N is
    /// the number of inner views. Gives a message if there are no inner views.
    /// </summary>
    [RelayCommand]
    private async Task MoveToNextView()
    {
        try
        {
            int numInnerViews = AngleCalData.Views.Count(v => v.ViewType == AngleCalView.AngleCalViewType.Inner);
            if (numInnerViews == 0)
            {
                AddStatusMessage("Cannot move to next view: no inner views are configured.");
                return;
            }

            // Decide the next view to move to
            int viewIdxCur = AngleCalData.Views.IndexOf(this);
            // Wraps past the end of the list; the loop below terminates because at least one inner
            // view exists.
            int viewIdxNext = (viewIdxCur + 1) % AngleCalData.Views.Count;
            while (AngleCalData.Views[viewIdxNext].ViewType != AngleCalView.AngleCalViewType.Inner)
            {
                viewIdxNext = (viewIdxNext + 1) % AngleCalData.Views.Count;
            }

            // The trihedral is preferred only when its quality is strictly above the threshold;
            // otherwise the first target's measured point is used, which is assumed to be
            // measured.
            var sourceAer = (TrihedralQuality > AngleCalData.TrihedralQualityThreshold)
                ? TrihedralMeasurement.Translation.ToAzElRange()    // Use current trihedral measurement to compute target position in target view
                : Targets.First().MeasuredPoint;                    // Fall back to B1's position in source view
            // Example: with 4 inner views the next view's first target is sought 90 degrees lower
            // in azimuth, wrapped into the principal range.
            double azNext = Angle.Principal180(sourceAer.Az - 2.0 * Math.PI / numInnerViews);
            await AngleCalData.Controller.SetPositionAsync(azNext, sourceAer.El, sourceAer.Range);

            // Status message
            AddStatusMessage("Pointing the LR at the location for " + Targets.First().DisplayName + " in " + AngleCalData.Views[viewIdxNext].Name);

            // Set the new view
            AngleCalData.SelectedView = AngleCalData.Views[viewIdxNext];
        }
        catch (Exception e)
        {
            AddStatusMessage("Error moving to next view's first TB: " + e.Message);
        }
    }

    /// <summary>
    /// Move to the target based on transformation if available. If not available,
    /// send to most recently measured position in whichever sight is available, if one is. 
    /// If neither is defined, do an error message
    /// </summary>
    /// <param name="target">The target to move to</param>
    public async Task OnMoveToCommand(AngleCalTargetVm target)
    {
        try
        {
            if (Transform.IsValid())
            {
                // The transform gives a front sight position, converted to backsight when the
                // target is a backsight.
                AzElRange aer = (Transform * target.DrivePoint).ToBackSight(target.IsBackSight);
                await AngleCalData.Controller.SetPositionAsync(aer);
                string bs = target.IsBackSight ? "backsight " : "";
                AddStatusMessage($"Moved to the {bs}transformed drive file position of {target.Name}");
            }
            else if (target.IsMeasured)
            {
                await AngleCalData.Controller.SetPositionAsync(target.MeasuredPoint);
                AddStatusMessage($"Moved to the previously measured position of {target.DisplayName}");
            }
            else if (target.IsOppositeSightMeasured)
            {
                // A measured opposite sight is flipped to give an estimate for this sight.
                await AngleCalData.Controller.SetPositionAsync(target.OppositeSight.MeasuredPoint.FlipSight());
                string fb = target.IsBackSight ? "back" : "front";
                AddStatusMessage($"Moved to the {fb} sight of previously measured position of {target.OppositeSight.DisplayName}");
            }
            else
            {
                AddStatusMessage($"Unable to move to {target.DisplayName} position. Position unknown (???)");
            }
        }
        catch (Exception e)
        {
            AddStatusMessage($"Error moving to the position of {target.Name}. Error: {e.Message}", LogLevel.Error);
        }
    }

    #endregion

    #region Getters

    /// <summary>
    /// Getters for various environmental sensors that record for verbose logging
    /// </summary>
    private double CurrentHeadTemp => AngleCalData.Controller.Environment.GetCurrentSensorValue("Head");
    private double CurrentAirTemp => AngleCalData.Controller.Environment.GetCurrentSensorValue("Temperature");
    private double CurrentAirPressure => AngleCalData.Controller.Environment.GetCurrentSensorValue("Pressure");
    private double CurrentAirHumidity => AngleCalData.Controller.Environment.GetCurrentSensorValue("Humidity");
    private double CurrentFiberTemp => AngleCalData.Controller.Environment.GetCurrentSensorValue("Fiber Temperature");
    private double CurrentIoaBottom => AngleCalData.Controller.Environment.GetCurrentSensorValue("IOA Bottom");
    private double CurrentLrmModuleTemp => AngleCalData.Controller.Environment.GetCurrentSensorValue("iCSM_module_temp_c");
    private double CurrentLrmTecBaseTemp => AngleCalData.Controller.Environment.GetCurrentSensorValue("LRM TEC Base");

    /// <summary>
    /// Parse tb name to get the ID
    /// </summary>
    /// <param name="tbName">Name of the tooling in form of TB 1, TB 2, etc.</param>
    /// <returns>Tooling ball ID number</returns>
    /// <exception cref="CalibrationSolverException">thrown if failed to parse</exception>
    private static int ParseTbId(string tbName)
    {
        int tbId;
        // The first two characters are dropped before parsing, so "TB 1" parses " 1"; a name
        // shorter than two characters throws from Substring.
        if (!int.TryParse(tbName.Substring(2), out var num))
        {
            throw new CalibrationSolverException("unable to parse tb id");
        }
        tbId = num;
        return tbId;
    }
    #endregion

    #region Events

    /// <summary>
    /// Reference to the UI to use to select the target row when
    /// measure commands are performed for the target
    /// </summary>
    internal ISelectTargetRowUi RowSelectorUi { get; set; }

    #endregion

    #region Command methods

    /// <summary>
    /// Simulated measurement: applies a fixed per-view transform to the drive point
    /// </summary>
    /// <param name="drivePoint">Drive file position</param>
    /// <param name="bs">True if target is backsight</param>
    /// <returns>Task&lt;System.Tuple&lt;AzElRangeQuality, string&gt;&gt;.</returns>
    private async Task<Tuple<AzElRangeQuality, string>> TestingTransform(AzElRange drivePoint, bool bs)
    {
        await Task.Delay(200);
        // Each view gets a rotation about the vertical axis proportional to its index, plus a
        // fixed offset, so simulated views differ.
        var angStart = 2.0 * Math.PI * AngleCalData.Views.IndexOf(this) / AngleCalData.Views.Count;
        var tfmInnerView =
            new Transform3D(new Vector3D(0.01, 0.02, 0.03),
                new Vector3D(Math.Cos(angStart), Math.Sin(angStart), 0.0),
                new Vector3D(-Math.Sin(angStart), Math.Cos(angStart), 0.0));

        AzElRange actual = (tfmInnerView * drivePoint).ToBackSight(bs);
        return new Tuple<AzElRangeQuality, string>(new AzElRangeQuality(actual, 88.0), string.Empty);
    }

    /// <summary>
    /// Measure the target at the current beam position
    /// </summary>
    /// <param name="target">Target to measure</param>
    public async Task OnMeasureCommand(AngleCalTargetVm target)
    {
        try
        {
            // Run self-test
            if (!await PreMeasureCheck())
            {
                AddStatusMessage("Self-Test failed, cannot continue with angle calibration.");
                return;
            }

            // Get the system info
            if (AngleCalData.SystemInfo.Count == 0)
            {
                AngleCalData.SystemInfo = SystemInfo.SystemInfoItems(AngleCalData.Controller);
            }

            // Figure out nominal position (at beam position)
            var nominal = AngleCalData.Controller.CurrentPosition;

            AddStatusMessage("Measuring " + target.Name + " at current beam position");
            var (newAer, failureReason) = await AngleCalData.Controller
                .MeasureMatteSphereAsync(nominal, target.Radius, compensations: Compensations.All);
            if (failureReason == string.Empty)
            {
                target.MeasuredValue = newAer;
                target.MeasurementTime = DateTime.Now;
                target.HeadTemp = CurrentHeadTemp;
                target.AirTemp = CurrentAirTemp;
                target.AirPressure = CurrentAirPressure;
                target.AirHumidity = CurrentAirHumidity;
                target.FiberTemp = CurrentFiberTemp;
                target.IoaBottomTemp = CurrentIoaBottom;
                target.LrmModuleTemp = CurrentLrmModuleTemp;
                target.LrmTecBaseTemp = CurrentLrmTecBaseTemp;

                AddStatusMessage($" Measured {target.DisplayName}, quality {target.MeasuredValue.Quality:F1}");

                // Save the shaping data
                VerboseLog(target);

                // Move to new position so the scan will end at the beam position to save time between scans
                await AngleCalData.Controller.SetPositionAsync(target.MeasuredValue);

                // If capturing video, grab the video after the move for the first tooling ball of an inner view
                if (Context.Instance.ApplicationSettings.ToolkitCalibration.CaptureVideoSnapshots &&
                    ViewType == AngleCalView.AngleCalViewType.Inner &&
                    ParseTbId(target.Name) == 1)
                {
                    await CaptureVideoSnapshot(target);
                }
            }
            else
            {
                AddStatusMessage(" Measurement of " + target.DisplayName + " failed. Error: " + failureReason,
                    LogLevel.Error);
                target.HeadTemp = double.NaN;
                target.AirTemp = double.NaN;
                target.AirPressure = double.NaN;
                target.AirHumidity = double.NaN;
                target.FiberTemp = double.NaN;
                target.IoaBottomTemp = double.NaN;
                target.LrmModuleTemp = double.NaN;
                target.LrmTecBaseTemp = double.NaN;

                // Failed: reset to invalid and move back
                target.MeasuredValue = AzElRangeQuality.Invalid;
                target.MeasurementTime = DateTime.MinValue;
                // On failure the beam is returned to where the measurement started.
                await AngleCalData.Controller.SetPositionAsync(nominal);
            }

            // Recalc the transform
            if (!target.IsBackSight)
            {
                RecalcTransform();
            }

            // All done, update the display
            RefreshUiStatus();

            // Save
            AngleCalData.Backup();
        }
        catch (OperationCanceledException)
        {
            AddStatusMessage("Measurement of " + target.DisplayName + " cancelled.", LogLevel.Error);
        }
        catch (Exception e)
        {
            string msg = "Error measuring " + target.DisplayName + ". Error: " + e.Message;
            AddStatusMessage(msg, LogLevel.Error);
            ExceptionHelper.Dismiss(e, msg);
        }
    }

    /// <summary>
    /// Move to the nominal position of the target (transformed drive file position, or a previously
    /// measured position) and measure it there
    /// </summary>
    /// <param name="target">Target to measure</param>
    /// <param name="moveToCenterAfter">True to move to the measured position afterwards</param>
    /// <param name="lck">Optional lock already held on the LR</param>
    internal async Task OnAutoMeasureCommand(AngleCalTargetVm target, bool moveToCenterAfter, ILrLock? lck = null)
    {
        try
        {
            // Run self-test
            if (!await PreMeasureCheck())
            {
                AddStatusMessage("Self-Test failed, cannot continue with angle calibration.");
                return;
            }

            // Figure out nominal position and whether this is target is allowed to move to a transformed or measured position
            AzElRange nominal;
            // Nominal position is chosen in order: transformed drive point, previous measurement,
            // flipped opposite sight.
            if (Transform.IsValid())
            {
                var driveFileAer = Transform * target.DrivePoint;
                nominal = driveFileAer.ToBackSight(target.IsBackSight);
            }
            else if (target.IsMeasured)
            {
                nominal = target.MeasuredPoint;
            }
            else if (target.IsOppositeSightMeasured)
            {
                var oppSight = target.OppositeSight.MeasuredPoint;
                nominal = oppSight.FlipSight();
            }
            else
            {
                AddStatusMessage("Cannot measure " + target.DisplayName + " because its nominal position cannot be determined (???)");
                return;
            }

            AddStatusMessage("Measuring " + target.DisplayName + " at transformed drive file location AER=" + UnitsHelper.AerToUserStr(nominal));

            // Move to that position and measure
            var (newAer, failureReason) = await AngleCalData.Controller
                .MeasureMatteSphereAsync(nominal, target.Radius, lck, Compensations.All);
            if (failureReason == string.Empty)
            {
                bool captureImage = Context.Instance.ApplicationSettings.ToolkitCalibration.CaptureVideoSnapshots &&
                                    ViewType == AngleCalView.AngleCalViewType.Inner &&
                                    ParseTbId(target.Name) == 1;

                target.MeasuredValue = newAer;
                target.MeasurementTime = DateTime.Now;
                target.HeadTemp = CurrentHeadTemp;
                target.AirTemp = CurrentAirTemp;
                target.AirPressure = CurrentAirPressure;
                target.AirHumidity = CurrentAirHumidity;
                target.FiberTemp = CurrentFiberTemp;
                target.IoaBottomTemp = CurrentIoaBottom;
                target.LrmModuleTemp = CurrentLrmModuleTemp;
                target.LrmTecBaseTemp = CurrentLrmTecBaseTemp;

                AddStatusMessage($"  Measured {target.DisplayName}, quality {target.MeasuredValue.Quality:F1}");

                // Save the shaping data
                VerboseLog(target);

                // Move if the image is to be captured -or- the caller wants us to center afterwards
                // The video capture needs to occur after the move finishes
                if (moveToCenterAfter || captureImage)
                {
                    await AngleCalData.Controller.SetPositionAsync(target.MeasuredValue, lck);
                }

                if (captureImage)
                {
                    await CaptureVideoSnapshot(target);
                }
            }
            else
            {
                AddStatusMessage("  Measurement of " + target.DisplayName + " failed. Error: " + failureReason, LogLevel.Error);
                target.HeadTemp = double.NaN;
                target.AirTemp = double.NaN;
                target.AirPressure = double.NaN;
                target.AirHumidity = double.NaN;
                target.FiberTemp = double.NaN;
                target.IoaBottomTemp = double.NaN;
                target.LrmModuleTemp = double.NaN;
                target.LrmTecBaseTemp = double.NaN;
                // Failed: reset to invalid and move back
                target.MeasuredValue = AzElRangeQuality.Invalid;
                target.MeasurementTime = DateTime.MinValue;
                if (moveToCenterAfter)
                {
                    await AngleCalData.Controller.SetPositionAsync(nominal, lck);
                }
            }

            // Recalc the transform
            if (!target.IsBackSight)
            {
                RecalcTransform();
            }

            // All done, update the display
            RefreshUiStatus();

            // Save
            AngleCalData.Backup();
        }
        catch (OperationCanceledException)
        {
            AddStatusMessage("Measurement of " + target.DisplayName + " cancelled.", LogLevel.Error);
        }
        catch (Exception e)
        {
            AddStatusMessage("Error measuring " + target.DisplayName + ". Error: " + e.Message, LogLevel.Error);
        }
    }

    /// <summary>
    /// Capture a video snapshot near a target measurement
    /// Saves to the verbose log path
    /// </summary>
    /// <param name="target">the target that was just measured</param>
    private async Task CaptureVideoSnapshot(AngleCalTargetVm target)
    {
        try
        {
            // Generate file name
            var path = AngleCalData.VerboseLogPath;
            var directory = Name.Replace(" ", "");
            var tbId = target.Name.Replace(" ", "");
            var bsFs = target.IsBackSight ? "BS" : "FS";
            const string Extension = "jpg";
            string fileName = $"VideoSnapshot_{directory}_{tbId}_{bsFs}.{Extension}";
            var absFname = Path.Combine(path, fileName);

            // Give the video extra time to move to position and get up to speed after a delay
            await Task.Delay(TimeSpan.FromMilliseconds(500));

            var bytes = await AngleCalData.Controller.CaptureRawVideoSnapshotAsync();

            // And write it out, or note the error if no image was captured
            if (bytes is { Length: > 0 })
            {
                await File.WriteAllBytesAsync(absFname, bytes);
                AddStatusMessage("Captured video snapshot to " + absFname);
            }
            else
            {
                AddStatusMessage("Error capturing video snapshot for this tooling ball", LogLevel.Error);
            }
        }
        catch (Exception e)
        {
            AddStatusMessage("Exception capturing video snapshot for this tooling ball: " + e.Message, LogLevel.Error);
            ExceptionHelper.Dismiss(e, "Dismissing Exception");
        }

        // Awaiting a completed task adds nothing; the method's awaits above already make it
        // asynchronous.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Save the latest shaping data from the LR for this measurement
    /// </summary>
    /// <param name="target">the target that was just measured</param>
    private void VerboseLog(AngleCalTargetVm target)
    {
        try
        {
            if (!Context.Instance.ApplicationSettings.Debug.CalibrationVerboseLogging)
            {
                return;
            }

            var lastMeasurementFile = PathHelper.LrLogFileName("LastToolingBallMeasurement", ".csv",
                PathHelper.LrFilePath.RealTime, AngleCalData.Controller.HostName);
            if (!File.Exists(lastMeasurementFile))
            {
                LogManager.GetLogger().Warn($"Could not verbose log calibration measurement because {lastMeasurementFile} not present");
                return;
            }

            var path = AngleCalData.VerboseLogPath;
            var directory = Name.Replace(" ", "");
            var tbId = target.Name.Replace(" ", "");
            var bsFs = target.IsBackSight ? "BS" : "FS";
            const string Extension = "csv";
            string filename = $"{directory}_{tbId}_{bsFs}.{Extension}";
            var toFilename = Path.Combine(path, filename);
            // File.Copy without overwrite throws if this target was already logged; the catch
            // below reports it as a status error.
            File.Copy(lastMeasurementFile, toFilename);

            AddStatusMessage("Raw scan data written to " + AngleCalData.VerboseLogFolder + "\\" + filename);
        }
        catch (Exception e)
        {
            AddStatusMessage("Error writing raw scan data to log file", LogLevel.Error);
            ExceptionHelper.Dismiss(e, "Dismissing Exception");
        }
    }

    /// <summary>
    /// Clears the measured position of the target and clears the measurement time
    /// </summary>
    /// <param name="target">Target to clear</param>
    public async Task OnClearCommand(AngleCalTargetVm target)
    {
        AddStatusMessage("Clearing measurement data for " + target.Name);

        // Clear the transformed point and time of measurement
        target.OnClear();

        // Recalc
        RecalcTransform();

        // All done, update the display
        RefreshUiStatus();

        // Save
        AngleCalData.Backup();

        await Task.CompletedTask;
    }

    #endregion

    /// <summary>
    /// Get a transform from the drive file back into the base LR coordinates if
    /// the drive file is reasonably aligned (i.e. the trihedral was OK--wasn't zero
    /// or very noisy). If not true, no transform is applied
    /// </summary>
    private Transform3D DriveFileTransform => (DriveFile.TrihedralQuality >= AngleCalData.TrihedralQualityThreshold
        && DriveFile.Transform.IsValid())
        ? DriveFile.Transform : Transform3D.Identity;

    /// <summary>
    /// Determine a final transform from the drive file "map" to the measured target positions.
    /// (1) With at least 3 valid front sight target measurements, compute a rigid body
    /// least squares transform, provided its error and conditioning are acceptable.
    /// (2) Otherwise use the trihedral measurement if it is valid and of sufficient quality.
    /// (3) Otherwise there is no transform and the targets must be measured manually.
    /// </summary>
    private void RecalcTransform(bool postStatus = true)
    {
        // Backsight targets are excluded from the count because the fit uses front sight points
        // only.
        bool ValidTgt(AngleCalTargetVm t) => t.Quality >= AngleCalData.QualityThreshold && !t.IsBackSight;

        int numMeasured = Targets.Count(ValidTgt);

        string msg;
        var level = LogLevel.Info;
        // Fewer than 3 front sight targets above the quality threshold cannot fix a rigid body
        // fit, so the trihedral, if usable, is the only source of a transform.
        if (numMeasured < 3) // 3 DOF Translation
        {
            if (TrihedralQuality >= AngleCalData.TrihedralQualityThreshold && TrihedralMeasurement.IsValid())
            {
                // The trihedral is measured in base LR coordinates, so the drive file's own
                // alignment transform is undone before it is applied to drive file points.
                Transform = TrihedralMeasurement * DriveFileTransform.Inverse;
                msg = "Using trihedral transform because not enough front sight targets " +
                      $"have been measured to refine transform ({numMeasured} < 3)";
                TransformStatusStr = $"Using trihedral measurement (Quality={TrihedralQuality:F2})";
            }
            else
            {
                // "Trihedral or " is offered only when the drive file's own trihedral quality
                // passes the threshold.
                string param = (DriveFile.TrihedralQuality >= AngleCalData.TrihedralQualityThreshold)
                    ? "Trihedral or "
                    : "";
                string last = (DriveFile.TrihedralQuality >= AngleCalData.TrihedralQualityThreshold)
                    ? "Measure (or re-measure) trihedral or continue measuring targets manually"
                    : $"Continue measuring targets manually because not enough front sight targets have been measured to refine transform ({numMeasured} < 3)";
                msg = last;
                // Example: with 1 valid target the status asks for 2 more targets.
                TransformStatusStr = $"No transform. Measure {param}{3 - numMeasured} more target(s) manually";
                Transform = Transform3D.Invalid;
            }
        }
        else    // Rigid Body, 6 DOF Transformation
        {
            // Selection here uses IsMeasured, not the quality threshold used for numMeasured, so
            // the number of points fitted can differ from numMeasured.
            var measuredPts = Targets.Where(t => t is { IsMeasured: true, IsBackSight: false })
                .Select(t => t.DrivePoint.ToPoint3D()).ToList();
            var driveFilePts = Targets.Where(t => t is { IsMeasured: true, IsBackSight: false })
                .Select(t => t.MeasuredPoint.ToPoint3D()).ToList();
            // The list named measuredPts is built from DrivePoint and driveFilePts from
            // MeasuredPoint, so the fit maps drive file positions onto measured positions, which
            // is the direction Transform is used in elsewhere (Transform * target.DrivePoint).
            var transformResults = new LeastSquaresTransform(measuredPts, driveFilePts);
            double maxAngularSep = transformResults.MaxAngularSeparation;
            double cond = transformResults.ConditionNumber;

            // A fit whose worst residual reaches the threshold leaves the previous Transform and
            // status string unchanged.
            if (transformResults.MaxError >= AngleCalData.TransformFitThreshold)
            {
                msg = "New measurement would cause transform to have max error of " + UnitsHelper.LinearToUserStr(transformResults.MaxError) +
                      ". Not updating transform.";
                level = LogLevel.Error;
            }
            else
            {
                // Except for the flying ball pipe view, the measured points must give a well conditioned transform.
                if (ViewType != AngleCalView.AngleCalViewType.FlyingBallPipe &&
                    (cond > 20000 || maxAngularSep < Math.PI / 180.0))
                {
                    msg = $"Measured points are nearly co-linear (Max Angle = {UnitsHelper.AngularToUserStr(maxAngularSep)}, " +
                          $"Cond Number = {cond:F1}). Not updating transform.";
                    level = LogLevel.Error;
                }
                else
                {
                    Transform = transformResults.Transform;
                    msg = $"New transform computed using {measuredPts.Count} targets. Max transform error is " +
                          UnitsHelper.LinearToUserStr(transformResults.MaxError) + ".";
                    TransformStatusStr = $"Transform computed using {measuredPts.Count} targets, " +
                        $"max error of {UnitsHelper.LinearToUserStr(transformResults.MaxError)}";

                    LogManager.GetLogger().Info($"New transform for view {Name} is {Transform.ToString()}, " +
                                                $"Max Error={transformResults.MaxError}, " +
                                                $"Max Ang={UnitsHelper.AngularToUserStr(maxAngularSep)}, " +
                                                $"Cond Number = {cond:F1}");
                }
            }
        }

        // Post status
        if (postStatus && msg.Length > 0)
        {
            AddStatusMessage(msg, level);
        }
    }

    /// <summary>
    /// Add a status message
    /// </summary>
    /// <param name="message">The message text</param>
    /// <param name="level">The log level of the message</param>
    /// <param name="additionalInfo">Additional information for the message</param>
    private void AddStatusMessage(string message, LogLevel level = LogLevel.Info, string additionalInfo = "")
    {
        AngleCalData.PageVm.AddStatusMessage(message, Name, level, additionalInfo);
    }

    /// <summary>
    /// Create a save-able model
    /// </summary>
    /// <returns>The model of this view</returns>
    internal AngleCalView ToModel()
    {
        // The argument order must match the AngleCalView constructor, which the constructor of
        // this class reads back by property.
        return new AngleCalView(
            Name,
            ViewType,
            Transform,
            TransformStatusStr,
            TrihedralMeasurement,
            TrihedralMeasurementTime,
            TrihedralQuality,
            Targets.Select(t => t.ToModel()).ToList(),
            HealthCodes);
    }

    /// <summary>
    /// Call when the checkbox with whether or not the current position on the LR
    /// is a backsight has state that's changed. Makes sure the measure's OnCanExecute
    /// callback is called when the checkbox state changes
    /// </summary>
    public void IsCurrentPosBacksightChanged()
    {
        foreach (var tvm in Targets)
        {
            tvm.RefreshUiStatus();
        }
    }
}
