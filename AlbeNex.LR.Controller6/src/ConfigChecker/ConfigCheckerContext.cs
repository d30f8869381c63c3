using System.Collections.Generic;
using AlbeNex.LR.Core;

#if CONTROLLER6
namespace AlbeNex.LR.Controller6.ConfigChecker
#else
namespace AlbeNex.LR.Controller5.ConfigChecker
#endif
{
    /// <summary>
    /// The state of one config-checker run: the firmware the configs are read with, the parsed
    /// rules, the scanner's configs, the baseline configs and the results.
    /// </summary>
    internal class ConfigCheckerContext
    {
        public FirmwareVersion FirmwareVersion;
        public List<ConfigCheckerRule> Rules = new List<ConfigCheckerRule>();
        public Dictionary<ConfigType, ICfgGeneric> LRConfigs = new Dictionary<ConfigType, ICfgGeneric>();
        public Dictionary<ConfigType, ICfgGeneric> BaselineConfigs = new Dictionary<ConfigType, ICfgGeneric>();
        public ConfigCheckerResults Results = new ConfigCheckerResults();
    }
}
