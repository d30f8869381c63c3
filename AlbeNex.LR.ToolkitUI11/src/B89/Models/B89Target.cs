/*
 * One measurement slot in a view, identified by target name, iteration and backsight flag. The
 * measured value and all readings start as Invalid, NaN or DateTime.MinValue until they are filled
 * in.
 */
using System;
using AlbeNex.LR.Geom11;

namespace AlbeNex.LR.ToolkitUI11.B89.Models;

internal class B89Target
{
	public string Name { get; init; } = string.Empty;
	public int Iteration { get; init; }
	public bool IsBacksight { get; init; }

	public AzElRangeQuality MeasuredValue { get; set; } = AzElRangeQuality.Invalid;

	public double HeadTemp { get; set; } = double.NaN;

	public double AirTemp { get; set; } = double.NaN;

	public double AirPressure { get; set; } = double.NaN;

	public double Humidity { get; set; } = double.NaN;

	public double FiberTemp { get; set; } = double.NaN;

	public double IoaBottomTemp { get; set; } = double.NaN;

	public double LrmModuleTemp { get; set; } = double.NaN;

	public double LrmTecBaseTemp { get; set; } = double.NaN;

	public DateTime Time { get; set; } = DateTime.MinValue;
}
