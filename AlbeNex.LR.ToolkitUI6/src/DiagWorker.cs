/*
 * Holds stress-test counters with the current StressTest state, and two interfaces that return
 * range calibration and range measurement log file names from a host and name parts.
 */
namespace AlbeNex.LR.ToolkitUI6
{
    internal struct StressTestStat
    {
        public int Movements;
        public int Measurements;
        public int SelfTests;
        public int Linearizations;
        public StressTest.State CurrentState;
    }
}

namespace AlbeNex.LR.ToolkitUI6.Lab_Tools
{
    internal interface IHasRangeCalibrationLog
    {
        string GetRangeCalLogFileName( string host, string fileNamePrefix, string fileNameSuffix );
    }
    internal interface IHasRangeMeasurementLog
    {
        string GetMeasurementLogName( string host, string name, string date );
    }
}
