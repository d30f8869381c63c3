/*
 * Carries the result of a MotionDataCollector step to OnAvailable listeners: a success flag, plus
 * either the exception behind a failure or the path of a downloaded motion file. File is an empty
 * string, not null, unless a path is passed in.
 */
using System;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.External_Tuning
{
    internal class MotionDataCollectorArgs : EventArgs
    {
        bool _success;
        Exception _ex;
        string _file = string.Empty;

        public bool Success
        {
            get { return _success; }
            set { _success = value; }
        }

        public Exception Ex
        {
            get { return _ex; }
            set { _ex = value; }
        }

        public string File
        {
            get { return _file; }
            set { _file = value; }
        }

        public MotionDataCollectorArgs(bool success) 
        { 
            _success = success; 
        }

        public MotionDataCollectorArgs(bool success, Exception ex)
        {
            _success = success;
            _ex = ex;
        }

        public MotionDataCollectorArgs(bool success, string file)
        {
            _success = success;
            _file = file;
        }
    }
}
