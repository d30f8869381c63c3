/*
 * Resolves an lrHandle to its LrConnection, through GetConnection or TryGetConnection.
 */
namespace AlbeNex.LR.LrAgentLib
{
internal interface IConnectionResolver
{
    LrConnection GetConnection(ulong lrHandle);
    LrConnection TryGetConnection(ulong lrHandle);
}
}
