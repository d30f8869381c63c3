/*
 * Holds range-calibration state in public fields; this dialog reads MaxMeasurements for its
 * measurement loop and the LO control's limit.
 */
using System.Collections.Generic;
using AlbeNex.LR.UI;
using AlbeNex.LR.MathLib;

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    class RangeCalState
    {
        public int CurrentNumLO1Measurements;
        public int CurrentNumOverlapMeasurements;
        public int MaxMeasurements;
        public RangeCalRegion MeasureRegion;
        public AsiStat MirrorFrequencyMeasurements;
        public string LogFileName;
        public string InfoFileName = string.Empty;
        public List<RangeCalMeasurement> Measurements = new List<RangeCalMeasurement>();
        /// <summary>
        /// NaN until a mix frequency is stored.
        /// </summary>
        public double RefArmMixFreq = double.NaN;
    }
}
