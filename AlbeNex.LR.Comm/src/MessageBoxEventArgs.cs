using System;
using System.Windows.Forms;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Arguments of the MessageBoxEvent command
	/// </summary>
	class MessageBoxEventArgs : EventArgs
	{
		/// <summary>
		/// The message box message
		/// </summary>
		public string Message;

		/// <summary>
		/// The message box title
		/// </summary>
		public string Title;

		/// <summary>
		/// The message box buttons
		/// </summary>
		public MessageBoxButtons Buttons;
		
		/// <summary>
		/// The message box icons
		/// </summary>
		public MessageBoxIcon Icon;

		/// <summary>
		/// The message box default button
		/// </summary>
		public MessageBoxDefaultButton Default;

		/// <summary>
		/// Message box constructor
		/// </summary>
		public MessageBoxEventArgs(string msg, string title, MessageBoxButtons btns, MessageBoxIcon icon, MessageBoxDefaultButton def)
		{
			// Result defaults to OK, so a handler that does nothing reads as acceptance.
			Message = msg;
			Title = title;
			Icon = icon;
			Buttons = btns;
			Default = def;
		}

		/// <summary>
		/// Returned result
		/// </summary>
		public DialogResult Result = DialogResult.OK;
		
	}
}
