/*
 * Represents one sight, backsight or foresight, of a named calibration target. It holds the
 * measured azimuth, elevation, range and quality along with environment temperatures, and copies
 * them from and back to an AngleCalTarget model. Its commands delegate to the parent
 * AngleCalViewVm. Its enable flags come from the parent's calibration data and transform, and from
 * the same-named entry with the opposite sight flag in the parent's target list. NaN in these
 * fields means no value.
 */
using CommunityToolkit.Mvvm.Input;
using AlbeNex.LR.Comm11.Utils;
using AlbeNex.LR.Geom11;
using AlbeNex.LR.ToolkitUI11.Calibration.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;

namespace AlbeNex.LR.ToolkitUI11.Calibration.ViewModels;

internal partial class AngleCalTargetVm : ObservableObject
{
    public string Name { get; }

    private int Iteration { get; }
    /// <summary>
    /// For example, Name "T3", Iteration 2 and a backsight give "T3-2-BS", while Iteration 0 and a
    /// foresight give "T3-FS".
    /// </summary>
    public string DisplayName => Name + (Iteration > 0 ? $"-{Iteration}" : "") + (IsBackSight ? "-BS" : "-FS");

    private AngleCalViewVm View { get; }

    /// <summary>
    /// Moving needs a known position: either this sight or its opposite is measured, or the
    /// parent's transform is valid.
    /// </summary>
    public bool IsMoveToEnabled => View.AngleCalData.IsAvailable && (IsMeasured || IsOppositeSightMeasured || View.Transform.IsValid());

    /// <summary>
    /// Measuring is allowed only while the instrument's current position is on the same sight as
    /// this target.
    /// </summary>
    public bool IsMeasureEnabled => View.AngleCalData.IsAvailable && View.AngleCalData.IsCurrentPosBackSight == IsBackSight;

    public bool IsAutoMeasureEnabled => View.AngleCalData.IsAvailable && (IsMeasured || IsOppositeSightMeasured || View.Transform.IsValid());

    [ObservableProperty] private double az = double.NaN;
    [ObservableProperty] private double el = double.NaN;
    [ObservableProperty] private double range = double.NaN;
    [ObservableProperty] private double quality = double.NaN;

    [ObservableProperty] private double headTemp = double.NaN;
    [ObservableProperty] private double airTemp = double.NaN;
    [ObservableProperty] private double airPressure = double.NaN;
    [ObservableProperty] private double airHumidity = double.NaN;
    [ObservableProperty] private double fiberTemp = double.NaN;
    [ObservableProperty] private double ioaBottomTemp = double.NaN;
    [ObservableProperty] private double lrmModuleTemp = double.NaN;
    [ObservableProperty] private double lrmTecBaseTemp = double.NaN;

    [ObservableProperty] private string videoSnapshotFilename = string.Empty;

    /// <summary>
    /// Only Quality decides, so a result whose quality is NaN counts as unmeasured.
    /// </summary>
    public bool IsMeasured => !double.IsNaN(Quality);

    public bool IsOppositeSightMeasured => OppositeSight?.IsMeasured ?? false;

    /// <summary>
    /// For example, a threshold of 0.8 with quality 0.75 gives false, and an unmeasured target also
    /// gives false.
    /// </summary>
    public bool Status => IsMeasured && Quality >= View.AngleCalData.QualityThreshold;

    public bool IsBackSight { get; }

    /// <summary>
    /// First throws if the drive file has no target with this Name.
    /// </summary>
    public double Radius => View.DriveFile.TargetList.First(t => t.Name == Name).Diameter / 2;

    /// <summary>
    /// Returns null when the list holds only one sight for this Name.
    /// </summary>
    public AngleCalTargetVm? OppositeSight => View.Targets.FirstOrDefault(t => t.Name == Name && t.IsBackSight != IsBackSight);

    public AzElRangeQuality MeasuredValue
    {
        get => new(Az, El, Range, Quality);
        set
        {
            Az = value.Az;
            El = value.El;
            Range = value.Range;
            Quality = value.Quality;
            // IsMeasured and Status are computed from Quality, so the generated setters do not
            // announce them and they are raised here.
            OnPropertyChanged(nameof(IsMeasured));
            OnPropertyChanged(nameof(Status));
        }
    }

    public AzElRange MeasuredPoint => new(Az, El, Range);

    public DateTime MeasurementTime { get; set; }

    internal AngleCalTargetVm(AngleCalViewVm view, AngleCalTarget model)
    {
        View = view;
        Name = model.Name;
        Iteration = model.Iteration;
        // Assigning through the MeasuredValue setter also raises the IsMeasured and Status
        // notifications.
        MeasuredValue = model.MeasuredValue;
        MeasurementTime = model.MeasurementTime;
        IsBackSight = model.IsBackSight;
        HeadTemp = model.HeadTemp;
        AirTemp = model.AirTemp;
        AirPressure = model.AirPressure;
        AirHumidity = model.AirHumidity;
        FiberTemp = model.FiberTemp;
        IoaBottomTemp = model.IoaBottomTemp;
        LrmModuleTemp = model.LrmModuleTemp;
        LrmTecBaseTemp = model.LrmTecBaseTemp;
    }

    [RelayCommand]
    private async Task MoveTo()
    {
        await View.OnMoveToCommand(this);
    }

    [RelayCommand]
    private async Task Measure()
    {
        await View.OnMeasureCommand(this);
    }

    [RelayCommand]
    private async Task AutoMeasure()
    {
        await View.OnAutoMeasureCommand(this, true, null);
    }

    [RelayCommand]
    private async Task Clear()
    {
        await View.OnClearCommand(this);
    }

    public void OnClear()
    {
        // The chained assignment clears all four measured values, which returns the target to the
        // unmeasured state.
        Az = El = Range = Quality = double.NaN;
        HeadTemp = double.NaN;
        AirTemp = double.NaN;
        AirPressure = double.NaN;
        AirHumidity = double.NaN;
        FiberTemp = double.NaN;
        IoaBottomTemp = double.NaN;
        LrmModuleTemp = double.NaN;
        LrmTecBaseTemp = double.NaN;
        OnPropertyChanged(nameof(IsMeasured));
        OnPropertyChanged(nameof(Status));
    }

    /// <summary>
    /// The enable flags read parent state that raises no notification through this object, so they
    /// only refresh when this method is called.
    /// </summary>
    public void RefreshUiStatus()
    {
        OnPropertyChanged(nameof(IsMoveToEnabled));
        OnPropertyChanged(nameof(IsMeasureEnabled));
        OnPropertyChanged(nameof(IsAutoMeasureEnabled));
    }

    /// <summary>
    /// Like Radius, this throws when the drive file lacks a target named Name.
    /// </summary>
    private DriveTarget DriveTarget => View.DriveFile.TargetList.First(t => t.Name == Name);

    public AzElRange DrivePoint => DriveTarget.AzElRangeQuality;

    /// <summary>
    /// Rebuilds the model from the same fields that the constructor copied in.
    /// </summary>
    internal AngleCalTarget ToModel()
    {
        return new AngleCalTarget
        {
            Name = Name,
            Iteration = Iteration,
            MeasuredValue = MeasuredValue,
            MeasurementTime = MeasurementTime,
            IsBackSight = IsBackSight,
            HeadTemp = HeadTemp,
            AirTemp = AirTemp,
            AirPressure = AirPressure,
            AirHumidity = AirHumidity,
            FiberTemp = FiberTemp,
            IoaBottomTemp = IoaBottomTemp,
            LrmModuleTemp = LrmModuleTemp,
            LrmTecBaseTemp = LrmTecBaseTemp
        };
    }
}
