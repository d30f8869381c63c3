/*
 * Plain data holders: a sensor's name, display level, units and editable threshold and spec
 * strings, and a sensor value paired with the time it was last updated.
 */
using System;

namespace AlbeNex.LR.Comm11.Core
{
    internal class EnvironmentSensorDescription
    {
        public string Name { get; init;  } = string.Empty;
        public AlbeNex.LR.Common11.Settings.Config.UserLevel DisplayLevel { get; init; }
        public AlbeNex.LR.Common11.Settings.Config.UnitType Units { get; init; }
        public string WarningThreshold { get; set; } = string.Empty;
        public string OperatingSpec { get; set; } = string.Empty;
    }

    internal class EnvironmentValue
    {
        public DateTime UpdateTime;
        public double Value;
    }
}
