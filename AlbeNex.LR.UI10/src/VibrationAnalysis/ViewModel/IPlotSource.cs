/*
 * Supplies FFT and acceleration data as paired arrays, plus peak frequencies with a colour for
 * each peak.
 */
using System;
using System.Windows.Media;

namespace AlbeNex.LR.UI10.VibrationAnalysis.ViewModel
{
    internal interface IPlotSource
    {
        Tuple<double[], double[]> GetCurFFT();
        Tuple<double[], double[]> GetCurAccel();
        Tuple<double[], double[], Color[]> GetPeakFrequencies();
    }
}
