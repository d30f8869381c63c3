/*
 * Exposes the controller, settings, current iteration and environment, plan data, info bar and CSV
 * log file name to auto-measure code.
 */
using AlbeNex.LR.Comm11;

namespace AlbeNex.LR.ToolkitUI11.AutoMeasure.ViewModels;

internal interface IAutoMeasureContext
{
  Controller Controller { get; }
  AutoMeasureSettingsViewModel Settings { get; }
  uint CurrentIteration { get; }

  Proto.Environment CurrentEnv();
  AutoMeasurePlanDataViewModel Data { get; }
  AlbeNex.LR.UI11.ViewModels.NmInfoBarViewModel InfoBar { get; }

  string CsvLogFileName { get; }
}
