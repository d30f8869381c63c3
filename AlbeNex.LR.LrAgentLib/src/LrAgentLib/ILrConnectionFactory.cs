/*
 * Builds an LrConnection from an address, a client name and a connection type.
 */
using AlbeNex.LR.Api.Grpc;

namespace AlbeNex.LR.LrAgentLib
{
internal interface ILrConnectionFactory
{
    LrConnection Create(string address, string client, LrConnectionType connectionType);
}
}
