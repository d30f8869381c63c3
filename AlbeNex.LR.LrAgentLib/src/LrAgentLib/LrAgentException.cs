/*
 * An exception that carries an LrErrorCode along with its message. One constructor takes an
 * explicit message, and the other reuses the message of the exception it wraps.
 */
using System;
using AlbeNex.LR.Api.Grpc;

namespace AlbeNex.LR.LrAgentLib
{
    internal class LrAgentException : Exception
    {
        public LrAgentException(
            string errorMessage,
            LrErrorCode errorCode,
            Exception? innerEx = null) :
            base(errorMessage, innerEx)
        {
            LrErrorCode = errorCode;
        }

        public LrAgentException(
            Exception innerEx,
            LrErrorCode errorCode) :
            base(innerEx.Message, innerEx)
        {
            LrErrorCode = errorCode;
        }

        /// <summary>
        /// Set only by the constructors.
        /// </summary>
        public LrErrorCode LrErrorCode { get; private set; }
    }
}
