/*
 * A bindable status entry with a name, a unit type and a value. Each field raises change
 * notifications through its generated property.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.UI11.ViewModels;

internal partial class SystemStatusEntryViewModel: ObservableObject
{
    public SystemStatusEntryViewModel(string name, UnitType unitType, double value = double.NaN)
    {
        Name = name;
        // The value defaults to NaN, which is used to mean that no reading has arrived yet.
        Value = value;
        UnitType = unitType;
    }

    [ObservableProperty]
    private string _name;

    [ObservableProperty]
    private double _value;

    [ObservableProperty]
    private UnitType _unitType;
}
