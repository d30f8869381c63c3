using CommunityToolkit.Mvvm.ComponentModel;
using Google.Protobuf;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Comm11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Models;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
#pragma warning disable IDE0060

/// <summary>
/// Logical viewmodel to aggregate all data necessary to work with a measurement plan.
/// </summary>
internal partial class AutoMeasurePlanViewModel : ObservableObject
{
    private AutoMeasurePlan _model = new();

    /// <summary>
    /// Holds <see cref="AutoMeasureTargetViewModel"/> instances.
    /// </summary>
    internal ObservableCollection<AutoMeasureTargetViewModel> Targets = new();
    
    /// <summary>
    /// Initializes a new instance of the <see cref="AutoMeasurePlanViewModel"/> class.
    /// </summary>
    /// <param name="page">parent page</param>
    public AutoMeasurePlanViewModel(AutoMeasurePageViewModel page)
    {
        Page = page;
        Preferences = new(Model.Preferences);
        StopCondition = new(Model.StopCondition);
    }

    /// <summary>
    /// Gets or sets the underlying plan model object.
    /// </summary>
    public AutoMeasurePlan Model
    {
        get => _model;
        set
        {
            // Assigning the same instance is a no-op, so the targets are not rebuilt and the
            // selection is kept.
            if (ReferenceEquals(_model, value)) return;
            // The selection is cleared before the list is emptied so it never refers to a target
            // of the old plan.
            SelectedTarget = null;
            Targets.Clear();
            _model = value;
            foreach (var target in _model.Plan.Targets)
            {
                Targets.Add(AutoMeasureTargetViewModel.CreateInstance(this, target));
            }
            // Linking must come before ordering, since ordering reads each scale bar's Tb1 and Tb2
            // indexes.
            AssociateScaleBarsWithToolingBalls();
            EnsureScaleBarOrdering();
            // The preference and stop condition view models are kept and given the new model
            // objects, so existing bindings to them keep working.
            Preferences.Model = Model.Preferences;
            StopCondition.Model = Model.StopCondition;
            OnPropertyChanged(nameof(TrihedralTransform));
            OnPropertyChanged(nameof(IsTrihedralTransformAvailable));
            OnPropertyChanged(nameof(ActiveTransform));
            OnPropertyChanged(nameof(IsActiveTransformIdentity));

            void AssociateScaleBarsWithToolingBalls()
            {
                List<AutoMeasureTargetViewModel> orphans = new();

                // lookup tooling balls by id, or by name when the reference is not an id.
                // some systems record Ids the same in every plan file, some don't, so we fallback to allow
                // scalebars to work in both cases

                foreach (var target in Targets.Where(t => t is AutoMeasureTargetScaleBarViewModel).Cast<AutoMeasureTargetScaleBarViewModel>())
                {
                    var tb1 = FindToolingBall(target.Model.Sb.Tb1);
                    var tb2 = FindToolingBall(target.Model.Sb.Tb2);
                    // A scale bar missing either ball is removed from both the model and the view
                    // list rather than kept half linked.
                    if (tb1 is null || tb2 is null) orphans.Add(target);
                    else
                    {
                        target.Tb1 = tb1;
                        target.Tb2 = tb2;
                    }
                }

                var n = orphans.Count;
                if (n > 0)
                {
                    var targetList = string.Join(", ", orphans.Select(t => t.Name));
                    // For example two orphans A and B log "Targets A, B were removed...".
                    var nTargets = n == 1 ? "" : "s";
                    var singular = n == 1 ? "was" : "were";

                    foreach (var orphan in orphans)
                    {
                        Model.RemoveTarget(orphan.Model);
                        Targets.Remove(orphan);
                    }
                    LogManager.GetLogger().Warn($"Target{nTargets} {targetList} {singular} removed because the tooling balls they referenced were not present in this plan");
                }
            }

            void EnsureScaleBarOrdering()
            {
                for (int i = 0; i < Targets.Count; i++)
                {
                    if (Targets[i] is AutoMeasureTargetScaleBarViewModel sb)
                    {
                        // The scale bar must come after both of its balls; for example balls at 2
                        // and 5 with the bar at 1 move the bar to 5, behind the second ball.
                        var latest = Math.Max(Targets.IndexOf(sb.Tb1), Targets.IndexOf(sb.Tb2));
                        if (i < latest)
                        {
                            Targets.RemoveAt(i);
                            Targets.Insert(latest, sb);
                            // The model list is moved the same way so both lists keep the same
                            // order.
                            Model.Plan.Targets.RemoveAt(i);
                            Model.Plan.Targets.Insert(latest, sb.Model);
                            // After the removal the next target has slid into slot i, so i is
                            // stepped back to check that slot again.
                            i--;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the name of the file from which the plan was loaded, if loaded from a file
    /// </summary>
    public string FileName
    {
        get => _model.FileName;
        set => _model.FileName = value;
    }

    /// <summary>
    /// Gets the page parent page.
    /// </summary>
    public AutoMeasurePageViewModel Page { get; init; }
    /// <summary>
    /// Gets or sets the selected target.
    /// </summary>
    [ObservableProperty]
    public partial AutoMeasureTargetViewModel? SelectedTarget { get; set; }

    /// <summary>
    /// Gets the preferences for the plan
    /// </summary>
    internal AutoMeasurePlanPreferencesViewModel Preferences { get; }

    /// <summary>
    /// Gets the stop conditions for the plan
    /// </summary>
    internal AutoMeasureStopConditionViewModel StopCondition { get; }

    /// <summary>
    /// Gets if the <see cref="TrihedralTransform"/> is valid.
    /// </summary>
    public bool IsTrihedralTransformAvailable => TrihedralTransform.IsValid();

    /// <summary>
    /// Gets or sets the trihedral Transform.
    /// </summary>
    public Transform3D TrihedralTransform
    {
        get => _model.TrihedralTransform;
        set
        {
            _model.TrihedralTransform = value;
            OnPropertyChanged("TrihedralTransform");
            OnPropertyChanged("IsTrihedralTransformAvailable");
        }
    }

    /// <summary>
    /// Gets if the <see cref="ActiveTransform"/> is the identity.
    /// </summary>
    public bool IsActiveTransformIdentity => ActiveTransform.IsIdentity();

    /// <summary>
    /// Gets or sets the active Transform.
    /// </summary>
    public Transform3D ActiveTransform
    {
        get => _model.ActiveTransform;
        set
        {
            _model.ActiveTransform = value;
            OnPropertyChanged("ActiveTransform");
            OnPropertyChanged("IsActiveTransformIdentity");
        }
    }

    internal void OnStateChanged(bool isAutomeasureExecuting, Controller controller)
    {
        // Measuring and moving both need a reachable controller and no run in progress.
        var enableMeasure = controller.IsAvailable && !isAutomeasureExecuting;
        var enableMoveTo = controller.IsAvailable && !isAutomeasureExecuting;
        foreach (var target in Targets)
        {
            target.CanMeasure = enableMeasure;
            target.CanMoveTo = enableMoveTo;
            target.IsNameReadOnly = isAutomeasureExecuting;
        }
    }

    /// <summary>
    /// Create a new name for a target within this collection.
    /// </summary>
    /// <param name="prefix">first part of the name</param>
    /// <param name="suffix">last part of the name</param>
    /// <returns>Unique name based upon the provided parameters.</returns>
    public string GenerateUniqueTargetName(string prefix, string suffix = "")
    {
        // Only the hyphens in the suffix are escaped; the prefix is used as a pattern as written.
        Regex re = new Regex(prefix + @"(\d+)" + suffix.Replace("-", "\\-"));
        // The result is one more than the highest number found, so gaps are not reused; for
        // example names T1, T4 with prefix T give T5, and no match gives 1.
        var n = this.Targets
            .Select(t => t.Name)
            .Select(n => re.Match(n))
            .Select(m => (m.Success && m.Groups.Count >= 2) ? m.Groups[1].Value : 0.ToString())
            .Select(n => int.TryParse(n, out var i) ? i : 0)
            .Aggregate(0, (p, v) => (p >= v) ? p : v) + 1;

        return prefix + n + suffix;
    }

    /// <summary>
    /// Add a target to the end of the plan.
    /// </summary>
    /// <param name="target">Target to add</param>
    public void AddTarget(AutoMeasureTargetViewModel target)
    {
        InsertTarget(Targets.Count, target);
    }

    /// <summary>
    /// Insert a target into the plan at a provided index.
    /// </summary>
    /// <param name="index">Index to insert the target at</param>
    /// <param name="target">Target to insert</param>
    public void InsertTarget(int index, AutoMeasureTargetViewModel target)
    {
        // The model list and the view list are changed at the same index so their order stays in
        // step.
        Model.Plan.Targets.Insert(index, target.Model);
        Targets.Insert(index, target);
    }

    /// <summary>
    /// Reset the state of this object for generating a new measurement plan.
    /// </summary>
    public void Reset()
    {
        // Preferences stay as they are, but the stop condition view model is pointed at the
        // model's stop condition after the reset.
        SelectedTarget = null;
        Model.Reset();
        Targets.Clear();
        StopCondition.Model = Model.StopCondition;
        OnPropertyChanged(nameof(TrihedralTransform));
        OnPropertyChanged(nameof(ActiveTransform));
        // preferences do not get reset
    }

    /// <summary>
    /// Save the plan data to the given filename
    /// </summary>
    /// <param name="fileName">Filename to save as</param>
    public void SaveTo(string fileName)
    {
        try
        {
            // the plan does not know the device name, so add it during save operations
            Model.Plan.SystemName = Page.IsConnected ? Page.Controller.HostName : string.Empty;

            // save it
            using (var fileStream = File.Create(fileName))
            {
                Model.Plan.WriteTo(fileStream);
                // The file name is recorded only after the write succeeded; on an error it keeps
                // its old value.
                Model.FileName = fileName;
            }
        }
        catch (Exception ex)
        {
            // Errors are shown and logged rather than thrown, so callers cannot tell from the call
            // whether the save succeeded.
            Page.InfoBar.SetError("Error saving plan to file", ex.Message);
            ExceptionHelper.Log(ex, $"Error saving plan+data to '{fileName}'. Error was: {ex.Message}");
        }
    }

    /// <summary>
    /// Attempts to find a specific <see cref="AutoMeasureTargetToolingBallViewModel"/> by reference.
    /// </summary>
    /// <param name="reference">either the Id or Name of the targeted tooling ball.</param>
    /// <returns>null if not found</returns>
    AutoMeasureTargetToolingBallViewModel? FindToolingBall(string reference)
    {
        if (string.IsNullOrEmpty(reference)) return null;
        // A reference that parses as a GUID is matched against ids only, never against names.
        if (Guid.TryParse(reference, out _))
        {
            // search by id
            return Targets.FirstOrDefault(t => t.Model.Id == reference) as AutoMeasureTargetToolingBallViewModel;
        }
        // search by name
        return Targets.FirstOrDefault(t => t.Name == reference) as AutoMeasureTargetToolingBallViewModel;
    }
}
#pragma warning restore IDE0060
