/*
 * Each member carries a Description attribute whose text is a readable label for it.
 */
using System.ComponentModel;

namespace AlbeNex.LR.UI10.VibrationAnalysis.ViewModel
{
    internal enum FFTSeriesType : int
    {
        [Description("Same as Time Series")]
        SameAsTimeSeries = 0,
        [Description("Displacement")]
        Displacement = 1,
        [Description("Velocity")]
        Velocity = 2,
        [Description("Acceleration")]
        Acceleration = 3
    }

    /// <summary>
    /// SameAsTimeSeries is 0; the sized windows run from 1 to 6 for 250 to 8000 samples.
    /// </summary>
    internal enum FFTSeriesWindowSize : int
    {
        [Description("Same as Time Series")]
        SameAsTimeSeries = 0,
        [Description("250")]
        Window_250 = 1,
        [Description("500")]
        Window_500 = 2,
        [Description("1000")]
        Window_1000 = 3,
        [Description("2000")]
        Window_2000 = 4,
        [Description("4000")]
        Window_4000 = 5,
        [Description("8000")]
        Window_8000 = 6
    }

    /// <summary>
    /// None is 0 and is separate from Rectangular, which is 1.
    /// </summary>
    internal enum FFTWindowType : int
    {
        [Description("None")]
        None = 0,
        [Description("Rectangular")]
        Rectangular = 1,
        [Description("Hamming")]
        Hamming = 2,
        [Description("Hanning")]
        Hanning = 3
    }

    /// <summary>
    /// These values start at 1 and match the non-zero values of FFTSeriesType, so Displacement,
    /// Velocity and Acceleration share 1, 2 and 3 in both enums.
    /// </summary>
    internal enum TimeSeriesType : int
    {
        [Description("Displacement")]
        Displacement = 1,
        [Description("Velocity")]
        Velocity = 2,
        [Description("Acceleration")]
        Acceleration = 3
    }

    /// <summary>
    /// Represents the combobox values that represent the number of samples in the
    /// displayed time series (and the sample rate of that time series).
    /// </summary>
    internal enum TimeSeriesWindowSize : int
    {
        [Description("1/16 sec")]
        Window_1_16 = 1,
        [Description("1/8 sec")]
        Window_1_8 = 2,
        [Description("1/4 sec")]
        Window_1_4 = 4,
        [Description("1/2 sec")]
        Window_1_2 = 5,
        [Description("1 sec")]
        Window_1 = 6,
        [Description("2 sec")]
        Window_2 = 7
    }
}
