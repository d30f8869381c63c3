/*
 * Exception for a stopped operation, allowed to carry only one of the three stop codes.
 */
using AlbeNex.LR.API;
using System;

namespace AlbeNex.LR.API
{
    public class LRUserStopException : LRErrorException
    {
        internal LRUserStopException(String message = null, Exception innerException = null, LRError err = LRError.Stopped)
            : base(err, message, innerException)
        {
            // This check runs after the base constructor. Any other code throws an
            // ArgumentException, which ToAPIException logs.
            if ((err != LRError.Stopped) && (err != LRError.ShinyToolingBallStopped) && (err != LRError.MatteSphereStopped))
                throw new ArgumentException("LRUserStopException must have err value of Stopped, ShinyToolingBallStopped, or MatteSphereStopped", "err").ToAPIException();
        }
    }
}
