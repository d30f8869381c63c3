/*
 * Holds one row of running statistics for each named measurement, keeps them updated and produces
 * a CSV copy of the table. The constructor creates one StatVM row for each dictionary entry, in
 * the dictionary's enumeration order. After that, UpdateStat feeds one new sample into each row,
 * Clear resets every row, and CopyToClipboard puts a CSV copy of the table on the system
 * clipboard. All three take the same lock, so an update, a clear and a copy never run over the
 * list at the same time.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.DataTransfer;
using AlbeNex.LR.Common11;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.UI11.ViewModels;
internal partial class StatTableControlViewModel: ObservableObject
{
    public ObservableCollection<StatVM> StatList { get; } = [];

    private readonly object _lock = new();

    public StatTableControlViewModel(Dictionary<string, UnitType> stats)
    {
        foreach (var (item1, item2) in stats)
        {
            var (statName, unitType) = (item1, item2);
            StatList.Add(new StatVM(statName, unitType));
        }
    }

    /// <summary>
    /// Looks up each row by its name, so the dictionary needs a key for every row. A missing key or
    /// a failing update is logged, and the loop goes on with the remaining rows; extra keys are
    /// ignored.
    /// </summary>
    public void UpdateStat(Dictionary<string, double> statUpdates)
    {
        lock (_lock)
        {
            foreach (var stat in StatList)
            {
                try
                {
                    stat.Update(statUpdates[stat.Name]);
                }
                catch (Exception e)
                {
                    e.Log();
                }
            }
        }
    }

    [RelayCommand]
    public void Clear()
    {
        lock (_lock)
        {
            foreach (var stat in StatList)
            {
                stat.Clear();
            }
        }
    }
    
    [RelayCommand]
    public Task CopyToClipboard()
    {
        lock (_lock)
        {
            var dataPackage = new DataPackage();
            dataPackage.SetText(ToCsv());
            Clipboard.SetContent(dataPackage);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Starts from the header and adds one "\n"-separated line for each row. For example, two rows
    /// give three lines, and an empty list gives only the header.
    /// </summary>
    private string ToCsv() => StatList.Aggregate("Name,Mean,StdDev,Min,Max,Spread", (current, stat) => current + "\n" + stat.ToCsv());

}
