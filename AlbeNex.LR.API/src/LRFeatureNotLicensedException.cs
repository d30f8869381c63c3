/*
 * Exception for an unlicensed feature, set to FeatureNotLicensed, though ToLRError reports it as
 * NotSupported.
 */
using AlbeNex.LR.API;
using System;

namespace AlbeNex.LR.API
{
    public class LRFeatureNotLicensedException : LRErrorException
    {
        internal LRFeatureNotLicensedException(String message = null, Exception innerException = null)
            : base(LRError.FeatureNotLicensed, message, innerException)
        {
        }
    }
}
