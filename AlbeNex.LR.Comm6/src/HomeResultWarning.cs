/*
 * Event-argument types carrying either a home result code with a lock, or an advise status with
 * its tip text, plus writable flags a handler can set.
 */
using AlbeNex.LR.Comm;
using AlbeNex.LR.Core;
using System;

namespace AlbeNex.LR.Comm6
{
	/// <summary> Rules A/C</summary>
	internal class HomeResultWarningEventArgs : EventArgs
	{
		public HomeResultWarningEventArgs(HomeResultCode homeResultCode, ILRLock lck)
		{
			HomeResultCode = homeResultCode;
			Lock = lck;
		}

		public ILRLock Lock { get; private set; }

		/// <summary>
		/// Public bool fields start false until a handler sets them.
		/// </summary>
		public bool StayConnected;
		public bool HomeRetried;
		public HomeResultCode HomeResultCode;
	}

	/// <summary> Rule B</summary>
	internal class FilterStatusWarningEventArgs : EventArgs
	{

		public FilterStatusWarningEventArgs(AdviseStatusState status, string statusTip)
		{
			Status = status;
			StatusTip = statusTip;
		}

		public bool StayConnected;
		public AdviseStatusState Status;
		public string StatusTip;
	}
}
