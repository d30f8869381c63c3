using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.B89.Models;

namespace AlbeNex.LR.ToolkitUI11.B89.ViewModels;

/// <summary>
///     ViewModel of a target measured in the B89 test.
/// </summary>
internal partial class B89TargetVm : ObservableObject
{
    /// <see cref="Az" />
    [ObservableProperty]
    private double az = double.NaN;

    /// <see cref="El" />
    [ObservableProperty]
    private double el = double.NaN;

    /// <see cref="AirPressure" />
    [ObservableProperty]
    private double airPressure = double.NaN;

    /// <see cref="AirTemp" />
    [ObservableProperty]
    private double airTemp = double.NaN;

    /// <see cref="FiberTemp" />
    [ObservableProperty]
    private double fiberTemp = double.NaN;

    /// <see cref="HeadTemp" />
    [ObservableProperty]
    private double headTemp = double.NaN;

    /// <see cref="Humidity" />
    [ObservableProperty]
    private double humidity = double.NaN;

    /// <see cref="IoaBottomTemp" />
    [ObservableProperty]
    private double ioaBottomTemp = double.NaN;

    /// <see cref="LrmModuleTemp" />
    [ObservableProperty]
    private double lrmModuleTemp = double.NaN;

    /// <see cref="LrmTecBaseTemp" />
    [ObservableProperty]
    private double lrmTecBaseTemp = double.NaN;

    /// <see cref="Quality" />
    [ObservableProperty]
    private double quality = double.NaN;

    /// <see cref="Range" />
    [ObservableProperty]
    private double range = double.NaN;

    /// <see cref="Time" />
    [ObservableProperty]
    private DateTime time = DateTime.MinValue;

    /// <summary>
    ///     Creates the ViewModel of a B89 target.
    /// </summary>
    /// <param name="view">
    ///     The owning B89 view.
    /// </param>
    /// <param name="model">
    ///     The target model.
    /// </param>
    internal B89TargetVm(B89ViewVm view, B89Target model)
    {
        View = view;
        Name = model.Name;
        Iteration = model.Iteration;
        MeasuredValue = model.MeasuredValue;
        IsBackSight = model.IsBacksight;
        HeadTemp = model.HeadTemp;
        AirTemp = model.AirTemp;
        AirPressure = model.AirPressure;
        Humidity = model.Humidity;
        FiberTemp = model.FiberTemp;
        IoaBottomTemp = model.IoaBottomTemp;
        LrmModuleTemp = model.LrmModuleTemp;
        LrmTecBaseTemp = model.LrmTecBaseTemp;
        Time = model.Time;
    }

    /// <summary>
    ///     Target name.
    /// </summary>
    public string Name
    {
        get;
        init;
    }

    /// <summary>
    ///     Zero-based iteration of the measurement.
    /// </summary>
    public int Iteration
    {
        get;
    }

    /// <summary>
    ///     Name shown in the UI: name, iteration and sight.
    /// </summary>
    public string DisplayName => $"{Name}-{Iteration + 1}{(IsBackSight ? "-BS" : "-FS")}";

    /// <summary>
    ///     The owning B89 view.
    /// </summary>
    public B89ViewVm View
    {
        get;
        init;
    }

    /// <summary>
    ///     Whether moving to this target is enabled.
    /// </summary>
    public bool IsMoveToEnabled
    {
        get
        {
            if (!View.B89Data.IsAvailable)
                return false;

            // Once this target or its opposite sight holds a measurement, moving is allowed
            // regardless of the view type or the transform.
            if (IsMeasured || IsOppositeSightMeasured)
                return true;

            // For any non-default view type, moving to an unmeasured target depends only on
            // whether the view's transform is valid.
            if (View.ViewType != default)
                return View.Transform.IsValid();

            // Reached when neither sight is measured and the view type is the default. This picks
            // the first target with the same name, which may be the other sight rather than this
            // one. It throws if no target has this name.
            var currentTarget = View.Targets.First(t => t.Name == Name);
            return currentTarget.IsMeasured;
        }
    }

    /// <summary>
    ///     Whether measuring this target is enabled.
    /// </summary>
    public bool IsMeasureEnabled
    {
        // Only the sight matching the instrument's current back-sight state can be measured. The
        // other sight stays disabled until the tracker flips.
        get => View.B89Data.IsAvailable && View.B89Data.IsCurrentPosBackSight == IsBackSight;
    }

    /// <summary>
    ///     Whether auto-measuring this target is enabled.
    /// </summary>
    public bool IsAutoMeasureEnabled
    {
        get
        {
            if (!View.B89Data.IsAvailable)
                return false;

            // Same rules as IsMoveToEnabled. A change to one usually needs the same change to the
            // other.
            if (IsMeasured || IsOppositeSightMeasured)
                return true;

            if (View.ViewType != default)
                return View.Transform.IsValid();

            var currentTarget = View.Targets.First(t => t.Name == Name);
            return currentTarget.IsMeasured;
        }
    }

    /// <summary>
    ///     Whether the target has been measured.
    /// </summary>
    public bool IsMeasured => !double.IsNaN(Quality);

    /// <summary>
    ///     Whether the target of the opposite sight has been measured.
    /// </summary>
    public bool IsOppositeSightMeasured => OppositeSight?.IsMeasured ?? false;

    /// <summary>
    ///     Whether the target is measured with a quality at or above the threshold.
    /// </summary>
    public bool Status => IsMeasured && Quality >= View.B89Data.QualityThreshold;

    /// <summary>
    ///     Whether this is the back sight, otherwise the front sight.
    /// </summary>
    public bool IsBackSight
    {
        get;
        init;
    }

    /// <summary>
    ///     Radius of the target from the drive file.
    /// </summary>
    public double Radius => View.DriveFile.TargetList.First(t => t.Name == Name).Diameter / 2;

    /// <summary>
    ///     The same target measured with the opposite sight.
    /// </summary>
    public B89TargetVm OppositeSight => View.Targets.FirstOrDefault(t => t.Name == Name && t.IsBackSight != IsBackSight);

    /// <summary>
    ///     Measured value of the target.
    /// </summary>
    public AzElRangeQuality MeasuredValue
    {
        get => new(Az, El, Range, Quality);
        set
        {
            Az = value.Az;
            El = value.El;
            Range = value.Range;
            Quality = value.Quality;
            // The generated setters raise changes only for Az, El, Range and Quality. The derived
            // IsMeasured and Status have to be raised here by hand, or bound UI would keep stale
            // values.
            OnPropertyChanged(nameof(IsMeasured));
            OnPropertyChanged(nameof(Status));
        }
    }

    /// <summary>
    ///     Measured point of the target.
    /// </summary>
    public AzElRange MeasuredPoint => new(Az, El, Range);

    /// <summary>
    ///     Clears the measured values.
    /// </summary>
    public void OnClear()
    {
        // Quality must go back to NaN, because that is what makes IsMeasured false. The chained
        // assignment sets every listed field to NaN.
        Range = El = Az =
        Quality =
        HeadTemp = AirTemp = AirPressure = Humidity = FiberTemp = IoaBottomTemp = LrmModuleTemp = LrmTecBaseTemp = double.NaN;
        // MinValue matches the initial value of Time, so a cleared target looks the same as one
        // that was never measured.
        Time = DateTime.MinValue;
        OnPropertyChanged(nameof(IsMeasured));
        OnPropertyChanged(nameof(Status));
    }

    /// <summary>
    ///     Refreshes the UI status.
    /// </summary>
    public void RefreshUiStatus()
    {
        OnPropertyChanged(nameof(IsMoveToEnabled));
        OnPropertyChanged(nameof(IsMeasureEnabled));
        OnPropertyChanged(nameof(IsAutoMeasureEnabled));
        // After this target's own flags are raised, the view recomputes its summary status.
        View.RefreshUiSummaryStatus();
    }

    /// <summary>
    /// Throws if the drive file has no target with this name.
    /// </summary>
    public DriveTarget DriveTarget => View.DriveFile.TargetList.First(t => t.Name == Name);

    public AzElRange DrivePoint => (AzElRange)DriveTarget.AzElRangeQuality;

    #region MVVM 

    /// <summary>
    /// Iteration is written into the record, so a record created here keeps this target's
    /// iteration.
    /// </summary>
    internal B89Target ToModel()
        => new()
        {
            Name = Name,
            Iteration = Iteration,
            MeasuredValue = MeasuredValue,
            IsBacksight = IsBackSight,
            HeadTemp = HeadTemp,
            AirTemp = AirTemp,
            AirPressure = AirPressure,
            Humidity = Humidity,
            FiberTemp = FiberTemp,
            IoaBottomTemp = IoaBottomTemp,
            LrmModuleTemp = LrmModuleTemp,
            LrmTecBaseTemp = LrmTecBaseTemp,
            Time = Time
        };

    #region Command handler

    /// <summary>
    ///     <see cref="MoveToCommand" /> Command
    /// </summary>
    [RelayCommand]
    private async Task MoveTo()
    {
        await View.OnMoveToCommand(this);
    }

    /// <summary>
    ///     <see cref="MeasureCommand" /> Command
    /// </summary>
    [RelayCommand]
    private async Task Measure()
    {
        await View.OnMeasureCommand(this);
    }

    /// <summary>
    ///     <see cref="AutoMeasureCommand" /> Command
    /// </summary>
    [RelayCommand]
    private async Task AutoMeasure()
    {
        // Auto-measure started from a single target always passes true and null. Their meaning is
        // decided by the view.
        await View.OnAutoMeasureCommand(this, true, null);
    }

    /// <summary>
    ///     <see cref="ClearCommand" /> Command
    /// </summary>
    [RelayCommand]
    private async Task Clear()
    {
        await View.OnClearCommand(this);
    }

    #endregion

    #endregion
}
