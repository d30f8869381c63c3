/*
 * Immutable record of one device message: its text, whether it is a command, response or state
 * change, and the DeviceState given with it.
 */
using AlbeNex.LR.Api.Grpc;
using AlbeNex.LR.Comm11.Core;

namespace AlbeNex.LR.LrAgentLib
{
internal enum LrMessageKind { Command, Response, StateChange }

internal class LrMessage
{
    public LrMessage(string message, LrMessageKind kind, LR.Comm11.Core.DeviceState state)
    {
        // Local clock time at construction.
        Time = DateTime.Now;
        Message = message;
        Kind = kind;
        State = state;
    }

    public DateTime Time { get; }
    public string Message { get; }
    public LrMessageKind Kind { get; }
    public LR.Comm11.Core.DeviceState State { get; }
}
}
