using AlbeNex.LR.Core;
using System;
using System.Windows.Forms;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Arguments of the FWCompatibilityError event
	/// </summary>
	class FWCompatibilityErrorArgs : EventArgs
	{
		/// <summary>
		/// The version of the FW
		/// </summary>
		public FirmwareVersion VersionFW;

		/// <summary>
		/// The version required by the client application
		/// </summary>
		public FirmwareVersion VersionRequired;

		/// <summary>
		/// FW compatibility error args constructor
		/// </summary>
		public FWCompatibilityErrorArgs(FirmwareVersion versionFW, FirmwareVersion versionRequired)
		{
			// These are stored as given. Result defaults to OK until a handler changes it.
			VersionFW = versionFW;
			VersionRequired = versionRequired;
		}

		/// <summary>
		/// Returned result
		/// </summary>
		public DialogResult Result = DialogResult.OK;
		
	}
}
