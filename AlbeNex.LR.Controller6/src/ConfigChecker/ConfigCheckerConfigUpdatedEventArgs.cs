using System;
using System.Collections.Generic;
using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    /// <summary>
    /// Names the config file that changed and lists the results affected by that change. The list
    /// is the caller's own instance, held by reference.
    /// </summary>
    class ConfigCheckerConfigUpdatedEventArgs : EventArgs
    {
        public ConfigType ConfigFile;
        public List<ConfigCheckerResult> AffectedResults; // Entry or SectionEntry results affected by the update. This list is currently NOT modified after construction, it is build during construction.

        public ConfigCheckerConfigUpdatedEventArgs(ConfigType configType, List<ConfigCheckerResult> affectedResults) : base()
        {
            ConfigFile = configType;
            AffectedResults = affectedResults;
        }
    }
}
