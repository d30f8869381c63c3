/*
 * Stores one range calibration record with one slot per LO (local oscillator), where a LONum value
 * cast to int picks the slot. Record fills a slot and marks it as recorded. Clear and MakeSingle
 * only reset or drop those recorded flags. The combined GetRange and GetInterferometer pick a
 * result from whichever slots are recorded. Valid is one flag for the whole record, so the last
 * Record call or setter decides it.
 */
using System;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    /// <summary>
    /// Represents a Range Calibration measurement that contains up to two
    /// LO measurements and an interferometer measurement.
    /// </summary>
    internal class RangeCalMeasurement
    {
        public RangeCalMeasurement()
        {
            Clear();
        }

        #region Measurement methods
        public void Clear()
        {
            // After clearing, no slot is recorded, so the combined getters return NaN and the
            // per-LO getters return zero.
            Array.Clear(_recorded, 0, _recorded.Length);
            Array.Clear(_interferometer, 0, _interferometer.Length);
            Array.Clear(_frequency, 0, _frequency.Length);
            Array.Clear(_range, 0, _range.Length);
            Array.Clear(_confidence, 0, _confidence.Length);
            Array.Clear(_stdDeviation, 0, _stdDeviation.Length);
            Array.Clear(_timestamp, 0, _timestamp.Length);
            _valid = false;
        }

        public void MakeSingle()
        {
            // Only the flag is cleared; the LO2 values stay in the arrays but are ignored by the
            // combined getters.
            _recorded[(int)LONum.ELO2] = false;
        }

        /// <summary>
        /// These per-LO getters do not check whether the slot was recorded.
        /// </summary>
        public double GetFrequency(LONum lo) { return _frequency[(int)lo]; }
        public double GetInterferometer(LONum lo) { return _interferometer[(int)lo]; }
        public double GetRange(LONum lo) { return _range[(int)lo]; }
        public double GetConfidence(LONum lo) { return _confidence[(int)lo]; }
        public double GetStandardDeviation(LONum lo) { return _stdDeviation[(int)lo]; }

        public bool IsContiguous { get { return IsDual; } }
        public bool IsDual { get { return IsOnLO(LONum.ELO1) && IsOnLO(LONum.ELO2); } }
        public bool IsOnLO1 { get { return IsOnLO(LONum.ELO1); } }
        public bool IsOnLO2 { get { return IsOnLO(LONum.ELO2); } }
        public bool IsOnLO(LONum lo) { return _recorded[(int)lo]; }

        public bool Valid { get { return _valid; } set { _valid = value; } }

        /// <summary>
        /// With both slots recorded the two ranges are averaged, e.g. LO1 10.0 and LO2 10.4 give
        /// 10.2. With one slot recorded, that slot's range is used. With none, the result is NaN.
        /// </summary>
        public double GetRange()
        {
            if (IsDual)
                return (GetRange(LONum.ELO1) + GetRange(LONum.ELO2)) / 2.0;
            else if (IsOnLO1)
                return GetRange(LONum.ELO1);
            else if (IsOnLO2)
                return GetRange(LONum.ELO2);
            else
                return Double.NaN;
        }

        public double GetInterferometer()
        {
            // A dual record reports the LO1 reading and ignores LO2's interferometer value.
            if (IsDual || IsOnLO1)
                return GetInterferometer(LONum.ELO1);
            else if (IsOnLO2)
                return GetInterferometer(LONum.ELO2);
            else
                return Double.NaN;
        }

        /// <summary>
        /// The slot index must be 0 or 1, or the array writes throw. The valid flag is overwritten
        /// for the whole record, and the timestamp is written into both slots.
        /// </summary>
        public void Record(LONum lo, double dInterferometer, double dFrequency, double dRange, double dConfidence, double dStdDeviation, bool bValid, DateTime currentTime)
        {
            int i = (int)lo;
            _recorded[i] = true;
            _interferometer[i] = dInterferometer;
            _frequency[i] = dFrequency;
            _range[i] = dRange;
            _confidence[i] = dConfidence;
            _stdDeviation[i] = dStdDeviation;
            _valid = bValid;

            //and record same timestamp in both LOs
            for (int j = 0; j < 2; ++j)
                _timestamp[j] = currentTime;
        }
        #endregion
		
        #region Member variables
        private bool _valid;
        /// <summary>
        /// Each array has two entries, indexed by the int value of LONum.
        /// </summary>
        private bool[] _recorded = new bool[2];
        private double[] _interferometer = new double[2];
        private double[] _frequency = new double[2];
        private double[] _range = new double[2];
        private double[] _confidence = new double[2];
        private double[] _stdDeviation = new double[2];
        private DateTime[] _timestamp = new DateTime[2];
        #endregion
    }
}
