/*
 * Exception for a missing connection, set to NoConnection; a null message takes that code's
 * looked-up text.
 */
using AlbeNex.LR.API;
using System;

namespace AlbeNex.LR.API
{
    public class LRNoConnectionException : LRErrorException
    {
        internal LRNoConnectionException(String message = null, Exception innerException = null)
            : base(LRError.NoConnection, message, innerException)
        {
        }
    }
}
