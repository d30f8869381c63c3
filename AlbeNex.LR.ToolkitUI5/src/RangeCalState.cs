/*
 * Holds range-calibration state as plain public fields shared between steps.
 */
using System;
using System.Collections.Generic;

using AlbeNex.LR.MathLib;
using AlbeNex.LR.ToolkitUI6.Lab_Tools;

namespace AlbeNex.LR.ToolkitUI5.Lab_Tools
{
    class RangeCalState
    {
        public List<RangeCalMeasurement> Measurements = new List<RangeCalMeasurement>();
        public int CurrentNumLO1Measurements;
        public int CurrentNumOverlapMeasurements;
        /// <summary>
        /// Read by the step form as the number of measurements to collect and the LO control's
        /// limit.
        /// </summary>
        public int MaxMeasurements;
        public double RefArmMixFreq = System.Double.NaN;
        public UI.RangeCalRegion MeasureRegion;
        public AsiStat MirrorFrequencyMeasurements;
        public string LogFileName;
    }
}
