using AlbeNex.LR.Api.Grpc;

namespace AlbeNex.LR.LrAgentLib
{
internal interface IConnectionManager : IConnectionResolver
{
    /// <summary>
    /// The interaction mode that will be applied to each new connection.
    /// Clients can change the interaction mode for their own connection.
    /// </summary>
    UserInteractionMode DefaultUserInteractionMode { get; set; }

    /// <summary>
    /// Every open connection, whether controller or observer.
    /// </summary>
    IReadOnlyCollection<LrConnection> Connections { get; }

    /// <summary>
    /// Connects to the specified tracker.
    /// </summary>
    /// <param name="lr">Device identifier</param>
    /// <param name="client">Using app identifier</param>
    /// <param name="desiredType">Controller or Observer</param>
    /// <param name="cancellationToken"></param>
    /// <returns>lrHandle - a unique identifier for the new connection</returns>
    ulong Connect(string lr, string client, LrConnectionType desiredType, CancellationToken cancellationToken = default);

    /// <summary>
    /// Opens the connection dialog and returns a connection result.
    /// </summary>
    ulong ConnectDlg(string client, LrConnectionType desiredType, nint? clientHwnd = null);

    /// <summary>
    /// Called when the client side goes away.
    /// </summary>
    void OnClientDisconnect(ulong lrHandle);
    /// <summary>
    /// Called to close a connection by its handle.
    /// </summary>
    void DisconnectConnection(ulong lrHandle);
}
}
