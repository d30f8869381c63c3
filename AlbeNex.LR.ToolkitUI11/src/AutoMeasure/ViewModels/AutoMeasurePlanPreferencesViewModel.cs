using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Media;
using AlbeNex.LR.ToolkitUI11.AutoMeasure.Proto;
using Windows.UI;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;

/// <summary>
/// ViewModel to support automeasure plan preferences
/// </summary>
internal class AutoMeasurePlanPreferencesViewModel : ObservableObject
{
    private DisplayPreferences _model;

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoMeasurePlanPreferencesViewModel"/> class.
    /// </summary>
    /// <param name="model">The model.</param>
    public AutoMeasurePlanPreferencesViewModel(DisplayPreferences model)
    {
        _model = model;
    }

    /// <summary>
    /// Gets or sets the model.
    /// </summary>
    public DisplayPreferences Model
    {
        get => _model;
        set
        {
            _model = value;
            // Replacing the model changes every derived value at once, so each bound property is
            // raised even if its value ends up the same.
            OnPropertyChanged(nameof(XAxisIsTime));
            OnPropertyChanged(nameof(ShowAirTemp));
            OnPropertyChanged(nameof(ShowHeadTemp));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the x axis is time.
    /// </summary>
    public bool XAxisIsTime
    {
        get => Model.XAxisIsTime;
        set
        {
            if (Model.XAxisIsTime == value) return;
            Model.XAxisIsTime = value;
            OnPropertyChanged(nameof(XAxisIsTime));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [show air temperature].
    /// </summary>
    public bool ShowAirTemp
    {
        // The secondary axis list is keyed by these exact strings; the getter and the setter must
        // use the same literal.
        get => Model.YSecondaryAxisSeries.Contains("AirTemp");
        set
        {
            // A change is raised only when the list actually changed, so setting the current value
            // again raises nothing.
            if (UpdateSecondaryAxisEntries("AirTemp", value)) OnPropertyChanged(nameof(ShowAirTemp));
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [show head temperature].
    /// </summary>
    public bool ShowHeadTemp
    {
        get => Model.YSecondaryAxisSeries.Contains("HeadTemp");
        set
        {
            if (UpdateSecondaryAxisEntries("HeadTemp", value)) OnPropertyChanged(nameof(ShowHeadTemp));
        }
    }

    /// <summary>
    /// Updates the secondary axis entries.
    /// </summary>
    /// <param name="name">The name of the item to be added or removed.</param>
    /// <param name="enable">If set to <c>true</c>, presence of <paramref name="name"/> is enforced.
    /// If set to <c>false</c>, absence of <paramref name="name"/> is enforced.</param>
    private bool UpdateSecondaryAxisEntries(string name, bool enable)
    {
        // Returns true only when the list was changed: an add of a missing name or a removal of a
        // present one.
        if (enable)
        {
            if (!Model.YSecondaryAxisSeries.Contains(name))
            {
                Model.YSecondaryAxisSeries.Add(name);
                return true;
            }
        }
        else if (Model.YSecondaryAxisSeries.Contains(name))
        {
            // Removes one copy of the name, which is the only copy as long as entries are added
            // through this method.
            Model.YSecondaryAxisSeries.Remove(name);
            return true;
        }
        return false;
    }
}
