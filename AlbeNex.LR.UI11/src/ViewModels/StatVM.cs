/*
 * Wraps one statistic accumulator as a bindable table row with a fixed name and unit type. Update
 * and Clear change the accumulator, then announce all five derived values, because none of them
 * are stored here.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.UI11.ViewModels;

internal class StatVM: ObservableObject
{
    private readonly Stat _stat;

    public StatVM(string name, UnitType type)
    {
        Name = name;
        Type = type;
        _stat = new Stat();
    }

    public string Name { get; }

    public UnitType Type { get; }

    public double Mean => _stat.Mean;

    public double StdDev => _stat.StdDev;

    public double Min => _stat.Min;

    public double Max => _stat.Max;

    public double Spread => _stat.Spread;

    public void Update(double value)
    {
        // The value is passed to the accumulator as a single-element array, one sample per call.
        _stat.Update(new[] { value });
        Notify();
    }

    public void Clear()
    {
        _stat.Reset();
        Notify();
    }

    private void Notify()
    {
        OnPropertyChanged("Mean");
        OnPropertyChanged("StdDev");
        OnPropertyChanged("Min");
        OnPropertyChanged("Max");
        OnPropertyChanged("Spread");
    }

    /// <summary>
    /// Uses the invariant culture so numbers keep '.' as their decimal mark, and commas stay the
    /// only field separators.
    /// </summary>
    public string ToCsv() => System.FormattableString.Invariant($"{Name},{Mean},{StdDev},{Min},{Max},{Spread}");

}
