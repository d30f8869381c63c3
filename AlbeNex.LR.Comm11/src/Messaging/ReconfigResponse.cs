/*
 * Holds the fields every reply shares, plus the attribute that links a request class to the reply
 * type that answers it.
 */
using System;

namespace AlbeNex.LR.Comm11.Messaging
{
#nullable enable
    internal class ReconfigResponse
    {
        internal ReconfigResponse(string command)
        {
            Command = command;
        }

        public string Command { get; set; } = null!;

        public bool Success { get; set; }

        public string? Error { get; set; }

        /// <summary>
        /// Zero means no code was set; several replies replace 0 with -1 when they fail.
        /// </summary>
        public int ErrorCode { get; set; }
    }

    internal class ReconfigResponseTypeAttribute : Attribute
    {
        public ReconfigResponseTypeAttribute(Type typ)
        {
            ResponseType = typ;
        }

        public Type ResponseType { get; private set; }
    }
}
