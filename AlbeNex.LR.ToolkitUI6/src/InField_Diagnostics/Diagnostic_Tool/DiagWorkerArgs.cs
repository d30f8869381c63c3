/*
 * Event arguments for progress updates, which carry a title, message, task and percent, and for
 * error reports, which carry a message. Both have a DialogResult Response field that no
 * constructor sets, so it starts as DialogResult.None.
 */
using System;
using System.Windows.Forms;

namespace AlbeNex.LR.ToolkitUI6.InField_Diagnostics.Diagnostic_Tool
{
    class DiagWorkerUpdateArgs : EventArgs
    {
        public string Title = String.Empty;
        public string Message = String.Empty;
        public string Task = String.Empty;
        public int ProgressPercent = 0;
        public bool ResponseRequired = false;
        public DialogResult Response;
        public bool MeasuringTarget = false;
        public string Label1 = String.Empty;
        public string Label2 = String.Empty;

        /// <summary>
        /// Plain progress update: ResponseRequired and MeasuringTarget stay false and both labels
        /// stay empty.
        /// </summary>
        public DiagWorkerUpdateArgs( string title, string message, string task, int percent )
        {
            this.Title = title;
            this.Message = message;
            this.Task = task;
            this.ProgressPercent = percent;
        }

        /// <summary>
        /// Same as the four-argument form but also sets MeasuringTarget.
        /// </summary>
        public DiagWorkerUpdateArgs(string title, string message, string task, int percent, bool measuringTarget)
        {
            this.Title = title;
            this.Message = message;
            this.Task = task;
            this.ProgressPercent = percent;
            this.MeasuringTarget = measuringTarget;
        }

        /// <summary>
        /// Only this form sets ResponseRequired to true, pairing the update with two label strings.
        /// </summary>
        public DiagWorkerUpdateArgs( string title, string message, string task, int percent, string label1, string label2 )
        {
            this.Title = title;
            this.Message = message;
            this.Task = task;
            this.ProgressPercent = percent;
            this.ResponseRequired = true;
            this.Label1 = label1;
            this.Label2 = label2;
        }
    }

    class DiagWorkerErrorArgs : EventArgs
    {
        public string Message = String.Empty;
        public DialogResult Response;

        public DiagWorkerErrorArgs( string message )
        {
            this.Message = message;
        }
    }
}
