using System;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// EventArgs to pass a bool and message.
    /// </summary>
    class ExternalTunerArgs : EventArgs
    {
        public ExternalTunerArgs() { }

        public ExternalTunerArgs(bool success, string message)
        {
            this.Success = success;
            this.Message = message;
        }

        public bool Success = true;
        public string Message = string.Empty;
    }
}
