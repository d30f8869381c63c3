using System;


namespace AlbeNex.LR.FileTransfer
{
	/// <summary>
	/// Error event args for invalid key extraction
	/// </summary>
	internal class ExtractErrorHandlerEventArgs
    {
        /// <summary>
        /// Exception handler
        /// </summary>
        private Exception m_exc;

        /// <summary>
        /// Constructor
        /// </summary>
        public ExtractErrorHandlerEventArgs()
        {
            // A null exception makes Error return an empty string instead of throwing.
            this.m_exc = null;
        }

		/// <summary>
        /// Constructor
        /// </summary>
		public ExtractErrorHandlerEventArgs(Exception err)
        {
			this.m_exc = err;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ExtractErrorHandlerEventArgs(string err)
        {
            // The message is wrapped in a plain Exception, so Error later returns this same text.
            this.m_exc = new Exception(err);
        }

        /// <summary>
        /// Exception accessor
        /// </summary>
        public string Error
        {
            get
            {
                // The field is copied to a local so the null check and the Message read use the
                // same object.
                Exception exc = this.m_exc;
                if (exc != null)
                {
                    return exc.Message;
                }
                else
                {
                    // Callers can test for an empty string instead of checking for null.
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Exception accessor
        /// </summary>
		public Exception Exception
        {
            get
            {
                return this.m_exc;
            }
            set
            {
                this.m_exc = value;
            }
        }
    }
}
