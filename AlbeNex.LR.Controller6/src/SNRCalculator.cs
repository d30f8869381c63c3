using System;
using System.Linq;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.Controller6
{
    class SNRCalculator
    {
        #region Public
        /// <summary>
        /// Check if the chart is a signal/noise waveform.
        /// </summary>
        /// <param name="name">Name of the chart</param>
        /// <returns>True if the chart is a signal/noise waveform</returns>
        internal static bool IsChartSNR(string name)
        {
            return (name.StartsWith("IR Power") 
                && name.IndexOf('U') > 0) ;
        }
        #endregion
        #region Internal
        /// <summary>
        /// Calculate the sigle or dual probe measurment's set of results
        /// </summary>
        /// <param name="data">Single or dual probe measured waveform</param>
        /// <param name="strChartXAxisLabel">Waveform's X Axis Label</param>
        /// <param name="probe_width_ratio">Ratio of a single probe widths</param>
        /// <returns>Results</returns>
        internal static SNREventArgs CalcSNR(
            float[] data,
            string strChartXAxisLabel,
            double probe_width_ratio)
        {
            SNREventArgs oRes = new SNREventArgs();
            if (data == null || probe_width_ratio <= 0)
            {
                return oRes;
            }
            //Calcuate the single/dual probe results
            oRes.DataCount = data.Length;
            // Max throws on an empty array, so data needs at least one sample.
            float peak_value = data.Max();
            // IndexOf takes the first sample equal to the peak.
            int peak_index = data.ToList().IndexOf(peak_value);
            oRes.PeakValue = peak_value;
            oRes.PeakValueIndex = peak_index;
            // Default when both neighbours one probe width away fall outside the array: peak minus
            // the lowest sample.
            oRes.SNR = (peak_value - data.Min());
            // Probe width in samples, truncated; e.g. ratio 0.1 over 200 samples gives 20.
            int probe_width = (int)(probe_width_ratio * data.Length);
            int left_index = (peak_index - probe_width) >= 0
                ? (peak_index - probe_width) : -1;
            int right_index = (peak_index + probe_width) < data.Length
                ? (peak_index + probe_width) : -1;
            if (left_index < 0 && right_index >= 0)
            {
                oRes.SNR = data[peak_index] - data[right_index];
            }
            else if (right_index < 0 && left_index >= 0)
            {
                oRes.SNR = data[peak_index] - data[left_index];
            }
            else if (left_index >= 0 && right_index >= 0)
            {
                // Peak minus the mean of both neighbours; e.g. peak 10, left 2, right 4 gives 7.
                oRes.SNR = (float)(data[peak_index] - (data[left_index] + data[right_index]) / 2.0);
            }
            //Read the measured range in metres from the label
            if (strChartXAxisLabel != null) {
                int index2 = strChartXAxisLabel.IndexOf("kHz (");
                int index3 = strChartXAxisLabel.IndexOf(" m)");
                if (index2 >= 0 && index3 >= 0) {
                    // Skip the five characters of "kHz (" so "kHz (120 m)" yields "120"; a failed
                    // parse sets MeasuredRange to 0.
                    index2 = index2 + 5;
                    double.TryParse(strChartXAxisLabel.Substring(index2, index3 - index2), out oRes.MeasuredRange);
                }
            }

            return oRes;
        }
        #endregion
    }
}
