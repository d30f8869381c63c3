/*
 * Turns exceptions from the internal layers into API exceptions, maps any exception to an LRError
 * code, and logs each translated or built exception against a caller's type. An MException
 * carrying an error code in its Data goes through ClrErrorToLRException, which picks a .NET or LR
 * exception type for that code; other exceptions pass through unchanged. The stack frame counts
 * passed from method to method decide which method's declaring type names the logger, so inserting
 * another call layer shifts the log to a different caller.
 */
using System;
using System.Diagnostics;
using System.Linq;
using MException = AlbeNex.LR.Common.MException;
using AlbeNex.LR.Core;
using AlbeNex.LR.Controller;

namespace AlbeNex.LR.API
{
    /// <summary>
    /// This class holds the core logic for both translating .NET exceptions into
    /// API exceptions and building API exceptions that wrap LR errors.
    /// </summary>
    static class LRErrorSupport
    {
        #region extension methods
        /// <summary>
        /// Extension method to convert any .NET exception into an LRException
        /// </summary>
        public static Exception ToAPIException(this Exception ex, string logMessage = null)
        {
            // Passing 2 makes Log read frame 3: counting from Log, then APIThrow, then this
            // method, frame 3 is the code that called ToAPIException, and its type names the
            // logger.
            return APIThrow(ex, logMessage, 2);
        }

        /// <summary>
        /// Returns the LRError equivalent of any .NET exception thrown.  If the exception
        /// did not originate from LR code, LRError.Internal is always returned.
        /// </summary>
        public static LRError ToLRError(this Exception ex)
        {
            // Runs for every exception before any of the type tests below.
            AlbeNex.LR.Common.MError.Dismiss(ex);
            // Order matters because derived types must be tested before their base. The
            // no-connection, busy, not-licensed and user-stop exceptions all derive from
            // LRErrorException, so they are checked before its general case. ArgumentException
            // subclasses such as ArgumentNullException also give InvalidArg.
            if (ex is ArgumentException)
                return LRError.InvalidArg;
            if (ex is TimeoutException)
                return LRError.Timeout;
            if (ex is LRNoConnectionException)
                return LRError.NoConnection;
            if (ex is LRDeviceBusyException)
                return LRError.DeviceBusy;
            // Not-licensed exceptions share the NotSupported code here with NotSupportedException,
            // even though their own LRError is FeatureNotLicensed.
            if (ex is LRFeatureNotLicensedException || ex is NotSupportedException)
                return LRError.NotSupported;
            // Every user-stop exception comes back as Stopped here, even when its own LRError is
            // ShinyToolingBallStopped or MatteSphereStopped.
            if (ex is LRUserStopException)
                return LRError.Stopped;
            if (ex is LRErrorException)
                return (ex as LRErrorException).LRError;
            // Every socket failure maps to WriteSocket, whatever socket operation failed.
            if (ex is System.Net.Sockets.SocketException)
                return LRError.WriteSocket;

            return LRError.Internal;
        }
        #endregion

        #region non-extension methods
        /// <summary>
        /// Returns the translated exception instead of throwing it, so callers write throw on the
        /// result. With the default of 1, Log reads frame 2, which is the method that called
        /// APIThrow.
        /// </summary>
        public static Exception APIThrow(Exception ex, string logMessage = null, int stackFrameCount = 1)
        {
            Exception apiEx = TranslateException(ex);
            Log(apiEx, logMessage, stackFrameCount + 1);
            return apiEx;
        }        

        /// <summary>
        /// This method is for the two cases for which an exception may not exist, e.g. setting a property with bool
        /// that was previous not possible due to exception throwing constructs and value not being valid.
        /// </summary>
        /// <param name="err"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public static Exception BuildAPIException(LRError err, string message = null)
        {
            // Built from the code alone, so no inner exception is attached. The message, when
            // given, is both the exception text and the log text.
            Exception apiEx = ClrErrorToLRException(err.ToInternal(), message);
            // Frame 2, counted from Log, is the method that called BuildAPIException.
            Log(apiEx, message, 2);
            return apiEx;
        }

        public static Exception TranslateException(Exception ex)
        {
            // Only MException is translated. Any other exception, including one already of an API
            // type, is returned as is.
            if (ex is MException)
            {
                if (ex.Data.Contains("error"))
                {
                    ClrError err = ((ClrError)ex.Data["error"]);
                    // The stored code picks the exception type. With no message passed, the
                    // MException's own non-empty message is used before the looked-up text.
                    return ClrErrorToLRException((ClrError)ex.Data["error"], null, (MException)ex);
                }
                else
                {
                    // An MException without a code becomes an Internal error that keeps its
                    // message and holds the original as the inner exception. Casting to ClrError
                    // picks the constructor that takes an internal code.
                    return new LRErrorException((ClrError)LRError.Internal, ex.Message, ex);
                }
            }
            else
            {
                return ex;
            }
        }

        private static Exception ClrErrorToLRException(ClrError clrError, string message = null, MException ex = null)
        {
            // Message priority is the explicit message, then a non-empty message from ex, then the
            // looked-up text for the code. For example, ACKTimeout with no message and an empty ex
            // message gets ErrorToString(ACKTimeout).
            string msg = message ??
                (ex != null && ex.Message != null && ex.Message.Length > 0 ? ex.Message :
                ErrorLookup.ErrorToString(clrError));
            switch (clrError)
            {
                case ClrError.InvalidArg:
                    {
                        string paramName = null;
                        // The parameter name comes only from the MException's Data entry
                        // "paramname"; without it the ArgumentException gets a null name.
                        if (ex != null && ex.Data.Contains("paramname"))
                            paramName = (string)ex.Data["paramname"];
                        return new ArgumentException(msg, paramName, ex);
                    }
                case ClrError.Disconnected:
                    {
                        return new LRNoConnectionException(msg, ex);
                    }
                case ClrError.OperationPending:
                    {
                        return new LRDeviceBusyException(msg, ex);
                    }
                case ClrError.ACKTimeout:
                    {
                        return new TimeoutException(msg, ex);
                    }
                case ClrError.ProductNotLicensed:
                    {
                        return new LRFeatureNotLicensedException(msg, ex);
                    }
                case ClrError.FunctionNotImplemented:
                    {
                        return new NotSupportedException(msg, ex);
                    }
                // The three stop codes share one exception type. The code is passed on, so the
                // exception's LRError still records which stop occurred.
                case ClrError.UserStop:
                case ClrError.ShinyToolingBallStopped:
                case ClrError.MatteSphereStopped:
                    {
                        return new LRUserStopException(msg, ex, clrError.ToAPI());
                    }
                // Any code not listed above becomes a plain LRErrorException carrying that code.
                default:
                    {
                        return new LRErrorException(clrError, msg, ex);
                    }
            }
        }

        /// <summary>
        /// Logs to the logger of the declaring type of the method stackFrameNum frames above Log.
        /// Nothing is logged when the stack is not that deep or the frame is null.
        /// </summary>
        private static void Log(Exception ex, string logMsg = null, int stackFrameNum = 1)
        {
            StackTrace st = new StackTrace();
            // GetFrame needs an index below FrameCount to reach a frame at that depth.
            if (st.FrameCount > stackFrameNum)
            {
                StackFrame sf = st.GetFrame(stackFrameNum);
                if (sf != null) 
                {
                    AlbeNex.LR.Common.LogManager.GetLogger(sf.GetMethod().DeclaringType).Error(logMsg, ex);
                }                
            }
        }
        #endregion
    }
}
