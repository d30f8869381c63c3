using System;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Automation Error Event Argument
	/// </summary>
	class AutomationErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="severity">severity of error</param>
		/// <param name="message">error message</param>
		public AutomationErrorEventArgs(AutomationErrorSeverity severity, string message)
		{
			Severity = severity;
			Message = message;
		}

		/// <summary>
		/// Indicates how severe the error is and how it should be handled
		/// </summary>
		public enum AutomationErrorSeverity
		{
			/// <summary>
			/// The values start at 1, so default(AutomationErrorSeverity) is 0 and matches neither
			/// member.
			/// </summary>
			Warning = 1,
			Fatal = 2,
			// The most severe level, as the triage checks name it.
			Highest = Fatal
		}

		/// <summary>
		/// Short message to be displayed to user along with details on how to respond
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Severity of the automation error
		/// </summary>
		public AutomationErrorSeverity Severity { get; set; }
	}
}
