/*
 * Record that groups read-only collections of connections and pending connection reservations.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Hosting;

namespace AlbeNex.LR.LrAgentLib
{
    internal sealed record RegistryShutdown(IReadOnlyCollection<LrConnection> Connections,
                                            IReadOnlyCollection<ConnectionReservation> PendingConnections);
}
