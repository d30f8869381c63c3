using AlbeNex.LR.Core;

namespace AlbeNex.LR.Comm
{
	/// <summary>
	/// Common transaction error information.
	/// </summary>
    class TxnErrorInfo : ITxnError
    {
        private ClrError _code;
		private string _errorString;

        public TxnErrorInfo(ClrError code, string errorString)
        {
            _code = code;
			_errorString = errorString;
        }

		public ClrError ErrorCode { get { return _code; } }
		public string ErrorString { get { return _errorString; } }

		#region ITxn interface
		/// <summary>
		/// Success depends only on the code: only AOK reports true.
		/// </summary>
		public bool Success { get { return _code==ClrError.AOK; } }
		public int Id { get { return 0; } } // No transaction ID for fake transaction
		public ClrCode ClrCode { get { return ClrCode.ErrorCode; } }
        #endregion

		#region APapp-passive methods

		public bool IsDataEqual(ITxn other)
		{
			ITxnError otherErrorState = other as ITxnError;
			if (otherErrorState == null)
				return false; // unrelated transactions

			// Equality compares error codes only; the error strings are ignored.
			return this.ErrorCode == otherErrorState.ErrorCode;
		}
		#endregion
    }

}
