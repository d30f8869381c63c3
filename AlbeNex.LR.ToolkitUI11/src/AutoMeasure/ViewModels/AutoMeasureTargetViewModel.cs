/*
 * Wraps one protobuf Target message as a bindable view model for an entry in an auto-measure plan,
 * exposing its name, enabled flag, location, measurement schedule and latest result. A factory
 * picks the derived view model from the message's detail case, and derived classes supply the
 * description and the measurement hooks. Setters write straight into the shared Target model and
 * then raise change notifications for dependent properties such as Description. Renames are
 * checked for uniqueness against the owning plan's targets, refresh scale bars that reference this
 * target, and send a message through the plan's page, which also carries out the move and measure
 * commands.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Google.Protobuf.WellKnownTypes;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using AzElRange = AlbeNex.LR.Geom11.AzElRange;
using AzElRangeQuality = AlbeNex.LR.Geom11.AzElRangeQuality;
using AlbeNex.LR.UI11.Utils;
using System;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels; internal partial class AutoMeasureTargetViewModel : ObservableObject
{

    #region Initalization ///////////////////////////////////////////////////////////////////////

    /// <summary>
    /// Sets the privately-available values to make this object a complete instance.
    /// </summary>
    /// <param name="plan"></param>
    /// <param name="model"></param>
    protected AutoMeasureTargetViewModel(AutoMeasurePlanViewModel plan, Target model)
    {
        // The constructor is protected, so instances come from CreateInstance or a subclass; Plan
        // is init-only and Model is get-only, so both stay fixed for the object's life.
        Plan = plan;
        Model = model;
    }

    internal AutoMeasurePlanViewModel Plan { get; init; }

    /// <summary>
    /// Chooses the subclass from the oneof case: Tb, Ft, St, Tm or Sb. A scale bar is built with
    /// null for its two extra arguments. Any other case, including none, is logged and thrown.
    /// </summary>
    public static AutoMeasureTargetViewModel CreateInstance(AutoMeasurePlanViewModel p, Target t) => t.DetailCase switch
    {
        Target.DetailOneofCase.Tb => new AutoMeasureTargetToolingBallViewModel(p, t),
        Target.DetailOneofCase.Ft => new AutoMeasureTargetFlipTestViewModel(p, t),
        Target.DetailOneofCase.St => new AutoMeasureTargetSelfTestViewModel(p, t),
        Target.DetailOneofCase.Tm => new AutoMeasureTargetTrajectoryMotionViewModel(p, t),
        Target.DetailOneofCase.Sb => new AutoMeasureTargetScaleBarViewModel(p, t, null, null),
        _ => throw new InvalidEnumArgumentException("Target type cannot be none").Log()
    };
    #endregion

    public Target Model { get; }

    /// <summary>
    /// Only subclasses can change these two flags; both start true.
    /// </summary>
    public bool IsMoveToAvailable { get; protected set; } = true;

    public bool IsMeasureAvailable { get; protected set; } = true;

    /// <summary>
    /// Subclasses override this; the base raises Description notifications whenever a value that
    /// feeds it changes.
    /// </summary>
    public virtual string Description { get; } = "TODO: Description...";

    public virtual string TargetTypeAbbrev { get; } = "??";

    #region CanNavigateTo

    private bool _canMoveTo = true;

    public virtual bool CanMoveTo
    {
        get => _canMoveTo;
        set => SetProperty(ref _canMoveTo, value);
    }

    #endregion

    #region CanMeasure

    private bool _canMeasure = true;

    public virtual bool CanMeasure
    {
        get => _canMeasure;
        set => SetProperty(ref _canMeasure, value);
    }

    #endregion

    #region IsNameReadOnly

    private bool _isNameReadOnly;
    public bool IsNameReadOnly
    {
        get => _isNameReadOnly;
        set
        {
            // SetProperty returns true only on a real change, so IsNameEditable is notified only
            // then.
            if (SetProperty(ref _isNameReadOnly, value))
            { OnPropertyChanged(nameof(IsNameEditable)); }
        }
    }

    public bool IsNameEditable => !IsNameReadOnly;

    #endregion

    public virtual bool IsScaleBar => false;

    /// <summary>
    /// Writes are ignored in the base; reads return false or zero unless a subclass overrides them.
    /// </summary>
    public virtual bool IsAbsolute { get => false; set { } }

    public virtual double NominalLengthMeters { get => 0; set { } }

    #region Enabled

    public bool IsEnabled
    {
        get => Model.IsEnabled;
        set
        {
            // This early return avoids redundant notifications. Description is raised too because
            // the frequency suffix appends " (Disabled)".
            if (Model.IsEnabled == value) { return; }
            Model.IsEnabled = value;
            OnPropertyChanged(nameof(IsEnabled));
            OnPropertyChanged(nameof(Description));
        }
    }

    #endregion

    #region Name

    public string Name
    {
        get => Model.Name; set
        {
            // This compares against the untrimmed input. For example, with stored name "A" the
            // input "A " passes here, trims to "A", passes the duplicate check because this target
            // is excluded, and is stored again, still raising the rename message.
            if (Model.Name == value) { return; }
            string name = value.Trim();
            if (string.IsNullOrEmpty(name))
            {
                // this will fix the input box to show the old name or none
                OnPropertyChanged(nameof(Name));
                return;
            }
            // The duplicate check uses exact, case-sensitive string equality against every other
            // target in the plan.
            if (Plan.Targets.Any(t => t != this && t.Name == name))
            {
                // prechecked, does not match and is invalid 
                OnPropertyChanged(nameof(Name));
                return;
            }
            Model.Name = name;
            OnPropertyChanged(nameof(Name));
            foreach (var sb in Plan.Targets.OfType<AutoMeasureTargetScaleBarViewModel>())
            {
                // A scale bar whose Tb1 or Tb2 is this target is told to raise its Description
                // again so it re-reads the current state.
                if (sb.Tb1 == this || sb.Tb2 == this) { sb.NotifyDescriptionChanged(); }
            }
            // editing in tree causes different message
            Plan.Page.SendMessage(
                new AutoMeasureDataChangedMessage(
                    AutoMeasureDataChangedMessage.ChangeType.TargetRenamed, this));
        }
    }

    #endregion

    #region Location

    /// <summary>
    /// These four values are derived from Location, so they become invalid values for any target
    /// that is neither a tooling ball nor a flip test.
    /// </summary>
    public double Az => Location.Az;
    public double El => Location.El;
    public double Range => Location.Range;
    public double Quality => Location.Quality;

    public AzElRangeQuality Location
    {
        // Only the Tb and Ft details carry a location; their proto location is converted by cast,
        // and every other case yields AzElRangeQuality.Invalid.
        get => Model.DetailCase switch
        {
            Target.DetailOneofCase.Tb => (AzElRangeQuality)Model.Tb.Location,
            Target.DetailOneofCase.Ft => (AzElRangeQuality)Model.Ft.Location,
            _ => AzElRangeQuality.Invalid,
        };
        set
        {
            switch (Model.DetailCase)
            {
                case Target.DetailOneofCase.Tb:
                    // The value is written into the existing proto location message. For other
                    // cases the setter returns before sending any notifications.
                    Model.Tb.Location.FromGeomAer(value); break;
                case Target.DetailOneofCase.Ft:
                    Model.Ft.Location.FromGeomAer(value); break;
                default: return;
            }
            OnPropertyChanged(nameof(Az));
            OnPropertyChanged(nameof(El));
            OnPropertyChanged(nameof(Range));
            OnPropertyChanged(nameof(Quality));
            OnPropertyChanged(nameof(Description));
        }
    }

    #endregion

    #region Wishlist UI:#133 Bind To Semantic

    /// <summary>
    /// Move the tracker to the location of this target.
    /// </summary>
    /// <returns></returns>
    [RelayCommand]
    private async Task MoveTo() => await Plan.Page.MoveToTarget(this);

    /// <summary>
    /// Move the tracker to the location of this target and measure it.
    /// </summary>
    /// <returns></returns>
    [RelayCommand]
    private async Task Measure() => await Plan.Page.ReMeasureTarget(this);

    #endregion

    #region Freq UI:#137 Number of Iterations

    public int MeasureEveryNthIteration
    {
        get => Model.MeasureEveryNthIteration;
        set
        {
            // The equality check uses the raw value, so setting -5 while 0 is stored clamps it to
            // 0 and still raises notifications.
            if (MeasureEveryNthIteration == value) { return; }
            Model.MeasureEveryNthIteration = Math.Max(0, value);
            OnPropertyChanged(nameof(MeasureEveryNthIteration));
            OnPropertyChanged(nameof(Description));
        }
    }

    public TimeSpan MeasurementFrequency
    {
        // The proto stores seconds as a double; for example, 90 becomes a TimeSpan of 1 minute 30
        // seconds.
        get => TimeSpan.FromSeconds(Model.MeasurementFrequency);
        set
        {
            var v = value.TotalSeconds;
            // Both frequency properties share one model field, so each setter notifies the other
            // as well.
            if (MeasurementFrequency == value) { return; }
            Model.MeasurementFrequency = v;
            OnPropertyChanged(nameof(MeasurementFrequency));
            OnPropertyChanged(nameof(MeasurementFrequencySec));
            OnPropertyChanged(nameof(Description));
        }
    }

    public double MeasurementFrequencySec
    {
        get => Model.MeasurementFrequency;
        set
        {
            if (Model.MeasurementFrequency == value) { return; }
            Model.MeasurementFrequency = value;
            OnPropertyChanged(nameof(MeasurementFrequencySec));
            OnPropertyChanged(nameof(MeasurementFrequency));
            OnPropertyChanged(nameof(Description));
        }
    }

    protected string FrequencyDescriptionSuffix
    {
        get
        {
            var iters = MeasureEveryNthIteration;
            var time = MeasurementFrequency;
            // With no iteration count and a zero time there is no suffix. Otherwise it builds a
            // string such as "; Every " plus the ordinal of 3, then " iteration or Every " plus
            // the formatted time, with " (Disabled)" appended only when a schedule exists.
            if (iters == 0 && time == TimeSpan.Zero) { return string.Empty; }
            var result = "; ";
            if (iters > 0) { result += "Every " + iters.ToOrdinalString() + " iteration"; }
            if (iters > 0 && time > TimeSpan.Zero) { result += " or "; }
            if (time > TimeSpan.Zero) { result += "Every " + time.FormatHms(); }
            if (!IsEnabled) { result += " (Disabled)"; }
            return result;
        }
    }
    public Tuple<int, DateTime> LastMeasurementInfo
    {
        get
        {
            // When there are no results, -1 and DateTime.MinValue stand for "never measured".
            var lastIteration = -1;
            var lastTime = DateTime.MinValue;
            // A protobuf oneof getter returns null unless its case is set, so at most one branch
            // applies. The last element of the results list is treated as the latest one, and its
            // iteration is narrowed to int.
            if (Model.Tb is not null && 0 < Model.Tb.Results.Count)
            {
                lastIteration = (int)Model.Tb.Results.Last().Iteration;
                // Timestamp.ToDateTime returns a UTC DateTime.
                lastTime = Model.Tb.Results.Last().Time.ToDateTime();
            }
            else if (Model.Ft is not null && 0 < Model.Ft.Results.Count)
            {
                lastIteration = (int)Model.Ft.Results.Last().Iteration;
                lastTime = Model.Ft.Results.Last().Time.ToDateTime();
            }
            else if (Model.St is not null && 0 < Model.St.Results.Count)
            {
                lastIteration = (int)Model.St.Results.Last().Iteration;
                lastTime = Model.St.Results.Last().Time.ToDateTime();
            }
            else if (Model.Tm is not null && 0 < Model.Tm.Results.Count)
            {
                lastIteration = (int)Model.Tm.Results.Last().Iteration;
                lastTime = Model.Tm.Results.Last().Time.ToDateTime();
            }
            else if (Model.Sb is not null && 0 < Model.Sb.Results.Count)
            {
                lastIteration = (int)Model.Sb.Results.Last().Iteration;
                lastTime = Model.Sb.Results.Last().Time.ToDateTime();
            }
            return new(lastIteration, lastTime);
        }
    }
    public DateTime LastMeasurementTime
    {
        get
        {
            // The iteration is discarded; only the time is returned.
            var (last, dt) = LastMeasurementInfo;
            return dt;
        }
    }
    #endregion

    /// <summary>
    /// The awaited completed task makes the method async, so the logged NotImplementedException is
    /// delivered through the returned task rather than thrown at the call. Each concrete target
    /// type must override these three hooks.
    /// </summary>
    public virtual async Task AutoMeasure(IAutoMeasureContext context, ILrLock controllerLock, CancellationToken cancellationToken) { await Task.CompletedTask; throw new NotImplementedException("Derived class did not implement AutoMeasure").Log(); }

    public virtual async Task AddCancelledResult(IAutoMeasureContext context) { await Task.CompletedTask; throw new NotImplementedException("Derived class did not implement AddCancelledResult").Log(); }

    public virtual async Task AddTimedOutResult(IAutoMeasureContext context) { await Task.CompletedTask; throw new NotImplementedException("Derived class did not implement AddTimedOutResult").Log(); }

    /// <summary>
    /// Unlike the hooks above, ReMeasure in the base is a quiet no-op.
    /// </summary>
    public virtual async Task ReMeasure(IAutoMeasureContext context) { await Task.CompletedTask; }

    /// <summary>
    /// Lets other code force bound views to re-read Description after state changes this class does
    /// not track.
    /// </summary>
    public virtual void RefreshDescription() { OnPropertyChanged(nameof(Description)); }
}
