using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller5
{
  /// <summary>
  /// Factory for Chart Visibility setters
  /// </summary>
  internal class ChartVisibilitySetterFactory
  {
    /// <summary>
    /// Private constructor -> cannot be instantiated
    /// </summary>
    private ChartVisibilitySetterFactory() {}

    /// <summary>
    /// Create a chart visibility setter for a given scanner type
    /// </summary>
    /// <param name="scanner">The scanner type</param>
    /// <returns> A chart visibility setter instance for scanner type. </returns>
    /// <seealso cref="ScannerType"/>
    public static IChartVisibilitySetter Create(ScannerType scanner)
    {
      // MV200 and MV330 variants each share one setter class; any other scanner type, including a
      // newly added one, reaches the throw below until it is listed here.
      switch (scanner)
      {
        case ScannerType.MV200_HARMONIC:
        case ScannerType.MV200_ENCODER_LINEAR:
        case ScannerType.MV200_ENCODER_ROTARY:
          return new ChartVisibilitySetterMV200();

        case ScannerType.MV330_201_ROTARY:
        case ScannerType.MV330_201_LINEAR:
          return new ChartVisibilitySetterMV330();
      }
      MError.Throw(Errors.InvalidScannerType, "ScannerType", scanner);
      // Reached only if MError.Throw returns without throwing; callers would then get null.
      return null;
    }
  }
}
