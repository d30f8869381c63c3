using System;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Event args class for Connect/Disconnect events
	/// </summary>
	class ConnectionArgs : EventArgs
	{
		/// <summary>
		/// Public constructor
		/// </summary>
		public ConnectionArgs(Exception ex = null)
		{
			Exception = ex;
		}

		/// <summary>
		/// Error state comes only from Exception, so a successful connect passes no exception.
		/// </summary>
		public bool ErrorOccurred { get { return Exception != null; } }

		/// <summary>
		/// Null when there is no error.
		/// </summary>
		public string Message { get { return Exception != null ? Exception.Message : null; } }

		public Exception Exception { get; set; }
	}
}
