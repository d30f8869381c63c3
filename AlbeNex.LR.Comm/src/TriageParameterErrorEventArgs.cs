using System.Collections.Generic;
using System.Windows.Forms;
using AlbeNex.LR.Core;
using System;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Arguments of the TriageParameterError event
	/// </summary>
	class TriageParameterErrorEventArgs : EventArgs
	{
		/// <summary>
		/// Public constructor
		/// </summary>
		public TriageParameterErrorEventArgs(Queue<string> errMsgs, UserLevel usrlvl)
		{
			// The queue is shared with the caller, not copied. Result and Status start at their
			// defaults, None and false, until a handler sets them.
			ErrorMessages = errMsgs;
			UserLevel = usrlvl;
		}

		/// <summary>
		/// Triage parameter error messages
		/// </summary>
		public Queue<string> ErrorMessages { get; set; }

		/// <summary>
		/// User level
		/// </summary>
		public UserLevel UserLevel { get; set; }

		/// <summary>
		/// Returned result
		/// </summary>
		public DialogResult Result;

		/// <summary>
		/// Returned Status
		/// </summary>
		public bool Status { get; set; }
		
	}
}
