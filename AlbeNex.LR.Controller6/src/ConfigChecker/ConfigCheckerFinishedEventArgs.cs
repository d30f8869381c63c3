/*
 * Event data carrying the collected results of a finished config-checker run.
 */
using System;

namespace AlbeNex.LR.Controller6.ConfigChecker
{
    class ConfigCheckerFinishedEventArgs : EventArgs
    {
        public ConfigCheckerResults Results;

        public ConfigCheckerFinishedEventArgs(ConfigCheckerResults results) : base()
        {
            Results = results;
        }

        
    }
}
