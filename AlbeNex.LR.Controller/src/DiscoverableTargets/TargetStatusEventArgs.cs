/*
 * Carries one status text to OnTargetStatus handlers; the parameterless form carries an empty
 * string.
 */
using System;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	internal class TargetStatusEventArgs : EventArgs
	{
		public string Status;

		public TargetStatusEventArgs()
		{
			Status = "";
		}

		public TargetStatusEventArgs(string status)
		{
			Status = status;
		}
	}
}
