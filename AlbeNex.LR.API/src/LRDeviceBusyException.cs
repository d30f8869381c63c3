/*
 * Busy-device exception whose code is set to DeviceBusy; a null message takes that code's
 * looked-up text.
 */
using AlbeNex.LR.API;
using System;

namespace AlbeNex.LR.API
{
    public class LRDeviceBusyException : LRErrorException
    {
        internal LRDeviceBusyException(String message = null, Exception innerException = null)
            : base(LRError.DeviceBusy, message, innerException)
        {
        }
    }
}
