/*
 * Exposes Az, El and Range value lists together with a DataLock object.
 */
using System.Collections.Generic;

namespace AlbeNex.LR.ToolkitUI11.ScanPath.ViewModels;

internal interface IScanPathData
{
  List<double> AzValues { get; }
  List<double> ElValues { get; }
  List<double> RangeValues { get; }

  object DataLock { get; }
}
