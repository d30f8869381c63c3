/*
 * Holds one series' summary statistics as bindable values, where the toolkit's source generator
 * turns each marked field into a public property that raises change notifications. An entry is
 * built with a name and unit type, then refreshed by copying values from an IStat.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using AlbeNex.LR.Common11.Geom;
using AlbeNex.LR.Common11.Settings.Config;

namespace AlbeNex.LR.ToolkitUI11.ViewModels
{
    internal partial class StareStatsEntry : ObservableObject
    {
        [ObservableProperty]
        private string _seriesName;

        [ObservableProperty]
        private double _mean;

        [ObservableProperty]
        private double _stdDev;

        [ObservableProperty]
        private double _min;

        [ObservableProperty]
        private double _max;

        [ObservableProperty]
        private double _spread;

        [ObservableProperty]
        private int _numSamples;

        [ObservableProperty]
        private UnitType _unitType;

        public StareStatsEntry(string name = "Unnamed", UnitType unitType = UnitType.Angular)
        {
            // The backing fields are set directly, so construction raises no change notifications.
            _seriesName = name;
            _unitType = unitType;
        }
        
        /// <summary>
        /// Writes through the generated properties so bound views are notified, and leaves the
        /// series name and unit type unchanged.
        /// </summary>
        public void CopyFrom(IStat s)
        {
            // A null statistic blanks every value to NaN and the count to zero instead of keeping
            // the previous series' numbers.
            Mean = s?.Mean ?? Double.NaN;
            StdDev = s?.StdDev ?? Double.NaN;
            Min = s?.Min ?? Double.NaN;
            Max = s?.Max ?? Double.NaN;
            Spread = s?.Spread ?? Double.NaN;
            NumSamples = s?.NumSamples ?? 0;
        }
    }
}
