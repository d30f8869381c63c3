using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using System;
using System.Linq;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;

/// <summary>
/// ViewModel to support automeasure stop-conditions
/// </summary>
internal class AutoMeasureStopConditionViewModel : ObservableObject
{
    private StopCondition _model;

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoMeasureStopConditionViewModel"/> class.
    /// </summary>
    /// <param name="model">The model.</param>
    public AutoMeasureStopConditionViewModel(StopCondition model)
    {
        _model = model;
    }

    /// <summary>
    /// Gets or sets the model.
    /// </summary>
    public StopCondition Model
    {
        get => _model;
        set
        {
            _model = value;
            // Every value derived from the model is raised, because the whole stop condition was
            // replaced.
            OnPropertyChanged(nameof(Mode));
            OnPropertyChanged(nameof(IsUserStop));
            OnPropertyChanged(nameof(IsIterationCount));
            OnPropertyChanged(nameof(IsDuration));
            OnPropertyChanged(nameof(IterationCount));
            OnPropertyChanged(nameof(DurationHours));
            OnPropertyChanged(nameof(DurationMinutes));
            OnPropertyChanged(nameof(DurationSeconds));
            OnPropertyChanged(nameof(DurationHoursText));
            OnPropertyChanged(nameof(DurationMinutesText));
            OnPropertyChanged(nameof(DurationSecondsText));
            OnPropertyChanged(nameof(IsValid));
        }
    }

    /// <summary>
    /// Gets or sets the mode.
    /// </summary>
    public StopConditionMode Mode
    {
        get => Model.Mode;
        set
        {
            if (Model.Mode == value) return;
            Model.Mode = value;
            OnPropertyChanged(nameof(Mode));
            OnPropertyChanged(nameof(IsUserStop));
            OnPropertyChanged(nameof(IsIterationCount));
            OnPropertyChanged(nameof(IsDuration));
            // IsValid depends on the mode, so it is raised together with the mode flags.
            OnPropertyChanged(nameof(IsValid));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is a user stop.
    /// </summary>
    public bool IsUserStop
    {
        get => Mode == StopConditionMode.UserStop;
        // Setting false does nothing; the mode is changed only by setting another flag true, as
        // with radio buttons.
        set { if (value) Mode = StopConditionMode.UserStop; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is an iteration count.
    /// </summary>
    public bool IsIterationCount
    {
        get => Mode == StopConditionMode.IterationCount;
        set { if (value) Mode = StopConditionMode.IterationCount; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is a duration.
    /// </summary>
    public bool IsDuration
    {
        get => Mode == StopConditionMode.Duration;
        set { if (value) Mode = StopConditionMode.Duration; }
    }

    /// <summary>
    /// Gets or sets the iteration count.
    /// </summary>
    public int IterationCount
    {
        // A stored count above int.MaxValue would read back negative through this cast.
        get => (int)Model.IterationCount;
        set
        {
            // Negative input is clamped to zero before the cast to the unsigned model field.
            var val = (uint)Math.Max(0, value);
            if (Model.IterationCount == val) return;
            Model.IterationCount = val;
            OnPropertyChanged(nameof(IterationCount));
            OnPropertyChanged(nameof(IsValid));
        }
    }

    /// <summary>
    /// Gets or sets the hours of duration.
    /// </summary>
    public int DurationHours
    {
        // These are the total whole hours of the TimeSpan, so a duration of a day or
        // more keeps its whole days here.
        get => (int)Duration.TotalHours;
        set => SetDuration(hours: value);
    }

    /// <summary>
    /// Gets or sets the minutes of duration.
    /// </summary>
    public int DurationMinutes
    {
        get => Duration.Minutes;
        set => SetDuration(minutes: value);
    }

    /// <summary>
    /// Gets or sets the seconds of duration.
    /// </summary>
    public int DurationSeconds
    {
        get => Duration.Seconds;
        set => SetDuration(seconds: value);
    }

    /// <summary>
    /// Gets the string representation of the hours portion of the duration.
    /// </summary>
    public string DurationHoursText
    {
        get => DurationHours.ToString();
        set
        {
            // Text that does not parse is ignored and the stored duration stays as it was.
            if(int.TryParse(value, out var dh))
            {
                DurationHours = dh;
            }
        }
    }

    /// <summary>
    /// Gets the string representation of the minutes portion of the duration.
    /// </summary>
    public string DurationMinutesText
    {
        get => DurationMinutes.ToString();
        set
        {
            if (int.TryParse(value, out var dm))
            {
                DurationMinutes = dm;
            }
        }
    }

    /// <summary>
    /// Gets the string representation of the seconds portion of the duration.
    /// </summary>
    public string DurationSecondsText
    {
        get => DurationSeconds.ToString();
        set
        {
            if (int.TryParse(value, out var ds))
            {
                DurationSeconds = ds;
            }
        }
    }

    /// <summary>
    /// Gets the duration.
    /// </summary>
    public TimeSpan Duration => TimeSpan.FromSeconds(Model.DurationSeconds);

    /// <summary>
    /// Sets the duration.
    /// </summary>
    /// <param name="hours">The hours.</param>
    /// <param name="minutes">The minutes.</param>
    /// <param name="seconds">The seconds.</param>
    private void SetDuration(int? hours = default, int? minutes = default, int? seconds = default)
    {
        var t1 = Duration;
        // Only the given part is replaced; the others keep their current values, each negative
        // value clamped to zero.
        var t2 = new TimeSpan(
            Math.Max(0, hours ?? (int)t1.TotalHours),
            Math.Max(0, minutes ?? t1.Minutes),
            Math.Max(0, seconds ?? t1.Seconds)
        );
        if (t2 == t1) return;
        // For example 1 h 30 min 15 s is stored as 5415 seconds.
        Model.DurationSeconds = t2.TotalSeconds;
        OnPropertyChanged(nameof(DurationHours));
        OnPropertyChanged(nameof(DurationMinutes));
        OnPropertyChanged(nameof(DurationSeconds));
        OnPropertyChanged(nameof(DurationHoursText));
        OnPropertyChanged(nameof(DurationMinutesText));
        OnPropertyChanged(nameof(DurationSecondsText));
        OnPropertyChanged(nameof(Duration));
        OnPropertyChanged(nameof(IsValid));
    }

    /// <summary>
    /// Gets a value indicating whether this instance is valid.
    /// </summary>
    public bool IsValid
    {
        get
        {
            // An unknown mode counts as invalid.
            if (Mode == StopConditionMode.UserStop) return true;
            if (Mode == StopConditionMode.IterationCount) return IterationCount >= 1;
            if (Mode == StopConditionMode.Duration) return Duration > TimeSpan.Zero;
            return false;
        }
    }
}
