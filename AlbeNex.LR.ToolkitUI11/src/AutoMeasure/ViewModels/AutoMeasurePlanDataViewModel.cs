using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;
/// <summary>
/// Class to enable easy access to iterable collections over all of the result data saved within a measurement plan.
/// </summary>
internal class AutoMeasurePlanDataViewModel : ObservableObject
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AutoMeasurePlanDataViewModel"/> class.
    /// </summary>
    /// <param name="page">The parent view model which will use this data layer.</param>
    public AutoMeasurePlanDataViewModel(AutoMeasurePageViewModel page)
    {
        Page = page;
    }

    /// <summary>
    /// Gets the parent view model which will use this data layer.
    /// </summary>
    public AutoMeasurePageViewModel Page { get; init; }
    /// <summary>
    /// Gets the parent view model for the plan from which the data will be sourced.
    /// </summary>
    public AutoMeasurePlanViewModel Plan => Page.Plan;

    /// <summary>
    /// Gets an IEnumerable collection of Tooling Ball measurements page by page, target by target, result by result
    /// </summary>
    public IEnumerable<Tuple<AutoMeasureTargetToolingBallViewModel, ToolingBallResult>> ToolingBallMeasurements
    {
        get
        {
            // Targets of other kinds are skipped; a tooling ball with no results adds nothing, so
            // an empty plan yields an empty sequence.
            foreach (var tb in Plan.Targets.Where(t => t is AutoMeasureTargetToolingBallViewModel).Cast<AutoMeasureTargetToolingBallViewModel>())
            {
                // The getter is lazy, so results are read when enumerated, not when the property
                // is read; changes made before enumeration are seen.
                foreach (var result in tb.Model.Tb.Results)
                {
                    yield return new Tuple<AutoMeasureTargetToolingBallViewModel, ToolingBallResult>(tb, result);
                }
            }
        }
    }

    /// <summary>
    /// Gets an IEnumerable collection of Flip Test measurements page by page, target by target, result by result
    /// </summary>
    public IEnumerable<Tuple<AutoMeasureTargetFlipTestViewModel, FlipTestResult>> FlipTestMeasurements
    {
        get
        {
            // Same shape as the tooling ball sequence: targets in plan order, then each target's
            // results in stored order.
            foreach (var ft in Plan.Targets.Where(t => t is AutoMeasureTargetFlipTestViewModel).Cast<AutoMeasureTargetFlipTestViewModel>())
            {
                foreach (var result in ft.Model.Ft.Results)
                {
                    yield return new Tuple<AutoMeasureTargetFlipTestViewModel, FlipTestResult>(ft, result);
                }
            }
        }
    }

    /// <summary>
    /// Gets an IEnumerable collection of Self Test measurements page by page, target by target, result by result
    /// </summary>
    public IEnumerable<Tuple<AutoMeasureTargetSelfTestViewModel, SelfTestResult>> SelfTestMeasurements
    {
        get
        {
            foreach (var st in Plan.Targets.Where(t => t is AutoMeasureTargetSelfTestViewModel).Cast<AutoMeasureTargetSelfTestViewModel>())
            {
                foreach (var result in st.Model.St.Results)
                {
                    yield return new Tuple<AutoMeasureTargetSelfTestViewModel, SelfTestResult>(st, result);
                }
            }
        }
    }

    /// <summary>
    /// Gets an IEnumerable collection of Trajectory Motion measurements page by page, target by target, result by result
    /// </summary>
    public IEnumerable<Tuple<AutoMeasureTargetTrajectoryMotionViewModel, TrajectoryMotionResult>> TrajectoryMotions
    {
        get
        {
            // A target whose trajectory motion detail holds no results adds no pairs to the
            // sequence.
            foreach (var tm in Plan.Targets.Where(t => t is AutoMeasureTargetTrajectoryMotionViewModel).Cast<AutoMeasureTargetTrajectoryMotionViewModel>())
            {
                foreach (var result in tm.Model.Tm.Results)
                {
                    yield return new Tuple<AutoMeasureTargetTrajectoryMotionViewModel, TrajectoryMotionResult>(tm, result);
                }
            }
        }
    }

    /// <summary>
    /// Gets an IEnumerable collection of ScaleBar measurements page by page, target by target, result by result
    /// </summary>
    public IEnumerable<Tuple<AutoMeasureTargetScaleBarViewModel, ScaleBarResult>> ScaleBarMeasurements
    {
        get
        {
            foreach (var sb in Plan.Targets.Where(t => t is AutoMeasureTargetScaleBarViewModel).Cast<AutoMeasureTargetScaleBarViewModel>())
            {
                foreach (var result in sb.Model.Sb.Results)
                {
                    yield return new Tuple<AutoMeasureTargetScaleBarViewModel, ScaleBarResult>(sb, result);
                }
            }
        }
    }

    /// <summary>
    /// Resets all the result data from the parent plan
    /// </summary>
    public void Reset()
    {
        foreach (var t in Plan.Targets)
        {
            // Only the result list of the target's own detail kind is cleared; a target with no
            // detail set falls through unchanged.
            switch (t.Model.DetailCase)
            {
                case Target.DetailOneofCase.Tb:
                    t.Model.Tb.Results.Clear();
                    break;
                case Target.DetailOneofCase.Ft:
                    t.Model.Ft.Results.Clear();
                    break;
                case Target.DetailOneofCase.St:
                    t.Model.St.Results.Clear();
                    break;
                case Target.DetailOneofCase.Tm:
                    t.Model.Tm.Results.Clear();
                    break;
                case Target.DetailOneofCase.Sb:
                    t.Model.Sb.Results.Clear();
                    break;

            }
        }
        // One message is sent after all targets are cleared, so listeners refresh once rather than
        // once per target.
        Page.SendMessage(new AutoMeasureDataChangedMessage());
    }
}
