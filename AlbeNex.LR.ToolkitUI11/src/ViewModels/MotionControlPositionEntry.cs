using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

/// <summary>
/// One row of the motion-control position grid: azimuth and elevation (radians) and the focus
/// stage position in counts, shown also as a range. Its commands move or scan the LR to the row
/// through the motion control page.
/// </summary>
internal partial class MotionControlPositionEntry : ObservableObject
{
    private readonly MotionControlPageViewModel _context;

    public MotionControlPositionEntry(MotionControlPageViewModel context)
    {
        _context = context;
        MoveToCommand = new RelayCommand(() => _context.OnMoveToPositionCommand(this));
        ScanToCommand = new RelayCommand(() => _context.OnScanToPositionCommand(this));
    }

    [ObservableProperty]
    private bool _active;

    [ObservableProperty]
    private double _az;

    [ObservableProperty]
    private double _el;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(Range))]
    private int _fs;

    /// <summary>The range the focus counts stand for; setting it sets the counts.</summary>
    public double Range
    {
        get => _context.PositionsVm.CountsToRange(Fs);
        set => Fs = _context.PositionsVm.RangeToCounts(value);
    }

    /// <summary>Moving or scanning to the row needs an available LR.</summary>
    public bool Enabled => _context.IsAvailable;

    public IRelayCommand MoveToCommand { get; }

    public IRelayCommand ScanToCommand { get; }

    /// <summary>Re-announces what depends on the LR's state and focus constants.</summary>
    public void RefreshStatus()
    {
        OnPropertyChanged(nameof(Enabled));
        OnPropertyChanged(nameof(Range));
    }
}
