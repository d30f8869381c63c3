/*
 * Exception raised when a frozen object is changed; a null message gets a default text.
 */
using System;

namespace AlbeNex.LR.GaugingEngine
{
    class FrozenObjectException : Exception
    {
        public FrozenObjectException(string message = null)
            : base(message == null ? "Frozen objects cannot be modified" : message)
        {
        }
    }
}
