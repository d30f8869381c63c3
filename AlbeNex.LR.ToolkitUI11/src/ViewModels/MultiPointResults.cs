/*
 * Grades the timing of each motion in a multi-point test and colors the grade for screen and
 * report. MultiPointResultsEntry stores one motion's id, axis, start, step and time. It derives a
 * MultiPointResult from the time, with stricter limits on the Fs axis, and formats itself as a CSV
 * row. The extension methods map each grade to a WinUI color and to a MigraDoc report color.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using MigraDocCore.DocumentObjectModel;
using winui = Windows.UI;
using Axis = AlbeNex.LR.Geom11.Axis;

namespace AlbeNex.LR.ToolkitUI11.ViewModels;

internal enum MultiPointResult
{
    Excellent,
    Good,
    OK,
    Fail
}
        
internal static class MultiPointResultExtensions
{
    /// <summary>
    /// The default arm is reached only for values cast to the enum outside its four members.
    /// </summary>
    public static winui::Color AsColor(this MultiPointResult result)
        => result switch
        {
            MultiPointResult.Excellent => Microsoft.UI.Colors.Lime,
            MultiPointResult.Good => Microsoft.UI.Colors.GreenYellow,
            MultiPointResult.OK => Microsoft.UI.Colors.LightYellow,
            MultiPointResult.Fail => Microsoft.UI.Colors.LightSalmon,
            _ => throw new ArgumentException("Invalid result for color conversion.")
        };

    internal static Color AsReportColor(this MultiPointResult result)
        => result switch
        {
            MultiPointResult.Excellent => Colors.LimeGreen,
            MultiPointResult.Good => Colors.GreenYellow,
            MultiPointResult.OK => Colors.LightYellow,
            MultiPointResult.Fail => Colors.LightSalmon,
            _ => throw new ArgumentException("Invalid result for color conversion.")
        };
}

internal partial class MultiPointResultsEntry(int id, Axis axis, double start, double step, double time): ObservableObject
{
    public int Id { get; } = id;
    public Axis Axis { get; } = axis;
    public double Start { get; } = start;
    public double Step { get; } = step;
    private double Time { get; } = time;
    /// <summary>
    /// A NaN time prints as N/A, and because NaN fails every &lt; pattern below, it is also graded
    /// Fail.
    /// </summary>
    public string TimeStr => !double.IsNaN(Time) ? $"{Time:F2}" : "N/A";
    public string TimeStrUnits => TimeStr + ": msec";
    /// <summary>
    /// Fs motions use tighter limits: 80 ms is Good on other axes but only OK on Fs, since 80 is
    /// not below 75.
    /// </summary>
    public MultiPointResult MultiPointResult => Axis == Axis.Fs ? SetFocusResultFromTime(Time) : SetResultFromTime(Time);

    private static MultiPointResult SetResultFromTime(double time)
    {
        return time switch
        {
            < 50d => MultiPointResult.Excellent,
            < 100d => MultiPointResult.Good,
            < 200d => MultiPointResult.OK,
            _ => MultiPointResult.Fail
        };
    }

    private static MultiPointResult SetFocusResultFromTime(double time)
    {
        return time switch
        {
            < 50d => MultiPointResult.Excellent,
            < 75d => MultiPointResult.Good,
            < 100d => MultiPointResult.OK,
            _ => MultiPointResult.Fail
        };
    }

    /// <summary>
    /// Start and Step are converted from radians to degrees with three decimals, e.g. 0.5 gives
    /// 28.648. The column order matches the header written by
    /// MultiPointResultsGridControlViewModel.
    /// </summary>
    public string ToCsv() => $"{Id},{Axis},{Start*180/Math.PI:F3},{Step*180/Math.PI:F3},{TimeStr},{this.MultiPointResult}";
}
