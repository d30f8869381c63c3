using System;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
   /// <summary>
    /// Class for arguments of Self Test toggled events
    /// </summary>
    internal class AutomeasurSelfTestEventArgs : EventArgs
    {

        /// <summary>
        /// Gets or sets the self test results to be displayed in the Self Test Output control.
        /// </summary>
        public AlbeNex.LR.Controller.ISelfTestResults Results
        {
            // Null until a self test has produced results; set by whoever raises the event.
            get;
            set;
        }

    }
}
