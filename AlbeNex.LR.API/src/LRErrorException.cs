/*
 * Base exception that carries an LRError code, with a message that falls back to looked-up text
 * for the code.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using System;

namespace AlbeNex.LR.API
{
    public class LRErrorException : Exception
    {
        public LRError LRError { get; protected set; }

        internal LRErrorException(LRError err)
            : this(err, LRController.ErrorLookup(err))
        {
        }

        /// <summary>
        /// When the message is null, LRController.ErrorLookup of the code supplies the text.
        /// </summary>
        internal LRErrorException(LRError err, String message = null, Exception innerException = null)
            : base(message == null ? LRController.ErrorLookup(err) : message, innerException)
        {
            LRError = err;
        }

        /// <summary>
        /// The internal code is cast to the API enum for LRError, but a null message is looked up
        /// from the internal code with ErrorLookup.ErrorToString.
        /// </summary>
        internal LRErrorException(ClrError err, String message = null, Exception innerException = null)
            : this(err.ToAPI(), message == null ? ErrorLookup.ErrorToString(err) : message, innerException)
        {
        }
    }
}
