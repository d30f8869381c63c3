namespace AlbeNex.LR.UI10.VibrationAnalysis.ViewModel
{
    /// <summary>
    /// One row of the peak-frequency list: rank, frequency (Hz) and power (dB).
    /// </summary>
    internal class PeakFreqInfo
    {
        public int Num { get; set; }

        public double Freq { get; set; }

        public double Power { get; set; }
    }
}
