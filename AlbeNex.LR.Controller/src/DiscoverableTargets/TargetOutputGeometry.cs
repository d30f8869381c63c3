using System;

using AlbeNex.LR.Core;

namespace AlbeNex.LR.Controller.DiscoverableTargets
{
	/// <summary>
	/// Base target to hold output geometry.
	/// </summary>
	internal class TargetOutputGeometry : EventArgs
	{
		#region Fields

		public int InputIndex;
		/// <summary>
		/// A result created without an error code counts as failed, so a target must set LRErrNone
		/// explicitly to report success.
		/// </summary>
		public ClrError Error = ClrError.LRErrUnknown;   // Default to something other than LRErrNone
		/// <summary>
		/// Kept in step with the default Error so that the message matches the code.
		/// </summary>
		public string ErrorString = ErrorLookup.ErrorToString(ClrError.LRErrUnknown);

		#endregion

		#region Constructors / Destructors

		/// <summary>
		/// Set up a <see cref="TargetOutputGeometry"/> object.
		/// </summary>
		public TargetOutputGeometry()
		{
		}
		
		/// <summary>
		/// Set up a <see cref="TargetOutputGeometry"/> object with an error.
		/// </summary>
		/// <param name="err">Error code.</param>
		public TargetOutputGeometry(ClrError err)
		{
			Error = err;
			ErrorString = ErrorLookup.ErrorToString(err);
		}

		/// <summary>
		/// Set up a <see cref="TargetOutputGeometry"/> object with an error and custom error string.
		/// </summary>
		/// <param name="err">Error code.</param>
		/// <param name="strErr">Error string.</param>
		public TargetOutputGeometry(ClrError err, string strErr)
		{
			// The custom text replaces the lookup text, so Error and ErrorString can differ.
			Error = err;
			ErrorString = strErr;
		}

		#endregion
	}
}
