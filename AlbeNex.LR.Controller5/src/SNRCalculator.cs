using System;
using AlbeNex.LR.Core;
using AlbeNex.LR.MathLib;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.Controller5
{
  /// <summary>
  /// Calculates SNR values from an FFT magnitude data set.
  /// </summary>
  internal class SNRCalculator
  {
    /// <summary>
    /// determines if the passed in name is one of the chart SNRs
    /// </summary>
    internal static bool IsChartSNR(string name)
    {
      // Both the prefix test and the 'U' search are case-sensitive; 'U' must appear after the
      // first character.
      return name.StartsWith("IR Power") && name.IndexOf('U') > 0;
    }

    /// <summary>
    /// These buffers are static and shared, so CalcSNR is not reentrant and calls from more than
    /// one thread can corrupt each other's results.
    /// </summary>
    private static float[] _arrMaxs = new float[4];
    private static int[] _arrMaxNdx = new int[4];

    /// <summary>
    /// Calculates the peak, SNR, peak data index, and chart X axis value
    /// </summary>
    /// <param name="data"></param>
    /// <param name="strChartXAxisLabel">optional string to extract the measured chart range from</param>
    /// <param name="nBins">number of df bins to use for SNR calculation</param>
    /// <remarks>if the amount of data does not evenly divide into the requested number of bins, then the last
    /// bin is made larger, to accomodate the remainder</remarks>
    internal static SNREventArgs CalcSNR(float[] data, string strChartXAxisLabel, int nBins)
    {
      SNREventArgs args = new SNREventArgs();

      // Returns default args for null data, fewer points than bins, or fewer than 2 bins; the last
      // check also keeps the division below from dividing by zero.
      if (data == null || data.Length < nBins)
        return args;
      if (nBins < 2)
        return args;
      args.DataCount = data.Length;

      // Example: 10 points and 3 bins give a block size of 3, so the bins are [0..2], [3..5] and
      // [6..9].
      int blockSize = data.Length / nBins;
      // The buffers are reallocated only when nBins changes between calls.
      if (_arrMaxs.Length != nBins)
      {
        _arrMaxs = new float[nBins];
        _arrMaxNdx = new int[nBins];
      }

      for (int n = 0; n < nBins; n++)
      {
        int istart = n * blockSize;
        int iend = (n != nBins - 1) ? (n + 1) * blockSize : data.Length;

        _arrMaxs[n] = data[istart];
        _arrMaxNdx[n] = istart;
        for (int i = istart + 1; i < iend; i++)
          if (data[i] > _arrMaxs[n])
          {
            _arrMaxs[n] = data[i];
            _arrMaxNdx[n] = i;
          }
      }

      // Sort from smallest to highest peak so that the we know which segment contains our peak
      Array.Sort(_arrMaxs, _arrMaxNdx);

      args.PeakValue = _arrMaxs[nBins - 1];
      args.PeakValueIndex = _arrMaxNdx[nBins - 1];
      // SNR is the highest bin maximum minus the lowest, e.g. 40 - 12 = 28, in the same units as
      // the data.
      args.SNR = _arrMaxs[nBins - 1] - _arrMaxs[0];

      // chart X axis clues are formatted strings like "IR Power: 2.0kHz (90.6 m)" the var is null if caller
      // just wants SNR and doesn't want the .MeasuredRange property to be non-zero
      if(strChartXAxisLabel != null)
      {
        int leftBracket = strChartXAxisLabel.IndexOf("kHz (");
        int rightBracket = strChartXAxisLabel.IndexOf(" m)");
        if (leftBracket >= 0 && rightBracket >= 0)
        {
          // Skips the 5 characters of "kHz ("; e.g. "IR Power: 2.0kHz (90.6 m)" gives "90.6".
          leftBracket += 5;
          string sRange = strChartXAxisLabel.Substring(leftBracket, rightBracket - leftBracket);
          // If parsing fails, MeasuredRange is set to 0.
          double.TryParse(sRange, out args.MeasuredRange);
        }
      }

      return args;
    }
  }
}
