using System;

namespace AlbeNex.LR.GaugingEngine
{
	/// <summary>
	/// Interface that classes that want to report messages to listeners should implement
	/// </summary>
	internal interface IGENotificationSink
	{
		/// <summary>
		/// Raise a message to any listener
		/// </summary>
		/// <param name="notification"></param>
		void ReportProgress(GENotificationEventArgs notification);
	}
	/// <summary>
	/// Interface that classes that want to listen to notifications should implement
	/// </summary>
	internal interface IGENotificationSource
	{
		/// <summary>
		/// Raised for each notification a source reports.
		/// </summary>
		event EventHandler<GENotificationEventArgs> OnGENotification;
	}
}
